/*
 * View model for a dialog that writes, edits, previews and sends broadcast messages to a company,
 * to project groups or to projects. The constructor looks at the type of the object it is given to
 * decide two things: whether this is a new message with a target (a current project, a list of
 * feeds or a list of selected projects), or an edit of an existing authored or broadcast message.
 * The caller then runs InitializeNewMessage, or LoadEditMessageAsync for an edit, so that View,
 * the title and the screenshot option are set; LoadResendMessageAsync can prefill a new message
 * and needs View from InitializeNewMessage first. MessageValidation gates SendMessageCommand, and
 * sending either builds one authored message plus one broadcast per target guid, or updates the
 * existing authored message.
 */
namespace Soap.Messaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Soap.Mapping;
    using Soap.Models;
    using Soap.MVVM;
    using Soap.MVVM.AyncCommand;
    using Soap.Properties;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using MelreNix.Model;

    using MessageTargetType = MelreNix.Model.MessageTargetType;

    public class SendBroadcastMessageViewModel : ViewModelBase
    {
        /// <summary>
        /// Fallback labels put into the window title when PrepareTitle cannot settle on a single
        /// group or project name.
        /// </summary>
        private const string ProjectsString = "Projects";
        private const string ProjectGroupsString = "Project Groups";

        /// <summary>
        /// The constructor sets at most one of these three target sources, depending on the
        /// argument's type, and leaves the others null. GetGroupOrProjectName and
        /// PrepareNewBroadcastMessages check them in this order: current project, then feeds, then
        /// selected projects.
        /// </summary>
        private readonly ProjectInfo _currentProjectInfo;
        private readonly List<ProjectFeedInfo> _feedsInfo;
        private readonly List<ProjectInfo> _childProjectsInfo;
        /// <summary>
        /// Set only by InitializeNewMessage. PrepareTitle uses it to pick the window title, and
        /// PrepareNewBroadcastMessages uses it to pick the target type and guids.
        /// </summary>
        private MessageDialogType _messageDialogType;

        private bool _isLoading;
        private bool _isNewMessage;
        private string _windowTitle;
        private string _subject;
        private string _plainText;
        private string _messageRtf;
        private bool _setMessageExpiry;
        private DateTime? _messageExpireDate;
        private bool _isSendActionEnabled;
        private bool _isIncludeScreenshotVisible;
        private ProjectInfo _activeProjectInfo;
        /// <summary>
        /// Read only by LoadResendMessageAsync, which understands an AuthoredMessage or a
        /// BroadcastMessageWithContent; a value of any other type is ignored.
        /// </summary>
        private object _messageToResend;

        /// <summary>
        /// New messages default to having an expiry seven days from now in UTC. The type checks run
        /// in order: ProjectInfo, list of feeds, list of projects, AuthoredMessage, then
        /// BroadcastMessageWithContent. A null argument, or one of any other type, leaves a new
        /// message with no target source, so PrepareNewBroadcastMessages can produce target guids
        /// only for the Company dialog type.
        /// </summary>
        public SendBroadcastMessageViewModel(object currentOrSelectedInfos, object messageToResend = null)
        {
            this._isNewMessage = true;
            this._setMessageExpiry = true;
            this._messageExpireDate = DateTime.UtcNow.AddDays(7d);
            this._messageToResend = messageToResend;
            if (currentOrSelectedInfos is ProjectInfo projectInfo)
            {
                this._currentProjectInfo = projectInfo;
            }
            else if (currentOrSelectedInfos is List<ProjectFeedInfo> projectFeedInfo)
            {
                this._feedsInfo = projectFeedInfo;
                // Two or more feeds mark the message as multi-target; one feed leaves the flag
                // false. The flag ends up in AuthoredMessage.IsTargetMultiple.
                this.IsMultipleTarget = this._feedsInfo?.Count > 1;
            }
            else if (currentOrSelectedInfos is List<ProjectInfo> selectedProjectInfo)
            {
                this._childProjectsInfo = selectedProjectInfo;
                this.IsMultipleTarget = this._childProjectsInfo?.Count > 1;
            }
            else if (currentOrSelectedInfos is AuthoredMessage authoredMessage)
            {
                // The two edit cases clear _isNewMessage. As a result the button reads Save, and
                // sending updates the existing message instead of creating new ones.
                this.NewOrEditAuthoredMessage = authoredMessage;
                this._isNewMessage = false;
            }
            else if (currentOrSelectedInfos is BroadcastMessageWithContent broadcastMessageView)
            {
                this.EditBroadcastMessageWithContent = broadcastMessageView;
                this._isNewMessage = false;
            }
            // Must run after _isNewMessage is settled, because InitCommands picks the OK button
            // text from it.
            this.InitCommands();
        }
        AsyncCommand<object> _SendMessageCommand;

        /// <summary>
        /// Gets or sets the send message command.
        /// </summary>
        /// <value>The send message command.</value>
        public AsyncCommand<object> SendMessageCommand
        {
            get
            {
                return this._SendMessageCommand;
            }
            set
            {
                if (object.Equals(this._SendMessageCommand, value))
                {
                    return;
                }
                this._SendMessageCommand = value;
                this.NotifyPropertyChanged(() => this.SendMessageCommand);
            }
        }

        /// <summary>
        /// Company id from the license. It is null when there is no license info. It is used both
        /// as the company target guid and as the license guid on every created record.
        /// </summary>
        private string CompanyLicense
        {
            get
            {
                return SoapApplication.LicenseInfo?.CompanyId;
            }
        }

        /// <summary>
        /// Falls back to "-", so CreatedBy, LastModifiedBy and SentBy are never null.
        /// </summary>
        private string Username
        {
            get
            {
                return SoapApplication.LicenseInfo?.UserName ?? "-";
            }
        }
        IViewManager _View;
        /// <summary>
        /// The dialog window, seen through IViewManager. It is null until InitializeNewMessage or
        /// LoadEditMessageAsync resolves it from AssociatedWindow. While it is null,
        /// MessageValidation keeps sending disabled; GetTextContentAsync, UpdateMessageAsync and
        /// the preview dereference it directly.
        /// </summary>
        private IViewManager View
        {
            get
            {
                return this._View;
            }
            set
            {
                if (object.Equals(this._View, value))
                {
                    return;
                }
                this._View = value;
                this.NotifyPropertyChanged(() => this.View);
            }
        }
        /// <summary>
        /// In edit mode this holds the message being edited. In new-message mode ProcessMessages
        /// fills it each time targets are prepared, and it is the object that gets sent.
        /// PreviewMessage uses a null or non-null value here to choose its branch.
        /// </summary>
        AuthoredMessage _NewOrEditAuthoredMessage;

        public AuthoredMessage NewOrEditAuthoredMessage
        {
            get
            {
                return this._NewOrEditAuthoredMessage;
            }
            set
            {
                if (object.Equals(this._NewOrEditAuthoredMessage, value))
                {
                    return;
                }
                this._NewOrEditAuthoredMessage = value;
                this.NotifyPropertyChanged(() => this.NewOrEditAuthoredMessage);
            }
        }
        /// <summary>
        /// The outgoing broadcast records, one per target guid, all pointing at
        /// NewOrEditAuthoredMessage through its AuthoredMessageGuid.
        /// </summary>
        List<BroadcastMessage> _NewBroadcastMessages;

        public List<BroadcastMessage> NewBroadcastMessages
        {
            get
            {
                return this._NewBroadcastMessages;
            }
            set
            {
                if (object.Equals(this._NewBroadcastMessages, value))
                {
                    return;
                }
                this._NewBroadcastMessages = value;
                this.NotifyPropertyChanged(() => this.NewBroadcastMessages);
            }
        }
        /// <summary>
        /// Given to the constructor, or built in LoadEditMessageAsync for a single project target.
        /// Its BroadcastMessage.TargetGuid decides whether the screenshot option is shown while
        /// editing.
        /// </summary>
        BroadcastMessageWithContent _EditBroadcastMessageWithContent;

        public BroadcastMessageWithContent EditBroadcastMessageWithContent
        {
            get
            {
                return this._EditBroadcastMessageWithContent;
            }
            set
            {
                if (object.Equals(this._EditBroadcastMessageWithContent, value))
                {
                    return;
                }
                this._EditBroadcastMessageWithContent = value;
                this.NotifyPropertyChanged(() => this.EditBroadcastMessageWithContent);
            }
        }
        string _OkButtonText;
        public string OkButtonText
        {
            get
            {
                return this._OkButtonText;
            }
            set
            {
                if (string.Equals(this._OkButtonText, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._OkButtonText = value;
                this.NotifyPropertyChanged(() => this.OkButtonText);
            }
        }
        double? _ExtentHeight;

        public double? ExtentHeight
        {
            get
            {
                return this._ExtentHeight;
            }
            set
            {
                if (object.Equals(this._ExtentHeight, value))
                {
                    return;
                }
                this._ExtentHeight = value;
                this.NotifyPropertyChanged(() => this.ExtentHeight);
            }
        }
        double? _ExtentWidth;

        public double? ExtentWidth
        {
            get
            {
                return this._ExtentWidth;
            }
            set
            {
                if (object.Equals(this._ExtentWidth, value))
                {
                    return;
                }
                this._ExtentWidth = value;
                this.NotifyPropertyChanged(() => this.ExtentWidth);
            }
        }
        ViewInfo _ActiveViewInfo;

        /// <summary>
        /// Copied in from a loaded or resent message and written back on update. A new broadcast's
        /// HasActiveViewInfo is true only when the authored message carries one.
        /// </summary>
        public ViewInfo ActiveViewInfo
        {
            get
            {
                return this._ActiveViewInfo;
            }
            set
            {
                if (object.Equals(this._ActiveViewInfo, value))
                {
                    return;
                }
                this._ActiveViewInfo = value;
                this.NotifyPropertyChanged(() => this.ActiveViewInfo);
            }
        }
        bool _IsMultipleTarget;
        private bool IsMultipleTarget
        {
            get
            {
                return this._IsMultipleTarget;
            }
            set
            {
                if (this._IsMultipleTarget == value)
                {
                    return;
                }
                this._IsMultipleTarget = value;
                this.NotifyPropertyChanged(() => this.IsMultipleTarget);
            }
        }
        /// <summary>
        /// Set to true while LoadResendMessageAsync or LoadEditMessageAsync runs, and reset to
        /// false in their finally blocks, even when loading fails.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this._isLoading;
            }
            set
            {
                if (this._isLoading == value)
                {
                    return;
                }

                this.SetProperty(ref this._isLoading, value);
            }
        }

        public bool IsNewMessage
        {
            get
            {
                return this._isNewMessage;
            }
            set
            {
                if (this._isNewMessage == value)
                {
                    return;
                }

                this.SetProperty(ref this._isNewMessage, value);
            }
        }

        public string WindowTitle
        {
            get
            {
                return this._windowTitle;
            }
            set
            {
                if (string.Equals(this._windowTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetProperty(ref this._windowTitle, value);
            }
        }

        public string Subject
        {
            get
            {
                return this._subject;
            }
            set
            {
                if (string.Equals(this._subject, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Each subject change runs MessageValidation again, so the send button follows the
                // subject; a whitespace-only subject keeps it disabled.
                this._subject = value;
                NotifyPropertyChanged(() => this.Subject);
                this.MessageValidation();
                this.RefreshProperty("Subject");
            }
        }

        public string PlainText
        {
            get
            {
                return this._plainText;
            }
            set
            {
                if (string.Equals(this._plainText, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Filled from the view by GetTextContentAsync before sending or previewing. Unlike
                // Subject it does not trigger validation, because MessageValidation asks the view
                // directly whether the content is empty.
                this._plainText = value;
                NotifyPropertyChanged(() => this.PlainText);
            }
        }

        public string MessageRtf
        {
            get
            {
                return this._messageRtf;
            }
            set
            {
                if (string.Equals(this._messageRtf, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._messageRtf = value;
                NotifyPropertyChanged(() => this.MessageRtf);
            }
        }

        public bool SetMessageExpiry
        {
            get
            {
                return this._setMessageExpiry;
            }
            set
            {
                if (_setMessageExpiry == value)
                {
                    return;
                }
                // IsMessageExpireDateValid is raised before the date changes. The
                // MessageExpireDate setter below raises it again and runs validation whenever the
                // date actually changes.
                this._setMessageExpiry = value;
                NotifyPropertyChanged(() => this.IsMessageExpireDateValid);
                NotifyPropertyChanged(() => this.SetMessageExpiry);

                // Turning expiry off clears the date. Turning it back on restores a date seven
                // days ahead, but only if none is set, so a date that is still held is kept.
                if (!this._setMessageExpiry)
                {
                    this.MessageExpireDate = null;
                }
                else
                {
                    if (!this.MessageExpireDate.HasValue)
                    {
                        this.MessageExpireDate = DateTime.UtcNow.AddDays(7d);
                    }
                }
                this.RefreshProperty("SetMessageExpiry");
            }
        }
        /// <summary>
        /// Gets or sets the message expiry date (UTC).
        /// </summary>
        /// <value>The message expiry date, or <c>null</c> if the message does not expire.</value>
        public DateTime? MessageExpireDate
        {
            get
            {
                return this._messageExpireDate;
            }
            set
            {
                // Nullable comparison: null equals null, so clearing an already empty date returns
                // here without running validation again.
                if (this._messageExpireDate == value)
                {
                    return;
                }
                this._messageExpireDate = value;
                NotifyPropertyChanged(() => this.IsMessageExpireDateValid);
                NotifyPropertyChanged(() => this.MessageExpireDate);
                this.MessageValidation();
                this.RefreshProperty("MessageExpireDate");
            }
        }

        /// <summary>
        /// Valid in two cases: expiry is off and no date is set, or a date is set and lies strictly
        /// in the future in UTC. Examples: expiry on with no date gives false; a date in the past
        /// gives false whatever the flag; a date seven days ahead gives true.
        /// </summary>
        public bool IsMessageExpireDateValid
        {
            get
            {
                bool retVal = false;
                if (!this.SetMessageExpiry  && !this.MessageExpireDate.HasValue)
                {
                    retVal = true;
                }
                else if (this.MessageExpireDate.HasValue && this.MessageExpireDate.Value > DateTime.UtcNow)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the send action is enabled.
        /// </summary>
        /// <value><c>true</c> if the send action is enabled; otherwise, <c>false</c>.</value>
        public bool IsSendActionEnabled
        {
            get
            {
                return this._isSendActionEnabled;
            }
            set
            {
                // MessageValidation is the only code in this class that sets this flag;
                // SendMessageCommand's CanExecute reads it.
                if (_isSendActionEnabled == value)
                {
                    return;
                }

                this.SetProperty(ref this._isSendActionEnabled, value);
            }
        }

        /// <summary>
        /// Starts false, and this class only ever sets it to true, from InitializeNewMessage or
        /// LoadEditMessageAsync.
        /// </summary>
        public bool IsIncludeScreenshotVisible
        {
            get
            {
                return this._isIncludeScreenshotVisible;
            }
            set
            {
                if (_isIncludeScreenshotVisible == value)
                {
                    return;
                }

                this.SetProperty(ref this._isIncludeScreenshotVisible, value);
            }
        }

        /// <summary>
        /// Initializes the new message.
        /// </summary>
        /// <param name="dialogType">Type of the dialog.</param>
        public void InitializeNewMessage(MessageDialogType dialogType)
        {
            // The dialog type must be stored before PrepareTitle and the screenshot check below
            // read it.
            this._messageDialogType = dialogType;
            // The list is created only when missing. SendNewMessageAsync replaces it with a fresh
            // list anyway.
            if (NewBroadcastMessages == null)
            {
                NewBroadcastMessages = new List<BroadcastMessage>();
            }
            // If the window does not implement IViewManager, View stays null and MessageValidation
            // keeps sending disabled.
            this.View = this.AssociatedWindow?.GetWindow() as IViewManager;
            this.PrepareTitle();

            // A guid for the screenshot check is found only for a single project target. That
            // means a current project under the Project dialog type, or exactly one feed of type
            // Individual. Lists of selected projects and several feeds never qualify.
            string guid = null;
            if (this._currentProjectInfo != null)
            {
                if (dialogType == MessageDialogType.Project)
                {
                    guid = _currentProjectInfo.ProjectCookieGuid;
                }
            }
            else if (this._feedsInfo is not null && this._feedsInfo?.Count == 1)
            {
                ProjectFeedInfo feedInfo = this._feedsInfo.FirstOrDefault();
                if (feedInfo.ProjectFeedTypeEnum == ProjectFeedType.Individual)
                {
                    guid = feedInfo.Project.ProjectCookieGuid;
                }
            }

            // The screenshot option appears only when the target project is the one open in the
            // active Revit document and its settings allow screenshots; a null AllowScreenshots
            // counts as false.
            if (!String.IsNullOrWhiteSpace(guid) && guid == RevitUtils.GetActiveDocumentProjectGuid())
            {
                UserInteractionSettings userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(guid);
                if (userInteractionSettings != null)
                {
                    if (userInteractionSettings.AllowScreenshots.GetValueOrDefault())
                    {
                        this.IsIncludeScreenshotVisible = true;
                    }
                }
            }
        }
        /// <summary>
        /// Loads the resend message asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task LoadResendMessageAsync()
        {
            if (this.IsNewMessage && _messageToResend != null)
            {
                try
                {
                    this.IsLoading = true;
                    AuthoredMessage authoredMessage = null;

                    // An AuthoredMessage is used as it is. A BroadcastMessageWithContent has its
                    // authored message fetched first. Any other type leaves authoredMessage null,
                    // and nothing is copied.
                    if (this._messageToResend is AuthoredMessage)
                    {
                        authoredMessage = this._messageToResend as AuthoredMessage;
                    }
                    else if (this._messageToResend is BroadcastMessageWithContent)
                    {
                        BroadcastMessageWithContent newMessageWithContent = this._messageToResend as BroadcastMessageWithContent;
                        if (newMessageWithContent != null)
                        {
                            // ConfigureAwait(true) keeps the property setters below on the
                            // caller's thread.
                            authoredMessage = await newMessageWithContent.GetAuthoredMessageAsync().ConfigureAwait(true);
                        }
                    }

                    if (authoredMessage != null)
                    {
                        this.MessageRtf = authoredMessage.RTFMessage;
                        this.Subject = authoredMessage.Subject;
                        this.ActiveViewInfo = authoredMessage.ActiveViewInfo;

                        // View exists here only if InitializeNewMessage ran before this method;
                        // otherwise the minimum width is not applied.
                        if (this.View != null)
                        {
                            this.View.ContentMinWidth = authoredMessage.MinWidth;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex);
                }
                finally
                {
                    this.IsLoading = false;
                }
            }
        }
        /// <summary>
        /// Loads the edit message asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task LoadEditMessageAsync()
        {
            // Runs only in edit mode. Phase one loads the authored message's fields into the
            // dialog; phase two decides, for a single project target, whether the screenshot
            // option is shown.
            if (this.EditBroadcastMessageWithContent != null || this.NewOrEditAuthoredMessage != null)
            {
                try
                {
                    this.IsLoading = true;
                    // View is resolved before Subject and MessageExpireDate are set, because their
                    // setters run MessageValidation, which needs the view to check for content.
                    this.View = this.AssociatedWindow?.GetWindow() as IViewManager;
                    // When the dialog was opened with a BroadcastMessageWithContent, its authored
                    // message is fetched first; a null result skips all of the loading below.
                    if (this.NewOrEditAuthoredMessage == null)
                    {
                        AuthoredMessage messageAuthor = await this.EditBroadcastMessageWithContent.GetAuthoredMessageAsync().ConfigureAwait(true);
                        this.NewOrEditAuthoredMessage = messageAuthor;
                    }
                    if (this.NewOrEditAuthoredMessage != null)
                    {
                        this.WindowTitle = this.NewOrEditAuthoredMessage.Title;
                        this.MessageRtf = this.NewOrEditAuthoredMessage.RTFMessage;
                        this.Subject = this.NewOrEditAuthoredMessage.Subject;
                        // The date is set before the flag. Example: ExpiryUTC null clears the
                        // default date, then SetMessageExpiry false leaves it cleared. A set
                        // ExpiryUTC replaces the default date, and SetMessageExpiry true changes
                        // nothing because the flag starts true.
                        this.MessageExpireDate = this.NewOrEditAuthoredMessage.ExpiryUTC;
                        this.ActiveViewInfo = this.NewOrEditAuthoredMessage.ActiveViewInfo;
                        if (this.NewOrEditAuthoredMessage.ExpiryUTC.HasValue)
                        {
                            this.SetMessageExpiry = true;
                        }
                        else
                        {
                            this.SetMessageExpiry = false;
                        }
                        try
                        {
                            // Screenshot visibility is considered only for a message with a single
                            // target whose target type is Project.
                            if (this.NewOrEditAuthoredMessage.IsTargetMultiple.GetValueOrDefault() == false && this.NewOrEditAuthoredMessage.MessageTargetType == MessageTargetType.Project)
                            {
                                if (this.EditBroadcastMessageWithContent == null)
                                {
                                    // When editing began from an AuthoredMessage, the broadcast
                                    // records are looked up by its guid, and the first one
                                    // supplies the target guid. After ConfigureAwait(false) the
                                    // code may continue off the UI thread, which is why the
                                    // visibility change below goes through the UI dispatcher.
                                    var broadcastMsg = await MelreNixAppHelper.Instance.GetBroadcastMessagesByAuthoredMessageGuidAsync(this.NewOrEditAuthoredMessage.AuthoredMessageGuid).ConfigureAwait(false);

                                    if (broadcastMsg is not null && broadcastMsg.Any())
                                    {
                                        this.EditBroadcastMessageWithContent = new BroadcastMessageWithContent
                                        {
                                            BroadcastMessage = BroadcastMessageExtended.Create(broadcastMsg.FirstOrDefault()),
                                            AuthoredMessage = this.NewOrEditAuthoredMessage,
                                            ContentLoaded = this.NewOrEditAuthoredMessage != null
                                        };
                                    }
                                }
                                if (this.EditBroadcastMessageWithContent != null && this.EditBroadcastMessageWithContent.BroadcastMessage != null)
                                {
                                    // Same rule as for new messages: the option is offered only
                                    // when the message targets the project open in the active
                                    // Revit document and that project's settings allow
                                    // screenshots.
                                    if (!String.IsNullOrWhiteSpace(this.EditBroadcastMessageWithContent.BroadcastMessage.TargetGuid) && this.EditBroadcastMessageWithContent.BroadcastMessage.TargetGuid == RevitUtils.GetActiveDocumentProjectGuid())
                                    {
                                        UserInteractionSettings userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(this.EditBroadcastMessageWithContent.BroadcastMessage.TargetGuid);
                                        if (userInteractionSettings != null)
                                        {
                                            if (userInteractionSettings.AllowScreenshots.GetValueOrDefault())
                                            {
                                                await UIUtils.UIDispatcher.InvokeAsync(() =>
                                                {
                                                    this.IsIncludeScreenshotVisible = true;

                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ) { }
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex);
                }
                finally
                {
                    this.IsLoading = false;
                }
            }
        }
        /// <summary>
        /// Inits the commands.
        /// </summary>
        public void InitCommands()
        {
            // CanExecute reads IsSendActionEnabled, so the command follows whatever
            // MessageValidation last decided. The button text is chosen once, from IsNewMessage at
            // the time of the call.
            this.SendMessageCommand = AsyncCommand.Create(SendMessageAsync, () => this.IsSendActionEnabled);
            if (this.IsNewMessage)
            {
                this.OkButtonText = Resources.Common_Send;
            }
            else
            {
                this.OkButtonText = Resources.Common_Save;
            }
        }

        /// <summary>
        /// Executes the send command.
        /// </summary>
        public void ExecutSendCommand()
        {
            // Lets code outside the command binding trigger a send under the same CanExecute gate,
            // so a message that fails validation is not sent.
            if (this.SendMessageCommand.CanExecute(null))
            {
                this.SendMessageCommand.Execute(null);
            }
        }

        /// <summary>
        /// Prepares the title.
        /// </summary>
        private void PrepareTitle()
        {
            // The group and project cases share one format string with a single placeholder.
            // Example: no single group name gives the format filled with "Project Groups". Company
            // uses its own fixed title. Any other dialog type leaves WindowTitle unchanged, which
            // is how an edit keeps the title loaded from the stored message.
            string name = null;
            switch (this._messageDialogType)
            {
                case MessageDialogType.ProjectGroup:
                    {
                        string windowTitleFormat = Resources.BroadcastMessage_SendMessageDialog_ProjectGroupOrProject_Title;
                        name = this.GetGroupOrProjectName(this._messageDialogType);
                        if (String.IsNullOrWhiteSpace(name))
                        {
                            this.WindowTitle = String.Format(windowTitleFormat, ProjectGroupsString);
                        }
                        else
                        {
                            this.WindowTitle = String.Format(windowTitleFormat, name);
                        }
                        break;
                    }
                case MessageDialogType.Project:
                    {
                        string windowTitleFormat = Resources.BroadcastMessage_SendMessageDialog_ProjectGroupOrProject_Title;
                        name = this.GetGroupOrProjectName(this._messageDialogType);
                        if (String.IsNullOrWhiteSpace(name))
                        {
                            this.WindowTitle = String.Format(windowTitleFormat, ProjectsString);
                        }
                        else
                        {
                            this.WindowTitle = String.Format(windowTitleFormat, name);
                        }
                        break;
                    }
                case MessageDialogType.Company:
                    this.WindowTitle = Resources.BroadcastMessage_SendMessageDialog_Company_Title;
                    break;
            }
        }
        /// <summary>
        /// Messages the validation.
        /// </summary>
        public void MessageValidation()
        {
            // Without a view there is no content to check, so sending stays disabled.
            if (this.View == null)
            {
                this.IsSendActionEnabled = false;
                return;
            }
            bool msgValidation = !this.View.IsContentEmpty();
            // All three conditions are needed: the view has content, the subject is not blank, and
            // the expiry passes IsMessageExpireDateValid. A subject of "  " therefore keeps
            // sending off.
            if (msgValidation && !string.IsNullOrWhiteSpace(this.Subject) && this.IsMessageExpireDateValid)
            {
                this.IsSendActionEnabled = true;
                return;
            }
            this.IsSendActionEnabled = false;
        }
        /// <summary>
        /// Gets the name of the group or project.
        /// </summary>
        /// <param name="dialogType">Type of the dialog.</param>
        /// <returns>System.String.</returns>
        private string GetGroupOrProjectName(MessageDialogType dialogType)
        {
            // The sources are checked in the constructor's order, and the first one present
            // decides. The feed branch names a target only when there is exactly one feed. The
            // Company type, and any case without a single name, return null, which leads
            // PrepareTitle to use its fallback label.
            string name = null;
            if (this._currentProjectInfo != null)
            {
                if (dialogType == MessageDialogType.ProjectGroup)
                {
                    name = this._currentProjectInfo?.GroupInfo?.Name;
                }
                else if (dialogType == MessageDialogType.Project)
                {
                    name = this._currentProjectInfo.ProjectName;
                }
            }
            else if (this._feedsInfo is not null && this._feedsInfo.Count == 1)
            {
                ProjectFeedInfo feedInfo = this._feedsInfo.FirstOrDefault();
                if (dialogType == MessageDialogType.ProjectGroup)
                {
                    name = feedInfo?.ProjectGroup?.Name;
                }
                else if (dialogType == MessageDialogType.Project)
                {
                    name = feedInfo?.Project?.ProjectName;
                }
            }
            else if (this._childProjectsInfo is not null && this._childProjectsInfo.Any())
            {
                if (dialogType == MessageDialogType.ProjectGroup)
                {
                    // The group name is used only when every selected project is in the same
                    // group. Otherwise it stays null and PrepareTitle falls back to the generic
                    // "Project Groups" label. A project without GroupInfo counts as having no group.
                    if (this._childProjectsInfo.Select(x => x.GroupInfo?.GroupGuid).Distinct().Count() == 1)
                    {
                        name = this._childProjectsInfo?.FirstOrDefault()?.GroupInfo?.Name;
                    }
                }
                else if (dialogType == MessageDialogType.Project)
                {
                    // Every selected project must share one ProjectCookieGuid; two distinct
                    // projects give null, and the title shows "Projects".
                    if (this._childProjectsInfo.Select(x => x.ProjectCookieGuid).Distinct().Count() == 1)
                    {
                        name = this._childProjectsInfo?.FirstOrDefault()?.ProjectName;
                    }
                }
            }
            return name;
        }
        /// <summary>
        /// Prepares the new broadcast messages.
        /// </summary>
        private void PrepareNewBroadcastMessages()
        {
            // Target type defaults to Company with an empty guid list. An unrecognised dialog type
            // therefore reaches ProcessMessages with no targets, and nothing is created.
            var targetType = MessageTargetType.Company;
            var targetGuids = new List<string>();
            switch (this._messageDialogType)
            {
                case MessageDialogType.Company:
                    {
                        // A company message has one target, the license company id.
                        targetGuids = ListUtils.New(this.CompanyLicense);
                        break;
                    }
                case MessageDialogType.ProjectGroup:
                    {
                        targetType = MessageTargetType.ProjectGroup;
                        // A current project counts only if it has group info. If it has none, the
                        // checks below find no feeds or selected projects on that path, and the
                        // list ends up empty.
                        if (this._currentProjectInfo?.HasGroupInfo ?? false)
                        {
                            targetGuids = ListUtils.New(_currentProjectInfo.GroupInfo.GroupGuid);
                        }
                        else if (_feedsInfo?.Any() ?? false)
                        {
                            // Only ProjectGroup feeds with a non-blank group guid are targets.
                            // Duplicates are not removed here, while the selected-projects branch
                            // below applies Distinct; for example, two projects in group G give
                            // one guid.
                            targetGuids = this._feedsInfo.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && !String.IsNullOrWhiteSpace(x.GroupGuid)).Select(x => x.GroupGuid)?.ToList();
                        }
                        else if (_childProjectsInfo?.Any() ?? false)
                        {
                            targetGuids = this._childProjectsInfo.Where(x => x.HasGroupInfo && x.GroupInfo != null)?.Select(x => x.GroupInfo.GroupGuid).Distinct()?.ToList();
                        }
                        break;
                    }
                case MessageDialogType.Project:
                    {
                        targetType = MessageTargetType.Project;
                        if (_currentProjectInfo != null)
                        {
                            targetGuids = ListUtils.New(_currentProjectInfo.ProjectCookieGuid);
                        }
                        else if (_feedsInfo?.Any() ?? false)
                        {
                            // Only Individual feeds that carry a non-blank ProjectGuidIndividual
                            // become project targets.
                            targetGuids = this._feedsInfo.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.Individual && !String.IsNullOrWhiteSpace(x.ProjectGuidIndividual)).Select(x => x.ProjectGuidIndividual)?.ToList();
                        }
                        else if (_childProjectsInfo?.Any() ?? false)
                        {
                            // Selected project guids are taken as they are, with no blank
                            // filtering or de-duplication, and each becomes its own broadcast.
                            targetGuids = this._childProjectsInfo?.Select(x => x.ProjectCookieGuid)?.ToList();
                        }
                        break;
                    }
                default:
                    break;
            }
            this.ProcessMessages(targetType, targetGuids);
        }

        /// <summary>
        /// Processes the messages.
        /// </summary>
        /// <param name="targetType">Type of the message.</param>
        /// <param name="targetGuids">The target guids.</param>
        private void ProcessMessages(MessageTargetType targetType, IEnumerable<string> targetGuids)
        {
            // A null or empty target list creates nothing and leaves NewOrEditAuthoredMessage with
            // whatever value it had before.
            if (targetGuids != null && targetGuids.Any())
            {
                // One authored message holds the content for every target. It is created first
                // because each broadcast copies its guid, expiry and view-info flag.
                this.NewOrEditAuthoredMessage = this.CreateAndGetNewAuthoredMessage(targetType);

                foreach (string targetGuid in targetGuids)
                {
                    var message = this.CreateAndGetNewBroadcastMessage(targetType, targetGuid);
                    // NewBroadcastMessages is only appended to here. It must already exist and
                    // must be empty at the start, or messages from an earlier run are sent again.
                    // InitializeNewMessage creates it, Send renews it, and PreviewMessage clears
                    // it afterwards.
                    this.NewBroadcastMessages.Add(message);
                }
            }
        }

        /// <summary>
        /// Creates the and get new authored message.
        /// </summary>
        /// <param name="targetType">Type of the target.</param>
        /// <returns>AuthoredMessage.</returns>

        private AuthoredMessage CreateAndGetNewAuthoredMessage(MessageTargetType targetType)
        {
            // A fresh AuthoredMessage with a new Guid, marked as not edited. Subject must be
            // non-null because it is trimmed. Extent and minimum width come from View and are null
            // without one. TargetType is stored as the enum's integer value.
            return new AuthoredMessage
            {
                AuthoredMessageGuid = Guid.NewGuid().ToString(),
                CompanyLicenseGuid = this.CompanyLicense,
                TargetType = (int)targetType,
                Subject = this.Subject.Trim(),
                Title = this.WindowTitle,
                IsMessageEdited = false,
                IsTargetMultiple = this.IsMultipleTarget,
                PlainText = this.PlainText,
                RTFMessage = this.MessageRtf,
                ExtentHeight = this.View?.ExtentHeight,
                ExtentWidth = this.View?.ExtentWidth,
                MinWidth = this.View?.ContentMinWidth,
                ExpiryUTC = this.MessageExpireDate,
                CreatedBy = this.Username,
                LastModifiedBy = this.Username,
                ActiveViewInfo = this.ActiveViewInfo
            };
        }
        /// <summary>
        /// Creates the and get new broadcast message.
        /// </summary>
        /// <param name="targetType">Type of the message target.</param>
        /// <param name="targetGuid">The target guid.</param>
        /// <returns>BroadcastMessage.</returns>
        private BroadcastMessage CreateAndGetNewBroadcastMessage(MessageTargetType targetType, string targetGuid)
        {
            // Without an authored message there is nothing to link the broadcast to, so null is
            // returned. In ProcessMessages the authored message is assigned before this is called.
            if (this.NewOrEditAuthoredMessage == null)
            {
                return null;
            }
            // UserRole records the sender's license privilege; it is null when there is no license
            // info.
            string userRole = SoapApplication.LicenseInfo?.Privilege;
            return new BroadcastMessage
            {
                BroadcastMessageGuid = Guid.NewGuid().ToString(),
                CompanyLicenseGuid = this.CompanyLicense,
                AuthoredMessageGuid = this.NewOrEditAuthoredMessage.AuthoredMessageGuid,
                UserRole = userRole,
                TargetType = (int)targetType,
                TargetGuid = targetGuid,
                Subject = this.Subject.Trim(),
                PlainText = this.PlainText,
                IsMessageEdited = this.NewOrEditAuthoredMessage.IsEdited,
                HasActiveViewInfo = this.NewOrEditAuthoredMessage.ActiveViewInfo != null,
                ExpiryUTC = this.NewOrEditAuthoredMessage.ExpiryUTC,
                SentBy = this.Username
            };
        }
        /// <summary>
        /// Gets the RTF message asynchronous.
        /// </summary>
        /// <returns>Task&lt;System.String&gt;.</returns>
        public async Task<string> GetRTFMessageAsync()
        {
            // Prefers the RTF body and falls back to the plain text when the RTF is blank; the
            // result can still be null if both were never filled. The task completes at once
            // through Task.FromResult.
            string retVal = String.Empty;
            if (!String.IsNullOrWhiteSpace(this.MessageRtf))
            {
                retVal = this.MessageRtf;
            }
            else
            {
                retVal = this.PlainText;
            }
            return await Task.FromResult(retVal).ConfigureAwait(false);
        }
        /// <summary>
        /// Sends the message asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task SendMessageAsync()
        {
            // The text is pulled from the view first, so both the new-message and update paths
            // send the editor's current content rather than older values. ConfigureAwait(false)
            // means the later steps may run off the UI thread.
            await GetTextContentAsync().ConfigureAwait(false);
            if (this.IsNewMessage)
            {
                await this.SendNewMessageAsync().ConfigureAwait(false);
            }
            else
            {
                await this.UpdateMessageAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Gets the text content asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task GetTextContentAsync()
        {
            // View must be set, because it is dereferenced here. The RTF is read before the plain
            // text, and each is stored through its property setter.
            string content = await this.View.GetRichTextContentAsync().ConfigureAwait(false);
            this.MessageRtf = content;

            content = await this.View.GetPlainTextContentAsync().ConfigureAwait(false);
            this.PlainText = content;
        }
        /// <summary>
        /// Sends the new message asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task SendNewMessageAsync()
        {
            // A fresh list on each send keeps broadcasts from an earlier send or preview out of
            // this one. The authored message and all of its broadcasts then go out in one call.
            this.NewBroadcastMessages = new List<BroadcastMessage>();
            this.PrepareNewBroadcastMessages();
            await MelreNixAppHelper.Instance.SendBroadcastMessageAsync(this.NewOrEditAuthoredMessage, this.NewBroadcastMessages).ConfigureAwait(false);
        }

        /// <summary>
        /// Updates the message asynchronous.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task UpdateMessageAsync()
        {
            // Only content, layout, view info and expiry are overwritten, in place on the existing
            // object; its targets and guid stay as they were. Nothing happens when no authored
            // message is loaded.
            if (this.NewOrEditAuthoredMessage != null)
            {
                this.NewOrEditAuthoredMessage.Subject = this.Subject.Trim();
                this.NewOrEditAuthoredMessage.PlainText = this.PlainText;
                this.NewOrEditAuthoredMessage.RTFMessage = this.MessageRtf;
                this.NewOrEditAuthoredMessage.ExtentHeight = this.View.ExtentHeight;
                this.NewOrEditAuthoredMessage.ExtentWidth = this.View.ExtentWidth;
                this.NewOrEditAuthoredMessage.MinWidth = this.View.ContentMinWidth;
                this.NewOrEditAuthoredMessage.ActiveViewInfo = this.ActiveViewInfo;
                this.NewOrEditAuthoredMessage.ExpiryUTC = this.MessageExpireDate;
                await MelreNixAppHelper.Instance.UpdateMessageAsync(this.NewOrEditAuthoredMessage).ConfigureAwait(false);
                // The refresh runs on the UI dispatcher, so anything bound to this edited object
                // shows the saved values, even though the code above may have continued off the UI
                // thread.
                await UIUtils.UIDispatcher.InvokeAsync(() =>
                {
                    this.NewOrEditAuthoredMessage?.RefreshAllProperties();
                });
            }
        }
        /// <summary>
        /// Previews the message.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task PreviewMessage()
        {
            // Two branches. With an authored message present (editing, or left over from an
            // earlier prepare), a throwaway copy is built from the editor's current content, and
            // the dialog's own state is left alone. Otherwise the full new-message preparation
            // runs without sending. In both branches the preview opens as a modal window on the UI
            // dispatcher.
            BroadcastMessageWithContent newMessageWithContent = null;
            if (this.NewOrEditAuthoredMessage != null)
            {
                // Only the fields the preview shows are copied. The guid, expiry and view info are
                // left unset, and the content is read fresh from the view rather than from
                // MessageRtf and PlainText.
                AuthoredMessage authoredMessage = new AuthoredMessage
                {
                    Subject = this.Subject.Trim(),
                    PlainText = await this.View.GetPlainTextContentAsync().ConfigureAwait(false),
                    RTFMessage = await this.View.GetRichTextContentAsync().ConfigureAwait(false),
                    LastModifiedBy = this.NewOrEditAuthoredMessage.LastModifiedBy,
                    ExtentHeight = this.View.ExtentHeight,
                    ExtentWidth = this.View.ExtentWidth,
                    TargetType = this.NewOrEditAuthoredMessage.TargetType,
                    CreatedDate = this.NewOrEditAuthoredMessage.CreatedDate,
                };

                newMessageWithContent = new BroadcastMessageWithContent
                {
                    AuthoredMessage = authoredMessage,
                    BroadcastMessage = BroadcastMessageExtended.Create(authoredMessage),
                    ContentLoaded = authoredMessage != null
                };

                // ShowDialog blocks until the preview is closed, so the awaited dispatcher call
                // returns only after the user dismisses it.
                await UIUtils.UIDispatcher.InvokeAsync(() =>
                {
                    var broadcastMessage = new BroadcastMessageView(null);
                    var model = new BroadcastMessageViewModel(newMessageWithContent, true) { AssociatedWindow = broadcastMessage };
                    broadcastMessage.DataContext = model;
                    broadcastMessage.ShowDialog();
                });
            }
            else
            {
                // Builds exactly the records a send would: the current text, the targets from the
                // dialog type and the authored message. The preview shows the first broadcast
                // only.
                await this.GetTextContentAsync().ConfigureAwait(false);
                this.PrepareNewBroadcastMessages();
                if (this.NewOrEditAuthoredMessage != null && this.NewBroadcastMessages?.Any() == true)
                {
                    newMessageWithContent = new BroadcastMessageWithContent
                    {
                        AuthoredMessage = this.NewOrEditAuthoredMessage,
                        BroadcastMessage = BroadcastMessageExtended.Create(this.NewBroadcastMessages?.FirstOrDefault()),
                        ContentLoaded = this.NewOrEditAuthoredMessage != null
                    };

                    await UIUtils.UIDispatcher.InvokeAsync(() =>
                    {
                        var broadcastMessage = new BroadcastMessageView(null);
                        var model = new BroadcastMessageViewModel(newMessageWithContent, true) { AssociatedWindow = broadcastMessage };
                        broadcastMessage.DataContext = model;
                        broadcastMessage.ShowDialog();
                    });
                    // Resetting the authored message to null after the preview keeps the dialog in
                    // the new-message state, so the next preview again rebuilds from fresh content
                    // instead of taking the copy branch above.
                    this.NewOrEditAuthoredMessage = null;
                    this.NewBroadcastMessages.Clear();
                }
            }
        }
    }
}
