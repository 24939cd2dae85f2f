/*
 * Holds the bindable state and commands of the projects view model: a private snapshot of cached
 * basic data whose setter re-announces every Local* view derived from it, display strings for the
 * currently open project, sort settings, permission flags and command properties.
 * LoadDotsMenuOptions appends the entries of the three-dot context menu to DotsMenuOptions. Each
 * entry carries a visibility lambda that reads CurrentTab and its context-menu owner item when it
 * runs, so one list serves both group rows and project rows. ProjectsViewModel_PropertyChanged
 * handles change notifications for HeaderSearchText and CurrentTab. A HeaderSearchText change
 * reapplies the header search on the current tab. A CurrentTab change loads the tab, rebuilds the
 * expand and collapse entries, and moves the Filter_PropertyChanged subscription from the previous
 * tab's filter to the new one.
 */
using Autodesk.Revit.DB;
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CustomControls;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Properties;
using Soap.Revit.Applications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Soap.CompanySettings;

public partial class ProjectsViewModel : ViewModelBase
{
    #region Properties

    #region Backendless Cache

    /// <summary>
    /// Private snapshot that all Local* views below read from. Those views have no setters or
    /// notifications of their own, so the setter raises a change notification for each of them.
    /// Without this, bindings would keep showing values from the old snapshot.
    /// </summary>
    private BasicCacheData LocalBasicData 
    {
        get => _localBasicData;
        set
        {
            // Equals falls back to reference equality unless BasicCacheData overrides it, so
            // assigning a fresh instance with identical content still notifies.
            if (Equals(_localBasicData, value)) return;
            _localBasicData = value;

            OnPropertyChanged(nameof(LocalOpenProjects));
            OnPropertyChanged(nameof(LocalOpenGroups));
            OnPropertyChanged(nameof(LocalProjectsConfig));
            OnPropertyChanged(nameof(LocalMappingSet));
            OnPropertyChanged(nameof(LocalWorkspaceInfo));
            OnPropertyChanged(nameof(LocalWorkspaceSetting));
            OnPropertyChanged(nameof(LocalBasicData));
        }
    }
    
    /// <summary>
    /// Each Local* view returns null while LocalBasicData is null, so bindings and callers must
    /// handle null rather than an empty list.
    /// </summary>
    public List<ProjectInfo> LocalOpenProjects => LocalBasicData?.OpenProjects;
    private List<ProjectGroupInfo> LocalOpenGroups => LocalBasicData?.OpenProjectsGroup;
    public IList<ProjectConfig> LocalProjectsConfig => LocalBasicData?.ProjectConfigList;
    public IList<MappingSet> LocalMappingSet => LocalBasicData?.MappingSetList;
    private WorkspaceInfo LocalWorkspaceInfo => LocalBasicData?.PrimaryWorkspace;
    /// <summary>
    /// Two levels of null propagation: the result is null when either the snapshot or its primary
    /// workspace is missing.
    /// </summary>
    public WorkspaceSettings LocalWorkspaceSetting => LocalWorkspaceInfo?.WorkspaceSettings;
    /// <summary>
    /// Read straight from the license info on every access, not from the snapshot. The
    /// LocalBasicData setter does not notify for it, and it is null when no license info is loaded.
    /// </summary>
    public List<BackendlessAdminInfo> AllBackendlessAdminsOfCompany => SoapApplication.LicenseInfo?.BackendlessAdminsInfoList;

    #endregion
    
    public bool IgnoreTabsCollectionChange 
    { 
        get => _ignoreTabsCollectionChange;
        set
        {
            if (_ignoreTabsCollectionChange == value)
                return;
            _ignoreTabsCollectionChange = value;
            OnPropertyChanged(nameof(IgnoreTabsCollectionChange));
        }
    }
    
    /// <summary>
    /// There is no setter and no notification for this property, so bindings only ever see the
    /// instance held in _tabs. Changes reach the view through the collection's own notifications.
    /// </summary>
    public ObservableCollection<ProjectsTabViewModel> Tabs => _tabs;

    public bool ProjectRegister 
    { 
        get => _projectRegister;
        set
        {
            if (_projectRegister == value)
                return;
            _projectRegister = value;
            OnPropertyChanged(nameof(ProjectRegister));
        }
    }
    /// <summary>
    /// Whether current open project is registered and also its able to unregister by current login Email.
    /// </summary>
    public bool ProjectUnregister 
    { 
        get => _projectUnregister;
        set
        {
            if (_projectUnregister == value)
                return;
            _projectUnregister = value;
            OnPropertyChanged(nameof(ProjectUnregister));
        }
    }

    /// <summary>
    /// A List raises no collection notifications, so the view only learns of new options when a
    /// different list instance is assigned here. Adding to the existing list goes unseen.
    /// </summary>
    public List<MenuItemMetaData> AddMenuOptions 
    { 
        get => _addMenuOptions;
        set
        {
            if (Equals(_addMenuOptions, value))
                return;
            _addMenuOptions = value;
            OnPropertyChanged(nameof(AddMenuOptions));
        }
    }

    /// <summary>
    /// Unlike most setters here, this one delegates to SetProperty after its own equality check.
    /// LoadDotsMenuOptions calls Add on whatever instance this holds, so it must be non-null before
    /// that call.
    /// </summary>
    public ObservableCollection<MenuItemMetaData> DotsMenuOptions
    {
        get => _dotsMenuOptions;
        set
        {
            if (Equals(_dotsMenuOptions, value))
                return;
            SetProperty(ref _dotsMenuOptions, value);
        }
    }

    /// <summary>
    /// Besides its own notification, a change re-announces each property listed below. Most of them
    /// are computed on read from the tab or its selection and have no setter. A new property that
    /// reads CurrentTab must be added to this list, or the view keeps its old value after a tab
    /// switch.
    /// </summary>
    public ProjectsTabViewModel CurrentTab
    {
        get => _currentTab;
        set
        {
            if (Equals(_currentTab, value))
                return;
            SetProperty(ref _currentTab, value);
            OnPropertyChanged(nameof(TabSetting));
            OnPropertyChanged(nameof(OpenEditLabelsPopupCommand));
            OnPropertyChanged(nameof(OpenFilterLabelsPopupCommand));
            OnPropertyChanged(nameof(CurrentTabFilter));
            OnPropertyChanged(nameof(LabelClickCommandFromSmartTagPanelCommand));
            OnPropertyChanged(nameof(IsLoggedInUserAdminInAnySelectedProjects));
            OnPropertyChanged(nameof(IsSelectedItemWorkssharedEnabled));
            OnPropertyChanged(nameof(IsArchiveSelectedItemsEnabled));
            OnPropertyChanged(nameof(IsUnRegisterSelectedItemsEnabled));
            OnPropertyChanged(nameof(IsLoggedInUserNotAdminInAnySelectedProjects));
            OnPropertyChanged(nameof(IsUnArchiveSelectedItemsEnabled));
            OnPropertyChanged(nameof(IsLoggedInUserAdminInProject));
        }
    }

    /// <summary>
    /// Null when no tab is selected; SubscribeAndUnsubscribeFilterPropertyChanged treats that as
    /// nothing to subscribe to.
    /// </summary>
    public FilterViewModel CurrentTabFilter => CurrentTab?.Filter;

    /// <summary>
    /// The settings of the current tab; null when no tab is selected.
    /// </summary>
    public CustomTabSettings TabSetting => CurrentTab?.CustomSetting;

    /// <summary>
    /// Falls back to NoneString when there is no open group and also when its name is blank. For
    /// example, a group named "  " shows NoneString rather than spaces.
    /// </summary>
    public string CurrentOpenProjectGroupName =>
        (CurrentOpenGroupInfo == null || string.IsNullOrWhiteSpace(CurrentOpenGroupInfo.Name))
            ? NoneString
            : CurrentOpenGroupInfo.Name;

    /// <summary>
    /// Reads CurrentOpenProject rather than CurrentOpenProjectInfo like its neighbours, and yields
    /// an empty string, not NoneString, when that is missing.
    /// </summary>
    public string CurrentOpenProjectAdminNames => CurrentOpenProject?.ProjectAdminNames ?? string.Empty;

    public string CurrentOpenProjectConfigName
    {
        get
        {
            // The config name gets a trailing asterisk when the project settings also carry a
            // ProjectSettingsDetail. For example, config "Standard" with a detail shows
            // "Standard*", and without one shows "Standard". A missing config or a null name shows
            // NoneString.
            if (CurrentOpenProjectInfo?.ProjectConfig?.Name != null)
                return CurrentOpenProjectInfo.ProjectConfig.Name +
                       (CurrentOpenProjectInfo?.ProjectSettings?.ProjectSettingsDetail == null
                           ? string.Empty
                           : "*");
            
            return NoneString;
        }
    }
    
    /// <summary>
    /// NoneString only when the project info, the mapping set or its name is null. Unlike the group
    /// name, a blank mapset name is shown as it is.
    /// </summary>
    public string CurrentOpenProjectMapsetName => CurrentOpenProjectInfo?.MappingSet?.Name ?? NoneString;

    /// <summary>
    /// Just to Index current item being edited to zero
    /// </summary>
    [Obsolete]
    public ProjectInfo CurrentProjectInfoItemBeingEdited 
    { 
        get => _currentProjectInfoItemBeingEdited;
        set
        {
            if (Equals(_currentProjectInfoItemBeingEdited, value))
                return;
            _currentProjectInfoItemBeingEdited = value;
            OnPropertyChanged(nameof(CurrentProjectInfoItemBeingEdited));
        }
    }
    
    /// <summary>
    /// Just to Index current item being edited to zero
    /// </summary>
    [Obsolete]
    public ProjectInfo CurrentProjectTemplateInfoItemBeingEdited 
    { 
        get => _currentProjectTemplateInfoItemBeingEdited;
        set
        {
            if (Equals(_currentProjectTemplateInfoItemBeingEdited, value))
                return;
            _currentProjectTemplateInfoItemBeingEdited = value;
            OnPropertyChanged(nameof(CurrentProjectTemplateInfoItemBeingEdited));
        }
    }

    /// <summary>
    /// Column that the Projects DataGrid will sort by.
    /// </summary>
    public string ProjectsSortColumn 
    { 
        get => _projectsSortColumn;
        set
        {
            // string.Equals on two strings compares ordinally and case-sensitively, so changing
            // only the letter case of the column name still notifies.
            if (string.Equals(_projectsSortColumn, value))
                return;
            _projectsSortColumn = value;
            OnPropertyChanged(nameof(ProjectsSortColumn));
        }
    }

    /// <summary>
    /// How the <see cref="ProjectsSortColumn"/> will be sorted - ascending/descending.
    /// </summary>
    public bool? ProjectsIsAscendingSortOrder 
    { 
        get => _projectsIsAscendingSortOrder;
        set
        {
            // The value has three states, and null is distinct from true and false. Equals on the
            // boxed values treats null and null as equal, so assigning null twice notifies only
            // once.
            if (Equals(_projectsIsAscendingSortOrder, value))
                return;
            _projectsIsAscendingSortOrder = value;
            OnPropertyChanged(nameof(ProjectsIsAscendingSortOrder));
        }
    }


    /// <summary>
    /// Changing the privilege also re-announces IsLoggedInUserNotAdminInAnySelectedProjects so
    /// bindings on it refresh. The make-me-admin menu entry reads this flag each time its
    /// visibility lambda runs.
    /// </summary>
    public bool HasPrivilege_AllowAddAsProjectAdmin 
    { 
        get => _hasPrivilege_AllowAddAsProjectAdmin;
        set
        {
            if (_hasPrivilege_AllowAddAsProjectAdmin == value)
                return;
            _hasPrivilege_AllowAddAsProjectAdmin = value;
            OnPropertyChanged(nameof(IsLoggedInUserNotAdminInAnySelectedProjects));
            OnPropertyChanged(nameof(HasPrivilege_AllowAddAsProjectAdmin));
        }
    }
    #endregion

    #region Commands

    /// <summary>
    /// Get-only command properties can only be assigned in a constructor or initializer. They raise
    /// no notifications, unlike the label and group commands further down.
    /// </summary>
    public AsyncCommand<object> RegisterNewProjectCommand { get; }
    
    public AsyncCommand<object> UnregisterOpenProjectCommand { get; }
    
    // Command to open current project group
    public ActionRelayCommand CurrentOpenProjectGroupCommand { get; }

    // Administrator Commands
    public ActionRelayCommand OpenCurrentProjectAdminCommand { get; }
    public ActionRelayParameterCommand OpenProjectAdminsCommand { get; }

    /// <summary>
    /// Both flags treat a missing license info as false instead of throwing, so callers can use
    /// them before licensing is loaded.
    /// </summary>
    private bool IsCompanyAdmin => SoapApplication.LicenseInfo?.IsAdminLogged ?? false;
    private bool IsCurrentUserProjectAdmin => SoapApplication.LicenseInfo?.IsProjectAdminLogged ?? false;
    
    // Settings Commands
    public ActionRelayCommand OpenCurrentProjectSettingsCommand { get; }
    public ActionRelayParameterCommand OpenProjectSettingsCommand { get; }

    // Mapset Commands
    public ActionRelayCommand SelectCurrentOpenProjectMapsetCommand { get; }

    /// <summary>
    /// True only when an administrator's Email matches the user's email exactly. The match is
    /// ordinal and case-sensitive, so "A@x" and "a@x" differ. A null project info, settings or
    /// administrator list gives false.
    /// </summary>
    public bool IsLoggedInUserAdminInCurrentProjects => 
        CurrentOpenProjectInfo?.ProjectSettings?.Administrators?
            .Any(x => string.Equals(x.Email, SoapApplication.LicenseInfo.UserEmail)) ?? false;
    
    public bool IsLoggedInUserAdminInAnySelectedProjects
    {
        get
        {
            var selectedProjectsInfo = GetSelectedProjectsInfo_ProjectAndTemplate();
            // && binds tighter than ||, so this reads (any selected and company admin) or (any
            // selected project lists the user's email). A company admin with two selected projects
            // that name other admins gets true. A non-admin with one selected project listing
            // their email also gets true. With nothing selected, everyone gets false.
            return selectedProjectsInfo?.Any() == true && IsCompanyAdmin || 
                   (selectedProjectsInfo?.Any(x => x.ProjectAdminEmails?.Contains(SoapApplication.LicenseInfo.UserEmail) ?? false) ?? false);
        }
    }

    public ActionRelayCommand MakeMeAdminForCurrentProjectCommand { get; }
    public ActionRelayParameterCommand MakeMeAdminActionCommand { get; }
    
    // Sync Monitor
    public ActionRelayParameterCommand OpenSyncMonitorCommand { get; }
    
    public ActionRelayParameterCommand ArchiveProjectItemsCommand { get; }
    public ActionRelayParameterCommand UnarchiveProjectItemsCommand { get; }
    public ActionRelayParameterCommand ChangeMultipleProjectMapsetCommand { get; }
    public ActionRelayParameterCommand ChangeProjectMapsetCommand { get; }
    public AsyncParameterCommand<object> UnregisterProjectCommand { get; }
    public ActionRelayParameterCommand OpenProjectCentralCommand { get; }
    public ActionRelayParameterCommand SendMessageCommand { get; }


    #region Label Command
    
    /// <summary>
    /// Unlike the get-only commands, the label commands have notifying setters, so they can be
    /// replaced after construction and bound controls pick up the new instance.
    /// </summary>
    public ActionRelayCommand OpenLabelManagerCommand
    {
        get => _openLabelManagerCommand;
        set
        {
            if (Equals(_openLabelManagerCommand, value))
                return;
            _openLabelManagerCommand = value;
            OnPropertyChanged(nameof(OpenLabelManagerCommand));
        }
    }
    
    public ActionRelayCommand AddLabelCommand
    {
        get => _addLabelCommand;
        set
        {
            if (Equals(_addLabelCommand, value))
                return;
            _addLabelCommand = value;
            OnPropertyChanged(nameof(AddLabelCommand));
        }
    }
    
    #endregion

    #region Group Project Command

    /// <summary>
    /// LoadDotsMenuOptions copies the command reference held at that moment into its entries.
    /// Replacing ExpandAllCommand or CollapseAllCommand later does not change entries that were
    /// already built.
    /// </summary>
    public ActionRelayParameterCommand ExpandAllCommand
    {
        get => _expandAllCommand;
        set
        {
            if (Equals(_expandAllCommand, value))
                return;
            _expandAllCommand = value;
            OnPropertyChanged(nameof(ExpandAllCommand));
        }
    }
    
    public ActionRelayParameterCommand CollapseAllCommand
    {
        get => _collapseAllCommand;
        set
        {
            if (Equals(_collapseAllCommand, value))
                return;
            _collapseAllCommand = value;
            OnPropertyChanged(nameof(CollapseAllCommand));
        }
    }

    #endregion

    #endregion

    #region State Properties

    /// <summary>
    /// Appends entries without clearing the list, so each call adds a full extra set. Visibility is
    /// a lambda that reads CurrentTab when it runs, so each entry reflects the tab and owner item
    /// of that moment, not those at load time. The ExtraParameter tags "Group", "Project" and
    /// "Both" travel with each entry. The actual owner-type checks live inside each lambda.
    /// </summary>
    public void LoadDotsMenuOptions()
    {
        // Expand all and Collapse all share the GroupName "ExpandAndCollapseAll" and the same
        // IsGroup test, so they are shown or hidden together.
        var expandAllMenu = new MenuItemMetaData
        {
            Caption = Resources.Common_ExpandAll,
            Command = ExpandAllCommand,
            DisabledToolTip = Resources.Common_Currently_Applied,
            ExtraParameter = "Group",
            GroupName = "ExpandAndCollapseAll",
            ToolTip = Resources.ProjectGroup_Expand_All_Groups_In_This_Tab,
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                // A null tab or null owner item yields false through ??, which keeps the entry
                // collapsed.
                if (CurrentTab?.ContextMenuOwnerItemDataContext?.IsGroup ?? false)
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(expandAllMenu);

        
        var collapseAllMenu = new MenuItemMetaData
        {
            Caption = Resources.Common_CollapseAll,
            Command = CollapseAllCommand,
            DisabledToolTip = Resources.Common_Currently_Applied,
            ExtraParameter = "Group",
            GroupName = "ExpandAndCollapseAll",
            ToolTip = Resources.ProjectGroup_Collapse_All_Groups_In_This_Tab,
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                if (CurrentTab?.ContextMenuOwnerItemDataContext?.IsGroup ?? false)
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(collapseAllMenu);

        // Separator that closes the expand and collapse pair. It uses the same IsGroup test, so it
        // never shows alone on a project row.
        DotsMenuOptions.Add(new MenuItemMetaData
        {
            ExtraParameter = "Group",
            IsSeparator = true,
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                if (CurrentTab?.ContextMenuOwnerItemDataContext?.IsGroup ?? false)
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            } 
        });
        
        // Rename and delete have no test in their lambdas beyond the owner item being a group.
        var renameGroup = new MenuItemMetaData
        {
            Caption = Resources.ProjectGroup_RenameGroup_Title,
            Command = RenameGroupCommandAsync,
            ExtraParameter = "Group",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                if (CurrentTab?.ContextMenuOwnerItemDataContext?.IsGroup ?? false)
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(renameGroup);
        
        var deleteGroup = new MenuItemMetaData
        {
            Caption = Resources.ProjectGroup_DeleteGroup,
            Command = DeleteProjectGroupCommand,
            ExtraParameter = "Group",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                if (CurrentTab?.ContextMenuOwnerItemDataContext?.IsGroup ?? false)
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(deleteGroup);

        
        // Shown whenever CanSendMessage returns true. It has no test of the owner item's type, so
        // it can appear on group rows and project rows alike.
        var sendMessageMenu = new MenuItemMetaData
        {
            Caption = Resources.Common_Send_Message,
            Command = SendMessageCommand,
            ExtraParameter = "Both",
            VisibilityEvaluator = () => CanSendMessage()
                ? Visibility.Visible
                : Visibility.Collapsed
        };
        DotsMenuOptions.Add(sendMessageMenu);


        
        var projectCentralMenu = new MenuItemMetaData
        {
            Caption = Resources.Common_Project_Central,
            Command = OpenProjectCentralCommand,
            ExtraParameter = "Project",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                // && short-circuits, so CanOpenProjectCentral is not called for group rows or when
                // no tab is selected.
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false) &&
                    CanOpenProjectCentral())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(projectCentralMenu);

        
        
        var syncMonitorMenu = new MenuItemMetaData
        {
            Caption = Resources.ProjectCentral_SyncMonitor,
            Command = OpenSyncMonitorCommand,
            ExtraParameter = "Project",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                // Same shape as Project Central, but gated by
                // CanExecuteThreeDotCommandForSelectedProject instead.
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false) &&
                    CanExecuteThreeDotCommandForSelectedProject())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(syncMonitorMenu);

        DotsMenuOptions.Add(new MenuItemMetaData
        {
            ExtraParameter = "Project",
            IsSeparator = true,
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false))
                {
                    // Shown only when at least one of send message, Project Central or sync
                    // monitor is visible, so no separator appears above an empty block. It reads
                    // their Visibility properties rather than repeating their tests. It is
                    // appended after them in DotsMenuOptions.
                    if (sendMessageMenu.Visibility == Visibility.Visible ||
                        projectCentralMenu.Visibility == Visibility.Visible ||
                        syncMonitorMenu.Visibility == Visibility.Visible)
                        visibility = Visibility.Visible;
                }
                return visibility;
            }
        });

        // RequiredMenuItemMetaDataInCommandParameter is set on this entry only, among all entries
        // built here.
        var assignTagToProjectMenu = new MenuItemMetaData
        {
            Caption = Resources.ProjectDialog_DropDownEditLabelMenuCaption,
            Command = AssignLabelToProjectCommand,
            ExtraParameter = "Project",
            RequiredMenuItemMetaDataInCommandParameter = true,
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false) &&
                    CanOpenPopupForAssignTagToProject())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(assignTagToProjectMenu);

        
        
        
        
        // Add to Group is offered only on project tabs. It does not check the owner item's type,
        // unlike most project entries.
        var addToGroupMenu = new MenuItemMetaData
        {
            Caption = Resources.ProjectGroup_Add_To_Group,
            Command = AddNewProjectsToProjectGroupCommand,
            ExtraParameter = "Project",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                // After checking CurrentTab for null, CustomSetting is dereferenced without a
                // check, so every tab reaching this lambda must carry a CustomSetting.
                if (CurrentTab is not null && CurrentTab.CustomSetting.CustomTabType == CustomTabType.Project &&
                    this.CanAddProjectToGroup())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(addToGroupMenu);

        
        var removeFromGroupMenu = new MenuItemMetaData
        {
            Caption = Resources.ProjectGroup_Remove_From_Group,
            Command = RemoveProjectsFromProjectGroupCommand,
            ExtraParameter = "Project",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                if (CurrentTab is not null && CurrentTab.CustomSetting.CustomTabType == CustomTabType.Project)
                {
                    // A null SelectedChildProjects counts as empty and hides the entry.
                    var isSelectedProjectsNotEmpty = CurrentTab.SelectedChildProjects?.Any() ?? false;
                    var allProjectGroupSelected = CurrentTab.IsGroupSelected;
                    var hasAnyProjectInsideOpenGroup =
                        CurrentTab.SelectedChildProjects?.Any(x => x.HasProjectInOpenGroup) ?? false;

                    // All three conditions must hold. For example, two selected child projects
                    // where one has HasProjectInOpenGroup set hide the entry, and so does a
                    // selected whole group.
                    if (isSelectedProjectsNotEmpty && !allProjectGroupSelected && !hasAnyProjectInsideOpenGroup)
                    {
                        visibility = Visibility.Visible;
                    }
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(removeFromGroupMenu);

        DotsMenuOptions.Add(new MenuItemMetaData
        {
            ExtraParameter = "Project",
            IsSeparator = true,
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false))
                {
                    // Mirrors the earlier separator: it is visible only for project rows where at
                    // least one of assign label, add to group or remove from group is visible.
                    if (assignTagToProjectMenu.Visibility == Visibility.Visible ||
                        addToGroupMenu.Visibility == Visibility.Visible ||
                        removeFromGroupMenu.Visibility == Visibility.Visible)
                        visibility = Visibility.Visible;
                }
                return visibility;
            }
        });
        
        
        var makeMeProjectAdmin = new MenuItemMetaData
        {
            Caption = Resources.ProjectsView_MakeMeAdmin_Button,
            Command = MakeMeAdminActionCommand,
            ExtraParameter = "Project",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                // All three tests must pass: a project owner item, the add-as-admin privilege, and
                // the per-project check. Reading HasPrivilege_AllowAddAsProjectAdmin here picks up
                // its latest value on every evaluation.
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false) &&
                    HasPrivilege_AllowAddAsProjectAdmin
                    && CanExecuteThreeDotCommandForSelectedProject())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(makeMeProjectAdmin);

        var archiveProjectItem = new MenuItemMetaData
        {
            Caption = Resources.ProjectsView_Archive,
            Command = ArchiveProjectItemsCommand,
            ExtraParameter = "Both",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                // Tagged "Both", yet the lambda still requires an individual or child project as
                // the owner item, so group rows never show Archive.
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false) && CanArchiveProjectItems())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(archiveProjectItem);
        
        var unarchiveProjectItem = new MenuItemMetaData
        {
            Caption = Resources.ProjectsView_Unarchive,
            Command = UnarchiveProjectItemsCommand,
            ExtraParameter = "Project",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;

                // Same owner-item test as Archive, but gated by CanUnarchiveProjectItems instead.
                if ((CurrentTab?.ContextMenuOwnerItemDataContext?.IsIndividualOrChildProject ?? false) && CanUnarchiveProjectItems())
                {
                    visibility = Visibility.Visible;
                }
                return visibility;
            }
        };
        DotsMenuOptions.Add(unarchiveProjectItem);
        
        var unregisterProject = new MenuItemMetaData
        {
            Caption = Resources.ProjectsView_Unregister,
            Command = UnregisterProjectCommand,
            ExtraParameter = "Both",
            VisibilityEvaluator = () =>
            {
                var visibility = Visibility.Collapsed;
                // Unlike the other project entries, this one ignores the owner item's type. Any
                // selected tab where CanUnregisterProject returns true shows it.
                if (CurrentTab is not null && CanUnregisterProject())
                    visibility = Visibility.Visible;
                return visibility;
            }
        };
        DotsMenuOptions.Add(unregisterProject);
    }

    #endregion

    #region Filter

    private void ProjectsViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only HeaderSearchText and CurrentTab are handled; notifications for any other property
        // name fall through untouched.
        switch (e.PropertyName)
        {
            case nameof(HeaderSearchText):
                // With no selected tab, the null-conditional call skips the search without error.
                CurrentTab?.EnsureHeaderSearch(true);
                break;
            case nameof(CurrentTab):
                // Begin change on current tab when it is not null instead of a default tab
                // This may be null when changing tabs too quickly, so just return instead of erroring out
                // And check for if the tabs are currently being loaded
                if (CurrentTab == null || IsTabsLoading) return;
                
                // Unsubscribe the last subscribed Filter instance to prevent a crash when switching tabs too quickly
                SubscribeAndUnsubscribeFilterPropertyChanged(false);

                // We need to Load in case the tab was not loaded on creation to save loading time for all tabs while not viewing
                CurrentTab.Load();
                
                // Re-initialize the expand and collapse command menu instance
                InitExpandOrCollapseAllMenuOptions();
                
                // Subscribe the new Filter instance to prevent a crash when tab changed before subscribing the event
                SubscribeAndUnsubscribeFilterPropertyChanged();
                break;
        }
    }

    /// <summary>
    /// Ensure project is under current user when 'ShowArchivedProjects' flag changed, since archived project will be displayed to Project Owner only
    /// </summary>
    private void Filter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Every other filter property change is ignored here.
        if(e.PropertyName == nameof(FilterViewModel.ShowArchivedProjects))
            EnsureProjectActiveUser();
    }

    /// <summary>
    /// unsubscribe before the tabs filter instance changed, and subscribe again after the tabs filter instance changed
    /// </summary>
    /// <param name="subscribe"></param>
    private void SubscribeAndUnsubscribeFilterPropertyChanged(bool subscribe = true)
    {
        // Unsubscribing uses the stored filter, not CurrentTabFilter. When CurrentTab changes,
        // CurrentTabFilter already returns the new tab's filter, so removing the handler from it
        // would leave the old filter still attached.
        if (!subscribe)
        {
            // The null check makes a repeated unsubscribe a no-op.
            if (_currentSubscribedFilter != null)
            {
                _currentSubscribedFilter.PropertyChanged -= Filter_PropertyChanged;
                _currentSubscribedFilter = null;
            }
        
            return;
        }
        
        // With no tab filter, nothing is stored, so the next unsubscribe does nothing.
        if (CurrentTabFilter == null) return;
        // The instance is stored so the unsubscribe path later detaches exactly this filter.
        // Subscribe and unsubscribe calls must alternate. Two subscribes in a row would attach the
        // handler twice and keep only the second reference.
        _currentSubscribedFilter = CurrentTabFilter;
        _currentSubscribedFilter.PropertyChanged += Filter_PropertyChanged;
    }

    #endregion
}
