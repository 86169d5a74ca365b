/*
 * Shows live data points in a fixed grid of 16 slots per measurement header. A producer hands over
 * its current list through UpdateDataPoints, which only stores the reference.
 * UpdateMappedDataPoints pulses the frame-rate monitor and fills every slot with the point whose
 * MapIndex equals that slot. It then calls UpdateManuallyUpdatedValue on each filled slot.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrilin.MVVM;

namespace ViewModels
{
    public class ProxLiveDataGridViewModel : ViewModelBase, IDataPointHandler
    {
        /// <summary>
        /// Starts empty, so a refresh before any update leaves every slot null.
        /// </summary>
        private IList<DataPoint> _dataPoints = new List<DataPoint>();

        #region Constructor
        public ProxLiveDataGridViewModel(IList<MeasurementDescription> measurementHeaders)
        {

            int measCnt = measurementHeaders.Count;

            int maxVisibleRowCntPerMeas = 16;
            // The grid has 16 slots per measurement; for example 3 headers give 48 slots, 0 to 47.
            for (int i = 0; i < maxVisibleRowCntPerMeas * measCnt; i++)
            {
                _MappedDataPoints.Add(null);
            }

            // The headers are copied into a new collection, so later changes to the passed list do
            // not appear here.
            MeasurementHeaders = new ObservableCollection<MeasurementDescription>(measurementHeaders);
        }
        #endregion

        #region Properties
        private ObservableCollection<DataPoint> _MappedDataPoints = new ObservableCollection<DataPoint>();
        public ObservableCollection<DataPoint> MappedDataPoints
        {
            get { return _MappedDataPoints; }
            set
            {
                _MappedDataPoints = value;
                OnPropertyChanged("MappedDataPoints");
            }
        }

        private double _GuiFPS;
        public double GuiFPS
        {
            get { return _GuiFPS; }
            set
            {
                _GuiFPS = value;
                OnPropertyChanged("GuiFPS");
            }
        }

        private SYBERIO.FPSMonitorAsync guiFPSMonitor = new SYBERIO.FPSMonitorAsync();

        #endregion
        private ObservableCollection<MeasurementDescription> _MeasurementHeaders;
        public ObservableCollection<MeasurementDescription> MeasurementHeaders
        {
            get { return _MeasurementHeaders; }
            set
            {
                _MeasurementHeaders = value;
                OnPropertyChanged("MeasurementHeaders");
            }
        }

        public void UpdateMappedDataPoints()
        {
            guiFPSMonitor.FramePulse();
            GuiFPS = guiFPSMonitor.FPS;

            for (int i = 0; i < _MappedDataPoints.Count; i++)
            {
                // Each assignment replaces one slot, so bound views get a replacement notice for
                // that slot rather than a reset.
                _MappedDataPoints[i] = GetMappedDataPoint(i);
            }

            foreach (var item in MappedDataPoints)
            {
                if (item != null)
                {
                    item.UpdateManuallyUpdatedValue();
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first point whose MapIndex equals the slot, or null. Later
        /// duplicates and out-of-range indices are never shown. It runs over a ToList copy of the
        /// list.
        /// </summary>
        private DataPoint GetMappedDataPoint(int i)
        {
            foreach (var item in _dataPoints.ToList())
            {
                if (item.MapIndex == i)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the reference, not a copy; the grid changes only on the next
        /// UpdateMappedDataPoints.
        /// </summary>
        public void UpdateDataPoints(IList<DataPoint> dataPoints)
        {
            _dataPoints = dataPoints;
        }

    }
}
