using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to add (or) remove new label to project or group.
    ///Calling service AddOrRemoveLabelToProjectOrGroupBulk
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsAddOrRemoveLabelToProjectOrGroup
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. Both tag lists start as null.
        /// </summary>
        public RequestOptionsAddOrRemoveLabelToProjectOrGroup()
        { }
        /// <summary>
        /// ProjectGroupGuid and ProjectGuid are both optional here, so the same type can target a
        /// project or a group. The constructor does not check that at least one is supplied.
        /// </summary>
        public RequestOptionsAddOrRemoveLabelToProjectOrGroup(string projectGroupGuid = default(string),
                                                              string projectGuid = default(string),
                                                              string username = default(string),
                                                              IList<LabelCategory> addedTagValues = default(IList<LabelCategory>),
                                                              IList<LabelCategory> removedTagValues = default(IList<LabelCategory>)
                                                              )
        {
            this.ProjectGroupGuid = projectGroupGuid;
            this.ProjectGuid = projectGuid;
            this.Username = username;
            this.AddedTagValues = addedTagValues;
            // Added and removed lists are kept by reference and are not checked for overlap. A
            // category present in both is sent as given.
            this.RemovedTagValues = removedTagValues;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ProjectGroupGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGroupGuid")]
        public string ProjectGroupGuid { get; set; }

        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or Sets AddedTagValues
        /// </summary>
        [JsonProperty(PropertyName = "AddedTagValues")]
        public IList<LabelCategory> AddedTagValues { get; set; }

        /// <summary>
        /// Gets or Sets RemovedTagValues
        /// </summary>
        [JsonProperty(PropertyName = "RemovedTagValues")]
        public IList<LabelCategory> RemovedTagValues { get; set; }
        #endregion
    }
}
