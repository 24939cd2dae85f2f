/*
 * Holds the bindable state of a projects-feed filter panel: label choices and match mode, section
 * expand flags, list sources and their selected entries, search and default texts, show-only
 * checkboxes, and quick-range flags plus from/to strings for register and last-saved dates. Every
 * setter first returns when the new value equals the stored one. It then either passes the field
 * by reference to the base SetProperty, or assigns the field and calls SendPropertyChanged with
 * the property's name. Strings compare ordinally ignoring case, booleans with ==, and objects with
 * object.Equals. Only LabelMatchAll writes another property, LabelMatchText, and no member here
 * filters anything.
 */
using Autodesk.Revit.Attributes;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Events;
using Soap.Models;
using Soap.MVVM;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// A new instance starts with an empty FilterLabels collection and with LabelMatchAll true
    /// alongside its matching text. Every other boolean starts false, and every other reference or
    /// string is null until something assigns it.
    /// </summary>
    public class FilterProperties : ViewModelBase
    {
        /// <summary>
        /// Created eagerly so callers can add items before any assignment; assigning the property
        /// later replaces the whole instance rather than its contents.
        /// </summary>
        ObservableCollection<Model.SelectableItem<Label>> _filterLabels = new ObservableCollection<Model.SelectableItem<Label>>();

        public ObservableCollection<Model.SelectableItem<Label>> FilterLabels
        {
            get { return _filterLabels; }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check.
                // Passing a new collection with the same items still notifies, while adding or
                // removing items in the current collection never runs this setter and relies on
                // the collection's own change events.
                if (Equals(_filterLabels, value))
                    return;

                _filterLabels = value;
                // The field is written before SendPropertyChanged, so a listener that reads
                // FilterLabels in response already sees the new collection.
                SendPropertyChanged(nameof(FilterLabels));
            }
        }


        /// <summary>
        /// Stored and announced like the other flags, but nothing in this class reads it, and the
        /// RegisterDate quick-range setters below run the same whether it is true or false.
        /// </summary>
        private bool _suppressRegisterDateQuickRangeChanges;
        public bool SuppressRegisterDateQuickRangeChanges
        {
            get { return _suppressRegisterDateQuickRangeChanges; }
            set
            {
                if (_suppressRegisterDateQuickRangeChanges == value)
                    return;

                _suppressRegisterDateQuickRangeChanges = value;
                SendPropertyChanged(nameof(SuppressRegisterDateQuickRangeChanges));
            }
        }


        /// <summary>
        /// Counterpart for the LastSavedDate quick-range group; likewise only stored and announced,
        /// with no setter here consulting it.
        /// </summary>
        private bool _suppressLastSavedDateQuickRangeChanges;
        public bool SuppressLastSavedDateQuickRangeChanges
        {
            get { return _suppressLastSavedDateQuickRangeChanges; }
            set
            {
                if (_suppressLastSavedDateQuickRangeChanges == value)
                    return;

                _suppressLastSavedDateQuickRangeChanges = value;
                SendPropertyChanged(nameof(SuppressLastSavedDateQuickRangeChanges));
            }
        }

        /// <summary>
        /// Keeps a handle to a dispatcher operation. This class never waits on, aborts or replaces
        /// it by itself, so the code that assigns the handle owns the operation's lifetime.
        /// </summary>
        System.Windows.Threading.DispatcherOperation _settingAllLabelsTask;
        public System.Windows.Threading.DispatcherOperation SettingAllLabelsTask
        {
            get
            {
                return _settingAllLabelsTask;
            }
            set
            {
                // Static object.Equals treats the same instance, or two nulls, as equal. Assigning
                // null therefore clears a stored handle and reaches SetProperty, but assigning
                // null again returns here.
                if (Equals(_settingAllLabelsTask, value))
                    return;

                SetProperty(ref _settingAllLabelsTask, value);
            }
        }

        /// <summary>
        /// Section expand flags start collapsed (false) and are independent, so opening one section
        /// through these setters never closes another.
        /// </summary>
        bool _expandFileSizeSection;
        public bool ExpandFileSizeSection
        {
            get { return _expandFileSizeSection; }
            set
            {
                if (_expandFileSizeSection == value)
                    return;

                SetProperty(ref _expandFileSizeSection, value);
            }
        }

        bool _expandDateSection;
        public bool ExpandDateSection
        {
            get { return _expandDateSection; }
            set
            {
                if (_expandDateSection == value)
                    return;

                SetProperty(ref _expandDateSection, value);
            }
        }

        bool _expandLabelSection;
        public bool ExpandLabelSection
        {
            get { return _expandLabelSection; }
            set { 
                if (_expandLabelSection == value)
                    return;

                SetProperty(ref _expandLabelSection, value);
            }
        }

        bool _expandAdvancedSection;
        public bool ExpandAdvancedSection
        {
            get { return _expandAdvancedSection; }
            set
            {
                if (_expandAdvancedSection == value)
                    return;

                SetProperty(ref _expandAdvancedSection, value);
            }
        }

        /// <summary>
        /// Defaults to true, which pairs with the MatchAll resource string that initialises
        /// _labelMatchText, so the flag and its text agree before any assignment.
        /// </summary>
        bool _labelMatchAll = true;
        public bool LabelMatchAll
        {
            get { return _labelMatchAll; }
            set
            {
                if (_labelMatchAll == value)
                    return;
                
                // The flag must be stored before LabelMatchText is recomputed, because the text is
                // picked from _labelMatchAll. For example, setting false stores false and then
                // selects the MatchAny resource; swapping the two lines would pick the text from
                // the old value.
                SetProperty(ref _labelMatchAll, value);
                // LabelMatchText is also publicly settable, so it mirrors this flag only for
                // changes made through this setter. A direct write to LabelMatchText is never
                // reflected back into LabelMatchAll.
                LabelMatchText = _labelMatchAll ? Properties.Resources.ProjectView_Tab_Filter_Label_MatchAll : Properties.Resources.ProjectView_Tab_Filter_Label_MatchAny;

                
            }
        }

        /// <summary>
        /// The tray and match-condition visibility flags are stored apart from the label data.
        /// Emptying FilterLabels or replacing AllLabels leaves them unchanged.
        /// </summary>
        bool _isLabelFilterSelectionTrayVisible;
        public bool IsLabelFilterSelectionTrayVisible
        {
            get { return _isLabelFilterSelectionTrayVisible;} 
            set
            {
                if (_isLabelFilterSelectionTrayVisible == value)
                    return;
                SetProperty(ref _isLabelFilterSelectionTrayVisible, value);
            }
        }

        bool _isLabelMatchConditionVisible;
        public bool IsLabelMatchConditionVisible
        {
            get { return _isLabelMatchConditionVisible; }
            set
            {
                if (_isLabelMatchConditionVisible == value)
                    return;
                SetProperty(ref _isLabelMatchConditionVisible, value);
            }
        }

        /// <summary>
        /// Initialised from the same resource that LabelMatchAll's setter chooses for true,
        /// matching that flag's default.
        /// </summary>
        string _labelMatchText = Properties.Resources.ProjectView_Tab_Filter_Label_MatchAll;
        public string LabelMatchText
        {
            get { return _labelMatchText; }
            set
            {
                // A value that differs only in letter case counts as equal, so it is not stored.
                // For example, with "abc" stored, assigning "ABC" returns here and "abc" stays.
                if (string.Equals(_labelMatchText, value, StringComparison.OrdinalIgnoreCase))
                    return;

                SetProperty(ref _labelMatchText, value);
            }
        }

        /// <summary>
        /// The group, administrator, project-config and mapping-config views are only stored and
        /// announced. This class never sets their filter, sort or source, and never refreshes them.
        /// </summary>
        ICollectionView _groupCollection;
        public ICollectionView GroupCollection
        {
            get { return _groupCollection; }
            set
            {
                // Object.Equals treats two nulls or the same instance as equal and otherwise
                // defers to the view's own Equals. Whether a new view over the same source counts
                // as a change therefore depends on that view's type.
                if (Equals(_groupCollection, value))
                    return;
                
                // Assigned directly rather than through SetProperty, then announced by name;
                // thanks to the early return above, assigning the same view again raises nothing.
                _groupCollection = value;
                SendPropertyChanged(nameof(GroupCollection));

            }
        }

        ICollectionView _administratorCollection;
        public ICollectionView AdministratorCollection
        {
            get { return _administratorCollection; }
            set
            {
                if (Equals(_administratorCollection, value))
                    return;

                _administratorCollection = value;
                SendPropertyChanged(nameof(AdministratorCollection));
            }
        }

        ICollectionView _projectConfigCollection;
        public ICollectionView ProjectConfigCollection
        {
            get { return _projectConfigCollection; }
            set
            {
                if (Equals(_projectConfigCollection, value))
                    return;

                _projectConfigCollection = value;
                SendPropertyChanged(nameof(ProjectConfigCollection));

            }
        }

        ICollectionView _mappingConfigCollection;
        public ICollectionView MappingConfigCollection
        {
            get { return _mappingConfigCollection; }
            set
            {
                if (Equals(_mappingConfigCollection, value))
                    return;

                _mappingConfigCollection = value;
                SendPropertyChanged(nameof(MappingConfigCollection));

            }
        }

        /// <summary>
        /// The location-type, workshared, size, file-size-trend and Revit-version lists are stored
        /// separately from the Selected* properties further down. Nothing here checks that a
        /// selection belongs to the current list, or clears the selection when a list is replaced.
        /// </summary>
        FilterDescriptionViewModelCollection _locationTypes;
        public FilterDescriptionViewModelCollection LocationTypes
        {
            get { return _locationTypes; }
            set
            {
                // For a type with no Equals override, object.Equals compares references. The early
                // return means SetProperty is not reached at all for an equal value.
                if (Equals(_locationTypes, value))
                    return;

                SetProperty(ref _locationTypes, value);
            }
        }

        FilterDescriptionViewModelCollection _worksharedCollection;
        public FilterDescriptionViewModelCollection WorksharedCollection
        {
            get { return _worksharedCollection; }
            set
            {
                if (Equals(_worksharedCollection, value))
                    return;

                SetProperty(ref _worksharedCollection, value);
            }
        }

        FilterDescriptionViewModelCollection _sizeCollection;
        public FilterDescriptionViewModelCollection SizeCollection
        {
            get { return _sizeCollection; }
            set
            {
                if (Equals(_sizeCollection, value))
                    return;

                SetProperty(ref _sizeCollection, value);
            }
        }

        FilterDescriptionViewModelCollection _fileSizeTrendCollection;
        public FilterDescriptionViewModelCollection FileSizeTrendCollection
        {
            get { return _fileSizeTrendCollection; }
            set
            {
                if (Equals(_fileSizeTrendCollection, value))
                    return;

                SetProperty(ref _fileSizeTrendCollection, value);
            }
        }

        FilterDescriptionViewModelCollection _revitVersionCollection;
        public FilterDescriptionViewModelCollection RevitVersionCollection
        {
            get { return _revitVersionCollection; }
            set
            {
                if (Equals(_revitVersionCollection, value))
                    return;

                SetProperty(ref _revitVersionCollection, value);
            }
        }

        /// <summary>
        /// Full label-category and label sets kept apart from FilterLabels. Assigning either one
        /// neither rebuilds nor resyncs FilterLabels, so keeping them consistent is the assigning
        /// code's job.
        /// </summary>
        ObservableCollection<Models.LabelCategory> _allLabelCategories;
        public ObservableCollection<Models.LabelCategory> AllLabelCategories
        {
            get
            {
                return _allLabelCategories;
            }
            set
            {
                // Same reference-based early return as FilterLabels: swapping in a new collection
                // notifies, while editing the current collection never passes through this setter.
                if (Equals(_allLabelCategories, value))
                    return;

                _allLabelCategories = value;
                SendPropertyChanged(nameof(AllLabelCategories));
            }
        }

        ObservableCollection<Models.Label> _allLabels;
        public ObservableCollection<Models.Label> AllLabels
        {
            get
            {
                return _allLabels;
            }
            set
            {
                if (Equals(_allLabels, value))
                    return;

                _allLabels = value;
                SendPropertyChanged(nameof(AllLabels));
            }
        }

        /// <summary>
        /// Treated as an opaque string; only ordinal, case-insensitive equality matters to this
        /// setter.
        /// </summary>
        string _tagsVersionGuid;
        public string TagsVersionGuid
        {
            get { return _tagsVersionGuid; }
            set
            {
                if (string.Equals(_tagsVersionGuid, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _tagsVersionGuid, value);
            }
        }

        /// <summary>
        /// Search and name fields hold the text exactly as given, with no trimming or validation.
        /// Null is a legal value, and assigning null while null is stored returns early, because
        /// string.Equals treats two nulls as equal.
        /// </summary>
        string _mainSearchText;
        public string MainSearchText
        {
            get { return _mainSearchText; }
            set
            {
                // Retyping the same text in another case, for example "abc" to "ABC", keeps "abc"
                // stored and raises nothing. A two-way binding may then show the new casing while
                // the property still holds the old.
                if (string.Equals(_mainSearchText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _mainSearchText, value);
            }
        }

        string _projectOrGroupName;
        public string ProjectOrGroupName
        {
            get { return _projectOrGroupName; }
            set
            {
                if (string.Equals(_projectOrGroupName, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _projectOrGroupName, value);
            }
        }

        string _projectLocation;
        public string ProjectLocation
        {
            get { return _projectLocation; }
            set
            {
                if (string.Equals(_projectLocation, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _projectLocation, value);
            }
        }

        string _registeredBy;
        public string RegisteredBy
        {
            get { return _registeredBy; }
            set
            {
                if (string.Equals(_registeredBy, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _registeredBy, value);
            }
        }

        string _lastSavedBy;
        public string LastSavedBy
        {
            get { return _lastSavedBy; }
            set
            {
                if (string.Equals(_lastSavedBy, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _lastSavedBy, value);
            }
        }

        /// <summary>
        /// Group search text, default text and SelectedGroup form one set. The administrator,
        /// project-config and mapping-config blocks below repeat this three-part pattern, and no
        /// setter here links a search text to its list or selection.
        /// </summary>
        string _groupSearchText;
        public string GroupSearchText
        {
            get { return _groupSearchText; }
            set
            {
                if (string.Equals(_groupSearchText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _groupSearchText, value);
            }
        }

        /// <summary>
        /// Selections compare with object.Equals, so equality follows FilterDescriptionViewModel's
        /// own Equals if it defines one. Clearing a selection to null reaches SetProperty only when
        /// a value was set.
        /// </summary>
        FilterDescriptionViewModel _selectedGroup;
        public FilterDescriptionViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if (Equals(_selectedGroup, value))
                    return;
                SetProperty(ref _selectedGroup, value);
            }
        }

        /// <summary>
        /// Only stored and announced; nothing here falls back to this text when SelectedGroup is
        /// null.
        /// </summary>
        string _defaultGroupText;
        public string DefaultGroupText
        {
            get { return _defaultGroupText; }
            set
            {
                if (string.Equals(_defaultGroupText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _defaultGroupText, value);
            }
        }

        string _administratorSearchText;
        public string AdministratorSearchText
        {
            get { return _administratorSearchText; }
            set
            {
                if (string.Equals(_administratorSearchText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _administratorSearchText, value);
            }
        }

        string _defaultAdministratorText;
        public string DefaultAdministratorText
        {
            get { return _defaultAdministratorText; }
            set
            {
                if (string.Equals(_defaultAdministratorText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _defaultAdministratorText, value);
            }
        }

        FilterDescriptionViewModel _selectedAdministrator;
        public FilterDescriptionViewModel SelectedAdministrator
        {
            get { return _selectedAdministrator; }
            set
            {
                if (Equals(_selectedAdministrator, value))
                    return;
                SetProperty(ref _selectedAdministrator, value);
            }
        }

        string _projectConfigSearchText;
        public string ProjectConfigSearchText
        {
            get { return _projectConfigSearchText; }
            set
            {
                if (string.Equals(_projectConfigSearchText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _projectConfigSearchText, value);
            }
        }

        string _defaultProjectConfigText;
        public string DefaultProjectConfigText
        {
            get { return _defaultProjectConfigText; }
            set
            {
                if (string.Equals(_defaultProjectConfigText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _defaultProjectConfigText, value);
            }
        }

        FilterDescriptionViewModel _selectedProjectConfig;
        public FilterDescriptionViewModel SelectedProjectConfig
        {
            get { return _selectedProjectConfig; }
            set
            {
                if (Equals(_selectedProjectConfig, value))
                    return;
                SetProperty(ref _selectedProjectConfig, value);
            }
        }

        string _mappingConfigSearchText;
        public string MappingConfigSearchText
        {
            get { return _mappingConfigSearchText; }
            set
            {
                if (string.Equals(_mappingConfigSearchText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _mappingConfigSearchText, value);
            }
        }

        string _defaultMappingConfigText;
        public string DefaultMappingConfigText
        {
            get { return _defaultMappingConfigText; }
            set
            {
                if (string.Equals(_defaultMappingConfigText, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _defaultMappingConfigText, value);
            }
        }

        FilterDescriptionViewModel _selectedMappingConfig;
        public FilterDescriptionViewModel SelectedMappingConfig
        {
            get { return _selectedMappingConfig; }
            set
            {
                if (Equals(_selectedMappingConfig, value))
                    return;
                SetProperty(ref _selectedMappingConfig, value);
            }
        }

        FilterDescriptionViewModel _selectedLocationType;
        public FilterDescriptionViewModel SelectedLocationType
        {
            get { return _selectedLocationType; }
            set
            {
                if (Equals(_selectedLocationType, value))
                    return;
                SetProperty(ref _selectedLocationType, value);
            }
        }

        FilterDescriptionViewModel _selectedRevitVersion;
        public FilterDescriptionViewModel SelectedRevitVersion
        {
            get { return _selectedRevitVersion; }
            set
            {
                if (Equals(_selectedRevitVersion, value))
                    return;
                SetProperty(ref _selectedRevitVersion, value);
            }
        }

        FilterDescriptionViewModel _selectedFileSize;
        public FilterDescriptionViewModel SelectedFileSize
        {
            get { return _selectedFileSize; }
            set
            {
                if (Equals(_selectedFileSize, value))
                    return;
                SetProperty(ref _selectedFileSize, value);
            }
        }

        FilterDescriptionViewModel _selectedFileSizeTrend;
        public FilterDescriptionViewModel SelectedFileSizeTrend
        {
            get { return _selectedFileSizeTrend; }
            set
            {
                if (Equals(_selectedFileSizeTrend, value))
                    return;
                SetProperty(ref _selectedFileSizeTrend, value);
            }
        }


        #region Checkboxes

        /// <summary>
        /// Show-only checkboxes are independent flags defaulting to false. This class combines none
        /// of them with each other or with the date and label settings.
        /// </summary>
        bool _showArchivedProjects;
        public bool ShowArchivedProjects
        {
            get { return _showArchivedProjects; }
            set
            {
                if (_showArchivedProjects == value)
                    return;
                SetProperty(ref _showArchivedProjects, value);
            }
        }

        bool _showOnlyMyProjects;
        public bool ShowOnlyMyProjects
        {
            get { return _showOnlyMyProjects; }
            set
            {
                if (_showOnlyMyProjects == value)
                    return;
                SetProperty(ref _showOnlyMyProjects, value);
            }
        }

        bool _showOverridenProjects;
        /// <summary>
        /// Backed by _showOverridenProjects, whose spelling differs from the property's. A rename
        /// or search has to cover both names.
        /// </summary>
        public bool ShowOverrideProjects
        {
            get { return _showOverridenProjects; }
            set
            {
                if (_showOverridenProjects == value)
                    return;
                SetProperty(ref _showOverridenProjects, value);
            }
        }

        bool _showCurrentlyOpenProjects;
        public bool ShowCurrentlyOpenProjects
        {
            get { return _showCurrentlyOpenProjects; }
            set
            {
                if (_showCurrentlyOpenProjects == value)
                    return;
                SetProperty(ref _showCurrentlyOpenProjects, value);
            }
        }

        #endregion

        #region Register Date Checkboxes

        /// <summary>
        /// Register-date quick ranges are four independent flags (last 7, 30 and 90 days, and last
        /// month). Setting one leaves the others as they were, so several can be true at once.
        /// </summary>
        bool _registerDateLast7Days;
        public bool RegisterDateLast7Days
        {
            get
            {
                return _registerDateLast7Days;
            }
            set
            {
                if (_registerDateLast7Days == value)
                    return;
                SetProperty(ref _registerDateLast7Days, value);
            }
        }

        bool _registerDateLast30Days;
        public bool RegisterDateLast30Days
        {
            get
            {
                return _registerDateLast30Days;
            }
            set
            {
                if (_registerDateLast30Days == value)
                    return;
                SetProperty(ref _registerDateLast30Days, value);
            }
        }

        bool _registerDateLastMonth;
        public bool RegisterDateLastMonth
        {
            get
            {
                return _registerDateLastMonth;
            }
            set
            {

                if (_registerDateLastMonth == value)
                    return;
                SetProperty(ref _registerDateLastMonth, value);
            }
        }

        bool _registerDateLast90Days;
        public bool RegisterDateLast90Days
        {
            get
            {
                return _registerDateLast90Days;
            }
            set
            {
                if (_registerDateLast90Days == value)
                    return;
                SetProperty(ref _registerDateLast90Days, value);
            }
        }

        /// <summary>
        /// Both bounds are kept as strings, not DateTime. No parsing, format check or
        /// from-before-to check happens here, so an unparsable or reversed range is stored exactly
        /// as given.
        /// </summary>
        string _registeredFromDate;
        public string RegisteredFromDate
        {
            get { return _registeredFromDate; }
            set
            {
                // The case-insensitive comparison applies to date text as well, so input that
                // differs only in letter case, such as a month name typed in another case, is not
                // stored.
                if (string.Equals(_registeredFromDate, value, StringComparison.OrdinalIgnoreCase))
                    return;
                SetProperty(ref _registeredFromDate, value);
            }
        }

        string _registeredToDate;
        public string RegisteredToDate
        {
            get { return _registeredToDate; }
            set
            {
                if (string.Equals(_registeredToDate, value, StringComparison.OrdinalIgnoreCase))
                    return;
                SetProperty(ref _registeredToDate, value);
            }
        }

        #endregion

        #region Last Saved Date Checkboxes

        /// <summary>
        /// Last-saved quick ranges offer six independent flags: today, yesterday, last 2 days, last
        /// 7 days, last 30 days and last month. None of them clears another when set.
        /// </summary>
        bool _lastSavedDateToday;
        public bool LastSavedDateToday
        {
            get
            {
                return _lastSavedDateToday;
            }
            set
            {
                if (_lastSavedDateToday == value)
                    return;
                SetProperty(ref _lastSavedDateToday, value);
            }
        }

        bool _lastSavedDateYesterday;
        public bool LastSavedDateYesterday
        {
            get
            {
                return _lastSavedDateYesterday;
            }
            set
            {
                if (_lastSavedDateYesterday == value)
                    return;
                SetProperty(ref _lastSavedDateYesterday, value);
            }
        }

        bool _lastSavedDateLast2Days;
        public bool LastSavedDateLast2Days
        {
            get
            {
                return _lastSavedDateLast2Days;
            }
            set
            {

                if (_lastSavedDateLast2Days == value)
                    return;
                SetProperty(ref _lastSavedDateLast2Days, value);
            }
        }

        bool _lastSavedDateLast7Days;
        public bool LastSavedDateLast7Days
        {
            get
            {
                return _lastSavedDateLast7Days;
            }
            set
            {
                if (_lastSavedDateLast7Days == value)
                    return;
                SetProperty(ref _lastSavedDateLast7Days, value);
            }
        }

        bool _lastSavedDateLast30Days;
        public bool LastSavedDateLast30Days
        {
            get
            {
                return _lastSavedDateLast30Days;
            }
            set
            {
                if (_lastSavedDateLast30Days == value)
                    return;
                SetProperty(ref _lastSavedDateLast30Days, value);
            }
        }

        bool _lastSavedDateLastMonth;
        public bool LastSavedDateLastMonth
        {
            get
            {
                return _lastSavedDateLastMonth;
            }
            set
            {

                if (_lastSavedDateLastMonth == value)
                    return;
                SetProperty(ref _lastSavedDateLastMonth, value);
            }
        }

        /// <summary>
        /// Same handling as the register-date bounds: the text is stored unparsed, and the early
        /// return is case-insensitive.
        /// </summary>
        string _lastSavedFromDate;
        public string LastSavedFromDate
        {
            get { return _lastSavedFromDate; }
            set
            {
                if (string.Equals(_lastSavedFromDate, value, StringComparison.OrdinalIgnoreCase))
                    return;
                SetProperty(ref _lastSavedFromDate, value);
            }
        }

        string _lastSavedToDate;
        public string LastSavedToDate
        {
            get { return _lastSavedToDate; }
            set
            {
                if (string.Equals(_lastSavedToDate, value, StringComparison.OrdinalIgnoreCase))
                    return;
                // As with every other setter, an equal value returns before SetProperty, so
                // writing the same text again makes no further call into the base class.
                SetProperty(ref _lastSavedToDate, value);
            }
        }

        #endregion

    }
}
