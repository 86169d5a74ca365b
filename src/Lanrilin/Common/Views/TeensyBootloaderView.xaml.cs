/*
 * Code-behind for the Teensy bootloader control, whose handlers act through a
 * TeensyBootloaderViewModel taken from DataContext. Browsing lets the user pick a .hex file and
 * stores its path in the view model, and status updates scroll the status text box to its end.
 * Nothing happens when DataContext is another type.
 */
namespace Lanrilin.Common.Views
{
    using Lanrilin.Common.ViewModels;
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for TeensyBootloaderView.xaml
    /// </summary>
    public partial class TeensyBootloaderView : UserControl
    {
        public TeensyBootloaderView()
        {
            InitializeComponent();
        }

        private void OnBrowseClicked(object sender, RoutedEventArgs e)
        {
            TeensyBootloaderViewModel viewModel = DataContext as TeensyBootloaderViewModel;
            if (viewModel != null)
            {
                string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
                // The dialog starts in the FirmwareImages\Minoza1p0 folder beside the executable.
                // The folder name is appended directly, with no separator added.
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

                // Blocks until the dialog closes. FilePath changes only on OK, so cancelling
                // leaves the earlier choice in place.
                System.Windows.Forms.DialogResult result = fileDlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    viewModel.FilePath = fileDlg.FileName;
                }
            }
        }

        /// <summary>
        /// Keeps the newest status line in view by scrolling the sending TextBox to its end. Other
        /// senders are ignored.
        /// </summary>
        private void OnStatusUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            TextBox statusBox = sender as TextBox;
            if (statusBox != null)
            {
                statusBox.ScrollToEnd();
            }
        }
    }
}
