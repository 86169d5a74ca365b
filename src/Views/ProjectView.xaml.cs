using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.AnyMeas.MinozaCustomMeas.Models;
using Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ViewModels;

namespace Views
{
    /// <summary>
    /// Interaction logic for ProjectView.xaml
    /// </summary>
    public partial class ProjectView : System.Windows.Controls.UserControl
    {
        // We allow multiple selection on the AnyMeasInfoViewModel of 1 or more elements
        // through the DataGrid. The problem with this is that it limits our ability to use
        // bindings and DoubleNumericBox instances because we can't set one value to N number of
        // selected items. We therefore perform this "data fixing" to make it work with both
        // bindings, DoubleTextBox controls, and the N number number of multiple selection elements.
        //
        // For example, if we have a multiple selection of 3 items with different values for
        // WaveFormFrequency (ranging from 1-3), the controls will not bind and just not
        // appear. This is okay, but we still want to be able to get and fix those values when new ones are
        // typed into the control.
        //
        // Additionally, if multiple selections are made, but their values are synonymous? The
        // binding gets updated for all selected elements.
        //
        // If multiple selections are made, but we have multiple different values for the property? The
        // bindings will all block, and the listener will update whatever value is typed in to
        // all selected items.

        // We need some placeholder objects that we can use that can interface through
        // our system for single groups with our AnyMeasInfoViewModel binding controls,
        // so we can effectively manage setting and getting of its values alongside the
        // selected items (which can range from 1-N)
        private GroupInfoViewModel _singleGroupInfoViewModel;
        private AnyMeasInfo_MinozaCustomMeas _singleMeasInfo;
        private MeasInfoViewModel _singleMeasInfoViewModel;
        private AnyMeasGroupInfo_MinozaCustomMeas _singleGroupInfo = new AnyMeasGroupInfo_MinozaCustomMeas();
        /// <summary>
        /// Set while an electrode state is being copied to the selected rows, so the ADC enable
        /// refreshes that follow are not copied back out a second time.
        /// </summary>
        private bool _updatingFromElectrodeStateViewModel = false;
        /// <summary>
        /// Reused argument buffer for MethodInfo.Invoke in the property fan-out, so a new array is
        /// not allocated per row.
        /// </summary>
        private object[] _setterArgs = new object[1];

        public ProjectView()
        {
            InitializeComponent();
        }

        private void OnGroupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                if (grid.ItemsSource is ObservableCollection<GroupInfoViewModel>)
                {
                    if (grid.SelectedItems.Count == 1)
                    {
                        // The case when we select a single group item
                        groupInfoDetailedView.DataContext = grid.SelectedItems[0];
                    }
                    else
                    {
                        // The case when we select multiple group items
                        if (_singleGroupInfoViewModel == null)
                        {
                            // Unless we made a change to _singleGroupInfoViewModel, there's not a way that should be possible
                            if (DataContext is ProjectViewModel vm)
                            {
                                // Created once and then reused for every later multi-selection, so
                                // it keeps whatever values were last typed into it.
                                _singleGroupInfoViewModel = new GroupInfoViewModel(ref _singleGroupInfo, vm.SystemData);
                                _singleGroupInfoViewModel.PropertyChanged += OnSingleGroupInfoPropertyChanged;
                            }
                        }

                        groupInfoDetailedView.DataContext = _singleGroupInfoViewModel;
                    }
                }
            }
        }

        private void OnSingleGroupInfoPropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            // Selection bookkeeping is per row and must not be copied onto every selected group.
            if (e.PropertyName == "Index" || e.PropertyName =="IsSelected")
            {
                return;
            }

            PropertyInfo propInfo = sender.GetType().GetProperty(e.PropertyName);
            if (propInfo.CanWrite)
            {
                foreach (var item in GroupInfoDataGrid.SelectedItems)
                {
                    if (item is GroupInfoViewModel vm)
                    {
                        propInfo.SetValue(vm, propInfo.GetValue(sender));
                    }
                }
            }
        }

        private void OnMeasSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                // Focusing the grid moves focus out of the detail view before its DataContext is
                // swapped.
                grid.Focus();
                if (grid.ItemsSource is ObservableCollection<MeasInfoViewModel>)
                {
                    if (grid.SelectedItems.Count == 1)
                    {
                        // The case when we select a single measurement item at a time
                        measInfoDetailedView.DataContext = grid.SelectedItems[0];
                    }
                    else
                    {
                        // The case when we select multiple measurement items
                        if (_singleMeasInfoViewModel != null)
                        {
                            _singleMeasInfoViewModel.PropertyChanged -= OnSingleMeasInfoPropertyChanged;
                            _singleMeasInfoViewModel.ElectrodeStateChanged -= OnSingleMeasInfoElectrodeStateChanged;
                        }

                        // Rebuilt on every change to a multi-selection so the shown values always
                        // reflect the rows selected right now.
                        _singleMeasInfoViewModel = InitializeFromSelection();

                        _singleMeasInfoViewModel.PropertyChanged += OnSingleMeasInfoPropertyChanged;
                        _singleMeasInfoViewModel.ElectrodeStateChanged += OnSingleMeasInfoElectrodeStateChanged;

                        measInfoDetailedView.DataContext = _singleMeasInfoViewModel;
                    }
                }
            }
        }

        private void OnSingleMeasInfoElectrodeStateChanged(object sender, EventArgs e)
        {
            _updatingFromElectrodeStateViewModel = true;
            // The sender is the electrode index, boxed as an int, not the object that raised the
            // event.
            int index = (int)sender;
            int? stateIndex = _singleMeasInfoViewModel.ElectrodeStateViewModels[index].SelectedStateIndex;

            // We should never allow any null values to propagate into the selected electrode state
            // view models for the individual anymeasinfos
            if (stateIndex != null && MeasInfoDataGrid.SelectedItems.Count > 0)
            {
                // Every selected row gets the same state index; a null index means the rows
                // differed and nothing was chosen, so they are left unchanged, and with no row
                // selected (the blank placeholder) there is nothing to update.
                foreach (var item in MeasInfoDataGrid.SelectedItems)
                {
                    (item as MeasInfoViewModel).ElectrodeStateViewModels[index].SelectedStateIndex = stateIndex;
                }
                UpdateADCs();
            }
            _updatingFromElectrodeStateViewModel = false;
        }

        private void UpdateADCs()
        {
            // The first selected row is the reference: each ADC flag is shown only when every
            // selected row agrees with it and is cleared to null otherwise.
            MeasInfoViewModel vm = _singleMeasInfoViewModel;
            MeasInfoViewModel target = MeasInfoDataGrid.SelectedItems[0] as MeasInfoViewModel;

            // On an electrode state change, we need to reinitialize all the
            // properties associated with the ADCMask property, so that the view
            // updates correctly
            InitProperty(ref vm, "ADC0_Enable", target, null);
            InitProperty(ref vm, "ADC1_Enable", target, null);
            InitProperty(ref vm, "ADC2_Enable", target, null);
            InitProperty(ref vm, "ADC3_Enable", target, null);
            InitProperty(ref vm, "ADC4_Enable", target, null);
            InitProperty(ref vm, "ADC5_Enable", target, null);
            InitProperty(ref vm, "ADC6_Enable", target, null);
            InitProperty(ref vm, "ADC7_Enable", target, null);
            InitProperty(ref vm, "ADC8_Enable", target, null);
            InitProperty(ref vm, "ADC9_Enable", target, null);
            InitProperty(ref vm, "ADC10_Enable", target, null);
            InitProperty(ref vm, "ADC11_Enable", target, null);
            InitProperty(ref vm, "ADC12_Enable", target, null);
            InitProperty(ref vm, "ADC13_Enable", target, null);
            InitProperty(ref vm, "ADC14_Enable", target, null);
            InitProperty(ref vm, "ADC15_Enable", target, null);
        }

        private MeasInfoViewModel InitializeFromSelection()
        {
            // Create an AnyMeasInfo object (which implements INotifyPropertyChanged)
            // based on the current electrode state.
            _singleMeasInfo = new AnyMeasInfo_MinozaCustomMeas();
            // Used unchanged when nothing is selected or the first item is not a
            // MeasInfoViewModel.
            MeasInfoViewModel vm = new MeasInfoViewModel(ref _singleMeasInfo, CustomMeasSystemData.GetSystemData());

            if (MeasInfoDataGrid.SelectedItems.Count > 0)
            {
                MeasInfoViewModel target = MeasInfoDataGrid.SelectedItems[0] as MeasInfoViewModel;
                if (target != null)
                {
                    // Electrode states are copied before the view model is built so that its
                    // electrode state view models are created from the first row's states.
                    _singleMeasInfo.ElectrodeStates = target.ElectrodeStates;
                    vm = new MeasInfoViewModel(ref _singleMeasInfo, CustomMeasSystemData.GetSystemData());

                    // We need to do special things for the electrode state view models
                    InitProperty(ref vm, "ElectrodeStates", target, vm.ElectrodeStates);

                    // Make sure that our state view models get initialized as null if they're not the same between all selected measinfos
                    foreach (var item in MeasInfoDataGrid.SelectedItems)
                    {
                        var itemVM = (item as MeasInfoViewModel);
                        for (int i = 0; i < itemVM.ElectrodeStateViewModels.Count; i++)
                        {
                            // Any electrode whose state differs between rows is shown blank rather
                            // than showing the first row's value.
                            if (itemVM.ElectrodeStateViewModels[i].SelectedStateIndex != target.ElectrodeStateViewModels[i].SelectedStateIndex)
                            {
                                vm.ElectrodeStateViewModels[i].SelectedState = null;
                            }
                        }
                    }

                    // Each property below takes the shared value when all selected rows agree and
                    // null otherwise, which leaves the bound control empty.
                    InitProperty(ref vm, "Enable", target, null);

                    // The view model ADCMask comprises of the ADC_Enable properties within it
                    // so...
                    InitProperty(ref vm, "ADC0_Enable", target, null);
                    InitProperty(ref vm, "ADC1_Enable", target, null);
                    InitProperty(ref vm, "ADC2_Enable", target, null);
                    InitProperty(ref vm, "ADC3_Enable", target, null);
                    InitProperty(ref vm, "ADC4_Enable", target, null);
                    InitProperty(ref vm, "ADC5_Enable", target, null);
                    InitProperty(ref vm, "ADC6_Enable", target, null);
                    InitProperty(ref vm, "ADC7_Enable", target, null);
                    InitProperty(ref vm, "ADC8_Enable", target, null);
                    InitProperty(ref vm, "ADC9_Enable", target, null);
                    InitProperty(ref vm, "ADC10_Enable", target, null);
                    InitProperty(ref vm, "ADC11_Enable", target, null);
                    InitProperty(ref vm, "ADC12_Enable", target, null);
                    InitProperty(ref vm, "ADC13_Enable", target, null);
                    InitProperty(ref vm, "ADC14_Enable", target, null);
                    InitProperty(ref vm, "ADC15_Enable", target, null);
                    InitProperty(ref vm, "GroupIndex", target, null);
                    InitProperty(ref vm, "SelectedWaveform", target, null);
                    InitProperty(ref vm, "SelectedFrequency", target, null);
                    InitProperty(ref vm, "SelectedGain", target, null);
                    InitProperty(ref vm, "SelectedApertureLength", target, null);
                    InitProperty(ref vm, "SelectedOffset", target, null);
                    InitProperty(ref vm, "SelectedChannelOffsetMultiplier", target, null);
                    InitProperty(ref vm, "CH0", target, null);
                    InitProperty(ref vm, "CH1", target, null);
                    InitProperty(ref vm, "CH2", target, null);
                    InitProperty(ref vm, "CH3", target, null);
                    InitProperty(ref vm, "CH4", target, null);
                    InitProperty(ref vm, "CH5", target, null);
                    InitProperty(ref vm, "CH6", target, null);
                    InitProperty(ref vm, "CH7", target, null);
                    InitProperty(ref vm, "CH8", target, null);
                    InitProperty(ref vm, "CH9", target, null);
                    InitProperty(ref vm, "CH10", target, null);
                    InitProperty(ref vm, "CH11", target, null);
                    InitProperty(ref vm, "CH12", target, null);
                    InitProperty(ref vm, "CH13", target, null);
                    InitProperty(ref vm, "CH14", target, null);
                    InitProperty(ref vm, "CH15", target, null);
                }
            }

            return vm;
        }

        /// <summary>
        /// Compares each selected row with target, including target itself, using Equals; the value
        /// read from target must be non-null.
        /// </summary>
        private bool AllValuesMatch(PropertyInfo propInfo, object target)
        {
            // By definition we know all the selected items are ViewModel objects,
            // so getting the property value on them should not throw an exception.
            object before = propInfo.GetValue(target);

            foreach (var item in MeasInfoDataGrid.SelectedItems)
            {
                object next = propInfo.GetValue(item);
                if (!before.Equals(next))
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Copies target's value into viewModel only if every selected row holds the same value,
        /// and writes defaultValue otherwise.
        /// </summary>
        private void InitProperty(ref MeasInfoViewModel viewModel, string propName, object target, object defaultValue)
        {
            PropertyInfo propInfo = viewModel.GetType().GetProperty(propName);
            if (AllValuesMatch(propInfo, target))
            {
                propInfo.SetValue(viewModel, propInfo.GetValue(target));
            }
            else
            {
                propInfo.SetValue(viewModel, defaultValue);
            }
        }

        private void OnSingleMeasInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The values we put in here won't affect the list too dramatically, so
            // ignore these ones.
            if (e.PropertyName == "IsSelected" || e.PropertyName == "FirstSelectedElectrodeStateViewModel" || e.PropertyName == "ADCMask" || e.PropertyName == "ElectrodeStates" || (e.PropertyName.Contains("_Enable") && _updatingFromElectrodeStateViewModel))
            {
                return;
            }

            // Only properties with a public setter are copied to the rows.
            PropertyInfo propInfo = sender.GetType().GetProperty(e.PropertyName);
            MethodInfo setter = propInfo.GetSetMethod(false);
            if (setter != null)
            {
                foreach (var item in MeasInfoDataGrid.SelectedItems)
                {
                    if (item is MeasInfoViewModel vm)
                    {
                        _setterArgs[0] = propInfo.GetValue(sender);
                        if (_setterArgs[0] != null && !_setterArgs[0].Equals(propInfo.GetValue(vm)))
                        {
                            setter.Invoke(vm, _setterArgs);
                        }
                    }
                }
            }
        }
    }
}
