/*
 * Presents one received or authored broadcast message and closes its window on OK. The constructor
 * copies the author, title, RTF body and extents from the message's authored part. It also builds
 * a recipient line from the message's target type and date. The private MessageWithContent setter
 * raises notifications for the two message parts derived from it. DisposeManaged breaks the link
 * between the message and this view model.
 */
using System;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;

namespace Soap.Messaging
{
    public class BroadcastMessageViewModel : ViewModelBase
    {
        #region Fields

        private string _authorName;
        /// <summary>
        /// Default title kept when no message or no authored part is supplied.
        /// </summary>
        private string _title = "Guardian";
        private string _rtfMessage;
        private double _rtfExtentHeight;
        private double _rtfExtentWidth;
        private ActionRelayCommand _okCommand;
        private BroadcastMessageWithContent _messageWithContent;
        private string _recipientType;
        private bool _isForPreview;

        #endregion

        #region Construtors

        public BroadcastMessageViewModel(BroadcastMessageWithContent messageWithContent, bool isForPreview = false)
        {
            IsForPreview = isForPreview;
            EnsureMessageContent(messageWithContent);

            OkCommand = new ActionRelayCommand(Ok);
        }

        /// <summary>
        /// A null message leaves every property at its default, and RecipientType stays null
        /// instead of going through getRecipientTypeDetails.
        /// </summary>
        private void EnsureMessageContent(BroadcastMessageWithContent messageWithContent)
        {
            if (messageWithContent == null)
            {
                return;
            }
            else
            {
                MessageWithContent = messageWithContent;
            }

            RecipientType = getRecipientTypeDetails();

            if (AuthoredMessage != null)
            {
                AuthorName = AuthoredMessage.AuthorNameTitle;
                Title = AuthoredMessage.MessageViewTitle;

                RTFMessage = AuthoredMessage.RTFMessage;
                // Missing extents become 0 so the double properties always hold a number.
                RTFExtentHeight = AuthoredMessage.ExtentHeight == null ? 0 : (double)AuthoredMessage.ExtentHeight;
                RTFExtentWidth = AuthoredMessage.ExtentWidth == null ? 0 : (double)AuthoredMessage.ExtentWidth;
            }
        }

        #endregion

        //Ok Command:
        public ActionRelayCommand OkCommand
        {
            get => _okCommand;
            set
            {
                if (Equals(_okCommand, value))
                {
                    return;
                }

                _okCommand = value;
                OnPropertyChanged(nameof(OkCommand));
            }
        }

        private BroadcastMessageWithContent MessageWithContent
        {
            get => _messageWithContent;
            set
            {
                if (Equals(_messageWithContent, value))
                {
                    return;
                }

                _messageWithContent = value;
                // AuthoredMessage and BroadcastMessageExtended are computed from this field, so
                // bindings to them are notified here as well.
                OnPropertyChanged(nameof(AuthoredMessage));
                OnPropertyChanged(nameof(BroadcastMessageExtended));
                OnPropertyChanged(nameof(MessageWithContent));
            }
        }

        public AuthoredMessage AuthoredMessage => MessageWithContent?.AuthoredMessage;

        public BroadcastMessageExtended BroadcastMessageExtended => MessageWithContent?.BroadcastMessage;

        public string RecipientType
        {
            get => _recipientType;
            set
            {
                // The case-insensitive check ignores a new value that differs only in letter case
                // and keeps the old casing; AuthorName, Title and RTFMessage follow the same rule.
                if (string.Equals(_recipientType, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _recipientType = value;
                OnPropertyChanged(nameof(RecipientType));
            }
        }

        public bool IsForPreview
        {
            get => _isForPreview;
            set
            {
                if (_isForPreview == value)
                {
                    return;
                }

                _isForPreview = value;
                OnPropertyChanged(nameof(IsForPreview));
            }
        }

        /// <summary>
        /// The sent broadcast part wins over the authored part for both type and date, and a
        /// missing date falls back to the current UTC time. Example: TargetType 2 with a sent date
        /// gives the Project resource, a space, the message resource, a semicolon and the friendly
        /// date. An unknown or null type leaves the label empty, so the text starts with a space.
        /// </summary>
        private string getRecipientTypeDetails()
        {
            #region Get Date and Type

            int? messageType = null;
            DateTime? messageDate = null;

            string retVal = string.Empty;

            if (BroadcastMessageExtended != null)
            {
                messageType = BroadcastMessageExtended.TargetType;
                messageDate = BroadcastMessageExtended.SentDatetime;
            }
            else if (AuthoredMessage != null)
            {
                messageType = AuthoredMessage.TargetType;
                messageDate = AuthoredMessage.CreatedDate;
            }

            #endregion

            #region Type Message

            switch (messageType)
            {
                case 0:
                    retVal = Resources.Company;
                    break;
                case 1:
                    retVal = Resources.ProjectGroup;
                    break;
                case 2:
                    retVal = Resources.Project;
                    break;
            }

            retVal = $"{retVal} {Resources.Common_Message}; {DateTimeUtilsLocale.GetUserFriendlyDate(messageDate ?? DateTime.UtcNow, true)}";

            #endregion

            return retVal;
        }

        public string AuthorName
        {
            get => _authorName;
            set
            {
                if (string.Equals(_authorName, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _authorName = value;
                OnPropertyChanged(nameof(AuthorName));
                RefreshProperty("AuthorName");
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                SetProperty(ref _title, value);
            }
        }

        public string RTFMessage
        {
            get => _rtfMessage;            
            set
            {
                if (string.Equals(_rtfMessage, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                SetProperty(ref _rtfMessage, value);
            }
        }

        public double RTFExtentHeight
        {
            get => _rtfExtentHeight;
            set
            {
                // Exact double equality, so any change, however small, raises a notification.
                if (_rtfExtentHeight == value)
                {
                    return;
                }

                _rtfExtentHeight = value;
                OnPropertyChanged(nameof(RTFExtentHeight));
                RefreshProperty("RTFExtentHeight");
            }
        }

        public double RTFExtentWidth
        {
            get => _rtfExtentWidth;
            set
            {
                if (_rtfExtentWidth == value)
                {
                    return;
                }

                _rtfExtentWidth = value;
                OnPropertyChanged(nameof(RTFExtentWidth));
                RefreshProperty("RTFExtentWidth");
            }
        }

        private void Ok()
        {
            // IsBusy blocks a second OK while the first is still closing the window.
            if (IsBusy)
            {
                return;
            }

            // Exceptions raised while closing are swallowed, and finally clears IsBusy so OK can
            // run again.
            try
            {
                IsBusy = true;

                // Only a BroadcastMessageView that is still open is closed; any other window type
                // is left alone.
                var broadcastMessageView = AssociatedWindow as BroadcastMessageView;
                if (broadcastMessageView != null && !broadcastMessageView.IsClosed)
                {                    
                    broadcastMessageView.CloseWindow(true);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns the message given to the constructor, or null after disposal or when none was
        /// given.
        /// </summary>
        public BroadcastMessageWithContent GetMessageWithContent()
        {
            return MessageWithContent;
        }

        /// <summary>
        /// Clears the message's back-reference to this view model before dropping it, so the
        /// message no longer holds the disposed instance; the null assignment also notifies the
        /// derived message properties.
        /// </summary>
        protected override void DisposeManaged()
        {
            base.DisposeManaged();

            if (MessageWithContent != null)
            {
                MessageWithContent.BroadcastMessageViewModel = null;
                MessageWithContent = null;
            }
        }
    }
}
