/*
 * View model for the messages window. It resolves the current project for the Revit document and
 * builds the window title. It holds two lists of accordion items, and exposes a send command whose
 * availability depends on the license and workspace settings. InitializeAsync fills the accordion
 * lists, with loading flags set around the work. DisposeManaged disposes every item in both lists.
 */
using Autodesk.Revit.DB;
using Soap.Behaviors;
using Soap.CustomControls;
using Soap.License;
using Soap.Mapping;
using Soap.Messaging;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Models = Soap.Models;
using UI = Soap.Properties;
using Soap.Model.Accordion;
using Soap.Model.Common;
using Soap.ProjectCentral.BroadcastMessage;
using Soap.MVVM;

namespace Soap.Messaging;

/// <summary>
/// Represent the ViewModel for <see cref="ViewMessagesView"/>.
/// </summary>
public class ViewMessagesViewModel : ViewModelBase
{
    #region constructor
    public ViewMessagesViewModel(Document document)
    {
        this.Document = document;
        
        // The title defaults to the license's company name. It switches to the project name only
        // when the project is registered and active.
        string projectName = SoapApplication.LicenseInfo?.CompanyName;

        // Project lookup is skipped for a null document or one that is no longer valid, leaving
        // CurrentProjectInfo null.
        if (document != null && document.IsValidObject)
        {
            var documentCookie = MappingHelper.GetSoapDocumentCookie(document);
            this.CurrentProjectInfo = SessionLightCache.Instance.GetProjectInfoIfOpen(documentCookie);

            if (IsProjectRegisterdAndActive == true)
                projectName = CurrentProjectInfo.ProjectName;
        }

        // With no usable name, Title stays null.
        if (string.IsNullOrWhiteSpace(projectName) == false)            
            Title = string.Format(UI.Resources.BroadcastMessage_ViewMessages_Title, projectName);

        SendMessageCommand = new ActionRelayCommand(SendMessageHandler, CanExecuteSendMessageHandler);
    }

    #endregion

    #region Public properties
    public ActionRelayCommand SendMessageCommand
    {
        get => _SendMessageCommand;
        set
        {
            if (object.Equals(_SendMessageCommand, value)) return;
            _SendMessageCommand = value;
            RefreshProperty(nameof(SendMessageCommand));
        }
    }

    #endregion

    #region Private properties and data structures

    private string _title;
    private bool _isLoading;
    private bool _isLoaded;
    private ObservableCollection<IRevitAccordionItem> _messagesAccordionItems = new();
    private ObservableCollection<IRevitAccordionItem> _fixedAccordionItems = new();

    private readonly Document Document;
    private ActionRelayCommand _SendMessageCommand;
    private Models.ProjectInfo _CurrentProjectInfo;

    #endregion


    #region Internal methods
    /// <summary>
    /// As async void, callers cannot await this method. LoadDataAsync catches and logs its own
    /// exceptions.
    /// </summary>
    public async void InitializeAsync()
    {
        await LoadDataAsync();
    }

    private async Task LoadDataAsync()
    {
        try
        {
            // IsLoaded is set only if LoadAccordionItems returns without throwing. IsLoading is
            // reset in every case by the finally block.
            IsLoading = true;
            LoadAccordionItems();
            IsLoaded = true;
            // LoadAccordionItems is synchronous, so this await completes immediately.
            await Task.FromResult<bool>(true);
        }
        catch (Exception ex)
        {
            DiagnosticLogging.Instance.LogException(ex);
        }
        finally
        {
            IsLoading= false;
        }
    }

    /// <summary>
    /// Items are appended rather than replaced, so a second call adds a duplicate pair.
    /// All-messages goes into the scrolling list and the authored-messages item into the fixed
    /// list.
    /// </summary>
    public void LoadAccordionItems()
    {
        var allMessageViewModel = new AllBroadcastMessageViewModel(this.Document, CurrentProjectInfo)
        {
            Header = UI.Resources.BroadcastMessage_ViewMessages_AllMessages_Title,
            AssociatedView = new AllBroadcastMessageView(),
            AssociatedWindow = this.AssociatedWindow,
            DefaultContentHeight = 162,            
        };
        // Starts the fetch without waiting, so the unread counts arrive after the panel appears.
        allMessageViewModel.FetchUnreadMessageCounts();
        this.MessagesAccordionItems.Add(allMessageViewModel.BindDataContextToView());

        var authoredMessageViewModel = new AuthoredMessageViewModel(CurrentProjectInfo)
        {
            Header = UI.Resources.BroadcastMessage_ViewMessages_MySentMessages_Title,
            AssociatedView = new AuthoredMessageView(),
            AssociatedWindow = this.AssociatedWindow,
        };
        this.FixedAccordionItems.Add(authoredMessageViewModel.BindDataContextToView());

        // Marks the all-messages item as selected so it is the item opened by default.
        var firstMessage = this.MessagesAccordionItems.OfType<AllBroadcastMessageViewModel>().FirstOrDefault();
        if (firstMessage != null)
        {
            firstMessage.IsAccordionItemSelected = true;
        }
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Both names are raised because IsProjectRegisterdAndActive is computed from this value.
    /// </summary>
    private Models.ProjectInfo CurrentProjectInfo
    {
        get => _CurrentProjectInfo;
        set
        {
            if (object.Equals(_CurrentProjectInfo, value)) return;
            _CurrentProjectInfo = value;
            RefreshProperty(nameof(IsProjectRegisterdAndActive));
            RefreshProperty(nameof(CurrentProjectInfo));
        }
    }

    /// <summary>
    /// This is true only for a non-null project that is active and has a last-saved date. For
    /// example, an active project with no saved date gives false.
    /// </summary>
    private bool IsProjectRegisterdAndActive
    {
        get
        {
            if (CurrentProjectInfo != null)
                if (CurrentProjectInfo.IsActive == true && CurrentProjectInfo.ProjectLastSavedDate != null)
                    return true;
            return false;
        }
    }

    #endregion

    #region Dependency property change methods
    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal)) return;
            _title = value;
            RefreshProperty(nameof(Title));
        }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value) return;
            _isLoading = value;
            RefreshProperty(nameof(IsLoading));
        }
    }

    public bool IsLoaded
    {
        get => _isLoaded;
        set
        {
            if (_isLoaded == value) return;
            _isLoaded = value;
            RefreshProperty(nameof(IsLoaded));
        }
    }

    public ObservableCollection<IRevitAccordionItem> MessagesAccordionItems
    {
        get => _messagesAccordionItems;
        set
        {
            if (object.Equals(_messagesAccordionItems, value)) return;
            _messagesAccordionItems = value;
            RefreshProperty(nameof(MessagesAccordionItems));
        }
    }

    public ObservableCollection<IRevitAccordionItem> FixedAccordionItems
    {
        get => _fixedAccordionItems;
        set
        {
            if (object.Equals(_fixedAccordionItems, value)) return;
            _fixedAccordionItems = value;
            RefreshProperty(nameof(FixedAccordionItems));
        }
    }


    private void SendMessageHandler()
    {        
        BroadcastMessageAdapter.ShowSendBroadcastMessageView(this.AssociatedWindow, CurrentProjectInfo);
    }


    /// <summary>
    /// Admin privileges always allow sending. Otherwise, sending needs both the workspace's
    /// individual-messaging flag and a registered, active project. Any null along either chain
    /// counts as false.
    /// </summary>
    private bool CanExecuteSendMessageHandler()
    {
        var hasPremium = SoapApplication.LicenseInfo?.HasAdminPriviledges == true;
        var isMessagingEnabledForIndividualUsers = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.CustomInteractionSettings?.EnableMessagingForIndividualUsers == true;

        return hasPremium || (isMessagingEnabledForIndividualUsers && IsProjectRegisterdAndActive);
    }

    #endregion

    protected override void DisposeManaged()
    {
        base.DisposeManaged();

        // Copies of the lists are iterated, and null items are skipped.
        this.MessagesAccordionItems?.ToList()?.ForEach(x => x?.Dispose());
        this.FixedAccordionItems?.ToList()?.ForEach(x => x?.Dispose());
    }
}
