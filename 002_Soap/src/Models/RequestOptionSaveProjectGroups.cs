using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to pass information for the SaveProjectGroups call
    ///Calling service SaveProjectGroups
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionSaveProjectGroups
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. All three lists start as null.
        /// </summary>
        public RequestOptionSaveProjectGroups()
        {}
        /// <summary>
        /// Added and edited groups carry full ProjectFeedInfo objects, while deleted groups carry
        /// only identifiers as strings.
        /// </summary>
        public RequestOptionSaveProjectGroups(IList<ProjectFeedInfo> addedProjectGroups = default(IList<ProjectFeedInfo>),
                                              IList<ProjectFeedInfo> editedProjectGroups = default(IList<ProjectFeedInfo>),
                                              IList<string> deletedProjectGroups = default(IList<string>)
                                              )
        {
            this.AddedProjectGroups = addedProjectGroups;
            this.EditedProjectGroups = editedProjectGroups;
            // Lists are kept by reference. Nothing here prevents one group from appearing in more
            // than one list.
            this.DeletedProjectGroups = deletedProjectGroups;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets AddedProjectGroups
        /// </summary>
        [JsonProperty(PropertyName = "AddedProjectGroups")]
        public IList<ProjectFeedInfo> AddedProjectGroups { get; set; }

        /// <summary>
        /// Gets or Sets EditedProjectGroups
        /// </summary>
        [JsonProperty(PropertyName = "EditedProjectGroups")]
        public IList<ProjectFeedInfo> EditedProjectGroups { get; set; }

        /// <summary>
        /// Gets or Sets DeletedProjectGroups
        /// </summary>
        [JsonProperty(PropertyName = "DeletedProjectGroups")]
        public IList<string> DeletedProjectGroups { get; set; }
        #endregion
    }
}
