using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to delete a label.
    ///Calling service DeleteLabel
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForDeleteLabel
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForDeleteLabel()
        { }
        /// <summary>
        /// The JSON field is "LabelCateogryId", spelled exactly as the property. The wire name must
        /// stay that way to match the service.
        /// </summary>
        public RequestOptionsForDeleteLabel(int? labelCateogryId = default(int?),
                                            string labelGuid = default(string),
                                            string username = default(string)
                                            )
        {
            this.LabelCateogryId = labelCateogryId;
            this.LabelGuid = labelGuid;
            // The category id is nullable, so omitting it sends null rather than 0.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets LabelCateogryId
        /// </summary>
        [JsonProperty(PropertyName = "LabelCateogryId")]
        public int? LabelCateogryId { get; set; }

        /// <summary>
        /// Gets or Sets LabelGuid
        /// </summary>
        [JsonProperty(PropertyName = "LabelGuid")]
        public string LabelGuid { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
