/*
 * Describes one project as a searchable record: numeric and string ids, company, path and name,
 * mapping-set and configuration links, save, creation, modification and deactivation audit fields,
 * state flags, file-size figures with a weekly trend, applied tags and ACC cloud identifiers.
 * Every property is mapped by JsonProperty to a key identical to its own name, and every value is
 * nullable, so a missing key deserializes as null. The long constructor copies its forty arguments
 * one to one into the properties.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class ProjectSearchModel
    {


        /// <summary>
        /// Id is a nullable int while ProjectId is a string; they are separate keys and neither is
        /// derived from the other here.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int? Id { get; set; }
        /// <summary>
        /// With a private setter, only this class writes ProjectId in code, which here means the
        /// long constructor; Newtonsoft.Json can still fill it from JSON because the JsonProperty
        /// attribute opts the non-public setter in.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectId")]
        public string ProjectId { get; private set; }
        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId { get; set; }
        [JsonProperty(PropertyName = "MappingSetId")]
        public int? MappingSetId { get; set; }
        [JsonProperty(PropertyName = "ProjectCookieGuid")]
        public string ProjectCookieGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectPath")]
        public string ProjectPath { get; set; }
        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }
        [JsonProperty(PropertyName = "IsFamilyProject")]
        public bool? IsFamilyProject { get; set; }
        /// <summary>
        /// IsDelete, IsArchieved, IsActive and IsCurrentlyOpen are independent nullable flags;
        /// nothing in this class keeps them consistent, so a record may carry any combination,
        /// including null for each.
        /// </summary>
        [JsonProperty(PropertyName = "IsDelete")]
        public bool? IsDelete { get; set; }
        [JsonProperty(PropertyName = "ProjectLastSavedByName")]
        public string ProjectLastSavedByName { get; set; }
        [JsonProperty(PropertyName = "ProjectLastSavedDate")]
        public DateTime? ProjectLastSavedDate { get; set; }
        [JsonProperty(PropertyName = "LastUsedRevitVersion")]
        public string LastUsedRevitVersion { get; set; }
        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName { get; set; }
        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate { get; set; }
        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName { get; set; }
        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }
        [JsonProperty(PropertyName = "HasProjectOverride")]
        public bool? HasProjectOverride { get; set; }
        [JsonProperty(PropertyName = "IsArchieved")]
        public bool? IsArchieved { get; set; }
        [JsonProperty(PropertyName = "IsWorkshared")]
        public bool? IsWorkshared { get; set; }
        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }
        [JsonProperty(PropertyName = "IsActive")]
        public bool? IsActive { get; set; }
        [JsonProperty(PropertyName = "IsCurrentlyOpen")]
        public bool? IsCurrentlyOpen { get; set; }
        [JsonProperty(PropertyName = "DeactivatedByName")]
        public string DeactivatedByName { get; set; }
        [JsonProperty(PropertyName = "DeactivatedDate")]
        public DateTime? DeactivatedDate { get; set; }
        [JsonProperty(PropertyName = "CopiedFromProjectGuid")]
        public string CopiedFromProjectGuid { get; set; }
        /// <summary>
        /// The two size fields use long? so values above int's 2,147,483,647 still fit; the class
        /// computes no difference or ratio between them.
        /// </summary>
        [JsonProperty(PropertyName = "FileSizeAtRegistration")]
        public long? FileSizeAtRegistration { get; set; }
        [JsonProperty(PropertyName = "LatestFileSize")]
        public long? LatestFileSize { get; set; }
        [JsonProperty(PropertyName = "ModifiedDateFileSizeAtRegistration")]
        public DateTime? ModifiedDateFileSizeAtRegistration { get; set; }
        /// <summary>
        /// The object is stored as passed, so the nested settings instance is shared with whoever
        /// supplied it.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectSettingsAbstract")]
        public ProjectSettingsAbstract ProjectSettingsAbstract { get; set; }
        [JsonProperty(PropertyName = "MappingSetName")]
        public string MappingSetName { get; set; }
        [JsonProperty(PropertyName = "ProjectConfigGuid")]
        public string ProjectConfigGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectConfigName")]
        public string ProjectConfigName { get; set; }
        [JsonProperty(PropertyName = "Tags")]
        public IList<AppliedLabelCategory> Tags { get; set; }
        [JsonProperty(PropertyName = "ACCHubId")]
        public string ACCHubId { get; set; }
        [JsonProperty(PropertyName = "ACCProjectId")]
        public string ACCProjectId { get; set; }
        [JsonProperty(PropertyName = "ACCWorksharingCentralGUID")]
        public string ACCWorksharingCentralGUID { get; set; }
        [JsonProperty(PropertyName = "ACCCreationGUID")]
        public string ACCCreationGUID { get; set; }
        [JsonProperty(PropertyName = "ACCCloudModelUrn")]
        public string ACCCloudModelUrn { get; set; }
        /// <summary>
        /// FileSizeTrendData holds a WeeklyTrend object and FileSizeTrend a separate nullable int;
        /// each is set from its own argument and neither is computed from the other or from the
        /// size fields.
        /// </summary>
        [JsonProperty(PropertyName = "FileSizeTrendData")]
        public WeeklyTrend FileSizeTrendData { get; set; }
        [JsonProperty(PropertyName = "FileSizeTrend")]
        public int? FileSizeTrend { get; set; }


        /// <summary>
        /// Used by Newtonsoft.Json for deserialization and chosen by new ProjectSearchModel() in
        /// preference to the all-optional overload; every property starts null.
        /// </summary>
        public ProjectSearchModel() { }
        /// <summary>
        /// One optional argument per property, in declaration order, each copied across unchanged;
        /// named arguments are the practical way to call it, e.g. new ProjectSearchModel(projectId:
        /// "p1", isActive: true) sets those two and leaves the other thirty-eight null.
        /// </summary>
        public ProjectSearchModel(int? id = null, string projectId = null, int? companyId = null, int? mappingSetId = null, string projectCookieGuid = null, string projectPath = null,
            string projectName = null, bool? isFamilyProject = null, bool? isDelete = null, string projectLastSavedByName = null, DateTime? projectLastSavedDate = null, string lastUsedRevitVersion = null,
            string createdByName = null, DateTime? createdDate = null, string modifiedByName = null, DateTime? modifiedDate = null, bool? hasProjectOverride = null, bool? isArchieved = null, bool? isWorkshared = null,
            string computerName = null, bool? isActive = null, bool? isCurrentlyOpen = null, string deactivatedByName = null, DateTime? deactivatedDate = null, string copiedFromProjectGuid = null,
            long? fileSizeAtRegistration = null, long? latestFileSize = null, DateTime? modifiedDateFileSizeAtRegistration = null, ProjectSettingsAbstract projectSettingsAbstract = null, string mappingSetName = null,
            string projectConfigGuid = null, string projectConfigName = null, IList<AppliedLabelCategory> tags = null,  string aCCHubId = null,  string aCCProjectId = null,  string aCCWorksharingCentralGUID = null,  string aCCCreationGUID = null,
            string aCCCloudModelUrn = null, WeeklyTrend fileSizeTrendData = null, int? fileSizeTrend = null)
        {
            Id = id;
            // Because ProjectId has a private setter, this is the only place in code that gives it
            // a value.
            ProjectId = projectId;
            CompanyId = companyId;
            MappingSetId = mappingSetId;
            ProjectCookieGuid = projectCookieGuid;
            ProjectPath = projectPath;
            ProjectName = projectName;
            IsFamilyProject = isFamilyProject;
            IsDelete = isDelete;
            ProjectLastSavedByName = projectLastSavedByName;
            ProjectLastSavedDate = projectLastSavedDate;
            LastUsedRevitVersion = lastUsedRevitVersion;
            CreatedByName = createdByName;
            CreatedDate = createdDate;
            ModifiedByName = modifiedByName;
            ModifiedDate = modifiedDate;
            HasProjectOverride = hasProjectOverride;
            IsArchieved = isArchieved;
            IsWorkshared = isWorkshared;
            ComputerName = computerName;
            IsActive = isActive;
            IsCurrentlyOpen = isCurrentlyOpen;
            DeactivatedByName = deactivatedByName;
            DeactivatedDate = deactivatedDate;
            CopiedFromProjectGuid = copiedFromProjectGuid;
            FileSizeAtRegistration = fileSizeAtRegistration;
            LatestFileSize = latestFileSize;
            ModifiedDateFileSizeAtRegistration = modifiedDateFileSizeAtRegistration;
            // Writing through this. names the property explicitly, since ProjectSettingsAbstract
            // is also the name of its type.
            this.ProjectSettingsAbstract = projectSettingsAbstract;
            MappingSetName = mappingSetName;
            ProjectConfigGuid = projectConfigGuid;
            ProjectConfigName = projectConfigName;
            Tags = tags;
            ACCHubId = aCCHubId;
            ACCProjectId = aCCProjectId;
            ACCWorksharingCentralGUID = aCCWorksharingCentralGUID;
            ACCCreationGUID = aCCCreationGUID;
            ACCCloudModelUrn = aCCCloudModelUrn;
            FileSizeTrendData = fileSizeTrendData;
            FileSizeTrend = fileSizeTrend;
        }

       
    }
}
