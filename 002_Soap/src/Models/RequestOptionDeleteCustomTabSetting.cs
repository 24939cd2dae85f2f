/*
 * Names a workspace guid and a list of CustomTabSettings guids held as strings, carried under the
 * keys WorkspaceGuid and CustomTabSettingsGuids; an empty or null list is stored as given, with no
 * checks here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionDeleteCustomTabSetting
    {
        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }
        [JsonProperty(PropertyName = "CustomTabSettingsGuids")]
        public IList<string> CustomTabSettingsGuids { get; set; }


        public RequestOptionDeleteCustomTabSetting() { }
        public RequestOptionDeleteCustomTabSetting(string workspaceGuid = null,IList<string> customTabSettingsGuids = null)
        {
            WorkspaceGuid = workspaceGuid;
            CustomTabSettingsGuids = customTabSettingsGuids;
        }
    }
}
