using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using MelreNix.Analytics.POCO.UserEventCategoryInfoJson;
using Soap.Mapping;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using static Soap.Revit.Applications.GuardianCommandIntervention.CommandBindingIntervention;

namespace Soap.Revit.Applications
{
    /// <summary>
    /// Watches the one Guardian-controlled command that runs at a time: the dialogs, CaptureBeforeData
    /// and events fill its user event (before or during the watch), WatchFor starts the watch keeping what
    /// was filled for that command, and LogCompletedCommand/LogCancelledCommand send it as a user action and end the watch.
    /// </summary>
    public class CommandMonitor
    {
        /// <summary>
        /// The user event of a watched command, with the view and file it ran in.
        /// </summary>
        public class CommandUserEventData : RequestOptionsLogUserEventWithAdditionalInfo
        {
            public ViewInfo ActiveViewInfo { get; set; }
            public string FilePath { get; set; }
            public string UnpinnedElements { get; set; }
            public string NotifyUnpinElementNames { get; set; }
            public string PinProtectedBy { get; set; }
        }

        public static CommandMonitor Instance { get; } = new CommandMonitor();

        private PostableCommandSettings activeCommand;
        private Document activeDocument;
        private CommandAdditionalDataProvider additionalDataProvider;
        private bool isCompleted;
        private List<ElementInfo> deletedElementInfoList = new List<ElementInfo>();

        public bool IsProjectRegistered { get; set; }
        public CommandUserEventData UserEventData { get; private set; }
        public CommandUserEventData ShadowUserEventData { get; private set; }
        public List<UserEventDataForRules> CorelatedEventsData { get; private set; }

        public void WatchFor(Document document, PostableCommandSettings commandSettings)
        {
            activeCommand = commandSettings;
            activeDocument = document;
            // A watch without a document (a file being opened) counts as registered until the
            // caller finds that the file is not.
            IsProjectRegistered = document == null || RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document);
            isCompleted = false;
            deletedElementInfoList = new List<ElementInfo>();
            additionalDataProvider = commandSettings == null ? null : CommandAdditionalDataProvider.Create(commandSettings);
            UserEventData = CreateUserEventData(document, commandSettings, DataFor(commandSettings));
        }

        /// <summary>
        /// The user event filled so far when it is for the given command, or for no command yet (a
        /// dialog fills it before the watch); null when it was left by another command, whose
        /// comment, dialog value, selection and project must not pass to this one.
        /// </summary>
        private CommandUserEventData DataFor(PostableCommandSettings commandSettings)
            => UserEventData?.CommandName == null || UserEventData.CommandName == commandSettings?.CommandName ? UserEventData : null;

        private static CommandUserEventData CreateUserEventData(Document document, PostableCommandSettings commandSettings, CommandUserEventData data = null)
        {
            // The command's own fields go into the data its callers may have filled before the watch.
            data = data ?? new CommandUserEventData();
            data.EventCaption = "AdminControlledCommandExecuted";
            data.EventCategory = 100;
            data.EventDateUtc = DateTime.UtcNow;
            data.UserName = MelreNixAppHelper.Instance.Username;
            data.CommandName = commandSettings?.CommandName;
            data.CmdPrpsCode = commandSettings == null ? null : CommandUtils.GetGuardianCommandPurposeCode(commandSettings.CommandCode);
            data.RuleGuid = commandSettings?.RuleGuid;
            data.SettingsType = (int)(commandSettings?.SettingsType ?? default);
            data.FilePath = document?.PathName ?? data.FilePath;
            data.AddedElementInfoList = data.AddedElementInfoList ?? new List<ElementInfo>();
            if (document != null)
            {
                data.ProjectName = RevitUtils.GetProjectNameWithExtension(document, "-");
                data.ProjectGuid = MappingHelper.GetSoapDocumentCookie(document);
            }
            return data;
        }

        public void ResetWatch()
        {
            activeCommand = null;
            activeDocument = null;
            additionalDataProvider = null;
            isCompleted = false;
            UserEventData = null;
            ShadowUserEventData = null;
            CorelatedEventsData = null;
            deletedElementInfoList = new List<ElementInfo>();
        }

        public PostableCommandSettings GetActiveCommand() => activeCommand;

        public string GetActiveCommandsCode() => activeCommand?.CommandCode;

        public bool IsCloseCommand()
            => activeCommand != null && (string.Equals(activeCommand.CommandCode, "ID_REVIT_FILE_CLOSE")
                                         || string.Equals(activeCommand.CommandCode, "ID_APP_EXIT"));

        public void SetCorelatedEventsData(List<UserEventDataForRules> corelatedEventsData) => CorelatedEventsData = corelatedEventsData;

        /// <summary>
        /// Given the command the dialog is shown for, its fill goes to that command's data (a capture
        /// made for it before the dialog, or fresh data), not to another command's data, whether
        /// that command is watched or left its capture unwatched; without one, the data held (or fresh
        /// data for the watched command) is filled.
        /// </summary>
        public void UpdateIntermediateUserEventInfo(string userComment, string dialogValue, bool? isInstantlyNotify, string unpinnedElements,
            string notifyUnpinElementNames, string pinProtectedBy, string overrideSource = null, InterventionModeType? modeType = null, string filePath = null, PostableCommandSettings commandSettings = null)
        {
            if (commandSettings != null) UserEventData = DataFor(commandSettings);
            UpdateUserEventInfo(UserEventData = UserEventData ?? CreateUserEventData(activeDocument, commandSettings ?? activeCommand), userComment, dialogValue, isInstantlyNotify, unpinnedElements, notifyUnpinElementNames, pinProtectedBy, overrideSource, modeType, filePath);
        }

        public void UpdateIntermediateUserEventInfo_ShadowUserEventData(string userComment, string dialogValue, bool? isInstantlyNotify, string unpinnedElements,
            string notifyUnpinElementNames, string pinProtectedBy, string overrideSource = null)
        {
            ShadowUserEventData = ShadowUserEventData ?? CreateUserEventData(activeDocument, activeCommand);
            UpdateUserEventInfo(ShadowUserEventData, userComment, dialogValue, isInstantlyNotify, unpinnedElements, notifyUnpinElementNames, pinProtectedBy, overrideSource, null, null);
        }

        private static void UpdateUserEventInfo(CommandUserEventData data, string userComment, string dialogValue, bool? isInstantlyNotify, string unpinnedElements,
            string notifyUnpinElementNames, string pinProtectedBy, string overrideSource, InterventionModeType? modeType, string filePath)
        {
            if (data == null) return;
            data.UserComment = userComment;
            data.DialogValue = modeType.HasValue ? modeType.Value.ToString() : dialogValue;
            data.IsInstantlyNotify = isInstantlyNotify;
            data.UnpinnedElements = unpinnedElements;
            data.NotifyUnpinElementNames = notifyUnpinElementNames;
            data.PinProtectedBy = pinProtectedBy;
            if (overrideSource != null) data.OverrideSource = overrideSource;
            if (!string.IsNullOrEmpty(filePath)) data.FilePath = filePath;
        }

        /// <summary>
        /// Given selected ids, screenshot or file path are taken as they are; otherwise the
        /// selection and screenshot are read from Revit when the settings capture them.
        /// </summary>
        public void CaptureBeforeData(Document document, PostableCommandSettings commandSettings, IEnumerable<ElementId> selectedElementIds = null, byte[] beforeScreenshot = null, string filePath = null, string overrideSource = null, string modeOnOverride = null)
        {
            if (commandSettings == null) return;
            BasicCacheData cacheData = SessionLightCacheSync.Instance.BasicCache;
            UserEventData = DataFor(commandSettings) ?? CreateUserEventData(document, commandSettings);
            if (overrideSource != null) UserEventData.OverrideSource = overrideSource;
            if (modeOnOverride != null) UserEventData.ModeOnOverride = modeOnOverride;
            if (!string.IsNullOrEmpty(filePath)) UserEventData.FilePath = filePath;
            if (document == null) return;
            if (cacheData.GetCaptureBeforeSelectedElement(commandSettings))
            {
                SetBeforeSelectedElements(document, selectedElementIds ?? new UIDocument(document).Selection.GetElementIds());
            }
            if (cacheData.GetCaptureBeforeScreenshot(commandSettings))
            {
                UserEventData.BeforeImageBytes = beforeScreenshot ?? UIUtils.TakeScreenshotIfEnabled(document, SoapCommonUtils.GetApplicableUserInteractionSettings(document, false));
            }
        }

        public void SetBeforeSelectedElements(Document document, IEnumerable<ElementId> elementIds)
        {
            if (UserEventData == null || elementIds == null) return;
            UserEventData.BeforeSelectedElementInfoList = elementIds.Select(x => ElementInfo.Create(document, x)).ToList();
        }

        public void CaptureDeletedElements(Document document, IEnumerable<ElementId> elementIds)
        {
            if (elementIds == null) return;
            deletedElementInfoList.AddRange(elementIds.Select(x => ElementInfo.Create(document, x)));
        }

        public List<ElementInfo> GetDeletedElementInfoList() => deletedElementInfoList;

        public void CaptureAddionalElementInfoForNonApprovedFamilies(Document document, ElementId familyId, string familyPath)
        {
            if (UserEventData == null || familyId == null) return;
            UserEventData.AddedElementInfoList = UserEventData.AddedElementInfoList ?? new List<ElementInfo>();
            UserEventData.AddedElementInfoList.Add(ElementInfo.Create(document, familyId, familyPath));
            UserEventData.NumberOfAddedElements = UserEventData.AddedElementInfoList.Count;
        }

        public void NoticeDocumentChangedEvent(DocumentChangedEventArgs e)
        {
            if (activeCommand == null || UserEventData == null || e == null) return;
            var document = e.GetDocument();
            var added = e.GetAddedElementIds();
            if (added?.Count > 0)
            {
                UserEventData.AddedElementInfoList = UserEventData.AddedElementInfoList ?? new List<ElementInfo>();
                UserEventData.AddedElementInfoList.AddRange(added.Select(x => ElementInfo.Create(document, x)));
                UserEventData.NumberOfAddedElements = UserEventData.AddedElementInfoList.Count;
            }
            CaptureDeletedElements(document, e.GetDeletedElementIds());
            additionalDataProvider?.PopulateAdditionalDataOnCompletion_DocumentChanged?.Invoke(e, UserEventData, ShadowUserEventData);
        }

        public void NoticeCustomEvent(RevitAPIEventStatus status)
        {
            if (status == RevitAPIEventStatus.Succeeded) HandleCommandCompleted();
        }

        public void HandleCommandCompleted() => isCompleted = activeCommand != null;

        /// <summary>
        /// Fills the after-command data of a user event from the document's current state.
        /// </summary>
        public static void CaptureAfterData(Document document, PostableCommandSettings commandSettings, RequestOptionsLogUserEventWithAdditionalInfo options)
        {
            if (document == null || options == null) return;
            options.AfterSelectedElementInfoList = new UIDocument(document).Selection.GetElementIds().Select(x => ElementInfo.Create(document, x)).ToList();
            if (string.IsNullOrEmpty(options.ProjectName)) options.ProjectName = RevitUtils.GetProjectNameWithExtension(document, "-");
            if (string.IsNullOrEmpty(options.ProjectGuid)) options.ProjectGuid = MappingHelper.GetSoapDocumentCookie(document);
        }

        public void CaptureAfterDataAndLogCompletedCommand(Document document)
        {
            if (UserEventData == null) return;
            CaptureAfterData(document, activeCommand, UserEventData);
            additionalDataProvider?.PopulateAdditionalDataOnCompletion_Document?.Invoke(document, UserEventData);
            LogCompletedCommand();
        }

        public void LogCompletedCommand()
        {
            if (UserEventData != null)
            {
                if (string.IsNullOrEmpty(UserEventData.DialogValue)) UserEventData.DialogValue = activeCommand?.GetEffectiveModeType(UserEventData.ProjectGuid).ToString();
                if (!UserEventData.IsInstantlyNotify.HasValue) UserEventData.IsInstantlyNotify = activeCommand?.SendEmail ?? false;
                Send(UserEventData, AdminControlledCommandEventInfo.USER_ACTION_CODE_PROCESSED, false);
                if (ShadowUserEventData != null) Send(ShadowUserEventData, AdminControlledCommandEventInfo.USER_ACTION_CODE_PROCESSED, false);
            }
            ResetWatch();
        }

        public void LogCancelledCommand(PostableCommandSettings commandSettings)
        {
            var data = CreateUserEventData(activeDocument, commandSettings, DataFor(commandSettings));
            if (string.IsNullOrEmpty(data.DialogValue)) data.DialogValue = commandSettings?.GetEffectiveModeType(data.ProjectGuid).ToString();
            Send(data, AdminControlledCommandEventInfo.USER_ACTION_CODE_CANCELLED, true);
            ResetWatch();
        }

        private static void Send(CommandUserEventData data, string userActionShortCode, bool isCancelled)
        {
            data.UserActionShortCode = userActionShortCode;
            _ = MelreNixAppHelper.Instance.LogUserAction(data.ProjectGuid, data, isCancelled);
        }

        /// <summary>
        /// Ends the watch of a command set at project level (a rule-based setting), leaving company
        /// level commands watched.
        /// </summary>
        public void AbandonProjectLevelActiveCommand()
        {
            if (activeCommand?.IsRuleBasedSettingsWithModeFrequency == true) ResetWatch();
        }

        /// <summary>
        /// A company level command watched for a file that is not registered has no project to log
        /// against: the watch ends and true is returned.
        /// </summary>
        public bool ResetProjectDependentCompanyLevelCommandIfFileIsNotRegistered()
        {
            if (activeCommand == null || IsProjectRegistered || activeCommand.IsRuleBasedSettingsWithModeFrequency) return false;
            ResetWatch();
            return true;
        }
    }
}
