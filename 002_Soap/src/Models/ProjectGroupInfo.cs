/*
 * Holds one named group of projects as a change-notifying model: its audit and cloud metadata,
 * serialized to JSON under the property names, plus a child list of ProjectInfo. Every stored
 * property's setter does nothing on an equal value; otherwise it stores the value and raises
 * notifications for itself and for any derived display property that reads it. Factories build
 * groups from a search result, from another group with or without its children, or as the fixed
 * "Currently Open" group, and AcquireBasicInfo merges another group into this one. The search,
 * visibility and count helpers run over this state; ModelCount feeds GroupDisplayName, so callers
 * must run one of the Refresh…Count methods after changing Projects for the shown number to match.
 */
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;

namespace Soap.Models
{
    [Serializable]
    public class ProjectGroupInfo : NotifyPropertyBase
    {
        #region Additional

        /// <summary>
        /// Fixed identity of the default group: CreateCurrentOpenGroup puts it in GroupGuid and
        /// DefaultGroupName in Name, so the default group can be recognised by its guid.
        /// </summary>
        public const string DefaultGroupGuid = "Default-Currently-OpenedProject-Group";
        public const string DefaultGroupName = "Currently Open";

        #endregion Additional

        #region Properties
        /// <summary>
        /// Backing store for the number shown in GroupDisplayName. It is set only by the
        /// Refresh…Count methods and by callers, and is never derived from Projects automatically.
        /// </summary>
        private int _modelCount;
        public int ModelCount
        {
            get { return _modelCount; }
            set
            {
                if (_modelCount == value)
                    return;

                // After storing, GroupDisplayName is raised as well, because the label embeds this
                // count.
                SetProperty(ref _modelCount, value);
                RefreshProperty(nameof(GroupDisplayName));
            }
        }
        /// <summary>
        /// Builds the label from Name and ModelCount, not from Projects.Count. For example, Name
        /// "Alpha" with two child projects and ModelCount 1 gives "Alpha (1)". With no children it
        /// is just "Alpha", whatever ModelCount holds.
        /// </summary>
        public string GroupDisplayName
        {
            get
            {
                string result = Name;
                if (HasChildProjects)
                {
                    result = $"{Name} ({ModelCount})";
                }
                else
                {
                    result = $"{Name}";
                }
                return result;
            }
        }

        private bool _isDefault;
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                if (_isDefault == value)
                    return;
                _isDefault = value;
                RefreshProperty(nameof(IsDefault));
            }
        }
        /// <summary>
        /// True only when both cloud ids are non-blank; a group with only one of them is treated as
        /// not cloud.
        /// </summary>
        public bool IsCloud
        {
            get { return !string.IsNullOrWhiteSpace(ACCHubId) && !string.IsNullOrWhiteSpace(ACCProjectId); }
        }
        public bool HasChildProjects
        {
            // A null list and an empty list both count as having no children. Adding items to the
            // existing list raises no notification for this property, because only replacing the
            // list does.
            get { return Projects != null && Projects.Any(); }
        }

        /// <summary>
        /// Null when RegisteredDate is null. Otherwise the stored value is passed through
        /// DateTimeUtilsLocale.ConvertToLocalTime on every read, so the stored date is treated as
        /// the non-local form.
        /// </summary>
        public DateTime? RegisteredDateLocalTime
        {
            get
            {
                var result = RegisteredDate;
                if (result != null)
                {
                    return DateTimeUtilsLocale.ConvertToLocalTime(result.Value);
                }
                return null;
            }
        }
        public string RegisteredDateFriendlyDate
        {
            get
            {
                if (RegisteredDateLocalTime != null)
                {
                    // RegisteredDateLocalTime is recomputed for each read here.
                    return DateTimeUtilsLocale.GetUserFriendlyDate(RegisteredDateLocalTime.Value);
                }
                return string.Empty;
            }
        }
        public string RegisteredDateLocalTimeToolTipFormatted
        {
            get
            {
                if (RegisteredDateLocalTime != null)
                {
                    // "G" is the general date plus long time pattern of the current culture, so
                    // the tooltip text varies with the user's locale.
                    return $"{RegisteredDateLocalTime.Value.ToString("G")}";
                }
                return string.Empty;
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Merges another group into this one. All metadata, including the cloud ids, is
        /// overwritten, but IsDefault and Tags are left as they are. A null source changes nothing.
        /// </summary>
        public void AcquireBasicInfo(ProjectGroupInfo groupInfo)
        {
            if (groupInfo == null)
                return;

            GroupId = groupInfo.GroupId;
            GroupGuid = groupInfo.GroupGuid;
            Name = groupInfo.Name;
            RegisteredBy = groupInfo.RegisteredBy;
            RegisteredDate = groupInfo.RegisteredDate;
            CreatedByName = groupInfo.CreatedByName;
            CreatedDate = groupInfo.CreatedDate;
            ModifiedByName = groupInfo.ModifiedByName;
            ModifiedDate = groupInfo.ModifiedDate;
            ACCHubId = groupInfo.ACCHubId;
            ACCProjectId = groupInfo.ACCProjectId;

            // When the source has children, the lists are merged rather than replaced: local
            // projects absent from the source are kept. For example, local {A, B} merged with
            // source {B, C} gives {A, B updated in place, C}.
            if (groupInfo.HasChildProjects)
            {
                if (Projects == null)
                {
                    Projects = new List<ProjectInfo>();
                }

                // Source items are visited in ascending ProjectLastSavedDate order, so newly added
                // projects are appended oldest first.
                foreach (var projectItem in groupInfo.Projects.OrderBy(p => p.ProjectLastSavedDate))
                {
                    // Projects are matched on ProjectCookieGuid using an ordinal, case-sensitive
                    // comparison; two null guids also match each other.
                    var matchingProject = Projects.Where(x => string.Equals(x.ProjectCookieGuid, projectItem.ProjectCookieGuid)).FirstOrDefault();
                    if (matchingProject == null)
                    {
                        // The source's own ProjectInfo instance is added, so both groups then hold
                        // the same object.
                        Projects.Add(projectItem);
                    }
                    else
                    {
                        matchingProject.AcquireBasicInfo(projectItem);
                    }
                }
            }
            else
            {
                // A source with no children replaces the local list outright, so existing local
                // projects are dropped. Projects becomes the source's list instance, or null.
                Projects = groupInfo.Projects;
            }
        }
        #endregion

        #region Factory Method
        /// <summary>
        /// Creates a new group attributed to one user. All three name/date audit pairs get the same
        /// user and timestamp. GroupId and GroupGuid stay null, and the group starts with an empty
        /// project list.
        /// </summary>
        public static ProjectGroupInfo Create(string groupName, string userName, DateTime registeredDate)
        {
            return new ProjectGroupInfo()
            {
                Name = groupName,
                RegisteredBy = userName,
                RegisteredDate = registeredDate,
                CreatedByName = userName,
                CreatedDate = registeredDate,
                ModifiedByName = userName,
                ModifiedDate = registeredDate,
                Projects = new List<ProjectInfo>()
            };
        }
        /// <summary>
        /// Converts a search result into a group. Each child is converted with
        /// ProjectInfo.CreateChildProjectInfo, and children for which that returns null are
        /// skipped. Tags is left null.
        /// </summary>
        public static ProjectGroupInfo Create(ProjectGroupSearchModel group)
        {
            ProjectGroupInfo result = new ProjectGroupInfo()
            {
                Name = group.Name,
                GroupId = group.GroupId,
                GroupGuid = group.GroupGuid,
                RegisteredBy = group.RegisteredBy,
                RegisteredDate = group.RegisteredDate,
                CreatedByName = group.CreatedByName,
                CreatedDate = group.CreatedDate,
                ModifiedByName = group.ModifiedByName,
                ModifiedDate = group.ModifiedDate,
                Projects = new List<ProjectInfo>(),
                ACCHubId = group.ACCHubId,
                ACCProjectId = group.ACCProjectId,
            };

            if (group?.Projects?.Any() == true)
            {
                foreach (var childProject in group.Projects)
                {
                    var projectInfo = ProjectInfo.CreateChildProjectInfo(childProject);
                    if (projectInfo != null)
                    {
                        result.Projects.Add(projectInfo);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the group's metadata with an empty project list; IsDefault and Tags are not
        /// copied.
        /// </summary>
        public static ProjectGroupInfo CreateOnlyGroupInfo(ProjectGroupInfo groupInfo)
        {
            if (groupInfo == null)
                return null;

            ProjectGroupInfo result = new ProjectGroupInfo()
            {
                GroupId = groupInfo.GroupId,
                GroupGuid = groupInfo.GroupGuid,
                Name = groupInfo.Name,
                RegisteredBy = groupInfo.RegisteredBy,
                RegisteredDate = groupInfo.RegisteredDate,
                CreatedByName = groupInfo.CreatedByName,
                CreatedDate = groupInfo.CreatedDate,
                ModifiedByName = groupInfo.ModifiedByName,
                ModifiedDate = groupInfo.ModifiedDate,
                Projects = new List<ProjectInfo>(),
                ACCHubId = groupInfo.ACCHubId,
                ACCProjectId = groupInfo.ACCProjectId,
            };
            return result;
        }

        /// <summary>
        /// Copies the group's metadata around a one-item list holding the given project, the same
        /// instance the caller passed. Returns null if either argument is null.
        /// </summary>
        public static ProjectGroupInfo CreateGroupWithChildProject(ProjectGroupInfo groupInfo, ProjectInfo childProject)
        {
            ProjectGroupInfo result = null;
            if (groupInfo == null || childProject == null)
                return result;

            result = new ProjectGroupInfo()
            {
                GroupId = groupInfo.GroupId,
                GroupGuid = groupInfo.GroupGuid,
                Name = groupInfo.Name,
                RegisteredBy = groupInfo.RegisteredBy,
                RegisteredDate = groupInfo.RegisteredDate,
                CreatedByName = groupInfo.CreatedByName,
                CreatedDate = groupInfo.CreatedDate,
                ModifiedByName = groupInfo.ModifiedByName,
                ModifiedDate = groupInfo.ModifiedDate,
                Projects = new List<ProjectInfo>()
                {
                    childProject
                },
                ACCHubId = groupInfo.ACCHubId,
                ACCProjectId = groupInfo.ACCProjectId,
            };
            return result;
        }
        #endregion

        #region Create Default Group
        /// <summary>
        /// Builds the default "Currently Open" group, flagged IsDefault, owned by
        /// ProjectFeedAdapter.UserName. A non-empty openedProjects list is used as-is, so the
        /// caller's list becomes the group's list; null or empty input gives a fresh empty list.
        /// </summary>
        public static ProjectGroupInfo CreateCurrentOpenGroup(List<ProjectInfo> openedProjects = null)
        {
            var currentUserName = ProjectFeedAdapter.UserName;
            var hasOpenedProjects = openedProjects?.Any() == true;

            var result = new ProjectGroupInfo()
            {
                IsDefault = true,
                GroupGuid = DefaultGroupGuid,
                Name = DefaultGroupName,
                RegisteredBy = currentUserName,
                RegisteredDate = DateTime.UtcNow,
                CreatedByName = currentUserName,
                CreatedDate = DateTime.UtcNow,
                ModifiedByName = currentUserName,
                ModifiedDate = DateTime.UtcNow,
                Projects = hasOpenedProjects ? openedProjects : new List<ProjectInfo>(),
                Tags = new List<AppliedLabelCategory>(),
            };
            return result;
        }
        #endregion

        #region Search Method  
        /// <summary>
        /// Case-insensitive substring match of one term against Name, then RegisteredBy. ToLower
        /// uses the current culture, and a null field never matches. The caller must pass a
        /// non-null phrase.
        /// </summary>
        private bool SearchInProperties(string phrase)
        {
            bool found = false;
            var extractedPhrase = phrase.ToLower();

            //Head Model Name search
            if (!found)
                found = Name?.ToLower()?.Contains(extractedPhrase) == true;
            //Head Model Registrant search
            if (!found)
                found = RegisteredBy?.ToLower()?.Contains(extractedPhrase) == true;

            return found;
        }
        public bool SearchInPropertiesByTerms(string phrase)
        {
            // A null or blank query matches nothing here, so a blank search hides the group rather
            // than showing it.
            if (string.IsNullOrWhiteSpace(phrase))
            {
                return false;
            }

            // With several terms the match is an AND across terms, but each term may hit a
            // different field. For example, "alpha smith" matches Name "Alpha Tower" registered by
            // "J Smith".
            if (SearchAdapter.HasMultiTerm(phrase))
            {
                // Delegate parsing to SearchAdapter utility
                var terms = SearchAdapter.ParseSearchTerms(phrase);
                if (!terms.Any())
                {
                    return true; // Show all gracefully if no viable terms extracted
                }

                return terms.All(term => SearchInProperties(term));
            }

            return SearchInProperties(phrase);
        }

        /// <summary>
        /// Non-cloud groups are always shown. A cloud group is shown only if at least one child has
        /// a path, is active, is not deleted, is not a family project, has a last-saved date, and
        /// has an archive flag equal to showArchivedModel.
        /// </summary>
        public bool ShowAccGroup(bool showArchivedModel)
        {
            bool result = true;
            if (IsCloud)
            {
                // A child whose IsArchieved is null matches neither true nor false, so it never
                // makes the group visible. A null Projects list hides the group.
                result = Projects?.Any(x => !string.IsNullOrWhiteSpace(x.ProjectPath) &&
                                          x.IsActive == true &&
                                          x.IsDeleted != true &&
                                          x.IsFamilyProject != true &&
                                          x.ProjectLastSavedDate != null &&
                                          x.IsArchieved == showArchivedModel) == true;
            }
            return result;
        }
        
        /// <summary>
        /// Sets ModelCount according to the tab's archive filter. Without active filters, only
        /// non-archived children are counted. With filters, the IncludeArchivedProjects entry
        /// selects archived or non-archived children.
        /// </summary>
        public void RefreshArchiveChildModelCount(CustomTabSettings customTab)
        {
            //No filters so we show only non archived projects
            if (!customTab.HasActiveFilters)
            {
                // Children whose archive flag is null are excluded from both counts.
                ModelCount = Projects?.Where(x => x.IsArchieved.HasValue && !x.IsArchieved.Value)?.Count() ?? 0;
            }
            else
            {
                // If filters are active but none targets IncludeArchivedProjects, ModelCount keeps
                // its previous value.
                var includeArchiveProject = customTab.Filter.Filters.FirstOrDefault(x => x.Memberpath == nameof(ProjectInfo.IncludeArchivedProjects));
                if (includeArchiveProject != null)
                {
                    // A value that does not parse as a boolean leaves isChecked false, so it is
                    // treated as unchecked and non-archived children are counted.
                    bool.TryParse(includeArchiveProject.Value, out bool isChecked);
                    //Archive checkbox is checked so we show only archived projects
                    if (isChecked)
                    {
                        ModelCount = Projects?.Where(x => x.IsArchieved.HasValue && x.IsArchieved.Value)?.Count() ?? 0;
                    }
                    else//Archive checkbox is not checked so we show only non archived projects
                    {
                        ModelCount = Projects?.Where(x => x.IsArchieved.HasValue && !x.IsArchieved.Value)?.Count() ?? 0;
                    }
                }
            }

            RefreshProperty(nameof(ModelCount));
        }
        /// <summary>
        /// Counts only children whose IsActive is true; a null flag counts as inactive. When
        /// Projects is null or empty, ModelCount keeps its previous value instead of dropping to
        /// zero.
        /// </summary>
        public void RefreshUnregisterChildModelCount()
        {
            if (Projects?.Any() == true)
            {
                ModelCount = Projects.Where(x => x.IsActive.HasValue && x.IsActive.Value).Count();
            }
        }
        /// <summary>
        /// Counts every child regardless of state; a null list gives 0.
        /// </summary>
        public void RefreshModelCount()
        {
            ModelCount = Projects?.Count ?? 0;
        }
        #endregion

        #region Handle Constructor  
        /// <summary>
        /// Every value goes through its property setter, so notifications fire for each non-default
        /// argument. The passed lists are stored as given, not copied.
        /// </summary>
        public ProjectGroupInfo(int? groupId = null,
            string groupGuid = null,
            string name = null,
            string registeredBy = null,
            DateTime? registeredDate = null,
            DateTime? createdDate = null,
            string createdByName = null,
            DateTime? modifiedDate = null,
            string modifiedByName = null,
            string aCCHubId = null,
            string aCCProjectId = null,
            IList<ProjectInfo> projects = null,
            IList<AppliedLabelCategory> tags = null)
        {
            GroupId = groupId;
            GroupGuid = groupGuid;
            Name = name;
            RegisteredBy = registeredBy;
            RegisteredDate = registeredDate;
            CreatedDate = createdDate;
            CreatedByName = createdByName;
            ModifiedDate = modifiedDate;
            ModifiedByName = modifiedByName;
            ACCHubId = aCCHubId;
            ACCProjectId = aCCProjectId;
            Projects = projects;
            Tags = tags;
        }

        /// <summary>
        ///     Initializes a new instance of the Soap.Models.ProjectGroupInfo class
        ///     with default property values/instances.
        /// </summary>
        public ProjectGroupInfo() { }
        #endregion

        #region Properties

        /// <summary>
        /// Backing fields for the serialized properties below; each is written only by its setter,
        /// which performs the equality check and the notifications.
        /// </summary>
        private int? _GroupIdField;
        private string _GroupGuidField;
        private string _NameField;
        private string _RegisteredByField;
        private DateTime? _RegisteredDateField;
        private DateTime? _CreatedDateField;
        private string _CreatedByNameField;
        private DateTime? _ModifiedDateField;
        private string _ModifiedByNameField;
        private string _ACCHubIdField;
        private string _ACCProjectIdField;
        private IList<ProjectInfo> _ProjectsField;
        private IList<AppliedLabelCategory> _TagsField;

        [JsonProperty(PropertyName = "GroupId")]
        public int? GroupId
        {
            get
            {
                return _GroupIdField;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal, so null-to-null raises nothing.
                if (System.Nullable.Equals(_GroupIdField, value))
                {
                    return;
                }
                _GroupIdField = value;
                RefreshProperty(nameof(GroupId));
            }
        }

        [JsonProperty(PropertyName = "GroupGuid")]
        public string GroupGuid
        {
            get
            {
                return _GroupGuidField;
            }
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and is raised.
                if (string.Equals(_GroupGuidField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _GroupGuidField = value;
                RefreshProperty(nameof(GroupGuid));
            }
        }

        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get
            {
                return _NameField;
            }
            set
            {
                if (string.Equals(_NameField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _NameField = value;
                
                // GroupDisplayName is built from Name, so it is raised along with it.
                RefreshProperty(nameof(GroupDisplayName));
                RefreshProperty(nameof(Name));
            }
        }

        [JsonProperty(PropertyName = "RegisteredBy")]
        public string RegisteredBy
        {
            get
            {
                return _RegisteredByField;
            }
            set
            {
                if (string.Equals(_RegisteredByField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _RegisteredByField = value;
                RefreshProperty(nameof(RegisteredBy));
            }
        }

        [JsonProperty(PropertyName = "RegisteredDate")]
        public DateTime? RegisteredDate
        {
            get
            {
                return _RegisteredDateField;
            }
            set
            {
                if (System.Nullable.Equals(_RegisteredDateField, value))
                {
                    return;
                }
                _RegisteredDateField = value;
                // Each of the three date displays is derived from RegisteredDate, so each is
                // raised when it changes.
                RefreshProperty(nameof(RegisteredDateLocalTime));
                RefreshProperty(nameof(RegisteredDateFriendlyDate));
                RefreshProperty(nameof(RegisteredDateLocalTimeToolTipFormatted));
                RefreshProperty(nameof(RegisteredDate));
            }
        }

        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get
            {
                return _CreatedDateField;
            }
            set
            {
                if (System.Nullable.Equals(_CreatedDateField, value))
                {
                    return;
                }
                _CreatedDateField = value;
                RefreshProperty(nameof(CreatedDate));
            }
        }

        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName
        {
            get
            {
                return _CreatedByNameField;
            }
            set
            {
                if (string.Equals(_CreatedByNameField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _CreatedByNameField = value;
                RefreshProperty(nameof(CreatedByName));
            }
        }

        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate
        {
            get
            {
                return _ModifiedDateField;
            }
            set
            {
                if (System.Nullable.Equals(_ModifiedDateField, value))
                {
                    return;
                }
                _ModifiedDateField = value;
                
                RefreshProperty(nameof(ModifiedDate));
            }
        }

        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName
        {
            get
            {
                return _ModifiedByNameField;
            }
            set
            {
                if (string.Equals(_ModifiedByNameField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ModifiedByNameField = value;
                RefreshProperty(nameof(ModifiedByName));
            }
        }

        [JsonProperty(PropertyName = "ACCHubId")]
        public string ACCHubId
        {
            get
            {
                return _ACCHubIdField;
            }
            set
            {
                if (string.Equals(_ACCHubIdField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ACCHubIdField = value;
                // IsCloud depends on this id, so it is raised too; ACCProjectId below does the
                // same.
                RefreshProperty(nameof(IsCloud));
                RefreshProperty(nameof(ACCHubId));
            }
        }

        [JsonProperty(PropertyName = "ACCProjectId")]
        public string ACCProjectId
        {
            get
            {
                return _ACCProjectIdField;
            }
            set
            {
                if (string.Equals(_ACCProjectIdField, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ACCProjectIdField = value;
                RefreshProperty(nameof(IsCloud));
                RefreshProperty(nameof(ACCProjectId));
            }
        }

        [JsonProperty(PropertyName = "Projects")]
        public IList<ProjectInfo> Projects
        {
            get
            {
                return _ProjectsField;
            }
            set
            {
                // For list instances this is reference equality. Assigning a different list with
                // the same items still notifies, while editing the current list raises nothing.
                if (object.Equals(_ProjectsField, value))
                {
                    return;
                }
                _ProjectsField = value;
                // HasChildProjects and GroupDisplayName both read Projects, so both are raised
                // when the list is replaced.
                RefreshProperty(nameof(HasChildProjects));
                RefreshProperty(nameof(GroupDisplayName));
                RefreshProperty(nameof(Projects));
            }
        }

        [JsonProperty(PropertyName = "Tags")]
        public IList<AppliedLabelCategory> Tags
        {
            get
            {
                return _TagsField;
            }
            set
            {
                // As with Projects, only replacing the Tags list raises a notification; changing
                // its contents does not.
                if (object.Equals(_TagsField, value))
                {
                    return;
                }
                _TagsField = value;
                RefreshProperty(nameof(Tags));
            }
        }

        #endregion Properties
    }
}
