/*
 * Plain settings holder: eight flags that pick which kinds of data are logged, plus a file name
 * and a measurement count. It has no behaviour of its own.
 */
namespace Models
{
    public class DataLogConfig
    {
        public bool LogHeader { get; set; }
        public bool LogTimestamp { get; set; }
        public bool LogMeasConfig { get; set; }
        public bool LogRaw { get; set; }
        public bool LogComp { get; set; }
        public bool LogProcessed { get; set; }
        public bool LogVoltage { get; set; }
        public bool LogCurrent { get; set; }

        public string Filename { get; set; }
        public int NumMeasurements { get; set; }
    }
}
