using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for
    /// IncludeNullValueOrNotForCategory
    /// </summary>
    public class RequestOptionForIncludeNullValueOrNotForCategory
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionForIncludeNullValueOrNotForCategory class.
        /// </summary>
        public RequestOptionForIncludeNullValueOrNotForCategory() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionForIncludeNullValueOrNotForCategory class.
        /// </summary>
        /// <param name="labelCategoryGuid">Guid of the category</param>
        /// <param name="companyGuid">Guid of the company</param>
        /// <param name="includeNullValue">Value to be included or excluded
        /// based on the boolean value</param>
        /// <param name="username">Username of the current owner</param>
        public RequestOptionForIncludeNullValueOrNotForCategory(string labelCategoryGuid = default(string), string companyGuid = default(string), bool? includeNullValue = default(bool?), string username = default(string))
        {
            // Every argument defaults to null, so a caller can set only some fields and leave the
            // rest to be serialized as JSON null.
            LabelCategoryGuid = labelCategoryGuid;
            CompanyGuid = companyGuid;
            // IncludeNullValue is a nullable bool, so null is a third state, distinct from false,
            // and it is serialized as JSON null.
            IncludeNullValue = includeNullValue;
            Username = username;
        }

        /// <summary>
        /// Guid of the category
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LabelCategoryGuid")]
        public string LabelCategoryGuid { get; set; }

        /// <summary>
        /// Guid of the company
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }

        /// <summary>
        /// Value to be included or excluded based on the boolean value
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "IncludeNullValue")]
        public bool? IncludeNullValue { get; set; }

        /// <summary>
        /// Username of the current owner
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

    }
}
