/*
 * Sets which of the add-in's Revit ribbon controls are visible, based on static license state,
 * workspace settings and rights on the active document. The main routine picks one of three tiers:
 * full admin, project admin, or neither. It sets each ribbon field that exists for that tier, then
 * works out access to the pause control and tidies the separators in the settings menu. Last, it
 * hides panels that have no visible item left. The file also switches between the enabled and
 * disabled mapping buttons, toggles the developer tools when secret mode changes, and schedules
 * clock calibration at startup.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Soap.Events.General;
using Soap.Mapping;
using Soap.Models;
using Soap.Prism.Events;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        #region properties

        /// <summary>
        /// Sets the visibility of guardian icons that depends on license
        /// </summary>
        public static void SetCommandButtonVisibilityForLicense()
        {
            // Local helper that shows the panel when at least one item in its source is visible;
            // an empty Items collection hides it, and when either argument is null the panel keeps
            // whatever state it had.
            void hidePanelIfNoVisibleItem(Autodesk.Revit.UI.RibbonPanel panel, Autodesk.Windows.RibbonPanelSource panelSource)
            {
                if (panel != null && panelSource != null)
                {
                    panel.Visible = panelSource.Items.Any(x => x.IsVisible);
                }
            }

            void setVisibilityOfSettingsSeparator()
            {
                try
                {
                    // The split button is found by matching item text to the pull-down's ItemText;
                    // if nothing matches, settingsButton is null, the loop throws, and the catch
                    // leaves every separator as it was.
                    var settingsButton = guardianPanelSource.Items.FirstOrDefault(x => x.Text == settingsPullDownButton.ItemText) as Autodesk.Windows.RibbonSplitButton;
                    var toShowSeparator = false;

                    // Items are walked in order, and each separator is shown only if a visible
                    // button came after the previous separator. Example: with [A visible, sep1, B
                    // hidden, sep2], sep1 is shown and sep2 is hidden.
                    foreach (var item in settingsButton.Items)
                    {
                        if (item is Autodesk.Windows.RibbonButton button)
                        {
                            if (button.IsVisible)
                            {
                                toShowSeparator = true;
                            }
                        }
                        else if (item is Autodesk.Windows.RibbonSeparator separator)
                        {
                            separator.IsVisible = toShowSeparator;
                            // Resetting the flag makes each separator judge only the buttons in
                            // its own group, not buttons seen before an earlier separator.
                            toShowSeparator = false;
                        }
                    }
                }
                catch
                {
                    // Silence exceptions here
                }
            }

            // These start empty and are filled only by branches that need them, so the shared
            // pause check further down can reuse a value that was already fetched.
            WorkspaceInfo workspaceInfo = null;
            string soapDocumentCookie = string.Empty;

            // check licence is initailzed and Logged user is exists.
            if (IsLicenseInitialized && (LicenseInfo?.IsAdminLogged ?? false))
            {
                // Full admins get every managed control shown, whatever document is active.
                if (projectsPushButton != null)
                {
                    projectsPushButton.Visible = true;
                }
                if (generateOTPPushButton != null)
                {
                    generateOTPPushButton.Visible = true;
                }
                if (userOverridesPushButton != null)
                {
                    userOverridesPushButton.Visible = true;
                }
                if (worksetManagerPushButton != null)
                {
                    worksetManagerPushButton.Visible = true;
                }
                if (companySettingsPushButton != null)
                {
                    companySettingsPushButton.Visible = true;
                }
                if (settingsPushButton != null)
                {
                    settingsPushButton.Visible = true; // Lock Settings
                }
                if (projectRibbonSplitButton != null)
                {
                    projectRibbonSplitButton.IsVisible = true; //Project protection
                }
                if (protectionRibbonSplitButton != null)
                {
                    protectionRibbonSplitButton.IsVisible = true; //Property protection
                }
                if (projectCentralToggleButton != null)
                {
                    projectCentralToggleButton.IsVisible = true;
                }
                if (helpPanel != null)
                {
                    helpPanel.Visible = true;
                }
                if (protectedPinRibbonButton != null)
                {
                    protectedPinRibbonButton.IsVisible = true;
                }
                if (updatePluginPushButton != null)
                {
                    updatePluginPushButton.Visible = true;
                }
            }
            // check licence is initailzed and Logged user is exists and is project admin.
            else if (IsLicenseInitialized && (LicenseInfo?.IsProjectAdminLogged ?? false))
            {
                // The project-admin tier shows the management tools but never company settings;
                // the protection and update controls depend on rights for the active document.
                if (projectsPushButton != null)
                {
                    projectsPushButton.Visible = true;
                }
                if (generateOTPPushButton != null)
                {
                    generateOTPPushButton.Visible = true;
                }
                if (userOverridesPushButton != null)
                {
                    userOverridesPushButton.Visible = true;
                }
                if (worksetManagerPushButton != null)
                {
                    worksetManagerPushButton.Visible = true;
                }
                // The extra Visible test only skips a redundant write; the end state is the same
                // as an unconditional hide.
                if (companySettingsPushButton != null && companySettingsPushButton.Visible)
                {
                    companySettingsPushButton.Visible = false;
                }
                if (projectCentralToggleButton != null)
                {
                    projectCentralToggleButton.IsVisible = true;
                }
                if (settingsPushButton != null)
                {
                    settingsPushButton.Visible = true;
                }
                if (helpPanel != null)
                {
                    helpPanel.Visible = true;
                }

                // Get the project cookie coresponding to the active document
                soapDocumentCookie = MappingHelper.GetSoapDocumentCookie(ActiveViewDocument);

                // Rights are checked against the cookie of the active view's document, so a
                // project admin can see different buttons after switching documents once this
                // routine runs again.
                var canManageCurrentProject = RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie);

                if (canManageCurrentProject)
                {
                    if (projectRibbonSplitButton != null)
                    {
                        projectRibbonSplitButton.IsVisible = true;
                    }
                    if (protectionRibbonSplitButton != null)
                    {
                        protectionRibbonSplitButton.IsVisible = true;
                    }
                    if (protectedPinRibbonButton != null)
                    {
                        protectedPinRibbonButton.IsVisible = true;
                    }
                    if (updatePluginPushButton != null)
                    {
                        updatePluginPushButton.Visible = true;
                    }
                }
                else
                {
                    // Hide the admin buttons if the user doesn't have prvilege for current project
                    if (projectRibbonSplitButton != null)
                    {
                        // Each control is hidden explicitly, because a previous run for another
                        // document may have shown it.
                        projectRibbonSplitButton.IsVisible = false;
                    }
                    if (protectionRibbonSplitButton != null)
                    {
                        protectionRibbonSplitButton.IsVisible = false;
                    }
                    if (protectedPinRibbonButton != null)
                    {
                        protectedPinRibbonButton.IsVisible = false;
                    }
                    if (updatePluginPushButton != null)
                    {
                        updatePluginPushButton.Visible = false;
                    }
                }
            }
            else
            {
                // if both of above two if checks fails
                // this will be a user with no licence

                if (worksetManagerPushButton != null)
                {
                    // Users with neither admin role keep the workset manager; every other control
                    // is hidden unless a workspace setting turns it on.
                    worksetManagerPushButton.Visible = true;
                }

                if (projectsPushButton != null)
                {
                    projectsPushButton.Visible = false;
                }
                if (generateOTPPushButton != null)
                {
                    generateOTPPushButton.Visible = false;
                }
                if (userOverridesPushButton != null)
                {
                    userOverridesPushButton.Visible = false;
                }
                if (companySettingsPushButton != null)
                {
                    companySettingsPushButton.Visible = false;
                }
                if (settingsPushButton != null)
                {
                    settingsPushButton.Visible = false;
                }
                if (projectRibbonSplitButton != null)
                {
                    projectRibbonSplitButton.IsVisible = false;
                }
                if (protectionRibbonSplitButton != null)
                {
                    protectionRibbonSplitButton.IsVisible = false;
                }
                if (projectCentralToggleButton != null)
                {
                    // If the workspace info or any nested setting is null, the result is false and
                    // the toggle is hidden.
                    projectCentralToggleButton.IsVisible =
                        RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.CustomInteractionSettings?.EnableProjectCentralAccessSettings ?? false;
                }
                if (protectedPinRibbonButton != null)
                {
                    protectedPinRibbonButton.IsVisible = false;
                }
                if (updatePluginPushButton != null)
                {
                    // This also caches workspaceInfo, so the shared pause check further down does
                    // not fetch it again.
                    workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                    // A missing workspace info or setting counts as "admins only", so the update
                    // button appears only when the setting is explicitly false.
                    if (!(workspaceInfo?.ShowUpdateNotificationToAdminsOnly ?? true))
                    {
                        updatePluginPushButton.Visible = true;
                    }
                    else
                    {
                        updatePluginPushButton.Visible = false;
                    }
                }
                if (helpPanel != null)
                {
                    helpPanel.Visible = false;
                }
            }

            // The company split button is shown in all three tiers.
            if (companyRibbonSplitButton != null)
            {
                companyRibbonSplitButton.IsVisible = true;
            }

            if (workspaceInfo == null)
            {
                // Only fetch it once
                workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            }
            // Only the project-admin branch fills the cookie, so the other two tiers look it up
            // here.
            if (string.IsNullOrEmpty(soapDocumentCookie))
            {
                // Only fetch it once
                soapDocumentCookie = MappingHelper.GetSoapDocumentCookie(ActiveViewDocument);
            }

            // Pause is allowed when the workspace lets everyone pause or the user has admin rights
            // on this document. Example: if the setting is false and the user has no project
            // rights, the button is hidden, even for a full admin.
            var userHasPrivilegesToPause = (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.PauseGuardianProtection ?? false)
                || RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie);

            if (userHasPrivilegesToPause)
            {
                if (pauseButton != null)
                {
                    pauseButton.IsVisible = true;
                }
            }
            else if (pauseButton != null)
            {
                pauseButton.IsVisible = false;
            }

            // Adjust visibility of the separator between Lock Settings and other Guardian tools button
            setVisibilityOfSettingsSeparator();

            //hide the panel if there are no command buttons visible
            hidePanelIfNoVisibleItem(propertiesPanel, propertiesPanelSource);
            // Panel hiding runs last because it reads the IsVisible values that every step above
            // has just set.
            hidePanelIfNoVisibleItem(projectPanel, projectPanelSource);
            hidePanelIfNoVisibleItem(guardianPanel, guardianPanelSource);
            hidePanelIfNoVisibleItem(devToolsPanel, devToolsPanelSource);
        }

        /// <summary>
        /// Toggle the visibility of the "Mapping Configuration (Enabled)" ribbon button
        /// </summary>
        /// <param name="showActiveMappingButton"></param>
        public static void ShowEnabledOrDisabledMappingButton(bool showActiveMappingButton)
        {
            // update the visibility toggle
            mappingsDisabledPushButton.Visible = !(mappingsPushButton.Visible = showActiveMappingButton);
        }

        /// <summary>
        /// Sets the tooltip on the disabled-mapping button only; a null or empty tooltip falls back
        /// to the active-mapping resource text, and the call does nothing when that button is null.
        /// </summary>
        public static void SetMappingButtonTooltip(string tooltip)
        {
            if (mappingsDisabledPushButton != null)
            {
                if (string.IsNullOrEmpty(tooltip))
                {
                    tooltip = Resources.RevitRibbon_MappingConfiguration_Tooltip_Active;
                }
                mappingsDisabledPushButton.ToolTip = tooltip;
            }
        }

        /// <summary>
        /// Button visibility is updated before SecretModeChangedEvent is published.
        /// </summary>
        public static void HandleSecretModeChanged()
        {
            RefreshDevModeDependentButtonVisibility();
            EventAggregator.GetEvent<SecretModeChangedEvent>().Publish();
        }

        public static void RefreshDevModeDependentButtonVisibility()
        {
            // These developer tools and their panel are visible only while secret mode is on; the
            // three fields must be non-null.
            signalRMonitorPushButton.Visible = IsSecretModeOn;
            syncTrafficDevConsolePushButton.Visible = IsSecretModeOn;
            devToolsPanel.Visible = IsSecretModeOn;
        }

        #endregion

        #region methods

        /// <summary>
        /// Formats menuName into the project template, or into the cloud template when isProject is
        /// false; callers that omit the flag get the project template.
        /// </summary>
        private string GetMenuToolTip(string menuName, bool isProject = true)
        {
            string toolTip = string.Empty;
            if (isProject)
            {
                toolTip = string.Format(ProjectMenuToolTip, menuName);
            }
            else
            {
                toolTip = string.Format(CloudMenuToolTip, menuName);
            }
            return toolTip;
        }

        #endregion
        /// <summary>
        /// Static, so every member of this partial class shares one value, whether set at startup
        /// or elsewhere.
        /// </summary>
        internal static ControlledApplication RevitControllerApp { get; set; }

        #region EventHandlers

        private void EnsureLicenseValidationForAPI(GuardianStartupEventArgs args)
        {
        }

        /// <summary>
        /// Subscribes the licence validation handler to the Guardian startup event.
        /// </summary>
        [Obsolete]
        private void ExecuteGuardianStartupEvent()
        {
            // The handler is subscribed with the flag set to true; the method itself is marked
            // Obsolete, so callers get a compiler warning.
            EventAggregator.GetEvent<GuardianStartupEvent>().Subscribe(EnsureLicenseValidationForAPI, true);
        }

        private void InitializeCalibrate(OperationTracker ot)
        {
            // Calibration runs in a continuation about five seconds after this call returns, so
            // startup is not blocked; the task is discarded, so the caller never sees exceptions
            // thrown inside it.
            Task.Delay(5000).ContinueWith(x =>
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Calibrating local clock on startup", () => ot);
                // The tracker that was passed in is forwarded to the calibration, tying that work
                // to the same operation as the log entry above.
                LocalClock.Instance.Calibrate(ot.Forward());
            });
        }

        #endregion
    }
}
