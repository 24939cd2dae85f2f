using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for GetUnreadMessageCount
    /// </summary>
    public class RequestOptionGetUnreadMessageCount
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionGetUnreadMessageCount class.
        /// </summary>
        public RequestOptionGetUnreadMessageCount() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionGetUnreadMessageCount class.
        /// </summary>
        /// <param name="username">Name of the user</param>
        /// <param name="projectGuid">Guid of the project. Null/empty for
        /// company level query. not null/not empty for project level
        /// query</param>
        /// <param name="targetType">Target type for the message. 0 = All,
        /// 1 = All,Screenshot, 2 =  Screenshot, 3 = Project, 4 =
        /// Company</param>
        /// <param name="projectGroupGuid">Guid of the project group. Null
        /// means check for empty in following order. If PG guid is empty
        /// then check in project level, if project guid is empty then
        /// check in company level.</param>
        public RequestOptionGetUnreadMessageCount(string username = default(string), string projectGuid = default(string), int? targetType = default(int?), string projectGroupGuid = default(string))
        {
            // The values are stored as given. Choosing between project group, project and company
            // level depends only on which guids are null or empty, so passing an empty string is
            // not the same as leaving a value unset only if the service tells them apart.
            Username = username;
            ProjectGuid = projectGuid;
            // TargetType is a plain int with no check here. Values outside 0 to 4 are sent
            // unchanged, and null is sent as JSON null.
            TargetType = targetType;
            // Per the documented order, the project group guid is looked at first, then the
            // project guid, then company level.
            ProjectGroupGuid = projectGroupGuid;
        }

        /// <summary>
        /// Name of the user
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Guid of the project. Null/empty for company level query. not
        /// null/not empty for project level query
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Target type for the message. 0 = All, 1 = All,Screenshot, 2 =
        /// Screenshot, 3 = Project, 4 = Company
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "TargetType")]
        public int? TargetType { get; set; }

        /// <summary>
        /// Guid of the project group. Null means check for empty in
        /// following order. If PG guid is empty then check in project
        /// level, if project guid is empty then check in company level.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGroupGuid")]
        public string ProjectGroupGuid { get; set; }

    }
}
