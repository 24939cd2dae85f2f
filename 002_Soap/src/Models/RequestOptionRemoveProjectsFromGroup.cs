using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to pass array of group and project guids during RemoveProjectsFromGroup call
    ///Calling services
    ///    RemoteGetProjectList
    ///    RemoteRemoveProjectsFromGroup
    /// Corresponding controller method to call
    /// </summary>
    public class RequestOptionRemoveProjectsFromGroup
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. Both lists start as null.
        /// </summary>
        public RequestOptionRemoveProjectsFromGroup()
        {}
        public RequestOptionRemoveProjectsFromGroup(IList<string> groupGuids = default(IList<string>),
                                                    IList<string> projectGuids = default(IList<string>)
                                                    )
        {
            this.GroupGuids = groupGuids;
            // Both lists are kept by reference, not copied. The constructor does not check that
            // either list is non-null or non-empty.
            this.ProjectGuids = projectGuids;
        }
        #endregion
        #region [-Properties-]
        /// <summary>
        /// Gets or Sets GroupGuids
        /// </summary>
        [JsonProperty(PropertyName = "GroupGuids")]
        public IList<string> GroupGuids { get; set; }

        /// <summary>
        /// Gets or Sets ProjectGuids
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuids")]
        public IList<string> ProjectGuids { get; set; }
        #endregion
    }
}
