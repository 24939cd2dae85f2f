using System;
using System.Linq;
using System.Threading.Tasks;
using MelreNix.Model;
using MelreNix.SignalR;
using Newtonsoft.Json.Linq;
using Soap.Events.BroadcastMessage;
using Soap.Events.General;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Model;
using Soap.Model.Notifications;
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.Utils;

namespace Soap.Messaging
{
    /// <summary>
    /// Broadcast messages of the signed-in user: the SignalR groups of the company, the open
    /// projects and their groups, the messages arriving there (published as MessageReceivedEvent),
    /// the message popup and the seen state.
    /// </summary>
    public class MessageManager
    {
        private const string ListenerName = "BroadcastMessages";
        private SignalListener listener;

        public static MessageManager Instance { get; } = new MessageManager();

        /// <summary>The signed-in user's name in lower case, as messages are compared by it.</summary>
        public static string CurrentUserName => MelreNixAppHelper.Instance.Username?.ToLowerInvariant();

        #region SignalR

        private static string GetGroupName(string companyId, MessageTargetType targetType, string targetGuid)
        {
            switch (targetType)
            {
                case MessageTargetType.Project:
                    return SignalRGroupHelper.GetGroupName_ForMessaging_Project(companyId, targetGuid);
                case MessageTargetType.ProjectGroup:
                    return SignalRGroupHelper.GetGroupName_ForMessaging_ProjectGroup(companyId, targetGuid);
                default:
                    return SignalRGroupHelper.GetGroupName_ForMessaging_Company(companyId);
            }
        }

        /// <summary>Joins the message group of the target; the first join also joins the company's group.</summary>
        public void SubscribeSignalRForBroadcastMessages(string companyId, MessageTargetType targetType, string targetGuid, OperationTracker ot)
        {
            var groupName = GetGroupName(companyId, targetType, targetGuid);
            if (string.IsNullOrEmpty(groupName))
                return;

            if (listener == null)
            {
                listener = SignalListener.Create(ListenerName, ot.Forward());
                listener.SignalRDataReceived += Listener_SignalRDataReceived;
                SoapApplication.EventAggregator.GetEvent<WindowToastNotificationActivatedEvent>().Subscribe(ToastNotification_Activated, true);
                listener.SubscribeToGroup(GetGroupName(companyId, MessageTargetType.Company, null), ot.Forward());
            }
            listener.SubscribeToGroup(groupName, ot.Forward());
        }

        /// <summary>
        /// Leaves the message group of the project, or of its group when a group guid is given.
        /// </summary>
        public void UnsubscribeSignalRForBroadcastMessages(string companyId, MessageTargetType targetType, string projectGuid, string groupGuid, OperationTracker ot)
        {
            var groupName = targetType == MessageTargetType.ProjectGroup
                ? GetGroupName(companyId, targetType, groupGuid)
                : GetGroupName(companyId, targetType, projectGuid);
            if (!string.IsNullOrEmpty(groupName))
                listener?.UnSubscribeToGroup(groupName, ot.Forward());
        }

        /// <summary>
        /// Joins the message groups of an active registered project and its group; leaves them for
        /// a project that is not.
        /// </summary>
        public void SubscribeOrUnsubscribeSignalR_ForProject(ProjectInfo projectInfo, OperationTracker ot)
        {
            var companyId = SoapApplication.LicenseInfo?.CompanyId;
            if (projectInfo == null || string.IsNullOrEmpty(companyId))
                return;

            var groupGuid = projectInfo.HasGroupInfo ? projectInfo.GroupInfo.GroupGuid : null;
            if (projectInfo.IsActive == true)
            {
                if (!string.IsNullOrWhiteSpace(groupGuid))
                    SubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.ProjectGroup, groupGuid, ot);
                SubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.Project, projectInfo.ProjectCookieGuid, ot);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(groupGuid))
                    UnsubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.ProjectGroup, projectInfo.ProjectCookieGuid, groupGuid, ot);
                UnsubscribeSignalRForBroadcastMessages(companyId, MessageTargetType.Project, projectInfo.ProjectCookieGuid, string.Empty, ot);
            }
        }

        /// <summary>
        /// Hands a message that arrives with its content on to MessageReceivedEvent; a new message
        /// from another user also becomes a toast.
        /// </summary>
        private void Listener_SignalRDataReceived(SignalRMessageInfo signalRMessageInfo, OperationTracker ot, bool isSimulated)
        {
            var messageWithContent = signalRMessageInfo?.Data as BroadcastMessageWithContent;
            if (messageWithContent == null && signalRMessageInfo?.Data is JObject jObject
                && (jObject["AuthoredMessage"] != null || jObject["BroadcastMessage"] != null))
            {
                messageWithContent = jObject.ToObject<BroadcastMessageWithContent>();
            }
            if (messageWithContent == null)
                return;

            messageWithContent.SetIsIngestedFromSignalR();
            SoapApplication.EventAggregator.GetEvent<MessageReceivedEvent>().Publish(new MessageReceivedEventArgs { MessageWithContent = messageWithContent });

            var message = messageWithContent.BroadcastMessage;
            if (message != null && !messageWithContent.IsDeleted && !message.IsEdited && !string.Equals(message.SentBy?.ToLowerInvariant(), CurrentUserName))
                _ = SoapApplication.WindowsToastNotificationService?.AddNotificationAsync((int)Modules.Messages, message.CompanyLicenseGuid,
                    message.TargetGuid, messageWithContent.AuthoredMessage?.AuthorNameTitle ?? message.SentBy, message.Subject, messageWithContent);
        }

        /// <summary>A click on a message's toast opens the message.</summary>
        private void ToastNotification_Activated(WindowToastNotification notification)
        {
            if (notification?.ModuleID == (int)Modules.Messages && notification.Data is BroadcastMessageWithContent messageWithContent)
                UIUtils.UIDispatcher?.Invoke(() => ShowMessageViewPopup(messageWithContent, false));
        }

        #endregion

        #region Messages

        /// <summary>Opens the message in its window, modal when asked.</summary>
        public static BroadcastMessageView ShowMessageViewPopup(BroadcastMessageWithContent messageWithContent, bool isModal)
        {
            if (messageWithContent == null)
                return null;

            var viewModel = new BroadcastMessageViewModel(messageWithContent);
            var view = new BroadcastMessageView(null) { DataContext = viewModel, IsModal = isModal };
            viewModel.AssociatedWindow = view;
            if (isModal)
                view.ShowDialog();
            else
                view.Show();
            return view;
        }

        /// <summary>Records that the signed-in user has seen the message.</summary>
        public static async Task UpdateMessageSeenAsync(BroadcastMessageExtended message)
        {
            if (message == null || message.IsSeen == true)
                return;

            await MelreNixAppHelper.Instance.MessageSeenByUserAsync(new RequestOptionSeenMessage(message.BroadcastMessageGuid,
                message.TargetGuid, message.TargetType, MelreNixAppHelper.Instance.Username, message.ExpiryUTC)).ConfigureAwait(false);
            message.IsSeen = true;
        }

        /// <summary>The number of the user's unread messages sent to the project (or its group).</summary>
        public async Task<int> FetchUnreadBroadcastMessageCount(MessageTargetType targetType, ProjectInfo projectInfo)
        {
            var requestOption = new RequestOptionGetUnreadMessageCount(MelreNixAppHelper.Instance.Username,
                projectInfo?.ProjectCookieGuid, (int)targetType, projectInfo?.HasGroupInfo == true ? projectInfo.GroupInfo.GroupGuid : null);
            return await MelreNixAppHelper.Instance.GetUnreadBroadcastMessagesCountAsync(requestOption).ConfigureAwait(false) ?? 0;
        }

        /// <summary>Tells the user how many unread messages the opened project has, when it has any.</summary>
        public void ShowUnreadMessageCountDialog(MessageTargetType targetType, ProjectInfo projectInfo)
        {
            if (projectInfo == null)
                return;

            Task.Run(async () =>
            {
                var count = await FetchUnreadBroadcastMessageCount(targetType, projectInfo).ConfigureAwait(false);
                if (count > 0)
                {
                    // the text holds the singular and the plural form, split by '|'
                    var forms = Resources.MessageCounterView_New_Unread_Messages.Split('|');
                    var text = string.Format(count == 1 || forms.Length == 1 ? forms[0] : forms[1], count);
                    UIUtils.UIDispatcher?.Invoke(() => MessageDialog.ShowOKDialog(text));
                }
            });
        }

        #endregion
    }
}
