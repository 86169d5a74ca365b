/*
 * Mouse-wheel turns move the DataContext's ElectrodeStateViewModel one step through its
 * SupportedStates, and MouseWheelHit is raised. The control keeps its own position, _stateIndex,
 * in SupportedStates. The DataContext-change and target-updated handlers set it again from
 * SelectedState, so the wheel always steps from the value the view model currently holds. Hovering
 * thickens the border to 1.5, and leaving sets it back to 0.5.
 */
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.AnyMeas.MinozaCustomMeas.Models;
using Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ViewModels;

namespace Views
{
    /// <summary>
    /// Interaction logic for MouseWheelNumericBox.xaml
    /// </summary>
    public partial class MouseWheelNumericBox : System.Windows.Controls.Border
    {
        private ElectrodeStateViewModel _vm;
        /// <summary>
        /// This is the position of SelectedState in SupportedStates. IndexOf gives -1 when
        /// SelectedState is not in the list, and a wheel-up then moves to index 0.
        /// </summary>
        private int _stateIndex;

        public event EventHandler MouseWheelHit;

        public MouseWheelNumericBox()
        {
            InitializeComponent();
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (_vm != null)
            {
                // Wheel up moves forward and wheel down moves back, stopping at either end. With 3
                // states and _stateIndex at 2, wheel up changes nothing.
                if (e.Delta > 0 && _stateIndex < _vm.SupportedStates.Count - 1)
                {
                    _vm.SelectedState = _vm.SupportedStates[++_stateIndex];
                }
                else if (e.Delta < 0 && _stateIndex > 0)
                {
                    _vm.SelectedState = _vm.SupportedStates[--_stateIndex];
                }

                // This is raised with the view model as sender on every wheel turn while a view
                // model is set, even when the index was already at an end and no state changed.
                MouseWheelHit?.Invoke(_vm, EventArgs.Empty);
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is MouseWheelNumericBox box)
            {
                if (box.DataContext is ElectrodeStateViewModel vm)
                {
                    _vm = vm;
                    _stateIndex = _vm.SupportedStates.IndexOf(_vm.SelectedState);
                }
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Hover emphasis is skipped while the left button is held.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                BorderThickness = new Thickness(1.5);
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is MouseWheelNumericBox)
            {
                BorderThickness = new Thickness(0.5);
            }
        }

        private void OnTargetUpdated(object sender, DataTransferEventArgs e)
        {                               
            if (_vm != null)
            {
                // If the the validation rule resets the Text value, we
                // need to refresh the _stateIndex to match the _vm (this can happen
                // when "changed" box is clicked multiple times when bound
                // to two or more selected MeasInfoViewModels).
                if (e.Property.Name == "Text")
                {
                    _stateIndex = _vm.SupportedStates.IndexOf(_vm.SelectedState);
                }
            }
        }
    }
}
