/*
 * Handles the Revit application lifecycle for this part of SoapApplication. It detects viewer-mode
 * launches, subscribes to Revit document, dialog, view and theme events, and tears everything down
 * on shutdown. When the UI theme changes, it swaps each stored ribbon button's images between
 * their plain and "Dark_" resource variants. While Soap processes or scans families, it can
 * dismiss child dialogs. It also pauses updaters during reload-latest and logs save activity. Most
 * handlers first check LicenseInfo_IsAuthorized, and they catch exceptions and log or discard them
 * so that none escapes into Revit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Windows;
using Soap.Revit.Updaters;

using Autodesk.Revit.UI.Selection;
using Soap.Revit.UI;
using Soap.Windows.Win32;
using LocalClock = Soap.Utils.LocalClock;
using Soap.SyncTrafficManager.Managers;
using Soap.Extensions;

namespace Soap.Revit.Applications
{
    /// <summary>
    /// Core class responsible for the startup of Soap in Revit.
    /// Realize the Interface << IExternalApplication >> according to Revit API naming conventions
    /// </summary>
    public partial class SoapApplication : IExternalApplication
    {
        #region ExternalApplication

        /// <summary>
        /// Checks if OnStartup is being called because Revit is opened in viewer mode
        /// </summary>
        private bool CheckIfRevitOpenedInViewerMode()
        {
            // Reads the process command line, so the result is the same however many times it is
            // called in one session.
            var startupArgs = Environment.GetCommandLineArgs();

            // Contains on a string array uses exact, case-sensitive equality, so only a separate
            // "/viewer" argument counts; "/Viewer" or "/viewer:x" would not match.
            if (startupArgs != null && startupArgs.Any() && startupArgs.Contains("/viewer"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves the "Add-Ins" Ribbon tab, which is where the Soap UI (Ribbon) is drawn
        /// </summary>
        private static RibbonTab getAddInRibbonTab()
        {
            // Every Ribbon Tab in a Revit session has an Id property, and the Id for the "Add-Ins" Ribbon Tab is "Add-Ins"
            return ComponentManager.Ribbon.Tabs.FirstOrDefault(x => x.Id == "Add-Ins");
        }

        /// <summary>
        /// Returns null when no tab has that Id, so callers must handle a missing tab.
        /// </summary>
        private static void LoadSignalRDllFirst(Utils.OperationTracker ot)
        {
            try
            {
                // Resolving the type forces the runtime to load the SignalR client assembly now
                // rather than on first use. The local variable itself is not used.
                var assembly = typeof(Microsoft.AspNet.SignalR.Client.HubConnection).Assembly;
            }
            catch (Exception ex)
            {
                // A load failure is written to both the sync manager log and the diagnostic log.
                // Startup is not interrupted.
                ClientSyncManager.Instance.AddLog(ot, nameof(LoadSignalRDllFirst), $"Error in Load of SignalR DLL, Error : {ex.AllDetails()}");
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Error in Load of SignalR DLL, Error : {ex.AllDetails()}"; }, () => { return ot; });
            }
        }
        #endregion ExternalApplication

        internal static void SetWindowInterceptorHook(UIControlledApplication app)
        {
        }

        /// <summary>
        /// Kept static so that the static ProcessWindowHandler can pass it to DialogCloser.
        /// </summary>
        static IntPtr RevitHandle { get; set; }

        internal static void StopWindowInterceptorHook()
        {
            // Does nothing when no interceptor has been created.
            _windowsInterceptor?.Stop();
        }

        static bool MonitorChildWindows
        {
            get
            {
                // True only while Soap is processing or scanning families. Outside those
                // operations, windows passed to ProcessWindowHandler are ignored.
                return Global.ARE_FAMILY_BEING_PROCESSED_BY_SOAP || Global.ARE_FAMILY_BEING_SCANNED_BY_SOAP;
            }
        }
        private static void ProcessWindowHandler(IntPtr hwnd)
        {
            if (MonitorChildWindows)
            {
                // Creates a DialogCloser targeting the "OK" button of the given window. The
                // instance is not stored anywhere.
                new Windows.DialogCloser(RevitVersionName, "OK", RevitHandle, hwnd);
            }
        }

        #region IExternalApplication Implementation

        /// <summary>
        /// Revit Callback method when Revit Shuts Down
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            // One tracker entry is used for every log written during this shutdown.
            var ot = Utils.OperationTracker.NewEntry();
            try
            {
                // In viewer mode no cleanup runs at all, and Revit is told the shutdown was
                // cancelled.
                if (CheckIfRevitOpenedInViewerMode())
                {
                    return Result.Cancelled;
                }

                // Unauthorized sessions only log and close the session record. They skip unhooking
                // events, ribbon handlers and updaters.
                if (!LicenseInfo_IsAuthorized)
                {
                    Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized("OnShutdown()", ot);
                    RevitSessionLocal.Instance.LogEndOfRevitSessionSynchronously(true, true, false, null);
                    return Result.Succeeded;
                }

                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Revit Shutting down"; });

                // The order here matters: event handlers and updaters are detached first, so none
                // fires while the session is being logged and services are disposed.
                UnregisterControlledApplicationEvents(application);
                if (modifyTab != null)
                {
                    modifyTab.Panels.CollectionChanged -= OnPanelsChanged;
                    ComponentManager.UIElementActivated -= OnRibbonButtonClicked;
                }
                UnregisterUpdaters(application);
                // When shutdown happens through the close command, that pending command is
                // recorded as succeeded so it is not left open in the command log.
                if (CommandMonitor.Instance.IsCloseCommand())
                {
                    CommandMonitor.Instance.NoticeCustomEvent(RevitAPIEventStatus.Succeeded);
                    CommandMonitor.Instance.LogCompletedCommand();
                }
                StopWindowInterceptorHook();
                // The session end is logged synchronously because the process is about to exit and
                // an asynchronous write might not finish.
                RevitSessionLocal.Instance.LogEndOfRevitSessionSynchronously(true, true, false, null);
                LocalClock.Instance.Dispose();
                SystemEventsMethods.Instance.Dispose();
                WindowsToastNotificationService.Shutdown();
            }
            catch (Exception e)
            {
                // Any failure is only logged, and Revit is still told the shutdown succeeded.
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Unhandled Error: {e.AllDetails()}"; }, () => { return ot; });
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// an event that automatically changes icons as the theme changes
        /// </summary>
        private void ChangeIconOnThemeChange(Autodesk.Revit.UI.RibbonButton currentBtn)
        {
            if (currentBtn == null)
            {
                return;
            }
            // If an image is not a BitmapImage, its target name stays empty, and the reload
            // attempt for it below falls into the catch.
            string targetLargeImage = string.Empty, targetImage = string.Empty;

            if (currentBtn.LargeImage is BitmapImage bitmapImage && bitmapImage?.UriSource?.Segments?.Length >= 0)
            {
                // Takes the last URI segment, the file name, e.g. "Settings.png" from a pack URI
                // ending in ".../Settings.png".
                targetLargeImage = bitmapImage.UriSource.Segments.LastOrDefault();
            }

            if (currentBtn.Image is BitmapImage btnImage && btnImage?.UriSource?.Segments?.Length >= 0)
            {
                targetImage = btnImage.UriSource.Segments.LastOrDefault();
            }

            EnsureImageOnThemeChange(ref targetLargeImage, ref targetImage);

            try
            {
                // Each image is loaded in its own try, so a missing resource for one image leaves
                // that image unchanged without affecting the other.
                var largeImageBitmap = Soap.Utils.BitmapSourceUtils.CreateFromResource(targetLargeImage);
                currentBtn.LargeImage = largeImageBitmap;
            }
            catch (Exception) { }
            try
            {
                var imageBitmap = Soap.Utils.BitmapSourceUtils.CreateFromResource(targetImage);
                currentBtn.Image = imageBitmap;
            }
            catch (Exception) { }
        }

        private void ChangeIconOnThemeChange(IList<Autodesk.Revit.UI.RibbonItem> ribbonItems)
        {
            if (ribbonItems != null && ribbonItems.Any())
            {
                // The foreach casts every item to PushButton, so the list must hold only push
                // buttons.
                foreach (PushButton button in ribbonItems)
                {
                    ChangeIconOnThemeChange(button);
                }
            }
        }

        /// <summary>
        /// Same logic as the Revit UI RibbonButton overload, but for Autodesk.Windows ribbon
        /// buttons, which expose their own Image and LargeImage properties.
        /// </summary>
        private void ChangeIconOnThemeChange(Autodesk.Windows.RibbonButton currentBtn)
        {
            if (currentBtn == null)
            {
                return;
            }
            string targetLargeImage = string.Empty, targetImage = string.Empty;

            if (currentBtn.LargeImage is BitmapImage bitmapImage && bitmapImage?.UriSource?.Segments?.Length >= 0)
            {
                targetLargeImage = bitmapImage.UriSource.Segments.LastOrDefault();
            }

            if (currentBtn.Image is BitmapImage btnImage && btnImage?.UriSource?.Segments?.Length >= 0)
            {
                targetImage = btnImage.UriSource.Segments.LastOrDefault();
            }

            EnsureImageOnThemeChange(ref targetLargeImage, ref targetImage);

            try
            {
                var largeImageBitmap = Soap.Utils.BitmapSourceUtils.CreateFromResource(targetLargeImage);
                currentBtn.LargeImage = largeImageBitmap;
            }
            catch (Exception) { }
            try
            {
                var imageBitmap = Soap.Utils.BitmapSourceUtils.CreateFromResource(targetImage);
                currentBtn.Image = imageBitmap;
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Rewrites both names in place so they match the current theme. Empty or whitespace names
        /// are left untouched.
        /// </summary>
        private void EnsureImageOnThemeChange(ref string targetLargeImage, ref string targetImage)
        {
            bool isDarkMode = UIThemeManager.CurrentTheme == UITheme.Dark;

            string keyDarkMode = "Dark_";
            if (!string.IsNullOrWhiteSpace(targetLargeImage))
            {
                // First strips every "Dark_" occurrence so a name always returns to its plain
                // form, e.g. "Dark_Settings.png" becomes "Settings.png" in the light theme.
                targetLargeImage = targetLargeImage.Replace(keyDarkMode, string.Empty);
            }
            if (!string.IsNullOrWhiteSpace(targetImage))
            {
                targetImage = targetImage.Replace(keyDarkMode, string.Empty);
            }

            // and then if the current theme is dark theme we will prepend "Dark_"
            if (isDarkMode)
            {
                // Example in the dark theme: "Settings.png" becomes "Dark_Settings.png". A name
                // that was already dark is not doubled, because the prefix was stripped above.
                if (!string.IsNullOrWhiteSpace(targetLargeImage))
                {
                    targetLargeImage = keyDarkMode + targetLargeImage;
                }
                if (!string.IsNullOrWhiteSpace(targetImage))
                {
                    targetImage = keyDarkMode + targetImage;
                }
            }
        }
        private void App_ThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            try
            {
                // Reacts only to application theme changes. Other theme change types leave the
                // icons as they are.
                if (e != null && e.ThemeChangedType == ThemeType.Application)
                {
                    // Errors are swallowed so that a failed icon refresh never propagates into
                    // Revit's event dispatch.
                    UpdateIconsForTheme();
                }
            }
            catch { }
        }

        private void UpdateIconsForTheme()
        {
            // Any theme other than Dark is treated as Light.
            if (UIThemeManager.CurrentTheme == UITheme.Light)
            {
                CurrentAppUITheme = UI.AppUITheme.Light;
            }
            else if (UIThemeManager.CurrentTheme == UITheme.Dark)
            {
                CurrentAppUITheme = UI.AppUITheme.Dark;
            }
            else
                CurrentAppUITheme = UI.AppUITheme.Light;

            // Each call binds to the ChangeIconOnThemeChange overload matching the field's
            // declared type. A null field is skipped by the null check in the single-button
            // overloads.
            ChangeIconOnThemeChange(projectSettingsRibbonButton);
            ChangeIconOnThemeChange(aboutPushButton);
            ChangeIconOnThemeChange(protectedMirrorFamiliesRibbonButton);
            ChangeIconOnThemeChange(paramPromptToolRibbonButton);
            ChangeIconOnThemeChange(protectedFamiliesRibbonButton);
            ChangeIconOnThemeChange(protectedTypesRibbonButton);
            ChangeIconOnThemeChange(protectedTemplatesRibbonButton);
            ChangeIconOnThemeChange(protectedViewFiltersRibbonButton);
            ChangeIconOnThemeChange(registerProjectPushButton);
            ChangeIconOnThemeChange(viewportToolRibbonButton);
            ChangeIconOnThemeChange(protectedPinRibbonButton);
            ChangeIconOnThemeChange(settingsPullDownButton);
            ChangeIconOnThemeChange(protectionRibbonSplitButton);
            ChangeIconOnThemeChange(registerFamilyPushButton);
            ChangeIconOnThemeChange(updatePluginPushButton);
            ChangeIconOnThemeChange(sendMessageRibbonButton);
            ChangeIconOnThemeChange(viewMessagesRibbonButton);
            ChangeIconOnThemeChange(messagesRibbonSplitButton);
            ChangeIconOnThemeChange(companyRibbonSplitButton);
            ChangeIconOnThemeChange(projectRibbonSplitButton);
            ChangeIconOnThemeChange(manageSyncRibbonButton);
            ChangeIconOnThemeChange(allProjectPropertiesRibbonButton);
            ChangeIconOnThemeChange(allCompanyPropertiesRibbonButton);
            ChangeIconOnThemeChange(projectCentralToggleButton);
            ChangeIconOnThemeChange(projectLinePatternsRibbonButton);
            ChangeIconOnThemeChange(companyLinePatternsRibbonButton);
            // This field goes to the list overload, so each of its items is refreshed as a push
            // button.
            ChangeIconOnThemeChange(helpPanelRibbonButtons);
        }
        /// <summary>
        /// Subscribes this instance's handlers to Revit events. OnShutdown calls
        /// UnregisterControlledApplicationEvents to detach handlers before Revit exits.
        /// </summary>
        private void RegisterControlledApplicationEvents(UIControlledApplication app)
        {
            app.ControlledApplication.DocumentOpening += DocumentOpening;
            app.ControlledApplication.DocumentCreating += DocumentCreating;
            app.ControlledApplication.DocumentChanged += DocumentChanged;

            app.ControlledApplication.DocumentOpened += DocumentOpened;
            app.ControlledApplication.DocumentCreated += DocumentCreated;
            app.ControlledApplication.DocumentSaving += DocumentSaving;
            app.ControlledApplication.DocumentSavingAs += DocumentSavingAs;
            app.ControlledApplication.DocumentSavedAs += DocumentSavedAs;
            app.ControlledApplication.DocumentSaved += DocumentSaved;
            app.ControlledApplication.DocumentClosed += DocumentClosed;
            app.ControlledApplication.DocumentClosing += DocumentClosing;

            // Paired synchronizing and synchronized handlers, plus progress reports, for
            // central-model synchronization.
            app.ControlledApplication.DocumentSynchronizingWithCentral += (DocumentSynchronizingWithCentral);
            app.ControlledApplication.DocumentSynchronizedWithCentral += DocumentSynchronizedWithCentral;
            app.ControlledApplication.WorksharedOperationProgressChanged += OnWorksharedOperationProgressChanged;

            // The reload pair toggles updater skip flags (see the handlers below).
            app.ControlledApplication.DocumentReloadingLatest += DocumentReloadingLatest;
            app.ControlledApplication.DocumentReloadedLatest += DocumentReloadedLatest;

            app.ControlledApplication.ApplicationInitialized += ApplicationInitialized;
            app.ControlledApplication.FailuresProcessing += ControlledApplication_FailuresProcessing;
            app.DialogBoxShowing += App_DialogBoxShowing;
            app.DisplayingOptionsDialog += App_DisplayingOptionsDialog;

            app.ViewActivated += App_ViewActivated;

            app.ControlledApplication.FamilyLoadedIntoDocument += ControlledApplication_FamilyLoadedIntoDocument;
            app.ControlledApplication.FamilyLoadingIntoDocument += ControlledApplication_FamilyLoadingIntoDocument;

            app.ControlledApplication.ElementTypeDuplicated += ControlledApplication_ElementTypeDuplicated;

            // Drives UpdateIconsForTheme through App_ThemeChanged.
            app.ThemeChanged += App_ThemeChanged;
        }

        /// <summary>
        /// Runs after Revit creates a copy of an element type.
        /// </summary>
        private void ControlledApplication_ElementTypeDuplicated(object sender, ElementTypeDuplicatedEventArgs e)
        {
            var doc = e.Document;
            var duplicatedElement = doc.GetElement(e.NewElementTypeId);
            // Clears protected-type data from the new copy in the same document.
            ProtectedTypes.ProtectedTypeExtensibleStorageHelper.ClearProtectedTypeInfoFromDocument(doc, duplicatedElement);
        }

        private void DocumentReloadingLatest(object sender, DocumentReloadingLatestEventArgs e)
        {
            // These static flags stay set from the start of a reload-latest until
            // DocumentReloadedLatest clears them. Updaters that check them skip their work while
            // elements are being refreshed from central.
            SoapApplication.SkipWorksetManagerUpdater = true;
            ParameterPromptsUpdater.SkipParameterPromptUpdater = true;
            ViewportUpdater.SkipViewportUpdater = true;
        }

        private void DocumentReloadedLatest(object sender, DocumentReloadedLatestEventArgs e)
        {
            // Restores the three updaters once reload-latest completes.
            SoapApplication.SkipWorksetManagerUpdater = false;
            ParameterPromptsUpdater.SkipParameterPromptUpdater = false;
            ViewportUpdater.SkipViewportUpdater = false;
        }

        private void DocumentSaving(object sender, DocumentSavingEventArgs e)
        {
            var ot = Utils.OperationTracker.NewEntry();

            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentSaving()", ot);
                    // The finally block still runs after this return, but it writes the exit log
                    // only for authorized sessions.
                    return;
                }

                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - DocumentSaving"; }, () => { return ot; });

                // Runs before any logging of the save, so its checks apply to every authorized
                // save.
                CheckAndPerformSaveOverEalierVersionProtection(sender, e);

                String cookie = Soap.Mapping.MappingHelper.GetSoapDocumentCookie(e.Document);
                // For non-workshared documents that carry a Soap cookie, a local save is logged as
                // the start of a sync. Workshared documents are not logged here.
                if (!e.Document.IsWorkshared && !String.IsNullOrEmpty(cookie))
                RevitSessionLocal.Instance.UserSession?.LogSyncStarted(LicenseInfo.CompanyId, cookie, null, false);
            }
            catch (Exception exc)
            {
                // The exception is recorded both as a diagnostic message and through LogException,
                // and the save is allowed to continue.
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Unhandled Error: {exc.AllDetails()}"; }, () => { return ot; });
                Utils.DiagnosticLogging.Instance.LogException(exc);
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                {
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - DocumentSaving"; }, () => { return ot; });
                }
            }


        }

        #endregion IExternalApplication Implementation
    }
}
