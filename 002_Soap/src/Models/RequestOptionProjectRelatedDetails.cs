using System;

namespace Soap.Models
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Request options for ProjectRelatedDetails
    /// </summary>
    public class RequestOptionProjectRelatedDetails
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionProjectRelatedDetails class.
        /// </summary>
        public RequestOptionProjectRelatedDetails() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionProjectRelatedDetails class.
        /// </summary>
        /// <param name="projectGuid">Guid of the project</param>
        /// <param name="username">Name of the user</param>
        /// <param name="startTime">Starting time to get related
        /// information</param>
        /// <param name="endTime">Ending time to get related
        /// information</param>
        public RequestOptionProjectRelatedDetails(string projectGuid = default(string), string username = default(string), DateTime? startTime = default(DateTime?), DateTime? endTime = default(DateTime?))
        {
            // All four values are optional and stored as given.
            ProjectGuid = projectGuid;
            Username = username;
            // StartTime and EndTime are independent nullable values. Nothing checks that StartTime
            // is before EndTime, and either one may be null.
            StartTime = startTime;
            // EndTime is assigned independently, so a window with only a start or only an end is
            // sent as such.
            EndTime = endTime;
        }

        /// <summary>
        /// Guid of the project
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Name of the user
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Starting time to get related information
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "StartTime")]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Ending time to get related information
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "EndTime")]
        public DateTime? EndTime { get; set; }

    }
}
