namespace Lanrilin.Common.IoC
{
    /// <summary>
    /// Service used to show Windows-specific user-interface controls.
    /// </summary>
    public interface IWindowsService    
    {
        /// <summary>
        /// Show a non-modal dialog window.
        /// </summary>
        /// <param name="viewModel">Model containing the WPF components for the dialog.</param>
        /// <param name="title">Title text to display on the dialog box.</param>
        void ShowWindow(object viewModel, string title);

        /// <summary>
        /// Show a modal dialog window.
        /// </summary>
        /// <param name="viewModel">Model containing the WPF components for the dialog.</param>
        /// <param name="title">Title text to display on the dialog box.</param>
        /// <returns>NULL, TRUE if the user selected OK or FALSE for cancel.</returns>
        bool? ShowDialog(object viewModel, string title);

        /// <summary>
        /// Show a modal dialog window.
        /// </summary>
        /// <param name="viewModel">Model containing the WPF components for the dialog.</param>
        /// <param name="title">Title text to display on the dialog box.</param>
        /// <param name="centerOverParent">TRUE to center the dialog over in the parent window.</param>
        /// <returns>NULL, TRUE if the user selected OK or FALSE for cancel.</returns>
        bool? ShowDialog(object viewModel, string title, bool centerOverParent);

        /// <summary>
        /// Closes a non-modal window that was created by calling ShowWindow() 
        /// </summary>
        /// <param name="viewModel">Model containing the dialog window to close.</param>
        void CloseWindow(object viewModel);

        /// <summary>
        /// Show a message box with information - allow the user to select
        /// OK or Cancel.
        /// </summary>
        /// <param name="caption">Title text for the message box.</param>
        /// <param name="message">Text to display in the message box.</param>
        /// <returns>TRUE if the user selected OK, FALSE if user selected Cancel.</returns>
        bool ShowOkCancelMessageBox(string caption, string message);

        /// <summary>
        /// Show a message box with information - allow the user to select
        /// Yes or No.
        /// </summary>
        /// <param name="caption">Title text for the message box.</param>
        /// <param name="message">Text to display in the message box.</param>
        /// <returns>TRUE if the user selected Yes, FALSE if user selected No.</returns>
        bool ShowYesNoMessageBox(string caption, string message);

        /// <summary>
        /// Show a message box with information.  Give the user only a single
        /// button to acknowledge the message with.
        /// </summary>
        /// <param name="caption">Title text for the message box.</param>
        /// <param name="message">Text to display in the message box.</param>
        /// <param name="icon">Icon to include in the message box.</param>
        void ShowOkMessageBox(string caption, string message, MessageBoxIcon icon);

        /// <summary>
        /// Moves the focus to and activates the windows that displays the
        /// specified viewmodel contect. If the window is in a collapsed state it
        /// will be restored to its normal state.
        /// </summary>
        /// <param name="viewModel">Model whose window should be activated.</param>
        void ActivateWindow(object viewModel);
    }

    /// <summary>
    /// Icons to include in message box.
    /// </summary>
    public enum MessageBoxIcon
    {
        /// <summary>
        /// No icon will be included in the message box.
        /// </summary>
        None,

        /// <summary>
        /// An information indicating icon will be included in the message box.
        /// </summary>
        Info,
        
        /// <summary>
        /// An error indicating icon will be included in the message box.
        /// </summary>
        Error,

        /// <summary>
        /// A warning icon will be included in the message box.
        /// </summary>
        Warning
    }
}
