/*
 * Holds one recorded user event as a JSON document model, with each stored field mapped to its
 * JSON key by JsonProperty. A few read-only properties derive display values from those fields:
 * EventDate feeds a friendly date string, InfoRuleName feeds HasRuleName, and InfoDialogValue
 * feeds both a localized mode label and a numeric mode. The derived properties have no setters, so
 * they are recomputed on every read and never stored. Objects can be built empty or filled in one
 * call through the all-optional constructor.
 */
namespace Soap.Models
{
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Defines the <see cref="UserEvent" />
  /// </summary>
  public class UserEvent
  {
    /// <summary>
    /// Gets the EventDate_UserFriendly
    /// </summary>
    public string EventDate_UserFriendly
    {
      // Returns an empty string rather than null when EventDate is unset, so callers can bind or
      // concatenate it without a null check; the formatting itself, including what the true
      // argument selects, is left to DateTimeUtilsLocale.
      get
      {
        if (this.EventDate.HasValue)
        {
          return Utils.DateTimeUtilsLocale.GetUserFriendlyDateAndTime(this.EventDate.Value, true);
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets a value indicating whether HasRuleName
    /// </summary>
    public bool HasRuleName
    {
      // Whitespace-only names count as absent: null, "" and "   " all give false, while " A "
      // gives true.
      get
      {
        return !String.IsNullOrWhiteSpace(this.InfoRuleName);
      }
    }

    /// <summary>
    /// Gets the InfoDialogValueLocalized
    /// </summary>
    public string InfoDialogValueLocalized
    {
      get
      {
        // Matching is exact and case-sensitive, so "guide" or "Guide " falls through to the
        // default; a null InfoDialogValue matches no case and also reaches the default.
        switch (this.InfoDialogValue)
        {
          // Each group lists several spellings of one mode, such as Guide and Hilfestellung, and
          // maps them all to the same resource string, so a value stored in one language is shown
          // as the current resource text.
          case "Hilfestellung":
          case "Guide":
          case "Guía":
            return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;

          case "Überwachen":
          case "Monitor":
          case "Monitorer":
          case "Monitoree":
            return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;

          case "Verhindern":
          case "Prevent":
          case "Empêche":
          case "Prevenir":
            return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;

          // Unrecognized values, including null, are passed through unchanged, so the result can
          // be null; this differs from ModeType, which falls back to Monitor.
          default:
            return this.InfoDialogValue;
        }
      }
    }

    /// <summary>
    /// Gets the Mode of what a user command was set as at the time of executing the Revit command.
    /// </summary>
    public int ModeType
    {
      get
      {
        // Uses the same spellings as InfoDialogValueLocalized but returns the enum value as an
        // int; a spelling added to only one of the two switches would make the label and the
        // number disagree.
        switch (this.InfoDialogValue)
        {
          case "Guide":
          case "Hilfestellung":
          case "Guía":
            return (int)Utils.ModeType.Guide;

          case "Monitor":
          case "Überwachen":
          case "Monitorer":
          case "Monitoree":
            return (int)Utils.ModeType.Monitor;
          

          case "Prevent":
          case "Empêche":
          case "Verhindern":
          case "Prevenir":
            return (int)Utils.ModeType.Prevent;

          // Null, empty and unknown values all count as Monitor, e.g. "Prevent " with a trailing
          // space yields Monitor here while InfoDialogValueLocalized returns "Prevent " unchanged.
          default:
            return (int)Utils.ModeType.Monitor;
        }
      }
    }



    /// <summary>
    /// Leaves every stored property null. Because this overload needs no default arguments, new
    /// UserEvent() binds here rather than to the optional-parameter constructor.
    /// </summary>
    public UserEvent()
    {
    }

    /// <summary>
    /// Copies each argument into its property with no validation and no default other than null;
    /// named arguments let callers set only what they need, e.g. new UserEvent(username: "x",
    /// eventDate: d). Lists are assigned by reference, so later changes the caller makes to them
    /// show through.
    /// </summary>
    public UserEvent(string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string companyLicenseGuid = null, string entityDBProjectGuid = null, int? entityDBProjectId = null, int? entityDBOwnerCompanyId = null, string eventCaption = null, int? eventCategory = null, string username = null, DateTime? eventDate = null, bool? isInstantlyNotify = null, bool? isEmailSent = null, string filePath = null, string revitVersion = null, string overrideSource = null, string modeOnOverride = null, string infoRuleName = null, string infoCommandName = null, string infoCmdPrpsCode = null, string infoUserComment = null, string infoUserActionShortCode = null, string infoProjectName = null, string infoDialogValue = null, string infoUnpinnedElements = null, string infoNotifyUnpinElementNames = null, string infoProtectedBy = null, string projectSessionGuid = null, string screenshotLinkBefore = null, string screenshotLinkAfter = null, IList<ElementInfo> selectedElementInfoList = null, IList<ElementInfo> addedElementInfoList = null, IList<ElementInfo> deletedElementInfoList = null, int? numberOfAddedElements = null, string groupType = null, ViewInfo activeViewInfo = null, IList<WarningInfo> warningInfoList = null, int? intervalSeqNo = null, int? repetitionCount = null, string syncGuid = null, string ruleGuid = null, int? settingsType = null)
    {
      this.Id = id;
      this._etag = _etag;
      this._ts = _ts;
      this._ttl = _ttl;
      this.CompanyLicenseGuid = companyLicenseGuid;
      this.EntityDBProjectGuid = entityDBProjectGuid;
      this.EntityDBProjectId = entityDBProjectId;
      this.EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
      this.EventCaption = eventCaption;
      this.EventCategory = eventCategory;
      this.Username = username;
      this.EventDate = eventDate;
      this.IsInstantlyNotify = isInstantlyNotify;
      this.IsEmailSent = isEmailSent;
      this.FilePath = filePath;
      this.RevitVersion = revitVersion;
      this.OverrideSource = overrideSource;
      this.ModeOnOverride = modeOnOverride;
      this.InfoRuleName = infoRuleName;
      this.InfoCommandName = infoCommandName;
      this.InfoCmdPrpsCode = infoCmdPrpsCode;
      this.InfoUserComment = infoUserComment;
      this.InfoUserActionShortCode = infoUserActionShortCode;
      this.InfoProjectName = infoProjectName;
      this.InfoDialogValue = infoDialogValue;
      this.InfoUnpinnedElements = infoUnpinnedElements;
      this.InfoNotifyUnpinElementNames = infoNotifyUnpinElementNames;
      this.InfoProtectedBy = infoProtectedBy;
      this.ProjectSessionGuid = projectSessionGuid;
      this.ScreenshotLinkBefore = screenshotLinkBefore;
      this.ScreenshotLinkAfter = screenshotLinkAfter;
      this.SelectedElementInfoList = selectedElementInfoList;
      this.AddedElementInfoList = addedElementInfoList;
      this.DeletedElementInfoList = deletedElementInfoList;
      this.NumberOfAddedElements = numberOfAddedElements;
      this.GroupType = groupType;
      this.ActiveViewInfo = activeViewInfo;
      this.WarningInfoList = warningInfoList;
      this.IntervalSeqNo = intervalSeqNo;
      this.RepetitionCount = repetitionCount;
      this.SyncGuid = syncGuid;
      this.RuleGuid = ruleGuid;
      this.SettingsType = settingsType;
    }

    /// <summary>
    /// Each PropertyName fixes the key used in the JSON document, and several differ from the C#
    /// name (id, EntityDB_*, Info_*); renaming a C# property leaves the JSON unchanged, while
    /// editing a PropertyName changes which key is read and written.
    /// </summary>
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; }

    [JsonProperty(PropertyName = "_etag")]
    public string _etag { get; set; }

    [JsonProperty(PropertyName = "_ts")]
    public long? _ts { get; set; }

    [JsonProperty(PropertyName = "_ttl")]
    public int? _ttl { get; set; }

    [JsonProperty(PropertyName = "CompanyLicenseGuid")]
    public string CompanyLicenseGuid { get; set; }

    [JsonProperty(PropertyName = "EntityDB_ProjectGuid")]
    public string EntityDBProjectGuid { get; set; }

    [JsonProperty(PropertyName = "EntityDB_ProjectId")]
    public int? EntityDBProjectId { get; set; }

    [JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
    public int? EntityDBOwnerCompanyId { get; set; }

    [JsonProperty(PropertyName = "EventCaption")]
    public string EventCaption { get; set; }

    [JsonProperty(PropertyName = "EventCategory")]
    public int? EventCategory { get; set; }

    [JsonProperty(PropertyName = "Username")]
    public string Username { get; set; }

    /// <summary>
    /// Drives EventDate_UserFriendly; when null the display string is empty.
    /// </summary>
    [JsonProperty(PropertyName = "EventDate")]
    public DateTime? EventDate { get; set; }

    [JsonProperty(PropertyName = "IsInstantlyNotify")]
    public bool? IsInstantlyNotify { get; set; }

    [JsonProperty(PropertyName = "IsEmailSent")]
    public bool? IsEmailSent { get; set; }

    [JsonProperty(PropertyName = "FilePath")]
    public string FilePath { get; set; }

    [JsonProperty(PropertyName = "RevitVersion")]
    public string RevitVersion { get; set; }

    [JsonProperty(PropertyName = "OverrideSource")]
    public string OverrideSource { get; set; }

    [JsonProperty(PropertyName = "ModeOnOverride")]
    public string ModeOnOverride { get; set; }

    /// <summary>
    /// Source for HasRuleName.
    /// </summary>
    [JsonProperty(PropertyName = "Info_RuleName")]
    public string InfoRuleName { get; set; }

    [JsonProperty(PropertyName = "Info_CommandName")]
    public string InfoCommandName { get; set; }

    [JsonProperty(PropertyName = "Info_CmdPrpsCode")]
    public string InfoCmdPrpsCode { get; set; }

    [JsonProperty(PropertyName = "Info_UserComment")]
    public string InfoUserComment { get; set; }

    [JsonProperty(PropertyName = "Info_UserActionShortCode")]
    public string InfoUserActionShortCode { get; set; }

    [JsonProperty(PropertyName = "Info_ProjectName")]
    public string InfoProjectName { get; set; }

    /// <summary>
    /// Raw, unlocalized dialog value that both InfoDialogValueLocalized and ModeType switch on.
    /// </summary>
    [JsonProperty(PropertyName = "Info_DialogValue")]
    public string InfoDialogValue { get; set; }

    [JsonProperty(PropertyName = "Info_UnpinnedElements")]
    public string InfoUnpinnedElements { get; set; }

    [JsonProperty(PropertyName = "Info_NotifyUnpinElementNames")]
    public string InfoNotifyUnpinElementNames { get; set; }

    [JsonProperty(PropertyName = "Info_ProtectedBy")]
    public string InfoProtectedBy { get; set; }

    [JsonProperty(PropertyName = "ProjectSessionGuid")]
    public string ProjectSessionGuid { get; set; }

    [JsonProperty(PropertyName = "ScreenshotLinkBefore")]
    public string ScreenshotLinkBefore { get; set; }

    [JsonProperty(PropertyName = "ScreenshotLinkAfter")]
    public string ScreenshotLinkAfter { get; set; }

    /// <summary>
    /// This list, the other two element lists and WarningInfoList stay null when not supplied
    /// rather than empty, so readers must check for null before enumerating.
    /// </summary>
    [JsonProperty(PropertyName = "SelectedElementInfoList")]
    public IList<ElementInfo> SelectedElementInfoList { get; set; }

    [JsonProperty(PropertyName = "AddedElementInfoList")]
    public IList<ElementInfo> AddedElementInfoList { get; set; }

    [JsonProperty(PropertyName = "DeletedElementInfoList")]
    public IList<ElementInfo> DeletedElementInfoList { get; set; }

    /// <summary>
    /// Held separately from AddedElementInfoList; nothing in this class keeps it equal to that
    /// list's count.
    /// </summary>
    [JsonProperty(PropertyName = "NumberOfAddedElements")]
    public int? NumberOfAddedElements { get; set; }

    [JsonProperty(PropertyName = "GroupType")]
    public string GroupType { get; set; }

    [JsonProperty(PropertyName = "ActiveViewInfo")]
    public ViewInfo ActiveViewInfo { get; set; }

    [JsonProperty(PropertyName = "WarningInfoList")]
    public IList<WarningInfo> WarningInfoList { get; set; }

    [JsonProperty(PropertyName = "IntervalSeqNo")]
    public int? IntervalSeqNo { get; set; }

    [JsonProperty(PropertyName = "RepetitionCount")]
    public int? RepetitionCount { get; set; }

    [JsonProperty(PropertyName = "SyncGuid")]
    public string SyncGuid { get; set; }

    [JsonProperty(PropertyName = "RuleGuid")]
    public string RuleGuid { get; set; }

    /// <summary>
    /// Stored as a plain nullable int; no conversion or range check happens in this class.
    /// </summary>
    [JsonProperty(PropertyName = "SettingsType")]
    public int? SettingsType { get; set; }
  }
}
