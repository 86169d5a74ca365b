using System.Windows;
using Lanrilin.Common.IoC;

namespace Lanrilin.Windows
{
    /// <summary>
    /// Provides Acces to Window Service Implementation
    /// </summary>
    public class WindowsService : IWindowsService
    {
        /// <summary>
        /// Shows a new Window with viewModel as Content and Title
        /// The Window will automatically scale to the content size.
        /// This is for OK Cancel WindowStyles
        /// </summary>
        /// <param name="viewModel"></param>
        public void ShowWindow(object viewModel, string title)
        {
            // The window has no owner, so it can fall behind other windows and is not closed with
            // the main window.
            var window = new Window { Content = viewModel, Title = title,SizeToContent = SizeToContent.WidthAndHeight };
            window.Show();
        }

        /// <summary>
        /// This is for OK Cancel WindowStyles, free resizeable
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool? ShowDialog(object viewModel, string title)
        {
            var window = new Window { Content = viewModel, Title = title, SizeToContent = SizeToContent.WidthAndHeight };
            // Blocks until the window closes; the result is the window's DialogResult, null if it
            // was closed without one.
            return window.ShowDialog();
        }

        /// <summary>
        /// This is for OK Cancel WindowStyles, center to parent
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool? ShowDialog(object viewModel, string title, bool centerOverParent)
        {

            Window window = new Window 
            { Content = viewModel, 
              Title = title, 
              SizeToContent = SizeToContent.WidthAndHeight,
              Owner = System.Windows.Application.Current.MainWindow,
              WindowStartupLocation = centerOverParent ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };

            return window.ShowDialog();
        }

        /// <summary>
        /// Closes a Window containing the specified ViewModel
        /// </summary>
        /// <param name="viewModel"></param>
        public void CloseWindow(object viewModel)
        {
            // Matches by reference, so every open window showing this same object is closed.
            foreach(Window window in System.Windows.Application.Current.Windows)
            {
                if (window.Content == viewModel)
                {
                    try
                    {
                        window.Close();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Shows a MessageBox with Ok & Cancel Button and an Asterisk. 
        /// You ever shouldn´t use this but use the WindowDialogService.
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ShowOkCancelMessageBox(string caption, string message)
        {
            if (MessageBox.Show(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows a MessageBox with Yes & No Button and an Asterisk. 
        /// You ever shouldn´t use this but use the WindowDialogService.
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ShowYesNoMessageBox(string caption, string message)
        {
            if (MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows a MessageBox with OK Button. 
        /// You ever shouldn´t use this but use the WindowDialogService.
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        public void ShowOkMessageBox(string caption, string message, MessageBoxIcon icon)
        {
            // Only Info, Error and Warning map to an image; any other value shows no icon.
            MessageBoxImage image = MessageBoxImage.None;

            switch (icon)
            {
                case MessageBoxIcon.Info:
                    image = MessageBoxImage.Asterisk;
                    break;

                case MessageBoxIcon.Error:
                    image = MessageBoxImage.Hand;
                    break;

                case MessageBoxIcon.Warning:
                    image = MessageBoxImage.Warning;
                    break;

                default:
                    break;
            }

            MessageBox.Show(message, caption, MessageBoxButton.OK, image);
        }

        /// <summary>
        /// Activates the window containing the viewModel.
        /// </summary>
        /// <param name="viewModel"></param>
        public void ActivateWindow(object viewModel)
        {
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                if (window.Content == viewModel)
                    window.Activate();
            }
        }
    }
}
