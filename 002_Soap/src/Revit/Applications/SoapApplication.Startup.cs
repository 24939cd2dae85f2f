/*
 * Sets up the add-in when Revit loads it. OnStartup first leaves early in viewer mode, then
 * prepares SignalR, the UI dispatcher, event and notification services, version strings and
 * external events. When the license is authorized it also loads the cache and logs the session. It
 * then builds the ribbon panels, split buttons and pulldowns, storing most items in fields of the
 * partial class that other members read. The last steps register application events, updaters and
 * theme icons and check connectivity. Panel sources must be found before any item is added to
 * them, and each button must exist before the visibility, intervention and icon steps run.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using Autodesk.Revit.UI;
using Soap.License;
using Soap.Notifications;
using Soap.Prism.Events;
using Soap.Properties;
using Soap.Revit.Commands;
using Soap.Revit.ExternalEvents;
using Soap.SessionCaching;
using Soap.SignalR;
using Soap.Utils;
using Soap.Windows.Win32;

namespace Soap.Revit.Applications;

public partial class SoapApplication : IExternalApplication
{
    /// <summary>
    /// Runs once when Revit loads the add-in. Steps run in a fixed order: dispatchers, services and
    /// external events are set up before any ribbon item is built, because the buttons and
    /// availability classes made later depend on them. The whole body sits in one try block whose
    /// catch traces the error, so any failure ends the setup at that point and the method returns
    /// Failed.
    /// </summary>
    public Result OnStartup(UIControlledApplication app)
    {
        // A throw at any step leaves every later panel, button and event registration undone.
        // Revit is then told that startup failed.
        try
        {
            // Viewer mode returns Cancelled, not Failed, before the operation tracker, services or
            // panels exist. None of the later fields are assigned in that case.
            if (CheckIfRevitOpenedInViewerMode())
                return Result.Cancelled;

            // Initialize operation tracker for the entire startup process
            var startupOperation = OperationTracker.NewEntry();

            LoadSignalRDllFirst(startupOperation);

            // Both UI dispatch hooks are taken here, on the thread that runs OnStartup, before any
            // service that might post to them is created.
            UIUtils.SetUIDispatch();
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, and
            // creates one if that thread has none. The stored value is therefore tied to the
            // thread running this method.
            SignalRConnectionManager.UIDispatcher = Dispatcher.CurrentDispatcher;

            // A new aggregator is created on every startup and stored in a property for the rest
            // of the class to share.
            EventAggregator = new EventAggregator();
            // The toast service is started right away, so it already runs while the ribbon is
            // being built below.
            WindowsToastNotificationService = new WindowsToastNotificationService();
            WindowsToastNotificationService.Start();
            // Subscribes to system events through the shared singleton. Nothing in this method
            // unsubscribes.
            SystemEventsMethods.Instance.SubscribeEvents();

            //Revit operations.
            RevitControllerApp = app.ControlledApplication;
            var session = RevitSessionLocal.Instance;
            RevitVersionInfo = $"{app.ControlledApplication.VersionName} - {app.ControlledApplication.VersionBuild}";
            GuardianVersionInfo = Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString();
            RevitVersionName = app.ControlledApplication.VersionName;

            var dllLocation = Assembly.GetExecutingAssembly().Location;

            //Check on Admin
            var tokenExists = LicenseInfo.AdminTokenExists();

            #region Data Binding for Controllers
            // Each discard reads a property only for what its getter does, so that work happens
            // here, inside Revit's startup call, rather than on first use. Removing a line would
            // move that work to the first later access.
            _ = FetchSettingsForOpenProjectExternalEvent;
            _ = AddAdminToProjectOnLoginEvent;
            _ = ReviseCommandBindingExternalEvent;
            _ = ReviseCompanyLevelCommandBindingExternalEvent;
            _ = ReleaseCompanyLevelCommandExternalEvent;
            _ = ReviseDeleteWithDependentBindingExternalEvent;
            // Unlike the others, this value is kept in a local because it is tested again near the
            // end of setup.
            var ribbonSplitButtonCommandBindingEvent = RibbonSplitButtonCommandBindingExternalEvent;
            _ = ProjectCentralCommmonExternalEvent;
            _ = ActOnceFreeExternalEvent;
            _ = RegisterGuardianExternalEvent;
            _ = SyncIntentApprovedEvent;
            _ = RegisterGuardianOnEnablingWorksharingExternalEvent;
            _ = ReviseSyncCommandsBindingExternalEvent;
            #endregion
            //Only initialize license specification if AdminUserToken file exists.
            if (tokenExists)
            {
                // Without the token the license is not initialized here, and IsLicenseInitialized
                // keeps whatever value it already had.
                LicenseInfo.Initialize(app.ControlledApplication, true);
                IsLicenseInitialized = true;
            }

            // This test runs whether or not the token exists. Only the cache load inside it also
            // requires the token.
            if (LicenseInfo_IsAuthorized)
            {
                if (tokenExists)
                {
                    // The basic cache loads only when the admin token exists and the license is
                    // authorized.
                    SessionLightCache.Instance.InitBasicCacheLoading();
                }
                // Calibration receives the same tracker entry that was created at the start of
                // setup.
                InitializeCalibrate(startupOperation);
                // The returned task is discarded, so startup continues without waiting for it. Any
                // exception the async method records stays on that task and never reaches the
                // catch below.
                _ = RevitSessionLocal.Instance.LogNewRevitAndUserSessionAsync(new UserInfo { Machine = System.Environment.MachineName, MotherboardId = LicenseInfo.MotherboardId,
                    RevitVersionName = RevitVersionName, RevitVersionBuid = app.ControlledApplication.VersionBuild, RevitLanguage = app.ControlledApplication.Language.ToString(), AppVersion = GuardianVersionInfo }, LicenseInfo.CompanyId);
            }

            // The global language is set before the ribbon is built, after the license and session
            // steps.
            Global.REVIT_LANGUAGE = app.ControlledApplication.Language;
            // A single help object is shared by the settings pulldown and by every settings item
            // that calls SetContextualHelp.
            var help = new ContextualHelp(ContextualHelpType.Url, Resources.Contextual_Help);
            // Every ribbon item below is created through this helper instance.
            var ribbonHelpers = new Soap.RibbonHelpers.RibbonHelpers(dllLocation, "Soap.");
            propertiesPanel = app.CreateRibbonPanel(Resources.Common_Ribbon_PropertiesPanel);
            projectPanel = app.CreateRibbonPanel(Resources.Common_Ribbon_ProjectPanel);
            guardianPanel = app.CreateRibbonPanel(Resources.Common_Ribbon_GuardianPanel);
            helpPanel = app.CreateRibbonPanel(Resources.Common_Ribbon_HelpPanel);
            helpPanel.Visible = false; //Hide HELP panel globally on the ribbon
            // The developer panel name is a literal, not a resource, and the panel itself stays
            // visible. Only its two buttons are hidden or shown.
            devToolsPanel = app.CreateRibbonPanel("Console Tools");

            // Panels are matched by Source.Name against each Revit panel's Name. If two panels
            // share a name, FirstOrDefault takes the first match.
            var addInRibbonTab = getAddInRibbonTab();
            if (addInRibbonTab != null)
            {
                // Every source is null when the tab or the panel is not found. The Items.Add calls
                // below would then throw, and the catch would end startup.
                guardianPanelSource = addInRibbonTab.Panels.FirstOrDefault(x => x.Source.Name == guardianPanel.Name)?.Source;
                propertiesPanelSource = addInRibbonTab.Panels.FirstOrDefault(x => x.Source.Name == propertiesPanel.Name)?.Source;
                projectPanelSource = addInRibbonTab.Panels.FirstOrDefault(x => x.Source.Name == projectPanel.Name)?.Source;
                helpPanelSource = addInRibbonTab.Panels.FirstOrDefault(x => x.Source.Name == helpPanel.Name)?.Source;
                devToolsPanelSource = addInRibbonTab.Panels.FirstOrDefault(x => x.Source.Name == devToolsPanel.Name)?.Source;
            }

            #region Projects and Company cloud revit Items RibbonButton

            // The split buttons below share the one handler type, RibbonSplitButtonCommandHandler.
            // The options object given to each button is the only thing that sets its command type
            // apart.
            projectCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.Project };
            allProjectCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.AllProjectProperties };
            manageSyncCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ManageSync };
            projectFillPatternsCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProjectFillPattern };
            projectLineStylesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProjectLineStyles };
            projectLinePatternsCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProjectLinePattern };
            projectSystemFamilyTypesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProjectSystemFamilyType };
            projectViewFiltersCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProjectViewFilters };
            projectSharedParametersCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProjectSharedParameters };

            #region Project Caption Ribbon Split Button Reference Items

            projectRibbonSplitButton = ribbonHelpers.CreateRibbonSplitButtonData(Resources.Common_Project, "ProjectProperties", new RibbonSplitButtonCommandHandler(), projectCommandParameterOptions, Resources.Ribbon_Project_Button_Tooltip, false);
            allProjectPropertiesRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Ribbon_AllProjectProperties_Button_Name, "ProjectProperties", new RibbonSplitButtonCommandHandler(), allProjectCommandParameterOptions, Resources.Ribbon_AllProjectProperties_Button_Tooltip);
            manageSyncRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Ribbon_AllSyncProperties_Button_Name, "ManageSync", new RibbonSplitButtonCommandHandler(), manageSyncCommandParameterOptions, Resources.Ribbon_AllSyncProperties_Button_Tooltip);
            projectFillPatternsRibbonButton = ribbonHelpers.CreateRibbonButtonData(FillPattern, "Fill_patterns_manage", new RibbonSplitButtonCommandHandler(), projectFillPatternsCommandParameterOptions, GetMenuToolTip(FillPattern.ToLower(), true));
            projectLineStylesRibbonButton = ribbonHelpers.CreateRibbonButtonData(LineStyles, "LineStyles", new RibbonSplitButtonCommandHandler(), projectLineStylesCommandParameterOptions, GetMenuToolTip(LineStyles.ToLower(), true));
            projectLinePatternsRibbonButton = ribbonHelpers.CreateRibbonButtonData(LinePattern, "Line_patterns_manage", new RibbonSplitButtonCommandHandler(), projectLinePatternsCommandParameterOptions, GetMenuToolTip(LinePattern.ToLower(), true));
            projectSystemFamilyTypesRibbonButton = ribbonHelpers.CreateRibbonButtonData(SystemFamilyType, "SystemFamilyTypes", new RibbonSplitButtonCommandHandler(), projectSystemFamilyTypesCommandParameterOptions, GetMenuToolTip(SystemFamilyType.ToLower(), true));
            projectViewFiltersRibbonButton = ribbonHelpers.CreateRibbonButtonData(ViewFilters, "ViewFilter", new RibbonSplitButtonCommandHandler(), projectViewFiltersCommandParameterOptions, GetMenuToolTip(ViewFilters.ToLower(), true));
            projectSharedParametersRibbonButton = ribbonHelpers.CreateRibbonButtonData(SharedParameters, "SharedParameter", new RibbonSplitButtonCommandHandler(), projectSharedParametersCommandParameterOptions, GetMenuToolTip(SharedParameters.ToLower(), true));

            // Chained assignment is evaluated right to left, so all eight items take
            // projectRibbonSplitButton.IsVisible. For example, if that value is true, every
            // project item becomes visible.
            projectFillPatternsRibbonButton.IsVisible = allProjectPropertiesRibbonButton.IsVisible = manageSyncRibbonButton.IsVisible =
                projectLinePatternsRibbonButton.IsVisible = projectLineStylesRibbonButton.IsVisible =
                    projectSystemFamilyTypesRibbonButton.IsVisible = projectViewFiltersRibbonButton.IsVisible =
                        projectSharedParametersRibbonButton.IsVisible = projectRibbonSplitButton.IsVisible;

            // Items appear in the drop-down in the order they are added: the two "all" entries, a
            // separator, then the six property types.
            projectRibbonSplitButton.Items.Add(allProjectPropertiesRibbonButton);
            projectRibbonSplitButton.Items.Add(manageSyncRibbonButton);
            projectRibbonSplitButton.Items.Add(ribbonHelpers.AddRibbonButtonSeparator());

            projectRibbonSplitButton.Items.Add(projectFillPatternsRibbonButton);
            projectRibbonSplitButton.Items.Add(projectLinePatternsRibbonButton);
            projectRibbonSplitButton.Items.Add(projectLineStylesRibbonButton);
            projectRibbonSplitButton.Items.Add(projectSharedParametersRibbonButton);
            projectRibbonSplitButton.Items.Add(projectSystemFamilyTypesRibbonButton);
            projectRibbonSplitButton.Items.Add(projectViewFiltersRibbonButton);

            propertiesPanelSource.Items.Add(projectRibbonSplitButton);

            #endregion

            #region Cloud Caption Ribbon Split Button Reference Items

            // These are the company counterparts of the project options above, with no ManageSync
            // entry.
            companyCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.Company };
            allCompanyCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.AllCompanyProperties };
            companyFillPatternsCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.CompanyFillPatterns };
            companyLineStylesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.CompanyLineStyles };
            companyLinePatternsCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.CompanyLinePattern };
            companySystemFamilyTypesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.CompanySystemFamilyType };
            companyViewFiltersCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.CompanyViewFilters };
            companySharedParametersCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.CompanySharedParameters };

            // The caption is padded with one space on each side.
            companyRibbonSplitButton = ribbonHelpers.CreateRibbonSplitButtonData(" " + Resources.Common_Cloud_Caption + " ", "CompanyProperties", new RibbonSplitButtonCommandHandler(), companyCommandParameterOptions, Resources.Ribbon_Cloud_Button_Tooltip, false);
            allCompanyPropertiesRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Ribbon_AllCloudProperties_Button_Name, "CompanyProperties", new RibbonSplitButtonCommandHandler(), allCompanyCommandParameterOptions, Resources.Ribbon_AllCloudProperties_Button_Tooltip);
            companyFillPatternsRibbonButton = ribbonHelpers.CreateRibbonButtonData(FillPattern, "Fill_patterns_manage", new RibbonSplitButtonCommandHandler(), companyFillPatternsCommandParameterOptions, GetMenuToolTip(FillPattern.ToLower(), false));
            companyLineStylesRibbonButton = ribbonHelpers.CreateRibbonButtonData(LineStyles, "LineStyles", new RibbonSplitButtonCommandHandler(), companyLineStylesCommandParameterOptions, GetMenuToolTip(LineStyles.ToLower(), false));
            companyLinePatternsRibbonButton = ribbonHelpers.CreateRibbonButtonData(LinePattern, "Line_patterns_manage", new RibbonSplitButtonCommandHandler(), companyLinePatternsCommandParameterOptions, GetMenuToolTip(LinePattern.ToLower(), false));
            companySystemFamilyTypesRibbonButton = ribbonHelpers.CreateRibbonButtonData(SystemFamilyType, "SystemFamilyTypes", new RibbonSplitButtonCommandHandler(), companySystemFamilyTypesCommandParameterOptions, GetMenuToolTip(SystemFamilyType.ToLower(), false));
            companyViewFiltersRibbonButton = ribbonHelpers.CreateRibbonButtonData(ViewFilters, "ViewFilter", new RibbonSplitButtonCommandHandler(), companyViewFiltersCommandParameterOptions, GetMenuToolTip(ViewFilters.ToLower(), false));
            companySharedParametersRibbonButton = ribbonHelpers.CreateRibbonButtonData(SharedParameters, "SharedParameter", new RibbonSplitButtonCommandHandler(), companySharedParametersCommandParameterOptions, GetMenuToolTip(SharedParameters.ToLower(), false));

            // The same right-to-left chain copies the company split button's visibility to its
            // seven items.
            companyFillPatternsRibbonButton.IsVisible = allCompanyPropertiesRibbonButton.IsVisible = companyLineStylesRibbonButton.IsVisible =
                companyLinePatternsRibbonButton.IsVisible = companySystemFamilyTypesRibbonButton.IsVisible =
                    companyViewFiltersRibbonButton.IsVisible = companySharedParametersRibbonButton.IsVisible =
                        companyRibbonSplitButton.IsVisible;

            // The order is the all-properties entry, a separator, then the same six types in the
            // same order as the project list.
            companyRibbonSplitButton.Items.Add(allCompanyPropertiesRibbonButton);
            companyRibbonSplitButton.Items.Add(ribbonHelpers.AddRibbonButtonSeparator());

            companyRibbonSplitButton.Items.Add(companyFillPatternsRibbonButton);
            companyRibbonSplitButton.Items.Add(companyLinePatternsRibbonButton);
            companyRibbonSplitButton.Items.Add(companyLineStylesRibbonButton);
            companyRibbonSplitButton.Items.Add(companySharedParametersRibbonButton);
            companyRibbonSplitButton.Items.Add(companySystemFamilyTypesRibbonButton);
            companyRibbonSplitButton.Items.Add(companyViewFiltersRibbonButton);

            // The company split button goes into the properties panel after the project one, so it
            // sits to its right.
            propertiesPanelSource.Items.Add(companyRibbonSplitButton);

            #endregion

            #region Protection and SafeGuard Caption Ribbon Split Button Reference Items

            projectSettingsCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.FileSettings };
            pinProtectionCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ProtectedPins };
            protectedFamiliesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.FamilyEditingProtection };
            protectedTypesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.TypeProtection };
            protectedTemplatesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.TemplateProtection };
            protectedViewFiltersCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ViewFilterProtection };
            protectedMirrorFamiliesCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.MirrorProtection };
            viewportToolCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ViewportTool };
            parameterPromptCommandParameterOptions = new RibbonButtonCommandParameterOptions() { RibbonSplitButtonCommandType = GuardianRibbonButtonCommandType.ParameterPrompt };

            #endregion

            #region Split Button Settings Tools

            // The header uses the same image, options and tooltip as the first item in its list.
            protectionRibbonSplitButton = ribbonHelpers.CreateRibbonSplitButtonData(Resources.Common_FileSettings, "projectSettingsNew",
                            new RibbonSplitButtonCommandHandler(),
                            projectSettingsCommandParameterOptions, Resources.Common_ProjectSettingTooltip, false);
            projectSettingsRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ProjectSettings, "projectSettingsNew", new RibbonSplitButtonCommandHandler(), projectSettingsCommandParameterOptions, Resources.Common_ProjectSettingTooltip);
            protectedPinRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ProtectedPins, "ProtectedPins", new RibbonSplitButtonCommandHandler(), pinProtectionCommandParameterOptions, Resources.Ribbon_ProtectedPins_Button_Tooltip);
            protectedFamiliesRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ProtectedFamilies, "protected-families", new RibbonSplitButtonCommandHandler(), protectedFamiliesCommandParameterOptions, Resources.Ribbon_ProtectedFamilies_Button_Tooltip);
            protectedTypesRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ProtectedTypes, "protected-types", new RibbonSplitButtonCommandHandler(), protectedTypesCommandParameterOptions, Resources.Ribbon_ProtectedTypes_Button_Tooltip);
            protectedTemplatesRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ProtectedTemplates, "protected-templates", new RibbonSplitButtonCommandHandler(), protectedTemplatesCommandParameterOptions, Resources.Ribbon_ProtectedTemplates_Button_Tooltip);
            protectedViewFiltersRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ProtectedViewFilters, "protected-viewfilters", new RibbonSplitButtonCommandHandler(), protectedViewFiltersCommandParameterOptions, Resources.Ribbon_ProtectedViewFilters_Button_Tooltip);
            protectedMirrorFamiliesRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_MirrorProtection, "mirror-protection", new RibbonSplitButtonCommandHandler(), protectedMirrorFamiliesCommandParameterOptions, Resources.Ribbon_MirronProtection_Button_Tooltip);
            viewportToolRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ViewportSelection, "viewport-selection", new RibbonSplitButtonCommandHandler(), viewportToolCommandParameterOptions, Resources.Ribbon_ViewportSelection_Button_Tooltip);
            paramPromptToolRibbonButton = ribbonHelpers.CreateRibbonButtonData(Resources.Common_ParameterPrompts, "param-selection", new RibbonSplitButtonCommandHandler(), parameterPromptCommandParameterOptions, Resources.Ribbon_ParameterPrompts_Button_Tooltip);

            // Separators split the list into three groups: project settings, protections, then the
            // prompt and viewport tools.
            protectionRibbonSplitButton.Items.Add(projectSettingsRibbonButton);

            protectionRibbonSplitButton.Items.Add(ribbonHelpers.AddRibbonButtonSeparator());

            protectionRibbonSplitButton.Items.Add(protectedMirrorFamiliesRibbonButton);
            protectionRibbonSplitButton.Items.Add(protectedPinRibbonButton);

            protectionRibbonSplitButton.Items.Add(protectedFamiliesRibbonButton);
            protectionRibbonSplitButton.Items.Add(protectedTypesRibbonButton);
            protectionRibbonSplitButton.Items.Add(protectedViewFiltersRibbonButton);
            protectionRibbonSplitButton.Items.Add(protectedTemplatesRibbonButton);

            protectionRibbonSplitButton.Items.Add(ribbonHelpers.AddRibbonButtonSeparator());

            protectionRibbonSplitButton.Items.Add(paramPromptToolRibbonButton);
            protectionRibbonSplitButton.Items.Add(viewportToolRibbonButton);

            // The protection split button goes into the project panel, so that panel's source must
            // have been found.
            projectPanelSource.Items.Add(protectionRibbonSplitButton);

            #endregion
            #endregion

            #region Guardian Ribbon Panel

            // A hidden placeholder is made first in the guardian panel and is bound to
            // DoNothingCommand. It is not stored in any field.
            ribbonHelpers.CreatePushButton(guardianPanel, "SettingsHidden", "GuardianLogo", "Revit.Commands.DoNothingCommand", Resources.Common_Ribbon_SettingsDropdownTooltip, "").Visible = false;

            // The register button starts hidden. Its AvailabilityClassName names an
            // IExternalCommandAvailability class that Revit asks whether the button is enabled.
            registerProjectPushButton = ribbonHelpers.CreatePushButton(guardianPanel, Resources.Common_RegisterProject, "registerProjectNew", "Revit.Commands.RegisterProjectCommand", Resources.ProjectsView_RegisterCurrentProjectTooltip, "");
            registerProjectPushButton.Visible = false;

            registerProjectPushButton.AvailabilityClassName = AvailableOnlyToAdminsWithActiveFeature;

            // The family register button follows the same pattern: hidden, with the same admin
            // availability class.
            registerFamilyPushButton = ribbonHelpers.CreatePushButton(guardianPanel, Resources.Common_RegisterFamily, "registerFamily", "Revit.Commands.RegisterFamilyCommand", Resources.ProjectsView_RegisterCurrentFamilyTooltip, "");
            registerFamilyPushButton.Visible = false;

            registerFamilyPushButton.AvailabilityClassName = AvailableOnlyToAdminsWithActiveFeature;

            var viewBroadcastMessagePushButtonData = ribbonHelpers.CreatePushButtonData(Resources.BroadcastMessage_RibbonSplitButton_ViewMessages, "NewViewMessage", "Revit.Commands.ViewBroadcastMessageCommand", Resources.BroadcastMessage_RibbonSplitButton_ViewMessages, "", "");
            var sendBroadcastMessagePushButtonData = ribbonHelpers.CreatePushButtonData(Resources.BroadcastMessage_RibbonSplitButton_SendMessage, "NewSendMessage", "Revit.Commands.BroadcastSendMessageCommand", Resources.BroadcastMessage_RibbonSplitButton_SendMessage, "", "");

            messagesRibbonSplitButton = ribbonHelpers.CreateSplitButton(guardianPanel, ListUtils.New(new[] { sendBroadcastMessagePushButtonData }));
            // A SplitButton is a PulldownButton in the Revit API, so these casts give access to
            // GetItems and AddPushButton.
            sendMessageRibbonButton = ((PulldownButton)messagesRibbonSplitButton).GetItems().FirstOrDefault();
            // Sending and viewing messages use different availability classes, so each has its own
            // enable rule.
            sendMessageRibbonButton.AvailabilityClassName = AvailabilityForSendMessage;
            viewMessagesRibbonButton = ((PulldownButton)messagesRibbonSplitButton).AddPushButton(viewBroadcastMessagePushButtonData);
            // The view item, added second, takes the license-authorized availability class.
            viewMessagesRibbonButton.AvailabilityClassName = AvailableOnlyIfLicenseAuthorized;

            //Steps to add settings control
            settingsPullDownButton = guardianPanel.AddItem(new PulldownButtonData("PullSettings", Resources.Common_Ribbon_SettingsDropdown)) as PulldownButton;
            // The tooltip and images are set after AddItem, on the returned pulldown button.
            settingsPullDownButton.ToolTip = Resources.Common_Ribbon_SettingsDropdownTooltip;
            try
            {
                // An image load failure is swallowed here, so a missing icon does not reach the
                // outer catch and end startup.
                settingsPullDownButton.Image = BitmapSourceUtils.CreateFromResource("GuardianLogo16.png");
                settingsPullDownButton.LargeImage = BitmapSourceUtils.CreateFromResource("GuardianLogo32.png");
            }
            catch { /*No Image Just nothing*/}
            // The same help object is shared with the pulldown items below.
            settingsPullDownButton.SetContextualHelp(help);
            #region Email Settings Elements
            var mappingsPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_MappingConfigurations, "mapNode", "Revit.Commands.MappingConfigurationCommand", Resources.Ribbon_MappingRules_Button_Tooltip, "", "");
            mappingsPushButtonData.SetContextualHelp(help);
            var mappingsDisabledPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_MappingRules, "mapNode", "Revit.Commands.MappingConfigurationCommand", Resources.Ribbon_MappingRules_Button_Tooltip, "", Resources.Common_MappingConfigurations);
            mappingsPushButtonData.SetContextualHelp(help);
            #endregion

            #region Admin Extra Settings Elements
            // This is the first admin-only item and opens the pulldown list.
            var projectsPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_ProjectsDialog, "skyline", "Revit.Commands.ProjectsDialogCommand", Resources.Ribbon_Projects_Button_Tooltip, "", "");
            projectsPushButtonData.SetContextualHelp(help);

            var userOverridesPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_UserOverrides, "userOverride", "Revit.Commands.UserOverridesCommand", Resources.Ribbon_UserOverrides_Tooltip, "", "");
            userOverridesPushButtonData.SetContextualHelp(help);

            var generateOTPPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_OnetimePassword, "oneTimePassword", "Revit.Commands.GenerateOTPCommand", Resources.Ribbon_GenerateOTP_Tooltip, "", "");
            generateOTPPushButtonData.SetContextualHelp(help);

            var projectConfigSettingPushButtonData =
                ribbonHelpers.CreatePushButtonData(Resources.Common_ProjectConfigurations, "projectConfig", "Revit.Commands.ProjectConfigCommand", Resources.Ribbon_ProjectConfigurations_Tooltip, "", "");
            projectConfigSettingPushButtonData.SetContextualHelp(help);
            #endregion
            #region Regular Extra Settings Elements
            var companySettingsPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_CompanySettings, "companySettings", "Revit.Commands.CompanySettingsCommand", Resources.Ribbon_CompanySettings_Button_Tooltip, "", "");
            companySettingsPushButtonData.SetContextualHelp(help);

            // Its label, image, command and tooltip come from members rather than resource
            // strings.
            var worksetManagerPushButtonData = ribbonHelpers.CreatePushButtonData(WorksetManagerTargetName, WorksetManagerTargetImage, WorksetManagerTargetCommand, WorksetmanagerTargetTooltip, "", "");
            worksetManagerPushButtonData.SetContextualHelp(help);
            #endregion
            #region Common Settings Elements
            // About has its own availability class, unlike the other common items.
            var aboutPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_About, "GuardianLogo", "Revit.Commands.AboutCommand", Resources.Ribbon_About_Button_Tooltip, "", "");
                aboutPushButtonData.SetContextualHelp(help);

                // The license item is always available, and the button created from it is not kept
                // in a field.
                var licensePushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_Licensing, "key", "Revit.Commands.LicenseCommand", Resources.Ribbon_Licensing_Button_Tooltip, "", "");
                licensePushButtonData.SetContextualHelp(help);
            #endregion

            //Prevent push buttons to be clickable before Framework conditions is set
            projectsPushButtonData.AvailabilityClassName
                = generateOTPPushButtonData.AvailabilityClassName
                    = userOverridesPushButtonData.AvailabilityClassName = AvailableOnlyToAdmins;
            // The workset manager and both mapping items use the availability class named
            // AvailabilityAlways.
            worksetManagerPushButtonData.AvailabilityClassName = AvailabilityAlways;
            mappingsPushButtonData.AvailabilityClassName = AvailabilityAlways;
            mappingsDisabledPushButtonData.AvailabilityClassName = AvailabilityAlways;

            // Company settings has its own availability class, separate from the admin one.
            companySettingsPushButtonData.AvailabilityClassName = AvailableOnlyToCompanyAdmins;
            aboutPushButtonData.AvailabilityClassName = AvailabilityAboutUs;
            licensePushButtonData.AvailabilityClassName = AvailabilityAlways;

            // Project configuration gets the same admin-only class as the projects, OTP and
            // overrides items.
            projectConfigSettingPushButtonData.AvailabilityClassName = AvailableOnlyToAdmins;

            // The pulldown order is: projects; OTP and overrides; company settings, both mappings,
            // project config and workset manager; then about and licensing. Each group is
            // separated from the next.
            projectsPushButton = settingsPullDownButton.AddPushButton(projectsPushButtonData);
            settingsPullDownButton.AddSeparator();
            generateOTPPushButton = settingsPullDownButton.AddPushButton(generateOTPPushButtonData);
            userOverridesPushButton = settingsPullDownButton.AddPushButton(userOverridesPushButtonData);
            settingsPullDownButton.AddSeparator();
            companySettingsPushButton = settingsPullDownButton.AddPushButton(companySettingsPushButtonData);
            mappingsPushButton = settingsPullDownButton.AddPushButton(mappingsPushButtonData);
            mappingsDisabledPushButton = settingsPullDownButton.AddPushButton(mappingsDisabledPushButtonData);
            // Both mapping variants are kept in fields. One starts hidden, and the other starts
            // visible but disabled.
            mappingsPushButton.Visible = false;
            mappingsDisabledPushButton.Enabled = false;
            settingsPushButton = settingsPullDownButton.AddPushButton(projectConfigSettingPushButtonData);
            worksetManagerPushButton = settingsPullDownButton.AddPushButton(worksetManagerPushButtonData);
            // The workset manager is made visible explicitly, unlike the five items hidden just
            // below.
            worksetManagerPushButton.Visible = true;
            settingsPullDownButton.AddSeparator();
            aboutPushButton = settingsPullDownButton.AddPushButton(aboutPushButtonData);
            settingsPullDownButton.AddPushButton(licensePushButtonData);

            //Hide until support setup is complete
            projectsPushButton.Visible = generateOTPPushButton.Visible = userOverridesPushButton.Visible
                    = companySettingsPushButton.Visible = settingsPushButton.Visible = false;
            #endregion

            #region Control Events For The Application
            // Application events are registered only after every ribbon field above has been
            // assigned.
            RegisterControlledApplicationEvents(app);
            #endregion

            #region Project Central and Pause Button Logics

            //Steps to Add Project Central
            AddProjectCentralToggleButton(ribbonHelpers, projectPanelSource);

            //Create a Pause Button, with callback to MultiOptionPullDownRibbonButton
            var pullDownRibbonButton = new MultiOptionPullDownRibbonButton(pauseCommandParameterOptions);
            // The pause button is built from pauseCommandParameterOptions, which is not assigned
            // in this method. It is added to the project panel after the project central toggle.
            pauseButton = pullDownRibbonButton.CreatePauseButton("PauseButton",
                Resources.RevitRibbon_Pause_Caption, Resources.RevitRibbon_Pause_Tooltip, "onLight");

            //Steps to Add Pause Button
            projectPanelSource.Items.Add(pauseButton);
            #endregion


            #region Help Panel
            // All three help buttons use the admin-with-active-feature availability class.
            var resourcesPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_Resources, "Book", "Revit.Commands.OpenKnowledgeBaseURLCommand", Resources.Ribbon_HelpPanel_Resources_ToolTip, "", "");
            resourcesPushButtonData.AvailabilityClassName = AvailableOnlyToAdminsWithActiveFeature;

            var youtubePushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_YouTube, "YouTube", "Revit.Commands.OpenYouTubeChannelCommand", Resources.Ribbon_HelpPanel_YouTube_ToolTip, "", "");
            youtubePushButtonData.AvailabilityClassName = AvailableOnlyToAdminsWithActiveFeature;

            var contactSupportPushButtonData = ribbonHelpers.CreatePushButtonData(Resources.Common_Support, "Email", "Revit.Commands.ContactMailCommand", Resources.Ribbon_HelpPanel_Support_ToolTip, "", "");
            contactSupportPushButtonData.AvailabilityClassName = AvailableOnlyToAdminsWithActiveFeature;

            // AddStackedItems places the three items in one column. The returned list is kept in a
            // field.
            helpPanelRibbonButtons = helpPanel.AddStackedItems(resourcesPushButtonData, youtubePushButtonData, contactSupportPushButtonData);

            #endregion
            #region Developer Controls Panel

            // The "\n" splits the caption over two lines. The button is shown only when
            // IsSecretModeOn is true.
            signalRMonitorPushButton = ribbonHelpers.CreatePushButton(devToolsPanel, "SignalR\nMonitor", "ProjectCentral", "Revit.Commands.SignalRMonitorCommand", "DEV Mode SignalR monitor", "");
            signalRMonitorPushButton.AvailabilityClassName = AvailabilityAlways;
            signalRMonitorPushButton.Visible = IsSecretModeOn;

            // The second developer button follows the same visibility rule as the first.
            syncTrafficDevConsolePushButton = ribbonHelpers.CreatePushButton(devToolsPanel, "Sync Traffic\nLogs", "gear", "Revit.Commands.SyncTrafficDevLogsCommand", "DEV Mode Sync Traffic Logs", "");
            syncTrafficDevConsolePushButton.AvailabilityClassName = AvailabilityAlways;
            syncTrafficDevConsolePushButton.Visible = IsSecretModeOn;

            #endregion

            #region Notification Features
            // The notification manager is given the guardian panel after that panel is filled.
            var notification = new NotificationManager();
            notification.UpdateService(guardianPanel);
            #endregion

            #region Guardian Framework & Processes Condition Set

            // License-based visibility is applied only after every button it may touch has been
            // created.
            SetCommandButtonVisibilityForLicense();
            // Command intervention is set up with the same UIControlledApplication and before the
            // ribbon tab hooks.
            GuardianCommandIntervention.Instance.Setup(app);
            // The ribbon tab hooks run after every panel and item exists.
            HookEventsToRibbonTabsForIntervention();

            if (ribbonSplitButtonCommandBindingEvent == null)
            {
                ribbonSplitButtonCommandBindingEvent = ExternalEvent.CreateJournalable(
                new RibbonSplitButtonCommandBindingExternalEvent()
                );

            }
            #endregion

            // Updaters are registered after the ribbon is complete.
            RegisterUpdaters(app);
            // Theme icons are updated last among the ribbon steps, once every button has been
            // created.
            UpdateIconsForTheme();

            // This is the final step. A throw here still returns Failed, even though the whole
            // ribbon has already been added.
            NetworkUtils.EnsureInternetConnectivity();
        }
        catch (Exception ex)
        {
            // The full exception text goes to the trace listeners. Nothing else reports it.
            Trace.TraceError(ex.ToString());
            // Ribbon items and services created before the failing step are not removed.
            return Result.Failed;
        }

        // This is reached only when setup finished.
        return Result.Succeeded;
    }
}
