using System.Diagnostics;

namespace IxmeDor
{
    /// <summary>
    /// Records Start/Stop durations in a fixed-size ring of nSamples entries and tracks lifetime
    /// min and max in ticks.
    /// </summary>
    public class MethodStats
    {
        private Stopwatch _stopwatch = new Stopwatch();

        private long[] _recordArray;
        private int _record;

        /// <summary>
        /// The public starting minimum is the largest tick count, so the first run sets it.
        /// </summary>
        public long _min = long.MaxValue;
        public long _max = 0;

        /////////////////////////////////////////////////
        public MethodStats(int nSamples)
        {
            _recordArray = new long[nSamples];
        }

        /////////////////////////////////////////////////
        public void Start()
        {
            _stopwatch.Reset();
            _stopwatch.Start();
        }

        /////////////////////////////////////////////////
        public void Stop()
        {
            _stopwatch.Stop();
            Record();
        }

        /////////////////////////////////////////////////
        /// <summary>
        /// Puts the tick-time spent in the timer into a rolling-window
        /// </summary>
        private void Record()
        {
            // When the ring is full, writing wraps to slot zero and overwrites the oldest sample.
            if (_record < _recordArray.Length)
                _recordArray[_record++] = _stopwatch.ElapsedTicks;
            else
            {
                _record = 0;
                _recordArray[_record++] = _stopwatch.ElapsedTicks;
            }

            // Check for new bounds
            if (_recordArray[_record - 1] < _min) 
                _min = _recordArray[_record-1];
            if (_recordArray[_record - 1] > _max)
                _max = _recordArray[_record-1];
        }

        /////////////////////////////////////////////////
        /// <summary>
        /// Returns the rolling-window average duration in seconds calculated over the sample window
        /// </summary>
        public double AverageDuration
        {
            get {
                    // Divides by the full array length, so slots not yet filled count as zero and
                    // lower the average until nSamples runs are recorded.
                    double accumulatedTicks = 0.0f;
                    double ticksPerSecond = Stopwatch.Frequency;
                    
                    foreach(long duration in _recordArray) 
                    {
                        accumulatedTicks = accumulatedTicks + duration;
                    }

                    // Example: ticks summing to 20,000,000 over 10 slots with Frequency 10,000,000
                    // gives 0.2 seconds.
                    return (accumulatedTicks / (double)_recordArray.Length) / ticksPerSecond;
                }
        }

        /////////////////////////////////////////////////
        /// <summary>
        /// Returns the minimum seconds
        /// </summary>
        public double MinDuration
        {
            // Stopwatch.Frequency is ticks per second, so this converts ticks to seconds.
            get { return (double)_min / (double)Stopwatch.Frequency; }
        }

        /////////////////////////////////////////////////
        /// <summary>
        /// Returns the maximum seconds
        /// </summary>
        public double MaxDuration
        {
            get { return (double)_max / (double)Stopwatch.Frequency; }
        }
    }//End_Of_Class
}
