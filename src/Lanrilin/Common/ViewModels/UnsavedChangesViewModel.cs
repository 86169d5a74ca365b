using System.Collections.ObjectModel;
using System.Windows.Input;
using Lanrilin.Common.IoC;
using Lanrilin.MVVM;

namespace Lanrilin.Common.ViewModels
{
    public enum SaveChangesDialogResult { Yes, No, Cancel }

    /// <summary>
    /// Asks whether to save the listed items before they are dropped. Closing the window without a
    /// button counts as Cancel.
    /// </summary>
    public class UnsavedChangesViewModel : ViewModelBase
    {
        private readonly IWindowsService _windowsService;
        private SaveChangesDialogResult _result = SaveChangesDialogResult.Cancel;

        public UnsavedChangesViewModel(IWindowsService windowsService)
        {
            _windowsService = windowsService;
        }

        public ObservableCollection<string> UnsavedItems { get; } = new ObservableCollection<string>();

        public ICommand YesCommand { get { return new RelayCommand(param => Close(SaveChangesDialogResult.Yes), null); } }
        public ICommand NoCommand { get { return new RelayCommand(param => Close(SaveChangesDialogResult.No), null); } }
        public ICommand CancelCommand { get { return new RelayCommand(param => Close(SaveChangesDialogResult.Cancel), null); } }

        /// <summary>
        /// Shows the prompt modally and returns the button the user chose.
        /// </summary>
        public SaveChangesDialogResult ShowDialog()
        {
            _windowsService.ShowDialog(this, "Unsaved Changes", true);
            return _result;
        }

        private void Close(SaveChangesDialogResult result)
        {
            _result = result;
            _windowsService.CloseWindow(this);
        }
    }
}
