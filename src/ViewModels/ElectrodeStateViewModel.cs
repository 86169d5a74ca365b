using System.Collections.Generic;
using System.Linq;
using Lanrilin.MVVM;
using Models;

namespace ViewModels
{
    /// <summary>
    /// One electrode's state, shown by its label. SelectedStateIndex is the state's position in
    /// the system data's electrode states table, the value stored in the measurement record; a
    /// null state (rows that differ) has a null index.
    /// </summary>
    public class ElectrodeStateViewModel : ViewModelBase
    {
        private readonly CustomMeasSystemData _systemData;
        private string _SelectedState;

        public ElectrodeStateViewModel(int index, byte state, CustomMeasSystemData systemData)
        {
            Index = index;
            _systemData = systemData;
            SupportedStates = systemData.ElectrodeStatesLUT.Where(entry => entry.IsSupported).Select(entry => entry.Label).ToList();
            _SelectedState = state < systemData.ElectrodeStatesLUT.Count ? systemData.ElectrodeStatesLUT[state].Label : null;
        }

        public int Index { get; }

        public List<string> SupportedStates { get; }

        public string SelectedState
        {
            get { return _SelectedState; }
            set
            {
                _SelectedState = value;
                OnPropertyChanged("SelectedState");
                OnPropertyChanged("SelectedStateIndex");
            }
        }

        public int? SelectedStateIndex
        {
            get
            {
                int index = _systemData.ElectrodeStatesLUT.FindIndex(entry => entry.Label == _SelectedState);
                return index < 0 ? (int?)null : index;
            }
            set { SelectedState = value == null ? null : _systemData.ElectrodeStatesLUT[value.Value].Label; }
        }
    }
}
