using Soap.GuardianLists.DisplayObject;
using Soap.MVVM;
using Soap.Models;
using System;
using System.Collections.Generic;

#nullable enable
namespace Soap.CompanySettings;

/// <summary>
/// Backs the add/edit dialog for one watched command. In edit mode it holds the caller's
/// MasterPostableCommandInfo itself, so message changes made through OpenMessage land in that
/// object. The other fields are copied into this view model and are not written back here.
/// </summary>
public class AddEditMasterPostableCommandViewModel : ViewModelBase
{
  private string? commandCode;
  private string? name;
  private int? postableCommandEnumValue;
  private string? commandInterventionMessage;
  private string? standardTransaction;
  private bool? captureBeforeSelectedElementInfo;
  private bool? captureAfterSelectedElementInfo;
  private bool? captureBeforeScreenshot;
  private bool? captureAfterScreenshot;
  private bool? captureActiveViewInfo;
  private string? defaultMessage;
  private bool? isCompanyLevel;
  private bool isAddMode;
  private ActionRelayCommand? openMessageCommand;
  private MasterPostableCommandInfo? masterPostableCommandInfo;
  private IList<KeyValueBasedDisplayObject<int>>? revitEnumPostableCommandIdList;

  /// <summary>Gets or sets the command code.</summary>
  /// <value>The command code.</value>
  public string? CommandCode
  {
    get => this.commandCode;
    set
    {
      // The comparison is ordinal: an identical string raises no notification, but a change in
      // case alone does.
      if (string.Equals(this.commandCode, value, StringComparison.Ordinal))
        return;
      this.commandCode = value;
      this.RefreshProperty(nameof(CommandCode));
    }
  }

  /// <summary>Gets or sets the name.</summary>
  /// <value>The name.</value>
  public string? Name
  {
    get => this.name;
    set
    {
      if (string.Equals(this.name, value, StringComparison.Ordinal))
        return;
      this.name = value;
      // Name is part of the OK check, so IsValidInput is refreshed on every change.
      this.RefreshProperty(nameof(IsValidInput));
      this.RefreshProperty(nameof(Name));
    }
  }

  /// <summary>Gets or sets the revit postable command identifier.</summary>
  /// <value>The revit postable command identifier.</value>
  public int? PostableCommandEnumValue
  {
    get => this.postableCommandEnumValue;
    set
    {
      // Null and 0 both fail the OK check, which needs a value above 0.
      if (Nullable.Equals(this.postableCommandEnumValue, value))
        return;
      this.postableCommandEnumValue = value;
      this.RefreshProperty(nameof(IsValidInput));
      this.RefreshProperty(nameof(PostableCommandEnumValue));
    }
  }

  /// <summary>Gets or sets the command intervention message.</summary>
  /// <value>The command intervention message.</value>
  public string? CommandInterventionMessage
  {
    get => this.commandInterventionMessage;
    set
    {
      if (string.Equals(this.commandInterventionMessage, value, StringComparison.Ordinal))
        return;
      this.commandInterventionMessage = value;
      this.RefreshProperty(nameof(IsValidInput));
      this.RefreshProperty(nameof(CommandInterventionMessage));
    }
  }

  /// <summary>Gets or sets the standard transaction.</summary>
  /// <value>The standard transaction.</value>
  public string? StandardTransaction
  {
    get => this.standardTransaction;
    set
    {
      if (string.Equals(this.standardTransaction, value, StringComparison.Ordinal))
        return;
      this.standardTransaction = value;
      this.RefreshProperty(nameof(StandardTransaction));
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether [capture Selected element information before command
  /// is performed].
  /// </summary>
  /// <value>
  /// <c>true</c> if [capture before selected element information]; otherwise, <c>false</c>.
  /// </value>
  public bool? CaptureBeforeSelectedElementInfo
  {
    get => this.captureBeforeSelectedElementInfo;
    set
    {
      if (Nullable.Equals(this.captureBeforeSelectedElementInfo, value))
        return;
      this.captureBeforeSelectedElementInfo = value;
      this.RefreshProperty(nameof(CaptureBeforeSelectedElementInfo));
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether [capture Selected element information after command is
  /// performed].
  /// </summary>
  /// <value>
  /// <c>true</c> if [capture after selected element information]; otherwise, <c>false</c>.
  /// </value>
  public bool? CaptureAfterSelectedElementInfo
  {
    get => this.captureAfterSelectedElementInfo;
    set
    {
      if (Nullable.Equals(this.captureAfterSelectedElementInfo, value))
        return;
      this.captureAfterSelectedElementInfo = value;
      this.RefreshProperty(nameof(CaptureAfterSelectedElementInfo));
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether [capture screenshot before command is performed].
  /// </summary>
  /// <value>
  /// <c>true</c> if [capture before screenshot]; otherwise, <c>false</c>.
  /// </value>
  public bool? CaptureBeforeScreenshot
  {
    get => this.captureBeforeScreenshot;
    set
    {
      if (Nullable.Equals(this.captureBeforeScreenshot, value))
        return;
      this.captureBeforeScreenshot = value;
      this.RefreshProperty(nameof(CaptureBeforeScreenshot));
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether [capture screenshot after command is performed].
  /// </summary>
  /// <value>
  /// <c>true</c> if [capture after screenshot]; otherwise, <c>false</c>.
  /// </value>
  public bool? CaptureAfterScreenshot
  {
    get => this.captureAfterScreenshot;
    set
    {
      if (Nullable.Equals(this.captureAfterScreenshot, value))
        return;
      this.captureAfterScreenshot = value;
      this.RefreshProperty(nameof(CaptureAfterScreenshot));
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether [capture active view information before command is
  /// performed].
  /// </summary>
  /// <value>
  /// <c>true</c> if [capture active view information]; otherwise, <c>false</c>.
  /// </value>
  public bool? CaptureActiveViewInfo
  {
    get => this.captureActiveViewInfo;
    set
    {
      if (Nullable.Equals(this.captureActiveViewInfo, value))
        return;
      this.captureActiveViewInfo = value;
      this.RefreshProperty(nameof(CaptureActiveViewInfo));
    }
  }

  /// <summary>Gets or sets the default message.</summary>
  /// <value>The default message.</value>
  public string? DefaultMessage
  {
    get => this.defaultMessage;
    set
    {
      if (string.Equals(this.defaultMessage, value, StringComparison.Ordinal))
        return;
      this.defaultMessage = value;
      this.RefreshProperty(nameof(IsValidInput));
      this.RefreshProperty(nameof(DefaultMessage));
    }
  }

  /// <summary>Gets or sets a value indicating whether this instance is company level.</summary>
  /// <value>
  /// <c>true</c> if this instance is company level; otherwise, <c>false</c>.
  /// </value>
  public bool? IsCompanyLevel
  {
    get => this.isCompanyLevel;
    set
    {
      if (Nullable.Equals(this.isCompanyLevel, value))
        return;
      this.isCompanyLevel = value;
      this.RefreshProperty(nameof(IsCompanyLevel));
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether this instance is add mode.
  /// </summary>
  /// <value><c>true</c> if this instance is add mode; otherwise, <c>false</c>.</value>
  public bool IsAddMode
  {
    get => this.isAddMode;
    set
    {
      if (this.isAddMode == value)
        return;
      this.isAddMode = value;
      this.RefreshProperty(nameof(IsAddMode));
    }
  }

  /// <summary>Gets or sets the open message command.</summary>
  /// <value>The open message command.</value>
  public ActionRelayCommand? OpenMessageCommand
  {
    get => this.openMessageCommand;
    set
    {
      if (object.Equals(this.openMessageCommand, value))
        return;
      this.openMessageCommand = value;
      this.RefreshProperty(nameof(OpenMessageCommand));
    }
  }

  /// <summary>Gets or sets the master postable command information.</summary>
  /// <value>The master postable command information.</value>
  public MasterPostableCommandInfo? MasterPostableCommandInfo
  {
    get => this.masterPostableCommandInfo;
    set
    {
      // Only assigning a different instance notifies. Changes to fields of the held instance raise
      // nothing, which is why OpenMessage refreshes IsValidInput itself.
      if (object.Equals(this.masterPostableCommandInfo, value))
        return;
      this.masterPostableCommandInfo = value;
      this.RefreshProperty(nameof(IsValidInput));
      this.RefreshProperty(nameof(MasterPostableCommandInfo));
    }
  }

  /// <summary>
  /// Gets or sets the revit enum postable command identifier list.
  /// </summary>
  /// <value>The revit enum postable command identifier list.</value>
  public IList<KeyValueBasedDisplayObject<int>>? RevitEnumPostableCommandIdList
  {
    get => this.revitEnumPostableCommandIdList;
    set
    {
      if (object.Equals(this.revitEnumPostableCommandIdList, value))
        return;
      this.revitEnumPostableCommandIdList = value;
      this.RefreshProperty(nameof(RevitEnumPostableCommandIdList));
    }
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="T:Soap.CompanySettings.AddEditMasterPostableCommandViewModel" /> class.
  /// </summary>
  public AddEditMasterPostableCommandViewModel()
  {
    // The command is created once. It does nothing until MasterPostableCommandInfo is set.
    this.OpenMessageCommand = new ActionRelayCommand(new Action(this.OpenMessage));
  }

  /// <summary>Gets a value indicating whether [enable ok command].</summary>
  /// <value><c>true</c> if [enable ok command]; otherwise, <c>false</c>.</value>
  public bool IsValidInput
  {
    get
    {
      // OK is enabled only when a command value above 0 is picked, Name and
      // CommandInterventionMessage are non-empty, and some message exists: this DefaultMessage, or
      // the info's MessageRtf or RTFReference. For example, a value of 0 with every text filled in
      // still gives false. The info is dereferenced whenever DefaultMessage is empty, so it must
      // be non-null whenever this is read.
      if (this.PostableCommandEnumValue.GetValueOrDefault() > 0 && !string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(this.CommandInterventionMessage) && (!string.IsNullOrEmpty(this.DefaultMessage) || !string.IsNullOrEmpty(this.MasterPostableCommandInfo!.MessageRtf) || this.MasterPostableCommandInfo.RTFReference != null))
        return true;
      return false;
    }
  }

  /// <summary>Creates the specified master postable command information.</summary>
  /// <param name="masterPostableCommandInfo">The master postable command information.</param>
  /// <param name="revitEnumPostableCommandIdList">The revit enum postable command identifier list.</param>
  public static AddEditMasterPostableCommandViewModel Create(
    MasterPostableCommandInfo? masterPostableCommandInfo,
    IList<KeyValueBasedDisplayObject<int>>? revitEnumPostableCommandIdList)
  {
    AddEditMasterPostableCommandViewModel postableCommandViewModel = new AddEditMasterPostableCommandViewModel();
    // A null info means add mode. A fresh info is made with every capture flag false, so those
    // flags start false rather than null.
    if (masterPostableCommandInfo == null)
    {
      masterPostableCommandInfo = new MasterPostableCommandInfo();
      masterPostableCommandInfo.CaptureBeforeScreenshot = new bool?(false);
      masterPostableCommandInfo.CaptureAfterScreenshot = new bool?(false);
      masterPostableCommandInfo.CaptureActiveViewInfo = new bool?(false);
      masterPostableCommandInfo.CaptureBeforeSelectedElementInfo = new bool?(false);
      masterPostableCommandInfo.CaptureAfterSelectedElementInfo = new bool?(false);
      postableCommandViewModel.IsAddMode = true;
    }
    else
      postableCommandViewModel.IsAddMode = false;
    // Values are copied into this view model's own properties. DefaultMessage and
    // StandardTransaction are not copied, so they start null here.
    postableCommandViewModel.CommandCode = masterPostableCommandInfo.CommandCode;
    postableCommandViewModel.Name = masterPostableCommandInfo.Name;
    postableCommandViewModel.PostableCommandEnumValue = masterPostableCommandInfo.PostableCommandEnumValue;
    postableCommandViewModel.CommandInterventionMessage = masterPostableCommandInfo.CommandInterventionMessage;
    postableCommandViewModel.CaptureBeforeScreenshot = masterPostableCommandInfo.CaptureBeforeScreenshot;
    postableCommandViewModel.CaptureAfterScreenshot = masterPostableCommandInfo.CaptureAfterScreenshot;
    postableCommandViewModel.CaptureActiveViewInfo = masterPostableCommandInfo.CaptureActiveViewInfo;
    postableCommandViewModel.CaptureBeforeSelectedElementInfo = masterPostableCommandInfo.CaptureBeforeSelectedElementInfo;
    postableCommandViewModel.CaptureAfterSelectedElementInfo = masterPostableCommandInfo.CaptureAfterSelectedElementInfo;
    postableCommandViewModel.RevitEnumPostableCommandIdList = revitEnumPostableCommandIdList;
    // Assigned after Name and the other fields the OK check reads, so the IsValidInput refresh
    // from this setter sees them all in place.
    postableCommandViewModel.MasterPostableCommandInfo = masterPostableCommandInfo;
    return postableCommandViewModel;
  }

  /// <summary>opens the message.</summary>
  private void OpenMessage()
  {
    // Without an info there is nothing to load the message from or save it to.
    if (this.MasterPostableCommandInfo == null)
      return;
    // The message dialog is owned by this dialog's window and shown modally.
    PostableCommandMessageView postableCommandMessageView = new PostableCommandMessageView(this.AssociatedWindow.GetWindow());
    PostableCommandMessageViewModel commandMessageViewModel = PostableCommandMessageViewModel.Create(this.MasterPostableCommandInfo);
    postableCommandMessageView.DataContext = commandMessageViewModel;
    commandMessageViewModel.AssociatedWindow = postableCommandMessageView;
    // A window closed without a result gives null, which is handled the same as Cancel.
    if (postableCommandMessageView.ShowDialog().GetValueOrDefault(false))
    {
      // Each message field is assigned only when it actually differs.
      if (!string.Equals(this.MasterPostableCommandInfo.DefaultMessage, commandMessageViewModel.MessageText))
        this.MasterPostableCommandInfo.DefaultMessage = commandMessageViewModel.MessageText;
      if (!string.Equals(this.MasterPostableCommandInfo.MessageRtf, commandMessageViewModel.MessageTextRtf))
        this.MasterPostableCommandInfo.MessageRtf = commandMessageViewModel.MessageTextRtf;
      // Always overwritten, even with null, so the OK check sees the message dialog's latest
      // reference.
      this.MasterPostableCommandInfo.RTFReference = commandMessageViewModel.RTFReference;
      // Edits to the info's fields raise no notification, so the OK check is refreshed by hand.
      this.RefreshProperty("IsValidInput");
    }
    else
    {
      // On cancel, RTF downloaded by the message dialog is kept only when the info had no RTF yet
      // (null, empty or whitespace), so a cancelled dialog never replaces an existing message.
      if (string.IsNullOrWhiteSpace(this.MasterPostableCommandInfo.MessageRtf) && !string.IsNullOrWhiteSpace(commandMessageViewModel.DownloadedRTF))
        this.MasterPostableCommandInfo.MessageRtf = commandMessageViewModel.DownloadedRTF;
    }
  }
}
