/*
 * Stores how unpinning an element is guarded: a numeric protection mode that is also exposed as an
 * enum, flags for sending email and requiring a comment, and the message in plain and RTF form
 * with an RTF reference. Setters skip unchanged values and otherwise raise change notifications.
 * Json.NET persists each property under its own name, except the derived enum. AreEqual compares
 * two instances, AcquireValues copies values from one instance into another, and GetDefault gives
 * the baseline.
 */
using System;

namespace Soap.Models
{
    using Mapping;
    using MVVM;
    using Newtonsoft.Json;

    [Serializable]
    public class UnpinProtectionSettings : NotifyPropertyBase
    {
        #region Properties

        //protection mode (prevent unpinning or comment on unpinning):
        private int? protectionMode;

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get { return protectionMode; } 
            set
            {
                if(protectionMode == value) 
                    return;

                protectionMode = value;
                // ProtectionModeEnum is computed from this field, so it is announced as well,
                // before the raw property.
                NotifyPropertyChanged(() => ProtectionModeEnum);
                NotifyPropertyChanged(() => ProtectionMode);
            }
        }

        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType) ProtectionMode.GetValueOrDefault();

        //send email
        private bool? sendEmail;

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get { return sendEmail; } 
            set
            {
                if(sendEmail == value) 
                    return;

                sendEmail = value;
                NotifyPropertyChanged(() => SendEmail);
            }
        }
        
        //force comments on unpinning
        private bool? reqComment;

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get { return reqComment; } 
            set
            {
                if(reqComment == value) 
                    return;

                reqComment = value;
                NotifyPropertyChanged(() => ReqComment);
            }
        }
        
        //unpinning message
        private string message;

        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get { return message; } 
            set
            {
                // String == compares contents, so assigning an equal string from another source
                // does not notify.
                if(message == value) 
                    return;

                message = value;
                NotifyPropertyChanged(() => Message);
            }
        }

        //unpinning message (RTF)
        private string messageRtf;

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get { return messageRtf; }
            set
            {
                if (messageRtf == value) return;
                messageRtf = value;
                NotifyPropertyChanged(() => MessageRtf);
            }
        }

        //RTF Reference
        private RTFReference rtfReference;

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get { return rtfReference; }
            set
            {
                if (Equals(rtfReference, value))
                    return;

                rtfReference = value;
                NotifyPropertyChanged(() => RTFReference);
            }
        }
        #endregion properties

        #region helpers
        internal static bool AreEqual(UnpinProtectionSettings one, UnpinProtectionSettings two) 
        {
            // Two nulls count as equal and exactly one null as unequal. Otherwise both message
            // texts, both flags and the mode must match, and a nullable field matches only when
            // both sides are null or both hold the same value. RTFReference is not compared, so
            // instances that differ only there count as equal.
            return (one == null && two == null)
                   || (one != null && two != null
                   && one.Message == two.Message && one.ReqComment == two.ReqComment && one.SendEmail == two.SendEmail
                   && one.MessageRtf == two.MessageRtf && one.ProtectionMode == two.ProtectionMode);
        }

        internal void AcquireValues(UnpinProtectionSettings clonedSettings)
        {
            // A null source leaves every current value untouched.
            if(clonedSettings == null) 
                return;
            // Assigning through the setters means only values that actually differ raise
            // notifications.
            ProtectionMode = clonedSettings.ProtectionMode;
            SendEmail = clonedSettings.SendEmail;
            ReqComment = clonedSettings.ReqComment;
            Message = clonedSettings.Message;
            MessageRtf = clonedSettings.MessageRtf;
            this.RTFReference = clonedSettings.RTFReference;
        }

        public static UnpinProtectionSettings GetDefault()
        {
            // Mode 0 maps to the enum's zero member through ProtectionModeEnum. MessageRtf and
            // RTFReference stay null, so only the plain message is set.
            return new UnpinProtectionSettings()
            {
                ProtectionMode = 0,
                SendEmail = true,
                ReqComment = false,
                Message = @"If you need to unpin the selected element, please comment on why and re-pin the element afterwards.",
            };
        }
        #endregion helpers

        #region constructors

        public UnpinProtectionSettings(){}

        /// <summary>
        /// Parameters left null keep their fields null without notifying, since each setter finds
        /// the value unchanged.
        /// </summary>
        public UnpinProtectionSettings(int? protectionMode = null, bool? sendEmail = null, 
                                        bool? reqComment = null, string message = null, 
                                        string messageRtf = null, RTFReference rTFReference = null)
        {
            ProtectionMode = protectionMode;
            SendEmail = sendEmail;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
        }

        #endregion constructors


    }
}
