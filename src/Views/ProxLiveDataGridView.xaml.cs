/*
 * While the control is loaded, a DispatcherTimer ticking about every 33.3 ms calls
 * UpdateMappedDataPoints on the ProxLiveDataGridViewModel taken from DataContext at load.
 * Unloading clears that view model and stops the timer.
 */
using Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ViewModels;

namespace Views
{
    /// <summary>
    /// Interaction logic for ProxLiveDataGridView.xaml
    /// </summary>
    public partial class ProxLiveDataGridView : System.Windows.Controls.UserControl
    {
        private DispatcherTimer _timer;
        private ProxLiveDataGridViewModel _vm;

        public ProxLiveDataGridView()
        {
            InitializeComponent();

            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(33.3);
            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            // This gets triggered at 30 times per second
            if (_vm != null)
            {
                _vm.UpdateMappedDataPoints();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not a ProxLiveDataGridViewModel, _vm is null and each tick does
            // nothing.
            _vm = DataContext as ProxLiveDataGridViewModel;
            _timer.IsEnabled = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _vm = null;
            _timer.IsEnabled = false;
        }
    }
}
