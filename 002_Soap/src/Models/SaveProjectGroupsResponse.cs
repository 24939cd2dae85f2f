/*
 * Reports a nullable Result flag and three lists of ProjectFeedInfo objects, each mapped to a JSON
 * key equal to its property name.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    public class SaveProjectGroupsResponse
    {
        /// <summary>
        /// Initializes a new instance of the SaveProjectGroupsResponse class.
        /// </summary>
        public SaveProjectGroupsResponse() { }

        /// <summary>
        /// Initializes a new instance of the SaveProjectGroupsResponse class.
        /// </summary>
        public SaveProjectGroupsResponse(bool? result = null, IList<ProjectFeedInfo> addedProjectGroups = null)
        {
            // Only Result and AddedProjectGroups are set here; EditedProjectGroups and
            // DeletedProjectGroups stay null unless they are assigned afterwards or filled in by
            // deserialization.
            Result = result;
            AddedProjectGroups = addedProjectGroups;
        }
        
        [JsonProperty(PropertyName = "Result")]
        public bool? Result { get; set; }

        [JsonProperty(PropertyName = "AddedProjectGroups")]
        public IList<ProjectFeedInfo> AddedProjectGroups { get; set; }

        /// <summary>
        /// The public setter lets Newtonsoft.Json fill this from the matching JSON key even though
        /// no constructor parameter covers it.
        /// </summary>
        [JsonProperty(PropertyName = "EditedProjectGroups")]
        public IList<ProjectFeedInfo> EditedProjectGroups { get; set; }

        [JsonProperty(PropertyName = "DeletedProjectGroups")]
        public IList<ProjectFeedInfo> DeletedProjectGroups { get; set; }

    }
}
