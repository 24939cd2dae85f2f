/*
 * Holds the data for marking changesets as synched: the user, the central version as both a number
 * and a GUID string, and the document information with its local path, each mapped to a fixed JSON
 * key.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsMarkChangesetsAsSynched
    {
        public RequestOptionsMarkChangesetsAsSynched() { }
        public RequestOptionsMarkChangesetsAsSynched(string userName = null, Nullable<int> centralVersionNumber = null, string centralVersionGuid = null, global::Soap.Models.DocumentInformation docInfoWithLocalPath = null)
        {
            this.UserName = userName;
            this.CentralVersionNumber = centralVersionNumber;
            this.CentralVersionGuid = centralVersionGuid;
            this.DocInfoWithLocalPath = docInfoWithLocalPath;
        }
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// The number and the GUID string are set independently, and nothing here checks that they
        /// refer to the same version.
        /// </summary>
        [JsonProperty(PropertyName = "CentralVersionNumber")]
        public Nullable<int> CentralVersionNumber { get; set; }

        [JsonProperty(PropertyName = "CentralVersionGuid")]
        public string CentralVersionGuid { get; set; }

        [JsonProperty(PropertyName = "DocInfoWithLocalPath")]
        public global::Soap.Models.DocumentInformation DocInfoWithLocalPath { get; set; }
    }
}
