using System;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to get full label set.
    ///Calling service GetFullLabelSet
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForGetFullLabelSet
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForGetFullLabelSet()
        { }
        public RequestOptionsForGetFullLabelSet(string type = default(string)
                                                )
        {
            // Type is a free-form string. No allowed values are enforced here.
            this.Type = type;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public string Type { get; set; }
        #endregion
    }
}
