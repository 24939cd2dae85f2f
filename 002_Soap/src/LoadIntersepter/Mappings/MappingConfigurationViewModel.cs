/*
 * Drives a Revit mapping-configuration editor. It keeps a list of mapping sets headed by a
 * synthetic "none" entry with Id -1, tracks the single and multiple selection, and shows the
 * selected set's mappings through a PropertyWiseBindableMappingContext that is rebuilt on the UI
 * dispatcher. Every command's can-execute predicate combines admin rights, IsDataReady and
 * selection counts. Creating, editing, pasting, merging and restoring from history each pass
 * through a modal dialog and a transitive-effect confirmation, then reach the static
 * ApplyMappingToMapset, which writes into the LocalBasicData working copy. Nothing is saved until
 * perform_ConfirmAllChangesAsync calls Save and hands the result to the session cache.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Soap.CompanySettings;
using Soap.CustomControls;
using Soap.Events.Project;
using Soap.LoadIntersepter.Rename;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.ProjectConfigs;
using Soap.Revit.Applications;
using Soap.Revit.Commands;
using Soap.SessionCaching;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;

namespace Soap.LoadIntersepter.Mappings
{
    public class MappingConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the most recent non-null selection so that MapsetSearchText can reselect it when a
        /// search filter hides the set and later shows it again.
        /// </summary>
        private MappingSet _lastSelectedMapset;
        /// <summary>
        /// Taken in the constructor from the constructing thread. Code that may resume off that
        /// thread, such as the fetch continuation and the paste highlight task, rebuilds the tree
        /// and selects rows through this dispatcher.
        /// </summary>
        private Dispatcher UIDispatcher;
        /// <summary>
        /// Used to build the mapping context, to derive project cookies and for the add/edit
        /// dialog. When it is null the cookies stay unset and the project-specific preselection is
        /// skipped.
        /// </summary>
        private Document document;
        private Autodesk.Revit.ApplicationServices.Application application;

        #region Commands

        //  Edit Mapping
        public ActionRelayCommand DeleteSelectedMapsetCommand { get; }
        public ActionRelayCommand DeleteSelectedMappingCommand { get; }
        public ActionRelayCommand CreateNewMapsetCommand { get; }
        public ActionRelayCommand CreateNewMappingCommand { get; }
        public ActionRelayCommand EditMappingCommand { get; }
        /// <summary>
        /// Receives the clicked row as its parameter. It has no can-execute predicate, so it stays
        /// enabled whatever the rights.
        /// </summary>
        public ActionRelayParameterCommand ShowMappingHistoryCommand { get; }
        public ActionRelayCommand RenameMapsetCommand { get; }
        public ActionRelayCommand DuplicateMapsetCommand { get; }

        private ActionRelayCommand manageMappingConfigAdminsCommand;
        /// <summary>
        /// Unlike the other commands, this one has a notifying setter. The constructor assigns it
        /// once.
        /// </summary>
        public ActionRelayCommand ManageMappingConfigAdminsCommand
        {
            get
            {
                return manageMappingConfigAdminsCommand;
            }
            set
            {
                if (object.Equals(manageMappingConfigAdminsCommand, value))
                {
                    return;
                }

                manageMappingConfigAdminsCommand = value;
                OnPropertyChanged("ManageMappingConfigAdminsCommand");
            }
        }

        //  Map set filters
        public ActionRelayCommand FilterForRemovalRulesCommand { get; }
        /// <summary>
        /// This and FilterForRemovalRulesCommand toggle two filters that exclude each other, and
        /// each is enabled only when the selected set holds at least one rule of its kind.
        /// </summary>
        public ActionRelayCommand FilterForMappingRulesCommand { get; }

        //  Copy and Paste
        public ActionRelayCommand CopyMappingsCommand { get; }
        public ActionRelayCommand PasteMappingsCommand { get; }
        /// <summary>
        /// Removes the mappings that the last paste added to the selected set. It is enabled only
        /// while both HasMappingPasted and HasMappingUndo are true.
        /// </summary>
        public ActionRelayCommand UndoMappingsCommand { get; }
        //  Merge Mappings
        public ActionRelayCommand MergeMappingsCommand { get; }

        /// <summary>
        /// Changes Mapping configs is default
        /// </summary>
        public ActionRelayCommand ChangeMappingDefaultCommand { get; }
        /// <summary>
        /// Accepts change selected maps etc.
        /// </summary>
        public ActionRelayCommand AcceptChangesCommand { get; }

        #endregion

        /// <summary>
        /// Name of the set to select when the list is rebuilt. RepopulateMapsetList matches on it,
        /// and the confirm methods compare it with SelectedMapset's name to detect whether the user
        /// picked a different set.
        /// </summary>
        string preSelectedMapSetName_1;
        private string preSelectedMapSetName
        {
            get => preSelectedMapSetName_1;
            set
            {
                if (string.Equals(preSelectedMapSetName_1, value, StringComparison.Ordinal))
                {
                    return;
                }

                preSelectedMapSetName_1 = value;
                OnPropertyChanged(nameof(preSelectedMapSetName));
            }
        }

        /// <summary>
        /// Set together with the name. It comes from the constructor argument, from the project's
        /// current set, or from the replacement chosen during a delete.
        /// </summary>
        int? preSelectedMapSetId_1;
        private int? preSelectedMapSetId

        {
            get => preSelectedMapSetId_1;
            set
            {
                if (Nullable.Equals(preSelectedMapSetId_1, value))
                {
                    return;
                }

                preSelectedMapSetId_1 = value;
                OnPropertyChanged(nameof(preSelectedMapSetId));
            }
        }

        /// <summary>
        /// Filled by PopulateCurrentDocInfo only when the document is a valid object. The
        /// constructor uses it to look up which set the open project already uses.
        /// </summary>
        string currentOpenProjectCookie_1;
        private string CurrentOpenProjectCookie
        {
            get => currentOpenProjectCookie_1;
            set
            {
                if (string.Equals(currentOpenProjectCookie_1, value, StringComparison.Ordinal))
                {
                    return;
                }

                currentOpenProjectCookie_1 = value;
                OnPropertyChanged(nameof(CurrentOpenProjectCookie));
            }
        }

        /// <summary>
        /// The mapping currently being created or edited. While it is non-null, SetTreeDataSource
        /// refreshes only the tab for CurrentPropertyTypeMappingBeingEdited instead of building a
        /// new context. It is cleared when the set changes and after deletions.
        /// </summary>
        MappingInfo normalizedMappingInfo_1;
        private MappingInfo NormalizedMappingInfo
        {
            get => normalizedMappingInfo_1;
            set
            {
                if (object.Equals(normalizedMappingInfo_1, value))
                {
                    return;
                }

                normalizedMappingInfo_1 = value;
                OnPropertyChanged(nameof(NormalizedMappingInfo));
            }
        }
        /// <summary>
        /// Whether the open project should switch to the selected set. It is passed to Save and to
        /// the session cache, and it is only assigned when the selected name differs from the
        /// preselected one.
        /// </summary>
        bool changeToSelection_1 = false;
        public bool ChangeToSelection
        {
            get => changeToSelection_1;
            set
            {
                if (changeToSelection_1 == value)
                {
                    return;
                }

                changeToSelection_1 = value;
                OnPropertyChanged(nameof(ChangeToSelection));
            }
        }

        /// <summary>
        /// Id of the set chosen to replace the sets being deleted. It is reset to 0 at the start of
        /// every confirmed delete, and 0 means no replacement was chosen.
        /// </summary>
        int replaceMappingConfigId_1;
        public int ReplaceMappingConfigId
        {
            get => replaceMappingConfigId_1;
            set
            {
                if (replaceMappingConfigId_1 == value)
                {
                    return;
                }

                replaceMappingConfigId_1 = value;
                OnPropertyChanged(nameof(ReplaceMappingConfigId));
            }
        }

        /// <summary>
        /// Collects pairs of deleted id and replacement id across every delete made in this
        /// session. Save receives the whole list, and later deletes can retarget earlier entries.
        /// </summary>
        List<MappingConfigReplacementInfo> deleteAndReplaceMappingSetIdList_1;
        public List<MappingConfigReplacementInfo> DeleteAndReplaceMappingSetIdList
        {
            get => deleteAndReplaceMappingSetIdList_1;
            set
            {
                if (object.Equals(deleteAndReplaceMappingSetIdList_1, value))
                {
                    return;
                }

                deleteAndReplaceMappingSetIdList_1 = value;
                OnPropertyChanged(nameof(DeleteAndReplaceMappingSetIdList));
            }
        }
        MappingSet _selectedMapset;
        public MappingSet SelectedMapset
        {
            get => _selectedMapset;
            set
            {
                // Reference or Equals check, so assigning the same set again skips the
                // notifications, the tree rebuild and the refetch.
                if (object.Equals(_selectedMapset, value))
                {
                    return;
                }

                _selectedMapset = value;
                // The dependent computed flags are raised before the tree rebuild, so can-execute
                // state and bindings already see the new set while its mappings load.
                OnPropertyChanged(nameof(AreMappingsAvailable));
                OnPropertyChanged(nameof(IsNonNullMapsetSelected));
                OnPropertyChanged(nameof(HasSingleMapsetSelected));
                OnPropertyChanged(nameof(HasMappingsCopied));
                OnPropertyChanged(nameof(HasMultipleMapsetSelected));
                OnPropertyChanged(nameof(IsMappingConfigLockedForCurrentProjectAdmin));
                OnPropertyChanged(nameof(IsMappingConfigAdminRightEnabled));
                OnPropertyChanged(nameof(SelectedMapset));

                // Must run before handleSelectedMapsetChanged. SetTreeDataSource branches on this
                // field, and a leftover value would refresh the old context with the new set's
                // list instead of building a fresh one.
                if (NormalizedMappingInfo != null)
                {
                    NormalizedMappingInfo = null;
                }

                handleSelectedMapsetChanged();

                // IsDefault is nullable, and a null value or a null selection both count as not
                // default.
                IsDefaultMapset = SelectedMapset?.IsDefault ?? false;

                RefreshProperty(nameof(SelectedMapset));
                RefreshProperty(nameof(HasSingleMapsetSelected));
            }
        }

        bool _isDefaultMapset;
        public bool IsDefaultMapset
        {
            get => _isDefaultMapset;
            set
            {
                if (_isDefaultMapset == value)
                {
                    return;
                }

                _isDefaultMapset = value;
                OnPropertyChanged(nameof(IsDefaultMapset));
                RefreshProperty(nameof(IsDefaultMapset));
            }
        }
        IList selectedMappingsets;
        /// <summary>
        /// The rows selected in the mapset list. Its count, not SelectedMapset, decides the
        /// single-selection and multiple-selection flags used by most commands.
        /// </summary>
        public IList SelectedMappingsets
        {
            get => selectedMappingsets;
            set
            {
                if (object.Equals(selectedMappingsets, value))
                {
                    return;
                }

                selectedMappingsets = value;
                OnPropertyChanged(nameof(HasSingleMapsetSelected));
                OnPropertyChanged(nameof(HasMappingsCopied));
                OnPropertyChanged(nameof(HasMultipleMapsetSelected));
                OnPropertyChanged(nameof(SelectedMappingsets));
            }
        }

        /// <summary>
        /// True once the selected set's Mappings list exists, even when it is empty. It stays false
        /// while an asynchronous fetch is pending.
        /// </summary>
        public bool AreMappingsAvailable
        {
            get
            {
                return SelectedMapset?.Mappings != null;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous and runs inline when it is already on the UI thread, so
        /// this also works when loadMappings calls it from inside its own Invoke.
        /// </summary>
        private void handleMappingListUpdate()
        {
            UIDispatcher.Invoke(new Action(() =>
            {
                SetTreeDataSource();
            }));

            RefreshProperty(nameof(AreMappingsAvailable));
        }

        PropertyWiseBindableMappingContext mappingContext;
        public PropertyWiseBindableMappingContext MappingContext
        {
            get => mappingContext;
            set
            {
                if (object.Equals(mappingContext, value))
                {
                    return;
                }

                mappingContext = value;
                OnPropertyChanged(nameof(MappingContext));
            }
        }

        /// <summary>
        /// Rebuilds what the mapping tree shows for the selected set. It either creates a new
        /// context or refreshes the tab being edited, then reapplies any active filter or search,
        /// and then resets the external-family sorting and jumps to the first visible tab.
        /// </summary>
        private void SetTreeDataSource()
        {
            IList<MappingInfo> mappingList = SelectedMapset?.Mappings;

            if (NormalizedMappingInfo == null)
            {
                MappingContext = PropertyWiseBindableMappingContext.Create(document, mappingList);
            }
            else
            {
                // The stored int is cast straight to PropertyType. It holds the tab of the mapping
                // just applied, as ApplyMappingToMapset sets it.
                MappingContext.RefreshMappingContext((PropertyType)CurrentPropertyTypeMappingBeingEdited, mappingList);
            }

            // FilterMappingContent ends with its own MappingContext refresh, so the plain refresh
            // in the else branch is only needed when no filter is active.
            if (this.FilterForRemovalRules || this.FilterForMappingRules || !string.IsNullOrEmpty(this.SearchMapping) )
            {
                this.FilterMappingContent();
            }
            else
            {
                RefreshProperty(nameof(MappingContext));
            }

            MappingContext?.ExternalFamilyMappings?.ResetSorting();

            View?.mapsetEditControl?.ResetSorting_ExternalFamily();
            View?.mapsetEditControl?.SelectFirstVisibleTab(MappingContext);

        }

        /// <summary>
        /// Fetches the set's mappings into LocalBasicData, but only for persisted ids greater than
        /// 0. The "none" entry (-1) and sets with a null Id are skipped and keep null mappings.
        /// </summary>
        private async Task loadMappings()
        {
            if ((SelectedMapset?.Id ?? -1) > 0)
            {
                this.CursorState = this.WaitCursor;
                // With ConfigureAwait(false) the rest of the method may run on a pool thread,
                // which is why the tree update is marshalled through UIDispatcher.
                await this.LocalBasicData.FetchMapsetDetails(SelectedMapset.Id.Value).ConfigureAwait(false);
                UIDispatcher?.Invoke(() =>
                {
                    handleMappingListUpdate();
                });
                this.CursorState = this.NormalCursor;
            }
        }

        /// <summary>
        /// Chooses between the two loading paths. A set with no loaded mappings clears the context
        /// and starts a fetch; a set with loaded mappings rebuilds the tree at once.
        /// </summary>
        private void handleSelectedMapsetChanged()
        {
            if (SelectedMapset != null)
            {
                _lastSelectedMapset = SelectedMapset;
            }
            if (SelectedMapset?.Mappings == null)
            {
                MappingContext = null;
                RefreshProperty(nameof(MappingContext));
                // The fetch is started without being awaited, so the setter returns immediately
                // and the tree fills in once the fetch completes.
                loadMappings();
            }
            else
            {
                // handleMappingListUpdate already resets the sorting and selects the first tab in
                // SetTreeDataSource. The next three lines repeat those steps after the refresh.
                handleMappingListUpdate();
                MappingContext?.ExternalFamilyMappings?.ResetSorting();
                View?.mapsetEditControl?.ResetSorting_ExternalFamily();
                View?.mapsetEditControl?.SelectFirstVisibleTab(MappingContext);
            }
        }


        /// <summary>
        /// Search box for the mapset list. Changing it re-runs FilterMapset over the collection
        /// view.
        /// </summary>
        public string MapsetSearchText
        {
            get => _mapsetSearchText;
            set
            {
                if (string.Equals(_mapsetSearchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _mapsetSearchText, value);

                MapsetCollectionView?.Refresh();
                // Enumerating the collection view yields only the items that pass the filter.
                // Example: searching "ma" hides "Roof" and then clearing the text shows it again;
                // if "Roof" was the last selection and the selection has moved, it is selected
                // again.
                var currentFilteredMapsetList = this.MapsetCollectionView?.Cast<MappingSet>()?.ToList();

                if ( currentFilteredMapsetList != null && currentFilteredMapsetList.Contains(_lastSelectedMapset) && (this.SelectedMapset != _lastSelectedMapset) )
                {
                    this.SelectedMapset = _lastSelectedMapset;
                }
               
            }
        }


        string _mapsetSearchText;
        private IEnumerable<MappingSet> mapsetList;
        private MappingSet copySelectedMapset;
        /// <summary>
        /// The private setter also raises MapsetList, so one assignment through MapsetList notifies
        /// that name twice plus one refresh.
        /// </summary>
        private IEnumerable<MappingSet> _mapsetList
        {
            get => mapsetList;
            set
            {
                if (object.Equals(mapsetList, value))
                {
                    return;
                }

                mapsetList = value;
                OnPropertyChanged(nameof(MapsetList));
                OnPropertyChanged(nameof(_mapsetList));
            }
        }

        public IEnumerable<MappingSet> MapsetList
        {
            get
            {
                return _mapsetList;
            }
            set
            {
                if (object.Equals(MapsetList, value))
                {
                    return;
                }

                _mapsetList = value;
                RefreshProperty(nameof(MapsetList));
                OnPropertyChanged(nameof(MapsetList));
            }
        }

        private ICollectionView _mapsetCollectionView;
        /// <summary>
        /// A new default view is created over each new MapsetList in RepopulateMapsetList, with
        /// FilterMapset attached as its filter.
        /// </summary>
        public ICollectionView MapsetCollectionView
        {
            get => _mapsetCollectionView;
            set
            {
                if (object.Equals(_mapsetCollectionView, value))
                {
                    return;
                }

                SetProperty(ref _mapsetCollectionView, value);
            }
        }

        /// <summary>
        /// False only for the synthetic "none" entry. A null selection yields true, because a null
        /// Id compared with -1 is unequal.
        /// </summary>
        public bool IsNonNullMapsetSelected => SelectedMapset?.Id != -1;


        /// <summary>
        /// Exactly one row in SelectedMappingsets and the current set is not the "none" entry.
        /// </summary>
        private bool HasSingleMapsetSelected => ((SelectedMappingsets?.Count ?? 0) == 1 && IsNonNullMapsetSelected);
        /// <summary>
        /// True for one or more selected rows, so a single selection also passes.
        /// </summary>
        private bool HasMultipleMapsetSelected => ((SelectedMappingsets?.Count ?? 0) > 0 && IsNonNullMapsetSelected);


        bool isCalledIndependently = false;
        public bool IsCalledIndependently
        {
            get => isCalledIndependently;
            set
            {
                if (isCalledIndependently == value)
                {
                    return;
                }

                isCalledIndependently = value;
                OnPropertyChanged(nameof(IsCalledIndependently));
            }
        }

        public bool ShowMapsetList => IsCompanyOrProjectAdmin;

        public bool IsCompanyOrProjectAdmin => IsCompanyAdmin || IsProjectAdmin;

        /// <summary>
        /// Reads the license state. A missing license counts as not admin.
        /// </summary>
        public bool IsCompanyAdmin => SoapApplication.LicenseInfo?.IsAdminLogged ?? false;
    


        public bool HasAdminPriviledges => RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(this.ProjectCookie);

        public bool IsMappingConfigLockedForCurrentProjectAdmin => SelectedMapset?.IsMappingConfigLockedForCurrentProjectAdmin() ?? false;

        /// <summary>
        /// Company admins always get edit rights. Project admins get them only while the selected
        /// set is not locked for them, so a locked set disables every edit command for a project
        /// admin.
        /// </summary>
        public bool IsMappingConfigAdminRightEnabled => IsCompanyAdmin || (IsProjectAdmin && !IsMappingConfigLockedForCurrentProjectAdmin);

        string projectCookie;
        /// <summary>
        /// Changing the cookie also raises HasAdminPriviledges, which is computed per project from
        /// this value.
        /// </summary>
        public string ProjectCookie
        {
            get => projectCookie;
            set
            {
                if (string.Equals(projectCookie, value, StringComparison.Ordinal))
                {
                    return;
                }

                projectCookie = value;

                OnPropertyChanged(nameof(HasAdminPriviledges));
                OnPropertyChanged(nameof(ProjectCookie));
            }
        }

        public bool IsProjectAdmin => SoapApplication.LicenseInfo?.IsProjectAdminLogged ?? false;

        /// <summary>
        /// Part of several can-execute predicates. It is set true in the constructor and when the
        /// list is reloaded from the cache.
        /// </summary>
        public bool IsDataReady
        {
            get => isDataReady;
            set
            {
                if (isDataReady == value)
                {
                    return;
                }

                isDataReady = value;
                OnPropertyChanged(nameof(IsDataReady));
                RefreshProperty(nameof(IsDataReady));
            }
        }

        bool isDataReady;
        BasicCacheData _localBasicData;
        /// <summary>
        /// The working copy that every add, delete, rename and admin change goes through.
        /// perform_ConfirmAllChangesAsync saves it.
        /// </summary>
        public BasicCacheData LocalBasicData
        {
            get => this._localBasicData;
            set
            {
                if (object.Equals(this._localBasicData, value))
                {
                    return;
                }

                this._localBasicData = value;
                OnPropertyChanged(nameof(LocalBasicData));
            }
        }

        /// <summary>
        /// Order matters. The cache is set first because GetMapsetIdForProjectCookie reads its
        /// MappingSetList, and the preselection fields are filled before that final call because
        /// RepopulateMapsetList selects by them.
        /// </summary>
        public MappingConfigurationViewModel(BasicCacheData basicCacheData, Autodesk.Revit.ApplicationServices.Application application, Document document, MappingSet selectedMapSet = null, bool isCalledIndependtly = true)
        {
            if (basicCacheData == null)
            {
                // Without a supplied cache, the data comes from SessionLightCacheSync.
                this.LocalBasicData = SessionLightCacheSync.Instance.CloneBasicData();
            }
            else
            {
                this.LocalBasicData = basicCacheData;
            }

            // FromThread returns null on a thread that has no WPF dispatcher, so the view model
            // has to be created on the UI thread for the later marshalling to work.
            UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            CursorState = NormalCursor;
            IsDataReady = true;
            this.document = document;
            this.application = application;

            if (document != null)
            {
                ProjectCookie = MappingHelper.GetSoapDocumentCookie(document);
                RefreshProperty(nameof(HasAdminPriviledges));
            }

            this.ChangeToSelection = false;

            // Unlike the cookie set just above, this one is derived only when the document is
            // still a valid object.
            PopulateCurrentDocInfo();

            // A delete is refused while any selected set is the default one.
            DeleteSelectedMapsetCommand = new ActionRelayCommand(new Action(DeleteSelectedMapset), new Func<bool>(() => IsMappingConfigAdminRightEnabled && IsDataReady && HasMultipleMapsetSelected && !HasAnyDeafaultSelected()));
            DeleteSelectedMappingCommand = new ActionRelayCommand(new Action(DeleteSelectedMapping), new Func<bool>(() => IsMappingConfigAdminRightEnabled && IsDataReady && (SelectedMappings?.Count > 0)));
            CreateNewMapsetCommand = new ActionRelayCommand(new Action(CreateNewMapset), new Func<bool>(() => IsCompanyOrProjectAdmin && IsDataReady));
            CreateNewMappingCommand = new ActionRelayCommand(new Action(CreateNewMapping), new Func<bool>(() => IsMappingConfigAdminRightEnabled && IsDataReady && HasSingleMapsetSelected));
            EditMappingCommand = new ActionRelayCommand(new Action(EditMapping), new Func<bool>(() => IsMappingConfigAdminRightEnabled && IsDataReady && SelectedMappings?.Count == 1));
            ShowMappingHistoryCommand = new ActionRelayParameterCommand(new Action<object>(ShowMappingHistory));
            RenameMapsetCommand = new ActionRelayCommand(new Action(RenameMapset), new Func<bool>(() => IsMappingConfigAdminRightEnabled && IsDataReady && HasSingleMapsetSelected));
            // Duplicating only needs admin status and a single selection, not config-specific
            // rights or IsDataReady.
            DuplicateMapsetCommand = new ActionRelayCommand(new Action(DuplicateMapset), new Func<bool>(() => IsCompanyOrProjectAdmin && HasSingleMapsetSelected));
            ManageMappingConfigAdminsCommand = new ActionRelayCommand(new Action(ManageMappingConfigAdmins),
                new Func<bool>(() => IsMappingConfigAdminRightEnabled && HasSingleMapsetSelected));
            FilterForRemovalRulesCommand = new ActionRelayCommand(new Action(FilterRemovalRules), new Func<bool>(CanExecuteRemovalFilterRules));
            FilterForMappingRulesCommand = new ActionRelayCommand(new Action(FilterMappingRules), new Func<bool>(CanExecuteMappingFilterRules));
            //  Copy and Paste
            CopyMappingsCommand = new ActionRelayCommand(new Action(CopyMappings), new Func<bool>(() => HasMappingSelected && IsMappingConfigAdminRightEnabled));
            PasteMappingsCommand = new ActionRelayCommand(new Action(PasteMappings), new Func<bool>(() => HasMappingsCopied && IsMappingConfigAdminRightEnabled));
            // Both flags are needed. SetMappings sets them on paste, and UndoMappings clears
            // HasMappingUndo after it removes something.
            UndoMappingsCommand = new ActionRelayCommand(new Action(UndoMappings), new Func<bool>(() => HasMappingPasted && HasMappingUndo));
            //  Merge Mappings
            MergeMappingsCommand = new ActionRelayCommand(new Action(MergeMappings), new Func<bool>(() => IsMappingConfigAdminRightEnabled && HasSingleMapsetSelected));

            ChangeMappingDefaultCommand = new ActionRelayCommand(new Action(ChangeMappingDefault), new Func<bool>(CanChangeProjConfigDefault));
            // The action is empty. The command only reports whether exactly one set is selected.
            AcceptChangesCommand = new ActionRelayCommand(new Action(()=> { }), new Func<bool>(() => (SelectedMappingsets?.Count ?? 0) == 1));

            // The caller's set is only the first choice. For an independent call with a known
            // project cookie, GetMapsetIdForProjectCookie overwrites it.
            this.preSelectedMapSetName = selectedMapSet?.Name;
            this.preSelectedMapSetId = selectedMapSet?.Id;

            this.IsCalledIndependently = isCalledIndependtly;
            GetMapsetIdForProjectCookie(this.CurrentOpenProjectCookie);
        }

        /// <summary>
        /// Used by the delete predicate. A null IsDefault counts as not default.
        /// </summary>
        private bool HasAnyDeafaultSelected()
        {
            var selectedMapsets = this.SelectedMappingsets.Cast<MappingSet>().ToList();
            if(selectedMapsets == null)
            {
                return false;
            }
            else
            {
                return selectedMapsets.Any(x => x.IsDefault.GetValueOrDefault(false) == true);
            }

        }

        /// <summary>
        /// Requires edit rights and a single selection. If exactly one set is default, the command
        /// is enabled only when another set is selected: with A as default, selecting B gives true
        /// and selecting A gives false. With zero or several defaults, the base check decides.
        /// </summary>
        public bool CanChangeProjConfigDefault()
        {
            var result =  IsMappingConfigAdminRightEnabled && HasSingleMapsetSelected && this.SelectedMapset != null;
            if (result)
            {
                var selectedDefaultMapSet = this.MapsetList?.Where(x => x?.IsDefault == true)?.ToList();
                if (selectedDefaultMapSet != null && selectedDefaultMapSet.Count == 1)
                {
                    int? requestedDefault = selectedDefaultMapSet?.FirstOrDefault()?.Id;
                    return requestedDefault != this.SelectedMapset.Id;
                }
            }
            
            return result;

         }

        private void ChangeMappingDefault()
        {
            // Every other set that is default loses the flag and is marked dirty, so at most the
            // selected set stays default.
            var previousDefaultMapSet = this.MapsetList?.Where(x => x.Id != this.SelectedMapset.Id && x?.IsDefault == true)?.ToList();
            if(previousDefaultMapSet != null && previousDefaultMapSet.Any())
            {
                foreach (var mapset in previousDefaultMapSet)
                {
                    mapset.IsDefault = false;
                    mapset.IsModelDirty = true;
                }
            }

            var currentMapSet = this.MapsetList?.FirstOrDefault(x => x.Id == this.SelectedMapset.Id);
            if(currentMapSet != null)
            {
                // Toggles the flag. A selected set that was already default, which is possible
                // when there were no other defaults, becomes non-default.
                if (!currentMapSet.IsDefault.GetValueOrDefault())
                {
                    currentMapSet.IsDefault = true;
                }
                else
                {
                    currentMapSet.IsDefault = false;
                }
                currentMapSet.IsModelDirty = true;
            }

            // The default flag affects IsDefaultMapset and the delete predicate, so all properties
            // are refreshed.
            RefreshAllProperties();
        }

        /// <summary>
        /// For an independent call with a cookie, the project's current set from the session cache
        /// replaces the preselection; a null result clears it. The list is rebuilt in every case,
        /// and the method always returns true.
        /// </summary>
        private bool GetMapsetIdForProjectCookie(string projectCookie)
        {
            if (this.IsCalledIndependently == true && !string.IsNullOrEmpty(projectCookie))
            {
                var projectMap = SessionCaching.SessionLightCache.Instance.GetMappingSetByProjectCookie(projectCookie);
                this.preSelectedMapSetName = projectMap?.Name;
                this.preSelectedMapSetId = projectMap?.Id;
            }

            this.RepopulateMapsetList(LocalBasicData?.MappingSetList);

            return true;
        }

        private void PopulateCurrentDocInfo()
        {
            if (document?.IsValidObject == true)
            {
                CurrentOpenProjectCookie = MappingHelper.GetSoapDocumentCookie(document);
                RefreshProperty(nameof(CurrentOpenProjectCookie));
            }
        }

        int _currentPropertyTypeMappingBeingEdited;
        /// <summary>
        /// An int form of PropertyType naming the tab being worked on. It is 0 until set.
        /// CreateNewMapping then asks the view for its current tab, and SetTreeDataSource casts it
        /// back to choose which tab to refresh.
        /// </summary>
        public int CurrentPropertyTypeMappingBeingEdited
        {
            get => _currentPropertyTypeMappingBeingEdited;
            set
            {
                if (_currentPropertyTypeMappingBeingEdited == value)
                {
                    return;
                }

                _currentPropertyTypeMappingBeingEdited = value;
                OnPropertyChanged(nameof(CurrentPropertyTypeMappingBeingEdited));
            }
        }

        /// <summary>
        /// Marks the data as ready and rebuilds the list from the working cache.
        /// CreateNewMapsetCommand is asked to requery because its predicate reads IsDataReady.
        /// </summary>
        private void RepopulateMapsetListFromCache()
        {
            IsDataReady = true;
            RepopulateMapsetList(LocalBasicData.MappingSetList);
            this.CreateNewMapsetCommand.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Restores a historic version of a mapping. The dialog works on a clone, so cancelling
        /// leaves the live mapping untouched. The chosen record is written into the clone first,
        /// the transitive check runs on that clone, and the live mapping is changed only after
        /// confirmation.
        /// </summary>
        private void ShowMappingHistory(object mappingInfoObject)
        {
            if (mappingInfoObject != null && mappingInfoObject is MappingInfo)
            {
                MappingInfo mappingInfo = mappingInfoObject as MappingInfo;
                MappingInfo updatingMappingInfo = mappingInfo.Clone();

                var mappingChangeHistoryViewModel = new MappingChangeHistoryViewModel(updatingMappingInfo, this.IsMappingConfigLockedForCurrentProjectAdmin);
                var mappingChangeHistoryView = new MappingChangeHistoryView(AssociatedWindow?.GetWindow());
                mappingChangeHistoryViewModel.AssociatedWindow = mappingChangeHistoryView;
                mappingChangeHistoryView.DataContext = mappingChangeHistoryViewModel;
                mappingChangeHistoryView.ShowDialog();
                mappingChangeHistoryView.DataContext = null;

                if (mappingChangeHistoryView.DialogResult == true && mappingChangeHistoryViewModel.RestoreRecord != null)
                {
                    //  Clone again after dialog
                    updatingMappingInfo.SetDesitnation(mappingChangeHistoryViewModel.RestoreRecord.DestinationPropertyIdentifier?.Clone(), mappingChangeHistoryViewModel.RestoreRecord.ActionType);

                    // The working set has no property manager and covers only the selected set, so
                    // the check looks at this set's mappings alone.
                    EntityMappingWorkingSet workingset = new EntityMappingWorkingSet((GuardianPropertyManager)null, SelectedMapset);
                    if (MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable((GuardianPropertyManager)null, workingset, updatingMappingInfo, false, false, AssociatedWindow?.GetWindow()))
                    {
                        //  Get compare between Last history and current 
                        var HasHistoryCreatedDate = mappingChangeHistoryViewModel.RestoreRecord.HistoryCreatedDate.HasValue;
                        // The newest history entry, found by ordering on creation date in
                        // descending order.
                        var mappingChangeHistoryDetailInfoNew = mappingInfo.History.OrderByDescending(x => x.HistoryCreatedDate).FirstOrDefault();

                        // Restoring the record that is already the newest entry removes that entry
                        // from History. Records without a creation date never remove anything.
                        if (HasHistoryCreatedDate && MappingChangeHistoryDetailInfo.AreSame(mappingChangeHistoryViewModel.RestoreRecord, mappingChangeHistoryDetailInfoNew))
                        {
                            mappingInfo.History.Remove(mappingChangeHistoryDetailInfoNew);
                        }

                        mappingInfo.SetDesitnation(updatingMappingInfo.DestinationPropertyIdentifier, mappingChangeHistoryViewModel.RestoreRecord.ActionType);
                        mappingInfo.VersionNo = mappingChangeHistoryViewModel.RestoreRecord.VersionNo;
                        mappingInfo.ModifiedByName = mappingChangeHistoryViewModel.RestoreRecord.HistoryCreatedByName;
                        mappingInfo.ModifiedDate = mappingChangeHistoryViewModel.RestoreRecord.HistoryCreatedDate;
                        // The mapping is marked dirty only when the restored record has a creation
                        // date.
                        mappingInfo.IsModelDirty = HasHistoryCreatedDate;

                        // isEdit is true because the mapping object is already in the set, so the
                        // set is only marked dirty and nothing is added.
                        ApplyMappingToMapset(mappingInfo, true);

                        //  Refresh current  mapsets mappings.
                        handleMappingListUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Unwraps the three row shapes the tree can hold into their MappingInfo. Any other object
        /// yields null, while a null input or isNewMapping yields a fresh MappingInfo.Create().
        /// </summary>
        private MappingInfo GetNormalizedMappingInfo(object rawMappingInfo, bool isNewMapping = false)
        {
            MappingInfo mappingInfo = null;

            if (rawMappingInfo != null && !isNewMapping)
            {
                switch (rawMappingInfo)
                {
                    case MappingInfo mappingObjInfo:
                        mappingInfo = mappingObjInfo;
                        break;
                    case GroupedFlatMappingInfo groupedFlatMappingInfo:
                        mappingInfo = groupedFlatMappingInfo.MappingInfo;
                        break;
                    case ParentChildFlatMappingInfo parentChildFlatMappingInfo:
                        mappingInfo = parentChildFlatMappingInfo.MappingInfo;
                        break;
                }
            }
            else
            {
                mappingInfo = MappingInfo.Create();
            }

            return mappingInfo;
        }

        private void EditMapping()
        {
            // Returns when the mappings are not loaded or more than one row is selected. The
            // command's predicate already requires exactly one row.
            if (SelectedMapset.Mappings == null || SelectedMappings?.Count > 1)
            {
                return;
            }

            MappingInfo mappingInfo = GetNormalizedMappingInfo(SelectedMappings[0]);

            if (mappingInfo != null)
            {
                this.NormalizedMappingInfo = mappingInfo;
                // A subcategory mapping on a line-style category is changed in place into a
                // LineStyle mapping on OST_Lines before the dialog opens, so it is edited as a
                // line style.
                if (mappingInfo.MappingPropertyType == PropertyType.Subcategory && RevitUtils.IsLineStyleCategory(mappingInfo?.SourcePropertyIdentifier?.CategoryId))
                {
                    mappingInfo.SourcePropertyIdentifier.CategoryId = (long)BuiltInCategory.OST_Lines;
                    mappingInfo.MappingPropertyType = PropertyType.LineStyle;
                }
                // In edit mode the dialog locks the property type.
                AddOrEditMapping(mappingInfo, true);

                // Reselects the edited mapping after the tree is rebuilt.
                View.SetSelectedMappings(new[] { mappingInfo }.ToList<MappingInfo>());
            }
        }

        private void CreateNewMapping()
        {
            //  Mapset list does not have an existing Mapset list
            if (SelectedMapset.Mappings == null)
            {
                return;
            }

            // Uses the tab that was last applied, or failing that the view's current tab, as the
            // property type of the new mapping.
            if (this.CurrentPropertyTypeMappingBeingEdited == default(int))
            {
                this.CurrentPropertyTypeMappingBeingEdited = View?.mapsetEditControl?.CurrentTabPropertyType ?? default(int);
            }

            // Values that are not defined PropertyType members fall back to Parameter.
            PropertyType selectedMappingPropertyType = Enum.IsDefined(typeof(PropertyType), CurrentPropertyTypeMappingBeingEdited) ? (PropertyType)CurrentPropertyTypeMappingBeingEdited : PropertyType.Parameter;

            // Stored as the mapping being edited, so the tree refresh after the dialog updates
            // only its tab.
            MappingInfo mappingInfo = GetNormalizedMappingInfo(null, true);
            this.NormalizedMappingInfo = mappingInfo;
            // Only the property-type slot of the source identifier is filled; the dialog fills in
            // the rest.
            mappingInfo.SourcePropertyIdentifier = new PropertyIdentifier(null, null, null, null, null, null, null, (int)selectedMappingPropertyType, null);
            mappingInfo.CreatedByName = SoapApplication.LicenseInfo?.UserName;
            mappingInfo.CreatedDate = DateTime.UtcNow;

            // New line-style mappings are pinned to the OST_Lines category, matching what
            // EditMapping does for converted subcategories.
            if (selectedMappingPropertyType == PropertyType.LineStyle)
            {
                mappingInfo.SourcePropertyIdentifier.CategoryId = (long)BuiltInCategory.OST_Lines;
            }

            AddOrEditMapping(mappingInfo, false);

            View.SetSelectedMappings(new[] { mappingInfo }.ToList<MappingInfo>());
        }


        List<MappingInfo> _copyMapping;
        /// <summary>
        /// The clipboard of copied mappings. It holds clones, so later edits to the source rows do
        /// not change what gets pasted.
        /// </summary>
        public List<MappingInfo> CopySelectedMappings
        {
            get => _copyMapping;
            set
            {
                if (object.Equals(_copyMapping, value))
                {
                    return;
                }

                _copyMapping = value;
                OnPropertyChanged(nameof(HasMappingsCopied));
                OnPropertyChanged(nameof(CopySelectedMappings));
            }
        }

        /// <summary>
        /// A clone of the set the mappings were copied from. UndoMappings compares names with it.
        /// </summary>
        private MappingSet CopySelectedMapset
        {
            get => copySelectedMapset;
            set
            {
                if (object.Equals(copySelectedMapset, value))
                {
                    return;
                }
                copySelectedMapset = value;
                OnPropertyChanged(nameof(CopySelectedMapset));
            }
        }

        public bool HasMappingSelected => (SelectedMappings?.Count ?? 0) > 0;

        /// <summary>
        /// Pasting also needs exactly one target set selected.
        /// </summary>
        public bool HasMappingsCopied => CopySelectedMappings?.Any() == true && HasSingleMapsetSelected;


        bool hasMappingPasted;
        /// <summary>
        /// Set by SetMappings whenever a paste adds a mapping. PasteMappings rebuilds the tree only
        /// when it is true.
        /// </summary>
        public bool HasMappingPasted
        {
            get => hasMappingPasted;
            set
            {
                if (hasMappingPasted == value)
                {
                    return;
                }

                hasMappingPasted = value;
                OnPropertyChanged(nameof(HasMappingPasted));
            }
        }

        bool hasMappingUndo;
        public bool HasMappingUndo
        {
            get => hasMappingUndo;
            set
            {
                if (hasMappingUndo == value)
                {
                    return;
                }

                hasMappingUndo = value;
                OnPropertyChanged(nameof(HasMappingUndo));
            }
        }

        /// <summary>
        /// Replaces the clipboard with the selected rows. Only MappingInfo and
        /// GroupedFlatMappingInfo rows are taken, and ParentChildFlatMappingInfo rows are skipped.
        /// </summary>
        private void CopyMappings()
        {
            if ((SelectedMappings?.Count ?? 0) > 0)
            {
                if (CopySelectedMappings == null)
                {
                    // Creating the list raises HasMappingsCopied, whereas clearing an existing
                    // list does not.
                    CopySelectedMappings = new List<MappingInfo>();
                }

                else if (CopySelectedMappings?.Any() == true)
                {
                    //  Clear all previous copied mappings.
                    CopySelectedMappings.Clear();
                    CopySelectedMapset = null;
                }

                SelectedMappings.Cast<object>().ToList().ForEach(x =>
                 {
                     object propDataToBeAssigned = null;

                     if (x is MappingInfo)
                     {
                         propDataToBeAssigned = x as MappingInfo;
                     }

                     else if (x is GroupedFlatMappingInfo)
                     {
                         propDataToBeAssigned = x as GroupedFlatMappingInfo;
                     }

                     if (propDataToBeAssigned != null)
                     {
                         MappingInfo mapInfo = null;

                         if (propDataToBeAssigned is MappingInfo)
                         {
                             mapInfo = (MappingInfo)propDataToBeAssigned;
                         }
                         else if (propDataToBeAssigned is GroupedFlatMappingInfo)
                         {
                             mapInfo = ((GroupedFlatMappingInfo)propDataToBeAssigned)?.MappingInfo;
                         }

                         // Rows that are conceptually equal to one already on the clipboard are
                         // copied only once, so selecting both a grouped row and its inner mapping
                         // gives one entry.
                         if (CopySelectedMappings?.FirstOrDefault(z => MappingInfo.AreConceptuallyEqual(z, mapInfo)) == null)
                         {
                             var mapInfoClone = mapInfo?.Clone() as MappingInfo;

                             CopySelectedMappings.Add(mapInfoClone);
                         }
                     }
                 });

                // The source set is remembered only when something was actually copied.
                if (CopySelectedMappings?.Any() == true)
                {
                    CopySelectedMapset = SelectedMapset.Clone() as MappingSet;
                }
            }
        }

        /// <summary>
        /// Pastes the clipboard into the selected set through SetMappings, which collects the
        /// clones it adds, and then highlights those new rows.
        /// </summary>
        private void PasteMappings()
        {
            //  Retain current copied mappings and also add them to selectedMapset
            List<MappingInfo> setAddedMappings = new List<MappingInfo>();

            // Only an existing but empty list is replaced here. A null Mappings list makes the
            // comparison false and is left as it is.
            if (SelectedMapset?.Mappings?.Any() == false)
            {
                SelectedMapset.Mappings = new List<MappingInfo>();
            }

            SetMappings(CopySelectedMappings, setAddedMappings, SelectedMapset);

            // HasMappingPasted stays true from any earlier paste, so the tree may be rebuilt even
            // when this paste added nothing.
            if (HasMappingPasted)
            {
                handleMappingListUpdate();
            }

            if (CopySelectedMappings?.Any() == false)
            {
                this.HasMappingPasted = false;
            }

            // The tab switches to the property type of the first copied mapping; an empty
            // clipboard gives the enum's default value.
            CurrentPropertyTypeMappingBeingEdited = (int)CopySelectedMappings.Select(x => x.MappingPropertyType).FirstOrDefault();
            this.RefreshProperty(nameof(CurrentPropertyTypeMappingBeingEdited));

            if (setAddedMappings?.Any() == true)
            {
                // The highlight is queued from a pool thread, so it runs only after this handler
                // returns and the UI thread picks it up. The rebuilt tree then contains the rows
                // being selected.
                Task.Factory.StartNew(new Action(() =>
                {
                    Thread.Sleep(10);
                    UIDispatcher.Invoke(() =>
                    {
                        View.SetSelectedMappings(setAddedMappings);
                        View?.RefreshSort();
                    });
                }));
            }
        }
        /// <summary>
        /// Collects the cascade mappings for a batch without changing the set. Family mappings (no
        /// ParentName) come first, then type mappings whose source is not already among the family
        /// results, so a type row is not cascaded twice.
        /// </summary>
        private List<MappingInfo> AddExternalFamilyCascadingEffectMappings(List<MappingInfo> userInitiatedMappings, MappingSet mapset)
        {
            // In an external-family mapping, an empty ParentName means a family and a non-empty
            // one means a type of that family.
            List<MappingInfo> insertedParentExternalFamilyMappings = userInitiatedMappings.Where(x => x.MappingPropertyType == PropertyType.ExternalFamily && string.IsNullOrEmpty(x.SourcePropertyIdentifier?.ParentName)).ToList();
            List<MappingInfo> insertedChildExternalFamilyMappings = userInitiatedMappings.Where(x => x.MappingPropertyType == PropertyType.ExternalFamily && !string.IsNullOrEmpty(x.SourcePropertyIdentifier?.ParentName)).ToList();

            List<MappingInfo> returnList = new List<MappingInfo>();
            returnList.AddRange(insertedParentExternalFamilyMappings.SelectMany(x => this.AddExternalFamilyCascadingEffectMappings(x, mapset)));

            //  Added the last child aswell.
            returnList.AddRange(insertedChildExternalFamilyMappings.Where(x => !returnList.Any(y => PropertyIdentifier.AreConceptuallyEqual(x.SourcePropertyIdentifier, y.SourcePropertyIdentifier))).ToList()
                                                                                                            .SelectMany(x => this.AddExternalFamilyCascadingEffectMappings(x, mapset)).ToList());
            return returnList;
        }

        /// <summary>
        /// Adds a corresponding Delete Type to EF Mappings to Line Pattern and Line Style Child List mappings if the parent mapping is deleted too.
        /// It is assumed that this only gets executed on the value of mapping type of EF list . 
        /// However we return a list in case other stype of list become supported it will be easier to merge option for child to EF parents sideby side.
        /// </summary>
        public static List<MappingInfo> ApplyExternalFamilyCascadingEffectMappings(MappingInfo mappingInfo, MappingSet mapset)
        {
            if (mappingInfo?.MappingPropertyType == PropertyType.ExternalFamily)
            {
                if (string.IsNullOrEmpty(mappingInfo.SourcePropertyIdentifier.ParentName))
                {
                    return CascadeFamilyToType(mappingInfo, mapset, true);
                }
                else
                {
                    return CascadeTypeToFamily(mappingInfo, mapset, true);
                }
            }

            return new List<MappingInfo>();
        }

        /// <summary>
        /// Same dispatch as the static method, but it returns clones and leaves the set's own
        /// mappings unchanged, which lets a paste offer them for confirmation.
        /// </summary>
        private List<MappingInfo> AddExternalFamilyCascadingEffectMappings(MappingInfo mappingInfo, MappingSet mapset)
        {
            if (mappingInfo?.MappingPropertyType == PropertyType.ExternalFamily)
            {
                if (string.IsNullOrEmpty(mappingInfo.SourcePropertyIdentifier.ParentName))
                {
                    return CascadeFamilyToType(mappingInfo, mapset); ;
                }
                else
                {
                    return CascadeTypeToFamily(mappingInfo, mapset);
                }
            }

            return new List<MappingInfo>();
        }
        /// <summary>
        /// We are cascading from EF child to parent 
        /// if destination is null
        /// Assume "Stone" is type of SourceParent == EF and a mapping already exist ItemName == "Stone" 
        /// where it has Sub-1 ,and Sub-2 Item names(child) ==  EF with ParentNames == "Stone"  we grab those types
        /// and add/apply new mapping on top of existing as deleted(also if child mapping is already in act deleted dont add more of the children)
        /// we add/edit only the EF parents and their respective delete children EFs.
        /// This allows for the removed older Mapping to take over once the newly created Parent Type EF is deleted.
        /// </summary>
        private static List<MappingInfo> CascadeTypeToFamily(MappingInfo mappingInfo, MappingSet mapset, bool applyEffectInsteadOfCloning = false)
        {
            var listToReturn = new List<MappingInfo>();
            // Only the first family rule whose ItemName equals the type's ParentName is used,
            // matched exactly and case-sensitively.
            var found = mapset?.Mappings?.FirstOrDefault(x => x.MappingPropertyType == PropertyType.ExternalFamily && (string.Equals(mappingInfo.SourcePropertyIdentifier.ParentName, x.SourcePropertyIdentifier.ItemName)));
            if (found != null)
            {
                if (mappingInfo.DestinationPropertyIdentifier != null && found.DestinationPropertyIdentifier == null)
                {
                    if (!applyEffectInsteadOfCloning)
                    {
                        var deletedFamilyClone = found.Clone();
                        deletedFamilyClone.SetIsDeleted(true);
                        listToReturn.Add(deletedFamilyClone);
                    }
                    else
                    {
                        found.SetIsDeleted(true);
                        listToReturn.Add(found);
                    }
                }
            }
            return listToReturn;
        }



        /// <summary>
        /// We are cascading from EF parent to child 
        /// if destination is null
        /// We have "Stone" as a non typed family EF parent, deleting it should also delete its "Stone - Type 1" ,"Stone Type 2" as their cascading effect.
        /// </summary>
        private static List<MappingInfo> CascadeFamilyToType(MappingInfo mappingInfo, MappingSet mapset, bool applyEffectInsteadOfCloning = false)
        {
            var listToReturn = new List<MappingInfo>();
            // WhereNN is applied to the matches before the list is built.
            var found = mapset?.Mappings?.Where(x => x?.MappingPropertyType == PropertyType.ExternalFamily && (string.Equals(mappingInfo?.SourcePropertyIdentifier?.ItemName, x?.SourcePropertyIdentifier?.ParentName)))?.WhereNN()?.ToList();
            // Computed once: the cascade applies only when the family mapping itself is a removal
            // rule.
            bool transform = (mappingInfo?.DestinationPropertyIdentifier == null);
            if (found != null && found.Count() > 0)
            {
                foreach (var x in found)
                {
                    if (!applyEffectInsteadOfCloning)
                    {
                        MappingInfo sameKinded = x.Clone();

                        if (transform)
                        {
                            // The cloned type receives the family's action type together with the
                            // null destination.
                            sameKinded.SetDesitnation(null, mappingInfo?.ActionType);
                            listToReturn.Add(sameKinded);
                        }
                    }
                    else
                    {
                        if (transform)
                        {
                            x.SetDesitnation(null, mappingInfo?.ActionType);
                            listToReturn.Add(x);
                        }
                    }
                }
            }
            return listToReturn;
        }
        /// <summary>
        /// Adds a batch of mappings to a set. It appends the cascades (only when a destination set
        /// is given), asks once for confirmation of the whole batch, and then adds a fresh clone of
        /// each mapping the set lacks. Paste passes a highlight list; merge passes null.
        /// </summary>
        private void SetMappings(List<MappingInfo> copiedMappingList, List<MappingInfo> highlightSelectedMappings = null, MappingSet selectedMapsetDestination = null)
        {
            List<MappingInfo> setMappingList = copiedMappingList;
            List<MappingInfo> externalFamilies = null;

            if (selectedMapsetDestination != null)
            {
                externalFamilies = AddExternalFamilyCascadingEffectMappings(copiedMappingList, selectedMapsetDestination);
            }

            if (externalFamilies != null)
            {
                // Union keeps the copied mappings first and drops cascade entries that are equal
                // to them under MappingInfo's equality.
                setMappingList =
                  copiedMappingList
                    .Union(externalFamilies)
                    .ToList();
            }

            // One dialog covers the whole batch. Declining makes every item in the loop below fail
            // the userAccepted check, so nothing is added.
            bool userAccepted = MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(new EntityMappingWorkingSet((GuardianPropertyManager)null, selectedMapsetDestination), setMappingList, false, true, AssociatedWindow?.GetWindow());

            //  Clone the mappings into OUR destination.(to avoid causing JIT saves before we are done with Passing all mappings into proper destinations
            var destinationMapset = (selectedMapsetDestination != null) ? selectedMapsetDestination : this.SelectedMapset;
            setMappingList?.ForEach(x =>
            {
                // A mapping is skipped when the destination already holds a live, conceptually
                // equal one. Deleted matches do not block it, so a deleted rule can be pasted back
                // in.
                if (selectedMapsetDestination?.Mappings?.FirstOrDefault(z => MappingInfo.AreConceptuallyEqual(z, x) && z?.IsDeleted == false) == null && userAccepted)
                {
                    // Each added mapping gets a new identity through GetClonedMappingInfo, so the
                    // source set's records are never shared.
                    var copyToSet = GetClonedMappingInfo(x);
                    // Only a paste passes this list, so only a paste turns on the paste and undo
                    // flags.
                    if (highlightSelectedMappings != null)
                    {
                        highlightSelectedMappings.Add(copyToSet);
                        this.HasMappingPasted = true;
                        if (!this.HasMappingUndo)
                        {
                            this.HasMappingUndo = true;
                        }
                    }
                    // Uses the static form with isEdit false, so each clone is added through the
                    // cache and then runs the transitive and older-mapping checks.
                    ApplyMappingToMapset(this.LocalBasicData, destinationMapset, copyToSet, false);
                }
            });

        }

        /// <summary>
        /// Makes a copy that counts as a new record: dirty, with no MappingId or History, VersionNo
        /// 1, and the current user as modifier at the current UTC time.
        /// </summary>
        private MappingInfo GetClonedMappingInfo( MappingInfo mappingInfo )
        {
            MappingInfo copyToSet = mappingInfo.Clone() as MappingInfo;
            copyToSet.IsModelDirty = true;
            copyToSet.MappingId = null;
            copyToSet.History = null;
            copyToSet.VersionNo = 1;
            copyToSet.ModifiedByName = SoapApplication.LicenseInfo.UserName;
            copyToSet.ModifiedDate = DateTime.UtcNow;
            return copyToSet;
        }

        public MappingConfigurationView View
        {
            // Null when no window is attached or the attached window is another type.
            get => this.AssociatedWindow?.GetWindow() as MappingConfigurationView;
        }
        /// <summary>
        /// Removes pasted mappings from the selected set. It acts only when the selected set has a
        /// different name from the set the mappings were copied from.
        /// </summary>
        private void UndoMappings()
        {
            if (SelectedMapset?.Mappings?.Any() == true)
            {

                if (!string.Equals(SelectedMapset.Name, CopySelectedMapset?.Name))
                {
                    // Only mappings of the first copied property type are removed.
                    var selectedMappingPropertyType = CopySelectedMappings.Select(x => x.MappingPropertyType).FirstOrDefault();

                    CopySelectedMappings?.ForEach(x =>
                    {
                        // Matches live, non-deleted mappings that are conceptually equal to a
                        // clipboard entry, because the pasted clones have new identities.
                        var mapInfoFound = SelectedMapset?.Mappings?.FirstOrDefault(z => z.MappingPropertyType == selectedMappingPropertyType && MappingInfo.AreConceptuallyEqual(z, x) && z?.IsDeleted == false);
                        if (mapInfoFound != null)
                        {
                            LocalBasicData.Action_DeleteMapping(mapInfoFound);
                            // Cleared after the first removal so the undo command turns off.
                            // HasMappingPasted stays true.
                            if (this.HasMappingUndo)
                            {
                                this.HasMappingUndo = false;
                            }
                        }
                    });

                    if (SelectedMapset != null)
                    {
                        SelectedMapset.IsModelDirty = true;
                    }

                    this.RefreshProperty(nameof(MappingContext));
                    this.RefreshProperty(nameof(AreMappingsAvailable));
                    // Refreshes only the tab of the undone property type.
                    MappingContext.RefreshAllMappingProperties(selectedMappingPropertyType);
                }
            }
        }

        /// <summary>
        /// Copies all mappings of one set into the target sets picked in the merge dialog. The
        /// merged targets then become the selection in the mapset list.
        /// </summary>
        private void MergeMappings()
        {

            var mergeMapingView = new MergeMappingView(this.AssociatedWindow?.GetWindow());
            var mergeMappingViewModel = new MergeMappingViewModel(SelectedMapset);
            mergeMapingView.DataContext = mergeMappingViewModel;
            mergeMappingViewModel.AssociatedWindow = mergeMapingView;

            if (mergeMapingView?.ShowDialog() == true)
            {
                // The targets replace the current multi-selection.
                this.SelectedMappingsets.Clear();                

                //  Update any selected mapsets that were changed (Reverse is n/a since we merge to other config only)
                mergeMappingViewModel.MergeSelectedMappingsetInto.Cast<MappingSet>().ToList().ForEach(x =>
                {
                    // Targets are found by exact name, so the cache's own list object receives the
                    // mappings.
                    var newtarget = MapsetList.FirstOrDefault(z => string.Equals(z.Name, x.Name));

                    // A target whose mappings are not loaded takes the list carried by the
                    // dialog's copy.
                    if (newtarget?.Mappings == null)
                    {
                        newtarget.Mappings = x.Mappings;
                    }
                    var copyMappingFrom = mergeMappingViewModel?.MergeSelectedMappingsetFrom?.Mappings?.ToList();
                    // No highlight list is passed, so a merge never turns on the paste or undo
                    // flags.
                    SetMappings(copyMappingFrom, null, newtarget);
                    this.SelectedMappingsets.Add(newtarget);
                });
                //  Then update the selectedde mapsets so that these are highlighted on their right tabs.
                this.RefreshProperty(nameof(this.SelectedMappingsets));
                this.RefreshProperty(nameof(CurrentPropertyTypeMappingBeingEdited));
            }

        }

        /// <summary>
        /// Opens the add/edit dialog on the mapping. After OK, a clone of the dialog's result is
        /// compared with the original, and only a real change goes on to the confirmation and apply
        /// steps.
        /// </summary>
        private void AddOrEditMapping(MappingInfo mappingInfo, bool isEdit)
        {
            AddEditMappingView addEditMappingView = new AddEditMappingView(AssociatedWindow?.GetWindow());
            addEditMappingView.CanUserChangePropertyType = !isEdit;
            // The dialog receives the set's other mappings as a separate list, not the live
            // collection.
            AddEditMappingViewModel addEditMappingViewModel = AddEditMappingViewModel.Create(mappingInfo, SelectedMapset?.Mappings?.ToList<MappingInfo>(), isEdit, application, document);

            addEditMappingView.DataContext = addEditMappingViewModel;
            addEditMappingViewModel.AssociatedWindow = addEditMappingView;

            if (addEditMappingView.ShowDialog() == true)
            {
                MappingInfo disconnectedMappingClone = addEditMappingViewModel.GetUpdatedMappingInfoClone();
                // An unchanged result closes the dialog without applying anything.
                if (!MappingInfo.AreConceptuallyEqual(mappingInfo, disconnectedMappingClone, true))
                {
                    IncorporateNewOrEditedMapping(isEdit, addEditMappingViewModel.UpdateMappingInfo(), disconnectedMappingClone);
                }
            }
        }

        /// <summary>
        /// Confirms on the disconnected clone, then stamps a missing modified date, applies the
        /// updated mapping, applies any external-family cascade in place on the selected set, and
        /// rebuilds the tree.
        /// </summary>
        private void IncorporateNewOrEditedMapping(bool isEdit, MappingInfo updatedMapping, MappingInfo disconnectedMappingClone)
        {
            //              Make sure we apply removing anything from History that matches New value.
            EntityMappingWorkingSet workingset = new EntityMappingWorkingSet((GuardianPropertyManager)null, SelectedMapset);
            if (MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable((GuardianPropertyManager)null, workingset, disconnectedMappingClone, false, false, AssociatedWindow?.GetWindow()))
            {
                if ((updatedMapping?.ModifiedDate ?? null) == null)
                {
                    updatedMapping.ModifiedDate = DateTime.UtcNow;
                }

                ApplyMappingToMapset(updatedMapping, isEdit);
                // The in-place form is used here, so the cascaded type or family rules are changed
                // directly in the set.
                ApplyExternalFamilyCascadingEffectMappings(updatedMapping, SelectedMapset);

                //  Refresh current  mapsets mappings.
                handleMappingListUpdate();

                View?.RefreshSort();
            }
        }

        /// <summary>
        /// Always targets SelectedMapset. It then records the tab to refresh, sending line-style
        /// subcategory mappings to the LineStyle tab just as EditMapping converts them.
        /// </summary>
        private void ApplyMappingToMapset(MappingInfo updatedMapping, bool isEdit, MappingSet selectMapset = null )
        {
            ApplyMappingToMapset(LocalBasicData, SelectedMapset, updatedMapping, isEdit);

            if (updatedMapping?.MappingPropertyType == PropertyType.Subcategory && RevitUtils.IsLineStyleCategory(updatedMapping?.SourcePropertyIdentifier?.CategoryId))
            {
                CurrentPropertyTypeMappingBeingEdited = (int)PropertyType.LineStyle;
            }
            else
            {
                CurrentPropertyTypeMappingBeingEdited = (int)updatedMapping?.MappingPropertyType;
            }
        }
        /// <summary>
        /// For a new mapping, adds it through the cache; for an edit, the object is already in the
        /// set, so the set is only marked dirty. Both paths then resolve transitive chains and
        /// remove older mappings that this one supersedes.
        /// </summary>
        public static void ApplyMappingToMapset(BasicCacheData localCache, MappingSet selectedMapset, MappingInfo updatedMapping, bool isEdit)
        {
            if (!isEdit)
            {
                localCache?.Action_AddNewMapping(updatedMapping, selectedMapset);
            }
            else
            {
                selectedMapset.IsModelDirty = true;
            }

            // Runs on selectedMapset.Mappings after the add or dirty step.
            var transitiveMappingCases = MappingHelper.CheckForTransitiveMappingCases(selectedMapset.Mappings, updatedMapping);

            if (transitiveMappingCases.IsTransitiveCase)
            {
                transitiveMappingCases.ApplyTransitiveEffect();
            }

            TransitiveMappingCases.DeleteMatchingOlderMappings(updatedMapping, selectedMapset.Mappings);
        }

        /// <summary>
        /// Rows that are not MappingInfo become null entries, because of the as-cast.
        /// </summary>
        private List<MappingInfo> GetSelectedMappingInfoList()
        {
            var selectedMappingList = new List<MappingInfo>();

            foreach (object mappingObj in SelectedMappings)
            {
                selectedMappingList.Add(mappingObj as MappingInfo);
            }

            return selectedMappingList;
        }

        /// <summary>
        /// The dialog's view model exposes DialogResult right after construction. The name is
        /// trimmed before the set is created through the cache.
        /// </summary>
        private void CreateNewMapset()
        {
            AddNewMapsetViewModel addNewMapsetViewModel = new AddNewMapsetViewModel(MapsetList.ToList(), AssociatedWindow, false, null);

            if (addNewMapsetViewModel.DialogResult && !string.IsNullOrEmpty(addNewMapsetViewModel.NewMapsetName))
            {

                var mapName = addNewMapsetViewModel.NewMapsetName.Trim();
                MappingSet mapset = LocalBasicData.Action_CreateNewMapset(mapName);


                // A project admin who creates a set becomes its only config admin, replacing any
                // list the set had. Company admins are not added.
                if (IsProjectAdmin && mapset != null)
                {
                    // For future when we allow company admin logic eleswhere (for now assume is null and we will only add the adding creator as project admin)
                    mapset.MappingConfigAdmins = new List<ProjectAdministrator>();

                    var newAdmin = ProjectAdministrator.CreateNewFromCurrent();
                    if (newAdmin != null)
                    {
                        mapset.MappingConfigAdmins.Add(newAdmin);
                    }
                }

                RepopulateMapsetList(LocalBasicData.MappingSetList);

                // The new set becomes the multi-selection after the list has been rebuilt.
                SelectedMappingsets = new List<object> { mapset };
            }
        }

        private void RenameMapset()
        {
            // The "none" entry (Id -1) and sets without a name cannot be renamed.
            if (string.IsNullOrEmpty(SelectedMapset?.Name) || SelectedMapset.Id.GetValueOrDefault(0) == -1)
            {
                return;
            }

            RenameMapsetViewModel renameMapsetViewModel = new RenameMapsetViewModel(MapsetList.ToList<MappingSet>(), SelectedMapset.Name, AssociatedWindow?.GetWindow());
            // The name is trimmed before the check, so an all-space name counts as empty and is
            // rejected.
            var newMapsetName = renameMapsetViewModel.NewName.Trim();
            if (renameMapsetViewModel.DialogResult && !string.IsNullOrWhiteSpace(newMapsetName))
            {

                LocalBasicData.Action_RenameMapset(SelectedMapset, newMapsetName);

                // A rename can change sort order and labels everywhere, so all properties are
                // refreshed.
                RefreshAllProperties();
            }
        }

        private void DuplicateMapset()
        {
            // Requires loaded mappings, because the copy loop reads them directly.
            if (string.IsNullOrWhiteSpace(this.SelectedMapset?.Name) || (this.SelectedMapset?.Id ?? 0) == -1 || this.SelectedMapset.Mappings == null)
            {
                return;
            }

            // The dialog opens with a proposed unique name, which the user may change.
            string newMapsetName = AutoGenerateMappingConfigurationName();
            AddNewMapsetViewModel addNewMapsetViewModel = new AddNewMapsetViewModel(MapsetList.ToList(), AssociatedWindow, true, newMapsetName);

            if (addNewMapsetViewModel.DialogResult && !string.IsNullOrWhiteSpace(addNewMapsetViewModel.NewMapsetName))
            {
                MappingSet mapset = LocalBasicData.Action_CreateNewMapset(addNewMapsetViewModel.NewMapsetName);

                //  Wrap the Active Mapset to the the newly created mapset for selection.

                foreach (MappingInfo mappedInfo in this.SelectedMapset.Mappings.Where(x => x.IsDeleted == false))
                {
                    // Only non-deleted mappings are copied, each as a new record through
                    // GetClonedMappingInfo.
                    var mappingInfoClone = GetClonedMappingInfo(mappedInfo);
                    mapset.Mappings.Add(mappingInfoClone);
                }

                //  if current user had admin priviledges add him/her as Project Config admin to this new company setting by default.
                if (IsProjectAdmin)
                {
                    // For future when we allow company admin logic eleswhere (for now assume is null and we will only add the adding creator as project admin)
                    if (mapset.MappingConfigAdmins == null)
                    {
                        mapset.MappingConfigAdmins = new List<ProjectAdministrator>();
                    }
                    var projectAdmin = ProjectAdministrator.CreateNewFromCurrent();
                    if (projectAdmin != null)
                    {
                        // Admins are matched by email. An existing entry only has its DateAdded
                        // refreshed, so the list gets no duplicate.
                        var existingAdmin = mapset.MappingConfigAdmins.FirstOrDefault(x => x.Email == projectAdmin.Email);

                        if (existingAdmin == null)
                        {
                            mapset.MappingConfigAdmins.Add(projectAdmin);
                        }
                        else
                        {
                            existingAdmin.DateAdded = DateTime.UtcNow;
                        }

                    }
                }

                //  Replace mapsetlist with updated mapsetlist.
                RepopulateMapsetList(LocalBasicData.MappingSetList);

                SelectedMappingsets = new List<object> { mapset };
            }
        }

        /// <summary>
        /// Edits the selected set's config admins in a dialog. The lock flag is passed so the
        /// dialog knows whether the current project admin may change them. On OK the list is
        /// written through the cache.
        /// </summary>
        private void ManageMappingConfigAdmins()
        {
            var view = new ManageConfigProjectAdminsView(AssociatedWindow?.GetWindow());
            var viewModel = new ManageConfigProjectAdminsViewModel(SelectedMapset?.MappingConfigAdmins,
                SelectedMapset?.Name,
                SelectedMapset?.IsMappingConfigLockedForCurrentProjectAdmin() ?? false, isMappingConfig: true);

            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            if (view.ShowDialog() == true)
            {
                LocalBasicData.Action_SetMappingConfigAdmins(SelectedMapset, viewModel.ConfigProjectAdmins);
            }
        }

        /// <summary>
        /// Finds the first free name by stripping any trailing number and counting up. Example:
        /// with "Main" and "Main 1" taken, "Main" becomes "Main 1", whose trailing 1 gives "Main
        /// 2". Names are compared after trimming, ordinally and case-sensitively.
        /// </summary>
        private string AutoGenerateMappingConfigurationName()
        {
            string mappingConfigName = SelectedMapset.Name;
            int tmpVariation = 0;
            var commitmentVariation = string.Empty;
            var allNumLookup = @"\d+$";

            while (MapsetList.Any(x => string.Equals(x.Name.Trim(), mappingConfigName.Trim())))
            {
                // Only digits at the very end are read. A trailing number beyond Int32 range makes
                // Convert.ToInt32 throw an OverflowException.
                commitmentVariation = Regex.Match(mappingConfigName, allNumLookup).Value;
                if (!string.IsNullOrWhiteSpace(commitmentVariation))
                {
                    tmpVariation = Convert.ToInt32(commitmentVariation);
                }

                // When there are no trailing digits, the counter keeps its previous value and
                // rises by one each pass.
                tmpVariation++;
                mappingConfigName = Regex.Replace(mappingConfigName.Trim(), allNumLookup, string.Empty).Trim();
                mappingConfigName = mappingConfigName + " " + tmpVariation;
            }

            return mappingConfigName;
        }

        UpdateCompanySummary updateCompanySummary;
        /// <summary>
        /// The summary returned by the last Save in perform_ConfirmAllChangesAsync.
        /// </summary>
        public UpdateCompanySummary UpdateCompanySummary
        {
            get => updateCompanySummary;
            set
            {
                if (object.Equals(updateCompanySummary, value))
                {
                    return;
                }

                updateCompanySummary = value;
                OnPropertyChanged(nameof(UpdateCompanySummary));
            }
        }

        /// <summary>
        /// A three-way answer. True means switch the project or no question was needed, false means
        /// keep the existing set, and null means cancel. The dialog appears only for a registered
        /// active document with open projects when the selected name differs from the preselected
        /// one; any other answer from the dialog gives null.
        /// </summary>
        public bool? GetUserChoiceForChangingMappingConfigToCurrentSelection ()
        {
            if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document))
            {
                if ( LocalBasicData?.OpenProjects?.Any() == true)
                {
                    if (this.preSelectedMapSetName != this.SelectedMapset?.Name)
                    {
                        ChangeSelectionAction? changeSelection = ChangeSelectionDialog.ShowChangeSelectionDialog(AssociatedWindow?.GetWindow(), ChangeSelectionDialogType.ForMappingConfig);

                        if (changeSelection == null)
                        {
                            return null;
                        }

                        if (changeSelection == ChangeSelectionAction.ChangeToSelected)
                        {
                            return true;
                        }
                        else if (changeSelection == ChangeSelectionAction.KeepExisting)
                        {
                            return false;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }

            // Every case that shows no dialog ends here and counts as agreement.
            return true;


        }

        /// <summary>
        /// Applies the user's choice and saves. If the selection changed, the choice is stored;
        /// when the editor was opened independently, the matching open project is pointed at the
        /// new set in both caches. Then Save runs and the result is passed on to the session cache.
        /// It always returns true.
        /// </summary>
        public async Task<bool> perform_ConfirmAllChangesAsync(bool changeToSelection)
        {
            if (this.preSelectedMapSetName != this.SelectedMapset?.Name)
            {
                this.ChangeToSelection = changeToSelection;
                if (this.ChangeToSelection && this.IsCalledIndependently)
                {
                    // The open project is matched by exact cookie string.
                    var projectInfoFound = LocalBasicData.OpenProjects.FirstOrDefault(x => string.Equals(this.ProjectCookie, x.ProjectCookieGuid));
                    if ( projectInfoFound != null )
                    {
                        //  If the selected active MapSetis the same as the initial/intitally passed mapset, (changeToSelection) we wont do anything.
                        if ( projectInfoFound?.MappingSet?.Name != this.SelectedMapset?.Name)
                        {
                            LocalBasicData.Action_Project_UpdateMapset( projectInfoFound, this.SelectedMapset );
                            SessionLightCache.Instance.setMapSet(projectInfoFound.ProjectCookieGuid, this.SelectedMapset);
                        }
                    }
                }
            }

            // ConfigureAwait(false) lets the rest run off the UI thread, so the ribbon update
            // below is posted through UIUtils.UIDispatcher.
            ConfiguredTaskAwaitable<UpdateCompanySummary> workingTask = LocalBasicData.Save(false, true, this.ChangeToSelection, this.DeleteAndReplaceMappingSetIdList).ConfigureAwait(false);
            UpdateCompanySummary summary = await workingTask;
            this.UpdateCompanySummary = summary;

            // Gives the saved data and the summary to the session cache quietly, using the same
            // change-to-selection flag that Save used.
            SessionLightCache.Instance.AcquireBasicDataOnSave(LocalBasicData, false, true, ChangeToSelection, summary, silentMode: true);

            // Posted asynchronously so the ribbon button can re-check its enabled state after the
            // save.
            UIUtils.UIDispatcher.InvokeAsync(() =>
            {
                (SoapApplication.projectRibbonSplitButton.CommandHandler as RibbonSplitButtonCommandHandler)?.InvalidateRequerySuggested();
            });
            return true;

        }

        /// <summary>
        /// Builds the list as the "none" entry (Id -1) followed by the non-deleted sets sorted by
        /// name. A null input makes Union throw ArgumentNullException.
        /// </summary>
        private void RepopulateMapsetList(IList<MappingSet> results)
        {
            MapsetList =
                new[] { new MappingSet( -1, null, Properties.Resources.MappingConfigView_Mapset_None, null, null, null, null, null) }
                .Union(results?.Where(x => x.IsDeleted != true)?.OrderBy(x => x?.Name));

            // The old view is dropped and a new default view with the name filter is bound.
            MapsetCollectionView = CollectionViewSource.GetDefaultView(MapsetList);
            MapsetCollectionView.Filter = new Predicate<object>(FilterMapset);
            if (MapsetList?.Any() == true)
            {
                // Selection goes to the set whose name matches the preselection, otherwise to the
                // first entry, which is the "none" entry.
                var matchedPreSelection = MapsetList?.FirstOrDefault(x => x.Name == preSelectedMapSetName);
                if (matchedPreSelection != null)
                {
                    SelectedMapset = matchedPreSelection;
                }
                else
                {
                    SelectedMapset = MapsetList?.FirstOrDefault();
                }
            }
            else
            {
                SelectedMapset = MapsetList?.FirstOrDefault();
            }

            RefreshAllProperties();
        }

        /// <summary>
        /// Case-insensitive substring match on the set name. Empty or whitespace search text and
        /// objects that are not MappingSet always pass.
        /// </summary>
        private bool FilterMapset(object obj)
        {
            bool retVal = true;
            MappingSet mapset = obj as MappingSet;

            if (mapset != null)
            {
                if (!string.IsNullOrWhiteSpace(MapsetSearchText))
                {
                    if (!StringUtils.StringContainsIgnoreCase(mapset.Name, MapsetSearchText))
                    {
                        retVal = false;
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// Deletes the selected sets. When any of them is in use by projects or was already chosen
        /// as a replacement, a dialog asks for a replacement set; otherwise a yes/no prompt
        /// appears. A chosen replacement becomes the preselection and the set of every open
        /// project.
        /// </summary>
        private void DeleteSelectedMapset()
        {
            if (HasMultipleMapsetSelected)
            {
                var multipleSelectedMapset = SelectedMappingsets?.Cast<MappingSet>()?.ToList();
                // Sets that earlier deletes named as a replacement also force the replacement
                // dialog, so their pending replacements can be retargeted.
                bool isMappingUsePriorToReplace = AnySelectedMapSetIdAlreadyUsedInReplacement(multipleSelectedMapset);
                bool isMappingConfigInUse = Soap.Mapping.MelreNixAppHelper.Instance.IsMappingConfigInUseByProjects(multipleSelectedMapset?.Select(x => x.Id).ToList());

                MappingConfigInUseView mappingConfigInUse = new MappingConfigInUseView(AssociatedWindow?.GetWindow());
                // Built before the choice of dialog so that its SelectedMappingConfig can be read
                // after either prompt.
                MappingConfigInUseViewModel mappingConfigInUseViewModel = new MappingConfigInUseViewModel(multipleSelectedMapset, this.LocalBasicData?.MappingSetList);



                bool? responseForConfigDelete;

                if (isMappingUsePriorToReplace || isMappingConfigInUse)
                {
                    mappingConfigInUse.DataContext = mappingConfigInUseViewModel;
                    mappingConfigInUseViewModel.AssociatedWindow = mappingConfigInUse;
                    responseForConfigDelete = mappingConfigInUse.ShowDialog();
                }
                else
                {
                    string message = Resources.MappingConfigView_DeleteMapsetPrompty;
                    responseForConfigDelete = MessageDialogs.MessageDialog.ShowYesNoDialog(message, MessageDialogs.MessageDialogStyle.Question);
                }



                if (responseForConfigDelete == true)
                {
                    var localCache = this.LocalBasicData;
                    // Reset on every confirmed delete, so an earlier replacement id never carries
                    // over.
                    ReplaceMappingConfigId = 0;

                    if (mappingConfigInUseViewModel.SelectedMappingConfig != null)
                    {
                        if (DeleteAndReplaceMappingSetIdList == null)
                        {
                            DeleteAndReplaceMappingSetIdList = new List<MappingConfigReplacementInfo>();
                        }
                        var mappingSelectedConfig = mappingConfigInUseViewModel.SelectedMappingConfig.Item;

                        // The replacement is flagged so that deleting it later goes through the
                        // replacement dialog and retargets these pairs.
                        mappingSelectedConfig.IsUsedInReplace = true;
                        ReplaceMappingConfigId = mappingSelectedConfig?.Id ?? 0;

                        PopulateDeleteAndReplaceMappingSetIdList(multipleSelectedMapset);
                    }


                    // Deletion goes through the cache for each selected set. The list is rebuilt
                    // from the cache afterwards.
                    multipleSelectedMapset?.ForEach(x => { localCache.Action_DeleteMapset(x); });

                    if (this.ReplaceMappingConfigId > 0)
                    {
                        var mappingConfigReplaced = this.LocalBasicData?.MappingSetList?.FirstOrDefault(x => x.Id == this.ReplaceMappingConfigId);
                        // Setting the preselection before the rebuild makes RepopulateMapsetList
                        // select the replacement.
                        this.preSelectedMapSetId = mappingConfigReplaced?.Id;
                        this.preSelectedMapSetName = mappingConfigReplaced?.Name;

                        //  Update to make sure our project we are about to switch is working and up to date (because of our refetch after a delete we may miss to update this OpenProject data)
                        if (this.LocalBasicData?.OpenProjects?.Any() == true)
                        {
                            var ourLastSelectedMapSet = mappingConfigReplaced;
                            foreach (var openProject in this.LocalBasicData?.OpenProjects)
                            {
                                if (ourLastSelectedMapSet != null)
                                {
                                    // Every open project is pointed at the replacement, in the
                                    // working cache and in the session cache.
                                    LocalBasicData.Action_Project_UpdateMapset(openProject, ourLastSelectedMapSet);
                                    SessionLightCache.Instance.AddOrReplace_ProjectInfo(openProject);
                                }
                            }
                        }
                    }

                    RepopulateMapsetList(localCache.MappingSetList);
                }
            }
        }

        /// <summary>
        /// Looks up each selected set by id in the cache's list and stops at the first one flagged
        /// IsUsedInReplace.
        /// </summary>
        private bool AnySelectedMapSetIdAlreadyUsedInReplacement(List<MappingSet> multipleSelectedMapset)
        {
            bool isMappingUsePriorToReplace = false;
            foreach (MappingSet mapSet in multipleSelectedMapset)
            {
                isMappingUsePriorToReplace = this.LocalBasicData?.MappingSetList?.FirstOrDefault(x => x.Id == mapSet.Id)?.IsUsedInReplace == true;
                if (isMappingUsePriorToReplace)
                {
                    break;
                }
            }

            return isMappingUsePriorToReplace;
        }

        /// <summary>
        /// Adds one delete-to-replacement pair per deleted set. Earlier pairs that point at a set
        /// now being deleted are retargeted, so chains collapse. Example: an earlier pair 5→7 and
        /// now deleting 7 with replacement 9 gives 5→9 plus a new pair 7→9.
        /// </summary>
        private void PopulateDeleteAndReplaceMappingSetIdList(List<MappingSet> multipleSelectedMapset)
        {
            if (multipleSelectedMapset?.Any() == true)
            {
                foreach (var mapSetToDelete in multipleSelectedMapset)
                {
                    if (mapSetToDelete.IsUsedInReplace == true)
                    {
                        var existingDeleteToReplacemnent = DeleteAndReplaceMappingSetIdList.Where(x => x.ReplaceConfigId == mapSetToDelete.Id);

                        existingDeleteToReplacemnent?.ToList()?.ForEach(x => { x.ReplaceConfigId = ReplaceMappingConfigId; });
                    }

                    // A null set id is recorded as 0.
                    DeleteAndReplaceMappingSetIdList.Add(new MappingConfigReplacementInfo { DeleteConfigId = mapSetToDelete.Id ?? 0, ReplaceConfigId = ReplaceMappingConfigId });
                }
            }
        }

        /// <summary>
        /// For each deleted set still in the cache list, updates the workspace file-registration
        /// rules whose MapsetId matches, passing the current default set.
        /// </summary>
        public void UpdateRegistrationRules()
        {
            var mapsetCollection = this.LocalBasicData?.MappingSetList;

            var previousDefaultMapSet = mapsetCollection?.Where(x => x?.IsDefault == true)?.FirstOrDefault();

            //  select the registration rules for any "deleted" mapsets than we just purged and update 
            var deleteInfo = mapsetCollection?.Where(x => x?.IsDeleted == true);
            foreach (var deletedItem in deleteInfo)
            {
                System.Func<FileRegistrationRuleV2, bool> whereLookup = (p => p?.RegistrationSettings?.MapsetId == deletedItem?.Id);
                LocalBasicData.PrimaryWorkspace.UpdateWorkspaceSettingsForFileRegistrationRuleV2(whereLookup, null, previousDefaultMapSet, null);
            }
        }

        IList selectedMappings;
        /// <summary>
        /// Tree rows selected in the mapping editor. They can be MappingInfo or one of the flat
        /// wrapper rows, so consumers unwrap them through GetNormalizedMappingInfo.
        /// </summary>
        public IList SelectedMappings
        {
            get => selectedMappings;
            set
            {
                if (object.Equals(selectedMappings, value))
                {
                    return;
                }

                selectedMappings = value;
                OnPropertyChanged(nameof(HasMappingSelected));
                OnPropertyChanged(nameof(SelectedMappings));
            }
        }

        /// <summary>
        /// Deletes each selected mapping through the cache, marks the set dirty, and refreshes the
        /// tab of the first deleted mapping's property type.
        /// </summary>
        private void DeleteSelectedMapping()
        {
            if (SelectedMappings != null)
            {
                PropertyType? updatedMappingPropertyType = null;

                foreach (object item in SelectedMappings)
                {
                    MappingInfo mappingInfo = GetNormalizedMappingInfo(item);
                    if (mappingInfo != null)
                    {
                        // Only the first mapping's type is kept, so a selection that spans several
                        // tabs refreshes just one tab here.
                        if (updatedMappingPropertyType == null)
                        {
                            updatedMappingPropertyType = mappingInfo.MappingPropertyType;
                        }

                        LocalBasicData.Action_DeleteMapping(mappingInfo);
                    }
                }

                if (SelectedMapset != null)
                {
                    SelectedMapset.IsModelDirty = true;
                }

                RefreshProperty(nameof(MappingContext));
                RefreshProperty(nameof(AreMappingsAvailable));
                if (updatedMappingPropertyType != null)
                {
                    MappingContext.RefreshAllMappingProperties((PropertyType)updatedMappingPropertyType);
                }

                if ( this.NormalizedMappingInfo != null)
                {
                    // Cleared so the next tree rebuild creates a new context instead of refreshing
                    // one tab.
                    this.NormalizedMappingInfo = null;
                }
            }
            View?.RefreshSort();
        }

        string _searchMapping;
        /// <summary>
        /// Search text for the mapping tree, stored and returned trimmed. The setter calls Trim on
        /// the value and so expects a non-null string; clearSearchTerm assigns string.Empty.
        /// </summary>
        public string SearchMapping
        {
            get => _searchMapping?.Trim();
            set
            {
                if (string.Equals(_searchMapping, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchMapping = value.Trim();
                OnPropertyChanged(nameof(SearchMapping));

                RefreshProperty(nameof(SearchMapping));

                // Every change re-filters at once.
                FilterMappingContent();
            }
        }

        List<TaggbleItem> _activeFiilterInfo;
        /// <summary>
        /// The filter chips on show. Each chip's DeleteAction turns its own filter off.
        /// </summary>
        public List<TaggbleItem> ActiveFilterInfo
        {
            get => _activeFiilterInfo; set
            {
                if (object.Equals(ActiveFilterInfo, value))
                {
                    return;
                }

                _activeFiilterInfo = value;
                RefreshProperty(nameof(ActiveFilterInfo));
                OnPropertyChanged(nameof(ActiveFilterInfo));
            }
        }

        bool _filterForRemovalRules;
        public bool FilterForRemovalRules
        {
            get => _filterForRemovalRules;
            set
            {
                if (_filterForRemovalRules == value)
                {
                    return;
                }

                _filterForRemovalRules = value;
                OnPropertyChanged(nameof(FilterForRemovalRules));
                RefreshProperty(nameof(FilterForRemovalRules));
            }
        }

        bool _filterForMappingRules;
        public bool FilterForMappingRules
        {
            get => _filterForMappingRules;
            set
            {
                if (_filterForMappingRules == value)
                {
                    return;
                }

                _filterForMappingRules = value;
                OnPropertyChanged(nameof(FilterForMappingRules));
                RefreshProperty(nameof(FilterForMappingRules));

            }
        }
        /// <summary>
        /// Toggles the removal-rule filter. Turning it on first clears the mapping-rule filter,
        /// since no mapping can match both. It also serves as the chip's delete action, where it
        /// toggles the filter off.
        /// </summary>
        private void FilterRemovalRules()
        {
            if (this.FilterForMappingRules)
            {
                this.FilterForMappingRules = false;
            }

            this.FilterForRemovalRules = !this.FilterForRemovalRules;

            FilterMappingContent();
        }

        private bool CanExecuteRemovalFilterRules()
        {
            // A removal rule is a mapping whose destination item name is missing or blank.
            var result = (this.SelectedMapset?.Mappings?.Any(x => (string.IsNullOrWhiteSpace(x?.DestinationPropertyIdentifier?.ItemName))) == true);
            return result;
        }
        /// <summary>
        /// Mirror of FilterRemovalRules for rules that have a destination.
        /// </summary>
        private void FilterMappingRules()
        {
            if (this.FilterForRemovalRules)
            {
                this.FilterForRemovalRules = false;
            }
            this.FilterForMappingRules = !this.FilterForMappingRules;
            FilterMappingContent();
        }

        private bool CanExecuteMappingFilterRules()
        {
            var result = (this.SelectedMapset?.Mappings?.Any(x => (!string.IsNullOrWhiteSpace(x?.DestinationPropertyIdentifier?.ItemName))) == true);
            return result;
        }

        /// <summary>
        /// Combines the search and the two rule filters into one AND predicate, where each part
        /// defaults to true, and builds a chip for each active part. With nothing active the
        /// predicate passes everything and the chip list is empty.
        /// </summary>
        private void FilterMappingContent()
        {
            bool isSearchedMappingFilter = !string.IsNullOrEmpty(this.SearchMapping);

            Func<MappingInfo, bool> finalFilterFunc = (x) => true;

            List<TaggbleItem> taggbleItems = new List<TaggbleItem>();

            if (isSearchedMappingFilter || this.FilterForMappingRules || this.FilterForRemovalRules)
            {
                Func<MappingInfo, bool> searchFilterFunc = (x) => true;
                Func<MappingInfo, bool> filterForRemovalRulesFunc = (x) => true;
                Func<MappingInfo, bool> filterForMappingRulesFunc = (x) => true;

                if (isSearchedMappingFilter)
                {
                    int maxTextDisplayLength = 25;

                    var captionSearchTerm = this.SearchMapping;

                    // Long terms are cut for the chip caption. A 30-character term shows its first
                    // 25 characters plus "...", while the tooltip keeps the full term.
                    if (this.SearchMapping.Length > maxTextDisplayLength)
                    {
                        captionSearchTerm = captionSearchTerm.Substring(0, maxTextDisplayLength) + "...";
                    }

                    taggbleItems.Add(new TaggbleItem()
                    {
                        Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm, captionSearchTerm),
                        ToolTipCaption = SearchMapping,
                        IsDeletable = true,
                        DeleteAction = new Action(clearSearchTerm)
                    });


                    searchFilterFunc = GetSearchedMappingFilterFunction();
                }


                if (FilterForRemovalRules)
                {
                    taggbleItems.Add(new TaggbleItem()
                    {
                        Caption = Resources.MappingConfigView_Filter_OnlyRemovalRules,
                        IsDeletable = true,
                        DeleteAction = new Action(this.FilterRemovalRules),
                    });


                    // Null rows also pass here, because a null destination name counts as blank.
                    filterForRemovalRulesFunc = (x) => string.IsNullOrWhiteSpace(x?.DestinationPropertyIdentifier?.ItemName);
                }


                if (FilterForMappingRules)
                {
                    taggbleItems.Add(new TaggbleItem()
                    {
                        Caption = Resources.MappingConfigView_Filter_OnlyMappingRules,
                        IsDeletable = true,
                        DeleteAction = new Action(this.FilterMappingRules)
                    });

                    // A null row passes explicitly; otherwise the destination item name must be
                    // non-blank.
                    filterForMappingRulesFunc = (x) => x == null || !(string.IsNullOrWhiteSpace(x?.DestinationPropertyIdentifier?.ItemName));
                }

                finalFilterFunc = (x) => searchFilterFunc(x) && filterForRemovalRulesFunc(x) && filterForMappingRulesFunc(x);
            }



            // Filtering is delegated to the context's collections, and a null context leaves
            // nothing to filter.
            this.MappingContext?.FilterMappingCollections(finalFilterFunc);
            this.ActiveFilterInfo = taggbleItems;


            // The current tab may now be empty, so the first tab that still has visible rows is
            // selected.
            this.View?.mapsetEditControl?.SelectFirstVisibleTab(this.MappingContext);

            RefreshProperty(nameof(this.MappingContext));
        }

        /// <summary>
        /// Captures the search text once, when the predicate is built. A row matches when the term
        /// occurs, ignoring case, in the source item name, source parent name, destination item
        /// name, modifier name or friendly modified date.
        /// </summary>
        private Func<MappingInfo, bool> GetSearchedMappingFilterFunction()
        {
            string searchTextIgnoreCase = this.SearchMapping;
            if (string.IsNullOrWhiteSpace(searchTextIgnoreCase))
            {
                return (x) => true;
            }

            return (x) =>
            {
                if (x != null)
                {
                    if
                    (StringUtils.StringContainsIgnoreCase(x?.SourcePropertyIdentifier?.ItemName, searchTextIgnoreCase) ||
                    StringUtils.StringContainsIgnoreCase(x?.SourcePropertyIdentifier?.ParentName, searchTextIgnoreCase) ||
                     StringUtils.StringContainsIgnoreCase(x?.DestinationPropertyIdentifier?.ItemName, searchTextIgnoreCase) ||
                     StringUtils.StringContainsIgnoreCase(x?.ModifiedByName, searchTextIgnoreCase) ||
                     StringUtils.StringContainsIgnoreCase(x?.ModifiedFriendlyDate, searchTextIgnoreCase))
                    {
                        return true;
                    }
                    return false;
                }
                // Null rows are kept by the search filter.
                return true;
            };
        }

        /// <summary>
        /// Publishes the set through the event aggregator for other listeners; this view model's
        /// own state is not changed.
        /// </summary>
        public void RefreshMappingConfig( MappingSet mappingSet )
        {
            var eventType = new ProjectMappingConfigurationChangedEventArgs() { UpdatedMappingSet = mappingSet };
            SoapApplication.EventAggregator.GetEvent<ProjectMappingConfigurationChangedEvent>().Publish(eventType);
        }
        private void HandleRefreshMapsetData()
        {
            handleMappingListUpdate();
        }
        void clearSearchTerm()
        {
            // Going through the setter re-runs FilterMappingContent, which drops the search chip.
            SearchMapping = string.Empty;
        }
    }
}
