/*
 * Records which project config was added or updated, by whom and when, in three nullable fields
 * that Newtonsoft.Json reads and writes under the same names; it can be created empty or filled
 * with optional named arguments.
 */
using Newtonsoft.Json;
using System;

namespace Soap.Models
{
    public class AddOrUpdatedProjectConfigsDetail
    {
        public AddOrUpdatedProjectConfigsDetail()
        {

        }

        public AddOrUpdatedProjectConfigsDetail(
            string projectConfigGuid = null,
            string modifiedBy = null,
            DateTime? modifiedDateUtc = null)
        {
            ProjectConfigGuid = projectConfigGuid;
            ModifiedBy = modifiedBy;
            ModifiedDateUtc = modifiedDateUtc;
        }

        [JsonProperty(PropertyName = "ProjectConfigGuid")]
        public string ProjectConfigGuid { get; set; }
        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy { get; set; }
        /// <summary>
        /// Stored as given; nothing here converts the value to UTC or checks its Kind.
        /// </summary>
        [JsonProperty(PropertyName = "ModifiedDateUtc")]
        public DateTime? ModifiedDateUtc { get; set; }

    }
}
