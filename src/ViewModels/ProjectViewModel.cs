/*
 * Wraps a project model for editing. The constructor fills in the model's missing global, group
 * and measurement parts and builds one child view model per entry. Each child is wired to forward
 * its ConfigChanged event. Measurement entries are added, copied and deleted through commands.
 * Each command changes the model list and MeasInfoViewModels together, so position i in one
 * matches position i in the other. Every change, whether from a child or from a command, is
 * re-raised as MeasConfigChanged with this object as sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.MVVM;
using Models;

namespace ViewModels
{
    public class ProjectViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised for any configuration change in the global, group or measurement view models, and
        /// after each add, copy or delete. The sender is always this object and the args are always
        /// empty.
        /// </summary>
        public event EventHandler MeasConfigChanged;

        /// <summary>
        /// The constructor fills in missing parts of this model, and the measurement commands edit
        /// its MeasInfoList in place.
        /// </summary>
        private readonly ProjectModel _project;

        private CustomMeasSystemData _SystemData;
        private byte _MaxNumMeas;
        private byte _MaxNumGroups;
        private GlobalInfoViewModel _GlobalInfoViewModel;

        private ObservableCollection<GroupInfoViewModel> _GroupInfoViewModels = new ObservableCollection<GroupInfoViewModel>();
        private ObservableCollection<MeasInfoViewModel> _MeasInfoViewModels = new ObservableCollection<MeasInfoViewModel>();

        private int _SelectedGroupInfoIndex;
        private int _SelectedMeasInfoIndex;

        #region Constructor

        /// <summary>
        /// SystemData must be non-null, since its limits are read before the model null check. A
        /// null model leaves all child collections empty and skips the selection setup.
        /// </summary>
        public ProjectViewModel(ref ProjectModel model, CustomMeasSystemData systemData)
        {
            _project = model;
            SystemData = systemData;

            // The byte cast keeps only the low eight bits of an integer limit, so a limit of 300
            // would become 44.
            MaxNumGroups = (byte)this.SystemData.MaxNumGroups;
            MaxNumMeas = (byte)this.SystemData.MaxNumMeas;

            if (_project != null)
            {
                if (_project.GlobalInfo == null)
                {
                    // A missing global section is created on the model before its view model is
                    // built.
                    _project.GlobalInfo = new AnyMeasGlobalInfo_MinozaCustomMeas();
                }

                // Copied to a local because a property cannot be passed by ref.
                var globalInfo = _project.GlobalInfo;
                this.GlobalInfoViewModel = new GlobalInfoViewModel(ref globalInfo, SystemData);
                this.GlobalInfoViewModel.ConfigChanged += OnMeasConfigChanged;

                // Pads the group list with default entries up to the system limit; for a limit of
                // 4 and 1 existing group, 3 are added. A longer list is left as it is, because the
                // loop only adds.
                if (_project.GroupInfoList == null || _project.GroupInfoList.Count != this.SystemData.MaxNumGroups)
                {
                    if (_project.GroupInfoList == null)
                    {
                        _project.GroupInfoList = new List<AnyMeasGroupInfo_MinozaCustomMeas>();
                    }

                    while (_project.GroupInfoList.Count < this.SystemData.MaxNumGroups)
                    {
                        _project.GroupInfoList.Add(new AnyMeasGroupInfo_MinozaCustomMeas());
                    }
                }

                byte groupIndex = 0;
                foreach (var groupInfoEntry in _project.GroupInfoList)
                {
                    // The foreach variable is read-only and cannot be passed by ref, hence the
                    // local copy.
                    var groupInfo = groupInfoEntry;
                    // Index numbers the groups 0, 1, 2 and so on in list order; the post-increment
                    // gives the first group 0.
                    GroupInfoViewModels.Add(new GroupInfoViewModel(ref groupInfo, SystemData)
                    {
                        Index = groupIndex++
                    });

                    GroupInfoViewModels.Last().ConfigChanged += OnMeasConfigChanged;
                }

                // Ensures at least one measurement exists, which matches the delete check that
                // keeps one entry in place.
                if (_project.MeasInfoList == null || _project.MeasInfoList.Count == 0)
                {
                    _project.MeasInfoList = new List<AnyMeasInfo_MinozaCustomMeas>();
                    _project.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas());
                }

                foreach (var measInfoEntry in _project.MeasInfoList)
                {
                    var measInfo = measInfoEntry;
                    this.MeasInfoViewModels.Add(new MeasInfoViewModel(ref measInfo, SystemData));

                    this.MeasInfoViewModels.Last().ConfigChanged += OnMeasConfigChanged;
                }

                // Selection starts on the first group and the first measurement; the step above
                // guarantees the first measurement exists.
                this.SelectedGroupInfoIndex = 0;
                this.SelectedMeasInfoIndex = 0;
            }
        }

        /// <summary>
        /// Detaches the forwarding handler from every child view model still in the two
        /// collections.
        /// </summary>
        ~ProjectViewModel()
        {
            foreach (var groupInfoViewModel in GroupInfoViewModels)
            {
                groupInfoViewModel.ConfigChanged -= OnMeasConfigChanged;
            }

            foreach (var measInfoViewModel in MeasInfoViewModels)
            {
                measInfoViewModel.ConfigChanged -= OnMeasConfigChanged;
            }
        }

        #endregion

        #region Property Changing

        /// <summary>
        /// Common sink for child ConfigChanged events and for direct calls from the commands; the
        /// original sender and args are dropped.
        /// </summary>
        private void OnMeasConfigChanged(object sender, EventArgs e)
        {
            if (MeasConfigChanged != null)
            {
                MeasConfigChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// After a delete, this selects the last remaining entry, not the neighbour of the removed
        /// one.
        /// </summary>
        private void SelectLastMeasInfo()
        {
            SelectedMeasInfoIndex = MeasInfoViewModels.Count - 1;
        }

        #region Properties

        public CustomMeasSystemData SystemData
        {
            get { return _SystemData; }
            set
            {
                _SystemData = value;
                OnPropertyChanged("SystemData");
            }
        }

        public byte MaxNumMeas
        {
            get { return _MaxNumMeas; }
            set
            {
                _MaxNumMeas = value;
                OnPropertyChanged("MaxNumMeas");
            }
        }

        public byte MaxNumGroups
        {
            get { return _MaxNumGroups; }
            set
            {
                _MaxNumGroups = value;
                OnPropertyChanged("MaxNumGroups");
            }
        }

        public GlobalInfoViewModel GlobalInfoViewModel
        {
            get { return _GlobalInfoViewModel; }
            set
            {
                _GlobalInfoViewModel = value;
                OnPropertyChanged("GlobalInfoViewModel");
            }
        }

        public ObservableCollection<GroupInfoViewModel> GroupInfoViewModels
        {
            get { return _GroupInfoViewModels; }
            set
            {
                _GroupInfoViewModels = value;
                OnPropertyChanged("GroupInfoViewModels");
            }
        }

        public ObservableCollection<MeasInfoViewModel> MeasInfoViewModels
        {
            get { return _MeasInfoViewModels; }
            set
            {
                _MeasInfoViewModels = value;
                OnPropertyChanged("MeasInfoViewModels");
            }
        }

        public int SelectedGroupInfoIndex
        {
            get { return _SelectedGroupInfoIndex; }
            set
            {
                _SelectedGroupInfoIndex = value;
                OnPropertyChanged("SelectedGroupInfoIndex");
            }
        }

        /// <summary>
        /// Set to the last index after each add, copy or delete.
        /// </summary>
        public int SelectedMeasInfoIndex
        {
            get { return _SelectedMeasInfoIndex; }
            set
            {
                _SelectedMeasInfoIndex = value;
                OnPropertyChanged("SelectedMeasInfoIndex");
            }
        }

        #endregion

        #region Commands

        // AddMeasCommand
        private RelayCommand _AddMeasCommand;

        /// <summary>
        /// Created on first access and reused afterwards; it can execute only while the count is
        /// below MaxNumMeas.
        /// </summary>
        public RelayCommand AddMeasCommand
        {
            get
            {
                return _AddMeasCommand
                       ??
                       (_AddMeasCommand = new RelayCommand(action => AddMeas(), predicate => CanAddMeas()));
            }
        }

        private bool CanAddMeas()
        {
            // Uses the byte copy of the limit taken in the constructor, while the copy check reads
            // SystemData.MaxNumMeas directly.
            return MeasInfoViewModels.Count < MaxNumMeas;
        }

        private void AddMeas()
        {
            // Model and view model are appended together, so their positions stay aligned for
            // DeleteMeasInfo.
            _project.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas());
            var measInfo = _project.MeasInfoList.Last();
            MeasInfoViewModels.Add(new MeasInfoViewModel(ref measInfo, SystemData));
            MeasInfoViewModels.Last().ConfigChanged += OnMeasConfigChanged;
            // Raised after the new child is wired, so listeners see the list already grown.
            OnMeasConfigChanged(this, EventArgs.Empty);

            SelectLastMeasInfo();
        }

        #region Copy

        // CopyMeasCommand
        private RelayCommand _CopyMeasCommand;

        /// <summary>
        /// Both execute and can-execute cast the command parameter to IList&lt;object&gt;, so the
        /// parameter must be such a list or null.
        /// </summary>
        public RelayCommand CopyMeasCommand
        {
            get
            {
                return _CopyMeasCommand
                       ??
                       (_CopyMeasCommand =
                           new RelayCommand(action => CopyMeasInfoSelection((IList<object>)action),
                               predicate => CanCopyMeasInfoSelection((IList<object>)predicate)));
            }
        }

        /// <summary>
        /// The copies may fill every slot: with a limit of 8 and 5 measurements, copying 3 is
        /// allowed and copying 4 is not.
        /// </summary>
        private bool CanCopyMeasInfoSelection(IList<object> selection)
        {
            // A null or empty selection is rejected.
            if (selection != null && selection.Count > 0 && this.MeasInfoViewModels.Count + selection.Count <= this.SystemData.MaxNumMeas)
                return true;

            return false;
        }

        private void CopyMeasInfoSelection(IList<object> selection)
        {
            // Copies run in the order the items appear in MeasInfoViewModels, not the order of
            // selection: picking positions 4 then 1 copies 1 first. OrderBy computes every key
            // before yielding anything, so a null or other-typed item throws before any copy is
            // made.
            foreach (var s in selection.OrderBy(x =>
            {
                var measInfoViewModel = x as MeasInfoViewModel;
                if (measInfoViewModel != null)
                    return MeasInfoViewModels.IndexOf(measInfoViewModel);

                if (x == null)
                    throw new ArgumentNullException("selection contains null object");

                throw new ArgumentException(string.Format("selection is of an unexpected type - {0}", x.GetType()));
            }))
            {
                var measInfoViewModel = s as MeasInfoViewModel;
                if (measInfoViewModel != null)
                {
                    CopyMeasInfo(measInfoViewModel);
                }
            }
        }

        private void CopyMeasInfo(MeasInfoViewModel selectedViewModel)
        {
            var newMeasInfo = new AnyMeasInfo_MinozaCustomMeas();
            byte[] data;
            // The new entry is a separate object, filled from the bytes the source model produces.
            selectedViewModel.Model.ToByteArray(out data);
            newMeasInfo.FromByteArray(data);

            // The copy is appended at the end of both lists, after all existing entries, keeping
            // their positions aligned.
            _project.MeasInfoList.Add(newMeasInfo);
            var newGuiInfo = new MeasInfoViewModel(ref newMeasInfo, SystemData);

            MeasInfoViewModels.Add(newGuiInfo);
            MeasInfoViewModels.Last().ConfigChanged += OnMeasConfigChanged;
            OnMeasConfigChanged(this, EventArgs.Empty);

            SelectLastMeasInfo();
        }
        #endregion

        #region Delete

        // DeleteMeasInfoCommand
        private RelayCommand _DeleteMeasInfoCommand;

        public RelayCommand DeleteMeasInfoCommand
        {
            get
            {
                return _DeleteMeasInfoCommand
                       ??
                       (_DeleteMeasInfoCommand =
                           new RelayCommand(action => DeleteMeasInfoSelection((IList<object>)action),
                               predicate => CanDeleteMeasInfoSelection((IList<object>)predicate)));
            }
        }

        /// <summary>
        /// At least one measurement must remain: with 3 entries, deleting 2 is allowed and deleting
        /// 3 is not. A null selection counts as 0.
        /// </summary>
        private bool CanDeleteMeasInfoSelection(IList<object> selection)
        {
            var selectedCount = selection == null ? 0 : selection.Count;
            return MeasInfoViewModels.Count > selectedCount;
        }

        private void DeleteMeasInfoSelection(IList<object> selection)
        {
            // Iterates over a copy of the selection, so the loop is unaffected if the selection
            // list changes as entries are removed.
            foreach (var s in selection.ToArray())
            {
                var vm = s as MeasInfoViewModel;
                if (vm != null)
                {
                    DeleteMeasInfo(vm);
                }
            }
        }

        private void DeleteMeasInfo(MeasInfoViewModel vm)
        {
            // The view model's position is used to remove the model entry, which relies on the two
            // lists being index-aligned. The model entry goes first, while vm is still in the
            // collection.
            int index = MeasInfoViewModels.IndexOf(vm);
            _project.MeasInfoList.RemoveAt(index);
            // Unhooked so that a removed view model no longer raises MeasConfigChanged.
            vm.ConfigChanged -= OnMeasConfigChanged;

            MeasInfoViewModels.Remove(vm);
            OnMeasConfigChanged(this, EventArgs.Empty);

            SelectLastMeasInfo();
        }
        #endregion

        #endregion
    }
}
