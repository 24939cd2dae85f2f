using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class ProjectConfig : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "ConfigAdministrators")]
        public IList<ProjectAdministrator> ConfigAdministrators { get; set; }

        [JsonProperty(PropertyName = "HasProjectSettingsDetail")]
        public bool HasProjectSettingsDetail { get; set; }

        [JsonProperty(PropertyName = "Id")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "IsDefault")]
        public bool? IsDefault { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool? IsDeleted { get; set; }

        [JsonProperty(PropertyName = "IsLocked")]
        public bool? IsLocked { get; set; }

        [JsonProperty(PropertyName = "AdminAssistanceSettings")]
        public AdminAssistanceSettings AdminAssistanceSettings { get; set; }

        /// <summary>A locked config's settings are not for project admins to take.</summary>
        public bool IsConfigSettingLockedForCurrentProjectAdmin() => IsLocked == true;

        [JsonIgnore]
        public bool IsModelDirty { get; set; }

        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy { get; set; }

        [JsonProperty(PropertyName = "ModifiedDateUtc")]
        public DateTime? ModifiedDateUtc { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "ProjectConfigGuid")]
        public string ProjectConfigGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectSettingsDetail")]
        public ProjectSettingsDetail ProjectSettingsDetail { get; set; }

        /// <summary>Takes the values of another copy of this config, in place.</summary>
        public void Acquire(ProjectConfig other)
        {
            if (other == null)
                return;
            Id = other.Id;
            Name = other.Name;
            IsDefault = other.IsDefault;
            IsDeleted = other.IsDeleted;
            IsLocked = other.IsLocked;
            ModifiedBy = other.ModifiedBy;
            ModifiedDateUtc = other.ModifiedDateUtc;
            AdminAssistanceSettings = other.AdminAssistanceSettings;
            HasProjectSettingsDetail = other.HasProjectSettingsDetail;
            ProjectSettingsDetail = other.ProjectSettingsDetail;
            RefreshAllProperties();
        }
    }
}
