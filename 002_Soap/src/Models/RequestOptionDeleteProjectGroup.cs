using System.Collections.Generic;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for DeleteProjectGroup
    /// </summary>
    public class RequestOptionDeleteProjectGroup
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionDeleteProjectGroup
        /// class.
        /// </summary>
        public RequestOptionDeleteProjectGroup() { }

        /// <summary>
        /// Initializes a new instance of the RequestOptionDeleteProjectGroup
        /// class.
        /// </summary>
        /// <param name="groupGuids">List of project group guid</param>
        public RequestOptionDeleteProjectGroup(IList<string> groupGuids = default(IList<string>))
        {
            // The list is stored by reference, not copied, so later changes by the caller to the
            // same list show up when this object is serialized. A null list is kept as null.
            GroupGuids = groupGuids;
        }

        /// <summary>
        /// List of project group guid
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "GroupGuids")]
        public IList<string> GroupGuids { get; set; }

    }
}
