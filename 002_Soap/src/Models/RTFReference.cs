using System;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Points a rule's message at its rich text stored on the server under RTFMessageGuid, with the
    /// size the text took when last shown so a dialog can size itself before the text is loaded.
    /// CreateNewRecord asks the next save to store the message as a new record instead of
    /// changing the record other settings may still point at.
    /// </summary>
    [Serializable]
    public class RTFReference : NotifyPropertyBase
    {
        private string _rtfMessageGuid;
        private double? _extentWidth;
        private double? _extentHeight;
        private double? _minWidth;
        private bool? _createNewRecord;

        public RTFReference()
        {
        }

        public string RTFMessageGuid
        {
            get => _rtfMessageGuid;
            set => SetProperty(ref _rtfMessageGuid, value);
        }

        public double? ExtentWidth
        {
            get => _extentWidth;
            set => SetProperty(ref _extentWidth, value);
        }

        public double? ExtentHeight
        {
            get => _extentHeight;
            set => SetProperty(ref _extentHeight, value);
        }

        public double? MinWidth
        {
            get => _minWidth;
            set => SetProperty(ref _minWidth, value);
        }

        public bool? CreateNewRecord
        {
            get => _createNewRecord;
            set => SetProperty(ref _createNewRecord, value);
        }

        /// <summary>
        /// A new reference for a message that has rich text; none when there is no text.
        /// </summary>
        public static RTFReference CreateIfApplicable(string messageRtf)
        {
            if (string.IsNullOrWhiteSpace(messageRtf))
            {
                return null;
            }

            return new RTFReference { CreateNewRecord = true };
        }

        /// <summary>
        /// Marks the given copy of a reference to be stored as a new record with the current text;
        /// none when there is no text any more.
        /// </summary>
        public static RTFReference CreateCopyOfRTFReference(RTFReference copy, string messageRtf)
        {
            if (string.IsNullOrWhiteSpace(messageRtf))
            {
                return null;
            }

            copy.CreateNewRecord = true;
            return copy;
        }

        /// <summary>
        /// Once saved, the record exists, so later saves update it.
        /// </summary>
        public static void CleanRTFReferenceNewStartAfterSaving(RTFReference rtfReference)
        {
            if (rtfReference?.CreateNewRecord == true)
            {
                rtfReference.CreateNewRecord = false;
            }
        }

        public RTFReference DeepClone()
        {
            return new RTFReference
            {
                RTFMessageGuid = RTFMessageGuid,
                ExtentWidth = ExtentWidth,
                ExtentHeight = ExtentHeight,
                MinWidth = MinWidth,
                CreateNewRecord = CreateNewRecord
            };
        }
    }
}
