/*
 * Packages a user error together with a screenshot and a version string as one JSON request body.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsLogUserErrorInfo
    {
        public RequestOptionsLogUserErrorInfo() { }
        public RequestOptionsLogUserErrorInfo(UserError userError = null, string errorScreenshotBytes = null, string latestRolledOutVersion = null)
        {
            this.UserError = userError;
            this.ErrorScreenshotBytes = errorScreenshotBytes;
            this.LatestRolledOutVersion = latestRolledOutVersion;
        }
        [JsonProperty(PropertyName = "UserError")]
        public UserError UserError { get; set; }

        /// <summary>
        /// Typed as string, so the serializer writes it as a plain JSON string; the caller must
        /// supply it already in text form.
        /// </summary>
        [JsonProperty(PropertyName = "ErrorScreenshotBytes")]
        public string ErrorScreenshotBytes { get; set; }

        [JsonProperty(PropertyName = "LatestRolledOutVersion")]
        public string LatestRolledOutVersion { get; set; }
    }
}
