/*
 * Carries the parameters for moving one label, named by LabelGuid, from OldCategoryId to
 * NewCategoryId as a JSON object. The object also carries Type, Username and CompanyGuid, and its
 * field names are fixed by the JsonProperty attributes. Callers either use the empty constructor
 * and set properties, or pass any subset of values to the second constructor, whose omitted
 * arguments stay null.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsForMoveLabelToAnotherCategory
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsForMoveLabelToAnotherCategory class.
        /// </summary>
        public RequestOptionsForMoveLabelToAnotherCategory()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsForMoveLabelToAnotherCategory class.
        /// </summary>
        public RequestOptionsForMoveLabelToAnotherCategory(string type = null, int? oldCategoryId = null, int? newCategoryId = null, string labelGuid = null, string username = null, string companyGuid = null)
        {
            // Each argument is stored as given, with no checks, so old and new category ids that
            // are equal or both null are accepted here.
            Type = type;
            OldCategoryId = oldCategoryId;
            NewCategoryId = newCategoryId;
            LabelGuid = labelGuid;
            Username = username;
            CompanyGuid = companyGuid;
        }

        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "OldCategoryId")]
        public int? OldCategoryId { get; set; }

        [JsonProperty(PropertyName = "NewCategoryId")]
        public int? NewCategoryId { get; set; }

        [JsonProperty(PropertyName = "LabelGuid")]
        public string LabelGuid { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }
    }
}
