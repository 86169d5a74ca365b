using System.IO;
using System.Windows.Input;
using Lanrilin.MVVM;

namespace Lanrilin.Common.ViewModels
{
    /// <summary>
    /// What the bootloader screens share: the .hex file to program, the status text the bootloader
    /// reports into, its busy state and the Program command. A missing file is refused with a
    /// line in the status text.
    /// </summary>
    public abstract class BootloaderViewModel : ViewModelBase
    {
        private string _filePath;
        private string _statusText = "";
        private bool _isBusy;
        private RelayCommand _programCommand;

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; OnPropertyChanged("FilePath"); }
        }

        public string StatusText
        {
            get { return _statusText; }
            private set { _statusText = value; OnPropertyChanged("StatusText"); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            private set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        public ICommand ProgramCommand
        {
            get { return _programCommand ?? (_programCommand = new RelayCommand(param => OnProgram(), predicate => CanProgram)); }
        }

        /// <summary>
        /// A file is chosen and no programming runs.
        /// </summary>
        protected virtual bool CanProgram { get { return !IsBusy && !string.IsNullOrEmpty(FilePath); } }

        /// <summary>
        /// Starts the bootloader on FilePath; its reports come back through OnStatusReport.
        /// </summary>
        protected abstract void Program();

        /// <summary>
        /// The status delegate of both bootloaders: appends the text and takes the busy state.
        /// </summary>
        protected void OnStatusReport(string statusString, bool busy)
        {
            StatusText += statusString;
            IsBusy = busy;
        }

        private void OnProgram()
        {
            StatusText = "";
            if (!File.Exists(FilePath))
            {
                OnStatusReport(string.Format("File not found: {0}\r\n", FilePath), false);
                return;
            }
            Program();
        }
    }
}
