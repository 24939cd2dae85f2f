using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Points at a rich-text message stored by the back end (read back with GetRTFMessageFromGUID).
    /// While CreateNewRecord is set, the next save stores the owner's current RTF text as a new
    /// record under RTFMessageGuid.
    /// </summary>
    [Serializable]
    public class RTFReference
    {
        [JsonProperty(PropertyName = "RTFMessageGuid")]
        public string RTFMessageGuid { get; set; }

        [JsonProperty(PropertyName = "CreateNewRecord")]
        public bool CreateNewRecord { get; set; }

        [JsonProperty(PropertyName = "ExtentWidth")]
        public double? ExtentWidth { get; set; }

        [JsonProperty(PropertyName = "ExtentHeight")]
        public double? ExtentHeight { get; set; }

        [JsonProperty(PropertyName = "MinWidth")]
        public double? MinWidth { get; set; }

        /// <summary>
        /// A new reference for a message that has RTF text; none for an empty one.
        /// </summary>
        public static RTFReference CreateIfApplicable(string messageRtf)
        {
            if (string.IsNullOrWhiteSpace(messageRtf))
                return null;
            return new RTFReference
            {
                RTFMessageGuid = Guid.NewGuid().ToString(),
                CreateNewRecord = true
            };
        }

        /// <summary>
        /// Turns a copy of an existing reference into a new record for the current RTF text,
        /// keeping its extents.
        /// </summary>
        public static RTFReference CreateCopyOfRTFReference(RTFReference copy, string messageRtf)
        {
            if (copy == null || string.IsNullOrWhiteSpace(messageRtf))
                return CreateIfApplicable(messageRtf);
            copy.RTFMessageGuid = Guid.NewGuid().ToString();
            copy.CreateNewRecord = true;
            return copy;
        }

        public static void CleanRTFReferenceNewStartAfterSaving(RTFReference rtfReference)
        {
            if (rtfReference != null)
                rtfReference.CreateNewRecord = false;
        }

        public RTFReference DeepClone()
        {
            return (RTFReference)MemberwiseClone();
        }

        [JsonProperty(PropertyName = "RTFContentHashCode")]
        public int? RTFContentHashCode { get; set; }
    }
}
