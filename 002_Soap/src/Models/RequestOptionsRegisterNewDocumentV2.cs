using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class RequestOptionsRegisterNewDocumentV2
    {
        [JsonProperty(PropertyName = "ActiveAdminEmailAddress")]
        public string ActiveAdminEmailAddress { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "DocInfo")]
        public DocumentInformation DocInfo { get; set; }

        [JsonProperty(PropertyName = "RegistrationSettings")]
        public RegistrationSettings RegistrationSettings { get; set; }

        [JsonProperty(PropertyName = "CopyRegistrationPreference")]
        public CopyRegistrationPreference CopyRegistrationPreference { get; set; }

        /// <summary>The cookie the document held before this registration, if any.</summary>
        [JsonProperty(PropertyName = "CurrentCookieInRevit")]
        public string CurrentCookieInRevit { get; set; }

        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        [JsonProperty(PropertyName = "IncludeSharedParameterTransitiveMappings")]
        public bool? IncludeSharedParameterTransitiveMappings { get; set; }

        [JsonProperty(PropertyName = "IsVersion3O3OrLater")]
        public bool? IsVersion3O3OrLater { get; set; }

        public static RequestOptionsRegisterNewDocumentV2 Create(DocumentInformation docInfo, RegistrationSettings registrationSettings,
            CopyRegistrationPreference copyRegistrationPreference, string currentCookieInRevit, string workspaceGuid)
        {
            return new RequestOptionsRegisterNewDocumentV2
            {
                UserName = Soap.Revit.Applications.SoapApplication.LicenseInfo?.UserName,
                DocInfo = docInfo,
                RegistrationSettings = registrationSettings,
                CopyRegistrationPreference = copyRegistrationPreference,
                CurrentCookieInRevit = currentCookieInRevit,
                WorkspaceGuid = workspaceGuid,
                IncludeSharedParameterTransitiveMappings = true,
                IsVersion3O3OrLater = true
            };
        }
    }
}
