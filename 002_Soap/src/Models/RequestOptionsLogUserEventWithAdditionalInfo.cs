using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class RequestOptionsLogUserEventWithAdditionalInfo
    {
        [JsonProperty(PropertyName = "AddedElementInfoList")]
        public List<ElementInfo> AddedElementInfoList { get; set; }

        [JsonProperty(PropertyName = "AfterSelectedElementInfoList")]
        public List<ElementInfo> AfterSelectedElementInfoList { get; set; }

        [JsonProperty(PropertyName = "BeforeImageBytes")]
        public byte[] BeforeImageBytes { get; set; }

        [JsonProperty(PropertyName = "BeforeSelectedElementInfoList")]
        public List<ElementInfo> BeforeSelectedElementInfoList { get; set; }

        [JsonProperty(PropertyName = "CmdPrpsCode")]
        public string CmdPrpsCode { get; set; }

        [JsonProperty(PropertyName = "CommandName")]
        public string CommandName { get; set; }

        [JsonProperty(PropertyName = "DialogValue")]
        public string DialogValue { get; set; }

        [JsonProperty(PropertyName = "EventCaption")]
        public string EventCaption { get; set; }

        [JsonProperty(PropertyName = "EventCategory")]
        public int EventCategory { get; set; }

        [JsonProperty(PropertyName = "EventDateUtc")]
        public DateTime EventDateUtc { get; set; }

        [JsonProperty(PropertyName = "GroupType")]
        public string GroupType { get; set; }

        [JsonProperty(PropertyName = "IsInstantlyNotify")]
        public bool? IsInstantlyNotify { get; set; }

        [JsonProperty(PropertyName = "ModeOnOverride")]
        public string ModeOnOverride { get; set; }

        [JsonProperty(PropertyName = "NumberOfAddedElements")]
        public int NumberOfAddedElements { get; set; }

        [JsonProperty(PropertyName = "OverrideSource")]
        public string OverrideSource { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }

        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid { get; set; }

        [JsonProperty(PropertyName = "SettingsType")]
        public int SettingsType { get; set; }

        [JsonProperty(PropertyName = "UserActionShortCode")]
        public string UserActionShortCode { get; set; }

        [JsonProperty(PropertyName = "UserComment")]
        public string UserComment { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "WarningInfoList")]
        public List<WarningInfo> WarningInfoList { get; set; }

        /// <summary>
        /// The event of tracked warnings that arose in the document: who, when, which project,
        /// the warnings and whether they are mailed at once.
        /// </summary>
        public static RequestOptionsLogUserEventWithAdditionalInfo Create_Warning(Autodesk.Revit.DB.Document document, List<WarningInfo> warnings,
            bool sendEmail, UserInteractionSettings settings, Mapping.InterventionModeType mode)
        {
            return new RequestOptionsLogUserEventWithAdditionalInfo
            {
                EventCaption = "AdminControlledCommandExecuted",
                EventCategory = 100,
                EventDateUtc = DateTime.UtcNow,
                UserName = Mapping.MelreNixAppHelper.Instance.Username,
                ProjectGuid = Mapping.MappingHelper.GetSoapDocumentCookie(document),
                ProjectName = Utils.RevitUtils.GetProjectNameWithExtension(document, "-"),
                IsInstantlyNotify = sendEmail,
                WarningInfoList = warnings ?? new List<WarningInfo>(),
            };
        }
    }
}
