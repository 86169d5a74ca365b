/*
 * Runs a subclass's DoWorkMethod over and over on a background thread, with start, stop, pause and
 * continue controlled through shared flags. ThreadStart creates the thread and sets the run flag.
 * The worker loop checks the flags every 100 ms, calls DoWorkMethod when not paused, and records
 * its paused state in _threadPaused. ThreadPause and ThreadContinue poll that state for up to
 * _joinWaitmS. Subclasses override WorkerMethod to change when the work runs.
 */
using System;
using System.Threading;

namespace Flagstone.Threads
{
    public abstract class BaseThread
    {
        private System.Threading.Thread _workerThread;
        private bool _threadCanRun;
        private bool _threadShouldPause;
        protected bool _threadPaused;

        private string _threadName = "";
        protected int _joinWaitmS = 2000;
        protected string ThreadName { get { return _threadName; } }
        protected bool ThreadCanRun { get { return _threadCanRun; } }
        protected bool ThreadShouldPause { get { return _threadShouldPause; } }
        public bool IsThreadPaused { get { return _threadPaused; } }

        public BaseThread(string threadName)
        {
            _threadName = threadName;
        }

        public void ThreadStart()
        {
            // Only a live thread blocks a restart; a finished or never-started thread is replaced
            // by a new one.
            if (_workerThread != null && _workerThread.IsAlive)
                throw new Exception("Can't start thread " + _threadName + "(" + this.GetType().Name + ").  It is already running");

            _workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.WorkerMethod));
            _workerThread.IsBackground = true;
            _workerThread.Name = _threadName;

            _threadCanRun = true;
            _workerThread.Start();

            // Spins until the new thread is alive, so IsAlive is already true when ThreadStart
            // returns.
            while (!_workerThread.IsAlive)
                Thread.Sleep(0);
        }

        public void ThreadStop()
        {
            _threadCanRun = false;

            // Waits up to twice _joinWaitmS (4000 ms by default) for the loop to see the cleared
            // flag and exit, and returns even if it has not.
            if (_workerThread != null)
                _workerThread.Join(_joinWaitmS * 2);
        }

        public void ThreadPause()
        {
            _threadShouldPause = true;

            DateTime wait = DateTime.Now.AddMilliseconds(_joinWaitmS);
            // Returns once the worker reports paused or once _joinWaitmS has passed, whichever
            // comes first, and gives no sign of which happened.
            while (!_threadPaused)
            {
                if (DateTime.Now > wait)
                    return;
                Thread.Sleep(100);
            }
        }

        public void ThreadContinue()
        {
            _threadShouldPause = false;

            DateTime wait = DateTime.Now.AddMilliseconds(_joinWaitmS);
            while (_threadPaused)
            {
                if (DateTime.Now > wait)
                    return;
                Thread.Sleep(100);
            }
        }

        protected abstract void DoWorkMethod();

        protected virtual void WorkerMethod()
        {
            while (_threadCanRun)
            {
                Thread.Sleep(100);

                // Setting the paused state both before and after DoWorkMethod lets a pause asked
                // for during a work call be reported as soon as that call ends.
                _threadPaused = (ThreadShouldPause) ? true : false;
                if (!_threadPaused)
                    DoWorkMethod();
                _threadPaused = (ThreadShouldPause) ? true : false;
            }
        }
    }
}
