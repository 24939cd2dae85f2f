using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.Models;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Properties;
using Soap.Windows;

namespace Soap.CompanySettings
{
  /// <summary>
  /// User message interaction settings ViewModel.
  /// </summary>
  public class UserMessageInteractionSettingsViewModel : ViewModelBase
  {
    /// <summary>
    /// The is test comment required
    /// </summary>
    private bool? _isCommentRequired;

    /// <summary>
    /// The is test notify
    /// </summary>
    private bool? _isInstantlyNotify;

    /// <summary>
    /// The title
    /// </summary>
    private string title;

    /// <summary>
    /// The description
    /// </summary>
    private string description;

    /// <summary>
    /// The command interaction message
    /// </summary>
    private string commandInterventionMessage;

    /// <summary>
    /// The information tooltip
    /// </summary>
    private string message;

    /// <summary>
    /// The is require password
    /// </summary>
    private bool? _isRequirePassword;

    /// <summary>
    /// The current mode
    /// </summary>
    private int? _currentMode;

    /// <summary>
    /// Is config setting lock for project admins
    /// </summary>
    private bool _isSettingsEditing;

    /// <summary>
    /// Gets or sets related command for open rich text editor.
    /// </summary>
    private ActionRelayParameterCommand openMessageCommand;

    /// <summary>
    /// Gets a command to accept changes.
    /// </summary>
    public ActionRelayCommand AcceptChangesCommand { get; }

    /// <summary>
    /// Gets or sets a value indicating whether is test comment required.
    /// </summary>
    [DependsOn(nameof(CurrentMode))]
    public bool? IsCommentRequired
    {
      get
      {
        // An unset value is stored as true on first read. After that, a setter call with null
        // compares unequal to true, so null can be stored again, and the next read turns it back
        // into true.
        if (!this._isCommentRequired.HasValue)
        {
          // Return true if the Admin comment requirement is not set
          this._isCommentRequired = true;
        }

        return this._isCommentRequired;
      }

      set
      {
        // bool.Equals compares the nullable values. Null equals null, and null never equals true
        // or false.
        if (bool.Equals(this._isCommentRequired, value))
        {
          return;
        }

        this._isCommentRequired = value;
        // Turning the requirement on or off can change validity with no change to the comment, so
        // IsInValidState is announced as well.
        this.OnPropertyChanged(nameof(this.IsInValidState));
        this.OnPropertyChanged(nameof(this.IsCommentRequired));
        this.RefreshProperty(nameof(this.IsCommentRequired));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether is test notify.
    /// </summary>
    public bool? IsInstantlyNotify
    {
      get
      {
        // As with IsCommentRequired, an unset notify flag reads as true and is stored as true.
        if (!this._isInstantlyNotify.HasValue)
        {
          this._isInstantlyNotify = true;
        }

        return this._isInstantlyNotify;
      }

      set
      {
        if (bool.Equals(this._isInstantlyNotify, value))
        {
          return;
        }

        this._isInstantlyNotify = value;
        this.OnPropertyChanged(nameof(this.IsInstantlyNotify));
        this.RefreshProperty(nameof(this.IsInstantlyNotify));
      }
    }

    /// <summary>
    /// Gets or sets title.
    /// </summary>
    public string Title
    {
      get
      {
        return this.title;
      }

      set
      {
        // This is an ordinal-style exact comparison, so text that differs only by case still
        // counts as a change.
        if (string.Equals(this.title, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this.title = value;
        this.OnPropertyChanged(nameof(this.Title));
      }
    }

    /// <summary>
    /// Gets or sets description.
    /// </summary>
    public string Description
    {
      get
      {
        return this.description;
      }

      set
      {
        if (string.Equals(this.description, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this.description = value;
        this.OnPropertyChanged(nameof(this.Description));
      }
    }

    /// <summary>
    /// Gets or sets command interaction message.
    /// </summary>
    public string CommandInterventionMessage
    {
      get
      {
        return this.commandInterventionMessage;
      }

      set
      {
        if (string.Equals(this.commandInterventionMessage, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this.commandInterventionMessage = value;
        this.OnPropertyChanged(nameof(this.CommandInterventionMessage));
      }
    }

    /// <summary>
    /// Gets or sets information tooltip.
    /// </summary>
    public string InfoTooltip
    {
      get
      {
        return this.message;
      }

      set
      {
        if (string.Equals(this.message, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this.message = value;
        this.OnPropertyChanged(nameof(this.InfoTooltip));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether is require password.
    /// </summary>
    public bool? IsRequirePassword
    {
      get
      {
        return this._isRequirePassword;
      }

      set
      {
        if (bool.Equals(this._isRequirePassword, value))
        {
          return;
        }

        this._isRequirePassword = value;
        this.OnPropertyChanged(nameof(this.IsRequirePassword));
        this.RefreshProperty(nameof(this.IsRequirePassword));
      }
    }

    /// <summary>
    /// Gets or sets current mode.
    /// </summary>
    public int? CurrentMode
    {
      get
      {
        return this._currentMode;
      }

      set
      {
        // Null equals null here, so setting null twice raises no notification.
        if (int.Equals(this._currentMode, value))
        {
          return;
        }

        this._currentMode = value;
        // IsNotMonitorMode is derived from CurrentMode, so it has to be re-announced on every mode
        // change.
        this.OnPropertyChanged(nameof(this.IsNotMonitorMode));
        this.OnPropertyChanged(nameof(this.CurrentMode));

        // Comment not Required by default when chose "Monitor" type;
        if (this._currentMode == (int)InterventionModeType.Monitor)
        {
          // This writes the backing field directly, so the IsCommentRequired setter's
          // IsInValidState notification does not fire here. RefreshProperty below refreshes
          // IsCommentRequired instead. Leaving Monitor does not restore the earlier value, so the
          // comment stays not required until it is set again.
          this._isCommentRequired = false;
        }

        this.RefreshProperty(nameof(this.CurrentMode));
        this.RefreshProperty(nameof(this.IsCommentRequired));
      }
    }

    /// <summary>
    /// Gets a value indicating whether is not monitor mode.
    /// </summary>
    public bool IsNotMonitorMode => this.CurrentMode != null ? !(this.CurrentMode == (int)InterventionModeType.Monitor) : false;

    /// <summary>
    /// Gets or sets a value indicating whether is config setting lock for project admins.
    /// </summary>
    public bool IsConfigSettingLockForProjectAdmins
    {
      get
      {
        return this._isSettingsEditing;
      }

      set
      {
        if (this._isSettingsEditing == value)
        {
          return;
        }

        this._isSettingsEditing = value;
        this.OnPropertyChanged(nameof(this.IsConfigSettingLockForProjectAdmins));
      }
    }

    /// <summary>
    /// Gets or sets the command to open the message editor.
    /// </summary>
    public ActionRelayParameterCommand OpenMessageCommand
    {
      get
      {
        return this.openMessageCommand;
      }

      set
      {
        if (object.Equals(this.openMessageCommand, value))
        {
          return;
        }

        this.openMessageCommand = value;
        this.OnPropertyChanged(nameof(this.OpenMessageCommand));
      }
    }

    /// <summary>
    /// The admin comment
    /// </summary>
    private string _adminComment;

    /// <summary>
    ///Gets or sets admin comment.
    /// </summary>
    public string AdminComment
    {
      get
      {
        return this._adminComment;
      }

      set
      {
        if (string.Equals(this._adminComment, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this._adminComment = value;

        // Update an error point
        this.OnPropertyChanged(nameof(this.IsInValidState));
        this.OnPropertyChanged(nameof(this.AdminComment));
        this.RefreshProperty(nameof(this.AdminComment));
      }
    }

    /// <summary> Private value of AdminCommentRtf. </summary>
    private string _adminCommentRtf;

    /// <summary> Gets or sets admin comment RTF settings. </summary>
    /// <value> Admin comment RTF settings content as RTF format. </value>
    public string AdminCommentRtf
    {
      get
      {
        return this._adminCommentRtf;
      }

      set
      {
        if (string.Equals(this._adminCommentRtf, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this._adminCommentRtf = value;

        // Update an error point
        this.OnPropertyChanged(nameof(this.IsInValidState));
        this.OnPropertyChanged(nameof(this.AdminCommentRtf));
        this.RefreshProperty(nameof(this.AdminCommentRtf));
      }
    }

    /// <summary> Private value of RTFReference. </summary>
    private RTFReference rtfReference;

    /// <summary> Gets or sets reference field to rtf text. </summary>
    public RTFReference RTFReference
    {
      get
      {
        return this.rtfReference;
      }

      set
      {
        if (object.Equals(this.rtfReference, value))
        {
          return;
        }

        this.rtfReference = value;

        // Update an error point
        this.OnPropertyChanged(nameof(this.IsInValidState));
        this.OnPropertyChanged(nameof(this.RTFReference));
      }
    }

    /// <summary> The delete or warning notify text. </summary>
    private string _deleteOrWarningNotifyText;

    /// <summary> Gets or sets the text shown in the delete confirmation message </summary>
    public string DeleteOrWarningNotifyText
    {
      get
      {
        return this._deleteOrWarningNotifyText;
      }

      set
      {
        if (string.Equals(this._deleteOrWarningNotifyText, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this._deleteOrWarningNotifyText = value;
        this.OnPropertyChanged(nameof(this.DeleteOrWarningNotifyText));
        this.RefreshProperty(nameof(this.DeleteOrWarningNotifyText));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether is for revit family file.
    /// </summary>
    public bool? IsForRevitFamilyFile
    {
      get
      {
        return this._isForRevitFamilyFile;
      }

      set
      {
        if (bool.Equals(this._isForRevitFamilyFile, value))
        {
          return;
        }

        this._isForRevitFamilyFile = value;
        this.OnPropertyChanged(nameof(this.IsForRevitFamilyFile));
        this.RefreshProperty(nameof(this.IsForRevitFamilyFile));
      }
    }

    /// <summary>
    /// Gets or sets revit template file.
    /// </summary>
    public bool? IsForRevitTemplateFile
    {
      get
      {
        return this._isForRevitTemplateFile;
      }

      set
      {
        if (bool.Equals(this._isForRevitTemplateFile, value))
        {
          return;
        }

        this._isForRevitTemplateFile = value;
        this.OnPropertyChanged(nameof(this.IsForRevitTemplateFile));
        this.RefreshProperty(nameof(this.IsForRevitTemplateFile));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether is for revit non workshared file.
    /// </summary>
    public bool? IsForRevitNonWorksharedFile
    {
      get
      {
        return this._isForRevitNonWorksharedFile;
      }

      set
      {
        if (bool.Equals(this._isForRevitNonWorksharedFile, value))
        {
          return;
        }

        this._isForRevitNonWorksharedFile = value;
        this.OnPropertyChanged(nameof(this.IsForRevitNonWorksharedFile));
        this.RefreshProperty(nameof(this.IsForRevitNonWorksharedFile));
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether is for revit workshared file.
    /// </summary>
    public bool? IsForRevitWorksharedFile
    {
      get
      {
        return this._isForRevitWorksharedFile;
      }

      set
      {
        if (bool.Equals(this._isForRevitWorksharedFile, value))
        {
          return;
        }

        this._isForRevitWorksharedFile = value;
        this.OnPropertyChanged(nameof(this.IsForRevitWorksharedFile));
        this.RefreshProperty(nameof(this.IsForRevitWorksharedFile));
      }
    }

    /// <summary> The is for revit family file. </summary>
    private bool? _isForRevitFamilyFile;

    /// <summary> Is revit template file. </summary>
    private bool? _isForRevitTemplateFile;

    /// <summary> The is revit non worksharedFile. </summary>
    private bool? _isForRevitNonWorksharedFile;

    /// <summary> The is revit workshared file. </summary>
    private bool? _isForRevitWorksharedFile;

    /// <summary> Gets a value indicating whether is in valid state. </summary>
    /// <returns> True if is new member state valid, false if not. </returns>
    [DependsOn(nameof(AdminComment))]
    public bool IsInValidState => CheckValidity();

    /// <summary>
    /// Private value of message type.
    /// </summary>
    private UserMessageSettingsType messageType;

    /// <summary>
    /// Gets or sets the type of the message.
    /// </summary>
    /// <value>
    /// The type of the message.
    /// </value>
    public UserMessageSettingsType MessageType
    {
      get
      {
        return this.messageType;
      }

      set
      {
        if (this.messageType == value)
        {
          return;
        }

        this.messageType = value;
        // The checkbox text depends on MessageType, so it is re-announced whenever the type
        // changes.
        this.OnPropertyChanged(nameof(this.NotifyCheckboxContent));
        this.OnPropertyChanged(nameof(this.MessageType));
      }
    }

    /// <summary>
    /// Gets notification checkbox text depending on the types.
    /// </summary>
    /// <value>
    /// The notify checkbox content.
    /// </value>
    public string NotifyCheckboxContent
    {
      get
      {
        // Any type other than EditFamily, FamilyMirrored or DeleteDependents falls through to the
        // copy wording. DeleteDependents uses its own whole string rather than the shared format.
        if (this.MessageType == UserMessageSettingsType.EditFamily)
        {
          return string.Format(Resources.UserMessageInteractionSettingsView_IsNotify_Checkbox,
            Resources.UserMessageInteractionSettingsView_IsNotify_Checkbox_Edited_Part);
        }

        if (this.MessageType == UserMessageSettingsType.MirrorFamily)
        {
          return string.Format(Resources.UserMessageInteractionSettingsView_IsNotify_Checkbox,
            Resources.UserMessageInteractionSettingsView_IsNotify_Checkbox_Mirrored_Part);
        }

        if (this.MessageType == UserMessageSettingsType.DeleteDependents)
        {
          return Resources.UserMessageInteractionSettingsView_IsNotifyForDeleteDependents_Checkbox;
        }

        return string.Format(Resources.UserMessageInteractionSettingsView_IsNotify_Checkbox,
          Resources.UserMessageInteractionSettingsView_IsNotify_Checkbox_Copy_Part);
      }
    }

    /// <summary> Gets a value indicating whether is control pressed. </summary>
    /// <value> True if is control pressed, false if not. </value>
    public bool IsControlPressed
    {
      get
      {
        // This reads the keyboard live on each get and raises no change notification, so bindings
        // see a new value only when they re-read it.
        return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
      }
    }

    /// <summary> Private value of InvalidStateMessage. </summary>
    private string _invalidStateMessage;

    /// <summary> Gets or sets invalid state message. </summary>
    public string InvalidStateMessage
    {
      get
      {
        return this._invalidStateMessage;
      }

      set
      {
        if (string.Equals(this._invalidStateMessage, value, StringComparison.InvariantCulture))
        {
          return;
        }

        this._invalidStateMessage = value;
        this.OnPropertyChanged(nameof(this.InvalidStateMessage));
        // This refreshes IsInValidState, not InvalidStateMessage, because the validity check
        // itself writes this property.
        this.RefreshProperty(nameof(this.IsInValidState));
      }
    }

    /// <summary> Private value of ModeTypeList. </summary>
    private Dictionary<int, string> _modeTypeList;

    /// <summary> Gets or sets a list of modes. </summary>
    /// <value> A list of modes. </value>
    public Dictionary<int, string> ModeTypeList
    {
      get
      {
        return this._modeTypeList;
      }

      set
      {
        if (object.Equals(this._modeTypeList, value))
        {
          return;
        }

        this._modeTypeList = value;
        this.OnPropertyChanged(nameof(this.ModeTypeList));
      }
    }

    /// <summary> The is pin protection allowed for users. </summary>
    private bool? _isPinProtectionAllowForUsers;

    /// <summary>
    /// Gets or sets a value indicating whether pin protection is allowed for users.
    /// </summary>
    public bool? IsPinProtectionAllowForUsers
    {
      get
      {
        return this._isPinProtectionAllowForUsers;
      }

      set
      {
        if (bool.Equals(this._isPinProtectionAllowForUsers, value))
        {
          return;
        }

        this._isPinProtectionAllowForUsers = value;
        this.OnPropertyChanged(nameof(this.IsPinProtectionAllowForUsers));
        this.RefreshProperty(nameof(this.IsPinProtectionAllowForUsers));
      }
    }

    /// <summary> The is pin protection allowed for users settings visible. </summary>
    private bool _isPinProtectionAllowForUsersSettingsVisible;

    /// <summary>
    /// Gets or sets a value indicating whether the pin protection users setting is visible.
    /// </summary>
    public bool IsPinProtectionAllowForUsersSettingsVisible
    {
      get
      {
        return this._isPinProtectionAllowForUsersSettingsVisible;
      }

      set
      {
        if (this._isPinProtectionAllowForUsersSettingsVisible == value)
        {
          return;
        }

        this._isPinProtectionAllowForUsersSettingsVisible = value;
        this.OnPropertyChanged(nameof(this.IsPinProtectionAllowForUsersSettingsVisible));
      }
    }

    /// <summary> The pin protection settings. </summary>
    private PinProtectionSettings _pinProtectionSettings;

    /// <summary>
    /// Gets or sets the pin protection settings.
    /// </summary>
    public PinProtectionSettings PinProtectionSettings
    {
      get
      {
        return this._pinProtectionSettings;
      }

      set
      {
        if (object.Equals(this._pinProtectionSettings, value))
        {
          return;
        }

        this._pinProtectionSettings = value;
        this.OnPropertyChanged(nameof(this.PinProtectionSettings));
      }
    }

    /// <summary> Fills the mode type list. </summary>
    private void GetModeTypeList()
    {
      // Keys are the InterventionModeType values cast to int, so they match what CurrentMode
      // holds. Adding the same key twice would throw.
      Dictionary<int, string> modeTypeList = new Dictionary<int, string>();
      modeTypeList.Add((int)InterventionModeType.Monitor, Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor);
      modeTypeList.Add((int)InterventionModeType.Guide, Resources.UserInteractionSettings_RevitCommand_ModeType_Guide);
      modeTypeList.Add((int)InterventionModeType.Prevent, Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent);
      this.ModeTypeList = modeTypeList;
    }

    /// <summary> Initializes a new instance of the <see cref="UserMessageInteractionSettingsViewModel"/> class.</summary>
    public UserMessageInteractionSettingsViewModel(bool isConfigSettingLockForProjectAdmins = false)
    {
      this.IsConfigSettingLockForProjectAdmins = isConfigSettingLockForProjectAdmins;
      this.OpenMessageCommand = new ActionRelayParameterCommand(this.OpenMessage);
      // The accept action does nothing itself. The command only gates OK through CanExecute, which
      // stays false while settings are locked for project admins.
      this.AcceptChangesCommand = new ActionRelayCommand(new Action(() => { }), () => !this.IsConfigSettingLockForProjectAdmins);
      this.GetModeTypeList();
    }

    /// <summary> Opens a message. </summary>
    /// <param name="currentSettingMessage"> The current setting message. </param>
    private void OpenMessage(object currentSettingMessage)
    {
      var selectedCommandSetting = new PostableCommandSettings();
      // Anything other than a string becomes null here, so the editor opens with no RTF.
      selectedCommandSetting.MessageRtf = currentSettingMessage as string;
      this.PopulatePostableCommandSettingProperties(selectedCommandSetting);

      // The editor is owned by this model's window when there is one. Otherwise it opens with no
      // owner.
      var postableCommandMessageView = new PostableCommandMessageView(this.AssociatedWindow?.GetWindow());
      var postableCommandMessageViewModel = PostableCommandMessageViewModel.Create(selectedCommandSetting);

      postableCommandMessageView.DataContext = postableCommandMessageViewModel;
      postableCommandMessageViewModel.AssociatedWindow = postableCommandMessageView;

      // Only OK copies the edited text back. Each copy goes through a setter, so IsInValidState is
      // re-announced. RTFReference is replaced even when the editor returns null, which can make a
      // required comment invalid.
      if (postableCommandMessageView.ShowDialog() == true)
      {
        if (!string.Equals(this.AdminComment, postableCommandMessageViewModel.MessageText))
        {
          this.AdminComment = postableCommandMessageViewModel.MessageText;
        }

        if (!string.Equals(this.AdminCommentRtf, postableCommandMessageViewModel.MessageTextRtf))
        {
          this.AdminCommentRtf = postableCommandMessageViewModel.MessageTextRtf;
        }

        this.RTFReference = postableCommandMessageViewModel.RTFReference;
      }
      else
      {
        // On cancel, RTF fetched by the editor is kept only if this model had no RTF yet, so an
        // existing comment is never overwritten by a cancelled edit.
        if (string.IsNullOrWhiteSpace(this.AdminCommentRtf) && !string.IsNullOrWhiteSpace(postableCommandMessageViewModel.DownloadedRTF))
        {
          this.AdminCommentRtf = postableCommandMessageViewModel.DownloadedRTF;
        }
      }
    }

    /// <summary>
    /// Populate postable command setting properties from <see cref="UserMessageInteractionSettingsViewModel"/> to <see cref="PostableCommandSettings"/> model.
    /// </summary>
    private void PopulatePostableCommandSettingProperties(PostableCommandSettings selectedCommandSetting)
    {
      selectedCommandSetting.ReqComment = this.IsCommentRequired;
      selectedCommandSetting.SendEmail = this.IsInstantlyNotify;
      selectedCommandSetting.Message = this.AdminComment;
      selectedCommandSetting.Mode = this.CurrentMode;
      // Throws InvalidOperationException if CurrentMode is null. The mode must be set, as Create
      // does, before the editor can be opened.
      selectedCommandSetting.ModeType = (InterventionModeType)this.CurrentMode.Value;
      selectedCommandSetting.RTFReference = this.RTFReference;
      selectedCommandSetting.CommandInterventionMessage = this.CommandInterventionMessage;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="UserMessageInteractionSettingsViewModel"/> class.
    /// </summary>
    /// <param name="adminComment">The admin comment.</param>
    /// <param name="adminCommentRtf">The admin comment RTF.</param>
    /// <param name="rtfRef">The RTF.</param>
    /// <param name="deleteOrWarningText">The delete or warning text.</param>
    /// <param name="isRequireComment">The is comment required.</param>
    /// <param name="isRequirePassword">The is require password.</param>
    /// <param name="isNotify">The is notify.</param>
    /// <param name="isForFamilyFile">The is revit family file.</param>
    /// <param name="isForTemplateFile">is revit template file.</param>
    /// <param name="isForNonWorkSharedFile">is revit non-workshared file.</param>
    /// <param name="isForWorksharedFile">if for workshared file.</param>
    /// <param name="messageSettingsType">Type of the message settings.</param>
    /// <param name="modeValue">The update settings.</param>
    /// <param name="title">The title.</param>
    /// <param name="tooltip">The tooltip.</param>
    /// <param name="description">The description.</param>
    /// <param name="commandMessage">The command message.</param>
    /// <param name="isConfigSettingLockForProjectAdmins">The is config setting lock for project admins.</param>
    /// <param name="isPinProtectionAllowedForOtherUsers">The is pin protection allowed for other users.</param>
    /// <param name="isCalledFromSettings">The is called from settings.</param>
    /// <param name="pinProtectionSettings">The pin protection settings.</param>
    /// <returns><see cref="UserMessageInteractionSettingsViewModel"/></returns>
    public static UserMessageInteractionSettingsViewModel Create(string adminComment, string adminCommentRtf, RTFReference rtfRef, string deleteOrWarningText,
              bool? isRequireComment, bool? isRequirePassword, bool? isNotify, UserMessageSettingsType messageSettingsType, int? modeValue, string title, string tooltip,
              string description, string commandMessage, bool? isForFamilyFile = null, bool? isForTemplateFile = null, bool? isForNonWorkSharedFile = null,
              bool? isForWorksharedFile = null, bool isConfigSettingLockForProjectAdmins = false, bool? isPinProtectionAllowedForOtherUsers = null,
              bool isCalledFromSettings = false, PinProtectionSettings pinProtectionSettings = null)
    {
      // The lock flag goes to the constructor, so AcceptChangesCommand is built with it. Later
      // properties are set one by one, and each fires its own change notification.
      var vm = new UserMessageInteractionSettingsViewModel(isConfigSettingLockForProjectAdmins);
      vm.AdminComment = adminComment;
      vm.AdminCommentRtf = adminCommentRtf;
      vm.RTFReference = rtfRef;
      // This must run before CurrentMode is set below. If the mode turns out to be Monitor, the
      // CurrentMode setter overwrites this value with false, so a caller's isRequireComment is
      // ignored in Monitor mode. A null here reads back as true through the getter.
      vm.IsCommentRequired = isRequireComment;
      vm.IsInstantlyNotify = isNotify;
      vm.IsRequirePassword = isRequirePassword;
      vm.MessageType = messageSettingsType;
      vm.Title = title;
      vm.InfoTooltip = tooltip;
      vm.Description = description;
      vm.CommandInterventionMessage = commandMessage;
      vm.DeleteOrWarningNotifyText = deleteOrWarningText;
      vm.IsForRevitFamilyFile = isForFamilyFile;
      vm.IsForRevitTemplateFile = isForTemplateFile;
      vm.IsForRevitNonWorksharedFile = isForNonWorkSharedFile;
      vm.IsForRevitWorksharedFile = isForWorksharedFile;
      vm.IsPinProtectionAllowForUsers = isPinProtectionAllowedForOtherUsers;
      // This is visible only when the dialog is opened from the settings screen. It does not
      // depend on isPinProtectionAllowedForOtherUsers.
      vm.IsPinProtectionAllowForUsersSettingsVisible = isCalledFromSettings;
      vm.PinProtectionSettings = pinProtectionSettings;

      // A required password always forces Prevent mode, whatever modeValue says. Example:
      // isRequirePassword = true with modeValue = Monitor still gives CurrentMode = Prevent.
      if (isRequirePassword != null && isRequirePassword.Value)
      {
        vm.CurrentMode = (int)InterventionModeType.Prevent;
      }
      else
      {
        // Throws InvalidOperationException when modeValue is null and no password is required.
        // Callers must pass a mode unless isRequirePassword is true.
        vm.CurrentMode = (int)modeValue;
      }

      return vm;
    }

    /// <summary> Check validity. </summary>
    /// <returns> True if it succeeds, false if it fails. </returns>
    private bool CheckValidity()
    {
      // This runs on every read of IsInValidState. Once the message is empty, the setter's
      // equality check returns early, so repeated reads do not keep refreshing IsInValidState.
      this.InvalidStateMessage = string.Empty;
      // Valid when no comment is required, or when any one of these is present: plain text that is
      // not only whitespace, non-empty RTF, or an RTF reference. RTF that is only whitespace still
      // counts as present. A null IsCommentRequired is treated as true by the getter, not as
      // false.
      return !this.IsCommentRequired.GetValueOrDefault(false)
        || (!string.IsNullOrWhiteSpace(this.AdminComment)
          || !string.IsNullOrEmpty(this.AdminCommentRtf)
          || this.RTFReference != null);
    }
  }
}
