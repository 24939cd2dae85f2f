using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold information related to project users last used version.
    ///Calling service GetProjectUsersLastUsedGuardianVersion
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionProjectUsersLastUsedVersionInfo
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. UsernameList starts as null.
        /// </summary>
        public RequestOptionProjectUsersLastUsedVersionInfo()
        {}
        public RequestOptionProjectUsersLastUsedVersionInfo(string projectGuid = default(string),
                                                            IList<string> usernameList = default(IList<string>)
                                                            )
        {
            this.ProjectGuid = projectGuid;
            // The caller's list is kept by reference. The wire name "UsernameList" differs from
            // the sibling class's "Usernames", so the two types are not interchangeable.
            this.UsernameList = usernameList;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Gets or Sets UsernameList
        /// </summary>
        [JsonProperty(PropertyName = "UsernameList")]
        public IList<string> UsernameList { get; set; }
        #endregion
    }
}
