/*
 * One entry of a project feed, marked by FeedType, cast to ProjectFeedType, as a project or a
 * project group. GroupId, GroupGuid, ProjectIdIndividual and ProjectGuidIndividual are computed
 * from ProjectGroup or Project only when the entry has the matching kind, and give 0 or null
 * otherwise. The setters raise change notifications for these computed values whenever a field
 * they read changes. Static factories build group and project entries, taking the company guid
 * from the application license or the feed adapter. DeepEquals and SearchInProperties support
 * matching and text search.
 */
using Newtonsoft.Json;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;

namespace Soap.Models
{
    [Serializable]
    public class ProjectFeedInfo : NotifyPropertyBase
    {
        private string companyLicenseGuid = null;
        [JsonProperty(PropertyName = nameof(CompanyLicenseGuid))]
        public string CompanyLicenseGuid
        {
            get => companyLicenseGuid;
            set
            {
                if (string.Equals(this.companyLicenseGuid, value)) return;
                this.companyLicenseGuid = value;
                OnPropertyChanged(nameof(this.CompanyLicenseGuid));
            }
        }

        private int? feedType = null;
        [JsonProperty(PropertyName = nameof(FeedType))]
        public int? FeedType
        {
            get => feedType;
            set
            {
                // FeedType decides whether the group values or the project values apply, so every
                // property that branches on it is notified, with FeedType itself last.
                if (this.feedType == value) return;
                this.feedType = value;
                OnPropertyChanged(nameof(this.ProjectFeedTypeEnum));
                OnPropertyChanged(nameof(this.GroupId));
                OnPropertyChanged(nameof(this.GroupGuid));
                OnPropertyChanged(nameof(this.ProjectIdIndividual));
                OnPropertyChanged(nameof(this.ProjectGuidIndividual));
                OnPropertyChanged(nameof(this.GroupNameWithCount));
                OnPropertyChanged(nameof(this.FeedType));
            }
        }

        private string name = null;
        [JsonProperty(PropertyName = nameof(Name))]
        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(this.name, value)) return;
                this.name = value;
                // GroupNameWithCount is built from Name, so it is notified too.
                OnPropertyChanged(nameof(this.GroupNameWithCount));
                OnPropertyChanged(nameof(this.Name));
            }
        }

        private string deactivatedByName = null;
        [JsonProperty(PropertyName = nameof(DeactivatedByName))]
        public string DeactivatedByName
        {
            get => deactivatedByName;
            set
            {
                if (string.Equals(this.deactivatedByName, value)) return;
                this.deactivatedByName = value;
                OnPropertyChanged(nameof(this.DeactivatedByName));
            }
        }

        private DateTime? deactivatedDate = null;
        [JsonProperty(PropertyName = nameof(DeactivatedDate))]
        public DateTime? DeactivatedDate
        {
            get => deactivatedDate;
            set
            {
                if (this.deactivatedDate == value) return;
                this.deactivatedDate = value;
                OnPropertyChanged(nameof(this.DeactivatedDate));
            }
        }

        private ProjectGroupInfo projectGroup = null;
        [JsonProperty(PropertyName = nameof(ProjectGroup))]
        public ProjectGroupInfo ProjectGroup
        {
            get => projectGroup;
            set
            {
                if (object.Equals(this.projectGroup, value)) return;
                this.projectGroup = value;
                // GroupId, GroupGuid and GroupNameWithCount read ProjectGroup, so each one is
                // refreshed when it changes.
                OnPropertyChanged(nameof(this.GroupId));
                OnPropertyChanged(nameof(this.GroupGuid));
                OnPropertyChanged(nameof(this.GroupNameWithCount));
                OnPropertyChanged(nameof(this.ProjectGroup));
            }
        }
        [JsonIgnore]
        public int GroupId
        {
            get
            {
                int result = 0;
                // Yields 0 for a project entry, for a missing group, or for a group whose GroupId
                // is not set.
                if (this.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup &&
                    this.ProjectGroup != null)
                {
                    if (this.ProjectGroup.GroupId.HasValue)
                    {
                        result = this.ProjectGroup.GroupId.Value;
                    }
                }
                return result;
            }
        }

        [JsonIgnore]
        public string GroupGuid
        {
            get
            {
                string result = null;
                // Null for project entries and when ProjectGroup is missing.
                if (this.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup &&
                    this.ProjectGroup != null)
                {
                    result = this.ProjectGroup.GroupGuid;
                }
                return result;
            }
        }

        private ProjectInfo project = null;
        [JsonProperty(PropertyName = nameof(Project))]
        public ProjectInfo Project
        {
            get => project;
            set
            {
                if (object.Equals(this.project, value)) return;
                this.project = value;
                // Only the project-derived id and guid depend on Project, so the group values are
                // not notified here.
                OnPropertyChanged(nameof(this.ProjectIdIndividual));
                OnPropertyChanged(nameof(this.ProjectGuidIndividual));
                OnPropertyChanged(nameof(this.Project));
            }
        }
        /// <summary>
        /// Whether the other entry is the same project or group by kind, company and name, and by
        /// guid when asked (a group not yet saved has none).
        /// </summary>
        public bool DeepEquals(ProjectFeedInfo other, bool compareGuid)
        {
            if (other == null)
                return false;
            // FeedType compares as a nullable, so two entries with no type are equal on that
            // field; with compareGuid false, two groups named "Design" under the same company
            // match even if their guids differ.
            return FeedType == other.FeedType
                && string.Equals(CompanyLicenseGuid, other.CompanyLicenseGuid)
                && string.Equals(Name, other.Name)
                && (!compareGuid || (string.Equals(GroupGuid, other.GroupGuid) && string.Equals(ProjectGuidIndividual, other.ProjectGuidIndividual)));
        }

        [JsonIgnore]
        public int ProjectIdIndividual
        {
            get
            {
                int result = 0;
                // Yields 0 unless this is a project entry whose ProjectMappingSetLookupId has a
                // value.
                if (this.ProjectFeedTypeEnum == ProjectFeedType.Project &&
                    this.Project != null)
                {
                    if (this.Project.ProjectMappingSetLookupId.HasValue)
                    {
                        result = this.Project.ProjectMappingSetLookupId.Value;
                    }
                }
                return result;
            }
        }

        [JsonIgnore]
        public string ProjectGuidIndividual
        {
            get
            {
                string result = null;
                if (this.ProjectFeedTypeEnum == ProjectFeedType.Project &&
                    this.Project != null)
                {
                    // Read from ProjectCookieGuid, so it is null when the entry is a group or has
                    // no Project.
                    result = this.Project.ProjectCookieGuid;
                }
                return result;
            }
        }

        /// <summary>
        /// Reads FeedType.Value, so it throws InvalidOperationException when FeedType is null; the
        /// computed id, guid and name properties all call it and share that precondition.
        /// </summary>
        [JsonIgnore]
        public ProjectFeedType ProjectFeedTypeEnum => (ProjectFeedType)this.FeedType.Value;

        public string GroupNameWithCount
        {
            get
            {
                string name = this.Name;

                if (this.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup)
                {
                    // Precondition: a group entry has a ProjectGroup when this is read. Example:
                    // Name "Site A" with ModelCount 3 gives "Site A (3)"; with 0 it gives "Site
                    // A".
                    if (this.ProjectGroup.ModelCount > 0)
                    {
                        name = string.Format("{0} ({1})", this.Name, this.ProjectGroup.ModelCount);
                    }
                    else
                    {
                        name = string.Format("{0}", this.Name);
                    }
                }
                // Project entries return Name unchanged.
                return name;
            }
        }

        public static ProjectFeedInfo CreateGroup(string groupName, string userName)
        {
            // One timestamp is taken so that the entry and its group record carry the same time.
            var utcNow = DateTime.UtcNow;
            // The creator's name and the creation time go into DeactivatedByName and
            // DeactivatedDate, the same fields the project factory fills from the project.
            ProjectFeedInfo result = new ProjectFeedInfo()
            {
                CompanyLicenseGuid = SoapApplication.LicenseInfo.CompanyId,
                FeedType = (int)ProjectFeedType.ProjectGroup,
                Name = groupName,
                DeactivatedByName = userName,
                DeactivatedDate = utcNow,
                ProjectGroup = ProjectGroupInfo.Create(groupName, userName, utcNow),
            };

            return result;
        }

        public static ProjectFeedInfo CreateProject(ProjectInfo projectInfo)
        {
            // projectInfo must not be null, because its ProjectName is read while the entry is
            // built.
            ProjectFeedInfo result = new ProjectFeedInfo()
            {
                CompanyLicenseGuid = SoapApplication.LicenseInfo.CompanyId,
                FeedType = (int)ProjectFeedType.Project,
                Name = projectInfo.ProjectName,
                DeactivatedByName = projectInfo.DeactivatedByName,
                DeactivatedDate = projectInfo.DeactivatedDate,
                Project = projectInfo,
                ProjectGroup = null,
            };

            // Computed from the project's settings; null when there are no settings or no
            // administrators.
            var projectSettingsAbstract = GetProjectSettingAbstract(projectInfo);

            if (result.Project != null)
            {
                // Project holds the same instance as projectInfo, so this fills the abstract on
                // the caller's object, and only when that object has none yet.
                if (result.Project.ProjectSettingsAbstract == null
                    && projectSettingsAbstract != null)
                {
                    result.Project.ProjectSettingsAbstract = projectSettingsAbstract;
                }

                result.Project.ProjectAdminNames = projectInfo.ProjectAdminNames;
                result.Project.ProjectAdminNamesTooltip = projectInfo.ProjectAdminNamesTooltip;
            }
            return result;
        }

        public static ProjectFeedInfo CreateFeedInfoWithGroup(ProjectInfo projectInfo)
        {
            ProjectFeedInfo result = null;

            // Returns null when the project or its GroupInfo is missing; otherwise the entry is a
            // group built from GroupInfo with this project as its child.
            if (projectInfo?.GroupInfo == null) { return result; }

            result = new ProjectFeedInfo()
            {
                CompanyLicenseGuid = SoapApplication.LicenseInfo.CompanyId,
                FeedType = (int)ProjectFeedType.ProjectGroup,
                Name = projectInfo.GroupInfo.Name,
                DeactivatedByName = projectInfo.GroupInfo.CreatedByName,
                DeactivatedDate = projectInfo.GroupInfo.CreatedDate,
                ProjectGroup = ProjectGroupInfo.CreateGroupWithChildProject(projectInfo.GroupInfo, projectInfo),
            };
            return result;
        }

        public static ProjectFeedInfo CreateFeedInfoWithGroup(ProjectGroupInfo groupInfo)
        {
            ProjectFeedInfo result = null;
            // Null input gives null; unlike the ProjectInfo overload, no project is passed to the
            // group factory.
            if (groupInfo == null) { return result; }

            result = new ProjectFeedInfo()
            {
                CompanyLicenseGuid = SoapApplication.LicenseInfo.CompanyId,
                FeedType = (int)ProjectFeedType.ProjectGroup,
                Name = groupInfo.Name,
                DeactivatedByName = groupInfo.CreatedByName,
                DeactivatedDate = groupInfo.CreatedDate,
                ProjectGroup = ProjectGroupInfo.CreateOnlyGroupInfo(groupInfo),
            };
            return result;
        }

        public static ProjectSettingsAbstract GetProjectSettingAbstract(ProjectInfo projectInfo)
        {
            ProjectSettingsAbstract result = null;
            if (projectInfo != null &&
                projectInfo.ProjectSettings != null)
            {
                var admin = projectInfo.ProjectSettings.Administrators;
                // An abstract is built only when at least one administrator exists; settings with
                // none give null even if they hold overrides.
                if (admin?.Any() == true)
                {
                    // HasProjectOverride is true if user interaction or sync settings exist or if
                    // there is at least one project transaction; a null ProjectTransactions makes
                    // the lifted comparison null > 0 false.
                    result = new ProjectSettingsAbstract()
                    {
                        Administrators = projectInfo.ProjectSettings.Administrators,
                        HasProjectOverride = projectInfo.ProjectSettings.UserInteractionSettings != null ||
                                             projectInfo.ProjectSettings.SyncSettings != null ||
                                             projectInfo.ProjectSettings?.ProjectTransactions?.Count > 0
                    };
                }
            }
            return result;
        }

        public bool SearchInProperties(string phrase)
        {
            bool result = false;
            // phrase must not be null; matching is a case-insensitive substring test using the
            // current culture's lower-casing, so an empty phrase matches any entry with a non-null
            // Name.
            var lowerCasePhrase = phrase.ToLower();
            // Name is tried first, and DeactivatedByName only if Name did not match; null fields
            // simply count as no match.
            if (!result) result = this.Name?.ToLower()?.Contains(lowerCasePhrase) == true;
            if (!result) result = this.DeactivatedByName?.ToLower()?.Contains(lowerCasePhrase) == true;
            return result;
        }


        public static ProjectFeedInfo CreateFeedInfoForCurrentOpenGroup(List<ProjectInfo> openedProjects = null)
        {
            // The company guid and user name come from ProjectFeedAdapter rather than the license,
            // and the group is built from the open projects, which may be null.
            return new ProjectFeedInfo
            {
                CompanyLicenseGuid = ProjectFeedAdapter.CompanyGuid,
                FeedType = (int)ProjectFeedType.ProjectGroup,
                Name = "Currently Open",
                DeactivatedByName = ProjectFeedAdapter.UserName,
                DeactivatedDate = DateTime.UtcNow,
                ProjectGroup = ProjectGroupInfo.CreateCurrentOpenGroup(openedProjects),
                Project = null,
            };
        }

        [Obsolete]
        public static ProjectFeedInfo CreateGroup(ProjectFeed projectFeed)
        {
            // Copies the stored feed fields as they are, including FeedType, so the result is a
            // group only if the source says so.
            ProjectFeedInfo result = new ProjectFeedInfo()
            {
                CompanyLicenseGuid = projectFeed.CompanyLicenseGuid,
                FeedType = projectFeed.FeedType,
                Name = projectFeed.Name,
                DeactivatedByName = projectFeed.DeactivatedByName,
                DeactivatedDate = projectFeed.DeactivatedDate,
                ProjectGroup = ProjectGroupInfo.Create(projectFeed.ProjectGroup),
            };

            return result;
        }

        public ProjectFeedInfo() { }
        /// <summary>
        /// All arguments are optional; each goes through its setter, and nothing checks FeedType
        /// against whether ProjectGroup or Project is given.
        /// </summary>
        public ProjectFeedInfo(string companyLicenseGuid = null, int? feedType = null, string name = null, string deactivatedByName = null, DateTime? deactivatedDate = null, ProjectGroupInfo projectGroup = null, ProjectInfo project = null)
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.FeedType = feedType;
            this.Name = name;
            this.DeactivatedByName = deactivatedByName;
            this.DeactivatedDate = deactivatedDate;
            this.ProjectGroup = projectGroup;
            this.Project = project;
        }
    }
}
