using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.Utils;

namespace Soap.Models
{
    /// <summary>
    /// The company data the session caches: workspace, mapping sets, project configs, open
    /// projects and groups, the user's settings and the master postable commands.
    /// </summary>
    public partial class BasicCacheData
    {
        [JsonProperty(PropertyName = "primaryWorkspace")]
        public WorkspaceInfo PrimaryWorkspace { get; set; }

        [JsonProperty(PropertyName = "mappingSetList")]
        public List<MappingSet> MappingSetList { get; set; }

        [JsonProperty(PropertyName = "projectConfigList")]
        public List<ProjectConfig> ProjectConfigList { get; set; }

        [JsonProperty(PropertyName = "openProjects")]
        public List<ProjectInfo> OpenProjects { get; set; }

        [JsonProperty(PropertyName = "openProjectsGroup")]
        public List<ProjectGroupInfo> OpenProjectsGroup { get; set; }

        [JsonProperty(PropertyName = "userSettings")]
        public UserSettings UserSettings { get; set; }

        [JsonProperty(PropertyName = "userCommandInvocations")]
        public List<UserCommandInvocation> UserCommandInvocations { get; set; }

        [JsonProperty(PropertyName = "masterPostableCommandList")]
        public IList<MasterPostableCommandInfo> MasterPostableCommandList { get; set; }

        /// <summary>A copy made by a JSON round trip.</summary>
        public BasicCacheData Clone() => SoapCommonUtils.DeepClone(this);

        /// <summary>The master command with the setting's command code, or null.</summary>
        public MasterPostableCommandInfo GetMatchingMasterPostableCommand(PostableCommandSettings commandSettings)
        {
            return MasterPostableCommandList?.FirstOrDefault(x => string.Equals(x.CommandCode, commandSettings?.CommandCode));
        }

        public string GetDefaultMessageForCommand(PostableCommandSettings commandSettings) => GetMatchingMasterPostableCommand(commandSettings)?.DefaultMessage;

        public bool GetCaptureActiveViewInfo(PostableCommandSettings commandSettings) => GetMatchingMasterPostableCommand(commandSettings)?.CaptureActiveViewInfo == true;

        public bool GetCaptureBeforeScreenshot(PostableCommandSettings commandSettings) => GetMatchingMasterPostableCommand(commandSettings)?.CaptureBeforeScreenshot == true;

        public bool GetCaptureBeforeSelectedElement(PostableCommandSettings commandSettings) => GetMatchingMasterPostableCommand(commandSettings)?.CaptureBeforeSelectedElementInfo == true;
    }
}
