/*
 * Keeps one document of type FileType, the file it is bound to and a most-recent-first list of up
 * to ten files, and exposes New, Open, Save and Save As as bindable commands. Opening reads XML
 * through _fileIO, validates and deserializes it with _serializer into Project, assigns
 * ProjectFile (which also records it in RecentProjects), then hands the model to the derived
 * UpdateFromModel. Saving serializes Project to the bound path or to one chosen in a save dialog,
 * and rebinding ProjectFile moves that file to the front of the list. Unsaved changes are found by
 * comparing freshly serialized XML with the file's current text, and New, Open and CanClose ask
 * the user before dropping them.
 */
using Lanrilin.Common.IoC;
using Lanrilin.Common.ViewModels;
using Lanrilin.Common.XML;
using Lanrilin.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Lanrilin.Common.WPF.ViewModels
{
    /// <summary>
    /// The new() constraint is what lets NewProject build an empty document with new FileType().
    /// </summary>
    public abstract class FileAccessViewModel<FileType> : ViewModelBase where FileType : new()
    {
        protected readonly IFileIO _fileIO;
        protected readonly ISerializer _serializer;
        protected readonly IWindowsService _windowsService;
        protected FileType _project;
        /// <summary>
        /// Starts at the user's Personal folder; after a dialog returns a file it holds that file's
        /// full path, which then becomes the starting point of the next open or save dialog.
        /// </summary>
        protected string _fileSearchPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public FileAccessViewModel(IFileIO fileIO, IWindowsService windowsService)
        {
            _fileIO = fileIO;
            // The serializer is told about FileType only, the one type it has to read and write.
            _serializer = new BasicSerializer(new List<Type> { typeof(FileType) }.ToArray());
            _windowsService = windowsService;
        }

        private ObservableCollection<ProjectFile> _RecentProjects = new ObservableCollection<ProjectFile>();
        public ObservableCollection<ProjectFile> RecentProjects
        {
            get { return _RecentProjects; }
            set { _RecentProjects = value; OnPropertyChanged("RecentProjects"); }
        }

        public FileType Project
        {
            get { return _project; }
            set { _project = value; OnPropertyChanged("Project"); }
        }

        /// <summary>
        /// This placeholder has no FullPath; LoadProjectFile and SaveProject replace it with a real
        /// file.
        /// </summary>
        private ProjectFile _ProjectFile = new ProjectFile { FileName = "not specified" };
        public ProjectFile ProjectFile
        {
            get { return _ProjectFile; }
            set
            {
                // Every non-null file assigned here is also pushed to the front of RecentProjects,
                // so loading and saving both refresh the list.
                _ProjectFile = value;
                if (ProjectFile != null)
                {
                    AddToRecentProjects(ProjectFile);
                }
                OnPropertyChanged("ProjectFile");
            }
        }

        public void InitializeRecentProjects(string[] projectPaths)
        {
            if (projectPaths != null)
            {
                // The filter is lazy, so Exists runs for each path while the loop below walks it.
                var validPaths = projectPaths.Where(path => _fileIO.Exists(path));
                RecentProjects = new ObservableCollection<ProjectFile>();
                // Each path is inserted at the front, so the input is walked from its end to keep
                // its order. With more than ten valid paths, only the first ten are kept.
                foreach (var path in validPaths.Reverse())
                {
                    AddToRecentProjects(new ProjectFile { FullPath = path, FileName = _fileIO.GetFileName(path) });
                }
            }
            else
            {
                // A null array yields an empty list rather than keeping the previous entries.
                RecentProjects = new ObservableCollection<ProjectFile>();
            }
        }

        /// <summary>
        /// Returns false only when the user cancels the unsaved-changes prompt or the save it asks for.
        /// </summary>
        public virtual bool CanClose()
        {
            return PromptUnsavedChanges();
        }

        protected abstract string FileExtension { get; }
        protected abstract string FileExtensionFilter { get; }
        protected abstract void UpdateFromModel(FileType project);

        /// <summary>
        /// Read-only files never enter the list. A file already present is moved rather than
        /// duplicated, because ProjectFile equality compares path and read-only flag. Example: [A,
        /// B, C] plus B gives [B, A, C]; with ten entries, adding a new K drops the last, oldest
        /// one.
        /// </summary>
        private void AddToRecentProjects(ProjectFile projectFile)
        {
            if (projectFile.IsReadOnly) return;

            if (RecentProjects.Contains(projectFile))
            {
                RecentProjects.Remove(projectFile);
            }
            RecentProjects.Insert(0, projectFile);
            if (RecentProjects.Count > 10)
            {
                RecentProjects.RemoveAt(RecentProjects.Count - 1);
            }
        }

        /// <summary>
        /// Any difference in the text counts, not only a different model. With no project loaded
        /// there is nothing to lose, so the answer is false.
        /// </summary>
        private bool ProjectHasUnsavedChanges()
        {
            if (Project == null) return false;

            string modelXml = _serializer.Serialize(Project);
            _fileIO.OpenString(ProjectFile.FullPath, out string savedXml);
            return modelXml != savedXml;
        }

        private bool PromptUnsavedChanges()
        {
            if (ProjectHasUnsavedChanges())
            {
                // The dialog lists only the name of the currently bound file.
                UnsavedChangesViewModel dialog = new UnsavedChangesViewModel(_windowsService);
                dialog.UnsavedItems.Add(ProjectFile.FileName);
                // Yes saves and then lets the caller continue, unless the save is cancelled. No
                // continues without saving. Cancel stops the caller.
                switch (dialog.ShowDialog())
                {
                    case SaveChangesDialogResult.Yes:
                        if (!SaveProject()) return false;
                        break;
                    case SaveChangesDialogResult.No:
                        break;
                    case SaveChangesDialogResult.Cancel:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the dialog's answer as it is, null or empty when the user cancels; only a
        /// non-empty answer moves _fileSearchPath.
        /// </summary>
        private string PromptSaveAs()
        {
            string fileName = _fileIO.SaveFileDialog(_fileSearchPath, FileExtensionFilter, FileExtension);
            if (fileName != null && fileName != string.Empty)
            {
                _fileSearchPath = fileName;
            }
            return fileName;
        }

        #region New/Open/Save/Save As commands implementation

        private RelayCommand _NewProjectCommand;
        public RelayCommand NewProjectCommand
        {
            get
            {
                if (_NewProjectCommand == null)
                {
                    // Commands are created on first access and cached, so every binding gets the
                    // same instance; the predicate always returns true, so the command is always
                    // enabled.
                    _NewProjectCommand = new RelayCommand((action) => NewProject(), predicate => true);
                }
                return _NewProjectCommand;
            }
        }

        /// <summary>
        /// The new document is saved before it becomes Project; SaveProject with a null path asks
        /// for a location, and cancelling that leaves the current project and file untouched.
        /// </summary>
        private void NewProject()
        {
            if (PromptUnsavedChanges())
            {
                FileType newProject = new FileType();
                if (SaveProject(newProject, null))
                {
                    Project = newProject;
                    UpdateFromModel(Project);
                }
            }
        }


        private RelayCommand _OpenProjectCommand;
        public RelayCommand OpenProjectCommand
        {
            get
            {
                if (_OpenProjectCommand == null)
                {
                    _OpenProjectCommand = new RelayCommand((action) => OpenProject(), predicate => true);
                }
                return _OpenProjectCommand;
            }
        }

        private void OpenProject()
        {
            if (PromptUnsavedChanges())
            {
                // Skipped when the unsaved-changes prompt is cancelled, so the open dialog never
                // appears in that case.
                string fileName = _fileIO.OpenFileDialog(_fileSearchPath, FileExtensionFilter, FileExtension);
                if (fileName != null && fileName != string.Empty)
                {
                    _fileSearchPath = fileName;
                    ProjectFile projectFile = new ProjectFile { FullPath = fileName, FileName = _fileIO.GetFileName(fileName) };
                    LoadProjectFile(projectFile);
                }
            }
        }

        private RelayCommand _OpenSpecificProjectCommand;
        public RelayCommand OpenSpecificProjectCommand
        {
            get
            {
                if (_OpenSpecificProjectCommand == null)
                {
                    // The parameter is cast with as, so anything that is not a ProjectFile arrives
                    // as null and LoadProjectFile then does nothing.
                    _OpenSpecificProjectCommand = new RelayCommand((param) => OpenProject(param as ProjectFile), predicate => true);
                }
                return _OpenSpecificProjectCommand;
            }
        }

        private void OpenProject(ProjectFile projectFile)
        {
            if (PromptUnsavedChanges())
            {
                LoadProjectFile(projectFile);
            }
        }

        /// <summary>
        /// Three outcomes: a missing file shows a warning, an empty file is ignored silently with
        /// state unchanged, and XML that fails CheckXmlForErrors shows the returned text. Only
        /// valid XML changes Project and ProjectFile.
        /// </summary>
        private void LoadProjectFile(ProjectFile projectFile)
        {
            string errorText = null;

            if (projectFile != null && projectFile.FullPath != null && projectFile.FullPath != string.Empty)
            {
                if (_fileIO.Exists(projectFile.FullPath))
                {
                    string xml;
                    _fileIO.OpenString(projectFile.FullPath, out xml);
                    if (xml != null && xml != string.Empty)
                    {
                        string erroneousElementsXml = _serializer.CheckXmlForErrors<FileType>(xml);
                        if (erroneousElementsXml == null || erroneousElementsXml == string.Empty)
                        {
                            // Project is set before ProjectFile, so the model and the bound file
                            // change together before the derived view is refreshed.
                            Project = _serializer.Deserialize<FileType>(xml);
                            // The flag must be set before assigning ProjectFile: the setter reads
                            // it to keep read-only files out of RecentProjects, and SaveProject
                            // later reads it to redirect to Save As.
                            projectFile.IsReadOnly = new FileInfo(projectFile.FullPath).IsReadOnly;
                            ProjectFile = projectFile;
                            UpdateFromModel(Project);
                        }
                        else
                        {
                            errorText = erroneousElementsXml;
                        }
                    }
                }
                else
                {
                    errorText = "File not found " + projectFile.FullPath;
                }
            }
            if (errorText != null)
            {
                _windowsService.ShowOkMessageBox("Error", errorText, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// A null path means ask the user; an empty or null answer aborts with false and nothing is
        /// written or rebound.
        /// </summary>
        private bool SaveProject(FileType model, string path)
        {
            if (path == null)
            {
                path = PromptSaveAs();
                if (path == null || path == string.Empty) return false;
            }

            // The file is rebound to a fresh ProjectFile whose IsReadOnly is false, which also
            // moves it to the front of RecentProjects before the XML is written.
            ProjectFile = new ProjectFile { FullPath = path, FileName = _fileIO.GetFileName(path) };

            string xml = _serializer.Serialize(model);
            if (xml != null && xml != string.Empty)
            {
                _fileIO.SaveString(ProjectFile.FullPath, xml);
            }
            else
            {
                throw new NotImplementedException();
            }
            return true;
        }

        private RelayCommand _SaveProjectCommand;
        public RelayCommand SaveProjectCommand
        {
            get
            {
                if (_SaveProjectCommand == null)
                {
                    _SaveProjectCommand = new RelayCommand((action) => SaveProject(), predicate => true);
                }
                return _SaveProjectCommand;
            }
        }

        private bool SaveProject()
        {
            // A file loaded as read-only is not written in place; the user must pick another path.
            if (ProjectFile.IsReadOnly)
            {
                return SaveAsProject();
            }
            else
            {

                // Writes to the bound path without any dialog.
                return SaveProject(Project, ProjectFile.FullPath);
            }
        }

        private RelayCommand _SaveAsProjectCommand;
        public RelayCommand SaveAsProjectCommand
        {
            get
            {
                if (_SaveAsProjectCommand == null)
                {
                    _SaveAsProjectCommand = new RelayCommand((action) => SaveAsProject(), predicate => true);
                }
                return _SaveAsProjectCommand;
            }
        }

        private bool SaveAsProject()
        {
            // Passing null forces the save dialog even when a path is already bound.
            return SaveProject(Project, null);
        }

        #endregion
    }

    /// <summary>
    /// Identity is the full path plus the read-only flag; FileName plays no part, so two entries
    /// differing only by name count as one in RecentProjects.
    /// </summary>
    public class ProjectFile : ViewModelBase
    {
        private string _FullPath;
        private string _FileName;

        public string FullPath
        {
            get { return _FullPath; }
            set { _FullPath = value; OnPropertyChanged("FullPath"); }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; OnPropertyChanged("FileName"); }
        }

        private bool _IsReadOnly = false;
        public bool IsReadOnly
        {
            get { return _IsReadOnly; }
            set { _IsReadOnly = value; OnPropertyChanged("IsReadOnly"); }
        }

        /// <summary>
        /// Hashes the same members that Equals compares, so equal instances produce equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 694341374;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_FullPath);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FullPath);
            hashCode = hashCode * -1521134295 + _IsReadOnly.GetHashCode();
            hashCode = hashCode * -1521134295 + IsReadOnly.GetHashCode();
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            return obj is ProjectFile file &&
                   _FullPath == file._FullPath &&
                   FullPath == file.FullPath &&
                   _IsReadOnly == file._IsReadOnly &&
                   IsReadOnly == file.IsReadOnly;
        }
    }
}
