/*
 * Pairs a Username with three version strings, RevitVersion, GuardianVersion and
 * DesktopConnectorVersion, each mapped to a JSON key equal to its property name. The versions are
 * kept as unparsed text, so no format is checked and null is accepted.
 */
using Newtonsoft.Json;


namespace Soap.Models
{
    
    public class UserLastUsedVersionInfo
    {
        /// <summary>
        /// Initializes a new instance of the UserLastUsedVersionInfo class.
        /// </summary>
        public UserLastUsedVersionInfo() { }

        /// <summary>
        /// Initializes a new instance of the UserLastUsedVersionInfo class.
        /// </summary>
        public UserLastUsedVersionInfo(string username = null, string revitVersion = null, string guardianVersion = null, string desktopConnectorVersion = null)
        {
            Username = username;
            RevitVersion = revitVersion;
            GuardianVersion = guardianVersion;
            DesktopConnectorVersion = desktopConnectorVersion;
        }
        
        /// <summary>
        /// Nothing links the three versions to each other; each one is set on its own, by the
        /// constructor or through its setter.
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "RevitVersion")]
        public string RevitVersion { get; set; }

        [JsonProperty(PropertyName = "GuardianVersion")]
        public string GuardianVersion { get; set; }

        [JsonProperty(PropertyName = "DesktopConnectorVersion")]
        public string DesktopConnectorVersion { get; set; }

    }
}
