using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace GalraRex.HWComm
{
    /// <summary>
    /// This queue is emptied by a timer at a given interval.  The caller can specify whether or not to call the 
    /// callback when the queue is empty
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RegulatedQueue<T>
    {
        public delegate void Callback(Queue<T> queue);
        public Callback _callback;
        readonly float _intervalMs;
        DispatcherTimer _timer;
        readonly object queueLock = new object();
        public bool IsTickedOnEmptyQueue = true;

        Queue<T> _queue = new Queue<T>();

        /// <summary>
        /// The timer is created and started here, so ticks begin at once and run on the dispatcher
        /// of the thread that builds this queue.
        /// </summary>
        public RegulatedQueue(float intervalMs, Callback callback)
        {
            this._intervalMs = intervalMs;
            this._callback = callback;

            this._timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(_intervalMs);
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
        }


        /// <summary>
        /// Checks the queue for something to do, and if there is something
        /// in it, it does it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _timer_Tick(object sender, EventArgs e)
        {
            // The callback runs inside the lock, so Enqueue calls from other threads block until
            // it returns.
            lock (queueLock)
            {
                // check the queue size
                if (_queue.Count > 0 || IsTickedOnEmptyQueue)
                {
                    if (_callback != null)
                    {
                        // The live queue is passed, not a copy; items stay queued until the
                        // callback dequeues them.
                        _callback(_queue);
                    }
                }
            }
        }


        /// <summary>
        /// This method provides thread safe enqueing.
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(T item)
        {
            lock (queueLock)
            {
                _queue.Enqueue(item);
            }
        }
    }
}
