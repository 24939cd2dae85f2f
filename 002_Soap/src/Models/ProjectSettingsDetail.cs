/*
 * Groups a project's detailed settings: sync settings, user-interaction settings and a list of
 * transactions, each kept in a JSON-mapped property that raises a change notification when its
 * value changes. GetDefault builds a filled-in instance, while the constructors leave unset parts
 * null. A detail can also hold a link to the ProjectSettings that owns it. The link is set through
 * SetParentProjectSettings, queried through IsParentProjectSettingsNull, and kept out of JSON.
 */
using Soap.Utils;
using Newtonsoft.Json;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Soap.Models
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class ProjectSettingsDetail : NotifyPropertyBase
    {
        /// <summary>A copy made by a JSON round trip; the parent settings are not copied.</summary>
        public ProjectSettingsDetail DeepClone() => SoapCommonUtils.DeepClone(this);

        /// <summary>
        /// Each call asks every part for its own default, so two calls give separate objects that
        /// can be changed independently.
        /// </summary>
        public static ProjectSettingsDetail GetDefault()
        {
            return new ProjectSettingsDetail()
            {
                SyncSettings = WorkspaceSyncSettings.GetDefault(),
                UserInteractionSettings = UserInteractionSettings.GetDefault(),
                ProjectTransactions = ProjectTransaction.GetDefault()
            };
        }

        public ProjectSettingsDetail() { }
        /// <summary>
        /// Unlike GetDefault, omitted arguments stay null. They are not filled with defaults.
        /// </summary>
        public ProjectSettingsDetail(WorkspaceSyncSettings syncSettings = null, UserInteractionSettings userInteractionSettings = null, IList<ProjectTransaction> projectTransactions = null)
        {
            SyncSettings = syncSettings;
            UserInteractionSettings = userInteractionSettings;
            ProjectTransactions = projectTransactions;
        }

        WorkspaceSyncSettings _syncSettings;
        [JsonProperty(PropertyName = "SyncSettings")]
        public WorkspaceSyncSettings SyncSettings { get => _syncSettings; set { if (Equals(_syncSettings, value)) { return; } _syncSettings = value; OnPropertyChanged(nameof(SyncSettings)); } }
        UserInteractionSettings _userInteractionSettings;
        [JsonProperty(PropertyName = "UserInteractionSettings")]
        public UserInteractionSettings UserInteractionSettings { get => _userInteractionSettings; set { if (Equals(_userInteractionSettings, value)) { return; } _userInteractionSettings = value; OnPropertyChanged(nameof(UserInteractionSettings)); } }
        IList<ProjectTransaction> _projectTransactions;
        [JsonProperty(PropertyName = "ProjectTransactions")]
        public IList<ProjectTransaction> ProjectTransactions { get => _projectTransactions; set { if (Equals(_projectTransactions, value)) { return; } _projectTransactions = value; OnPropertyChanged(nameof(ProjectTransactions)); } }
    
        /// <summary>
        /// JsonIgnore keeps the owner reference out of any JSON written from this object.
        /// </summary>
        [JsonIgnore]
        private ProjectSettings parentProjectSettings;

        /// <summary>
        /// True until SetParentProjectSettings is called with a non-null value, and true again
        /// after it is called with null. It is also ignored by JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsParentProjectSettingsNull => parentProjectSettings == null;

        /// <summary>The project settings this detail belongs to, when it is a project's own.</summary>
        public void SetParentProjectSettings(ProjectSettings projectSettings)
        {
            parentProjectSettings = projectSettings;
        }

        /// <summary>
        /// Assigns through the property, so a change notification fires only when the new list is
        /// not Equals to the current one.
        /// </summary>
        public void SetProjectTransactions(IList<ProjectTransaction> projectTransactions)
        {
            ProjectTransactions = projectTransactions;
        }
}
}
