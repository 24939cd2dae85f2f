/*
 * Batch form of the single-label move request: the same Type, category ids, Username and
 * CompanyGuid, but with a list of label guids in place of one. Newtonsoft.Json writes each
 * property under the name in its JsonProperty attribute, so those strings, not the C# names, fix
 * the payload.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class RequestOptionsForMoveLabelsToAnotherCategory
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsForMoveLabelsToAnotherCategory class.
        /// </summary>
        public RequestOptionsForMoveLabelsToAnotherCategory()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsForMoveLabelsToAnotherCategory class.
        /// </summary>
        public RequestOptionsForMoveLabelsToAnotherCategory(string type = null, int? oldCategoryId = null, int? newCategoryId = null, IList<string> labelGuidList = null, string username = null, string companyGuid = null)
        {
            Type = type;
            OldCategoryId = oldCategoryId;
            NewCategoryId = newCategoryId;
            // The caller's list is stored by reference, so adding to or clearing it after
            // construction changes what this request sends.
            LabelGuidList = labelGuidList;
            Username = username;
            CompanyGuid = companyGuid;
        }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "OldCategoryId")]
        public int? OldCategoryId { get; set; }

        [JsonProperty(PropertyName = "NewCategoryId")]
        public int? NewCategoryId { get; set; }

        /// <summary>
        /// With default serializer settings a null list is written as null and an empty list as [],
        /// so the two stay distinct.
        /// </summary>
        [JsonProperty(PropertyName = "LabelGuidList")]
        public IList<string> LabelGuidList { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }
    }
}
