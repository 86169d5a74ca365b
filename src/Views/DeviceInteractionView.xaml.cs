/*
 * Ties the view's lifetime to the DeviceInteractionViewModel taken from DataContext. On load it
 * marks the view model loaded, sorts the port list by number, and binds F5 and Shift+F5 on the
 * host window to start and stop. On unload it stops, disconnects and destroys the data pipe
 * window. A 200 ms timer refreshes four text blocks, and a double-click on the log file name opens
 * Explorer.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ViewModels;

namespace Views
{
    /// <summary>
    /// Interaction logic for DeviceInteractionView.xaml
    /// </summary>
    public partial class DeviceInteractionView : UserControl
    {
        /// <summary>
        /// DispatcherTimer raises Tick on the UI thread, so the handler can touch controls
        /// directly.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        private DeviceInteractionViewModel _vm = null;

        public DeviceInteractionView()
        {
            this.InitializeComponent();
            _timer.Interval = TimeSpan.FromMilliseconds(200);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // UpdateTarget pulls the current source value into each text block. At a 200 ms
            // interval that is five refreshes a second.
            FPS_TextBlock.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            Voltage_TextBlock.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            Current_TextBlock.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            LogMeasRemaining_TextBlock.GetBindingExpression(
                    TextBlock.TextProperty).UpdateTarget();
        }

        private void OnUnloaded( object sender, RoutedEventArgs e )
        {
            _vm = DataContext as DeviceInteractionViewModel;
            if( _vm != null )
            {
                _vm.StopCommand.Execute( null );
                _vm.ConnectionVM.DisconnectCommand.Execute( null );
                _vm.IsLoaded = false;
                _vm.DataPipe_DestroyWindow();
            }

            _timer.Stop();
            // OnLoaded adds the handler on every load, so removing it here keeps repeated loads
            // from stacking handlers.
            _timer.Tick -= OnTimerTick;
        }

        private void OnLoaded( object sender, RoutedEventArgs e )
        {
            _vm = DataContext as DeviceInteractionViewModel;
            if( _vm != null )
            {
                _vm.IsLoaded = true;
                // The port list is the default view of AvailablePorts, ordered by port number.
                ((ListCollectionView)CollectionViewSource.GetDefaultView( _vm.ConnectionVM.AvailablePorts )).CustomSort = new ComStringSorter();
                var mainWnd = Window.GetWindow( this );
                mainWnd.InputBindings.Add( 
                new KeyBinding( _vm.StartCommand, Key.F5, ModifierKeys.None ) );
                mainWnd.InputBindings.Add( 
                new KeyBinding( _vm.StopCommand, Key.F5, ModifierKeys.Shift ) );
            }

            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        private void OnMouseDown_DataLogFileNameTextBlock( object sender, MouseButtonEventArgs e )
        {
            if( e.ClickCount == 2 )
            {
                string cmd = "explorer.exe";
                // "/select," opens the containing folder with the file highlighted. The quotes
                // keep paths that contain spaces intact.
                string arg = "/select,\"" + _vm.DataLogConfigVM.Filename + "\"";
                Process.Start( cmd, arg );
            }
        }
    }
}
