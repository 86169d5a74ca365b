using Lanrilin.MVVM;

namespace ViewModels
{
    /// <summary>
    /// One streamed value and its slot in the live data grid. Value is set from the stream without
    /// notification; the grid shows ManuallyUpdatedValue, refreshed by UpdateManuallyUpdatedValue.
    /// </summary>
    public class DataPoint : ViewModelBase
    {
        public int MapIndex { get; set; }

        public short Value { get; set; }

        public short ManuallyUpdatedValue { get; private set; }

        public void UpdateManuallyUpdatedValue()
        {
            ManuallyUpdatedValue = Value;
            OnPropertyChanged("ManuallyUpdatedValue");
        }
    }
}
