/*
 * Pairs a list of group guids with a list of ProjectInfo records; this class enforces no link
 * between the two lists, such as matching lengths, and both stay null unless supplied.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionAddProjectsToGroup
    {
        [JsonProperty(PropertyName = "GroupGuids")]
        public IList<string> GroupGuids { get; set; }
        [JsonProperty(PropertyName = "ProjectInfos")]
        public IList<ProjectInfo> ProjectInfos { get; set; }


        public RequestOptionAddProjectsToGroup() { }
        public RequestOptionAddProjectsToGroup(IList<string> groupGuids = null, IList<ProjectInfo> projectInfos = null)
        {
            GroupGuids = groupGuids;
            ProjectInfos = projectInfos;
        }
    }
}
