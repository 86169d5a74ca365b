/*
 * Exposes one group settings record for binding. The mode is translated between the record's mode
 * value and an entry of SystemData.ModeLUT by table position. Index and IsSelected are view state
 * only: they raise PropertyChanged but are not written to the record and do not raise
 * ConfigChanged. Every other setter writes the record, then raises PropertyChanged and
 * ConfigChanged.
 */
using System;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.MVVM;
using Models;

namespace ViewModels
{
    /// <summary>
    /// Edits one group record; the mode is chosen from the system data's mode table, whose
    /// position is the mode byte. Every edit is written to the model and raises ConfigChanged.
    /// </summary>
    public class GroupInfoViewModel : ViewModelBase
    {
        public event EventHandler ConfigChanged;

        private readonly AnyMeasGroupInfo_MinozaCustomMeas _model;
        private byte _Index;
        private bool _IsSelected;

        public GroupInfoViewModel(ref AnyMeasGroupInfo_MinozaCustomMeas model, CustomMeasSystemData systemData)
        {
            _model = model;
            SystemData = systemData;
        }

        public CustomMeasSystemData SystemData { get; }

        public AnyMeasGroupInfo_MinozaCustomMeas Model { get { return _model; } }

        /// <summary>
        /// Built once per instance from the Calibration enum, in the order Enum.GetValues returns,
        /// so a selector can list every calibration.
        /// </summary>
        public Array Calibrations { get; } = Enum.GetValues(typeof(Calibration));

        /// <summary>
        /// Kept only in this view model; it is not part of the record.
        /// </summary>
        public byte Index
        {
            get { return _Index; }
            set { _Index = value; OnPropertyChanged("Index"); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public ModeEntry SelectedMode
        {
            // A mode value beyond the table reads as no selection instead of throwing; for
            // example, mode 5 with a four-entry table gives null.
            get { return (int)_model.Mode < SystemData.ModeLUT.Count ? SystemData.ModeLUT[(int)_model.Mode] : null; }
            set
            {
                // A null selection leaves the record's mode unchanged and raises nothing.
                if (value == null) return;
                // The entry's position in the table becomes the mode; for example, the third entry
                // stores mode 2. IndexOf finds the entry by equality, so the value should come
                // from this same table.
                _model.Mode = (CapMode)SystemData.ModeLUT.IndexOf(value);
                OnConfigChanged("SelectedMode");
            }
        }

        public bool CalibrationEnabled
        {
            get { return _model.CalibrationEnabled; }
            set { _model.CalibrationEnabled = value; OnConfigChanged("CalibrationEnabled"); }
        }

        public Calibration Calibration
        {
            get { return _model.Calibration; }
            set { _model.Calibration = value; OnConfigChanged("Calibration"); }
        }

        public ushort FramesBetweenComps
        {
            get { return _model.FramesBetweenComps; }
            set { _model.FramesBetweenComps = value; OnConfigChanged("FramesBetweenComps"); }
        }

        public short NegativeThreshold
        {
            get { return _model.NegativeThreshold; }
            set { _model.NegativeThreshold = value; OnConfigChanged("NegativeThreshold"); }
        }

        public short SpeedThreshold
        {
            get { return _model.SpeedThreshold; }
            set { _model.SpeedThreshold = value; OnConfigChanged("SpeedThreshold"); }
        }

        public short ActivityThreshold
        {
            get { return _model.ActivityThreshold; }
            set { _model.ActivityThreshold = value; OnConfigChanged("ActivityThreshold"); }
        }

        public ushort ActivityTimeout
        {
            get { return _model.ActivityTimeout; }
            set { _model.ActivityTimeout = value; OnConfigChanged("ActivityTimeout"); }
        }

        /// <summary>
        /// PropertyChanged is raised before ConfigChanged, so bindings are current when listeners
        /// react.
        /// </summary>
        private void OnConfigChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
