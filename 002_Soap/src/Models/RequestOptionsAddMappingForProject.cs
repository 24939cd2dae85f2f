using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to pass mapping information RemoteAddMappingForProject service call
    ///Calling service RemoteAddMappingForProject
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsAddMappingForProject
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsAddMappingForProject()
        { }
        public RequestOptionsAddMappingForProject(string userName = default(string),
                                                  MappingCollection mappingCollection = default(MappingCollection)
                                                  )
        {
            this.UserName = userName;
            // The mapping collection is stored by reference. It is serialized as it stands when
            // the request is sent, not when this object is built.
            this.MappingCollection = mappingCollection;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets MappingCollection
        /// </summary>
        [JsonProperty(PropertyName = "MappingCollection")]
        public MappingCollection MappingCollection { get; set; }
        #endregion
    }
}
