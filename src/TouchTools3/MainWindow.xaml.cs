/*
 * Builds the main window: sets up console and file logging, creates the main view model with file
 * and window services, and shows it as the window content. Recent projects are loaded from user
 * settings at startup and written back when the window closes, unless the view model refuses to
 * close. A single command-line argument is opened as a project. Unhandled dispatcher exceptions
 * are logged and shown in a dialog that either continues or shuts the application down.
 */
using System;
using System.Windows;
using Lanrilin.Common.Log;
using TouchTools3.Properties;
using System.Windows.Threading;
using ViewModels;
using System.Linq;
using System.Configuration;
using System.IO;
using Lanrilin.Common.IO;
using Lanrilin.Common.WPF.ViewModels;
using Lanrilin.Windows;
using Lanrilin.Bootloaders;

namespace TouchTools3
{
    /// <summary>
    /// Main class. Constructs each object in the program and controls the main window.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainViewModel _mainViewModel;
        private readonly ApplicationLog _log = new ApplicationLog();

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            _log.Targets.Add(new ConsoleTarget(LogLevels.All));
            string configFilePath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            // The log file goes in the same folder as the per-user config file, so it sits beside
            // the saved settings.
            var logPath = Path.GetDirectoryName(configFilePath) + Path.DirectorySeparatorChar.ToString() + "Log.txt";
            _log.Targets.Add(new FileTarget(logPath, LogLevels.Error));
            
            InitializeComponent();
            var fileIO = new WindowsFileIO();
            var windows = new WindowsService();
            _mainViewModel = new MainViewModel(Models.CustomMeasSystemData.GetSystemData(), fileIO, windows);
            new TeensyBootloader();
            Content = _mainViewModel;

            // Reads the full paths that OnMainWindowClosing saved on the previous run.
            _mainViewModel.InitializeRecentProjects(Settings.Default.RecentProjects);

            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the program itself, so a length of 2 means exactly one user argument,
            // which is taken as a project path; no arguments or several are ignored.
            if(args.Length == 2)
            {
                _log.Error("Args[0] =" + args[0]);
                string filePath = args[1];
                var project = new ProjectFile {FileName = Path.GetFileName(filePath), FullPath = filePath };
                _mainViewModel.OpenSpecificProjectCommand.Execute(project);
            }

            // Subscribed last, so exceptions thrown earlier in this constructor do not reach this
            // handler.
            Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            _log.Error(e.Exception.Message + "\n" + e.Exception.StackTrace);

            var errorWindow = new Window();
            errorWindow.Content = e.Exception;
            errorWindow.Title = "Unhandled Exception";
            errorWindow.SizeToContent = SizeToContent.WidthAndHeight;
            errorWindow.Owner = this;
            // Marking the exception handled stops WPF from ending the process, so the dialog
            // result decides instead.
            e.Handled = true;

            // Only a DialogResult of true continues; closing the dialog any other way shuts the
            // application down.
            if (errorWindow.ShowDialog() != true)
            {
                if (Application.Current != null)
                {
                    _log.Info("Closing Application");
                    Application.Current.Shutdown();
                }
            }
            else
            {
                _log.Info($"Attempting to continue after exception of type {e.Exception.GetType()}");
            }
        }

        private void OnMainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling here also skips saving the recent-project list.
            if (!_mainViewModel.CanClose())
            {
                e.Cancel = true;
                return;
            }

            var recents = _mainViewModel.RecentProjects.Select(projectFile => projectFile.FullPath);
            Settings.Default.RecentProjects = recents.ToArray();
            Settings.Default.Save();
        }

        /// <summary>
        /// Tries to close any remaining open windows
        /// </summary>
        private void OnMainWindowClosed(object sender, EventArgs e)
        {
            // quit the application when user closes the last application window
            foreach (var window in Application.Current.Windows)
            {
                ((Window)window).Close();
            }
        }
    }
}
