/*
 * Pairs a project guid with the list of ProjectTag entries applied to it, serialized under the
 * keys ProjectGuid and Tags; both stay null unless set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class ProjectTags
    {
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }
        [JsonProperty(PropertyName = "Tags")]
        public IList<ProjectTag> Tags { get; set; }


        public ProjectTags() { }
        public ProjectTags(string projectGuid = null,IList<ProjectTag> tags = null)
        {
            ProjectGuid = projectGuid;
            Tags = tags;
        }
    }
}
