using Autodesk.Revit.UI;
using System;
using System.Linq;
using Autodesk.Revit.UI.Events;
using System.Windows;
using Autodesk.Revit.DB.Events;
using Soap.License;
using Soap.Utils;
using Soap.Extensions;
using Autodesk.Revit.DB;
using Soap.Revit.ExternalEvents;
#if _V240_
#endif
using Soap.Mapping;
using Soap.Models;
using Soap.SyncTrafficManager.Managers;
using AdWindows = Autodesk.Internal.Windows;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {


        private void App_DialogBoxShowing(
            object sender,
            DialogBoxShowingEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(
                        "App_DialogBoxShowing()",
                        ot);
                    return;
                }
                Utils.DiagnosticLogging.Instance.LogIfEnabled(
                    () => $"Entering - App_DialogBoxShowing, Id: {e.DialogId}",
                    () => ot);
                UIApplication uiApplication = sender as UIApplication;
                if (string.Equals(e.DialogId, "IDD_SYMBOL_ATTRIB"))
                {
                    TypeProtectionApplied = false;
                    TypeRuleBasedProtectionApplied = false;
                    NotifyTypePropertiesDialogOpened();
                }
                if (string.Equals(e.DialogId, "Dialog_BuildingSystems_FabricationPartTakeoff"))
                    NotifyFabricationEditPartDialogOpen();
                if (string.Equals(e.DialogId, "Dialog_Revit_ViewTemplates"))
                {
                    ViewTemplateProtectionApplied = false;
                    ViewTemplateRuleBasedProtectionApplied = false;
                    NotifyViewTemplatesDialogOpened();
                }
                if (string.Equals(e.DialogId, "Dialog_Revit_CriteriaFilterDefinition"))
                {
                    if (uiApplication != null)
                    {
                        Document document = uiApplication.ActiveUIDocument_safe()?.Document;
                    }
                    ViewFilterProtectionApplied = false;
                    ViewFilterRuleBasedProtectionApplied = false;
                    NotifyViewFiltersDialogOpened();
                }
                if (IsViewTemplatesDialogOpen)
                    NotifyViewTemplatesInnerDialogOpened();
                if (e is TaskDialogShowingEventArgs eventArgs1)
                    EvaluateCentralFileOpeningAndUpgradeValidity(eventArgs1);
                if (
                    Global.IS_GUARDIAN_AUTOFIXING_INPROGRESS
                    && string.Equals(e.DialogId, "TaskDialog_Save_File"))
                {
                    e.OverrideResult(2);
                    Global.CANCEL_INPROGRESS_AUTOFIXING = true;
                }
                if (string.Equals(e.DialogId, "TaskDialog_Could_Not_Load_Family") && FamilyLoadingCancelled)
                {
                    FamilyLoadingCancelled = false;
                    e.OverrideResult(1);
                    return;
                }
                if (string.Equals(e.DialogId, "Dialog_Revit_DocWarnDialog"))
                    RequireReviseDeleteBinding_DueToWarning = true;
                if (string.Equals(e.DialogId, "Dialog_Revit_DocWarnDialog"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null && document.IsWorkshared)
                    {
                        string soapDocumentCookie = document.GetSoapDocumentCookie();
                        if (
                            !string.IsNullOrEmpty(soapDocumentCookie)
                            && ClientSyncManager.Instance.GetProjectSyncManager(soapDocumentCookie) is ProjectSyncManager projectSyncManager)
                        {
                            SyncOperation _syncOperation = projectSyncManager.GetCurrentSyncOperation();
                            if (
                                projectSyncManager?.CurrentSyncIntent?.StatusEnum == SyncIntentStatus.SyncStarted
                                || _syncOperation != null
                                && _syncOperation.StatusEnum == SyncOperationStatus.Started)
                                ClientSyncManager.Instance.SetIsThereSyncWarning(true);
                            projectSyncManager.CheckAndSetSyncBlocked();
                        }
                    }
                }
                if (string.Equals(e.DialogId, "TaskDialog_Changes_Not_Saved") && e is TaskDialogShowingEventArgs)
                {
                    TaskDialogShowingEventArgs showingEventArgs = e as TaskDialogShowingEventArgs;
                    ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved = RevitUtils.GetDocumentWhoseTitleIsPresentInSuppliedText(uiApplication?.Application, showingEventArgs.Message);
                    if (ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved != null)
                    {
                        if (!GuardianCommandIntervention.Instance.CheckIfUserSignedOutFromRevitAppForCloudModel(ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved))
                            Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = true;
                        Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved = null);
                        ActOnceFreeExternalEvent.CheckAndRaise();
                    }
                }
                if (
                    (Equals(e.DialogId, "Dialog_Revit_PartitionsEnable") || Equals(e.DialogId, "Dialog_Revit_Partitions"))
                    && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        string soapDocumentCookie = document.GetSoapDocumentCookie();
                        if (!string.IsNullOrEmpty(soapDocumentCookie))
                        {
                            bool? enableWorksetManagerTool = soapDocumentCookie.GetApplicableUserInteractionSettings()?.EnableWorksetManagerTool;
                            if (enableWorksetManagerTool == true)
                            {
                                if (Equals(e.DialogId, "Dialog_Revit_PartitionsEnable"))
                                {
                                    e.OverrideResult(1);
                                }
                                else if (Equals(e.DialogId, "Dialog_Revit_Partitions"))
                                {
                                    Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => GuardianCommandIntervention.Instance.ReviseCommandBinding(document));
                                    ActOnceFreeExternalEvent.CheckAndRaise();
                                    if (Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING)
                                    {
                                        Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING = false;
                                        e.OverrideResult(2);
                                    }
                                }
                            }
                        }
                        else if (Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING)
                        {
                            Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING = false;
                            e.OverrideResult(2);
                        }
                    }
                }
                else if (
                    string.Equals(e.DialogId, "Dialog_Revit_AdrExportPersistentDlg")
                    || string.Equals(e.DialogId, "Dialog_Revit_AdrExportSettingsDlg"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null
                        && document.GetSoapDocumentCookie().GetApplicableUserInteractionSettings()?.PostableCommandSettings
                            ?.Any(x => x.CommandCode == "ExportCADFormatsDWG") == true)
                    {
                        GuardianCommandIntervention.Instance.ReviseCommandBinding(document);
                    }
                }
                else if (string.Equals(e.DialogId, "Dialog_ElementGroup_BindLinkOptions"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        PostableCommandSettings b = document.GetSoapDocumentCookie().GetApplicableUserInteractionSettings()?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == guardianCustomButtonId_BindLink);
                        if (b != null)
                            b.AllowTemporarily = false;
                    }
                }
                else if (string.Equals(e.DialogId, "Dialog_Essentials_ExportPDF"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        bool? isPdfExportWatched = document.GetSoapDocumentCookie().GetApplicableUserInteractionSettings()?.PostableCommandSettings?.Any(x => x.CommandCode == "ID_EXPORT_PDF");
                        if (isPdfExportWatched == true)
                            GuardianCommandIntervention.Instance.ReviseCommandBinding(document);
                    }
                }
                else if (
                    GuardianPausedFeatureFlags.IsMessagesAndPromptsActive
                    && string.Equals(e.DialogId, "TaskDialog_Confirm_Level_Rename"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        bool? suppressPromptOnRenameLevel = document.GetSoapDocumentCookie().GetApplicableUserInteractionSettings()?.SuppressPromptOnRenameLevel;
                        if (suppressPromptOnRenameLevel.GetValueOrDefault())
                        {
                            e.OverrideResult(2);
                            return;
                        }
                    }
                }
                else if (
                    GuardianPausedFeatureFlags.IsMessagesAndPromptsActive
                    && string.Equals(e.DialogId, "TaskDialog_Confirm_Plan_View_Rename"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        bool? suppressPromptOnRenameView = document.GetSoapDocumentCookie().GetApplicableUserInteractionSettings()?.SuppressPromptOnRenameView;
                        if (suppressPromptOnRenameView.GetValueOrDefault())
                        {
                            e.OverrideResult(2);
                            return;
                        }
                    }
                }
                else if (
                    string.Equals(e.DialogId, "Dialog_Revit_PartitionsSaveToCentral")
                    && InternetConnection.IsConnectedToInternet())
                {
                    bool isSyncHandledByRevit = Global.IS_SYNC_OPERATION_HANDLED_BY_REVIT;
                    Global.IS_SYNC_OPERATION_HANDLED_BY_REVIT = false;
                    if (!GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive)
                        return;
                    if (ClientSyncManager.Instance.GetSyncWithRevit())
                    {
                        ClientSyncManager.Instance.AddLog(ot, "SoapApp", $"App_DialogBoxShowing() - SyncWithRevit: True");
                        Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = false;
                        ClientSyncManager.Instance.AddLog(ot, "SoapApp", $"App_DialogBoxShowing() - IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");
                        ClientSyncManager.Instance.SetSyncWithRevit();
                        return;
                    }
                    Document document = ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved ?? uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        if (document.IsModelInCloud && string.IsNullOrEmpty(document.Application.LoginUserId))
                            return;
                        string soapDocumentCookie = document.GetSoapDocumentCookie();
                        UserInteractionSettings applicableUserInteractionSettings = soapDocumentCookie.GetApplicableUserInteractionSettings();
                        bool? enableSyncManagement = applicableUserInteractionSettings?.EnableSyncManagement;
                        ClientSyncManager.Instance.AddLog(ot, "SoapApp", $"App_DialogBoxShowing() - document is not null, projectGuid: {soapDocumentCookie} and EnableSyncManagement: {(enableSyncManagement.GetValueOrDefault()).ToString()}");
                        if (
                            (enableSyncManagement == true
                             && applicableUserInteractionSettings.SyncManagementSettings.ProtectionMode != 2) && !isSyncHandledByRevit)
                        {
                            ClientSyncManager.Instance.AddLog(ot, "SoapApp", $"App_DialogBoxShowing() - ProtectionMode: {applicableUserInteractionSettings.SyncManagementSettings.ProtectionModeEnum}");
                            PostableCommandSettings postableCommandSettings = new PostableCommandSettings()
                            {
                                CommandCode = "ID_FILE_SAVE_TO_CENTRAL",
                                CommandName = "Command: Sync Conflict with User",
                                SendEmail = applicableUserInteractionSettings?.SyncManagementSettings?.SendEmail,
                                ReqComment = applicableUserInteractionSettings?.SyncManagementSettings?.ReqComment,
                                ModeType = (InterventionModeType)(applicableUserInteractionSettings?.SyncManagementSettings?.ProtectionMode ?? 2),
                                Mode = applicableUserInteractionSettings?.SyncManagementSettings?.ProtectionMode,
                                Message = applicableUserInteractionSettings?.SyncManagementSettings?.Message,
                                MessageRtf = applicableUserInteractionSettings?.SyncManagementSettings?.MessageRtf,
                                RTFReference = applicableUserInteractionSettings?.SyncManagementSettings?.RTFReference,
                                CommandInterventionMessage = string.Empty,
                                PostableCommandEnumValue = 0
                            };
                            CommandMonitor.Instance.CaptureBeforeData(document, postableCommandSettings);
                            if (ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved != null && Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR)
                            {
                                Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = true;
                                Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = false;
                            }
                            ClientSyncManager.Instance.AddLog(ot, "SoapApp", $"App_DialogBoxShowing() - IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");
                            if (!GuardianCommandIntervention.CommandBindingIntervention.OpenSyncAndModifySettings(document, uiApplication, soapDocumentCookie, applicableUserInteractionSettings, postableCommandSettings, ot.Forward()))
                            {
                                ClientSyncManager.Instance.AddLog(ot, "SoapApp", $"App_DialogBoxShowing() - res: {(false)}");
                                e.OverrideResult(2);
                            }
                            return;
                        }
                    }
                }
                else if (
                    GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive
                    && string.Equals(e.DialogId, "TaskDialog_Changes_Not_Synchronized_With_Central"))
                {
                    Document document = uiApplication?.ActiveUIDocument_safe()?.Document;
                    if (document != null)
                    {
                        bool? enableSyncManagement = document.GetSoapDocumentCookie().GetApplicableUserInteractionSettings()?.EnableSyncManagement;
                        if (enableSyncManagement == true)
                            e.OverrideResult(2);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(
                    () => "Unhandled Error: " + ex.AllDetails(),
                    () => ot);
            }
            finally
            {
                if (!string.Equals(e.DialogId, "TaskDialog_Changes_Not_Saved"))
                    ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved = null;
                if (LicenseInfo_IsAuthorized)
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(
                        () => "Exiting - App_DialogBoxShowing",
                        () => ot);
            }
        }

        internal static bool IsViewTemplatesDialogOpen
        {
            get => _isViewTemplatesDialogOpen;
            set => _isViewTemplatesDialogOpen = value;
        }

        private static void NotifyViewTemplatesDialogOpened()
        {
            IsViewTemplatesDialogOpen = true;
            Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => IsViewTemplatesDialogOpen = false);
            ActOnceFreeExternalEvent.CheckAndRaise();
        }

        internal static bool IsViewTemplatesInnerDialogOpen
        {
            get => _isViewTemplatesInnerDialogOpen;
            set => _isViewTemplatesInnerDialogOpen = value;
        }

        private static void NotifyViewTemplatesInnerDialogOpened()
        {
            IsViewTemplatesInnerDialogOpen = true;
            Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => IsViewTemplatesInnerDialogOpen = false);
            ActOnceFreeExternalEvent.CheckAndRaise();
        }

        internal static bool IsViewFiltersDialogOpen
        {
            get => _isViewFiltersDialogOpen;
            set => _isViewFiltersDialogOpen = value;
        }

        private static void NotifyViewFiltersDialogOpened()
        {
            IsViewFiltersDialogOpen = true;
            Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => IsViewFiltersDialogOpen = false);
            ActOnceFreeExternalEvent.CheckAndRaise();
        }

        internal static bool IsTypePropertiesDialogOpen
        {
            get => _isTypePropertiesDialogOpen;
            set => _isTypePropertiesDialogOpen = value;
        }

        private static void NotifyTypePropertiesDialogOpened()
        {
            IsTypePropertiesDialogOpen = true;
            Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => IsTypePropertiesDialogOpen = false);
            ActOnceFreeExternalEvent.CheckAndRaise();
        }

        internal static bool IsFabricationEditPartDialogOpen
        {
            get => _isFabricationEditPartDialogOpen;
            set => _isFabricationEditPartDialogOpen = value;
        }

        private static void NotifyFabricationEditPartDialogOpen()
        {
            IsFabricationEditPartDialogOpen = true;
            Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => IsFabricationEditPartDialogOpen = false);
            ActOnceFreeExternalEvent.CheckAndRaise();
        }

        private static Autodesk.Revit.ApplicationServices.Application revitApplication { get; set; }

        /// <summary>
        /// Use this to get the Revit Application when it's not null and it's IsValidObject. 
        /// </summary>

        public static Autodesk.Revit.ApplicationServices.Application TryGettingRevitApplication()
        {
            try
            {
                return revitApplication?.IsValidObject ?? false ? revitApplication : null;
            }
            catch
            {
            }
            return null;
        }

        private void ApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            string notValidComment = string.Empty;
            try
            {
                Autodesk.Revit.ApplicationServices.Application app = sender as Autodesk.Revit.ApplicationServices.Application;
                revitApplication = app;
                LicenseInfo.RevitUserName = app?.Username;
                if (!LicenseInfo.AdminTokenExists())
                {
                    LicenseInfo.Initialize(app);
                    IsLicenseInitialized = true;
                    if (LicenseInfo_IsAuthorized)
                    {
                        SessionCaching.SessionLightCache.Instance.InitBasicCacheLoading();
                        InitializeCalibrate(ot);
                        _ = RevitSessionLocal.Instance.LogNewRevitAndUserSessionAsync(new UserInfo { Machine = System.Environment.MachineName, MotherboardId = LicenseInfo.MotherboardId,
                            RevitVersionName = RevitVersionName, RevitVersionBuid = app?.VersionBuild, RevitLanguage = app?.Language.ToString(), AppVersion = GuardianVersionInfo }, LicenseInfo.CompanyId);
                    }
                    else
                    {
                        notValidComment = "- license is not authorized";
                        Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(
                            "ApplicationInitialized()",
                            ot);
                    }
                }
                Utils.DiagnosticLogging.Instance.LogIfEnabled(
                    () => $"Entering - ApplicationInitialized {notValidComment}",
                    () => ot);
                if (app != null)
                {
                    RevitUtils.Application = app;
                    string path = RevitUtils.RevitJournalFile();
                    if (!string.IsNullOrEmpty(path) && Utils.DiagnosticLogging.Instance.IsEnabled)
                    {
                        Utils.DiagnosticLogging.Instance.LogLine(1, "Journal file: " + path);
                    }
                    projectCommandParameterOptions.uIApplication = new UIApplication(app);
                    allProjectCommandParameterOptions.uIApplication = new UIApplication(app);
                    manageSyncCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectFillPatternsCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectLineStylesCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectLinePatternsCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectSystemFamilyTypesCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectViewFiltersCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectSharedParametersCommandParameterOptions.uIApplication = new UIApplication(app);
                    companyCommandParameterOptions.uIApplication = new UIApplication(app);
                    allCompanyCommandParameterOptions.uIApplication = new UIApplication(app);
                    companyFillPatternsCommandParameterOptions.uIApplication = new UIApplication(app);
                    companyLineStylesCommandParameterOptions.uIApplication = new UIApplication(app);
                    companyLinePatternsCommandParameterOptions.uIApplication = new UIApplication(app);
                    companySystemFamilyTypesCommandParameterOptions.uIApplication = new UIApplication(app);
                    companyViewFiltersCommandParameterOptions.uIApplication = new UIApplication(app);
                    companySharedParametersCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectCentralCommandParameterOptions.uIApplication = new UIApplication(app);
                    pauseCommandParameterOptions.uIApplication = new UIApplication(app);
                    projectSettingsCommandParameterOptions.uIApplication = new UIApplication(app);
                    pinProtectionCommandParameterOptions.uIApplication = new UIApplication(app);
                    protectedFamiliesCommandParameterOptions.uIApplication = new UIApplication(app);
                    protectedTypesCommandParameterOptions.uIApplication = new UIApplication(app);
                    protectedTemplatesCommandParameterOptions.uIApplication = new UIApplication(app);
                    protectedViewFiltersCommandParameterOptions.uIApplication = new UIApplication(app);
                    protectedMirrorFamiliesCommandParameterOptions.uIApplication = new UIApplication(app);
                    viewportToolCommandParameterOptions.uIApplication = new UIApplication(app);
                    parameterPromptCommandParameterOptions.uIApplication = new UIApplication(app);
                    RegisterApplicationEvent(app);
                    SetCommandButtonVisibilityForLicense();
                }
            }
            catch (Exception ex)
            {
                Utils.DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(
                    () => $"Exiting - ApplicationInitialized {notValidComment}",
                    () => ot);
            }
        }
    }

}
