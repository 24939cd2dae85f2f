using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to add new label category.
    ///Calling service AddNewLabelCategory
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForAddNewLabelCategory
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForAddNewLabelCategory()
        { }
        public RequestOptionsForAddNewLabelCategory(LabelCategory labelCategory = default(LabelCategory),
                                                    string username = default(string)
                                                    )
        {
            this.LabelCategory = labelCategory;
            // The category object is stored by reference. The username is stored as given.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets LabelCategory
        /// </summary>
        [JsonProperty(PropertyName = "LabelCategory")]
        public LabelCategory LabelCategory { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
