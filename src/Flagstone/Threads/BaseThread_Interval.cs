/*
 * Runs DoWorkMethod about every checkIntervalmS and checks the clock every 10 ms. The first call
 * comes one interval after start. The constructor also sets the stop and pause wait to the
 * interval, so ThreadStop waits up to twice that.
 */
using System;
using System.Threading;

namespace Flagstone.Threads
{
    public abstract class BaseThread_Interval : BaseThread
    {
        int _checkIntervalmS = 10000;

        public BaseThread_Interval(string threadName, int checkIntervalmS)
            : base(threadName)
        {
            _checkIntervalmS = checkIntervalmS;
            this._joinWaitmS = checkIntervalmS;
        }

        protected override void WorkerMethod()
        {
            DateTime nextCheck = DateTime.Now.AddMilliseconds(_checkIntervalmS);
            while (this.ThreadCanRun)
            {
                Thread.Sleep(10);

                _threadPaused = (this.ThreadShouldPause) ? true : false;
                if (_threadPaused)
                    Thread.Sleep(10);

                else if (nextCheck < DateTime.Now)
                {
                    DoWorkMethod();
                    // The interval counts from the end of the last call: with 1000 ms and a 300 ms
                    // call, the next call starts about 1300 ms after the last one began.
                    nextCheck = DateTime.Now.AddMilliseconds(_checkIntervalmS);
                }
                _threadPaused = (this.ThreadShouldPause) ? true : false;
            }
        }
    }
}
