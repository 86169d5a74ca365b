/*
 * Exposes one measurement settings record for binding. Byte fields map to entries of SystemData's
 * lookup tables, the ADC mask maps to sixteen per-channel flags, and the electrode state bytes map
 * to child ElectrodeStateViewModels. Blank nullable properties are tracked by name in
 * _blankProperties. IsBlank and Blanked use CallerMemberName, so inside a property the key is that
 * property's name, while the ADC and channel helpers pass names built from the channel number. An
 * electrode state edit writes the state byte, sets the matching ADC bit, then raises
 * ElectrodeStateChanged and ConfigChanged in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.MVVM;
using Models;

namespace ViewModels
{
    /// <summary>
    /// Edits one measurement record. The table settings are chosen from the system data's tables,
    /// whose positions are the bytes stored in the record. Every edit is written to the model and
    /// raises ConfigChanged; a null value (rows that differ) is not written, and the property reads
    /// null until a value is set to it.
    /// </summary>
    public class MeasInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised after each edit is written to the record; a blanking null does not raise it.
        /// </summary>
        public event EventHandler ConfigChanged;

        /// <summary>
        /// Raised after an electrode's state changed, with the electrode index, boxed as an int,
        /// as the sender.
        /// </summary>
        public event EventHandler ElectrodeStateChanged;

        private readonly AnyMeasInfo_MinozaCustomMeas _model;
        /// <summary>
        /// Names of the properties currently shown blank. A null set adds a name and a written
        /// value removes it. The helper keys "ADC{n}_Enable" and "CH{n}" equal the property names,
        /// so the PropertyChanged raised with them reaches the right binding.
        /// </summary>
        private readonly HashSet<string> _blankProperties = new HashSet<string>();
        private bool _IsSelected;

        public MeasInfoViewModel(ref AnyMeasInfo_MinozaCustomMeas model, CustomMeasSystemData systemData)
        {
            _model = model;
            SystemData = systemData;
            // One entry per group slot; for example, a MaxNumGroups of 4 gives 0, 1, 2, 3.
            GroupIndices = Enumerable.Range(0, systemData.MaxNumGroups).Select(i => (byte)i).ToList();

            // One child per stored electrode state. A child's Index is its array position, which
            // OnElectrodeStatePropertyChanged also uses as the ADC channel. It is subscribed
            // before being added, so every later edit is seen.
            for (int i = 0; i < _model.ElectrodeStates.Length; i++)
            {
                var electrodeStateViewModel = new ElectrodeStateViewModel(i, _model.ElectrodeStates[i], systemData);
                electrodeStateViewModel.PropertyChanged += OnElectrodeStatePropertyChanged;
                ElectrodeStateViewModels.Add(electrodeStateViewModel);
            }
        }

        #region Properties

        public CustomMeasSystemData SystemData { get; }

        public AnyMeasInfo_MinozaCustomMeas Model { get { return _model; } }

        public List<byte> GroupIndices { get; }

        public ObservableCollection<ElectrodeStateViewModel> ElectrodeStateViewModels { get; } = new ObservableCollection<ElectrodeStateViewModel>();

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public bool? Enable
        {
            get { return IsBlank() ? null : (bool?)_model.Enable; }
            set { if (!Blanked(value)) { _model.Enable = value.Value; OnConfigChanged("Enable"); } }
        }

        public byte? GroupIndex
        {
            get { return IsBlank() ? null : (byte?)_model.GroupIndex; }
            set { if (!Blanked(value)) { _model.GroupIndex = value.Value; OnConfigChanged("GroupIndex"); } }
        }

        /// <summary>
        /// Not blank-tracked. Setting it swaps the array that electrode edits write into; the child
        /// view models keep the states they were built with.
        /// </summary>
        public byte[] ElectrodeStates
        {
            get { return _model.ElectrodeStates; }
            set { _model.ElectrodeStates = value; OnConfigChanged("ElectrodeStates"); }
        }

        /// <summary>
        /// Read-only here. The per-channel flags and electrode edits change it through
        /// SetADCMaskBit, which raises PropertyChanged for it.
        /// </summary>
        public ushort ADCMask
        {
            get { return _model.ADCMask; }
        }

        /// <summary>
        /// Flag n is bit n of ADCMask, so ADC0 is the lowest bit.
        /// </summary>
        public bool? ADC0_Enable { get { return GetADC(0); } set { SetADC(0, value); } }
        public bool? ADC1_Enable { get { return GetADC(1); } set { SetADC(1, value); } }
        public bool? ADC2_Enable { get { return GetADC(2); } set { SetADC(2, value); } }
        public bool? ADC3_Enable { get { return GetADC(3); } set { SetADC(3, value); } }
        public bool? ADC4_Enable { get { return GetADC(4); } set { SetADC(4, value); } }
        public bool? ADC5_Enable { get { return GetADC(5); } set { SetADC(5, value); } }
        public bool? ADC6_Enable { get { return GetADC(6); } set { SetADC(6, value); } }
        public bool? ADC7_Enable { get { return GetADC(7); } set { SetADC(7, value); } }
        public bool? ADC8_Enable { get { return GetADC(8); } set { SetADC(8, value); } }
        public bool? ADC9_Enable { get { return GetADC(9); } set { SetADC(9, value); } }
        public bool? ADC10_Enable { get { return GetADC(10); } set { SetADC(10, value); } }
        public bool? ADC11_Enable { get { return GetADC(11); } set { SetADC(11, value); } }
        public bool? ADC12_Enable { get { return GetADC(12); } set { SetADC(12, value); } }
        public bool? ADC13_Enable { get { return GetADC(13); } set { SetADC(13, value); } }
        public bool? ADC14_Enable { get { return GetADC(14); } set { SetADC(14, value); } }
        public bool? ADC15_Enable { get { return GetADC(15); } set { SetADC(15, value); } }

        public GainEntry SelectedGain
        {
            // ElementAtOrDefault gives null when the stored byte lies beyond the table, so an
            // out-of-range record reads as no selection.
            get { return IsBlank() ? null : SystemData.GainLUT.ElementAtOrDefault(_model.GlobalGain); }
            // Stores the entry's table position; for example, the second gain entry stores 1.
            set { if (!Blanked(value)) { _model.GlobalGain = (byte)SystemData.GainLUT.IndexOf(value); OnConfigChanged("SelectedGain"); } }
        }

        /// <summary>
        /// The record holds the sign and the position among the table's non-negative offsets,
        /// as the generated C offset table lists only those.
        /// </summary>
        public GlobalOffsetEntry SelectedOffset
        {
            get
            {
                if (IsBlank()) return null;
                // Example: for table values -2, -1, 0, 1, 2 the magnitudes are 0, 1, 2, and a
                // stored -2 becomes index 2, value -2, which returns the -2 entry.
                var magnitudes = SystemData.GlobalOffsetLUT.Where(entry => entry.Value >= 0).ToList();
                int index = _model.GlobalOffset < 0 ? -_model.GlobalOffset : _model.GlobalOffset;
                // A stored offset beyond the magnitude list reads as no selection.
                if (index >= magnitudes.Count) return null;
                int value = _model.GlobalOffset < 0 ? -magnitudes[index].Value : magnitudes[index].Value;
                // Returns null when the table has no entry for the signed value, such as a
                // negative value with no matching negative entry.
                return SystemData.GlobalOffsetLUT.FirstOrDefault(entry => entry.Value == value);
            }
            set
            {
                if (Blanked(value)) return;
                // Finds the entry's magnitude among the non-negative entries; for example, entry
                // -1 has magnitude 1 at position 1, so -1 is stored. Entry 0 stores 0, since zero
                // carries no sign.
                int index = SystemData.GlobalOffsetLUT.Where(entry => entry.Value >= 0).ToList().FindIndex(entry => entry.Value == (value.Value < 0 ? -value.Value : value.Value));
                _model.GlobalOffset = (sbyte)(value.Value < 0 ? -index : index);
                OnConfigChanged("SelectedOffset");
            }
        }

        public ChannelOffsetMultiplierEntry SelectedChannelOffsetMultiplier
        {
            // Maps by table position in the same way as SelectedGain.
            get { return IsBlank() ? null : SystemData.ChannelOffsetMultiplierLUT.ElementAtOrDefault(_model.ChannelOffsetMultiplier); }
            set { if (!Blanked(value)) { _model.ChannelOffsetMultiplier = (byte)SystemData.ChannelOffsetMultiplierLUT.IndexOf(value); OnConfigChanged("SelectedChannelOffsetMultiplier"); } }
        }

        public ToggleFrequencyEntry SelectedFrequency
        {
            get { return IsBlank() ? null : SystemData.ToggleFrequencyLUT.ElementAtOrDefault(_model.ToggleFrequency); }
            set { if (!Blanked(value)) { _model.ToggleFrequency = (byte)SystemData.ToggleFrequencyLUT.IndexOf(value); OnConfigChanged("SelectedFrequency"); } }
        }

        public ApertureLengthEntry SelectedApertureLength
        {
            get { return IsBlank() ? null : SystemData.ApertureLengthLUT.ElementAtOrDefault(_model.ApertureLength); }
            set { if (!Blanked(value)) { _model.ApertureLength = (byte)SystemData.ApertureLengthLUT.IndexOf(value); OnConfigChanged("SelectedApertureLength"); } }
        }

        public WaveformEntry SelectedWaveform
        {
            get { return IsBlank() ? null : SystemData.WaveformLUT.ElementAtOrDefault(_model.Waveform); }
            set { if (!Blanked(value)) { _model.Waveform = (byte)SystemData.WaveformLUT.IndexOf(value); OnConfigChanged("SelectedWaveform"); } }
        }

        /// <summary>
        /// Each channel offset is matched to the table entry with the same value rather than by
        /// position.
        /// </summary>
        public ChannelOffsetEntry CH0 { get { return GetChannelOffset(0); } set { SetChannelOffset(0, value); } }
        public ChannelOffsetEntry CH1 { get { return GetChannelOffset(1); } set { SetChannelOffset(1, value); } }
        public ChannelOffsetEntry CH2 { get { return GetChannelOffset(2); } set { SetChannelOffset(2, value); } }
        public ChannelOffsetEntry CH3 { get { return GetChannelOffset(3); } set { SetChannelOffset(3, value); } }
        public ChannelOffsetEntry CH4 { get { return GetChannelOffset(4); } set { SetChannelOffset(4, value); } }
        public ChannelOffsetEntry CH5 { get { return GetChannelOffset(5); } set { SetChannelOffset(5, value); } }
        public ChannelOffsetEntry CH6 { get { return GetChannelOffset(6); } set { SetChannelOffset(6, value); } }
        public ChannelOffsetEntry CH7 { get { return GetChannelOffset(7); } set { SetChannelOffset(7, value); } }
        public ChannelOffsetEntry CH8 { get { return GetChannelOffset(8); } set { SetChannelOffset(8, value); } }
        public ChannelOffsetEntry CH9 { get { return GetChannelOffset(9); } set { SetChannelOffset(9, value); } }
        public ChannelOffsetEntry CH10 { get { return GetChannelOffset(10); } set { SetChannelOffset(10, value); } }
        public ChannelOffsetEntry CH11 { get { return GetChannelOffset(11); } set { SetChannelOffset(11, value); } }
        public ChannelOffsetEntry CH12 { get { return GetChannelOffset(12); } set { SetChannelOffset(12, value); } }
        public ChannelOffsetEntry CH13 { get { return GetChannelOffset(13); } set { SetChannelOffset(13, value); } }
        public ChannelOffsetEntry CH14 { get { return GetChannelOffset(14); } set { SetChannelOffset(14, value); } }
        public ChannelOffsetEntry CH15 { get { return GetChannelOffset(15); } set { SetChannelOffset(15, value); } }

        #endregion

        private bool? GetADC(int channel)
        {
            // Tests bit n of the mask; for example, channel 3 with mask 0x0009 gives 9 & 8 = 8,
            // which reads as enabled.
            return IsBlank($"ADC{channel}_Enable") ? null : (bool?)((_model.ADCMask & (1 << channel)) != 0);
        }

        private void SetADC(int channel, bool? value)
        {
            if (Blanked(value, $"ADC{channel}_Enable")) return;
            SetADCMaskBit(channel, value.Value);
            // Raised directly, because SetADCMaskBit has already cleared the blank and raised
            // PropertyChanged.
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SetADCMaskBit(int channel, bool enable)
        {
            // Example: enabling channel 2 on 0x0001 gives 0x0005, and disabling channel 0 on
            // 0x0005 gives 0x0004.
            _model.ADCMask = (ushort)(enable ? _model.ADCMask | (1 << channel) : _model.ADCMask & ~(1 << channel));
            // Cleared here so that an electrode edit also ends a blank ADC flag for its channel.
            _blankProperties.Remove($"ADC{channel}_Enable");
            OnPropertyChanged("ADCMask");
            OnPropertyChanged($"ADC{channel}_Enable");
        }

        private ChannelOffsetEntry GetChannelOffset(int channel)
        {
            // Reads null when no table entry has the stored value.
            return IsBlank($"CH{channel}") ? null : SystemData.ChannelOffsetLUT.FirstOrDefault(entry => entry.Value == _model.ChannelOffsets[channel]);
        }

        private void SetChannelOffset(int channel, ChannelOffsetEntry value)
        {
            if (Blanked(value, $"CH{channel}")) return;
            // Stores the entry's value, unlike the table settings above, which store a position.
            _model.ChannelOffsets[channel] = value.Value;
            OnConfigChanged($"CH{channel}");
        }

        /// <summary>
        /// Stores the electrode's new state and enables its ADC channel exactly when the state is
        /// a sense state.
        /// </summary>
        private void OnElectrodeStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The child raises PropertyChanged for both SelectedState and SelectedStateIndex, and
            // only the first is handled, so each edit is stored once. A label not found in the
            // table gives a null index, and the record is left unchanged.
            var electrodeStateViewModel = (ElectrodeStateViewModel)sender;
            int? state = electrodeStateViewModel.SelectedStateIndex;
            if (e.PropertyName != "SelectedState" || state == null) return;

            int index = electrodeStateViewModel.Index;
            _model.ElectrodeStates[index] = (byte)state.Value;
            OnPropertyChanged("ElectrodeStates");
            // A sense state turns its channel on and any other state turns it off; for example,
            // setting electrode 5 to a sense state sets bit 5.
            SetADCMaskBit(index, SystemData.ElectrodeStatesLUT[state.Value].IsSense);
            // Raised only after the state byte and the mask are both updated, and before
            // ConfigChanged.
            ElectrodeStateChanged?.Invoke(index, EventArgs.Empty);
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool IsBlank([CallerMemberName] string propertyName = null)
        {
            // The key is the calling member's name unless one is passed.
            return _blankProperties.Contains(propertyName);
        }

        /// <summary>
        /// A null value blanks the property, which then reads null until a value is set to it.
        /// Returns whether the value was null.
        /// </summary>
        private bool Blanked(object value, [CallerMemberName] string propertyName = null)
        {
            if (value != null) return false;
            // The record keeps its old value, which the getter shows again once the blank is
            // cleared.
            _blankProperties.Add(propertyName);
            OnPropertyChanged(propertyName);
            return true;
        }

        private void OnConfigChanged(string propertyName)
        {
            // A written value ends the blank, so the getter reads the record again.
            _blankProperties.Remove(propertyName);
            OnPropertyChanged(propertyName);
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
