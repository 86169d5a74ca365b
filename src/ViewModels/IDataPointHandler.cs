/*
 * Declares the interface for receiving data point lists, plus a measurement status enum.
 */
using System.Collections.Generic;

namespace ViewModels
{
    public interface IDataPointHandler
    {
        void UpdateDataPoints(IList<DataPoint> dataPoints);
    }

    public enum MeasurementStatusEnum   { Enabled,  Disabled,   EnabledWithNoAdcs   };
}
