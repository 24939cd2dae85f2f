/*
 * View model for the list of messages the current user has authored. On first load it clears the
 * collection and builds an AsyncDataProvider bound to AuthoredMessages. The provider pulls pages
 * through GetAuthoredMessagePaged and hands results to NewAuthoredMessagesArrived, which skips
 * entries whose guid is already listed. After that, the provider is driven by the view's scroll
 * handler. A subscription to MessageReceivedEvent keeps the list current: deleted messages are
 * removed, edited ones updated in place, and new ones added if the current user wrote them. Edit,
 * resend and delete are exposed as async commands that open dialogs or call the messaging helper.
 */
using Soap.Events.BroadcastMessage;
using Soap.Model.Accordion;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Revit.Applications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.Messaging
{
    public class AuthoredMessageViewModel : RevitAccordionItem
    {
        /// <summary>
        /// Captured from the constructing thread and handed to the AsyncDataProvider.
        /// Dispatcher.FromThread gives null if that thread has no dispatcher, so the view model
        /// should be created on a UI thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher uiDispatcher;
        /// <summary>
        /// The first request asks for 30 items and later ones for 10. The view asks for more once
        /// the bottom visible index is within 5 of the loaded count.
        /// </summary>
        private const int FIRST_PAGE_SIZE = 30;
        private const int PAGE_SIZE = 10;
        private const int FETCH_THRESHOLD = 5;
        /// <summary>
        /// Set by CancelPreviousRequest and cleared by the next GetAuthoredMessagePaged call, which
        /// cancels the earlier token before creating a new one.
        /// </summary>
        private bool cancelPreviousRequest = false;
        private System.Threading.CancellationTokenSource cancellationTokenSource;
        public AuthoredMessageViewModel(ProjectInfo currentOrSelectedProjectInfo)
        {
            this.uiDispatcher = System.Windows.Threading.Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
            this.CurrentProjectInfo = currentOrSelectedProjectInfo;
            AuthoredMessages = new System.Collections.ObjectModel.ObservableCollection<AuthoredMessage>();

            EditMessageCommand = AsyncParameterCommand.Create(EditBroadcastMessage, null);
            // Only resend has a CanExecute check. Edit and delete are always enabled.
            ResendMessageCommand = AsyncParameterCommand.Create(ResendMessage, CanExecuteReSendMessage);
            DeleteMessageCommand = AsyncParameterCommand.Create(DeleteAuthoredMessage, null);
            // The matching Unsubscribe is in Dispose, so each instance keeps receiving message
            // events until it is disposed.
            SoapApplication.EventAggregator.GetEvent<MessageReceivedEvent>().Subscribe(ProcessReceivedMessageEvent, true);
        }
        #region Command properties
        private AsyncParameterCommand<object> editMessageCommand;
        public AsyncParameterCommand<object> EditMessageCommand
        {
            get { return editMessageCommand; }
            set
            {
                if (Equals(editMessageCommand, value)) { return; }
                editMessageCommand = value;
                OnPropertyChanged(() => EditMessageCommand);
            }
        }
        private AsyncParameterCommand<object> resendMessageCommand;
        public AsyncParameterCommand<object> ResendMessageCommand
        {
            get { return resendMessageCommand; }
            set
            {
                if (Equals(resendMessageCommand, value)) { return; }
                resendMessageCommand = value;
                OnPropertyChanged(() => ResendMessageCommand);
            }
        }

        private AsyncParameterCommand<object> deleteMessageCommand;
        public AsyncParameterCommand<object> DeleteMessageCommand
        {
            get { return deleteMessageCommand; }
            set
            {
                if (Equals(deleteMessageCommand, value)) { return; }
                deleteMessageCommand = value;
                OnPropertyChanged(() => DeleteMessageCommand);
            }
        }
        private ProjectInfo currentProjectInfo;
        /// <summary>
        /// Private and used only by the resend dialog and by CanExecuteReSendMessage, where an
        /// inactive project can block resending.
        /// </summary>
        private ProjectInfo CurrentProjectInfo
        {
            get { return currentProjectInfo; }
            set
            {
                if (Equals(currentProjectInfo, value)) { return; }
                currentProjectInfo = value;
                OnPropertyChanged(() => CurrentProjectInfo);
            }
        }
        #endregion Command properties

        private AsyncDataProvider<AuthoredMessage> asyncDataProviderMessage;
        /// <summary>
        /// Replaced each time GetAuthoredMessages runs. The view reads HasMoreData and
        /// Options.FetchThreashold from it on every scroll.
        /// </summary>
        public AsyncDataProvider<AuthoredMessage> AsyncDataProviderMessage
        {
            get { return asyncDataProviderMessage; }
            set
            {
                if (Equals(asyncDataProviderMessage, value)) { return; }
                asyncDataProviderMessage = value;
                OnPropertyChanged(() => AsyncDataProviderMessage);
            }
        }
        private bool _isUserSentMessageBeingLoaded;
        /// <summary>
        /// Driven by the provider's fetching-status callback, so it is true while a page request is
        /// in progress.
        /// </summary>
        public bool IsAuthoredMessagesBeingLoaded
        {
            get => _isUserSentMessageBeingLoaded;
            set
            {
                if (_isUserSentMessageBeingLoaded == value) return;
                _isUserSentMessageBeingLoaded = value;
                OnPropertyChanged(() => IsAuthoredMessagesBeingLoaded);
                RefreshProperty(nameof(IsAuthoredMessagesBeingLoaded));
            }
        }
        private ObservableCollection<AuthoredMessage> _authoredMessages;
        public ObservableCollection<AuthoredMessage> AuthoredMessages
        {
            get => _authoredMessages;
            set
            {
                if (Equals(_authoredMessages, value)) return;
                _authoredMessages = value;
                OnPropertyChanged(() => AuthoredMessages);
                RefreshProperty(nameof(AuthoredMessages));
            }
        }
        private AuthoredMessage _selectedMessage;
        public AuthoredMessage SelectedMessage
        {
            get => _selectedMessage;
            set
            {
                if (Equals(_selectedMessage, value)) return;
                _selectedMessage = value;
                OnPropertyChanged(() => SelectedMessage);
                RefreshProperty(nameof(SelectedMessage));
            }
        }

        /// <summary>
        /// Wraps the selection as content that is already loaded and opens it in a popup. It does
        /// so only when the hosting window is a SoapWindow, so the popup can match its modality.
        /// </summary>
        public void OpenAuthoredMessage()
        {
            if (SelectedMessage == null) { return; }
            BroadcastMessageWithContent ct = new BroadcastMessageWithContent()
            {
                ContentLoaded = true,
                AuthoredMessage = SelectedMessage
            };

            if (AssociatedWindow is Windows.SoapWindow w)
            {
                MessageManager.ShowMessageViewPopup(ct, w.IsModal);
            }
        }

        #region command methods
        /// <summary>
        /// Parameters that are not an AuthoredMessage are ignored. The dialog is shown
        /// synchronously, and the task only completes afterwards.
        /// </summary>
        private async System.Threading.Tasks.Task EditBroadcastMessage(object message)
        {
            if (message is AuthoredMessage authoredMessage)
            {
                BroadcastMessageAdapter.ShowEditAuthoredMessageDialog(AssociatedWindow, authoredMessage);
            }
            await System.Threading.Tasks.Task.FromResult<bool>(true).ConfigureAwait(false);
        }

        private async System.Threading.Tasks.Task ResendMessage(object message)
        {
            if (message is AuthoredMessage authoredMessage)
            {
                BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, CurrentProjectInfo, authoredMessage);
                await System.Threading.Tasks.Task.FromResult<bool>(true);
            }
        }
        /// <summary>
        /// Admins can always resend. Other users need both the workspace setting for messaging
        /// individual users and an active current project. Any missing link in the null chains
        /// counts as false. Example: a non-admin with the setting on but an inactive project gets
        /// false.
        /// </summary>
        private bool CanExecuteReSendMessage(object arg)
        {
            bool canExcute = false;
            bool enableSendingMessageToUsers = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.CustomInteractionSettings?.EnableMessagingForIndividualUsers ?? false;
            if ((SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false) == false && (enableSendingMessageToUsers == false || CurrentProjectInfo?.IsActive != true)) { return canExcute; }
            canExcute = true;
            return canExcute;
        }
        /// <summary>
        /// A null parameter returns before the confirmation prompt. This method itself does not
        /// remove the item from AuthoredMessages.
        /// </summary>
        private async System.Threading.Tasks.Task DeleteAuthoredMessage(object authoredMessageParameter)
        {
            if (authoredMessageParameter == null)
            {
                return;
            }
            if (MessageDialogs.MessageDialog.ShowYesNoDialog(Soap.Properties.Resources.BroadcastMessage_DeleteConfirmation) == false)
            {
                return;
            }
            if (authoredMessageParameter is AuthoredMessage authoredMessage && authoredMessage != null)
            {
                await Mapping.MelreNixAppHelper.Instance.DeleteMessageAsync(authoredMessage.TargetType.Value, authoredMessage.AuthoredMessageGuid).ConfigureAwait(false);
            }
        }
        #endregion command methods
        /// <summary>
        /// IsLoaded keeps the list from being rebuilt on later calls. The method runs synchronously
        /// and returns an already completed task.
        /// </summary>
        protected override async System.Threading.Tasks.Task InternalLoadDataAsync()
        {
            this.IsLoading = true;
            // Loads only once per instance; IsLoading is reset on every call.
            if (this.IsLoaded == false)
            {
                GetAuthoredMessages();
                this.IsLoaded = true;
            }
            this.IsLoading = false;
            await System.Threading.Tasks.Task.FromResult<bool>(true);
        }

        /// <summary>
        /// Only raises a flag, and only once a page request has created a token source. The actual
        /// Cancel happens at the start of the next GetAuthoredMessagePaged call.
        /// </summary>
        private void CancelPreviousRequest()
        {
            if (this.cancellationTokenSource != null)
            {
                this.cancelPreviousRequest = true;
            }
        }

        #region new AsyncDataProviderMessage
        /// <summary>
        /// Clearing AuthoredMessages before building the new provider means the provider starts
        /// from an empty collection. The final LastUsedIndex(0, false) reports the top of the list,
        /// just as the view does on scroll.
        /// </summary>
        private void GetAuthoredMessages()
        {
            CancelPreviousRequest();
            AuthoredMessages.Clear();
            var asyncDataProviderOptionsMessage = new AsyncDataProviderOptions()
            {
                FirstPageSize = AuthoredMessageViewModel.FIRST_PAGE_SIZE,/// page size
                RegularPageSize = AuthoredMessageViewModel.PAGE_SIZE,
                FetchThreashold = AuthoredMessageViewModel.FETCH_THRESHOLD, /// fetch threshold
            };
            AsyncDataProvider<AuthoredMessage>.NewDataArrivedCallbackDelegate newDataArrivedCallbackMessage = new AsyncDataProvider<AuthoredMessage>.NewDataArrivedCallbackDelegate(NewAuthoredMessagesArrived);
            AsyncDataProvider<AuthoredMessage>.DataFetchingStatusUpdatedDelegate dataFetchingStatusUpdatedDelegateMessage = new AsyncDataProvider<AuthoredMessage>.DataFetchingStatusUpdatedDelegate(DataFetchingStatusUpdatedDelegateMessage);
            AsyncDataProvider<AuthoredMessage>.GetDataAsyncDeletage getDataAsyncDeletageMessage = new AsyncDataProvider<AuthoredMessage>.GetDataAsyncDeletage(GetAuthoredMessagePaged);
            AsyncDataProviderMessage = new AsyncDataProvider<AuthoredMessage>(AuthoredMessages, asyncDataProviderOptionsMessage, uiDispatcher, newDataArrivedCallbackMessage, dataFetchingStatusUpdatedDelegateMessage, getDataAsyncDeletageMessage);
            AsyncDataProviderMessage.LastUsedIndex(0, false);
        }

        /// <summary>
        /// Null or empty batches are ignored. Each incoming item is checked by guid against the
        /// whole list, so duplicates across pages or from live events are dropped.
        /// </summary>
        private void NewAuthoredMessagesArrived(IEnumerable<AuthoredMessage> newAuthoredMessages)
        {
            if (newAuthoredMessages != default && newAuthoredMessages.Any())
            {
                foreach (AuthoredMessage authoredMessageItem in newAuthoredMessages)
                {
                    bool isAlreadyAdded = (AuthoredMessages.Where(x => x.AuthoredMessageGuid == authoredMessageItem.AuthoredMessageGuid).FirstOrDefault() != default);
                    if (isAlreadyAdded == false) { AuthoredMessages.Add(authoredMessageItem); }
                }
                RefreshProperty(nameof(AuthoredMessages));
            }
        }
        private void DataFetchingStatusUpdatedDelegateMessage(bool requestActive)
        {
            this.IsAuthoredMessagesBeingLoaded = requestActive;
        }
        /// <summary>
        /// Blocks on the async helper until the page arrives, using only continuationToken and
        /// pageSize. A cancelled request is swallowed and returns null to the provider.
        /// </summary>
        private PagedSearchResultAuthoredMessage GetAuthoredMessagePaged(string continuationToken, string customaPagingContinuationCode, int skipCount, int pageSize)
        {
            if (this.cancellationTokenSource != null && cancelPreviousRequest)
            {
                this.cancellationTokenSource.Cancel();
                this.cancelPreviousRequest = false;
            }
            // A new token source is created for every page, so CancelPreviousRequest only ever
            // affects the most recent request.
            this.cancellationTokenSource = new System.Threading.CancellationTokenSource();
            try
            {
                return Mapping.MelreNixAppHelper.Instance.GetAuthoredMessagesPagedAsync(continuationToken, pageSize, this.cancellationTokenSource.Token).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (System.OperationCanceledException)
            {
                //Do nothing
            }
            return default;
        }

        /// <summary>
        /// Handles three cases in order: deleted, edited, or otherwise a new message. Every change
        /// to the list or to an item is posted through UIUtils.UIDispatcher.BeginInvoke. Any
        /// exception is caught and the event is dropped.
        /// </summary>
        private void ProcessReceivedMessageEvent(MessageReceivedEventArgs message)
        {
            if (message == default || message.MessageWithContent == default)
            {
                return;
            }
            try
            {
                // Works on the result of DeepClone instead of the published MessageWithContent
                // object.
                var newmessage = Utils.SoapCommonUtils.DeepClone(message.MessageWithContent);
                if (newmessage.IsDeleted == true)
                {
                    // This query is lazy. Any() runs it now, but ToList runs it again inside the
                    // dispatcher callback, so removal uses the list as it is when that callback
                    // executes.
                    var messagesTobeRemoved = this.AuthoredMessages.Where(x => string.Equals(x.AuthoredMessageGuid, newmessage.AuthoredMessage.AuthoredMessageGuid));
                    if (messagesTobeRemoved?.Any() == true)
                    {
                        Soap.Utils.UIUtils.UIDispatcher.BeginInvoke(() =>
                        {
                            Soap.Utils.ListUtils.RemoveItems(this.AuthoredMessages, messagesTobeRemoved.ToList());
                        });
                    }
                }
                else if (newmessage.AuthoredMessage != null && newmessage.AuthoredMessage.IsEdited == true)
                {
                    var broadcastmessage = this.AuthoredMessages.FirstOrDefault(x => string.Equals(x.AuthoredMessageGuid, newmessage.AuthoredMessage.AuthoredMessageGuid));
                    if (broadcastmessage != null)
                    {
                        Soap.Utils.UIUtils.UIDispatcher.BeginInvoke(() =>
                        {
                            // Acquire copies the edited values into the existing instance, so its
                            // place in the list stays the same. RefreshAllProperties then updates
                            // the bindings.
                            broadcastmessage.Acquire(newmessage.AuthoredMessage);
                            broadcastmessage.RefreshAllProperties();
                        });
                    }
                }
                else
                {
                    
                        var authoredMessage = newmessage?.AuthoredMessage;
                        // Only the lowercased LastModifiedBy is compared with
                        // MessageManager.CurrentUserName. A null LastModifiedBy throws here, and
                        // the catch below drops the message.
                        if (authoredMessage != null && 
                            authoredMessage.LastModifiedBy.ToLowerInvariant() == MessageManager.CurrentUserName && !this.AuthoredMessages.Any(x => x.AuthoredMessageGuid == authoredMessage.AuthoredMessageGuid))
                        {
                            Soap.Utils.UIUtils.UIDispatcher.BeginInvoke(() =>
                            {
                                this.AuthoredMessages.Add(authoredMessage);
                            });
                        }
                    }
                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unsubscribes so that a disposed instance stops editing its collection when new message
        /// events arrive.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            SoapApplication.EventAggregator.GetEvent<MessageReceivedEvent>().Unsubscribe(ProcessReceivedMessageEvent);
        }
        #endregion new AsyncDataProviderMessage
    }
}
