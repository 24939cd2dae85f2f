/*
 * Ties a workspace guid to a list of CustomTabSettings entries plus two nullable flags, TabRenamed
 * and IsPrivateTab, all carried as JSON under keys matching the property names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionCustomTabSetting
    {
        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }
        [JsonProperty(PropertyName = "TabRenamed")]
        public bool? TabRenamed { get; set; }
        [JsonProperty(PropertyName = "IsPrivateTab")]
        public bool? IsPrivateTab { get; set; }
        [JsonProperty(PropertyName = "CustomTabSettings")]
        public IList<CustomTabSettings> CustomTabSettings { get; set; }


        public RequestOptionCustomTabSetting() { }
        /// <summary>
        /// All four arguments are optional and copied unchanged; leaving a flag out makes it null
        /// rather than false.
        /// </summary>
        public RequestOptionCustomTabSetting(string workspaceGuid = null,bool? tabRenamed = null,bool? isPrivateTab = null,IList<CustomTabSettings> customTabSettings = null)
        {
            WorkspaceGuid = workspaceGuid;
            TabRenamed = tabRenamed;
            IsPrivateTab = isPrivateTab;
            CustomTabSettings = customTabSettings;
        }
    }
}
