/*
 * Exposes the global settings record for binding. Each setter writes its value straight into the
 * record held in _model, then raises PropertyChanged followed by ConfigChanged so that listeners
 * can act on the edit. Values are written as given; nothing here checks a range.
 */
using System;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.MVVM;
using Models;

namespace ViewModels
{
    /// <summary>
    /// Edits the project's global block; every edit is written to the model record and raises
    /// ConfigChanged.
    /// </summary>
    public class GlobalInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with empty arguments after every edit, so a handler learns that something changed
        /// but not which setting.
        /// </summary>
        public event EventHandler ConfigChanged;

        private readonly AnyMeasGlobalInfo_MinozaCustomMeas _model;

        /// <summary>
        /// Only the record and the system data are kept; the record is neither read nor validated
        /// here.
        /// </summary>
        public GlobalInfoViewModel(ref AnyMeasGlobalInfo_MinozaCustomMeas model, CustomMeasSystemData systemData)
        {
            _model = model;
            SystemData = systemData;
        }

        public CustomMeasSystemData SystemData { get; }

        public AnyMeasGlobalInfo_MinozaCustomMeas Model { get { return _model; } }

        public bool Enable
        {
            get { return _model.Enable; }
            set { _model.Enable = value; OnConfigChanged("Enable"); }
        }

        public ushort FrameMillis
        {
            get { return _model.FrameMillis; }
            set { _model.FrameMillis = value; OnConfigChanged("FrameMillis"); }
        }

        public bool Persist
        {
            get { return _model.Persist; }
            set { _model.Persist = value; OnConfigChanged("Persist"); }
        }

        public bool Restore
        {
            get { return _model.Restore; }
            set { _model.Restore = value; OnConfigChanged("Restore"); }
        }

        public bool POR_Enable
        {
            get { return _model.POR_Enable; }
            set { _model.POR_Enable = value; OnConfigChanged("POR_Enable"); }
        }

        public bool LowPowerMode
        {
            get { return _model.LowPowerMode; }
            set { _model.LowPowerMode = value; OnConfigChanged("LowPowerMode"); }
        }

        /// <summary>
        /// PropertyChanged comes first, so bindings already show the new value when ConfigChanged
        /// handlers run.
        /// </summary>
        private void OnConfigChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
