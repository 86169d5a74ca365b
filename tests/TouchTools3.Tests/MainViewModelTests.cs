/*
 * Tests MainViewModel's handling of project files on real files in a per-test temporary directory:
 * new, open, save, save-as, the recent list, the unsaved-changes prompt and C source export.
 * TestFileIO passes file operations to WindowsFileIO but answers each open or save dialog from
 * DialogAnswers, where null stands for a cancelled dialog. TestWindows answers every dialog it
 * shows by running the command chosen in Press, and records shown windows and OK messages. A test
 * must queue one answer for each file dialog it expects, since Dequeue on an empty queue throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Lanrilin.Common.IO;
using Lanrilin.Common.IoC;
using Lanrilin.Common.ViewModels;
using Lanrilin.Common.WPF.ViewModels;
using Models;
using ViewModels;
using Xunit;

namespace TouchTools3.Tests
{
    /// <summary>
    /// Real files through WindowsFileIO; the file dialogs answer from a queue.
    /// </summary>
    public class TestFileIO : IFileIO
    {
        private readonly WindowsFileIO _io = new WindowsFileIO();
        /// <summary>
        /// Paths are returned first in, first out, so tests enqueue them in the order the dialogs
        /// open.
        /// </summary>
        public Queue<string> DialogAnswers = new Queue<string>();

        public string OpenFileDialog(string defaultPath, string filter, string defaultExtension) { return DialogAnswers.Dequeue(); }
        public string SaveFileDialog(string defaultPath, string filter, string defaultExtension) { return DialogAnswers.Dequeue(); }
        public bool SaveString(string path, string data) { return _io.SaveString(path, data); }
        public bool SaveBytes(string path, byte[] data) { return _io.SaveBytes(path, data); }
        public bool OpenString(string path, out string data) { return _io.OpenString(path, out data); }
        public bool AppendString(string path, string data) { return _io.AppendString(path, data); }
        public bool Exists(string path) { return _io.Exists(path); }
        public bool Close(string path) { return _io.Close(path); }
        public void CloseAll() { _io.CloseAll(); }
        public string GetFileName(string path) { return _io.GetFileName(path); }
    }

    /// <summary>
    /// Presses the chosen button of the unsaved-changes prompt and records the message boxes.
    /// </summary>
    public class TestWindows : IWindowsService
    {
        /// <summary>
        /// The default answer is Cancel; tests swap in NoCommand or YesCommand before the action
        /// that prompts.
        /// </summary>
        public Func<UnsavedChangesViewModel, ICommand> Press = dialog => dialog.CancelCommand;
        public int Prompts;
        public List<string> Messages = new List<string>();

        /// <summary>
        /// Counts every prompt and runs the chosen command on the dialog. The return value is null
        /// whatever was pressed, so the outcome has to be read from the dialog itself. The cast
        /// means any dialog other than UnsavedChangesViewModel throws.
        /// </summary>
        public bool? ShowDialog(object viewModel, string title, bool centerOverParent)
        {
            Prompts++;
            Press((UnsavedChangesViewModel)viewModel).Execute(null);
            return null;
        }
        public List<object> Windows = new List<object>();
        public void ShowWindow(object viewModel, string title) { Windows.Add(viewModel); }
        public bool? ShowDialog(object viewModel, string title) { return ShowDialog(viewModel, title, false); }
        public void CloseWindow(object viewModel) { Windows.Remove(viewModel); }
        /// <summary>
        /// Both confirmation boxes always answer OK or Yes and are not counted.
        /// </summary>
        public bool ShowOkCancelMessageBox(string caption, string message) { return true; }
        public bool ShowYesNoMessageBox(string caption, string message) { return true; }
        /// <summary>
        /// OK messages are only recorded; tests count them to check that an error was reported.
        /// </summary>
        public void ShowOkMessageBox(string caption, string message, MessageBoxIcon icon) { Messages.Add(message); }
        public void ActivateWindow(object viewModel) { }
    }

    public class MainViewModelTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp folder keeps each test's files apart.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly TestFileIO _fileIO = new TestFileIO();
        private readonly TestWindows _windows = new TestWindows();
        private readonly MainViewModel _vm;

        public MainViewModelTests()
        {
            Directory.CreateDirectory(_dir);
            _vm = new MainViewModel(CustomMeasSystemData.GetSystemData(), _fileIO, _windows);
        }

        public void Dispose()
        {
            // Files are closed first, then the ReadOnly attribute some tests set is cleared, since
            // Directory.Delete fails on read-only files.
            _fileIO.CloseAll();
            foreach (var file in Directory.GetFiles(_dir)) File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(_dir, true);
        }

        private string PathOf(string name) { return Path.Combine(_dir, name); }

        private string New(string name)
        {
            // The queued path answers the file dialog NewProjectCommand opens, and the project is
            // saved there.
            _fileIO.DialogAnswers.Enqueue(PathOf(name));
            _vm.NewProjectCommand.Execute(null);
            return PathOf(name);
        }

        /// <summary>
        /// Builds the entry OpenSpecificProjectCommand takes, for opening a path directly.
        /// </summary>
        private static ProjectFile FileOf(string path) { return new ProjectFile { FullPath = path, FileName = Path.GetFileName(path) }; }

        [Fact]
        public void NewProjectIsSavedAndShown()
        {
            var a = New("a.xml");

            Assert.True(File.Exists(a));
            // The device view must share the very same project object, not a copy.
            Assert.Same(_vm.Project, _vm.DeviceInteractionVM.Project);
            Assert.NotEmpty(_vm.ProjectVM.MeasInfoViewModels);
            Assert.Equal(a, _vm.RecentProjects.Single().FullPath);

            // A cancelled save dialog keeps the current project.
            var project = _vm.Project;
            // No is chosen in case New prompts, so the queued null reaches the file dialog.
            _windows.Press = dialog => dialog.NoCommand;
            _fileIO.DialogAnswers.Enqueue(null);
            _vm.NewProjectCommand.Execute(null);
            Assert.Same(project, _vm.Project);
        }

        [Fact]
        public void OpenByDialogAndRecentList()
        {
            _windows.Press = dialog => dialog.NoCommand;
            var a = New("a.xml");
            var b = New("b.xml");

            _fileIO.DialogAnswers.Enqueue(a);
            _vm.OpenProjectCommand.Execute(null);
            Assert.Equal(a, _vm.ProjectFile.FullPath);
            // The recent list is newest first: opening a moves it ahead of b.
            Assert.Equal(new[] { a, b }, _vm.RecentProjects.Select(file => file.FullPath));

            // RecentProjects[1] is b here; opening it puts b first again.
            _vm.OpenSpecificProjectCommand.Execute(_vm.RecentProjects[1]);
            Assert.Equal(b, _vm.ProjectFile.FullPath);
            Assert.Same(_vm.Project, _vm.DeviceInteractionVM.Project);
            Assert.Equal(new[] { b, a }, _vm.RecentProjects.Select(file => file.FullPath));
        }

        [Fact]
        public void BadXmlShowsErrorAndKeepsProject()
        {
            _windows.Press = dialog => dialog.NoCommand;
            New("a.xml");
            var project = _vm.Project;
            // Truncated XML that cannot load.
            File.WriteAllText(PathOf("bad.xml"), "<ProjectModel><GlobalInfo>");

            _fileIO.DialogAnswers.Enqueue(PathOf("bad.xml"));
            _vm.OpenProjectCommand.Execute(null);

            Assert.Single(_windows.Messages);
            Assert.Same(project, _vm.Project);
            Assert.Equal(PathOf("a.xml"), _vm.ProjectFile.FullPath);
        }

        [Fact]
        public void SaveAndSaveAs()
        {
            var a = New("a.xml");
            _vm.Project.MeasInfoList[0].GroupIndex = 1;
            _vm.SaveProjectCommand.Execute(null);
            Assert.Contains("<GroupIndex>1</GroupIndex>", File.ReadAllText(a));
            Assert.True(_vm.CanClose());
            Assert.Equal(0, _windows.Prompts);

            _fileIO.DialogAnswers.Enqueue(PathOf("c.xml"));
            _vm.SaveAsProjectCommand.Execute(null);
            // Save As writes the same content to the new file and makes it the current file.
            Assert.Equal(File.ReadAllText(a), File.ReadAllText(PathOf("c.xml")));
            Assert.Equal(PathOf("c.xml"), _vm.ProjectFile.FullPath);

            // A read-only file is not overwritten: Save asks for a new file.
            File.SetAttributes(a, FileAttributes.ReadOnly);
            _vm.OpenSpecificProjectCommand.Execute(FileOf(a));
            _vm.Project.MeasInfoList[0].GroupIndex = 2;
            _fileIO.DialogAnswers.Enqueue(PathOf("d.xml"));
            // Save on the read-only file opens the save dialog, which gets d.xml, and a keeps
            // group 1.
            _vm.SaveProjectCommand.Execute(null);
            Assert.Contains("<GroupIndex>1</GroupIndex>", File.ReadAllText(a));
            Assert.Contains("<GroupIndex>2</GroupIndex>", File.ReadAllText(PathOf("d.xml")));
        }

        [Fact]
        public void UnsavedChangesPromptOnNewOpenAndClose()
        {
            var a = New("a.xml");
            _vm.SaveProjectCommand.Execute(null);
            _vm.Project.MeasInfoList[0].GroupIndex = 3;
            var project = _vm.Project;

            // Cancel stops New, Open and closing before any dialog.
            _vm.NewProjectCommand.Execute(null);
            _vm.OpenProjectCommand.Execute(null);
            Assert.False(_vm.CanClose());
            Assert.Same(project, _vm.Project);
            Assert.Equal(3, _windows.Prompts);

            // No goes on without saving.
            _windows.Press = dialog => dialog.NoCommand;
            _fileIO.DialogAnswers.Enqueue(a);
            // Opening a reloads the saved file, so the in-memory group 3 edit is dropped and never
            // written.
            _vm.OpenProjectCommand.Execute(null);
            Assert.NotSame(project, _vm.Project);
            Assert.DoesNotContain("<GroupIndex>3</GroupIndex>", File.ReadAllText(a));

            // Yes saves first.
            _vm.Project.MeasInfoList[0].GroupIndex = 3;
            _windows.Press = dialog => dialog.YesCommand;
            // Yes saves to a, the current file, before CanClose returns true.
            Assert.True(_vm.CanClose());
            Assert.Contains("<GroupIndex>3</GroupIndex>", File.ReadAllText(a));
        }

        [Fact]
        public void YesThenCancelledSaveAsStopsClose()
        {
            _windows.Press = dialog => dialog.NoCommand;
            var a = New("a.xml");
            File.SetAttributes(a, FileAttributes.ReadOnly);
            _vm.OpenSpecificProjectCommand.Execute(FileOf(a));
            _vm.Project.MeasInfoList[0].GroupIndex = 3;

            // Yes on a read-only file asks for a new one; cancelling that stops the close.
            _windows.Press = dialog => dialog.YesCommand;
            // The null answers the save dialog that Yes opens for the read-only file.
            _fileIO.DialogAnswers.Enqueue(null);
            Assert.False(_vm.CanClose());
        }

        [Fact]
        public void StartRestoresRecentListAndOpensCommandLineProject()
        {
            _windows.Press = dialog => dialog.NoCommand;
            var a = New("a.xml");
            var b = New("b.xml");
            var c = New("c.xml");
            // After creating a, b and c the list is c, b, a, so index 2 opens a and the list
            // becomes a, c, b.
            _vm.OpenSpecificProjectCommand.Execute(_vm.RecentProjects[2]);
            // Stored as MainWindow stores them on closing, plus one file removed since.
            var saved = _vm.RecentProjects.Select(file => file.FullPath).Concat(new[] { PathOf("gone.xml") }).ToArray();

            var restarted = new MainViewModel(CustomMeasSystemData.GetSystemData(), _fileIO, _windows);
            // A new view model shares the same file and window fakes; gone.xml does not exist, so
            // it is left out of the restored list.
            restarted.InitializeRecentProjects(saved);
            Assert.Equal(new[] { a, c, b }, restarted.RecentProjects.Select(file => file.FullPath));

            restarted.OpenSpecificProjectCommand.Execute(FileOf(PathOf("gone.xml")));
            // The restarted view model has no project yet, and the missing file loads none and
            // reports one message.
            Assert.Null(restarted.Project);
            Assert.Single(_windows.Messages);

            restarted.OpenSpecificProjectCommand.Execute(FileOf(b));
            Assert.Equal(b, restarted.ProjectFile.FullPath);
            Assert.NotNull(restarted.ProjectVM);
        }

        [Fact]
        public void ExportCSourceSavesProjectAndSystemData()
        {
            New("a.xml");
            _fileIO.DialogAnswers.Enqueue(PathOf("project.c"));
            _vm.ExportProjectCSourceCommand.Execute(null);
            _fileIO.DialogAnswers.Enqueue(PathOf("lut.c"));
            _vm.ExportSystemDataCSourceCommand.Execute(null);
            // The null cancels the third export, which must write nothing: the directory then
            // holds only a.xml, project.c and lut.c.
            _fileIO.DialogAnswers.Enqueue(null);
            _vm.ExportSystemDataCSourceCommand.Execute(null);

            Assert.Contains("MeasInfoArray", File.ReadAllText(PathOf("project.c")));
            Assert.Contains("CustomMeas_Oly1p0_ConstData.c", File.ReadAllText(PathOf("lut.c")));
            Assert.Equal(3, Directory.GetFiles(_dir).Length);
        }
    }
}
