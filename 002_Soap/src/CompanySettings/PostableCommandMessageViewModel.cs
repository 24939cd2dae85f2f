using System.Threading.Tasks;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Edits the message a command intervention shows. The message lives as plain text and as
    /// RTF; an RTF stored only on the server (behind RTFReference) is downloaded when the dialog
    /// opens and kept in DownloadedRTF, so callers can keep it even when the dialog is cancelled.
    /// </summary>
    public class PostableCommandMessageViewModel : ViewModelBase
    {
        private string _messageText;
        private string _messageTextRtf;
        private string _originalRtf;

        public static PostableCommandMessageViewModel Create(PostableCommandSettings settings)
        {
            return new PostableCommandMessageViewModel(settings?.Message, settings?.MessageRtf, settings?.RTFReference, settings?.CommandInterventionMessage);
        }

        public static PostableCommandMessageViewModel Create(MasterPostableCommandInfo info)
        {
            return new PostableCommandMessageViewModel(info?.DefaultMessage, info?.MessageRtf, info?.RTFReference, info?.CommandInterventionMessage);
        }

        private PostableCommandMessageViewModel(string message, string messageRtf, RTFReference rtfReference, string commandInterventionMessage)
        {
            _messageText = message;
            _messageTextRtf = messageRtf;
            _originalRtf = messageRtf;
            RTFReference = rtfReference;
            CommandInterventionMessage = commandInterventionMessage;
            if (string.IsNullOrWhiteSpace(messageRtf) && !string.IsNullOrWhiteSpace(rtfReference?.RTFMessageGuid))
            {
                DownloadedRTF = Task.Run(() => MelreNixAppHelper.Instance.GetRTFMessageContentAsync(rtfReference.RTFMessageGuid)).GetAwaiter().GetResult();
                _messageTextRtf = DownloadedRTF;
                _originalRtf = DownloadedRTF;
            }
        }

        /// <summary>The command's own intervention text, shown above the editable message.</summary>
        public string CommandInterventionMessage { get; }

        /// <summary>RTF fetched from the server for a message stored only by reference.</summary>
        public string DownloadedRTF { get; }

        public RTFReference RTFReference { get; private set; }

        public string MessageText
        {
            get => _messageText;
            set
            {
                if (_messageText == value) return;
                _messageText = value;
                RefreshProperty(nameof(MessageText));
            }
        }

        public string MessageTextRtf
        {
            get => _messageTextRtf;
            set
            {
                if (_messageTextRtf == value) return;
                _messageTextRtf = value;
                RefreshProperty(nameof(MessageTextRtf));
            }
        }

        /// <summary>
        /// Takes the edited message; a changed RTF gets a new reference record so the server stores
        /// it anew.
        /// </summary>
        public void Confirm(string messageText, string messageTextRtf)
        {
            MessageText = messageText;
            MessageTextRtf = messageTextRtf;
            if (!string.Equals(_originalRtf, messageTextRtf))
            {
                RTFReference = RTFReference.CreateCopyOfRTFReference(RTFReference?.DeepClone(), messageTextRtf);
            }
            DialogResult = true;
        }
    }
}
