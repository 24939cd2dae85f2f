/*
 * Holds the saved settings of one project-list tab (type, order, owner email, search text, sorts,
 * filter, column layout and audit fields) and the filter object it carries, both serialized to
 * JSON by Newtonsoft.Json. Every property setter skips unchanged values and otherwise raises
 * change notifications through NotifyPropertyBase, also for the computed properties that depend on
 * it, such as TabName, HasActiveFilters and SaveToolTip. Static factories build the default tab,
 * duplicates and new user tabs. Acquire copies the editable fields of another instance into this
 * one and merges its filter into the existing ProjectFilter.
 */
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Extensions;

namespace Soap.Models
{
    [Serializable]
    public class CustomTabSettings : NotifyPropertyBase
    {
        /// <summary>
        /// The six prebuilt-tab codes that TabName matches against Code; any other Code value,
        /// including null, leaves TabName equal to Name.
        /// </summary>
        private const string PrebuildTab_AllTemplate_Code = "AllTemplates";
        private const string PrebuildTab_CurrentlyOpened_Code = "CurrentlyOpened";
        private const string PrebuildTab_CloudModels_Code = "CloudModels";
        private const string PrebuildTab_MyProject_Code = "MyProjects";
        private const string PrebuildTab_OverriddenProject_Code = "OverriddenProjects";
        private const string PrebuildTab_LocalModel_Code = "LocalModels";

        public CustomTabSettings() { }

        /// <summary>
        /// Every parameter is optional and is assigned through its property setter, so each one
        /// raises change notifications. The UI-only flags (IsDefault, IsChecked, IsEnabled and the
        /// others) are left at false.
        /// </summary>
        public CustomTabSettings(string customTabGuid = null, int? projectType = null, int? orderNumber = null, string name = null, string email = null,
            bool? isPrivate = null, bool? isLocked = null, bool? isRemoved = null, string code = null, string searchText = null, IList<OrderDirection> sorts = null,
            ProjectFilter filter = null, IList<ColumnConfig> columnConfigs = null, string modifiedBy = null, DateTime? modifiedDate = null, string createdBy = null, DateTime? createdDate = null)
        {
            CustomTabGuid = customTabGuid;
            ProjectType = projectType;
            OrderNumber = orderNumber;
            Name = name;
            Email = email;
            IsPrivate = isPrivate;
            IsLocked = isLocked;
            IsRemoved = isRemoved;
            Code = code;
            SearchText = searchText;
            Sorts = sorts;
            Filter = filter;
            ColumnConfigs = columnConfigs;
            ModifiedBy = modifiedBy;
            ModifiedDate = modifiedDate;
            CreatedBy = createdBy;
            CreatedDate = createdDate;
        }

        #region Private Fields
        /// <summary>
        /// Backing fields for the UI-state properties. They have no JsonProperty attribute, unlike
        /// the fields below, which back the serialized settings.
        /// </summary>
        private bool _isDefault;
        private bool _isDeleted;
        private bool _isDirty;
        private bool _isChecked;
        private bool _isEnabled;
        private string _customTabGuid;
        private int? _projectType;
        private int? _orderNumber;
        private string _name;
        private string _email;
        private bool? _isPrivate;
        private bool? _isLocked;
        private bool? _isRemoved;
        private string _code;
        private string _searchText;
        private IList<OrderDirection> _sorts;
        private ProjectFilter _filter;
        private IList<ColumnConfig> _columnConfigs;
        private string _modifiedBy;
        private DateTime? _modifiedDate;
        private string _createdBy;
        private DateTime? _createdDate;
        #endregion

        #region Public Properties
        [JsonProperty(PropertyName = "CustomTabGuid")]
        public string CustomTabGuid
        {
            get => _customTabGuid;
            set
            {
                // An ordinal comparison: a value that differs only in case counts as a change and
                // raises a notification.
                if (string.Equals(_customTabGuid, value, StringComparison.Ordinal)) return;
                _customTabGuid = value;
                RefreshPropertiesOnUIThread(nameof(CustomTabGuid));
            }
        }


        [JsonProperty(PropertyName = "ProjectType")]
        public int? ProjectType
        {
            get => _projectType;
            set
            {
                if (this._projectType == value) return;
                this._projectType = value;
                // CustomTabType is derived from ProjectType, so it is notified together with
                // ProjectType.
                RefreshPropertiesOnUIThread(nameof(CustomTabType), nameof(ProjectType));
            }
        }


        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get => _orderNumber;
            set
            {
                if (this._orderNumber == value) return;
                this._orderNumber = value;
                RefreshPropertiesOnUIThread(nameof(OrderNumber));
            }
        }


        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(this._name, value, StringComparison.Ordinal)) return;
                this._name = value;
                // TabName depends on both Name and Code, so a change to either one refreshes it.
                RefreshPropertiesOnUIThread(nameof(TabName), nameof(Name));
            }
        }


        [JsonProperty(PropertyName = "Email")]
        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(this._email, value, StringComparison.Ordinal)) return;
                this._email = value;
                RefreshPropertiesOnUIThread(nameof(Email));
            }
        }


        [JsonProperty(PropertyName = "IsPrivate")]
        public bool? IsPrivate
        {
            get => _isPrivate;
            set
            {
                if (this._isPrivate == value) return;
                this._isPrivate = value;
                RefreshPropertiesOnUIThread(nameof(IsPrivateTab), nameof(IsPrivate));
            }
        }


        [JsonProperty(PropertyName = "IsLocked")]
        public bool? IsLocked
        {
            get => _isLocked;
            set
            {
                if (this._isLocked == value) return;
                this._isLocked = value;
                // IsLocked feeds IsPrebuild, and through it SaveToolTip, so both are notified
                // together with IsLocked.
                RefreshPropertiesOnUIThread(nameof(IsPrebuild), nameof(SaveToolTip), nameof(IsLocked));
            }
        }


        [JsonProperty(PropertyName = "IsRemoved")]
        public bool? IsRemoved
        {
            get => _isRemoved;
            set
            {
                if (this._isRemoved == value) return;
                this._isRemoved = value;
                // IsPrebuildRemoved is IsRemoved with null read as false.
                RefreshPropertiesOnUIThread(nameof(IsPrebuildRemoved), nameof(IsRemoved));
            }
        }


        [JsonProperty(PropertyName = "Code")]
        public string Code
        {
            get => this._code;
            set
            {
                // For strings, == is an ordinal comparison, the same test the other string setters
                // make with string.Equals.
                if (this._code == value) return;
                this._code = value;
                RefreshPropertiesOnUIThread(nameof(TabName), nameof(Code));
            }
        }


        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(this._searchText, value, StringComparison.Ordinal)) return;
                this._searchText = value;
                // A change to the search text can switch HasActiveFilters, so that property is
                // refreshed as well.
                RefreshPropertiesOnUIThread(nameof(HasActiveFilters), nameof(SearchText));
            }
        }


        [JsonProperty(PropertyName = "Sorts")]
        public IList<OrderDirection> Sorts
        {
            get => _sorts;
            set
            {
                // object.Equals falls back to the list's own Equals. For List<T> that compares
                // references, so assigning a new list with the same items still counts as a
                // change.
                if (Equals(this._sorts, value)) return;
                this._sorts = value;
                RefreshPropertiesOnUIThread(nameof(Sorts));
            }
        }


        [JsonProperty(PropertyName = "Filter")]
        public ProjectFilter Filter
        {
            get => _filter;
            set
            {
                if (Equals(this._filter, value)) return;
                this._filter = value;
                // Replacing the Filter object refreshes HasActiveFilters. Changes made inside the
                // existing ProjectFilter raise that object's own notifications, not this one.
                RefreshPropertiesOnUIThread(nameof(HasActiveFilters), nameof(Filter));
            }
        }


        [JsonProperty(PropertyName = "ColumnConfigs")]
        public IList<ColumnConfig> ColumnConfigs
        {
            get => _columnConfigs;
            set
            {
                if (Equals(this._columnConfigs, value)) return;
                this._columnConfigs = value;
                RefreshPropertiesOnUIThread(nameof(ColumnConfigs));
            }
        }


        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy
        {
            get => _modifiedBy;
            set
            {
                if (string.Equals(this._modifiedBy, value, StringComparison.Ordinal)) return;
                this._modifiedBy = value;
                RefreshPropertiesOnUIThread(nameof(ModifiedBy));
            }
        }


        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate
        {
            get => _modifiedDate;
            set
            {
                if (this._modifiedDate == value) return;
                this._modifiedDate = value;
                RefreshPropertiesOnUIThread(nameof(ModifiedDate));
            }
        }


        [JsonProperty(PropertyName = "CreatedBy")]
        public string CreatedBy
        {
            get => _createdBy;
            set
            {
                if (string.Equals(this._createdBy, value, StringComparison.Ordinal)) return;
                this._createdBy = value;
                RefreshPropertiesOnUIThread(nameof(CreatedBy));
            }
        }


        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get => _createdDate;
            set
            {
                if (this._createdDate == value) return;
                this._createdDate = value;
                RefreshPropertiesOnUIThread(nameof(CreatedDate));
            }
        }
        #endregion


        /// <summary>
        /// A plain cast of the nullable int: it throws InvalidOperationException when ProjectType
        /// is null, and it passes through values that no enum member defines.
        /// </summary>
        public CustomTabType CustomTabType => (CustomTabType)ProjectType.Value;

        /// <summary>
        /// Maps Code to the localized resource name of a prebuilt tab. The resource text is
        /// returned only when Name equals it, ignoring case, which gives Name the resource's exact
        /// spelling. If Code is unknown, or Name differs from the resource text in more than case,
        /// Name is returned as it stands.
        /// </summary>
        public string TabName
        {
            get
            {
                string prebuildName = null;
                switch (Code)
                {
                    case PrebuildTab_AllTemplate_Code:
                        prebuildName = Resources.ProjectView_Tab_AllTemplates;
                        break;

                    case PrebuildTab_CurrentlyOpened_Code:
                        prebuildName = Resources.ProjectView_Tab_CurrentlyOpened;
                        break;

                    case PrebuildTab_CloudModels_Code:
                        prebuildName = Resources.ProjectView_Tab_CloudModels;
                        break;

                    case PrebuildTab_MyProject_Code:
                        prebuildName = Resources.ProjectView_Tab_MyProjects;
                        break;

                    case PrebuildTab_OverriddenProject_Code:
                        prebuildName = Resources.ProjectView_Tab_OverriddenProjects;
                        break;

                    case PrebuildTab_LocalModel_Code:
                        prebuildName = Resources.ProjectView_Tab_LocalModels;
                        break;
                }

                // Example: with Code "CloudModels", a Name that matches
                // ProjectView_Tab_CloudModels apart from case yields the resource string. With
                // Code null, prebuildName stays null and Name is returned.
                return string.IsNullOrWhiteSpace(prebuildName) || !string.Equals(Name, prebuildName, StringComparison.OrdinalIgnoreCase) ? Name : prebuildName;
            }
        }

        /// <summary>
        /// A null IsLocked counts as not prebuilt. The same null-as-false rule applies to
        /// IsPrivateTab and IsPrebuildRemoved.
        /// </summary>
        public bool IsPrebuild => IsLocked.GetValueOrDefault();

        public bool IsPrivateTab => IsPrivate.GetValueOrDefault();

        public bool IsPrebuildRemoved => IsRemoved.GetValueOrDefault();


        /// <summary>
        /// True when the search text holds anything besides whitespace, or when any of the three
        /// filter collections has an entry. Each null link in the ?. chains yields null, which
        /// GetValueOrDefault turns into false. Example: SearchText "  " and a Filter whose lists
        /// are all empty give false.
        /// </summary>
        public bool HasActiveFilters => !string.IsNullOrWhiteSpace(SearchText) || (Filter?.Filters?.Any()).GetValueOrDefault() || (Filter?.RangeFilters?.Any()).GetValueOrDefault() || (Filter?.TagFilter?.LabelsGuid?.Any()).GetValueOrDefault();


        #region UI State Properties

        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                if (this._isDefault == value) return;
                this._isDefault = value;
                RefreshPropertiesOnUIThread(nameof(SaveToolTip), nameof(IsDefault));
            }
        }


        public bool IsDeleted
        {
            get => _isDeleted;
            set
            {
                if (this._isDeleted == value) return;
                this._isDeleted = value;
                RefreshPropertiesOnUIThread(nameof(IsDeleted));
            }
        }


        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (this._isDirty == value) return;
                // SetProperty receives the field by ref and stores the value. The equality check
                // above returns early, so it is reached only with a new value.
                SetProperty(ref _isDirty, value);
            }
        }


        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (this._isChecked == value) return;
                this._isChecked = value;
                RefreshPropertiesOnUIThread(nameof(IsChecked));
                // Raises the IsChecked notification through a second base-class path, after the
                // UI-thread refresh on the line above.
                RefreshProperty(nameof(IsChecked));
            }
        }


        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (this._isEnabled == value) return;
                this._isEnabled = value;
                RefreshPropertiesOnUIThread(nameof(IsEnabled));
                RefreshProperty(nameof(IsEnabled));
            }
        }


        /// <summary>
        /// Shows the guardian-tab tooltip unless the tab is neither default nor prebuilt. Example:
        /// IsDefault false with IsLocked true still gives the guardian text. The IsDefault and
        /// IsLocked setters notify this property.
        /// </summary>
        public string SaveToolTip
        {
            get
            {
                var tooltip = Resources.ProjectView_GuardianTab_SaveButton_Tooltip;
                if (IsDefault == false && IsPrebuild == false)
                    tooltip = Resources.ProjectView_CustomTab_SaveButton_Tooltip;

                return tooltip;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks if the current custom tab being created is owned by the logged in user
        /// </summary>
        public bool MyCustomTab()
        {
            // Lower-cases both sides with the invariant culture, so the comparison ignores case. A
            // null Email makes the left side null, so the result is false whenever the adapter
            // email is set.
            return Email?.ToLowerInvariant() == CustomTabSettingAdapter.Email.ToLowerInvariant();
        }
        /// <summary>
        /// Passing false clears the flag. The check keeps an unchanged value from reaching the
        /// setter.
        /// </summary>
        public void MarkAsDirty(bool isDirty = true)
        {
            if (IsDirty != isDirty)
            {
                IsDirty = isDirty;
            }
        }
        /// <summary>
        /// Returns the result of the DeepClone extension method from Soap.Extensions, applied to
        /// this instance.
        /// </summary>
        public CustomTabSettings Clone()
        {
            return this.DeepClone();
        }

        #endregion

        #region SoFar Methods

        /// <summary>
        /// Builds the default project tab with "Default" as author, UtcNow timestamps, empty sort
        /// and column lists and the default filter, and returns it through ListUtils.New. Unlike
        /// GetDefaultTab, it sets no UI flags and adds no default columns or sorts.
        /// </summary>
        public static List<CustomTabSettings> DefaultTab()
        {
            var defaultTab = new CustomTabSettings
            {
                CustomTabGuid = "Default-Project-Tab",
                ProjectType = (int)CustomTabType.Project,
                OrderNumber = 1,
                Name = CustomTabSettingAdapter.ModelsTabName,
                SearchText = string.Empty,
                Sorts = new List<OrderDirection>(),
                Filter = ProjectFilter.GetDefault(),
                ColumnConfigs = new List<ColumnConfig>(),
                CreatedBy = "Default",
                CreatedDate = DateTime.UtcNow,
                ModifiedBy = "Default",
                ModifiedDate = DateTime.UtcNow
            };

            return ListUtils.New(defaultTab);
        }

        /// <summary>
        /// Returns a default project tab
        /// </summary>
        public static CustomTabSettings GetDefaultTab()
        {
            return new CustomTabSettings
            {
                CustomTabGuid = "Default-Project-Tab",
                Name = CustomTabSettingAdapter.ModelsTabName,
                ProjectType = (int)CustomTabType.Project,
                OrderNumber = 1,
                IsDefault = true,
                IsChecked = true,
                IsLocked = false,
                IsPrivate = false,
                Code = null,
                Email = null,
                ColumnConfigs = ColumnConfig.Create(CustomTabSettingAdapter.GetDefaultColumnConfiguration()),
                Filter = ProjectFilter.GetDefault(),
                Sorts = OrderDirection.GetDefaultOrderDirections(),
                IsEnabled = true
            };
        }

        /// <summary>
        /// Duplicates a project/model tab
        /// </summary>
        public static CustomTabSettings Duplicate(CustomTabSettings existingCustomTabSetting, string newName, bool isPrivate, int newOrderNumber)
        {
            // The copy gets a fresh GUID and the current user as owner, creator and modifier. Its
            // search text, sorts, filter and columns come from the existing tab. IsLocked false
            // and Code null mark it as a user tab rather than a prebuilt one. CreatedDate and
            // ModifiedDate are left null.
            var username = CustomTabSettingAdapter.UserName;
            var newCustomTabSetting = new CustomTabSettings()
            {
                CustomTabGuid = System.Guid.NewGuid().ToString(),
                ProjectType = existingCustomTabSetting.ProjectType,
                OrderNumber = newOrderNumber,
                Name = newName,
                Email = CustomTabSettingAdapter.Email,
                IsPrivate = isPrivate,
                SearchText = existingCustomTabSetting.SearchText,
                Sorts = existingCustomTabSetting.Sorts,
                Filter = existingCustomTabSetting.Filter,
                ColumnConfigs = existingCustomTabSetting.ColumnConfigs,
                CreatedBy = username,
                ModifiedBy = username,
                IsLocked = false,
                Code = null,
                IsEnabled = true
            };

            // The object initializer assigned the existing tab's Sorts, Filter and ColumnConfigs
            // by reference. The value returned is the DeepClone result for that new tab.
            return newCustomTabSetting.Clone();
        }
        /// <summary>
        /// Unlike Duplicate, the columns always start from the adapter's default column
        /// configuration, and the tab type, search text and sorts come from the arguments instead
        /// of an existing tab. The new tab is checked, enabled, not default and owned by the
        /// current user.
        /// </summary>
        public static CustomTabSettings NewWithClone(CustomTabType tabType, string name, int newOrderNumber, string searchText, string code, bool isPrivate, List<OrderDirection> sortDirections, ProjectFilter projectFilter)
        {
            var userName = CustomTabSettingAdapter.UserName;
            var columnConfig = ColumnConfig.Create(CustomTabSettingAdapter.GetDefaultColumnConfiguration());
            var newTab = new CustomTabSettings
            {
                IsDefault = false,
                CustomTabGuid = System.Guid.NewGuid().ToString(),
                ProjectType = (int)tabType,
                OrderNumber = newOrderNumber,
                IsChecked = true,
                Name = name,
                Email = CustomTabSettingAdapter.Email,
                IsPrivate = isPrivate,
                SearchText = searchText,
                Sorts = sortDirections,
                Filter = projectFilter ?? ProjectFilter.GetDefault(),
                ColumnConfigs = columnConfig,
                CreatedBy = userName,
                ModifiedBy = userName,                
                IsLocked = false,
                Code = null,
                IsEnabled = true
            };

            // A null projectFilter falls back to the default filter. code is not used: as in
            // Duplicate, a tab the user makes gets no Code, which marks the prebuilt tabs. The
            // returned clone keeps the new tab from sharing the caller's sortDirections list and
            // projectFilter.
            return newTab.Clone();
        }

        /// <summary>
        /// Copies the user-editable fields and the modification audit fields from the given tab.
        /// Identity and origin (CustomTabGuid, ProjectType, IsLocked, Code, CreatedBy, CreatedDate)
        /// stay unchanged, and so do the UI flags. Each assignment goes through a setter and
        /// notifies only when the value changes.
        /// </summary>
        public void Acquire(CustomTabSettings updatedCustomTabSettings)
        {
            OrderNumber = updatedCustomTabSettings.OrderNumber;
            Name = updatedCustomTabSettings.Name;
            Email = updatedCustomTabSettings.Email;
            IsPrivate = updatedCustomTabSettings.IsPrivate;
            SearchText = updatedCustomTabSettings.SearchText;
            Sorts = updatedCustomTabSettings.Sorts;

            // The filter is merged into this tab's own ProjectFilter instead of being replaced, so
            // this tab keeps its Filter object. It is created first when missing, because
            // Filter.Acquire needs an instance.
            if (Filter == null)
            {
                Filter = new ProjectFilter();
            }
            // If the incoming Filter is null, ProjectFilter.Acquire sets all three filter parts to
            // null instead of leaving them as they were.
            Filter.Acquire(updatedCustomTabSettings?.Filter);

            ColumnConfigs = updatedCustomTabSettings.ColumnConfigs;
            ModifiedBy = updatedCustomTabSettings.ModifiedBy;
            ModifiedDate = updatedCustomTabSettings.ModifiedDate;
        }

        /// <summary>
        /// Set the column config of the current <see cref="CustomTabSettings"/>
        /// </summary>
        public void SetColumnConfig(List<ColumnProfile> visibleColumnsProfile)
        {
            // Replaces the whole column list with one built from the visible column profiles. The
            // overload below builds it from plain column names.
            ColumnConfigs = ColumnConfig.Create(visibleColumnsProfile);
        }

        public void SetColumnConfig(List<string> columnNames)
        {
            ColumnConfigs = ColumnConfig.Create(columnNames);
        }

        /// <summary>
        /// Copies the fields one by one into a new instance. Sorts, Filter and ColumnConfigs are
        /// assigned by reference, so both tabs share those objects. IsRemoved, IsDefault, IsDeleted
        /// and IsDirty are not copied and stay at their defaults.
        /// </summary>
        public static CustomTabSettings Create(CustomTabSettings updatedSetting)
        {
            var createdTab = new CustomTabSettings
            {
                CustomTabGuid = updatedSetting.CustomTabGuid,
                ProjectType = updatedSetting.ProjectType,
                OrderNumber = updatedSetting.OrderNumber,
                Name = updatedSetting.Name,
                Email = updatedSetting.Email,
                IsPrivate = updatedSetting.IsPrivate,
                IsLocked = updatedSetting.IsLocked,
                Code = updatedSetting.Code,
                SearchText = updatedSetting.SearchText,
                Sorts = updatedSetting.Sorts,
                Filter = updatedSetting.Filter,
                ColumnConfigs = updatedSetting.ColumnConfigs,
                ModifiedBy = updatedSetting.ModifiedBy,
                ModifiedDate = updatedSetting.ModifiedDate,
                CreatedBy = updatedSetting.CreatedBy,
                CreatedDate = updatedSetting.CreatedDate,
                IsEnabled = updatedSetting.IsEnabled,
                IsChecked = updatedSetting.IsChecked
            };
            return createdTab;
        }

        /// <summary>
        /// Returns a default custom tab from a TabProfile
        /// </summary>
        [Obsolete("This method is not used anymore.", true)]
        public static CustomTabSettings CreateDefaultTabFromProfile(TabProfile tabProfile)
        {
            // The Obsolete attribute with error set to true turns any call to this method into a
            // compile error.
            var defaultTabSettings = new CustomTabSettings
            {
                CustomTabGuid = tabProfile.TabGuid,
                OrderNumber = tabProfile.TabOrder,
                IsDefault = tabProfile.IsDefault,
                IsChecked = tabProfile.IsChecked
            };

            // Only the two default GUIDs get a name and a type. Any other GUID leaves Name and
            // ProjectType null, and CustomTabType then throws when read.
            switch (tabProfile.TabGuid)
            {
                case "Default-Project-Tab":
                    defaultTabSettings.Name = CustomTabSettingAdapter.ModelsTabName;
                    defaultTabSettings.ProjectType = (int)CustomTabType.Project;
                    break;

                case "Default-Template-Tab":
                    defaultTabSettings.Name = CustomTabSettingAdapter.TemplatesTabName;
                    defaultTabSettings.ProjectType = (int)CustomTabType.Template;
                    break;
            }

            defaultTabSettings.SetColumnConfig(tabProfile.ColumnProfiles);

            return defaultTabSettings;
        }

        #endregion
    }


    /// <summary>
    /// The filter part of a tab's settings: value filters, range filters and a tag filter.
    /// CustomTabSettings.HasActiveFilters reads all three. Setters follow the same
    /// change-check-then-notify pattern as CustomTabSettings.
    /// </summary>
    [Serializable]
    public class ProjectFilter : NotifyPropertyBase
    {
        #region Public Properties
        [JsonProperty(PropertyName = nameof(Filters))]
        public IList<CustomFilter> Filters
        {
            get => _filters;
            set
            {
                // For List<T> values, Equals compares references, so a new list with the same
                // contents still raises Filters.
                if (Equals(this._filters, value)) return;
                this._filters = value;
                RefreshPropertiesOnUIThread(nameof(Filters));
            }
        }
        private IList<CustomFilter> _filters;


        [JsonProperty(PropertyName = nameof(RangeFilters))]
        public IList<CustomRangeFilter> RangeFilters
        {
            get => _rangeFilters;
            set
            {
                if (Equals(this._rangeFilters, value)) return;
                this._rangeFilters = value;
                RefreshPropertiesOnUIThread(nameof(RangeFilters));
            }
        }
        private IList<CustomRangeFilter> _rangeFilters;


        [JsonProperty(PropertyName = nameof(TagFilter))]
        public CustomTagFilter TagFilter
        {
            get => _tagFilter;
            set
            {
                if (Equals(this._tagFilter, value)) return;
                this._tagFilter = value;
                RefreshPropertiesOnUIThread(nameof(TagFilter));
            }
        }
        private CustomTagFilter _tagFilter;
        #endregion

        #region Static methods
        /// <summary>
        /// Empty value and range lists plus the default tag filter. HasActiveFilters reads this as
        /// having no filters, as long as the default tag filter has no label GUIDs.
        /// </summary>
        public static ProjectFilter GetDefault()
        {
            return new ProjectFilter
            {
                Filters = new List<CustomFilter>(),
                RangeFilters = new List<CustomRangeFilter>(),
                TagFilter = CustomTagFilter.GetDefault()
            };
        }


        /// <summary>
        /// Assigns the other filter's collections by reference, so both filters share the same
        /// lists afterwards. A null argument clears all three parts to null.
        /// </summary>
        public void Acquire(ProjectFilter updatedProjectFilter)
        {
            Filters = updatedProjectFilter?.Filters;
            RangeFilters = updatedProjectFilter?.RangeFilters;
            TagFilter = updatedProjectFilter?.TagFilter;
        }
        #endregion

        #region Constructors
        public ProjectFilter() { }
        /// <summary>
        /// Unlike GetDefault, an omitted argument leaves its part null, not empty.
        /// </summary>
        public ProjectFilter(IList<CustomFilter> filters = null, IList<CustomRangeFilter> rangeFilters = null,
            CustomTagFilter tagFilter = null)
        {
            Filters = filters;
            RangeFilters = rangeFilters;
            TagFilter = tagFilter;
        }
        #endregion
    }
}
