/*
 * Carries a batch of master postable command records together with a list of IDs to delete, scoped
 * by a company license GUID and tagged with a user name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsMasterPostableCommands
    {
        public RequestOptionsMasterPostableCommands() { }
        /// <summary>
        /// Both lists are stored by reference, so any changes the caller makes to them after
        /// construction show up when the object is serialized.
        /// </summary>
        public RequestOptionsMasterPostableCommands(string companyLicenseGuid = null, System.Collections.Generic.IList<global::Soap.Models.MasterPostableCommandInfo> masterPostableCommands = null, System.Collections.Generic.IList<Nullable<int>> deletedMasterPostableCommandIdList = null, string userName = null)
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.MasterPostableCommands = masterPostableCommands;
            this.DeletedMasterPostableCommandIdList = deletedMasterPostableCommandIdList;
            this.UserName = userName;
        }
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "MasterPostableCommands")]
        public System.Collections.Generic.IList<global::Soap.Models.MasterPostableCommandInfo> MasterPostableCommands { get; set; }

        /// <summary>
        /// The elements are nullable ints, so the list may carry null entries and duplicates;
        /// neither is filtered out here.
        /// </summary>
        [JsonProperty(PropertyName = "DeletedMasterPostableCommandIdList")]
        public System.Collections.Generic.IList<Nullable<int>> DeletedMasterPostableCommandIdList { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }
    }
}
