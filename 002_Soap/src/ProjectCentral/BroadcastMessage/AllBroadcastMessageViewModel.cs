using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.Events.BroadcastMessage;
using Soap.Messaging;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Revit.Applications;
using Soap.Mapping;
using Soap.Model.Accordion;
using Soap.Properties;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.Utils;
using Soap.Windows;
using Thread = System.Threading.Thread;

namespace Soap.ProjectCentral.BroadcastMessage;

/// <summary>
/// View model for the broadcast message accordion panel. It keeps one ObservableCollection of
/// messages, fills it page by page through AsyncDataProvider, merges live SignalR arrivals, edits
/// and deletions into it, and keeps the unread count shown in the panel caption.
/// </summary>
public class AllBroadcastMessageViewModel : RevitAccordionItem
{
    private const int FIRST_PAGE_SIZE = 30;
    private const int PAGE_SIZE = 10;
    private const int FETCH_THRESHOLD = 5;
    private List<BroadcastMessageWithContent> _openedMessageWindows = new();
    private bool cancelPreviousRequest;
    private CancellationTokenSource cancellationTokenSource;
    private ProjectInsightViewModel projectInsightViewModel;
    private ObservableCollection<BroadcastMessageWithContent> _allBroadcastMessages;
    private List<BroadcastMessageWithContent> _newBroadcastMessages;
    private BroadcastMessageWithContent _selectedMessage;
    private string _newBroadcastMessageAlert;
    private bool _isBroadcastMessageBeingLoaded;
    private bool _isSendMessageVisible;
    private System.Windows.Threading.Dispatcher uiDispatcher;
    private readonly Document _document;
    private string _searchText;
    private List<DropDownItem> _filterOptions;
    private DropDownItem _selectedFilterOption;
    private ObservableCollection<TaggbleItem> _activeFilters;

    public AllBroadcastMessageViewModel(Document document, ProjectInfo currentOrSelectedProjectInfo)
    {
        _document = document;
        CurrentProjectInfo = currentOrSelectedProjectInfo;
        Initilize();
    }

    public AllBroadcastMessageViewModel(ProjectInsightViewModel insightViewModel) : base(insightViewModel)
    {
        projectInsightViewModel = insightViewModel;
        CurrentProjectInfo = insightViewModel?.ProjectInfo;
        _document = insightViewModel?.Document;
        Initilize();
    }

    private void Initilize()
    {
        // The dispatcher of the constructing thread is captured. Live events are marshalled to it
        // before the collection is touched.
        uiDispatcher = System.Windows.Threading.Dispatcher.FromThread(Thread.CurrentThread);
        AllBroadcastMessages = new ObservableCollection<BroadcastMessageWithContent>();
        NewBroadcastMessages = new List<BroadcastMessageWithContent>();
        SendMessageCommand = new ActionRelayCommand(SendMessageHandler, CanExecuteSendMessageHandler);
        EditMessageCommand = AsyncParameterCommand.Create(EditBroadcastMessage);
        ResendMessageCommand = AsyncParameterCommand.Create(ResendMessage);
        DeleteMessageCommand = AsyncParameterCommand.Create(DeleteBroadcastMessage);
        AlertCancelCommand = new ActionRelayCommand(AlertCancel, null);
        AlertOkCommand = new ActionRelayCommand(AlertOk, null);
        PopulateFilterOption();
        SoapApplication.EventAggregator.GetEvent<MessageReceivedEvent>().Subscribe(ProcessReceivedMessageEvent, true);
        SoapApplication.EventAggregator.GetEvent<MessageSeenEvent>().Subscribe(ReceivedMessageSeenEvent, true);
    }

    public AsyncParameterCommand<object> EditMessageCommand { get; set; }
    public AsyncParameterCommand<object> ResendMessageCommand { get; set; }
    public AsyncParameterCommand<object> DeleteMessageCommand { get; set; }
    public ActionRelayCommand SendMessageCommand { get; set; }
    public ActionRelayCommand AlertCancelCommand { get; set; }
    public ActionRelayCommand AlertOkCommand { get; set; }

    public IAllMessageViewManager View => AssociatedView as IAllMessageViewManager;
    private bool ShowAllMessages => SelectedFilterOption.ItemValue == (int)MessageFilterOption.AllMessages;
    private bool ShowCompanyMessages => SelectedFilterOption.ItemValue == (int)MessageFilterOption.CompanyMessages;
    private bool ShowGroupMessages => SelectedFilterOption.ItemValue == (int)MessageFilterOption.ProjectGroupMessages;
    private bool ShowProjectMessages => SelectedFilterOption.ItemValue == (int)MessageFilterOption.ProjectMessages;

    private bool ShowScreenshotMessages =>
        SelectedFilterOption.ItemValue == (int)MessageFilterOption.ScreenshotMessages;

    private bool ShowUnseenMessages => SelectedFilterOption.ItemValue == (int)MessageFilterOption.UnseenMessages;
    private bool ShowSeenMessage => SelectedFilterOption.ItemValue == (int)MessageFilterOption.SeenMessage;
    private ProjectInfo CurrentProjectInfo { get; set; }

    public int UnreadMessageCount { get; set; }

    public AsyncDataProvider<BroadcastMessageWithContent> AsyncDataProviderMessage { get; set; }

    public bool IsBroadcastMessageBeingLoaded
    {
        get { return _isBroadcastMessageBeingLoaded; }
        set
        {
            if (_isBroadcastMessageBeingLoaded == value) return;
            _isBroadcastMessageBeingLoaded = value;
            RefreshProperty(nameof(IsBroadcastMessageBeingLoaded));
        }
    }


    public ObservableCollection<BroadcastMessageWithContent> AllBroadcastMessages
    {
        get { return _allBroadcastMessages; }
        set
        {
            if (Equals(_allBroadcastMessages, value)) return;
            _allBroadcastMessages = value;
            RefreshProperty(nameof(AllBroadcastMessages));
        }
    }

    public List<BroadcastMessageWithContent> NewBroadcastMessages
    {
        get { return _newBroadcastMessages; }
        set
        {
            if (Equals(_newBroadcastMessages, value)) return;
            _newBroadcastMessages = value;
            RefreshProperty(nameof(NewBroadcastMessages));
        }
    }

    public BroadcastMessageWithContent SelectedMessage
    {
        get { return _selectedMessage; }
        set
        {
            if (Equals(_selectedMessage, value)) return;
            _selectedMessage = value;
            RefreshProperty(nameof(SelectedMessage));
        }
    }

    public string NewBroadcastMessageAlert
    {
        get { return _newBroadcastMessageAlert; }
        set
        {
            if (string.Equals(_newBroadcastMessageAlert, value, StringComparison.Ordinal)) return;
            _newBroadcastMessageAlert = value;
            RefreshProperty(nameof(NewBroadcastMessageAlert));
        }
    }

    public bool IsSendMessageVisible
    {
        get { return _isSendMessageVisible; }
        set
        {
            if (_isSendMessageVisible == value) return;
            _isSendMessageVisible = value;
            RefreshProperty(nameof(IsSendMessageVisible));
        }
    }

    public bool HasFilterActive => ActiveFilters?.Any() ?? false;

    public string SearchText
    {
        get { return _searchText; }
        set
        {
            if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
            _searchText = value;
            EnsureAndManageFilters();
            RefreshProperty(nameof(SearchText));
        }
    }

    public List<DropDownItem> FilterOptions
    {
        get { return _filterOptions; }
        set
        {
            if (Equals(_filterOptions, value)) return;
            _filterOptions = value;
            RefreshProperty(nameof(FilterOptions));
        }
    }

    public DropDownItem SelectedFilterOption
    {
        get { return _selectedFilterOption; }
        set
        {
            if (Equals(_selectedFilterOption, value)) return;

            _selectedFilterOption = value;
            EnsureAndManageFilters();
            RefreshProperty(nameof(SelectedFilterOption));
        }
    }

    public ObservableCollection<TaggbleItem> ActiveFilters
    {
        get { return _activeFilters; }
        set
        {
            if (Equals(_activeFilters, value)) return;
            _activeFilters = value;
            RefreshProperty(nameof(ActiveFilters));
        }
    }

    public List<BroadcastMessageWithContent> OpenedMessageWindows
    {
        get { return _openedMessageWindows; }
        set
        {
            if (Equals(_openedMessageWindows, value)) return;
            _openedMessageWindows = value;
        }
    }

    private void SendMessageHandler()
    {
        BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, CurrentProjectInfo);
    }

    /// <summary>
    /// Admins can always send. Other users can send only when the workspace allows messaging by
    /// individual users and the current project is active.
    /// </summary>
    private bool CanExecuteSendMessageHandler()
    {
        var result = false;

        var applicationSetting = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings;
        var enableIndividualUsersMessaging =
            applicationSetting?.CustomInteractionSettings?.EnableMessagingForIndividualUsers ?? false;

        if (SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false)
            result = true;
        else if (enableIndividualUsersMessaging && CurrentProjectInfo?.IsActive == true)
            result = true;

        return result;
    }

    private async Task EditBroadcastMessage(object message)
    {
        var selectedMessage = message as BroadcastMessageWithContent;
        if (selectedMessage != null) BroadcastMessageAdapter.ShowEditBroadcastMessageDialog(AssociatedWindow, selectedMessage);

        await Task.FromResult(true).ConfigureAwait(false);
    }

    private async Task ResendMessage(object message)
    {
        var selectedMessage = message as BroadcastMessageWithContent;
        if (selectedMessage != null)
            BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, CurrentProjectInfo, selectedMessage);

        await Task.FromResult(true).ConfigureAwait(false);
    }

    /// <summary>
    /// Nothing is removed here. The list is updated by the deletion event that arrives over
    /// SignalR.
    /// </summary>
    private async Task DeleteBroadcastMessage(object messageParameter)
    {
        if (messageParameter == null)
            return;

        var messageDialogResult =
            Soap.MessageDialogs.MessageDialog.ShowYesNoDialog(Resources.BroadcastMessage_DeleteConfirmation,
                MessageDialogs.MessageDialogStyle.Question);

        if (!messageDialogResult)
            return;

        var message = messageParameter as BroadcastMessageWithContent;
        if (message != null)
            if (message != null)
            {
                var messageExtended = message.BroadcastMessage;

                // TargetType.Value throws when TargetType is null.
                await Mapping.MelreNixAppHelper.Instance
                    .DeleteMessageAsync(messageExtended.TargetType.Value, messageExtended.AuthoredMessageGuid)
                    .ConfigureAwait(false);
            }
    }

    /// <summary>
    /// Moves queued live messages into the list. Duplicates by BroadcastMessageGuid are skipped, so
    /// a message already fetched by paging is not shown twice.
    /// </summary>
    private void AlertOk()
    {
        if (NewBroadcastMessages == null)
            return;

        try
        {
            if (NewBroadcastMessages.Count > 0)
            {
                View?.AllBroadcastMessagesScrollToTop();

                foreach (var newBroadcastMessage in NewBroadcastMessages)
                {
                    var messageExtended = newBroadcastMessage.BroadcastMessage;
                    if (!AllBroadcastMessages.Any(x =>
                            x.BroadcastMessage.BroadcastMessageGuid == messageExtended.BroadcastMessageGuid))
                    {
                        AllBroadcastMessages.Add(newBroadcastMessage);
                        // Items are marked as coming from SignalR after they are added to the
                        // list.
                        newBroadcastMessage.SetIsIngestedFromSignalR();
                    }
                }

                // The queue is cleared so the next alert counts only messages that arrived after
                // this.
                NewBroadcastMessages.Clear();
                View.CloseAlert();
            }
        }
        catch (Exception ex)
        {
        }
    }

    private void AlertCancel()
    {
    }

    /// <summary>
    /// A seen event for a message in the list lowers the unread count by one. One that is not in
    /// the list is queued in the alert as seen instead.
    /// </summary>
    private void ReceivedMessageSeenEvent(MessageSeenEventArgs messageEventArgs)
    {
        if (messageEventArgs == null || messageEventArgs.MessageWithContent == null)
            return;

        try
        {
            var broadcastMessageWithContent = messageEventArgs.MessageWithContent;
            var broadcastMessageGuid = broadcastMessageWithContent?.BroadcastMessage?.BroadcastMessageGuid;
            var isIncomingMessageSeen = broadcastMessageWithContent?.BroadcastMessage?.IsSeen == true;

            // Only events whose payload is not seen yet are acted on, so the list item is only
            // flipped here and the count is not lowered again for the same payload.
            if (!isIncomingMessageSeen)
            {
                var messageExist =
                    AllBroadcastMessages.FirstOrDefault(x =>
                        string.Equals(x.BroadcastMessage.BroadcastMessageGuid, broadcastMessageGuid));

                if (messageExist != null)
                {
                    messageExist.BroadcastMessage.IsSeen = true;
                    UnreadMessageCount = UnreadMessageCount - 1;
                    EnsureCountCaption();
                }
                else
                {
                    broadcastMessageWithContent.BroadcastMessage.IsSeen = true;
                    ShowMessageAlert(broadcastMessageWithContent);
                }
            }
        }
        catch
        {
        }
    }

    private void ProcessReceivedMessageEvent(MessageReceivedEventArgs message)
    {
        if (message == null || message.MessageWithContent == null)
            return;
        try
        {
            // The payload is deep-cloned so that setting IsSeen or swapping BroadcastMessage below
            // never changes the object other subscribers of the same event receive.
            var broadcastMessageWithContent =
                message.MessageWithContent.DeepClone();
            // Deletion is checked before edit, so a message that is both deleted and edited is
            // treated only as a deletion.
            if (broadcastMessageWithContent?.IsDeleted == true)
                DeleteMessageSignalREvent(broadcastMessageWithContent.AuthoredMessage);
            else if (broadcastMessageWithContent?.BroadcastMessage?.IsEdited == true)
                EditMessageSignalREvent(broadcastMessageWithContent);
            else
                NewMessageSignalREvent(broadcastMessageWithContent);
        }
        catch (Exception ex)
        {
        }
    }

    private void DeleteMessageSignalREvent(AuthoredMessage authoredMessage)
    {
        // Deletion matches on AuthoredMessageGuid, not BroadcastMessageGuid, so every copy of one
        // authored message is removed at once, for example a message sent to both the company and
        // a project.
        var messagesTobeRemoved =
            AllBroadcastMessages.Where(x =>
                string.Equals(x.BroadcastMessage.AuthoredMessageGuid, authoredMessage.AuthoredMessageGuid));

        if (messagesTobeRemoved?.Any() == true)
        {
            // The unread count is taken before removal. If two unread copies go, the caption count
            // drops by 2.
            var unreadMessagesCount = messagesTobeRemoved.Count(x => x.BroadcastMessage.IsSeen != true);

            uiDispatcher.BeginInvoke(new Action(() =>
            {
                // The query is materialised with ToList before removing, because removing while
                // enumerating the lazy Where query over the same collection would throw.
                AllBroadcastMessages.RemoveItems(messagesTobeRemoved.ToList());

                UnreadMessageCount = UnreadMessageCount - unreadMessagesCount;
                EnsureCountCaption();
            }));
        }
    }

    private void EditMessageSignalREvent(BroadcastMessageWithContent updatedBroadcastMessageWithContent)
    {
        var updatedBroadcastMessage = updatedBroadcastMessageWithContent.BroadcastMessage;

        var broadcastMessage =
            AllBroadcastMessages.FirstOrDefault(x =>
                string.Equals(x.BroadcastMessage.BroadcastMessageGuid, updatedBroadcastMessage.BroadcastMessageGuid));

        if (broadcastMessage != null)
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                // The local seen state wins over the incoming one, so an edit never makes a
                // message the user has already read count as unread again.
                updatedBroadcastMessageWithContent.BroadcastMessage.IsSeen = broadcastMessage.BroadcastMessage.IsSeen;

                broadcastMessage.BroadcastMessage = updatedBroadcastMessageWithContent.BroadcastMessage;
                broadcastMessage.AuthoredMessage = updatedBroadcastMessageWithContent.AuthoredMessage;
                broadcastMessage.ContentLoaded = updatedBroadcastMessageWithContent.ContentLoaded;
                // The item object itself stays in the collection and only its properties are
                // replaced, so its position and selection in the list are kept.
                broadcastMessage.RefreshAllProperties();
            }));
        else
        {
            var alertVisible = View?.IsAlertVisible ?? false;
            // When the edited message is not in the list yet but is waiting in the alert queue, it
            // is updated in place, so clicking OK adds the edited text.
            var messageWithContentExist = NewBroadcastMessages.Where(x => x.BroadcastMessage != null
                                                                          && string.Equals(
                                                                              x.BroadcastMessage.BroadcastMessageGuid,
                                                                              updatedBroadcastMessage
                                                                                  .BroadcastMessageGuid))
                .FirstOrDefault();


            if (messageWithContentExist != null
                && updatedBroadcastMessage.IsEdited && alertVisible)
                messageWithContentExist.BroadcastMessage.Acquire(updatedBroadcastMessage);
        }
    }

    private void NewMessageSignalREvent(BroadcastMessageWithContent newBroadcastMessageWithContent)
    {
        var broadcastMessage = newBroadcastMessageWithContent?.BroadcastMessage;
        if (broadcastMessage == null)
            return;

        // Messages that arrive already seen raise neither a count change nor an alert.
        if (broadcastMessage.IsSeen != true)
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                UpdatedUnseenMessageCount(broadcastMessage);
                ShowMessageAlert(newBroadcastMessageWithContent);
            }));
    }

    private void UpdatedUnseenMessageCount(BroadcastMessageExtended broadcastMessage)
    {
        // The sender's own messages are marked seen, so sending a message never raises the
        // sender's own unread count.
        if (broadcastMessage.SentBy.ToLowerInvariant() == MessageManager.CurrentUserName) broadcastMessage.IsSeen = true;

        if (broadcastMessage.IsSeen != true)
        {
            UnreadMessageCount = UnreadMessageCount + 1;
            EnsureCountCaption();
        }
    }

    /// <summary>
    /// Live messages are only queued for the alert when they match the current filter, so OK never
    /// adds a message the list would exclude.
    /// </summary>
    private void ShowMessageAlert(BroadcastMessageWithContent broadcastMessageWithContent)
    {
        if (FilterNewMessage(broadcastMessageWithContent))
        {
            NewBroadcastMessages.Add(broadcastMessageWithContent);
            NewBroadcastMessageAlert =
                string.Format(Resources.BroadcastMessage_AlertMessageCount_Caption, NewBroadcastMessages.Count);
            View.ShowAlert();
        }
    }

    /// <summary>
    /// Mirrors the server-side filter flags sent in GetAllBroadcastMessagePaged for live messages.
    /// A null IsSeen or HasActiveViewInfo never matches the seen, unseen or screenshot filters.
    /// </summary>
    private bool FilterNewMessage(BroadcastMessageWithContent messageWithContent)
    {
        var broadcastMessage = messageWithContent.BroadcastMessage;
        var filterCompanyMessages =
            ShowCompanyMessages && broadcastMessage.MessageTargetType == MelreNix.Model.MessageTargetType.Company;
        var filterGroupMessages =
            ShowGroupMessages && broadcastMessage.MessageTargetType == MelreNix.Model.MessageTargetType.ProjectGroup;
        var filterProjectMessages =
            ShowProjectMessages && broadcastMessage.MessageTargetType == MelreNix.Model.MessageTargetType.Project;
        var filterScreenshotMessages =
            ShowScreenshotMessages && (broadcastMessage.HasActiveViewInfo.HasValue && broadcastMessage.HasActiveViewInfo.Value);
        var filterUnseenMessages =
            ShowUnseenMessages && broadcastMessage.IsSeen.HasValue && !broadcastMessage.IsSeen.Value;
        var filterSeenMessages = ShowSeenMessage && broadcastMessage.IsSeen.HasValue && broadcastMessage.IsSeen.Value;

        return ShowAllMessages || filterCompanyMessages
                               || filterGroupMessages || filterProjectMessages
                               || filterScreenshotMessages || filterSeenMessages || filterUnseenMessages;
    }

    protected override async Task InternalLoadDataAsync()
    {
        IsLoading = true;
        if (!IsLoaded)
        {
            PrepareAndGetPagedMessages();
            IsLoaded = true;
        }
        IsLoading = false;

        await Task.FromResult(true);
    }

    private void CancelPreviousRequest()
    {
        if (cancellationTokenSource != null)
            cancelPreviousRequest = true;
    }

    /// <summary>
    /// Any change to search or filter resets the list, drops queued alerts and starts paging again
    /// from index 0 with a new provider bound to the same collection.
    /// </summary>
    private void PrepareAndGetPagedMessages()
    {
        AllBroadcastMessages.Clear();
        NewBroadcastMessages.Clear();
        View?.CloseAlert();

        CancelPreviousRequest();

        // The first page loads 30 items, later pages load 10. The provider asks for more when it
        // gets within 5 items of the end.
        var dataProviderOptions = new AsyncDataProviderOptions
        {
            FirstPageSize = FIRST_PAGE_SIZE,
            RegularPageSize = PAGE_SIZE,
            FetchThreashold = FETCH_THRESHOLD
        };

        var newDataArrivedCallback =
            new AsyncDataProvider<BroadcastMessageWithContent>.NewDataArrivedCallbackDelegate(
                NewBroadcastMessageArrived);
        var dataFetchingStatusUpdatedCallback =
            new AsyncDataProvider<BroadcastMessageWithContent>.DataFetchingStatusUpdatedDelegate(
                DataFetchingStatusUpdatedDelegateMessage);
        var getDataAsyncDeletage =
            new AsyncDataProvider<BroadcastMessageWithContent>.GetDataAsyncDeletage(GetAllBroadcastMessagePaged);

        AsyncDataProviderMessage = new AsyncDataProvider<BroadcastMessageWithContent>(AllBroadcastMessages,
            dataProviderOptions, uiDispatcher, newDataArrivedCallback, dataFetchingStatusUpdatedCallback,
            getDataAsyncDeletage);

        AsyncDataProviderMessage.LastUsedIndex(0, false);
    }

    /// <summary>
    /// Paged results are appended with duplicates skipped by BroadcastMessageGuid, because a live
    /// message added through the alert can also come back in a later page.
    /// </summary>
    private void NewBroadcastMessageArrived(IEnumerable<BroadcastMessageWithContent> newBroadcastMessagesWithContent)
    {
        if (newBroadcastMessagesWithContent != null && newBroadcastMessagesWithContent.Any())
        {
            foreach (var broadcastMessageWithContent in newBroadcastMessagesWithContent)
            {
                var messageExtended = broadcastMessageWithContent.BroadcastMessage;

                var messageExist =
                    AllBroadcastMessages.Where(x =>
                        x.BroadcastMessage.BroadcastMessageGuid ==
                        messageExtended.BroadcastMessageGuid).FirstOrDefault();

                if (messageExist == null)
                    AllBroadcastMessages.Add(broadcastMessageWithContent);
            }

            RefreshProperty(nameof(AllBroadcastMessages));
        }
    }

    private void DataFetchingStatusUpdatedDelegateMessage(bool requestActive)
    {
        IsBroadcastMessageBeingLoaded = requestActive;
    }

    private PagedSearchResultBroadcastMessageWithContent GetAllBroadcastMessagePaged(string continuationToken,
        string customaPagingContinuationCode, int skipCount, int pageSize)
    {
        // Cancellation is deferred: CancelPreviousRequest only raises a flag, and the token of the
        // last request is cancelled here when the provider asks for the next page. Requests
        // started before the flag was set finish unless they reach this point.
        if (cancellationTokenSource != null && cancelPreviousRequest)
        {
            cancellationTokenSource.Cancel();
            cancelPreviousRequest = false;
        }

        try
        {
            string groupGuid = null;
            string projectGuId = null;
            if (CurrentProjectInfo != null)
            {
                projectGuId = CurrentProjectInfo.ProjectCookieGuid;
                if (CurrentProjectInfo.HasGroupInfo) groupGuid = CurrentProjectInfo.GroupInfo.GroupGuid;
            }

            var requestOptionExtended = new RequestOptionPagedAllBroadcastMessage
            {
                PageSize = pageSize,
                Skip = skipCount,
                ContinuationToken = continuationToken,
                GroupGuid = groupGuid,
                ProjectGuid = projectGuId,
                SearchText = SearchText,
                ShowCompanyMessages = ShowCompanyMessages,
                ShowGroupMessages = ShowGroupMessages,
                ShowProjectMessages = ShowProjectMessages,
                ShowScreenshotMessages = ShowScreenshotMessages,
                ShowUnseenMessages = ShowUnseenMessages,
                ShowSeenMessages = ShowSeenMessage
            };

            // A fresh token source is created per page request, so a later cancel only reaches the
            // request made after this point.
            cancellationTokenSource = new CancellationTokenSource();

            // The provider calls this delegate synchronously and expects a result, so the async
            // API call is blocked on here. ConfigureAwait(false) keeps the continuation off the
            // captured context, which avoids a deadlock if this runs on the UI thread.
            return MelreNixAppHelper.Instance.GetAllBroadcastMessagePagedAsync(requestOptionExtended,
                cancellationTokenSource.Token)
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();
        }
        catch (OperationCanceledException)
        {
        }

        // Null is returned only when the request was cancelled; other exceptions propagate to the
        // data provider.
        return null;
    }

    /// <summary>
    /// Brings an open message window to the front. If none is open, it opens a popup and remembers
    /// it so it can be closed on dispose.
    /// </summary>
    public void OpenBroadcastMessage()
    {
        if (SelectedMessage == null)
            return;

        var peldanixWindow = AssociatedWindow as SoapWindow;

        if (peldanixWindow != null)
        {
            var found = false;

            if (SelectedMessage.BroadcastMessageViewModel != null
            && SelectedMessage.BroadcastMessageViewModel.AssociatedWindow != null)
            {
                var messageView = SelectedMessage.BroadcastMessageViewModel.AssociatedWindow.GetWindow() as BroadcastMessageView;

                if (messageView is not null && messageView.IsClosed is false)
                {
                    if (messageView.WindowState == WindowState.Minimized)
                        messageView.WindowState = WindowState.Normal;
                    messageView.Activate();
                    // Setting Topmost on and off again raises the window above others without
                    // leaving it pinned on top.
                    messageView.Topmost = true;
                    messageView.Topmost = false;
                    messageView.Focus();

                    found = true;
                }
            }

            if (!found)
            {
                var messageView = MessageManager.ShowMessageViewPopup(SelectedMessage,
                    peldanixWindow.IsModal);

                if (messageView != null)
                {
                    if (messageView.DataContext is BroadcastMessageViewModel broadcastMessageViewModel)
                    {
                        SelectedMessage.BroadcastMessageViewModel = broadcastMessageViewModel;
                        OpenedMessageWindows.Add(SelectedMessage);
                    }
                }
            }
        }
    }

    private void UpdateMessage()
    {
    }

    /// <summary>
    /// Target type 0 is used without a project and 2 with one. The caption is only updated when the
    /// fetch completes, and it is updated on the UI thread.
    /// </summary>
    public void FetchUnreadMessageCounts()
    {
        var targetType = 0;
        if (CurrentProjectInfo != null)
            targetType = 2;

        Task.Run(async () =>
            {
                var unreadMessageCount = await MessageManager.Instance
                    .FetchUnreadBroadcastMessageCount((MelreNix.Model.MessageTargetType)targetType, CurrentProjectInfo)
                    .ConfigureAwait(false);
                UnreadMessageCount = unreadMessageCount;
            })
            .ContinueWith(task =>
            {
                uiDispatcher.InvokeAsync(() =>
                {
                    if (task.Status == TaskStatus.RanToCompletion)
                        EnsureCountCaption();
                });
            });
    }

    /// <summary>
    /// The caption shows only while the count is positive. Zero or a negative count hides it.
    /// </summary>
    private void EnsureCountCaption()
    {
        if (UnreadMessageCount > 0)
        {
            Caption = string.Format(Resources.BroadcastMessage_TotalMessageUnseenCount_Caption, UnreadMessageCount);
            CaptionVisibility = Visibility.Visible;
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(Caption)) Caption = null;
            if (CaptionVisibility != Visibility.Collapsed)
                CaptionVisibility = Visibility.Collapsed;
        }

        RefreshProperty(nameof(Caption));
    }

    /// <summary>
    /// Group and project filters are offered only for an active project, and the group filter only
    /// when the project has group info.
    /// </summary>
    private void PopulateFilterOption()
    {
        var companyResourceIcon = Resources.BroadcastMessage_CompanyMessage_ImageFileName;
        var groupResourceIcon = Resources.BroadcastMessage_GroupMessage_ImageFileName;
        var projectResourceIcon = Resources.BroadcastMessage_ProjectMessage_ImageFileName;
        var screenshotResourceIcon = Resources.BroadcastMessage_ScreenshotMessage_ImageFileName;

        var dropDownItems = new List<DropDownItem>
        {
            new((int)MessageFilterOption.AllMessages, Resources.BroadcastMessage_Filter_AllMessage),
            new((int)MessageFilterOption.CompanyMessages, Resources.BroadcastMessage_Filter_CompanyMessage,
                string.Format(Resources.BroadcastMessage_Filter_ImagePath, companyResourceIcon))
        };

        if (CurrentProjectInfo?.IsActive == true)
        {
            if (CurrentProjectInfo?.HasGroupInfo == true)
                dropDownItems.Add(new DropDownItem((int)MessageFilterOption.ProjectGroupMessages,
                    Resources.BroadcastMessage_Filter_ProjectGroupMessage,
                    string.Format(Resources.BroadcastMessage_Filter_ImagePath, groupResourceIcon)));

            dropDownItems.Add(new DropDownItem((int)MessageFilterOption.ProjectMessages,
                Resources.BroadcastMessage_Filter_ProjectMessage,
                string.Format(Resources.BroadcastMessage_Filter_ImagePath, projectResourceIcon)));
        }

        dropDownItems.Add(new DropDownItem((int)MessageFilterOption.ScreenshotMessages,
            Resources.BroadcastMessage_Filter_ScreenshotMessage,
            string.Format(Resources.BroadcastMessage_Filter_ImagePath, screenshotResourceIcon)));

        dropDownItems.Add(new DropDownItem((int)MessageFilterOption.SeenMessage,
            Resources.BroadcastMessage_Filter_SeenMessage));

        dropDownItems.Add(new DropDownItem((int)MessageFilterOption.UnseenMessages,
            Resources.BroadcastMessage_Filter_UnseenMessage));

        FilterOptions = dropDownItems;
        // The backing field is set directly so that building the options does not trigger a filter
        // rebuild and a fetch during construction.
        _selectedFilterOption = dropDownItems.FirstOrDefault();
    }

    /// <summary>
    /// Rebuilds the tags for the search text and the chosen filter, then reloads the list from the
    /// first page.
    /// </summary>
    private void EnsureAndManageFilters()
    {
        if (ActiveFilters == null)
            ActiveFilters = new ObservableCollection<TaggbleItem>();
        else
            ActiveFilters.Clear();

        var tagFilters = new ObservableCollection<TaggbleItem>();

        if (!string.IsNullOrWhiteSpace(SearchText))
        {
            // Id 7 marks the search tag, and DeleteTagFilter checks for this value, so both places
            // must stay in sync.
            const int id = 7;
            var searchTerm = RevitUtils.GetSearchContentSubstring(SearchText);
            var searchFilterTag = new TaggbleItem
            {
                Id = id,
                Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm,
                    searchTerm),
                ToolTipCaption = SearchText,
                IsDeletable = true
            };

            searchFilterTag.DeleteAction = () => DeleteTagFilter(searchFilterTag);
            tagFilters.Add(searchFilterTag);
        }

        TaggbleItem newFilterTag = null;

        if (ShowCompanyMessages)
            newFilterTag = new TaggbleItem
            {
                Id = (int)MessageFilterOption.CompanyMessages,
                Caption = Resources.BroadcastMessage_Filter_CompanyMessage
            };
        else if (ShowGroupMessages)
            newFilterTag = new TaggbleItem
            {
                Id = (int)MessageFilterOption.ProjectGroupMessages,
                Caption = Resources.BroadcastMessage_Filter_ProjectGroupMessage
            };
        else if (ShowProjectMessages)
            newFilterTag = new TaggbleItem
            {
                Id = (int)MessageFilterOption.ProjectMessages,
                Caption = Resources.BroadcastMessage_Filter_ProjectMessage
            };
        else if (ShowScreenshotMessages)
            newFilterTag = new TaggbleItem
            {
                Id = (int)MessageFilterOption.ScreenshotMessages,
                Caption = Resources.BroadcastMessage_Filter_ScreenshotMessage
            };
        else if (ShowUnseenMessages)
            newFilterTag = new TaggbleItem
            {
                Id = (int)MessageFilterOption.UnseenMessages,
                Caption = Resources.BroadcastMessage_Filter_UnseenMessage
            };
        else if (ShowSeenMessage)
            newFilterTag = new TaggbleItem
            {
                Id = (int)MessageFilterOption.SeenMessage,
                Caption = Resources.BroadcastMessage_Filter_SeenMessage
            };

        if (newFilterTag != null)
        {
            newFilterTag.IsDeletable = true;
            newFilterTag.DeleteAction = () => DeleteTagFilter(newFilterTag);
            tagFilters.Add(newFilterTag);
        }

        if (tagFilters.Any()) ActiveFilters = tagFilters;

        PrepareAndGetPagedMessages();
    }

    /// <summary>
    /// Removing the search tag clears the field directly to avoid a second reload from the
    /// SearchText setter. Removing a filter tag resets to All messages, which reloads once through
    /// the setter, and then the list is reloaded again below.
    /// </summary>
    public void DeleteTagFilter(TaggbleItem tagFilter)
    {
        ActiveFilters.Remove(tagFilter);
        if (tagFilter.Id == 7)
        {
            _searchText = null;
            RefreshProperty(nameof(SearchText));
        }
        else
        {
            if (SelectedFilterOption.ItemValue != (int)MessageFilterOption.AllMessages)
                SelectedFilterOption = FilterOptions.Where(x => x.ItemValue == (int)MessageFilterOption.AllMessages)
                    .FirstOrDefault();
        }

        PrepareAndGetPagedMessages();
    }

    /// <summary>
    /// Unsubscribes from the aggregator events first so that no live events reach the disposed
    /// model, then closes message windows still open.
    /// </summary>
    protected override void DisposeManaged()
    {
        base.DisposeManaged();

        SoapApplication.EventAggregator.GetEvent<MessageReceivedEvent>().Unsubscribe(ProcessReceivedMessageEvent);
        SoapApplication.EventAggregator.GetEvent<MessageSeenEvent>().Unsubscribe(ReceivedMessageSeenEvent);

        if (OpenedMessageWindows?.Any() == true)
        {
            OpenedMessageWindows.ForEach(x =>
            {
                if (x.BroadcastMessageViewModel != null)
                {
                    if (x.BroadcastMessageViewModel.AssociatedWindow is BroadcastMessageView messageView)
                    {
                        if (messageView != null && messageView.IsClosed is false)
                        {
                            messageView.Close();
                        }
                    }
                }
            });

            OpenedMessageWindows.Clear();
        }

        OpenedMessageWindows = null;
    }
}
