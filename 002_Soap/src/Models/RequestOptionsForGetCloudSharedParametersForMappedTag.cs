using System.Collections.Generic;
using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold shared parameter guids.
    ///Calling service GetCloudSharedParametersForMappedTag
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForGetCloudSharedParametersForMappedTag
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. The list starts as null.
        /// </summary>
        public RequestOptionsForGetCloudSharedParametersForMappedTag()
        {}
        public RequestOptionsForGetCloudSharedParametersForMappedTag(IList<string> sharedparameterGuidList = default(IList<string>)
                                                                     )
        {
            // The list is stored by reference. Its wire name "SharedparameterGuidList" keeps the
            // lowercase "p".
            this.SharedparameterGuidList = sharedparameterGuidList;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets SharedparameterGuidList
        /// </summary>
        [JsonProperty(PropertyName = "SharedparameterGuidList")]
        public IList<string> SharedparameterGuidList { get; set; }
        #endregion
    }
}
