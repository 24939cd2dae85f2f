/*
 * Carries one project group as a JSON record: its identity, owning company id, name, registration
 * and audit stamps, two ACC identifiers, applied label tags and the child projects listed under
 * it. Newtonsoft.Json writes and reads each property under the key in its JsonProperty attribute,
 * so renaming a C# property leaves the wire format unchanged while editing an attribute string
 * changes it. Every scalar is nullable and every reference may be null, so an absent value stays
 * null rather than becoming zero or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class ProjectGroupSearchModel
    {
        [JsonProperty(PropertyName = "GroupId")]
        public int? GroupId { get; set; }
        [JsonProperty(PropertyName = "GroupGuid")]
        public string GroupGuid { get; set; }
        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId { get; set; }
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "RegisteredBy")]
        public string RegisteredBy { get; set; }
        [JsonProperty(PropertyName = "RegisteredDate")]
        public DateTime? RegisteredDate { get; set; }
        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate { get; set; }
        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName { get; set; }
        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }
        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName { get; set; }
        [JsonProperty(PropertyName = "ACCHubId")]
        public string ACCHubId { get; set; }
        [JsonProperty(PropertyName = "ACCProjectId")]
        public string ACCProjectId { get; set; }
        /// <summary>
        /// Tags and Projects keep the very list references the constructor or setter receives,
        /// since assignment does not copy a list, so the caller and this object see the same
        /// contents.
        /// </summary>
        [JsonProperty(PropertyName = "Tags")]
        public IList<AppliedLabelCategory> Tags { get; set; }
        [JsonProperty(PropertyName = "Projects")]
        public IList<ChildProjectSearchModel> Projects { get; set; }


        /// <summary>
        /// Newtonsoft.Json uses this public parameterless constructor when deserializing, then
        /// fills properties through their setters; new ProjectGroupSearchModel() in code also
        /// resolves here rather than to the all-optional overload.
        /// </summary>
        public ProjectGroupSearchModel() { }
        /// <summary>
        /// Each argument defaults to null and is assigned straight to the matching property, so
        /// named arguments let a caller set only some fields; for example new
        /// ProjectGroupSearchModel(name: "A") sets Name and leaves the other thirteen properties
        /// null.
        /// </summary>
        public ProjectGroupSearchModel( int? groupId = null, string groupGuid = null, int? companyId = null, string name = null, string registeredBy = null, DateTime? registeredDate = null, DateTime? createdDate = null, string createdByName = null,
            DateTime? modifiedDate = null, string modifiedByName = null,  string aCCHubId = null,  string aCCProjectId = null, IList<AppliedLabelCategory> tags = null, IList<ChildProjectSearchModel> projects = null)
        {
            GroupId = groupId;
            GroupGuid = groupGuid;
            CompanyId = companyId;
            Name = name;
            RegisteredBy = registeredBy;
            RegisteredDate = registeredDate;
            CreatedDate = createdDate;
            CreatedByName = createdByName;
            ModifiedDate = modifiedDate;
            ModifiedByName = modifiedByName;
            ACCHubId = aCCHubId;
            ACCProjectId = aCCProjectId;
            Tags = tags;
            Projects = projects;

        }
    }
}
