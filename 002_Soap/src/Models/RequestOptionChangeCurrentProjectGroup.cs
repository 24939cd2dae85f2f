/*
 * Pairs a ProjectInfo, keyed ProjectInfoWithGroup, with a ProjectGroupInfo keyed NewGroupInfo; the
 * constructor stores both references as given, and either may be null.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionChangeCurrentProjectGroup
    {
        [JsonProperty(PropertyName = "ProjectInfoWithGroup")]
        public ProjectInfo ProjectInfoWithGroup { get; set; }
        [JsonProperty(PropertyName = "NewGroupInfo")]
        public ProjectGroupInfo NewGroupInfo { get; set; }


        public RequestOptionChangeCurrentProjectGroup() { }
        public RequestOptionChangeCurrentProjectGroup(ProjectInfo projectInfoWithGroup = null, ProjectGroupInfo newGroupInfo = null)
        {
            ProjectInfoWithGroup = projectInfoWithGroup;
            NewGroupInfo = newGroupInfo;
        }
    }
}
