using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class to get category by id.
    ///Calling service GetCategoryWithDetailById
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForGetCategoryWithDetailById
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForGetCategoryWithDetailById()
        { }
        public RequestOptionsForGetCategoryWithDetailById(int? categoryId = default(int?)
                                                          )
        {
            // The id is nullable. An omitted id is sent as null, not 0.
            this.CategoryId = categoryId;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets CategoryId
        /// </summary>
        [JsonProperty(PropertyName = "CategoryId")]
        public int? CategoryId { get; set; }
        #endregion
    }
}
