using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    /// <summary>
    /// Groups the tags with the tag assignments of each project.
    /// </summary>
    public class TagsAndProjectTags
    {
        /// <summary>
        /// Initializes a new instance of the TagsAndProjectTags class.
        /// </summary>
        public TagsAndProjectTags() { }

        /// <summary>
        /// Initializes a new instance of the TagsAndProjectTags class.
        /// </summary>
        public TagsAndProjectTags(IList<Tag> tags = null, IList<ProjectTags> projectsTags = null)
        {
            Tags = tags;
            ProjectsTags = projectsTags;
        }
        
        [JsonProperty(PropertyName = "Tags")]
        public IList<Tag> Tags { get; set; }

        /// <summary>
        /// The property is plural ProjectsTags and the JSON name matches it exactly.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectsTags")]
        public IList<ProjectTags> ProjectsTags { get; set; }

    }
}
