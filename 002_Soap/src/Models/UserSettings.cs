/*
 * Holds per-user settings as a JSON document: a username, a company license GUID, an owner company
 * id and a list of UserCommandOverride entries, alongside the id, _etag, _ts and _ttl fields.
 * EntityDBOwnerCompanyId is written to JSON as "EntityDB_OwnerCompanyId", so stored data must use
 * that underscored name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class UserSettings
    {
        /// <summary>
        /// Leaves every property null, CommandOverrides included, so callers must check the list
        /// before iterating over it. Newtonsoft.Json uses this constructor when reading a document.
        /// </summary>
        public UserSettings()
        {
        }

        /// <summary>
        /// Copies each argument as given. The commandOverrides list is kept by reference, not
        /// copied.
        /// </summary>
        public UserSettings(string id = default(string), string _etag = default(string), long? _ts = default(long?), int? _ttl = default(int?), string companyLicenseGuid = default(string), int? entityDBOwnerCompanyId = default(int?), string username = default(string), IList<UserCommandOverride> commandOverrides = default(IList<UserCommandOverride>))
        {
            Id = id;
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            CompanyLicenseGuid = companyLicenseGuid;
            EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
            Username = username;
            CommandOverrides = commandOverrides;
        }

        /// <summary>
        /// The JSON name is lowercase "id", unlike the other properties.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

            

        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }

               

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }

               

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        /// <summary>
        /// Gets or Sets CompanyLicenseGuid
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Gets or Sets EntityDBOwnerCompanyId
        /// </summary>
        [JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
        public int? EntityDBOwnerCompanyId { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Gets or Sets CommandOverrides
        /// </summary>
        [JsonProperty(PropertyName = "CommandOverrides")]
        public IList<UserCommandOverride> CommandOverrides { get; set; }

    }
}
