/*
 * Holds one project record as a flat set of nullable values that Json.NET maps to and from JSON
 * through the JsonProperty key on each property. Nothing here validates or derives values. The
 * full constructor copies each argument into its matching property, and every later change goes
 * through public setters, except ProjectId, whose setter is private. Because every field is
 * nullable, an absent JSON key or an omitted constructor argument leaves null rather than a
 * default such as 0 or false, so readers must null-check before use.
 */
namespace Soap.Models
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class ChildProjectSearchModel
    {
        /// <summary>
        /// Json.NET builds instances through this public parameterless constructor and then fills
        /// the properties one by one. A plain new ChildProjectSearchModel() also binds here rather
        /// than to the all-optional constructor below, because C# prefers the overload that needs
        /// no defaulted arguments.
        /// </summary>
        public ChildProjectSearchModel() { }

        /// <summary>
        /// Every parameter defaults to null, so callers pass only the fields they know, usually by
        /// name: new ChildProjectSearchModel(projectName: "A", isActive: true) leaves every other
        /// property null. Positional calls depend on this parameter order, so inserting or
        /// reordering parameters silently shifts values into the wrong properties.
        /// </summary>
        public ChildProjectSearchModel(int? id = null, string projectId = null, int? companyId = null, int? mappingSetId = null, string projectCookieGuid = null, string projectPath = null, string projectName = null, bool? isFamilyProject = null, bool? isDelete = null, string projectLastSavedByName = null, DateTime? projectLastSavedDate = null, string lastUsedRevitVersion = null, string createdByName = null, DateTime? createdDate = null, string modifiedByName = null, DateTime? modifiedDate = null, bool? hasProjectOverride = null, bool? isArchieved = null, bool? isWorkshared = null, string computerName = null, bool? isActive = null, bool? isCurrentlyOpen = null, string deactivatedByName = null, DateTime? deactivatedDate = null, string copiedFromProjectGuid = null, long? fileSizeAtRegistration = null, long? latestFileSize = null, DateTime? modifiedDateFileSizeAtRegistration = null, Soap.Models.ProjectSettingsAbstract projectSettingsAbstract = null, string mappingSetName = null, string projectConfigGuid = null, string projectConfigName = null, IList<Soap.Models.AppliedLabelCategory> tags = null, string aCCHubId = null, string aCCProjectId = null, string aCCWorksharingCentralGUID = null, string aCCCreationGUID = null, string aCCCloudModelUrn = null, Soap.Models.WeeklyTrend fileSizeTrendData = null, int? fileSizeTrend = null)
        {
            this.Id = id;
            // ProjectId has a private setter, so outside this class it can be filled only here or
            // by Json.NET, which writes non-public setters on properties marked with JsonProperty.
            this.ProjectId = projectId;
            this.CompanyId = companyId;
            this.MappingSetId = mappingSetId;
            this.ProjectCookieGuid = projectCookieGuid;
            this.ProjectPath = projectPath;
            this.ProjectName = projectName;
            this.IsFamilyProject = isFamilyProject;
            this.IsDelete = isDelete;
            this.ProjectLastSavedByName = projectLastSavedByName;
            this.ProjectLastSavedDate = projectLastSavedDate;
            this.LastUsedRevitVersion = lastUsedRevitVersion;
            this.CreatedByName = createdByName;
            this.CreatedDate = createdDate;
            this.ModifiedByName = modifiedByName;
            this.ModifiedDate = modifiedDate;
            this.HasProjectOverride = hasProjectOverride;
            this.IsArchieved = isArchieved;
            this.IsWorkshared = isWorkshared;
            this.ComputerName = computerName;
            this.IsActive = isActive;
            this.IsCurrentlyOpen = isCurrentlyOpen;
            this.DeactivatedByName = deactivatedByName;
            this.DeactivatedDate = deactivatedDate;
            this.CopiedFromProjectGuid = copiedFromProjectGuid;
            this.FileSizeAtRegistration = fileSizeAtRegistration;
            this.LatestFileSize = latestFileSize;
            this.ModifiedDateFileSizeAtRegistration = modifiedDateFileSizeAtRegistration;
            this.ProjectSettingsAbstract = projectSettingsAbstract;
            this.MappingSetName = mappingSetName;
            this.ProjectConfigGuid = projectConfigGuid;
            this.ProjectConfigName = projectConfigName;
            // Tags keeps the caller's list reference, so later changes to that list show through
            // this property, and a null argument leaves Tags null rather than empty.
            this.Tags = tags;
            this.ACCHubId = aCCHubId;
            this.ACCProjectId = aCCProjectId;
            this.ACCWorksharingCentralGUID = aCCWorksharingCentralGUID;
            this.ACCCreationGUID = aCCCreationGUID;
            this.ACCCloudModelUrn = aCCCloudModelUrn;
            this.FileSizeTrendData = fileSizeTrendData;
            this.FileSizeTrend = fileSizeTrend;
        }

        //ID can be string as well. that belongs to DES and we dont care here. just for GD, id is int because in Guardian SQl Database its int
        [JsonProperty(PropertyName = "Id")]
        public int? Id { get; set; }

        /// <summary>
        /// STore in Rvt Project Inside Proj Ext Storeage when registered by user
        /// </summary>
        [JsonProperty(PropertyName = "ProjectId")]
        public string ProjectId { get; private set; }

        /// <summary>
        /// CompanyId, MappingSetId and the MappingSetName and ProjectConfig fields further down are
        /// stored independently; nothing in this class keeps an id and its matching name in step.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId { get; set; }

        [JsonProperty(PropertyName = "MappingSetId")]
        public int? MappingSetId { get; set; }

        /// <summary>
        /// Data STore in REVITdoc SLOBAL STORAGE. SO EVEN THOUGH FILE GUID CHANGES< KEY IS THIS GUID<
        /// GUID THAT IS STORAGED INTO THE REVIT DOC
        /// HOW DO WE KNOW THESE ITEMS CHANGED: BECAUSE USER UPDATED MAP IS VALID AND CLICKED YES TO UPDATE MAP -- FORGE THEN CALLS THIS 
        /// </summary>
        [JsonProperty(PropertyName = "ProjectCookieGuid")]
        public string ProjectCookieGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectPath")]
        public string ProjectPath { get; set; }

        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        [JsonProperty(PropertyName = "IsFamilyProject")]
        public bool? IsFamilyProject { get; set; }

        [JsonProperty(PropertyName = "IsDelete")]
        public bool? IsDelete { get; set; }

        [JsonProperty(PropertyName = "ProjectLastSavedByName")]
        public string ProjectLastSavedByName { get; set; }

        /// <summary>
        /// Dates are DateTime? with no kind or offset handling in this class, so the serializer's
        /// date settings decide whether they come back as UTC or local time.
        /// </summary>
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

        /// <summary>
        /// The JSON must match the key string in the attribute, not the property name, so the
        /// spelling IsArchieved has to stay in the attribute even if the property is renamed.
        /// </summary>
        [JsonProperty(PropertyName = "IsArchieved")]
        public bool? IsArchieved { get; set; }

        [JsonProperty(PropertyName = "IsWorkshared")]
        public bool? IsWorkshared { get; set; }

        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }

        /// <summary>
        /// UI use only
        /// </summary>
        [JsonProperty(PropertyName = "IsActive")]
        public bool? IsActive { get; set; }

        /// <summary>
        /// UIuse only
        /// </summary>
        [JsonProperty(PropertyName = "IsCurrentlyOpen")]
        public bool? IsCurrentlyOpen { get; set; }

        /// <summary>
        /// DeactivatedByName and DeactivatedDate are not tied to IsActive here; setting IsActive to
        /// false fills neither of them.
        /// </summary>
        [JsonProperty(PropertyName = "DeactivatedByName")]
        public string DeactivatedByName { get; set; }

        [JsonProperty(PropertyName = "DeactivatedDate")]
        public DateTime? DeactivatedDate { get; set; }

        [JsonProperty(PropertyName = "CopiedFromProjectGuid")]
        public string CopiedFromProjectGuid { get; set; }

        /// <summary>
        /// FileSizeAtRegistration and LatestFileSize are long?, so sizes above the int limit of
        /// 2,147,483,647 (about 2 GiB) still fit; narrowing them to int would overflow on larger
        /// files.
        /// </summary>
        [JsonProperty(PropertyName = "FileSizeAtRegistration")]
        public long? FileSizeAtRegistration { get; set; }

        [JsonProperty(PropertyName = "LatestFileSize")]
        public long? LatestFileSize { get; set; }

        [JsonProperty(PropertyName = "ModifiedDateFileSizeAtRegistration")]
        public DateTime? ModifiedDateFileSizeAtRegistration { get; set; }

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
        /// FileSizeTrendData and the FileSizeTrend int are set independently. Nothing in this class
        /// computes either one from the other or from the two file-size fields, so whoever fills
        /// them must keep them consistent.
        /// </summary>
        [JsonProperty(PropertyName = "FileSizeTrendData")]
        public WeeklyTrend FileSizeTrendData { get; set; }

        /// <summary>
        /// UI use only
        /// </summary>
        [JsonProperty(PropertyName = "FileSizeTrend")]
        public int? FileSizeTrend { get; set; }
    }
}
