using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold all info related to a project's users at a glance.
    ///Calling service InsertRevitLogsV2 & InsertProjectLinkAccess
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionProjectUsersAtGlance
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. All flags start as null, not false.
        /// </summary>
        public RequestOptionProjectUsersAtGlance()
        {}
        /// <summary>
        /// The three access flags are nullable, so an unset flag differs from an explicit false.
        /// Callers that mean "no access" must pass false, not leave it out.
        /// </summary>
        public RequestOptionProjectUsersAtGlance(string projectGuid = default(string),
                                                 bool? hasAdminPrivilages = default(bool?),
                                                 bool? hasProjectCentralAccess = default(bool?),
                                                 bool? hasActivityFeedAccess = default(bool?),
                                                 ActivityFeedAccessSettings activityFeedAccessSettings = default(ActivityFeedAccessSettings)
                                                 )
        {
            this.ProjectGuid = projectGuid;
            this.HasAdminPrivilages = hasAdminPrivilages;
            this.HasProjectCentralAccess = hasProjectCentralAccess;
            this.HasActivityFeedAccess = hasActivityFeedAccess;
            // The settings object is stored by reference. Changes the caller makes before
            // serialization show up in the payload.
            this.ActivityFeedAccessSettings = activityFeedAccessSettings;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Gets or Sets HasAdminPrivilages
        /// </summary>
        [JsonProperty(PropertyName = "HasAdminPrivilages")]
        public bool? HasAdminPrivilages { get; set; }

        /// <summary>
        /// Gets or Sets HasProjectCentralAccess
        /// </summary>
        [JsonProperty(PropertyName = "HasProjectCentralAccess")]
        public bool? HasProjectCentralAccess { get; set; }

        /// <summary>
        /// Gets or Sets HasActivityFeedAccess
        /// </summary>
        [JsonProperty(PropertyName = "HasActivityFeedAccess")]
        public bool? HasActivityFeedAccess { get; set; }

        /// <summary>
        /// Gets or Sets ActivityFeedAccessSettings
        /// </summary>
        [JsonProperty(PropertyName = "ActivityFeedAccessSettings")]
        public ActivityFeedAccessSettings ActivityFeedAccessSettings { get; set; }
        #endregion
    }
}
