/*
 * Code-behind for a bootloader control whose handlers all act through a BoraxBootloaderViewModel
 * taken from DataContext, and do nothing when DataContext is another type. Browsing opens a file
 * dialog and stores the chosen .hex path in the view model's FilePath. The connect handler toggles
 * the connection through the ConnectionViewModel's commands, and unloading the control disconnects
 * an existing connection. Status updates keep the status text box scrolled to its newest line.
 */
namespace Lanrilin.Common.Views
{
    using Lanrilin.Common.ViewModels;
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for BoraxBootloaderView.xaml
    /// </summary>
    public partial class BoraxBootloaderView : UserControl
    {
        public BoraxBootloaderView()
        {
            InitializeComponent();
        }

        private void OnBrowseClicked(object sender, RoutedEventArgs e)
        {
            BoraxBootloaderViewModel viewModel = DataContext as BoraxBootloaderViewModel;
            if (viewModel != null)
            {
                string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
                baseDir = baseDir + @"FirmwareImages\Minoza1p0\";

                var fileDlg = new System.Windows.Forms.OpenFileDialog
                {
                    InitialDirectory = baseDir,
                    DefaultExt = ".hex",
                    CheckPathExists = true,
                    CheckFileExists = true,
                    Multiselect = false,
                    Filter = "HEX files (*.hex) | *.hex",
                };

                // ShowDialog blocks until the dialog closes. Only an OK result replaces FilePath,
                // so cancelling keeps the previous path.
                System.Windows.Forms.DialogResult result = fileDlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    viewModel.FilePath = fileDlg.FileName;
                }
            }
        }

        /// <summary>
        /// Scrolls the sender to its end so the latest status text stays visible. Senders that are
        /// not a TextBox are ignored.
        /// </summary>
        private void OnStatusUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            TextBox statusBox = sender as TextBox;
            if (statusBox != null)
            {
                statusBox.ScrollToEnd();
            }
        }

        private void OnConnectClicked(object sender, RoutedEventArgs e)
        {
            BoraxBootloaderViewModel viewModel = DataContext as BoraxBootloaderViewModel;
            if (viewModel != null)
            {
                if (viewModel.ConnectionViewModel != null)
                {
                    // Acts as a toggle. The selected port name is passed as the connect command's
                    // parameter, while disconnect takes no parameter.
                    if (!viewModel.ConnectionViewModel.IsConnected)
                    {
                        viewModel.ConnectionViewModel.ConnectCommand.Execute(viewModel.ConnectionViewModel.SelectedPortName);
                    }
                    else if (viewModel.ConnectionViewModel.IsConnected)
                    {
                        viewModel.ConnectionViewModel.DisconnectCommand.Execute(null);
                    }
                }
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            BoraxBootloaderViewModel viewModel = DataContext as BoraxBootloaderViewModel;
            if (viewModel != null)
            {
                // Runs when the control is unloaded and disconnects only if a Connection object
                // exists, so the view does not leave it open.
                if (viewModel.ConnectionViewModel.Connection != null)
                {
                    viewModel.ConnectionViewModel.DisconnectCommand.Execute(null);
                }
            }
        }
    }
}
