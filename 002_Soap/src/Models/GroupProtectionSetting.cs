/*
 * Holds the single, non-rule group-protection setting: mode, comment and email flags, message text
 * and the element selection it applies to. GetDefault builds the starting setting. AreEqual
 * compares two settings field by field. AcquireValues copies an edited setting back into this one.
 * The metadata class attaches comparison attributes to MessageRtf through MetadataType.
 */
using Soap.CustomEqualityComparison.Attributes;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Soap.Extensions;

namespace Soap.Models
{
    [MetadataType(typeof(GroupProtectionSettingMetadata))]
    [Serializable]
    public class GroupProtectionSetting : NotifyPropertyBase
    {
        /// <summary>
        /// The lifted comparison treats a null ProtectionMode as not Monitor, so this returns true
        /// for null.
        /// </summary>
        [JsonIgnore]
        public bool IsNotMonitorMode => ProtectionMode != (int)InterventionModeType.Monitor;

        /// <summary>
        /// ProtectionMode must be set here, because casting a null int? to the enum throws
        /// InvalidOperationException.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode!;
        
        /// <summary>
        /// The default is Monitor mode with no comment or email required, and RTFReference is left
        /// null.
        /// </summary>
        public static GroupProtectionSetting GetDefault()
        {
            var setting = new GroupProtectionSetting
            {
                GroupProtectionElementSelection = GroupProtectionElementSelection.GetDefault(),
                ProtectionMode = (int)InterventionModeType.Monitor,
                SendEmail = false,
                ReqComment = false
            };

            // The chained assignment puts the same plain sentence into both Message and
            // MessageRtf.
            setting.Message = setting.MessageRtf =
                "Including these elements in groups is not encouraged at our firm. Please enter a comment and password (if required) before continuing.";

            return setting;
        }
        
        /// <summary>
        /// Two nulls are equal and exactly one null is unequal. RTFReference is not part of the
        /// comparison, and the selection comparison is delegated to
        /// GroupProtectionElementSelection.AreEqual.
        /// </summary>
        public static bool AreEqual(GroupProtectionSetting? one, GroupProtectionSetting? two)
        {
            if (one != null && two != null)
            {
                return one.Message == two.Message
                       && one.ReqComment == two.ReqComment
                       && one.SendEmail == two.SendEmail
                       && one.MessageRtf == two.MessageRtf
                       && one.ProtectionMode == two.ProtectionMode
                       && GroupProtectionElementSelection.AreEqual(
                           one.GroupProtectionElementSelection, two.GroupProtectionElementSelection);
            }

            if (one == null && two == null)
            {
                return true;
            }

            return false;
        }
        
        internal void AcquireValues(GroupProtectionSetting clonedSettings)
        {
            // A null source leaves this setting unchanged.
            if (clonedSettings != null)
            {
                ReqComment = clonedSettings.ReqComment;
                MessageRtf = clonedSettings.MessageRtf;
                Message = clonedSettings.Message;
                RTFReference = clonedSettings.RTFReference;

                ProtectionMode = clonedSettings.ProtectionMode;
                SendEmail = clonedSettings.SendEmail;

                // The selection is copied with DeepClone, while the other fields are assigned
                // directly. A null source selection keeps the current one.
                if (clonedSettings.GroupProtectionElementSelection != null)
                {
                    GroupProtectionElementSelection =
                        clonedSettings.GroupProtectionElementSelection.DeepClone<GroupProtectionElementSelection>();
                }
            }
        }

        public GroupProtectionSetting()
        {
        }

        public GroupProtectionSetting(int? protectionMode = default, bool? sendEmail = default, bool? reqComment = default,
            string? message = null, string? messageRtf = null, RTFReference? rTFReference = null,
            GroupProtectionElementSelection? groupProtectionElementSelection = null)
        {
            ProtectionMode = protectionMode;
            SendEmail = sendEmail;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
            GroupProtectionElementSelection = groupProtectionElementSelection;
        }

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode { get; set; }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail { get; set; }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment { get; set; }

        [JsonProperty(PropertyName = "Message")]
        public string? Message { get; set; }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string? MessageRtf { get; set; }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference? RTFReference { get; set; }

        [JsonProperty(PropertyName = "GroupProtectionElementSelection")]
        public GroupProtectionElementSelection? GroupProtectionElementSelection { get; set; }
    }

    /// <summary>
    /// Through the MetadataType attribute on GroupProtectionSetting, these attributes apply to that
    /// class's MessageRtf, so the model property itself carries no comparer attribute.
    /// </summary>
    public class GroupProtectionSettingMetadata
    {
        [ComparerIgnore(IfPropertyIsNotNull = nameof(RTFReference))]
        public string MessageRtf { get; set; }
    }
}
