/*
 * Provides two frame-rate counters. FPSMonitor works out frames per second inside FramePulse once
 * a second has passed. FPSMonitorAsync only counts pulses and lets a DispatcherTimer compute the
 * rate every second on the dispatcher thread. Both expose the value through FPS, which stays 0
 * until the first full second.
 */
using System;                                             

using System.Diagnostics;
using System.Windows.Threading;

namespace SYBERIO
{
    public class FPSMonitor 
    {
        private Stopwatch FPS_StopWatch;
        private int PulseCount;

        private double CurrentFPS;

        public FPSMonitor() 
        {
            FPS_StopWatch = new Stopwatch();
            Reset();
        }

        public void Reset()
        {
            FPS_StopWatch.Reset();
            FPS_StopWatch.Start();
            PulseCount = 0;
            CurrentFPS = 0;
        }

        public void FramePulse() 
        {
            long ElapsedTime = FPS_StopWatch.ElapsedMilliseconds;

            if (FPS_StopWatch.ElapsedMilliseconds >= 1000)
            {
                FPS_StopWatch.Restart();
                // PulseCount holds the pulses before this one, so 59 pulses over 1003 ms give
                // 58.8; this pulse then starts the next window as 1.
                this.CurrentFPS = PulseCount * 1000.0 / ElapsedTime;

                // Add the current pulse to the clean count
                PulseCount = 1;
            }
            else 
            {
                PulseCount = PulseCount + 1;
            }
        }

        public double FPS
        {
            get { return CurrentFPS; }
        }

    }//Class_End

    public class FPSMonitorAsync 
    {
        private DispatcherTimer Timer;
        private Stopwatch FPS_StopWatch;
        private int PulseCount;

        private double CurrentFPS;

        public FPSMonitorAsync()
        {
            FPS_StopWatch = new Stopwatch();

            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(1000.0f);
            Timer.Tick += new EventHandler(Timer_Tick);

            // Reset starts the timer, so Timer must exist and have its Tick handler before this
            // call.
            Reset();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            long ElapsedTime = FPS_StopWatch.ElapsedMilliseconds;
            FPS_StopWatch.Restart();
            // A tick after 1000 ms with 60 pulses gives 60.0, and the count then starts again from
            // 0.
            this.CurrentFPS = PulseCount * 1000.0 / ElapsedTime;

            PulseCount = 0;
        }

        public void Reset()
        {
            FPS_StopWatch.Reset();
            FPS_StopWatch.Start();
            PulseCount = 0;
            CurrentFPS = 0;

            Timer.Start();
        }

        public void FramePulse()
        {
            PulseCount = PulseCount + 1;
        }

        public double FPS
        {
            get { return CurrentFPS; }
        }

    }//Class_End

}
