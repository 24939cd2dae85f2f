using System;
using System.Threading.Tasks;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Edits the admin message shown for a command setting. After OK the caller reads MessageText,
    /// MessageTextRtf and RTFReference back; after Cancel only DownloadedRTF, the rich text fetched
    /// for a message that had none stored.
    /// </summary>
    public class PostableCommandMessageViewModel : ViewModelBase
    {
        private string _messageText;
        private string _messageTextRtf;
        private RTFReference _rtfReference;
        private bool _isLoading;

        public static PostableCommandMessageViewModel Create(PostableCommandSettings commandSettings)
        {
            return new PostableCommandMessageViewModel
            {
                CommandSettings = commandSettings,
                MessageText = commandSettings?.Message,
                MessageTextRtf = commandSettings?.MessageRtf,
                RTFReference = commandSettings?.RTFReference
            };
        }

        public static PostableCommandMessageViewModel Create(MasterPostableCommandInfo masterPostableCommandInfo)
        {
            return Create(PostableCommandSettings.Create(masterPostableCommandInfo));
        }

        public PostableCommandSettings CommandSettings { get; private set; }

        public string CommandName => CommandSettings?.CommandName;

        public string CommandInterventionMessage => CommandSettings?.CommandInterventionMessage;

        public string MessageText
        {
            get => _messageText;
            set { if (string.Equals(_messageText, value)) return; _messageText = value; OnPropertyChanged(nameof(MessageText)); }
        }

        public string MessageTextRtf
        {
            get => _messageTextRtf;
            set { if (string.Equals(_messageTextRtf, value)) return; _messageTextRtf = value; OnPropertyChanged(nameof(MessageTextRtf)); }
        }

        public RTFReference RTFReference
        {
            get => _rtfReference;
            set { if (Equals(_rtfReference, value)) return; _rtfReference = value; OnPropertyChanged(nameof(RTFReference)); }
        }

        /// <summary>
        /// The rich text fetched through RTFReference when the setting held none; null otherwise.
        /// </summary>
        public string DownloadedRTF { get; private set; }

        public bool IsLoading
        {
            get => _isLoading;
            set { if (_isLoading == value) return; _isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }

        /// <summary>
        /// The stored rich text, else the text the reference points at, else the plain message.
        /// </summary>
        public async Task<string> GetRTFMessageAsync()
        {
            if (!string.IsNullOrWhiteSpace(MessageTextRtf))
                return MessageTextRtf;

            if (!string.IsNullOrWhiteSpace(RTFReference?.RTFMessageGuid))
            {
                try
                {
                    IsLoading = true;
                    var content = await MelreNixAppHelper.Instance.GetRTFMessageContentAsync(RTFReference.RTFMessageGuid);
                    if (!string.IsNullOrWhiteSpace(content))
                    {
                        DownloadedRTF = MessageTextRtf = content;
                        return content;
                    }
                }
                catch (Exception e)
                {
                    DiagnosticLogging.Instance.LogException(e);
                }
                finally
                {
                    IsLoading = false;
                }
            }

            return MessageText;
        }

        /// <summary>
        /// Takes the edited message. Changed rich text gets a new reference record, which the next
        /// save stores; unchanged text keeps its reference.
        /// </summary>
        public void SetEditedMessage(string messageText, string messageTextRtf)
        {
            MessageText = messageText;
            if (!string.Equals(MessageTextRtf, messageTextRtf))
            {
                MessageTextRtf = messageTextRtf;
                RTFReference = RTFReference.CreateCopyOfRTFReference(RTFReference?.DeepClone(), messageTextRtf);
            }
        }
    }
}
