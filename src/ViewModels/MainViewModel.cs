/*
 * Drives the main window. The base class opens and saves project XML files and passes each loaded
 * project to UpdateFromModel. That method builds a new settings editor, routes the editor's change
 * event to the device screen, and gives the same project to the device screen. The device screen
 * is created once in the constructor and stays for all later loads. The commands export C source
 * built from the project or the system data, open the 3D viewer, and open two bootloader windows.
 */
using Lanrilin.Common.IoC;
using Lanrilin.Common.ViewModels;
using Lanrilin.Common.WPF.ViewModels;
using Lanrilin.MVVM;
using Models;

namespace ViewModels
{
    /// <summary>
    /// The main screen: the project file commands, the project's settings, the device screen and
    /// the C source export.
    /// </summary>
    public class MainViewModel : FileAccessViewModel<ProjectModel>
    {
        private readonly CustomMeasSystemData _systemData;
        private readonly ISerialConnectionFactory _connectionFactory;
        private ProjectViewModel _projectVM;
        private RelayCommand _exportProjectCSourceCommand;
        private RelayCommand _exportSystemDataCSourceCommand;
        private RelayCommand _openDatalyzerCommand;
        private RelayCommand _openBoraxBootloaderCommand;
        private RelayCommand _openTeensyBootloaderCommand;

        /// <summary>
        /// Delegates to the full constructor with DotNetSerialConnectionFactory, which both the
        /// device screen and the bootloader command then use.
        /// </summary>
        public MainViewModel(CustomMeasSystemData systemData, IFileIO fileIO, IWindowsService windowsService)
            : this(systemData, fileIO, windowsService, new DotNetSerialConnectionFactory())
        {
        }

        public MainViewModel(CustomMeasSystemData systemData, IFileIO fileIO, IWindowsService windowsService, ISerialConnectionFactory connectionFactory)
            : base(fileIO, windowsService)
        {
            _systemData = systemData;
            _connectionFactory = connectionFactory;
            // Created only here, so its connection, viewer and DataPipe state stay the same across
            // project loads; a load only replaces its Project.
            DeviceInteractionVM = new DeviceInteractionViewModel(connectionFactory, fileIO, windowsService);
        }

        public DeviceInteractionViewModel DeviceInteractionVM { get; }

        public ProjectViewModel ProjectVM
        {
            get { return _projectVM; }
            private set { _projectVM = value; OnPropertyChanged("ProjectVM"); }
        }

        protected override string FileExtension { get { return ".xml"; } }
        protected override string FileExtensionFilter { get { return "Project files (*.xml)|*.xml"; } }

        /// <summary>
        /// ProjectVM is set first, raising PropertyChanged. The device screen gets the project
        /// last, and its Project setter rebuilds the live data grid from that project's measurement
        /// list.
        /// </summary>
        protected override void UpdateFromModel(ProjectModel project)
        {
            ProjectVM = new ProjectViewModel(ref project, _systemData);
            // Edits made in the editor reach the device screen, which writes them to the
            // controller at once while measuring and otherwise on the next start.
            ProjectVM.MeasConfigChanged += DeviceInteractionVM.OnMeasConfigChanged;
            DeviceInteractionVM.Project = project;
        }

        public RelayCommand ExportProjectCSourceCommand
        {
            // Enabled only while a project is loaded, because the action calls ToCSourceString on
            // Project.
            get { return _exportProjectCSourceCommand ?? (_exportProjectCSourceCommand = new RelayCommand(param => ExportCSource(Project.ToCSourceString(_systemData)), predicate => Project != null)); }
        }

        public RelayCommand ExportSystemDataCSourceCommand
        {
            // The system data export needs no project, so it is always enabled.
            get { return _exportSystemDataCSourceCommand ?? (_exportSystemDataCSourceCommand = new RelayCommand(param => ExportCSource(_systemData.ToCustomMeasSourceCode()), predicate => true)); }
        }

        /// <summary>
        /// Opens the 3D viewer of the live data; blocks until its window closes.
        /// </summary>
        public RelayCommand OpenDatalyzerCommand
        {
            get { return _openDatalyzerCommand ?? (_openDatalyzerCommand = new RelayCommand(param => DeviceInteractionVM.Datalyzer.CreateDatalyzerWindow(), predicate => true)); }
        }

        /// <summary>
        /// Opens the Borax bootloader screen in a window, with its own link on the serial ports.
        /// </summary>
        public RelayCommand OpenBoraxBootloaderCommand
        {
            // Each invocation creates a fresh bootloader view model.
            get { return _openBoraxBootloaderCommand ?? (_openBoraxBootloaderCommand = new RelayCommand(param => _windowsService.ShowWindow(new BoraxBootloaderViewModel(_connectionFactory), "Borax Bootloader"), predicate => true)); }
        }

        public RelayCommand OpenTeensyBootloaderCommand
        {
            get { return _openTeensyBootloaderCommand ?? (_openTeensyBootloaderCommand = new RelayCommand(param => _windowsService.ShowWindow(new TeensyBootloaderViewModel(), "Teensy Bootloader"), predicate => true)); }
        }

        private void ExportCSource(string source)
        {
            // The dialog is given the base class's search path together with a C source filter and
            // extension.
            string fileName = _fileIO.SaveFileDialog(_fileSearchPath, "C source files (*.c)|*.c", ".c");
            // A null or empty name means no file was chosen, so nothing is written.
            if (fileName != null && fileName != string.Empty)
            {
                _fileIO.SaveString(fileName, source);
            }
        }
    }
}
