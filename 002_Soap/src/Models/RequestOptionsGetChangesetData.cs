namespace Soap.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Changeset request for one project, narrowed by a list of property identities.
    /// </summary>
    public class RequestOptionsGetChangesetData
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetChangesetData
        /// class.
        /// </summary>
        public RequestOptionsGetChangesetData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetChangesetData
        /// class.
        /// </summary>
        public RequestOptionsGetChangesetData(string projectGuid = null, IList<PropertyIdentityInfo> propertyIdentities = null)
        {
            ProjectGuid = projectGuid;
            PropertyIdentities = propertyIdentities;
        }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// The list is held by reference and serialized as a JSON array, or as null when unset.
        /// </summary>
        [JsonProperty(PropertyName = "PropertyIdentities")]
        public IList<PropertyIdentityInfo> PropertyIdentities { get; set; }
    }
}
