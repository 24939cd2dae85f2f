using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold information related to the users average sync time.
    ///Calling service GetProjectUsersAverageSyncInfo
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionProjectUsersAverageSyncTimeInfo
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. Usernames starts as null, not an
        /// empty list.
        /// </summary>
        public RequestOptionProjectUsersAverageSyncTimeInfo()
        {}
        public RequestOptionProjectUsersAverageSyncTimeInfo(string projectGuid = default(string),
                                                            IList<string> usernames = default(IList<string>)
                                                            )
        {
            this.ProjectGuid = projectGuid;
            // The list is stored by reference, not copied. Adding to the caller's list before the
            // call changes what is sent.
            this.Usernames = usernames;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Gets or Sets Usernames
        /// </summary>
        [JsonProperty(PropertyName = "Usernames")]
        public IList<string> Usernames { get; set; }
        #endregion
    }
}
