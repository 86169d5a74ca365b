/*
 * Runs DoWorkMethod once for each wake-up by SetEvent, not on a fixed poll. The AutoResetEvent
 * resets after releasing one wait, so several SetEvent calls made before the thread wakes give one
 * work call.
 */
using System.Threading;

namespace Flagstone.Threads
{
    public abstract class BaseThread_Event : BaseThread
    {
        protected AutoResetEvent _event = new AutoResetEvent(false);

        public BaseThread_Event(string threadName)
            : base(threadName)
        { }

        protected override void WorkerMethod()
        {
            while (this.ThreadCanRun)
            {
                // Waits for a signal, waking every 100 ms so a ThreadStop ends the loop without one.
                if (!_event.WaitOne(100))
                    continue;

                _threadPaused = (this.ThreadShouldPause) ? true : false;
                // A signal that arrives while paused is used up without doing any work.
                if (_threadPaused)
                    Thread.Sleep(10);
                else
                    DoWorkMethod();
                _threadPaused = (this.ThreadShouldPause) ? true : false;
            }
        }

        public void SetEvent()
        {
            _event.Set();
        }
    }
}
