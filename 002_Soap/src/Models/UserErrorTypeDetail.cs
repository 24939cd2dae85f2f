using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Flags on an error type: whether a solution is known and whether an update exists. Each is
    /// nullable.
    /// </summary>
    public class UserErrorTypeDetail
    {
        /// <summary>
        /// Initializes a new instance of the UserErrorTypeDetail class.
        /// </summary>
        public UserErrorTypeDetail() { }

        /// <summary>
        /// Initializes a new instance of the UserErrorTypeDetail class.
        /// </summary>
        public UserErrorTypeDetail(bool? isSolutionFound = null, bool? isUpdateAvailable = null)
        {
            IsSolutionFound = isSolutionFound;
            IsUpdateAvailable = isUpdateAvailable;
        }
        
        [JsonProperty(PropertyName = "IsSolutionFound")]
        public bool? IsSolutionFound { get; set; }

        [JsonProperty(PropertyName = "IsUpdateAvailable")]
        public bool? IsUpdateAvailable { get; set; }

    }
}
