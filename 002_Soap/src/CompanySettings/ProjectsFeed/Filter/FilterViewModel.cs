/*
 * Backs a filter drawer for one projects tab. Each control property is stored in a lazily created
 * FilterProperties holder. When a value affects which projects are shown, it is also written into
 * the tab's CustomSetting.Filter as CustomFilter, range or tag entries, and the tab then reloads
 * its items. Construction builds the option lists from the parent view model, creates the action
 * helpers, and replays the saved filter into the controls under notification suppression. Changes
 * reach a reload by three routes: FilterProperties change events, IsActive toggles on option
 * items, and the text setters directly. Shared suppress and discard flags mute these routes during
 * bulk work, and dirty state from FilterStateManager drives IsFilterChanged, EnableSaveAction and
 * the save tooltip.
 */
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed.Filter.Actions;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Labels;
using Soap.License;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using Soap.Tools;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// ViewModel for the filter drawer in ProjectsView.xaml.
    /// Manages both ongoing filter changes (unsaved) and persisted filter settings.
    /// </summary>
    public class FilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Snapshot of the parent's group list, taken each time the group option list is rebuilt in
        /// PopulateCollectionWithPropertyChange.
        /// </summary>
        private List<ProjectFeedInfo> _feedGroups;
        /// <summary>
        /// Master option lists for the four multiselect filters. Each one is rebuilt as a new
        /// object, wrapped in a filtered default view, and used by GetMultiselectFilterType to tell
        /// which filter a toggled item belongs to.
        /// </summary>
        private FilterDescriptionViewModelCollection _masterFilterGroups;
        private FilterDescriptionViewModelCollection _masterFilterProjectConfigs;
        private FilterDescriptionViewModelCollection _masterFilterMappingConfigs;
        private FilterDescriptionViewModelCollection _masterFilterAdministrators;
        /// <summary>
        /// Maps "MemberPath|Value" to an option. It is built only by RefreshAllFilterCollections,
        /// so LoadSavedLocationType falls back to a linear search when it is null or has no
        /// matching key.
        /// </summary>
        private Dictionary<string, FilterDescriptionViewModel> _locationTypesLookup;
        private Dictionary<string, FilterDescriptionViewModel> _masterFilterGroupsLookup;
        /// <summary>
        /// True for the whole of DiscardFilter. While it is set, the property and item handlers and
        /// the debounce methods return at once, and the LoadSaved* methods clear the current
        /// selection before ticking saved items.
        /// </summary>
        private bool _isDisposingOrDiscarding = false;
        /// <summary>
        /// Set by SuppressPropertyChangeNotifications around bulk updates. While it is true,
        /// handlers skip reloads and the selection setters skip refreshing their views.
        /// </summary>
        private bool _suppressPropertyChangeNotifications = false;
        /// <summary>
        /// Serializes DebounceFilterChange so that the dirty-state update and the reload request
        /// run as one pair.
        /// </summary>
        private readonly object _filterLock = new();

        // Optimized debouncing fields
        private readonly HashSet<string> _pendingPropertyChanges = new();

        /// <summary>
        /// The helpers receive this view model and hold the commands and the date logic. They are
        /// created in InitializeActions, so they are null before it runs. Most uses are guarded
        /// with ?., but SelectAllCommand and SelectNoneCommand dereference _filterManagementActions
        /// directly.
        /// </summary>
        private FilterManagementActions _filterManagementActions;
        private DateFilterActions _dateFilterActions;
        private FilterOperationsActions _filterOperationsActions;
        private LabelFilterActions _labelFilterActions;
        private GroupFilterAction _groupFilterAction;
        private AdministratorFilterAction _administratorFilterAction;
        private ProjectConfigFilterAction _projectConfigFilterAction;

        #region FilterViewModel Properties
        private FilterProperties _filterProperties;
        /// <summary>
        /// Gets cached filter properties.
        /// </summary>
        public FilterProperties FilterProperties
        {
            get
            {
                // The holder is created and subscribed once, on first access. From then on, the
                // pass-through properties below store their state here, and
                // Properties_PropertyChanged sees every change that it reports.
                if (_filterProperties == null)
                {
                    _filterProperties = new FilterProperties();
                    _filterProperties.PropertyChanged += Properties_PropertyChanged;
                }

                return _filterProperties;
            }
        }

        /// <summary>
        /// Toggled by SetToolTipVisibility and EnsureSaveToolTip; it starts visible.
        /// </summary>
        private bool _showSaveToolTip = true;
        public bool ShowSaveToolTip
        {
            get => _showSaveToolTip;
            set
            {
                if (_showSaveToolTip == value) return;
                SetProperty(ref _showSaveToolTip, value);
            }
        }

        /// <summary>
        /// Copy of CustomSetting.IsDirty, refreshed by EnsureFilterState and DiscardFilter so that
        /// bindings can follow the dirty state.
        /// </summary>
        private bool _isFilterChanged;
        public bool IsFilterChanged
        {
            get => _isFilterChanged;
            set
            {
                if (_isFilterChanged == value) return;
                SetProperty(ref _isFilterChanged, value);
            }
        }

        public ProjectsViewModel Parent { get; }
        public ProjectsTabViewModel Tab { get; }
        /// <summary>
        /// The tab's working settings. Every saved filter value in this class is read from and
        /// written to this object, so most methods expect it to be non-null.
        /// </summary>
        public CustomTabSettings CustomSetting => Tab?.CustomSetting;
        public CustomTabSettings OriginalSetting => Tab?.OriginalSetting;
        public bool EnableSaveAction
        {
            get
            {
                // Saving requires a dirty, user-made tab (neither default nor prebuilt) and a
                // company admin who is not also a project admin. Missing license info counts as
                // neither role. The value has no backing field, so EnsureFilterState re-raises it
                // by name.
                var licenseInfo = CustomTabSettingAdapter.LicenseInfo;
                var isCompanyAdmin = licenseInfo?.IsAdminLogged ?? false;
                var isProjectAdmin = licenseInfo?.IsProjectAdminLogged ?? false;
                return CustomSetting != null && !CustomSetting.IsDefault && !CustomSetting.IsPrebuild && CustomSetting.IsDirty && (isCompanyAdmin && !isProjectAdmin);
            }
        }

        public ObservableCollection<SelectableItem<Label>> FilterLabels
        {
            // Pass-through properties like this one store their value only in FilterProperties.
            // The equality guard skips redundant writes, and Properties_PropertyChanged re-raises
            // whatever change FilterProperties reports.
            get => FilterProperties.FilterLabels;
            set
            {
                if (Equals(FilterLabels, value)) return;
                FilterProperties.FilterLabels = value;
            }
        }

        public bool SuppressRegisterDateQuickRangeChanges
        {
            // Raised while the date helpers flip several register-date quick-range flags at once.
            // The quick-range setters and Properties_PropertyChanged return early while it is
            // true, so one click does not cascade into clears and reloads.
            get => FilterProperties.SuppressRegisterDateQuickRangeChanges;
            set
            {
                if (SuppressRegisterDateQuickRangeChanges == value) return;
                FilterProperties.SuppressRegisterDateQuickRangeChanges = value;
            }
        }

        public bool SuppressLastSavedDateQuickRangeChanges
        {
            // Last-saved-date counterpart of SuppressRegisterDateQuickRangeChanges, raised around
            // the date helper calls for that section.
            get => FilterProperties.SuppressLastSavedDateQuickRangeChanges;
            set
            {
                if (SuppressLastSavedDateQuickRangeChanges == value) return;
                FilterProperties.SuppressLastSavedDateQuickRangeChanges = value;
            }
        }

        public DispatcherOperation SettingAllLabelsTask
        {
            // Dispatcher operation started by RefreshLabelsFilterOptions. LoadSavedLabels chains
            // on its Task, so saved labels are matched only after AllLabels has been filled.
            get => FilterProperties.SettingAllLabelsTask;
            set
            {
                if (Equals(SettingAllLabelsTask, value)) return;
                FilterProperties.SettingAllLabelsTask = value;
            }
        }

        public bool LabelMatchAll
        {
            get => FilterProperties.LabelMatchAll;
            set
            {
                if (LabelMatchAll == value) return;
                FilterProperties.LabelMatchAll = value;
            }
        }

        public bool IsLabelFilterSelectionTrayVisible
        {
            get => FilterProperties.IsLabelFilterSelectionTrayVisible;
            set
            {
                if (IsLabelFilterSelectionTrayVisible == value) return;
                FilterProperties.IsLabelFilterSelectionTrayVisible = value;
            }
        }

        public bool IsLabelMatchConditionVisible
        {
            get => FilterProperties.IsLabelMatchConditionVisible;
            set
            {
                if (IsLabelMatchConditionVisible == value) return;
                FilterProperties.IsLabelMatchConditionVisible = value;
            }
        }

        public string LabelMatchText
        {
            get => FilterProperties.LabelMatchText;
            set
            {
                if (string.Equals(LabelMatchText, value)) return;
                FilterProperties.LabelMatchText = value;
            }
        }

        public ICollectionView GroupCollection
        {
            // View over the master group list whose predicate is GroupFilter. Calling Refresh
            // re-evaluates which options are visible after the search text or the selection
            // changes.
            get => FilterProperties.GroupCollection;
            private set
            {
                if (Equals(GroupCollection, value)) return;
                FilterProperties.GroupCollection = value;
            }
        }

        public ICollectionView AdministratorCollection
        {
            get => FilterProperties.AdministratorCollection;
            private set
            {
                if (Equals(AdministratorCollection, value)) return;
                FilterProperties.AdministratorCollection = value;
            }
        }

        public ICollectionView ProjectConfigCollection
        {
            get => FilterProperties.ProjectConfigCollection;
            private set
            {
                if (Equals(ProjectConfigCollection, value)) return;
                FilterProperties.ProjectConfigCollection = value;
            }
        }

        public ICollectionView MappingConfigCollection
        {
            get => FilterProperties.MappingConfigCollection;
            private set
            {
                if (Equals(MappingConfigCollection, value)) return;
                FilterProperties.MappingConfigCollection = value;
            }
        }

        /// <summary>
        /// Gets location types collection.
        /// </summary>
        public FilterDescriptionViewModelCollection LocationTypes
        {
            get => FilterProperties.LocationTypes;
            set
            {
                if (Equals(LocationTypes, value)) return;
                FilterProperties.LocationTypes = value;
            }
        }

        /// <summary>
        /// Gets worksharing collection.
        /// </summary>
        public FilterDescriptionViewModelCollection WorksharedCollection
        {
            get => FilterProperties.WorksharedCollection;
            set
            {
                if (Equals(WorksharedCollection, value)) return;
                FilterProperties.WorksharedCollection = value;
            }
        }

        /// <summary>
        /// Gets file size collection.
        /// </summary>
        public FilterDescriptionViewModelCollection SizeCollection
        {
            get => FilterProperties.SizeCollection;
            set
            {
                if (Equals(SizeCollection, value)) return;
                FilterProperties.SizeCollection = value;
            }
        }

        /// <summary>
        /// Gets file size trend collection.
        /// </summary>
        public FilterDescriptionViewModelCollection FileSizeTrendCollection
        {
            get => FilterProperties.FileSizeTrendCollection;
            set
            {
                if (Equals(FileSizeTrendCollection, value)) return;
                FilterProperties.FileSizeTrendCollection = value;
            }
        }

        public FilterDescriptionViewModelCollection RevitVersionCollection
        {
            get => FilterProperties.RevitVersionCollection;
            set
            {
                if (Equals(RevitVersionCollection, value)) return;
                FilterProperties.RevitVersionCollection = value;
            }
        }

        public ObservableCollection<LabelCategory> AllLabelCategories
        {
            get => FilterProperties.AllLabelCategories;
            set
            {
                if (Equals(AllLabelCategories, value)) return;
                FilterProperties.AllLabelCategories = value;
            }
        }

        public ObservableCollection<Label> AllLabels
        {
            get => FilterProperties.AllLabels;
            set
            {
                if (Equals(AllLabels, value)) return;
                FilterProperties.AllLabels = value;
            }
        }

        private string TagsVersionGuid
        {
            // Label version recorded from LabelManagerHelper when the label options were last
            // loaded.
            get => FilterProperties.TagsVersionGuid;
            set
            {
                if (string.Equals(TagsVersionGuid, value)) return;
                FilterProperties.TagsVersionGuid = value;
            }
        }

        private string _labelsSearchText;
        public string LabelsSearchText
        {
            // Stored locally rather than in FilterProperties, so it raises its own notification
            // through RefreshProperty and never triggers a reload.
            get => _labelsSearchText;
            set
            {
                if (_labelsSearchText == value) return;
                _labelsSearchText = value;
                RefreshProperty();
            }
        }

        public string MainSearchText
        {
            // The saved tab search text wins. The drawer copy is returned only when the saved text
            // is null.
            get => CustomSetting?.SearchText ?? FilterProperties.MainSearchText;
            set
            {
                if (string.Equals(MainSearchText, value)) return;
                var updatedSearchText = value;

                // An empty string is turned into null, so a cleared search box compares equal to a
                // search that was never set.
                if (string.Equals(updatedSearchText, string.Empty))
                    updatedSearchText = null;

                // The saved search is changed and a reload started only for null, or for text with
                // non-blank content that differs from the saved value. For example, "  " fails
                // this check, so the saved search and the item list stay as they were while the
                // drawer copy still takes "  ". When the value does change, CustomSetting must
                // exist.
                if ((updatedSearchText == null || updatedSearchText == string.Empty || !string.IsNullOrWhiteSpace(updatedSearchText?.Trim())) && CustomSetting?.SearchText != updatedSearchText)
                {
                    CustomSetting.SearchText = updatedSearchText;
                    DebounceFilterChange();
                    SetToolTipVisibility();
                }

                // The drawer copy is updated and re-raised even when the saved filter was left
                // alone.
                FilterProperties.MainSearchText = updatedSearchText;
                RefreshProperty();
            }
        }

        public string ProjectOrGroupName
        {
            get => FilterProperties.ProjectOrGroupName;
            set
            {
                // The display value is stored first. If the saved "ProjectName" entry already
                // holds the value, as it does when LoadSavedFilters replays saved values, nothing
                // is rewritten and no reload starts.
                if (FilterProperties.ProjectOrGroupName == value) return;
                FilterProperties.ProjectOrGroupName = value;

                if (GetStringFilter("ProjectName") == value) return;
                // Replaces the saved entry (blank text only removes it, see SetStringFilter), asks
                // the tab to reload, and hides the save tooltip on custom tabs.
                SetStringFilter("ProjectName", ProjectOrGroupName);
                DebounceFilterChange();
                SetToolTipVisibility();
            }
        }

        public string ProjectLocation
        {
            get => FilterProperties.ProjectLocation;
            set
            {
                // Same steps as ProjectOrGroupName, against the saved "Location" entry.
                if (FilterProperties.ProjectLocation == value) return;
                FilterProperties.ProjectLocation = value;

                if (GetStringFilter("Location") == value) return;
                SetStringFilter("Location", ProjectLocation);
                DebounceFilterChange();
                SetToolTipVisibility();
            }
        }

        public string RegisteredBy
        {
            get => FilterProperties.RegisteredBy;
            set
            {
                // Same steps as ProjectOrGroupName, against the saved "RegisteredBy" entry.
                if (FilterProperties.RegisteredBy == value) return;
                FilterProperties.RegisteredBy = value;

                if (GetStringFilter("RegisteredBy") == value) return;
                SetStringFilter("RegisteredBy", RegisteredBy);
                DebounceFilterChange();
                SetToolTipVisibility();
            }
        }

        public string LastSavedBy
        {
            get => FilterProperties.LastSavedBy;
            set
            {
                // Same steps as ProjectOrGroupName, against the saved "LastSavedBy" entry.
                if (FilterProperties.LastSavedBy == value) return;
                FilterProperties.LastSavedBy = value;

                if (GetStringFilter("LastSavedBy") == value) return;
                SetStringFilter("LastSavedBy", LastSavedBy);
                DebounceFilterChange();
                SetToolTipVisibility();
            }
        }

        public FilterDescriptionViewModel SelectedGroup
        {
            get => FilterProperties.SelectedGroup;
            set
            {
                if (FilterProperties.SelectedGroup == value) return;
                FilterDescriptionViewModel selectedValue = value;

                if (selectedValue != null)
                {
                    // A concrete choice removes every saved "Group" entry and unticks all group
                    // items. The untick runs under suppression, so OnFilterItemPropertyChanged
                    // does not react to each item as it changes.
                    ClearSavedCustomFilters("Group");

                    SuppressPropertyChangeNotifications(() =>
                    {
                        ResetActiveCollection(_masterFilterGroups);
                    });

                    // Choosing "AllGroups" leaves no saved entry, which means no group
                    // restriction. Any other value becomes a single "Group" filter.
                    if (!string.Equals(selectedValue.Value.ToString(), "AllGroups"))
                        SetGroupFilter(selectedValue);

                    // The dropdown header follows the choice, and a null choice blanks it.
                    DefaultGroupText = selectedValue.DisplayText;
                }
                else
                {
                    DefaultGroupText = string.Empty;
                }

                FilterProperties.SelectedGroup = selectedValue;

                // Refresh re-runs GroupFilter, which keeps the selected item visible whatever the
                // search text is. It is skipped during bulk updates.
                if (GroupCollection != null && !_suppressPropertyChangeNotifications)
                    GroupCollection.Refresh();
            }
        }

        public string GroupSearchText
        {
            get => FilterProperties.GroupSearchText;
            set
            {
                // Only narrows which options the dropdown shows; it never writes to the saved
                // filter.
                if (FilterProperties.GroupSearchText == value) return;
                FilterProperties.GroupSearchText = value;

                if (GroupCollection != null && !_suppressPropertyChangeNotifications)
                    GroupCollection.Refresh();
            }
        }

        public string DefaultGroupText
        {
            get => FilterProperties.DefaultGroupText;
            set
            {
                if (string.Equals(DefaultGroupText, value)) return;
                FilterProperties.DefaultGroupText = value;
            }
        }

        public FilterDescriptionViewModel SelectedAdministrator
        {
            get => FilterProperties.SelectedAdministrator;
            set
            {
                if (FilterProperties.SelectedAdministrator == value) return;

                // Same flow as SelectedGroup, but the value is saved under "AdministratorFilter"
                // through SetMultiSelectConfigFilter, which treats "AllAdministrators" as no
                // restriction.
                if (value != null)
                {
                    ClearSavedCustomFilters("AdministratorFilter");

                    SuppressPropertyChangeNotifications(() =>
                    {
                        ResetActiveCollection(_masterFilterAdministrators);
                    });

                    if (!string.Equals(value.Value.ToString(), "AllAdministrators"))
                        SetMultiSelectConfigFilter(value, "AdministratorFilter", "AllAdministrators");

                    DefaultAdministratorText = value.DisplayText;
                }
                else
                {
                    DefaultAdministratorText = string.Empty;
                }

                FilterProperties.SelectedAdministrator = value;

                if (AdministratorCollection != null && !_suppressPropertyChangeNotifications)
                    AdministratorCollection.Refresh();
            }
        }

        public string AdministratorSearchText
        {
            get => FilterProperties.AdministratorSearchText;
            set
            {
                if (FilterProperties.AdministratorSearchText == value) return;
                FilterProperties.AdministratorSearchText = value;

                if (AdministratorCollection != null && !_suppressPropertyChangeNotifications)
                    AdministratorCollection.Refresh();
            }
        }

        public string DefaultAdministratorText
        {
            get => FilterProperties.DefaultAdministratorText;
            set
            {
                if (string.Equals(DefaultAdministratorText, value)) return;
                FilterProperties.DefaultAdministratorText = value;
            }
        }

        public FilterDescriptionViewModel SelectedProjectConfig
        {
            get => FilterProperties.SelectedProjectConfig;
            set
            {
                if (FilterProperties.SelectedProjectConfig == value) return;
                FilterDescriptionViewModel selectedValue = value;

                // Same flow as SelectedGroup, with the "ProjectConfigFilter" path and
                // "AllProjectConfigs" as the value meaning no restriction.
                if (selectedValue != null)
                {
                    ClearSavedCustomFilters("ProjectConfigFilter");

                    SuppressPropertyChangeNotifications(() =>
                    {
                        ResetActiveCollection(MasterFilterProjectConfig);
                    });

                    if (!string.Equals(selectedValue.Value.ToString(), "AllProjectConfigs"))
                        SetMultiSelectConfigFilter(selectedValue, "ProjectConfigFilter", "AllProjectConfigs");

                    DefaultProjectConfigText = selectedValue.DisplayText;
                }
                else
                {
                    DefaultProjectConfigText = string.Empty;
                }

                FilterProperties.SelectedProjectConfig = selectedValue;
                if (ProjectConfigCollection != null && !_suppressPropertyChangeNotifications)
                    ProjectConfigCollection.Refresh();
            }
        }

        public string ProjectConfigSearchText
        {
            get => FilterProperties.ProjectConfigSearchText;
            set
            {
                if (FilterProperties.ProjectConfigSearchText == value) return;
                FilterProperties.ProjectConfigSearchText = value;

                if (ProjectConfigCollection != null && !_suppressPropertyChangeNotifications)
                    ProjectConfigCollection.Refresh();
            }
        }

        public string DefaultProjectConfigText
        {
            get => FilterProperties.DefaultProjectConfigText;
            set
            {
                if (string.Equals(DefaultProjectConfigText, value)) return;
                FilterProperties.DefaultProjectConfigText = value;
            }
        }

        public FilterDescriptionViewModel SelectedMappingConfig
        {
            get => FilterProperties.SelectedMappingConfig;
            set
            {
                if (FilterProperties.SelectedMappingConfig == value) return;
                FilterDescriptionViewModel selectedValue = value;

                // Same flow as SelectedGroup, with the "MappingConfigFilter" path. The text "-100"
                // is passed as the all value, and SetMultiSelectConfigFilter compares it with the
                // item's value text.
                if (selectedValue != null)
                {
                    ClearSavedCustomFilters("MappingConfigFilter");

                    SuppressPropertyChangeNotifications(() =>
                    {
                        ResetActiveCollection(MasterFilterMappingConfig);
                    });

                    if (!Equals(selectedValue.Value.ToString(), -100))
                        SetMultiSelectConfigFilter(selectedValue, "MappingConfigFilter", (-100).ToString());

                    DefaultMappingConfigText = selectedValue.DisplayText;
                }
                else
                {
                    DefaultMappingConfigText = string.Empty;
                }

                FilterProperties.SelectedMappingConfig = selectedValue;
                if (MappingConfigCollection != null && !_suppressPropertyChangeNotifications)
                    MappingConfigCollection.Refresh();
            }
        }

        public string MappingConfigSearchText
        {
            get => FilterProperties.MappingConfigSearchText;
            set
            {
                if (FilterProperties.MappingConfigSearchText == value) return;
                FilterProperties.MappingConfigSearchText = value;

                if (MappingConfigCollection != null && !_suppressPropertyChangeNotifications)
                    MappingConfigCollection.Refresh();
            }
        }

        public string DefaultMappingConfigText
        {
            get => FilterProperties.DefaultMappingConfigText;
            set
            {
                if (string.Equals(DefaultMappingConfigText, value)) return;
                FilterProperties.DefaultMappingConfigText = value;
            }
        }

        public FilterDescriptionViewModel SelectedLocationType
        {
            get => FilterProperties.SelectedLocationType;
            set
            {
                if (FilterProperties.SelectedLocationType == value) return;

                FilterDescriptionViewModel selectedValue = value;
                // The saved "ProjectType" entry is written before the selection is stored. The
                // Common_All item removes the entry, and a null selection also leaves no entry
                // because SetStringFilter drops blank values.
                SetLocationTypeFilter(selectedValue);
                FilterProperties.SelectedLocationType = selectedValue;
            }
        }

        public FilterDescriptionViewModel SelectedRevitVersion
        {
            get => FilterProperties.SelectedRevitVersion;
            set
            {
                if (FilterProperties.SelectedRevitVersion == value) return;
                FilterProperties.SelectedRevitVersion = value;

                // Only a Common_All range has an effect here: the saved "RevitVersion" ranges are
                // dropped and every version item is unticked. The untick is not wrapped in
                // suppression, so each change reaches OnFilterItemPropertyChanged unless a caller
                // is already suppressing. Single versions take effect through their item IsActive
                // flags.
                if (FilterProperties.SelectedRevitVersion is { } revitVersion)
                {
                    if (revitVersion.Value is CustomRangeFilter customRangeFilter)
                    {
                        if (customRangeFilter?.FromRange == Properties.Resources.Common_All)
                        {
                            ClearSavedRangeFilters("RevitVersion");
                            ResetActiveCollection(RevitVersionCollection);
                        }
                    }
                }
            }
        }

        public FilterDescriptionViewModel SelectedFileSize
        {
            get => FilterProperties.SelectedFileSize;
            set
            {
                if (FilterProperties.SelectedFileSize == value) return;
                FilterProperties.SelectedFileSize = value;

                // Same as SelectedRevitVersion, for the "FileSize" ranges and SizeCollection.
                if (FilterProperties.SelectedFileSize is { } fileSize)
                {
                    if (fileSize.Value is CustomRangeFilter customRangeFilter)
                    {
                        if (customRangeFilter?.FromRange == Properties.Resources.Common_All)
                        {
                            ClearSavedRangeFilters("FileSize");
                            ResetActiveCollection(SizeCollection);
                        }
                    }
                }
            }
        }

        public FilterDescriptionViewModel SelectedFileSizeTrend
        {
            get => FilterProperties.SelectedFileSizeTrend;
            set
            {
                if (FilterProperties.SelectedFileSizeTrend == value) return;
                FilterProperties.SelectedFileSizeTrend = value;

                if (FilterProperties.SelectedFileSizeTrend is { } fileSizeTrend)
                {
                    // Trend items carry a plain string value rather than a range. The all check
                    // therefore compares the string itself, and the saved entries it removes are
                    // custom filters, not ranges.
                    if (fileSizeTrend.Value is string defaultAllValue)
                    {
                        if (defaultAllValue == Properties.Resources.Common_All)
                        {
                            ClearSavedCustomFilters("FileSizeTrend");
                            ResetActiveCollection(FileSizeTrendCollection);
                        }
                    }
                }
            }
        }

        public bool ShowArchivedProjects
        {
            get => FilterProperties.ShowArchivedProjects;
            set
            {
                if (FilterProperties.ShowArchivedProjects == value) return;
                // The saved filter is updated before the property, so the reload started from
                // Properties_PropertyChanged reads the new value. SetBooleanFilter stores only
                // true; false just removes the entry.
                SetBooleanFilter("IncludeArchivedProjects", value);
                FilterProperties.ShowArchivedProjects = value;
            }
        }

        public bool ShowOnlyMyProjects
        {
            get => FilterProperties.ShowOnlyMyProjects;
            set
            {
                if (FilterProperties.ShowOnlyMyProjects == value) return;
                // Same order as ShowArchivedProjects, against the "ShowOnlyMyProjects" entry.
                SetBooleanFilter("ShowOnlyMyProjects", value);
                FilterProperties.ShowOnlyMyProjects = value;
            }
        }

        public bool ShowOverrideProjects
        {
            get => FilterProperties.ShowOverrideProjects;
            set
            {
                if (FilterProperties.ShowOverrideProjects == value) return;
                // Same order as ShowArchivedProjects; this toggle is saved under the
                // "ProjectConfig" path.
                SetBooleanFilter("ProjectConfig", value);
                FilterProperties.ShowOverrideProjects = value;
            }
        }

        public bool ShowCurrentlyOpenProjects
        {
            get => FilterProperties.ShowCurrentlyOpenProjects;
            set
            {
                if (FilterProperties.ShowCurrentlyOpenProjects == value) return;
                // Same order as ShowArchivedProjects; this toggle is saved under the "Status"
                // path.
                SetBooleanFilter("Status", value);
                FilterProperties.ShowCurrentlyOpenProjects = value;
            }
        }

        public bool RegisterDateLast7Days
        {
            get => FilterProperties.RegisterDateLast7Days;
            set
            {
                if (FilterProperties.RegisterDateLast7Days == value) return;
                // The flag is stored first, and if a date helper is flipping flags the setter
                // stops there. Ticking makes this range the only register-date quick range.
                // Unticking clears the registered-date range and reloads only when no other quick
                // range in the section is still ticked.
                FilterProperties.RegisterDateLast7Days = value;

                if (SuppressRegisterDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveRegisterDateQuickRange(DateRangeType.Last7Days);
                }
                else if (!AnyRegisterDateQuickRangeSelected())
                {
                    ClearDate();
                }
            }
        }

        public bool RegisterDateLast30Days
        {
            get => FilterProperties.RegisterDateLast30Days;
            set
            {
                // Same logic as RegisterDateLast7Days, for the 30-day range.
                if (FilterProperties.RegisterDateLast30Days == value) return;
                FilterProperties.RegisterDateLast30Days = value;

                if (SuppressRegisterDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveRegisterDateQuickRange(DateRangeType.Last30Days);
                }
                else if (!AnyRegisterDateQuickRangeSelected())
                {
                    ClearDate();
                }
            }
        }

        public bool RegisterDateLastMonth
        {
            get => FilterProperties.RegisterDateLastMonth;
            set
            {
                // Same logic as RegisterDateLast7Days, for the previous-month range.
                if (FilterProperties.RegisterDateLastMonth == value) return;
                FilterProperties.RegisterDateLastMonth = value;

                if (SuppressRegisterDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveRegisterDateQuickRange(DateRangeType.LastMonth);
                }
                else if (!AnyRegisterDateQuickRangeSelected())
                {
                    ClearDate();
                }
            }
        }

        public bool RegisterDateLast90Days
        {
            get => FilterProperties.RegisterDateLast90Days;
            set
            {
                // Same logic as RegisterDateLast7Days, for the 90-day range.
                if (FilterProperties.RegisterDateLast90Days == value) return;
                FilterProperties.RegisterDateLast90Days = value;

                if (SuppressRegisterDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveRegisterDateQuickRange(DateRangeType.Last90Days);
                }
                else if (!AnyRegisterDateQuickRangeSelected())
                {
                    ClearDate();
                }
            }
        }

        public string RegisteredFromDate
        {
            get => FilterProperties.RegisteredFromDate;
            set
            {
                if (string.Equals(RegisteredFromDate, value)) return;
                // Stored only in FilterProperties; nothing here writes it to the saved filter or
                // starts a reload.
                FilterProperties.RegisteredFromDate = value;
            }
        }

        public string RegisteredToDate
        {
            get => FilterProperties.RegisteredToDate;
            set
            {
                if (string.Equals(RegisteredToDate, value)) return;

                FilterProperties.RegisteredToDate = value;
            }
        }

        public bool LastSavedDateLast2Days
        {
            get => FilterProperties.LastSavedDateLast2Days;
            set
            {
                if (FilterProperties.LastSavedDateLast2Days == value) return;
                // Last-saved-date version of the quick-range logic. ClearDate(false) drops the
                // "LastSavedDate" range when the last ticked range in this section is unticked.
                FilterProperties.LastSavedDateLast2Days = value;

                if (SuppressLastSavedDateQuickRangeChanges) return;

                if (value)
                {
                    SetExclusiveLastSavedDateQuickRange(DateRangeType.Last2Days);
                }
                else if (!AnyLastSavedDateQuickRangeSelected())
                {
                    ClearDate(false);
                }
            }
        }

        public bool LastSavedDateLast7Days
        {
            get => FilterProperties.LastSavedDateLast7Days;
            set
            {
                if (FilterProperties.LastSavedDateLast7Days == value) return;
                // Same logic as LastSavedDateLast2Days, for the 7-day range.
                FilterProperties.LastSavedDateLast7Days = value;

                if (SuppressLastSavedDateQuickRangeChanges) return;

                if (value)
                {
                    SetExclusiveLastSavedDateQuickRange(DateRangeType.Last7Days);
                }
                else if (!AnyLastSavedDateQuickRangeSelected())
                {
                    ClearDate(false);
                }
            }
        }

        public bool LastSavedDateLast30Days
        {
            get => FilterProperties.LastSavedDateLast30Days;
            set
            {
                if (FilterProperties.LastSavedDateLast30Days == value) return;
                // Same logic as LastSavedDateLast2Days, for the 30-day range.
                FilterProperties.LastSavedDateLast30Days = value;

                if (SuppressLastSavedDateQuickRangeChanges) return;

                if (value)
                {
                    SetExclusiveLastSavedDateQuickRange(DateRangeType.Last30Days);
                }
                else if (!AnyLastSavedDateQuickRangeSelected())
                {
                    ClearDate(false);
                }
            }
        }

        public string LastSavedFromDate
        {
            get => FilterProperties.LastSavedFromDate;
            set
            {
                if (string.Equals(LastSavedFromDate, value)) return;
                // Display value only, like RegisteredFromDate.
                FilterProperties.LastSavedFromDate = value;
            }
        }

        public string LastSavedToDate
        {
            get => FilterProperties.LastSavedToDate;
            set
            {
                if (string.Equals(LastSavedToDate, value)) return;
                FilterProperties.LastSavedToDate = value;
            }
        }

        public bool ExpandFileSizeSection
        {
            get => FilterProperties.ExpandFileSizeSection;
            set
            {
                if (ExpandFileSizeSection == value) return;
                // Section expansion state; it does not change which projects are shown.
                FilterProperties.ExpandFileSizeSection = value;
            }
        }

        public bool ExpandDateSection
        {
            get => FilterProperties.ExpandDateSection;
            set
            {
                if (ExpandDateSection == value) return;
                FilterProperties.ExpandDateSection = value;
            }
        }

        public bool ExpandLabelSection
        {
            get => FilterProperties.ExpandLabelSection;
            set
            {
                if (ExpandLabelSection == value) return;
                FilterProperties.ExpandLabelSection = value;
            }
        }

        public bool ExpandAdvancedSection
        {
            get => FilterProperties.ExpandAdvancedSection;
            set
            {
                if (ExpandAdvancedSection == value) return;
                FilterProperties.ExpandAdvancedSection = value;
            }
        }

        [Obsolete]
        public bool LastSavedDateToday
        {
            get => FilterProperties.LastSavedDateToday;
            set
            {
                if (FilterProperties.LastSavedDateToday == value) return;
                FilterProperties.LastSavedDateToday = value;

                if (SuppressLastSavedDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveLastSavedDateQuickRange(DateRangeType.Today);
                }
                else if (!AnyLastSavedDateQuickRangeSelected())
                {
                    ClearDate(false);
                }
            }
        }

        [Obsolete]
        public bool LastSavedDateYesterday
        {
            get => FilterProperties.LastSavedDateYesterday;
            set
            {
                if (FilterProperties.LastSavedDateYesterday == value) return;
                FilterProperties.LastSavedDateYesterday = value;

                if (SuppressLastSavedDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveLastSavedDateQuickRange(DateRangeType.Yesterday);
                }
                else if (!AnyLastSavedDateQuickRangeSelected())
                {
                    ClearDate(false);
                }
            }
        }

        [Obsolete]
        public bool LastSavedDateLastMonth
        {
            get => FilterProperties.LastSavedDateLastMonth;
            set
            {
                if (FilterProperties.LastSavedDateLastMonth == value) return;
                FilterProperties.LastSavedDateLastMonth = value;

                if (SuppressLastSavedDateQuickRangeChanges)
                    return;

                if (value)
                {
                    SetExclusiveLastSavedDateQuickRange(DateRangeType.LastMonth);
                }
                else if (!AnyLastSavedDateQuickRangeSelected())
                {
                    ClearDate(false);
                }
            }
        }

        /// <summary>
        /// Gets master filter groups collection.
        /// </summary>
        public FilterDescriptionViewModelCollection MasterFilterGroups => _masterFilterGroups;

        /// <summary>
        /// Gets master administrators filter collection.
        /// </summary>
        public FilterDescriptionViewModelCollection MasterFilterAdministrators => _masterFilterAdministrators;

        /// <summary>
        /// Gets master project configs filter collection.
        /// </summary>
        public FilterDescriptionViewModelCollection MasterFilterProjectConfig => _masterFilterProjectConfigs;

        /// <summary>
        /// Gets master mapping configs filter collection.
        /// </summary>
        public FilterDescriptionViewModelCollection MasterFilterMappingConfig => _masterFilterMappingConfigs;

        /// <summary>
        /// Action to select all filters.
        /// </summary>
        public ActionRelayParameterCommand SelectAllCommand => _filterManagementActions.SelectAllCommand;

        /// <summary>
        /// Action to select none in filters.
        /// </summary>
        public ActionRelayParameterCommand SelectNoneCommand => _filterManagementActions.SelectNoneCommand;

        /// <summary>
        /// Gets relay command that handles operation for applying labels filtering using matched all/any condition.
        /// </summary>
        public ActionRelayCommand LabelMatchConditionCommand => _labelFilterActions?.LabelMatchConditionCommand;

        /// <summary>
        /// Gets relay command that handles operations for removing all labels added to the label filter.
        /// </summary>
        public ActionRelayCommand ClearSelectedFilterLabelCommand => _labelFilterActions?.ClearSelectedFilterLabelCommand;

        /// <summary>
        /// Gets relay command that handles operation for adding a label into the filter by label.
        /// </summary>
        public ActionRelayParameterCommand AddLabelToFilterCommand => _labelFilterActions?.AddLabelToFilterCommand;

        /// <summary>
        /// Gets relay command that handles operation for removing a label from the filter tray.
        /// </summary>
        public ActionRelayParameterCommand RemoveLabelFromFilterCommand => _labelFilterActions?.RemoveLabelFromFilterCommand;
        #endregion

        #region FilterViewModel Constructors
        /// <summary>
        /// Initializes a new instance of FilterViewModel.
        /// </summary>
        /// <param name="projectViewModel">Parent projects ViewModel.</param>
        /// <param name="tabViewModel">Tab ViewModel for custom tab settings.</param>
        public FilterViewModel(ProjectsViewModel projectViewModel, ProjectsTabViewModel tabViewModel)
        {
            // Parent and Tab must be set before Initialize, because LoadMaster reads the parent's
            // lists and CustomSetting comes from Tab.
            Parent = projectViewModel;
            Tab = tabViewModel;
            Initialize();
        }
        #endregion

        #region FilterViewModel Methods
        /// <summary>
        /// Handles property changed events for non-collection properties.
        /// Triggers filter updates when properties change after initial setup.
        /// Only triggers changes for properties that directly affect project filtering.
        /// Skips property changes when notifications are suppressed (during bulk filter operations).
        /// </summary>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any suppress flag, or a discard in progress, swallows the event completely,
            // including the re-raise below. Bulk loads therefore raise no per-property
            // notifications from here.
            if (_suppressPropertyChangeNotifications || SuppressRegisterDateQuickRangeChanges || SuppressLastSavedDateQuickRangeChanges || _isDisposingOrDiscarding)
                return;

            // Re-raises the same property name on this view model so that bindings to the
            // pass-through properties update. A null or empty name is passed on as it is.
            RefreshProperty(e?.PropertyName);

            if (string.IsNullOrWhiteSpace(e?.PropertyName))
                return;

            // Only these names start a reload from this handler. The text filters reload from
            // their own setters, and the other properties (search texts, section flags, date
            // values) cause no reload here.
            switch (e.PropertyName)
            {
                case nameof(SelectedGroup):
                case nameof(SelectedAdministrator):
                case nameof(SelectedProjectConfig):
                case nameof(SelectedMappingConfig):
                case nameof(SelectedLocationType):
                case nameof(ShowArchivedProjects):
                case nameof(ShowOverrideProjects):
                case nameof(ShowOnlyMyProjects):
                case nameof(ShowCurrentlyOpenProjects):
                    DebounceFilterChange();
                    SetToolTipVisibility();
                    break;
            }
        }

        void ProjectsTabViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void SetToolTipVisibility(bool show = false)
        {
            // Default and prebuilt tabs keep their tooltip state. On other tabs, calling with no
            // argument hides the save tooltip after a change. CustomSetting must be set.
            if (!CustomSetting.IsDefault && !CustomSetting.IsPrebuild && ShowSaveToolTip != show)
                ShowSaveToolTip = show;
        }

        public void EnsureSaveToolTip()
        {
            // Shows the tooltip, then asks the settings object to re-raise SaveToolTip so the
            // bound text updates.
            SetToolTipVisibility(true);
            CustomSetting.RefreshProperty(nameof(CustomTabSettings.SaveToolTip));
        }
        
        public void EnsureFilterState()
        {
            // Dirty tracking lives in FilterStateManager. This copies its result into
            // IsFilterChanged and re-raises EnableSaveAction, which reads the same IsDirty flag
            // but has no field of its own.
            FilterStateManager.Instance.UpdateDirtyState(this);
            IsFilterChanged = CustomSetting.IsDirty;
            RefreshProperty(nameof(EnableSaveAction));
        }

        /// <summary>
        /// Indexes the location types by (MemberPath, Value.ToString()) so a saved
        /// location type can be looked up quickly.
        /// </summary>
        private void BuildLocationTypesLookup()
        {
            if (LocationTypes == null) return;

            // The key joins MemberPath and the value's text; for example, MemberPath "ProjectType"
            // with Value 3 gives "ProjectType|3", and a null Value gives "ProjectType|".
            // ToDictionary throws if two items produce the same key.
            _locationTypesLookup = LocationTypes.ToDictionary(
                x => $"{x.MemberPath}|{x.Value}",
                x => x);
        }

        /// <summary>
        /// Indexes the master filter groups by (MemberPath, Value.ToString()).
        /// </summary>
        private void BuildMasterFilterGroupsLookup()
        {
            if (_masterFilterGroups == null) return;

            // Same key scheme as BuildLocationTypesLookup, and a duplicate key throws in the same
            // way.
            _masterFilterGroupsLookup = _masterFilterGroups.ToDictionary(
                x => $"{x.MemberPath}|{x.Value}",
                x => x);
        }

        public void SuppressPropertyChangeNotifications(Action action)
        {
            // The previous flag is restored rather than cleared. A nested call inside another
            // suppressed block therefore leaves suppression on until the outer block ends.
            bool wasSuppressed = _suppressPropertyChangeNotifications;
            try
            {
                _suppressPropertyChangeNotifications = true;
                action.Invoke();
            }
            finally
            {
                _suppressPropertyChangeNotifications = wasSuppressed;

                // Apply pending property notifications after bulk operation completes
                if (!_suppressPropertyChangeNotifications && _pendingPropertyChanges.Any())
                {
                    // Queued names are raised only when the flag has gone back to false, so only
                    // the outermost call flushes them, and the flush runs even if the action
                    // threw.
                    foreach (var prop in _pendingPropertyChanges)
                    {
                        RefreshProperty(prop);
                    }
                    _pendingPropertyChanges.Clear();
                }
            }
        }

        /// <summary>
        /// Updates the filter state and reloads the tab items with the changed filter.
        /// </summary>
        private void DebounceFilterChange()
        {
            // Despite its name, this acts at once. Under the lock it refreshes the dirty state and
            // asks the tab to reload. It does nothing during a discard.
            if (_isDisposingOrDiscarding) return;

            lock (_filterLock)
            {
                EnsureFilterState();
                
                // Changing a text filter even only one char should show the loading panel & disable filter control
                Tab.LoadItemsAsync(true, true);
            }
        }

        /// <summary>
        /// Initializes the filter drawer with saved values from CustomTabSettings.
        /// </summary>
        private void Initialize()
        {
            // The order matters. Option lists must exist before saved values are matched against
            // them. The saved filter lists must be non-null before any Get* method reads them. The
            // helpers must exist because LoadSavedFilters calls the date and operations helpers.
            LoadMaster();
            InitializeCustomSettingFilter();
            InitializeActions();
            LoadSavedFilters();
        }

        /// <summary>
        /// Creates the master collections for the filter options.
        /// </summary>
        private void LoadMaster()
        {
            // The four multiselect lists get filtered views. The remaining lists come straight
            // from FilterAdapter, and LocationTypes is not hooked because its choice goes through
            // SelectedLocationType.
            PopulateCollectionWithPropertyChange(MultiselectFilterType.Group);
            PopulateCollectionWithPropertyChange(MultiselectFilterType.Administrator);
            PopulateCollectionWithPropertyChange(MultiselectFilterType.ProjectConfig);
            PopulateCollectionWithPropertyChange(MultiselectFilterType.MappingConfig);

            LocationTypes = FilterAdapter.GetLocationTypes();
            WorksharedCollection = FilterAdapter.GetWorksharedCollection();
            SizeCollection = FilterAdapter.GetFileSizeCollection();
            FileSizeTrendCollection = FilterAdapter.GetFileSizeTrendCollection();
            RevitVersionCollection = FilterAdapter.GetRevitVersionCollection();

            // Starts the label load early; LoadSavedLabels later waits on the operation this call
            // stores.
            RefreshLabelsFilterOptions();

            InitializeCollectionPropertyChanged(WorksharedCollection);
            InitializeCollectionPropertyChanged(RevitVersionCollection);
            InitializeCollectionPropertyChanged(SizeCollection);
            InitializeCollectionPropertyChanged(FileSizeTrendCollection);
        }

        private void PopulateCollectionWithPropertyChange(MultiselectFilterType multiSelectFilter)
        {
            // Each case builds a new master list, hooks every item's IsActive changes, and takes
            // the WPF default view for that list. Because the list is a new object, the view is
            // new too, so the filter predicate is set again on every call.
            switch (multiSelectFilter)
            {
                case MultiselectFilterType.Group:
                    _feedGroups = Parent.masterFeedGroupsInfo;
                    _masterFilterGroups = FilterAdapter.GetGroupCollection(_feedGroups);
                    InitializeCollectionPropertyChanged(_masterFilterGroups);

                    GroupCollection = CollectionViewSource.GetDefaultView(_masterFilterGroups);
                    GroupCollection.Filter = GroupFilter;
                    break;
                case MultiselectFilterType.Administrator:
                    // Deleted administrators are dropped. A null admin list is passed to the
                    // adapter as null.
                    var allAdmins = Parent.AllBackendlessAdminsOfCompany?.Where(x => !x.IsDeletedValue)?.ToList();

                    _masterFilterAdministrators = FilterAdapter.GetAdministratorCollection(allAdmins);
                    InitializeCollectionPropertyChanged(_masterFilterAdministrators);

                    AdministratorCollection = CollectionViewSource.GetDefaultView(_masterFilterAdministrators);
                    AdministratorCollection.Filter = AdministratorFilter;
                    break;
                case MultiselectFilterType.ProjectConfig:
                    // Built from every local project config; this list is not filtered the way the
                    // admin and mapping lists are.
                    _masterFilterProjectConfigs = FilterAdapter.GetProjectConfigCollection(Parent.LocalProjectsConfig.ToList());
                    InitializeCollectionPropertyChanged(MasterFilterProjectConfig);

                    ProjectConfigCollection = CollectionViewSource.GetDefaultView(MasterFilterProjectConfig);
                    ProjectConfigCollection.Filter = ProjectConfigFilter;
                    break;
                case MultiselectFilterType.MappingConfig:
                    // Mapping sets with IsDeleted true are dropped, and a null IsDeleted counts as
                    // not deleted.
                    var localMappingSet = Parent.LocalMappingSet?.Where(x => !x.IsDeleted.GetValueOrDefault())?.ToList();

                    _masterFilterMappingConfigs = FilterAdapter.GetMappingConfigCollection(localMappingSet);
                    InitializeCollectionPropertyChanged(MasterFilterMappingConfig);

                    MappingConfigCollection = CollectionViewSource.GetDefaultView(MasterFilterMappingConfig);
                    MappingConfigCollection.Filter = MappingConfigFilter;
                    break;
            }
        }

        [Obsolete("No longer used.", true)]
        public void RefreshGroupInfoForGroupFilterOption(ProjectFeedInfo feedInfo, bool isRemoved, bool isAdded, bool isRenamed)
        {
            if (_feedGroups?.Any() == true && feedInfo != null)
            {
                var localFeedGroup = _feedGroups.FirstOrDefault(x => x.GroupGuid == feedInfo.GroupGuid);
                if (localFeedGroup != null)
                {
                    if (isRenamed)
                        localFeedGroup.Name = feedInfo.ProjectGroup.Name;
                    else if (isRemoved || isAdded)
                        localFeedGroup.ProjectGroup.Projects = feedInfo.ProjectGroup.Projects;

                    FilterDescriptionViewModel existingGroupFilter = _masterFilterGroups.FirstOrDefault(x => x.Value != null && x.Value.Equals(feedInfo.GroupGuid));
                    if (existingGroupFilter != null)
                    {
                        localFeedGroup.RefreshProperty(nameof(localFeedGroup.GroupNameWithCount));
                        existingGroupFilter.SetDisplayText(localFeedGroup.GroupNameWithCount);

                        List<CustomFilter> savedGroupFilters = GetCustomFilters("Group");
                        if (savedGroupFilters != null && savedGroupFilters.Any())
                            SetSelectedGroup(savedGroupFilters);
                    }
                }
            }
        }

        protected void InitializeCustomSettingFilter()
        {
            // Without settings this does nothing. Otherwise Sorts ends up non-null. When Filter
            // already existed, its Filters, RangeFilters and TagFilter also end up non-null, which
            // the add and remove calls elsewhere rely on. A missing Filter is taken as returned by
            // ProjectFilter.GetDefault, and existing entries are never replaced.
            if (CustomSetting == null) return;

            if (CustomSetting.Filter == null)
            {
                CustomSetting.Filter = ProjectFilter.GetDefault();
            }
            else
            {
                CustomSetting.Filter.Filters ??= [];
                CustomSetting.Filter.RangeFilters ??= [];
                CustomSetting.Filter.TagFilter ??= new();
            }

            CustomSetting.Sorts ??= [];
        }

        private void InitializeActions()
        {
            // Each helper gets this view model. Only the label helper needs an explicit command
            // setup call afterwards.
            _labelFilterActions = new LabelFilterActions(this);
            _filterManagementActions = new FilterManagementActions(this);
            _dateFilterActions = new DateFilterActions(this);
            _filterOperationsActions = new FilterOperationsActions(this);
            _groupFilterAction = new GroupFilterAction(this);
            _administratorFilterAction = new AdministratorFilterAction(this);
            _projectConfigFilterAction = new ProjectConfigFilterAction(this);
            _labelFilterActions.InitializeCommands();
        }

        private void InitializeCollectionPropertyChanged(FilterDescriptionViewModelCollection filterCollection)
        {
            // Subscribes only the items present now, and a null list is ignored. Items added
            // later, as in HandleMappingConfigCreate, must be hooked by whoever adds them.
            if (filterCollection == null) return;
            foreach (var filterItem in filterCollection)
                filterItem.PropertyChanged += OnFilterItemPropertyChanged;
        }

        public void OnFilterItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsActive toggles matter here; other item property changes are ignored.
            if (e.PropertyName != nameof(FilterDescriptionViewModel.IsActive))
                return;

            if (_suppressPropertyChangeNotifications || _isDisposingOrDiscarding)
                return;

            var filterItem = sender as FilterDescriptionViewModel;
            if (filterItem == null)
                return;

            // The list that owns the sender decides how the toggle is handled. For example, an
            // item from WorksharedCollection applies at once, while one from SizeCollection falls
            // under Other and goes through the helper's debounce.
            var multiSelectFilter = GetMultiselectFilterType(filterItem);

            HandleMultiselectFilterChanges(multiSelectFilter);
            SetToolTipVisibility();
        }

        private MultiselectFilterType GetMultiselectFilterType(FilterDescriptionViewModel filterItem)
        {
            // Membership is checked in this order and the first match wins. Items of the size,
            // trend, version and location lists are all reported as Other.
            if (_masterFilterGroups?.Contains(filterItem) == true)
                return MultiselectFilterType.Group;

            if (_masterFilterAdministrators?.Contains(filterItem) == true)
                return MultiselectFilterType.Administrator;

            if (MasterFilterProjectConfig?.Contains(filterItem) == true)
                return MultiselectFilterType.ProjectConfig;

            if (MasterFilterMappingConfig?.Contains(filterItem) == true)
                return MultiselectFilterType.MappingConfig;

            if (WorksharedCollection?.Contains(filterItem) == true)
                return MultiselectFilterType.Workshared;

            return MultiselectFilterType.Other;
        }

        private void HandleMultiselectFilterChanges(MultiselectFilterType multiSelectFilter)
        {
            FilterDescriptionViewModelCollection selectedCollection = null;
            FilterDescriptionViewModel selectedValue = null;
            string defaultAllValue = null;

            // Example: a user unticks the last active group while no group is selected, and the
            // branch below selects the "AllGroups" item and applies the filter at once. If an item
            // is still active, or a group is still selected, the change goes through
            // DebounceFilter. If no all item exists, nothing happens.
            switch (multiSelectFilter)
            {
                case MultiselectFilterType.Group:
                    selectedCollection = _masterFilterGroups;
                    selectedValue = SelectedGroup;
                    defaultAllValue = "AllGroups";
                    break;
                case MultiselectFilterType.Workshared:
                    // Apply worksharing filter immediately without debounce for instant visual feedback
                    ApplyWorksharedFilter();
                    return;
                case MultiselectFilterType.Administrator:
                    selectedCollection = _masterFilterAdministrators;
                    selectedValue = SelectedAdministrator;
                    defaultAllValue = "AllAdministrators";
                    break;
                case MultiselectFilterType.ProjectConfig:
                    selectedCollection = MasterFilterProjectConfig;
                    selectedValue = SelectedProjectConfig;
                    defaultAllValue = "AllProjectConfigs";
                    break;
                case MultiselectFilterType.MappingConfig:
                    selectedCollection = MasterFilterMappingConfig;
                    selectedValue = SelectedMappingConfig;
                    defaultAllValue = (-100).ToString();
                    break;
                case MultiselectFilterType.Other:
                    DebounceFilter();
                    return;
            }

            if (selectedCollection != null)
            {
                // If we un-checked the value that was the selection, we want to load
                // the "AllXXXX" value as the selection.
                if (selectedCollection?.Any(x => x.IsActive) == false && selectedValue == null)
                {
                    // The all item is found by comparing each item's value text with the all value
                    // chosen above.
                    var allFilter = selectedCollection?.FirstOrDefault(x => x.Value?.ToString() == defaultAllValue);
                    if (allFilter != null)
                    {
                        // The selection is set under suppression, so the untick pass inside the
                        // setter does not re-enter this handler.
                        SuppressPropertyChangeNotifications(() =>
                        {
                            switch (multiSelectFilter)
                            {
                                case MultiselectFilterType.Group:
                                    SelectedGroup = allFilter;
                                    break;
                                case MultiselectFilterType.Administrator:
                                    SelectedAdministrator = allFilter;
                                    break;
                                case MultiselectFilterType.ProjectConfig:
                                    SelectedProjectConfig = allFilter;
                                    break;
                                case MultiselectFilterType.MappingConfig:
                                    SelectedMappingConfig = allFilter;
                                    break;
                            }
                        });

                        // Apply selected multiselect filter without debound
                        _filterManagementActions?.ApplyMultiSelectFilterImmediately(multiSelectFilter);
                        return;
                    }
                }
                else
                {
                    DebounceFilter();
                }
            }
        }

        public void LoadSavedFilters()
        {
            // Runs synchronously on the UI dispatcher. The whole replay is suppressed, so the
            // setters fill the controls without starting reloads or reacting to item toggles.
            Parent.UIDispatcher.Invoke(() =>
            {
                SuppressPropertyChangeNotifications(() =>
                {
                    // The location type is restored first. Version and file size defaults are set
                    // only when no range is saved, because saved ranges are ticked later by
                    // LoadSavedVersions and LoadSavedFileSizes.
                    SelectedLocationType = LoadSavedLocationType();

                    FilterDescriptionViewModel defaultRevitVersion = SetDefaultRevitVersion();
                    if (defaultRevitVersion != null)
                        SelectedRevitVersion = defaultRevitVersion;

                    FilterDescriptionViewModel defaultFileSize = SetDefaultFileSize();
                    if (defaultFileSize != null)
                        SelectedFileSize = defaultFileSize;

                    // These setters save again through SetBooleanFilter, but the value read back
                    // equals the saved one, so the saved filter does not change.
                    ShowArchivedProjects = GetBoolFilter("IncludeArchivedProjects");
                    ShowOnlyMyProjects = GetBoolFilter("ShowOnlyMyProjects");
                    ShowOverrideProjects = GetBoolFilter("ProjectConfig");
                    ShowCurrentlyOpenProjects = GetBoolFilter("Status");

                    // Each string setter finds its saved entry already equal and stops before
                    // rewriting it or reloading.
                    ProjectOrGroupName = GetStringFilter("ProjectName");
                    ProjectLocation = GetStringFilter("Location");
                    RegisteredBy = GetStringFilter("RegisteredBy");
                    LastSavedBy = GetStringFilter("LastSavedBy");

                    LoadSavedDateFilters();
                    LoadSavedGroups();
                    LoadSavedAdministrators();
                    LoadSavedProjectConfigs();
                    LoadSavedMappingConfigs();
                    LoadSavedWorkshared();
                    LoadSavedFileSizes();
                    LoadSavedFileSizeTrend();
                    LoadSavedVersions();
                    LoadSavedLabels();
                });

                // Runs after suppression has ended, still on the UI thread, and expands the
                // sections whose filters were restored.
                _filterOperationsActions.ExpandSectionForActiveFilter();
            });
        }

        public void SetSelectedGroup(List<CustomFilter> groupFilters = null)
        {
            // One saved entry selects the item whose value text matches it, or null when none
            // does. No entries selects the first item in the list. Two or more entries leave the
            // selection as it is.
            var savedGroupCount = groupFilters?.Count ?? 0;
            switch (savedGroupCount)
            {
                case 1:
                    var groupFilter = groupFilters.FirstOrDefault();
                    SelectedGroup = _masterFilterGroups?.FirstOrDefault(x => x.Value.ToString() == groupFilter.Value);
                    break;
                case 0:
                    SelectedGroup = _masterFilterGroups?.FirstOrDefault();
                    break;
            }

            if (SelectedGroup != null)
                DefaultGroupText = SelectedGroup.DisplayText;
        }

        public void SetSelectedAdministrator(List<CustomFilter> administratorFilters = null)
        {
            // Same rules as SetSelectedGroup, for the administrator list.
            var savedAdministratorCount = administratorFilters?.Count ?? 0;
            switch (savedAdministratorCount)
            {
                case 1:
                    var administratorFilter = administratorFilters.FirstOrDefault();
                    SelectedAdministrator = _masterFilterAdministrators?.FirstOrDefault(x => x.Value.ToString() == administratorFilter.Value);
                    break;
                case 0:
                    SelectedAdministrator = _masterFilterAdministrators?.FirstOrDefault();
                    break;
            }

            if (SelectedAdministrator != null)
                DefaultAdministratorText = SelectedAdministrator.DisplayText;
        }

        public void SetSelectedProjectConfig(List<CustomFilter> projectConfigFilters = null)
        {
            // Same rules as SetSelectedGroup, for the project config list.
            var savedProjectConfigCount = projectConfigFilters?.Count ?? 0;
            switch (savedProjectConfigCount)
            {
                case 1:
                    var projectConfigFilter = projectConfigFilters.FirstOrDefault();
                    SelectedProjectConfig = MasterFilterProjectConfig?.FirstOrDefault(x => x.Value.ToString() == projectConfigFilter.Value);
                    break;
                case 0:
                    SelectedProjectConfig = MasterFilterProjectConfig?.FirstOrDefault();
                    break;
            }

            if (SelectedProjectConfig != null)
                DefaultProjectConfigText = SelectedProjectConfig.DisplayText;
        }

        public void SetSelectedMappingConfig(List<CustomFilter> mappingConfigFilters = null)
        {
            var savedMappingConfigCount = mappingConfigFilters?.Count ?? 0;
            switch (savedMappingConfigCount)
            {
                case 1:
                    var mappingConfigFilter = mappingConfigFilters.FirstOrDefault();
                    // Matching is numeric: the saved text goes through Convert.ToInt32 and is
                    // compared with the item value as a nullable int, so a saved "7" matches an
                    // item whose value is 7.
                    SelectedMappingConfig = MasterFilterMappingConfig?.FirstOrDefault(x => (int?)x.Value == Convert.ToInt32(mappingConfigFilter.Value));

                    // The setter has just unticked every mapping item, so the chosen one is ticked
                    // again to keep its checkbox in step with the selection.
                    if (SelectedMappingConfig != null && !SelectedMappingConfig.IsActive)
                        SelectedMappingConfig.IsActive = true;

                    break;
                case 0:
                    SelectedMappingConfig = MasterFilterMappingConfig?.FirstOrDefault();
                    break;
            }

            if (SelectedMappingConfig != null)
                DefaultMappingConfigText = SelectedMappingConfig.DisplayText;
        }

        public void FilterChanged()
        {
            // Public counterpart of DebounceFilterChange, without the lock or the discard check,
            // that also hides the save tooltip.
            EnsureFilterState();
            Tab.LoadItemsAsync(true, true);
            SetToolTipVisibility();
        }

        public void DiscardFilter()
        {
            // The flag is set first so that every handler ignores the churn below. The search
            // boxes are cleared on the UI thread before the settings are swapped.
            _isDisposingOrDiscarding = true;
            Parent?.UIDispatcher?.Invoke(() =>
            {
                GroupSearchText = string.Empty;
                LabelsSearchText = string.Empty;
            });
            try
            {
                SuppressPropertyChangeNotifications(() =>
                {
                    // Restores the tab's settings from its clone, lets the operations helper reset
                    // the controls, then makes sure the filter lists exist on the restored
                    // settings.
                    Tab.SetCloneCustomTabSetting();
                    _filterOperationsActions?.DiscardChanges();
                    InitializeCustomSettingFilter();
                });
            }
            finally
            {
                // The finally block resets state even if restoring threw: the flag goes off, the
                // settings are marked clean, IsFilterChanged reads the new dirty flag, and the
                // save tooltip is shown.
                _isDisposingOrDiscarding = false;
                FilterStateManager.Instance.MarkAsClean(CustomSetting);
                IsFilterChanged = CustomSetting.IsDirty;
                EnsureSaveToolTip();
            }

            // The reload is reached only when the discard completed without an exception.
            Tab.LoadItemsAsync(true, true);
        }
        
        /// <summary>
        /// Applies worksharing filter immediately without debounce delay for instant visual feedback.        
        /// </summary>
        private void ApplyWorksharedFilter()
        {
            // Ignored during a discard, like the other apply paths.
            if (_isDisposingOrDiscarding) return;
            
            // Apply filter without debounce delay for instant visual feedback
            _filterManagementActions?.ApplyWorksharedFilterImmediately();
        }
        
        private async void DebounceFilter()
        {
            if (_isDisposingOrDiscarding) return;

            // Apply selected multiselect filter with debound
            _filterManagementActions?.DebounceFilter();
            // Awaiting a task that is already complete continues synchronously, so the helper's
            // debounce call has been made before this method returns.
            await Task.FromResult(true);
        }

        /// <summary>
        /// Refreshes filter collections for group operations (add/rename/delete groups).
        /// </summary>
        /// <param name="operationType">Type of CRUD operation performed.</param>
        /// <param name="groupInfo">Group information for the operation.</param>
        public void RefreshGroupFilters(FilterOperationType operationType, ProjectGroupInfo groupInfo)
        {
            // Delegates to the group helper; nothing happens before InitializeActions has run.
            _groupFilterAction?.RefreshGroupFilters(operationType, groupInfo);
        }

        public void RefreshAdministratorFilters(FilterOperationType operationType, AdminInfo adminInfo)
        {

        }

        private void PopulateConfigFilters(MultiselectFilterType filterType)
        {
            // Rebuilds one list on the UI thread with handlers suppressed, so the new view and its
            // predicate are created on the dispatcher that owns the bindings.
            Parent.UIDispatcher.Invoke(() =>
            {
                SuppressPropertyChangeNotifications(() =>
                {
                    PopulateCollectionWithPropertyChange(filterType);
                });
            });
        }

        /// <summary>
        /// Refreshes filter collections for project configuration operations (add/rename/delete).
        /// </summary>
        /// <param name="projectConfig">Project configuration for the operation.</param>
        public void RefreshProjectConfigFilters(ProjectConfig projectConfig)
        {
            // Every project config change is passed to the helper as FilterOperationType.All,
            // whatever the actual operation was.
            _projectConfigFilterAction?.RefreshProjectConfigFilters(projectConfig, FilterOperationType.All);
        }

        /// <summary>
        /// Refreshes filter collections for mapping configuration operations (add/rename/delete).
        /// </summary>
        /// <param name="selectedMappingSet">Mapping configuration for the operation.</param>
        public void RefreshMappingConfigFilters(MappingSet selectedMappingSet)
        {
            // All three passes run on every call: new mapping sets are added, the given set is
            // renamed and re-sorted, and items whose sets are gone are removed. The view refresh
            // is then queued on the dispatcher.
            HandleMappingConfigCreate(selectedMappingSet);
            HandleMappingConfigUpdate(selectedMappingSet);
            HandleMappingConfigDelete();

            if (MappingConfigCollection != null && !_suppressPropertyChangeNotifications)
            {
                Parent.UIDispatcher.InvokeAsync(() =>
                {
                    MappingConfigCollection.Refresh();
                });
            }
        }

        private void HandleMappingConfigCreate(MappingSet mappingSet)
        {
            // Does nothing without the master list or the parent's mapping sets.
            if (MasterFilterMappingConfig == null || Parent.LocalMappingSet == null)
                return;

            var allLocalMappingSets = Parent.LocalMappingSet.Where(x => x != null && x.Id.HasValue && !x.IsDeleted.GetValueOrDefault())?.ToList();
            if (!allLocalMappingSets.Any())
                return;

            // Ids already listed are read from item values whose text parses as an integer, so
            // null and non-numeric values are not counted.
            IEnumerable<int> existingMappingIdsInFilter = MasterFilterMappingConfig
                .Where(x => x.Value != null && int.TryParse(x.Value.ToString(), out _))
                .Select(x => (int)x.Value);

            var existingMappingIds = new HashSet<int>(existingMappingIdsInFilter);

            var newMappingSets = new List<MappingSet>();
            // Only local sets that have an id, are not deleted and are not yet listed become new
            // items.
            newMappingSets = allLocalMappingSets.Where(x => !existingMappingIds.Contains(x.Id.Value)).ToList();
            if (!newMappingSets.Any())
                return;

            foreach (var newMappingSet in newMappingSets)
            {
                var mappingFilter = new FilterDescriptionViewModel(new FilterDescription(
                    "MappingConfigFilter",
                    newMappingSet.Name,
                    newMappingSet.Id.Value,
                    true));

                // New items are hooked here because InitializeCollectionPropertyChanged only
                // covered the items present when the list was built.
                mappingFilter.PropertyChanged += OnFilterItemPropertyChanged;

                // The insert position keeps the entries after the first one sorted by name.
                int insertIndex = GetInsertIndexForMappingConfig(newMappingSet.Name);
                MasterFilterMappingConfig.Insert(insertIndex, mappingFilter);
            }
        }

        private void HandleMappingConfigUpdate(MappingSet mappingSet)
        {
            // Needs the set's id, and finds the item by comparing its value as a nullable int with
            // that id.
            if (MasterFilterMappingConfig == null || mappingSet == null || !mappingSet.Id.HasValue)
                return;

            var existingFilter = MasterFilterMappingConfig.FirstOrDefault(x => x.Value != null && (int?)x.Value == mappingSet.Id.Value);
            // Nothing changes when the current display text already contains the new name,
            // ignoring case.
            if (existingFilter == null || StringUtils.StringContainsIgnoreCase(existingFilter.DisplayText, mappingSet.Name))
                return;

            existingFilter.SetDisplayText(mappingSet.Name);

            // With no current selection, the saved mapping filter is replayed, or the first item
            // is chosen when nothing is saved.
            if (SelectedMappingConfig == null)
            {
                var savedMappingConfigFilters = GetCustomFilters("MappingConfigFilter");
                if (savedMappingConfigFilters != null && savedMappingConfigFilters.Any())
                    SetSelectedMappingConfig(savedMappingConfigFilters);
                else
                    SetSelectedMappingConfig();
            }

            // The item is removed and inserted again so that the renamed entry moves to its sorted
            // place. The index is computed after the removal, so the item's old slot does not
            // shift it.
            MasterFilterMappingConfig.Remove(existingFilter);

            int insertIndex = GetInsertIndexForMappingConfig(mappingSet.Name);
            MasterFilterMappingConfig.Insert(insertIndex, existingFilter);
        }

        private void HandleMappingConfigDelete()
        {
            if (MasterFilterMappingConfig == null || Parent.LocalMappingSet == null)
                return;

            // Orphans are items with an integer value that is not -100 and no longer matches a
            // live local set. -100 is skipped because it is the text this file passes as the all
            // value for mapping configs.
            var validLocalMappingIds = Parent.LocalMappingSet.Where(x => x != null && x.Id.HasValue && !x.IsDeleted.GetValueOrDefault()).Select(x => x.Id.Value);
            var validLocalMappingIdsSet = new HashSet<int>(validLocalMappingIds);
            var orphanedMappingFilters = MasterFilterMappingConfig
                .Where(x => x.Value != null &&
                    int.TryParse(x.Value.ToString(), out var id) &&
                    id != -100 &&
                    !validLocalMappingIdsSet.Contains(id))
                .ToList();

            List<CustomFilter> savedMappingConfigFilters;
            if (orphanedMappingFilters.Any())
            {
                foreach (var filter in orphanedMappingFilters)
                {
                    // The handler is removed before the item leaves the list, so a dropped item
                    // can no longer call back into this view model.
                    filter.PropertyChanged -= OnFilterItemPropertyChanged;
                    MasterFilterMappingConfig.Remove(filter);
                }

                // Saved entries that point to an id no longer listed are removed from the
                // settings. The selection is then rebuilt from what remains, and the tab filter is
                // saved through the parent's command whenever saved mapping entries existed.
                savedMappingConfigFilters = GetCustomFilters("MappingConfigFilter");
                if (savedMappingConfigFilters != null && savedMappingConfigFilters.Any())
                {
                    var orphanedSavedFilters = new List<CustomFilter>();
                    foreach (var savedConfig in savedMappingConfigFilters)
                    {
                        var isExisting = MasterFilterMappingConfig.Any(x => int.Parse(savedConfig.Value) == (int)x?.Value);
                        if (!isExisting)
                        {
                            orphanedSavedFilters.Add(savedConfig);
                        }
                    }

                    if (orphanedSavedFilters.Any())
                    {
                        foreach (var orphanedFilter in orphanedSavedFilters)
                        {
                            CustomSetting.Filter.Filters.Remove(orphanedFilter);
                        }

                        orphanedSavedFilters.Clear();
                    }

                    savedMappingConfigFilters = GetCustomFilters("MappingConfigFilter");
                    if (savedMappingConfigFilters != null && savedMappingConfigFilters.Any())
                        SetSelectedMappingConfig(savedMappingConfigFilters);
                    else
                        SetSelectedMappingConfig();

                    Parent.SaveTabFilterCommand.Execute(null);
                }

                return;
            }

            // With no orphans, the default selection is restored only when nothing is saved and no
            // item is ticked.
            if (!GetCustomFilters("MappingConfigFilter").Any() && !MasterFilterMappingConfig.Any(x => x.IsActive))
                SetSelectedMappingConfig();
        }

        private int GetInsertIndexForMappingConfig(string mappingName)
        {
            // A missing list or a blank name gives the end position (0 when there is no list).
            if (MasterFilterMappingConfig == null || string.IsNullOrWhiteSpace(mappingName))
                return MasterFilterMappingConfig?.Count ?? 0;

            // The scan starts at index 1, so the first entry stays on top, and it returns the
            // first index whose text sorts after the name, ignoring case. For example, with
            // [first, "Alpha", "Delta"] and "Beta", index 1 sorts before and index 2 sorts after,
            // so the result is 2. No match gives the end of the list.
            for (int i = 1; i < MasterFilterMappingConfig.Count; i++)
            {
                if (string.Compare(MasterFilterMappingConfig[i].DisplayText, mappingName, StringComparison.OrdinalIgnoreCase) > 0)
                    return i;
            }

            return MasterFilterMappingConfig.Count;
        }

        /// <summary>
        /// Refreshes all filter collections (group, administrator, project config, mapping config).
        /// </summary>
        public void RefreshAllFilterCollections()
        {
            // Everything is rebuilt on the UI thread under suppression. The lookups are rebuilt
            // after the lists so they point at the new items, and the views are refreshed last.
            Parent.UIDispatcher.Invoke(() =>
            {
                SuppressPropertyChangeNotifications(() =>
                {
                    PopulateCollectionWithPropertyChange(MultiselectFilterType.Group);
                    PopulateCollectionWithPropertyChange(MultiselectFilterType.Administrator);
                    PopulateCollectionWithPropertyChange(MultiselectFilterType.ProjectConfig);
                    PopulateCollectionWithPropertyChange(MultiselectFilterType.MappingConfig);
                    // Rebuild lookup dictionaries after refreshing collections
                    BuildLocationTypesLookup();
                    BuildMasterFilterGroupsLookup();


                    GroupCollection?.Refresh();
                    AdministratorCollection?.Refresh();
                    ProjectConfigCollection?.Refresh();
                    MappingConfigCollection?.Refresh();
                });
            });
        }

        public void ClearDates()
        {
            // Clears both date sections without removing the saved date ranges or starting a
            // reload.
            ClearDate(true, false);
            ClearDate(false, false);
        }

        private void ClearDate(bool clearRegisteredDate = true, bool resetAndLoad = true)
        {
            // The suppress flag is raised while the helper clears the quick-range flags, so their
            // setters do not call back into ClearDate. With resetAndLoad, the saved
            // "RegisteredDate" or "LastSavedDate" range is removed and FilterChanged reloads the
            // tab once.
            if (clearRegisteredDate)
            {
                SuppressRegisterDateQuickRangeChanges = true;
                _dateFilterActions?.ClearDate(clearRegisteredDate: true);
                SuppressRegisterDateQuickRangeChanges = false;
                if (resetAndLoad)
                {
                    ClearSavedRangeFilters("RegisteredDate");
                }
            }
            else
            {
                SuppressLastSavedDateQuickRangeChanges = true;
                _dateFilterActions?.ClearDate(clearRegisteredDate: false);
                SuppressLastSavedDateQuickRangeChanges = false;
                if (resetAndLoad)
                {
                    ClearSavedRangeFilters("LastSavedDate");
                }
            }
            if (resetAndLoad)
            {
                FilterChanged();
            }
        }

        public void EnsureRegisteredDate(DateTime? startDate = null, DateTime? endDate = null)
        {
            // A custom range replaces any quick range. The quick flags are cleared and the range
            // applied while the quick-range setters are muted.
            SuppressRegisterDateQuickRangeChanges = true;
            _dateFilterActions?.ClearAllRegisterDateQuickRanges();
            _dateFilterActions?.ApplyRegisteredDate(startDate, endDate);
            SuppressRegisterDateQuickRangeChanges = false;
        }

        public void EnsureLastSavedDate(DateTime? startDate = null, DateTime? endDate = null)
        {
            // Unlike the registered-date variant, this does nothing during a bulk suppressed
            // update.
            if (_suppressPropertyChangeNotifications) return;

            SuppressLastSavedDateQuickRangeChanges = true;
            _dateFilterActions?.ClearAllLastSavedDateQuickRanges();
            _dateFilterActions?.ApplyLastSavedDate(startDate, endDate);
            SuppressLastSavedDateQuickRangeChanges = false;
        }

        private bool AnyRegisterDateQuickRangeSelected()
        {
            return _dateFilterActions?.AnyRegisterDateQuickRangeSelected() == true;
        }

        private void SetExclusiveRegisterDateQuickRange(DateRangeType rangeType)
        {
            // The helper turns this range on and the others off while they are muted. Only the
            // dirty state is updated here; no reload starts.
            SuppressRegisterDateQuickRangeChanges = true;
            _dateFilterActions?.SetExclusiveRegisterDateQuickRange(rangeType);
            SuppressRegisterDateQuickRangeChanges = false;

            EnsureFilterState();
        }

        private bool AnyLastSavedDateQuickRangeSelected()
        {
            return _dateFilterActions?.AnyLastSavedDateQuickRangeSelected() == true;
        }

        private void SetExclusiveLastSavedDateQuickRange(DateRangeType rangeType)
        {
            // Same as SetExclusiveRegisterDateQuickRange, for the last-saved-date section.
            SuppressLastSavedDateQuickRangeChanges = true;
            _dateFilterActions?.SetExclusiveLastSavedDateQuickRange(rangeType);
            SuppressLastSavedDateQuickRangeChanges = false;

            EnsureFilterState();
        }

        public void SetCustomDateIfQuickRangeExists()
        {
            _dateFilterActions?.SetCustomDateIfQuickRangeExists();
        }

        public void ClearCustomDateIfQuickRangeSelected()
        {
            // Applied to both date sections: first the registered date, then the last saved date.
            _dateFilterActions?.ClearCustomDateIfQuickRangeSelected(resetRegisteredDate: true);
            _dateFilterActions?.ClearCustomDateIfQuickRangeSelected(resetRegisteredDate: false);
        }

        /// <summary>
        /// Clears custom filter from saved filter using its memberpath property.
        /// </summary>
        /// <param name="memberPath"></param>
        public void ClearSavedCustomFilters(string memberPath)
        {
            // Removes every saved entry for this member path, so a later add replaces the old
            // entries instead of stacking on them. When the list is empty or missing, it only
            // makes sure the filter lists exist.
            if (CustomSetting?.Filter?.Filters?.Any() == true)
            {
                var filtersByMemberPaths = CustomSetting.Filter.Filters.Where(x => x.Memberpath == memberPath).ToList();
                if (filtersByMemberPaths != null && filtersByMemberPaths.Any())
                {
                    // removes the previous filters, so that a new filter is not always added on top of them
                    ListUtils.RemoveItems(CustomSetting.Filter.Filters, filtersByMemberPaths);
                }
            }
            else
            {
                InitializeCustomSettingFilter();
            }
        }

        /// <summary>
        /// Clears custom filter with range from saved filter using its memberpath property.
        /// </summary>
        /// <param name="memberPath"></param>
        public void ClearSavedRangeFilters(string memberPath)
        {
            // Same as ClearSavedCustomFilters, for range filters. CustomSetting itself must be
            // set.
            if (CustomSetting.Filter?.RangeFilters?.Any() == true)
            {
                var filtersByMemberPaths = CustomSetting.Filter.RangeFilters.Where(x => x.MemberPath == memberPath).ToList();
                if (filtersByMemberPaths != null && filtersByMemberPaths.Any())
                {
                    ListUtils.RemoveItems(CustomSetting.Filter.RangeFilters, filtersByMemberPaths);
                }
            }
            else
            {
                InitializeCustomSettingFilter();
            }
        }

        public void ClearSavedLabelsFilter()
        {
            // Resets MatchAll to false and empties the GUID list. A missing tag filter, or one
            // with no GUIDs, leads to InitializeCustomSettingFilter instead.
            var tagFilter = CustomSetting?.Filter?.TagFilter;
            if (tagFilter != null)
            {
                tagFilter.MatchAll = false;
                if (tagFilter?.LabelsGuid?.Any() == true)
                    tagFilter.LabelsGuid.Clear();
                else
                    InitializeCustomSettingFilter();
            }
            else
            {
                InitializeCustomSettingFilter();
            }
        }

        private bool GroupFilter(object obj)
        {
            // Objects that are not options are hidden, and the selected item is always shown. A
            // blank search shows everything; otherwise a case-insensitive substring match decides,
            // so "arc" shows "Architecture". An item with null text is hidden because a null index
            // compares as false.
            var groupItem = obj as FilterDescriptionViewModel;
            if (groupItem == null)
                return false;

            if (SelectedGroup != null && groupItem == SelectedGroup)
                return true;

            if (string.IsNullOrWhiteSpace(GroupSearchText))
                return true;

            return groupItem.DisplayText?.IndexOf(GroupSearchText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private bool AdministratorFilter(object obj)
        {
            // Same rules as GroupFilter, using the administrator selection and search text.
            var administratorItem = obj as FilterDescriptionViewModel;
            if (administratorItem == null)
                return false;

            if (SelectedAdministrator != null && administratorItem == SelectedAdministrator)
                return true;

            if (string.IsNullOrWhiteSpace(AdministratorSearchText))
                return true;

            return administratorItem.DisplayText?.IndexOf(AdministratorSearchText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private bool ProjectConfigFilter(object obj)
        {
            // Same rules as GroupFilter, using the project config selection and search text.
            var projectConfigItem = obj as FilterDescriptionViewModel;
            if (projectConfigItem == null)
                return false;

            if (SelectedProjectConfig != null && projectConfigItem == SelectedProjectConfig)
                return true;

            if (string.IsNullOrWhiteSpace(ProjectConfigSearchText))
                return true;

            return projectConfigItem.DisplayText?.IndexOf(ProjectConfigSearchText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private bool MappingConfigFilter(object obj)
        {
            // Same rules as GroupFilter, using the mapping config selection and search text.
            var projectConfigItem = obj as FilterDescriptionViewModel;
            if (projectConfigItem == null)
                return false;

            if (SelectedMappingConfig != null && projectConfigItem == SelectedMappingConfig)
                return true;

            if (string.IsNullOrWhiteSpace(MappingConfigSearchText))
                return true;

            return projectConfigItem.DisplayText?.IndexOf(MappingConfigSearchText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void ResetActiveCollection(FilterDescriptionViewModelCollection filterCollection)
        {
            // Writes only to items that are active, so inactive items raise no change events, and
            // it returns early when none is active.
            if (filterCollection == null)
                return;

            if (!filterCollection.Any(x => x.IsActive))
                return;

            foreach (var item in filterCollection)
            {
                if (item.IsActive)
                    item.IsActive = false;
            }
        }

        private FilterDescriptionViewModel LoadSavedLocationType()
        {
            // A saved "ProjectType" value is looked up through the dictionary first, then by
            // linear search, and null is returned if nothing matches. With no saved value, the
            // first location type is returned.
            var memberPathValue = "ProjectType";
            var projectTypeFilterVal = GetStringFilter(memberPathValue);
            if (!string.IsNullOrWhiteSpace(projectTypeFilterVal?.Trim()))
            {
                var lookupKey = memberPathValue + "|" + projectTypeFilterVal;
                if (_locationTypesLookup?.TryGetValue(lookupKey, out var matchedItem) == true)
                    return matchedItem;

                return LocationTypes?.FirstOrDefault(x =>
                    x.MemberPath == memberPathValue &&
                    x.Value.ToString() == projectTypeFilterVal);
            }

            return LocationTypes?.FirstOrDefault();
        }

        private FilterDescriptionViewModel SetDefaultRevitVersion()
        {
            // Returns the first version item only when there is no saved range or its FromRange is
            // blank. Otherwise it returns null, so the caller keeps the current selection.
            string memberPath = "RevitVersion";
            var savedRevitVersionFilter = GetSingleRangeFilter(memberPath);
            if (string.IsNullOrWhiteSpace(savedRevitVersionFilter?.FromRange))
                return RevitVersionCollection?.FirstOrDefault();

            return null;
        }

        private FilterDescriptionViewModel SetDefaultFileSize()
        {
            // Same rule as SetDefaultRevitVersion, for the "FileSize" range and SizeCollection.
            string memberPath = "FileSize";
            var savedFileSizeFilter = GetSingleRangeFilter(memberPath);
            if (string.IsNullOrWhiteSpace(savedFileSizeFilter?.FromRange))
                return SizeCollection?.FirstOrDefault();

            return null;
        }

        private void LoadSavedGroups()
        {
            // With no saved group entries, SetSelectedGroup picks the first group item.
            List<CustomFilter> savedGroupFilters = GetCustomFilters("Group");
            if (savedGroupFilters == null || !savedGroupFilters.Any())
            {
                SetSelectedGroup(savedGroupFilters);
                return;
            }

            // Exclude the ungrouped project filter which is added by default because there
            // might be one or more project newly registered from the add-in but its group info missing
            List<CustomFilter> actualSavedGroupFilters = savedGroupFilters
                .Where(x => !string.Equals(x.Value, "UngroupedProject"))
                .ToList();

            if (actualSavedGroupFilters != null && actualSavedGroupFilters.Any())
            {
                // Unselect default all group filter when a saved group filter found,
                // then select the available saved groups
                if (_isDisposingOrDiscarding)
                {
                    SelectedGroup = null;
                }

                // Each remaining saved value flips its matching item's IsActive, which ticks it
                // when it starts unticked, as after a fresh build. Values with no matching item
                // are skipped.
                foreach (var groupFilter in actualSavedGroupFilters)
                {
                    var savedGroup = _masterFilterGroups?.FirstOrDefault(x => x.Value.ToString() == groupFilter.Value);
                    if (savedGroup != null)
                        savedGroup.IsActive = !savedGroup.IsActive;
                }
            }
            else
            {
                // Only "UngroupedProject" entries were saved, so the selection rules of
                // SetSelectedGroup apply to the full list: one entry selects its match, and
                // several leave the selection as it is.
                SetSelectedGroup(savedGroupFilters);
            }
        }

        private void LoadSavedAdministrators()
        {
            List<CustomFilter> savedAdministratorFilters = GetCustomFilters("AdministratorFilter");
            if (savedAdministratorFilters == null || !savedAdministratorFilters.Any())
            {
                SetSelectedAdministrator(savedAdministratorFilters);
                return;
            }

            // Exclude that the admin filter which is added by default because there
            // might be a case that the default admin was removed
            List<CustomFilter> actualSavedAdminFilters = savedAdministratorFilters
                .Where(x => !string.Equals(x.Value, "AllAdministrators"))
                .ToList();

            if (actualSavedAdminFilters != null && actualSavedAdminFilters.Any())
            {
                // Unselect default admin filter when a saved admin filter found,
                // then select the available saved admins
                if (_isDisposingOrDiscarding)
                {
                    SelectedAdministrator = null;
                }

                foreach (var savedAdministratorFilter in actualSavedAdminFilters)
                {
                    FilterDescriptionViewModel savedAdministrator = null;
                    // The saved text "null" stands for the item whose value is null; other values
                    // are matched on their text.
                    if (string.Equals(savedAdministratorFilter.Value, "null"))
                        savedAdministrator = MasterFilterAdministrators?.FirstOrDefault(x => x.Value == null);
                    else
                        savedAdministrator = MasterFilterAdministrators?.FirstOrDefault(x => Convert.ToString(x.Value) == savedAdministratorFilter.Value);

                    if (savedAdministrator != null)
                        savedAdministrator.IsActive = !savedAdministrator.IsActive;
                }
            }
            else
            {
                SetSelectedAdministrator(savedAdministratorFilters);
            }
        }

        private void LoadSavedProjectConfigs()
        {
            List<CustomFilter> savedProjectConfigFilters = GetCustomFilters("ProjectConfigFilter");
            if (savedProjectConfigFilters == null || !savedProjectConfigFilters.Any())
            {
                SetSelectedProjectConfig(savedProjectConfigFilters);
                return;
            }

            // Exclude the all project config filter which is added by default because
            // new list/Mapping config may not in the saved filter expression
            List<CustomFilter> actualSavedConfigFilters = savedProjectConfigFilters
                .Where(x => !string.Equals(x.Value, "AllProjectConfigs"))
                .ToList();

            if (actualSavedConfigFilters != null && actualSavedConfigFilters.Any())
            {
                // Unselect default all project config filter when a saved project config filter
                // found, then select the available saved project configs
                if (_isDisposingOrDiscarding)
                {
                    SelectedProjectConfig = null;
                }

                foreach (var projectConfigFilter in actualSavedConfigFilters)
                {
                    // Matched on the value text; values with no item are skipped.
                    var savedProjectConfigFilter = MasterFilterProjectConfig?.FirstOrDefault(x => x.Value.ToString() == projectConfigFilter.Value);
                    if (savedProjectConfigFilter != null)
                        savedProjectConfigFilter.IsActive = !savedProjectConfigFilter.IsActive;
                }
            }
            else
            {
                SetSelectedProjectConfig(savedProjectConfigFilters);
            }
        }

        private void LoadSavedMappingConfigs()
        {
            List<CustomFilter> savedMappingConfigFilters = GetCustomFilters("MappingConfigFilter");
            if (savedMappingConfigFilters == null || !savedMappingConfigFilters.Any())
            {
                SetSelectedMappingConfig(savedMappingConfigFilters);
                return;
            }

            // Exclude the default mapping filter with value -100 which is added by default because
            // new list/Mapping config may not in the saved filter expression
            List<CustomFilter> actualSavedMappingConfigFilters = savedMappingConfigFilters
                .Where(x => !Equals(x.Value, -100))
                .ToList();

            if (actualSavedMappingConfigFilters != null && actualSavedMappingConfigFilters.Any())
            {
                // Unselect default all mapping config filter when a saved mapping config filter
                // found, then select the available saved mapping configs
                if (_isDisposingOrDiscarding)
                {
                    SelectedMappingConfig = null;
                }

                foreach (var savedMappingConfigFilter in actualSavedMappingConfigFilters)
                {
                    FilterDescriptionViewModel savedMappingConfig = null;
                    // "null" matches the item with a null value, and any other text is converted
                    // with Convert.ToInt32 to match an item's integer value.
                    if (string.Equals(savedMappingConfigFilter.Value, "null"))
                    {
                        savedMappingConfig = MasterFilterMappingConfig?.FirstOrDefault(x => x.Value == null);
                    }
                    else
                    {
                        savedMappingConfig = MasterFilterMappingConfig?.FirstOrDefault(x => (int?)x.Value == Convert.ToInt32(savedMappingConfigFilter.Value));
                    }

                    if (savedMappingConfig != null)
                        savedMappingConfig.IsActive = !savedMappingConfig.IsActive;
                }
            }
            else
            {
                SetSelectedMappingConfig(savedMappingConfigFilters);
            }
        }

        private void LoadSavedWorkshared()
        {
            // Matched by display text, not by value, so a saved entry matches only while the
            // option keeps the same text.
            var savedWorksharedFilters = CustomSetting.Filter?.Filters?
                .Where(x => x.Memberpath == "IsWorkshared");

            if (savedWorksharedFilters == null || !savedWorksharedFilters.Any())
                return;

            foreach (var savedWorkshared in savedWorksharedFilters)
            {
                var savedWorksharedViewModel = WorksharedCollection?.FirstOrDefault(x => x.DisplayText == savedWorkshared.DisplayText);
                if (savedWorksharedViewModel != null)
                    savedWorksharedViewModel.IsActive = !savedWorksharedViewModel.IsActive;
            }
        }

        private void LoadSavedFileSizes()
        {
            var savedFileSizes = GetRangeFilters("FileSize");
            if (savedFileSizes == null || !savedFileSizes.Any() || SizeCollection == null)
                return;

            // Saved ranges are matched on FromRange. Matching items are ticked and all others
            // unticked, so the list mirrors the saved state, and blank values are ignored.
            var targetValues = new HashSet<string>(
                savedFileSizes
                .Select(v => v?.FromRange)
                .Where(t => !string.IsNullOrWhiteSpace(t)));

            if (targetValues.Count == 0)
                return;

            foreach (var viewModel in SizeCollection)
            {
                var dataRange = viewModel.Value as CustomRangeFilter;
                if (dataRange != null && !string.IsNullOrWhiteSpace(dataRange.FromRange) && targetValues.Contains(dataRange.FromRange))
                {
                    if (!viewModel.IsActive)
                        viewModel.IsActive = true;
                }
                else if (viewModel.IsActive)
                {
                    viewModel.IsActive = false;
                }
            }
        }

        private void LoadSavedFileSizeTrend()
        {
            var memberPath = "FileSizeTrend";
            var savedFileSizeTrends = GetCustomFilters(memberPath);
            if (savedFileSizeTrends == null || !savedFileSizeTrends.Any() || FileSizeTrendCollection == null)
                return;

            // Matched on each item's value text; non-matching items are unticked, as for file
            // sizes.
            var targetValues = new HashSet<string>(
                savedFileSizeTrends
                .Select(t => t?.Value)
                .Where(v => !string.IsNullOrWhiteSpace(v)));

            if (targetValues.Count == 0)
                return;

            foreach (var viewModel in FileSizeTrendCollection)
            {
                if (viewModel.Value != null && targetValues.Contains(viewModel.Value.ToString()))
                {
                    if (!viewModel.IsActive)
                        viewModel.IsActive = true;
                }
                else if (viewModel.IsActive)
                {
                    viewModel.IsActive = false;
                }
            }
        }

        private void LoadSavedVersions()
        {
            var memberPath = "RevitVersion";
            var savedVersions = GetRangeFilters(memberPath);
            if (savedVersions == null || !savedVersions.Any() || RevitVersionCollection == null)
                return;

            // Versions are matched on ToRange rather than FromRange.
            var targetValues = new HashSet<string>(
                savedVersions
                .Select(v => v?.ToRange)
                .Where(t => !string.IsNullOrWhiteSpace(t)));

            if (targetValues.Count == 0)
                return;

            foreach (var viewModel in RevitVersionCollection)
            {
                var dataRange = viewModel.Value as CustomRangeFilter;
                if (dataRange != null && !string.IsNullOrWhiteSpace(dataRange.ToRange) && targetValues.Contains(dataRange.ToRange))
                {
                    if (!viewModel.IsActive)
                        viewModel.IsActive = true;
                }
                else if (viewModel.IsActive)
                {
                    viewModel.IsActive = false;
                }
            }
        }

        private void LoadSavedDateFilters()
        {
            // Restoring the date values, and ticking any matching quick range, is left to the date
            // helper.
            _dateFilterActions?.LoadSavedDateFiltersAndApplyQuickRanges();
        }
        
        public void RefreshSavedLabel(List<string> labelGuidToDelete)
        {
            // Does nothing unless both the deleted GUID list and the saved label filter are
            // non-empty.
            if (labelGuidToDelete == null || !labelGuidToDelete.Any() ||
                CustomSetting?.Filter?.TagFilter?.LabelsGuid?.Any() != true)
                return;

            var savedLabelFilterData = CustomSetting?.Filter?.TagFilter;
            var labelToDelete = savedLabelFilterData?.LabelsGuid?.Where(x => labelGuidToDelete.Contains(x)).ToList();

            // Only labels that are both deleted and in the saved filter are removed from
            // AllLabels, while tray items are removed for any deleted GUID.
            var labelList = AllLabels.Where(x => labelToDelete.Contains(x.Guid)).ToList();

            if (labelList != null && labelList.Any())
            {
                ListUtils.RemoveItems(AllLabels, labelList);

                FilterLabels.Where(x => labelGuidToDelete.Contains(x.Item.Guid)).ToList().ForEach(x => FilterLabels.Remove(x));

                // A new tag filter keeps MatchAll (null becomes false) and the surviving GUIDs,
                // then replaces the saved one before the reload. For example, saved {a, b, c} with
                // b deleted becomes {a, c}.
                var updatedLabelFilterData = new CustomTagFilter();
                updatedLabelFilterData.SetMatchAll(savedLabelFilterData.MatchAll.GetValueOrDefault(false));
                updatedLabelFilterData.SetLabelsGuid(savedLabelFilterData.LabelsGuid.Where(x => !labelGuidToDelete.Contains(x)).ToList());

                SetLabelFilter("Tags", updatedLabelFilterData);

                Tab.LoadItemsAsync(true, true);
            }
        }

        private void LoadSavedLabels()
        {
            // The tray is emptied first, so loading again does not duplicate entries.
            FilterLabels?.Clear();
            var savedLabelFilterData = CustomSetting?.Filter?.TagFilter;
            if (savedLabelFilterData != null)
            {
                LabelMatchAll = savedLabelFilterData.MatchAll.GetValueOrDefault();
                // If no label load has started yet, one is started now so that there is an
                // operation to wait on.
                if (SettingAllLabelsTask == null)
                    RefreshLabelsFilterOptions();

                // The continuation runs on the current synchronization context. When called from
                // LoadSavedFilters that is the UI dispatcher, so PrepareLabels starts on the UI
                // thread once AllLabels is ready.
                SettingAllLabelsTask.Task.ContinueWith(x =>
                {
                    PrepareLabels(savedLabelFilterData);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void PrepareLabels(CustomTagFilter savedLabelFilterData)
        {
            // No saved GUIDs means nothing is added and the tray is not shown.
            if (savedLabelFilterData.LabelsGuid == null || !savedLabelFilterData.LabelsGuid.Any())
                return;

            Parent.UIDispatcher.InvokeAsync(() =>
            {
                foreach (var labelGuid in savedLabelFilterData.LabelsGuid)
                {
                    var savedLabel = AllLabels?.FirstOrDefault(lbl => lbl.Guid == labelGuid);
                    if (savedLabel != null)
                    {
                        // Each restored label gets its category object from the label manager.
                        // Saved GUIDs with no loaded label are skipped.
                        if (LabelManagerHelper.Instance?.AllProjectLabelCategories != null)
                            savedLabel.LabelCategory = LabelManagerHelper.Instance.AllProjectLabelCategories.FirstOrDefault(x => x.Guid == savedLabel.LabelCategoryGuid);

                        // Items are added already selected, then the helper shows the selection
                        // tray.
                        var selectableLabel = new SelectableItem<Label>(savedLabel, isSelected: true);
                        FilterLabels?.Add(selectableLabel);
                    }
                }

                _labelFilterActions?.ShowLabelSelectionTray();
            });
        }

        public void RefreshLabelsFilterOptions()
        {
            // The category list is copied before the dispatcher call, and only the collection
            // assignments run inside the operation.
            List<LabelCategory> catList = LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy?.Where(c => c != null)?.ToList();

            // The operation is kept in SettingAllLabelsTask. Called from the UI thread,
            // InvokeAsync queues it, so the lists fill only after the current work returns.
            SettingAllLabelsTask = Parent.UIDispatcher.InvokeAsync(() =>
            {
                if (catList != null)
                    AllLabelCategories = new ObservableCollection<LabelCategory>(catList);
                else
                    AllLabelCategories = [];

                // Flattens the labels of all categories, treating a null label list as empty and
                // skipping null labels.
                var labelList = AllLabelCategories?
                    .SelectMany(c => c.Labels ?? Enumerable.Empty<Label>())
                    .Where(l => l != null)
                    .ToList();

                if (labelList != null)
                    AllLabels = new ObservableCollection<Label>(labelList);
                else
                    AllLabels = [];

                RefreshProperty(nameof(AllLabelCategories));
                RefreshProperty(nameof(AllLabels));
            });

            // The version is recorded at once, not when the queued operation runs.
            TagsVersionGuid = LabelManagerHelper.Instance.VersionGuid;
        }

        private string GetStringFilter(string memberPath)
        {
            // Returns the value of the first saved entry for the member path, or null when there
            // is none. CustomSetting must be set.
            var savedFilters = CustomSetting.Filter?.Filters;
            if (savedFilters == null || !savedFilters.Any())
                return null;

            return savedFilters?.FirstOrDefault(x => x.Memberpath == memberPath)?.Value;
        }

        private bool GetBoolFilter(string memberPath)
        {
            var savedFilterValue = GetStringFilter(memberPath);
            // bool.TryParse accepts "True" and "False" in any letter case; missing or unparsable
            // text gives false.
            bool.TryParse(savedFilterValue, out bool result);
            return result;
        }

        public List<CustomFilter> GetCustomFilters(string memberPath)
        {
            var savedFilters = CustomSetting.Filter?.Filters;
            // Returns an empty list rather than null when nothing is saved, so callers can call
            // Any directly.
            if (savedFilters == null || !savedFilters.Any())
                return [];

            return savedFilters?.Where(x => x.Memberpath == memberPath)?.ToList() ?? [];
        }

        private List<CustomRangeFilter> GetRangeFilters(string memberPath)
        {
            var savedFilters = CustomSetting.Filter?.RangeFilters;
            if (savedFilters == null || !savedFilters.Any())
                return [];

            return savedFilters.Where(x => x.MemberPath == memberPath)?.ToList() ?? [];
        }

        public CustomRangeFilter GetSingleRangeFilter(string memberPath)
        {
            // Returns the first saved range for the path, or null when there is none.
            var savedFilter = GetRangeFilters(memberPath);
            if (savedFilter == null)
                return null;

            return savedFilter.FirstOrDefault();
        }

        #region Functions for setting and getting values into/from the filter properties
        private void SetGroupFilter(FilterDescriptionViewModel selectedValue)
        {
            // A blank value or "AllGroups" removes the saved group entries. Otherwise
            // SetStringFilter replaces them with a single entry.
            var newGroupValue = selectedValue?.Value?.ToString();
            if (!string.IsNullOrWhiteSpace(newGroupValue?.Trim()) && newGroupValue != "AllGroups")
            {
                SetStringFilter("Group", newGroupValue);
            }
            else
            {
                ClearSavedCustomFilters("Group");
            }
        }

        private void SetMultiSelectConfigFilter(FilterDescriptionViewModel selectedValue, string configMemberPath, string defaultAllConfigValue)
        {
            // Same as SetGroupFilter, with the given path and all value, compared as text. For
            // example, an int value of -100 renders as "-100" and equals the all text "-100".
            var newValue = selectedValue?.Value?.ToString();
            if (!string.IsNullOrWhiteSpace(newValue?.Trim()) && newValue != defaultAllConfigValue)
            {
                SetStringFilter(configMemberPath, newValue);
            }
            else
            {
                ClearSavedCustomFilters(configMemberPath);
            }
        }

        private void SetLocationTypeFilter(FilterDescriptionViewModel selectedValue)
        {
            var projectTypeMemberPath = "ProjectType";
            var newValue = selectedValue?.Value?.ToString();
            // Compared with the localized Common_All text. Anything else, including null, goes to
            // SetStringFilter, which stores nothing for a blank value.
            if (newValue != Properties.Resources.Common_All)
            {
                SetStringFilter(projectTypeMemberPath, newValue);
            }
            else
            {
                ClearSavedCustomFilters(projectTypeMemberPath);
            }
        }

        public void SetRangeFilter(string memberPath, List<CustomRangeFilter> rangeFilterList)
        {
            // A null or empty list changes nothing, so existing ranges stay. Otherwise all ranges
            // for the path are replaced by the given ones.
            if (rangeFilterList == null || !rangeFilterList.Any())
                return;

            ClearSavedRangeFilters(memberPath);

            var savedFilter = CustomSetting?.Filter;
            foreach (var rangeFilter in rangeFilterList)
            {
                savedFilter.RangeFilters.Add(rangeFilter);
            }
        }

        private void SetBooleanFilter(string memberPath, bool newValue)
        {
            // Examples: saved "True" and new false means changed, so the entry is removed and
            // nothing is added. No saved entry and new true means changed, so one "True" entry is
            // added. An unchanged value leaves the saved list alone. This method stores only true.
            bool hasChanged = GetBoolFilter(memberPath) != newValue;
            if (hasChanged)
                ClearSavedCustomFilters(memberPath);

            var boolVal = CustomFilter.Create(memberPath, newValue.ToString());
            if (boolVal == null)
                return; // Failed to create filter due to type mismatch

            if (newValue && hasChanged)
                CustomSetting.Filter.Filters.Add(boolVal);
        }

        private void SetStringFilter(string memberPath, string newValue)
        {
            // The removal comes first, so blank text, a failed Create, or an empty created value
            // all end with no entry for the path.
            ClearSavedCustomFilters(memberPath);

            if (string.IsNullOrWhiteSpace(newValue?.Trim()))
                return;

            var customFilter = CustomFilter.Create(memberPath, newValue);
            if (customFilter == null)
                return; // Failed to create filter due to type mismatch

            if (!string.IsNullOrWhiteSpace(customFilter.Value))
                CustomSetting.Filter.Filters.Add(customFilter);
        }

        public void SetFilterExpression(string memberPath, List<CustomFilter> customFilters)
        {
            // A null or empty list leaves the saved entries untouched. Otherwise the entries for
            // the path are replaced by the given ones, in order.
            if (customFilters == null || !customFilters.Any())
                return;

            ClearSavedCustomFilters(memberPath);

            var savedFilter = CustomSetting?.Filter;
            foreach (var customFilter in customFilters)
            {
                savedFilter.Filters.Add(customFilter);
            }
        }

        public void SetLabelFilter(string memberPath, CustomTagFilter customTagFilter)
        {
            // Clears the saved tag filter, then copies MatchAll (null as false) and passes the
            // GUID list to SetLabelsGuid. When the settings have no tag filter, nothing is stored.
            ClearSavedLabelsFilter();

            var savedFilter = CustomSetting?.Filter?.TagFilter;
            if (savedFilter != null)
            {
                savedFilter.SetMatchAll(customTagFilter.MatchAll.GetValueOrDefault(false));
                savedFilter.SetLabelsGuid(customTagFilter.LabelsGuid);
            }
        }
        #endregion

        #region Functions that No longer used

        [Obsolete("No longer used", true)]
        private void HandleGroupFilterChange()
        {
        }

        [Obsolete("No longer used", true)]
        private void InitializeCollectionPropertyChanged2(FilterDescriptionViewModelCollection filterCollection)
        {
            if (filterCollection == null)
                return;

            foreach (var filterItem in filterCollection)
            {
                filterItem.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(FilterDescriptionViewModel.IsActive))
                    {
                    }
                };
            }
        }

        [Obsolete("No longer needed", true)]
        private void LoadSavedProjectConfigs(string memberPath, string defaultAllTextValue, MultiselectFilterType multiSelectFilter)
        {
        }
        #endregion
        #endregion
    }
}
