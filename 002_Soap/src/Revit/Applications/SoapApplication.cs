/*
 * Holds the static state of a Revit external application: journalable external events created on
 * first use, references to ribbon tabs, panels and buttons, per-button command parameter options,
 * and flags for open dialogs, applied protections and previous transactions. Each external event
 * property builds its handler and event on the first read and caches it in a private static field.
 * Later reads get that same instance unless the setter replaces it. The static constructor gives
 * the custom button identifiers their values and runs after the static field initializers,
 * including the postable command lookup at the end. The using aliases fix whether each ribbon type
 * name binds to Revit's UI API or to Autodesk.Windows, so fields with similar names here can
 * belong to different libraries.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Soap.Revit.Commands;
using System.Collections.Generic;
using RibbonButton = Autodesk.Windows.RibbonButton;
using RibbonItem = Autodesk.Revit.UI.RibbonItem;
using RibbonPanel = Autodesk.Revit.UI.RibbonPanel;
using RibbonSplitButton = Autodesk.Windows.RibbonSplitButton;
using Task = System.Threading.Tasks.Task;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Typed as Autodesk.Windows.RibbonTab through the Autodesk.Windows import, not as a Revit
        /// UI API type. It has no initializer, so it reads null until something assigns it.
        /// </summary>
        internal static RibbonTab modifyTab;

        #region Private Fields
        /// <summary>
        /// Runs once, before any static member is used or any instance is created, and after every
        /// static field initializer. Where both set a field, the assignment here is the one that
        /// stands, as with SkipRegistration. The four button identifier fields have no initializer
        /// of their own, so these lines are what keep them from being null.
        /// </summary>
        static SoapApplication()
        {
            guardianCustomButtonId_FullExplode = "guardian_ImportFullExplode";
            guardianCustomButtonId_PartialExplode = "guardian_ImportPartialExplode";
            guardianCustomButtonId_ExplodeSplitButton = "guardian_ExplodeSplitButton";
            guardianCustomButtonId_BindLink = "guardian_BindLinktButton";

            // These values equal the bool default, so removing the three flag assignments and
            // SkipRegistration would not change the starting state. They only make the reset point
            // visible in one place.
            isPrevModifytypeattributesTran = false;
            isPrevModifyelementattributesTran = false;
            IsPrevRenameTypeTran = false;
            SkipRegistration = false;
        }

        /// <summary>
        /// Instance field, unlike almost everything else in this class. Its value belongs to the
        /// application object rather than to the type, so static members cannot reach it without an
        /// instance.
        /// </summary>
        private bool isSavedAsDocDetached = false;

        /// <summary>
        /// Backing field for the ExternalEvent property, where null means not yet created. The
        /// getter turns a null into a new event, so setting the property to null forces a fresh
        /// event and a fresh handler on the next read.
        /// </summary>
        private static ExternalEvent externalEvent = null;

        /// <summary>
        /// The backing fields from here down to the project central one each pair with one public
        /// property below. Each follows the same rule: null means not yet created.
        /// </summary>
        private static ExternalEvent parameterInputExternalEvent = null;

        private static ExternalEvent actOnceFreeExternalEvent = null;

        private static ExternalEvent toggleExternalEvent = null;

        private static ExternalEvent modifyTypeExternalEvent = null;

        private static ExternalEvent modifyViewTemplateExternalEvent = null;

        private static ExternalEvent modifyViewFilterExternalEvent = null;

        private static ExternalEvent pinElementsExternalEvent = null;

        private static ExternalEvent releaseCommandExternalEvent = null;

        private static ExternalEvent releaseCompanyLevelCommandExternalEvent = null;

        private static ExternalEvent fetchSettingsForOpenProjectExternalEvent = null;

        private static ExternalEvent addAdminToProjectOnLoginEvent = null;

        private static ExternalEvent worksharingEnableForWorksetManagerEvent = null;

        private static ExternalEvent reviseCommandBindingExternalEvent = null;

        private static ExternalEvent reviseCompanyLevelCommandBindingExternalEvent = null;

        private static ExternalEvent reviseSyncCommandsBindingExternalEvent = null;

        private static ExternalEvent revisePinUnpinCommandBindingExternalEvent = null;

        private static ExternalEvent reviseDeleteWithDependentBindingExternalEvent = null;

        private static ExternalEvent registerGuardianExternalEvent = null;

        private static ExternalEvent syncIntentApprovedEvent = null;

        private static ExternalEvent registerGuardianOnEnablingWorksharingExternalEvent = null;

        private static ExternalEvent resetProjectCookieExternalEvent = null;

        private static ExternalEvent resetBatchFamilyLoadingEvent = null;

        /// <summary>
        /// Plain auto-property with no side effects, unlike IsSecretModeOn. Assigning it triggers
        /// nothing by itself.
        /// </summary>
        public static bool RequireReviseDeleteBinding_DueToWarning { get; set; } = false;

        private static ExternalEvent ribbonSplitButtonCommandBindingExternalEvent = null;

        private static ExternalEvent projectCentralCommonExternalEvent = null;

        /// <summary>
        /// Backing field for Storage. It follows the same lazy rule as the events, but the getter
        /// compares it with default(SoapStorage) rather than with null.
        /// </summary>
        private static Soap.Revit.Storage.SoapStorage storage = null;

        /// <summary>
        /// The ribbon references mix two libraries. PulldownButton, PushButton and SplitButton come
        /// from Revit's UI API, while RibbonButton and RibbonSplitButton resolve through the
        /// aliases to Autodesk.Windows, so the two groups expose different members.
        /// </summary>
        internal static PulldownButton settingsPullDownButton;
        internal static RibbonSplitButton protectionRibbonSplitButton;

        internal static RibbonButton projectSettingsRibbonButton;

        internal static RibbonButton protectedPinRibbonButton;

        internal static RibbonButton protectedMirrorFamiliesRibbonButton;

        internal static RibbonButton protectedFamiliesRibbonButton;

        internal static RibbonButton protectedTypesRibbonButton;

        internal static RibbonButton protectedTemplatesRibbonButton;

        internal static RibbonButton protectedViewFiltersRibbonButton;

        internal static RibbonButton viewportToolRibbonButton;

        internal static RibbonButton paramPromptToolRibbonButton;

        internal static PushButton projectsPushButton;

        internal static PushButton generateOTPPushButton;

        internal static PushButton userOverridesPushButton;

        internal static PushButton updatePluginPushButton;
        internal static PushButton registerProjectPushButton;
        internal static PushButton registerFamilyPushButton;

        internal static PushButton signalRMonitorPushButton;

        internal static PushButton syncTrafficDevConsolePushButton;

        internal static PushButton aboutPushButton;

        internal static PushButton companySettingsPushButton;
        internal static PushButton mappingsPushButton;
        internal static PushButton mappingsDisabledPushButton;
        internal static PushButton worksetManagerPushButton;
        internal static PushButton settingsPushButton;

        internal static RibbonToggleButton projectCentralToggleButton;
        internal static RibbonChecklistButton pauseButton;

        /// <summary>
        /// RibbonPanel resolves through its alias to the Revit UI panel type. The RibbonPanelSource
        /// fields further down are Autodesk.Windows objects kept in separate fields, and nothing in
        /// this class links a panel to its source.
        /// </summary>
        internal static RibbonPanel propertiesPanel;
        internal static RibbonPanel projectPanel;

        internal static RibbonPanel guardianPanel;

        internal static RibbonPanel devToolsPanel;
        internal static RibbonPanel helpPanel;
        /// <summary>
        /// Split button and its member buttons for project-level items. Via the alias these are
        /// Autodesk.Windows types, unlike messagesRibbonSplitButton, which is a Revit UI
        /// SplitButton.
        /// </summary>
        internal static RibbonSplitButton projectRibbonSplitButton;
        internal static RibbonButton allProjectPropertiesRibbonButton;
        internal static RibbonButton manageSyncRibbonButton;
        internal static RibbonButton projectFillPatternsRibbonButton;
        internal static RibbonButton projectLineStylesRibbonButton;
        internal static RibbonButton projectLinePatternsRibbonButton;
        internal static RibbonButton projectSystemFamilyTypesRibbonButton;
        internal static RibbonButton projectViewFiltersRibbonButton;
        internal static RibbonButton projectSharedParametersRibbonButton;

        /// <summary>
        /// Mirrors the project group one for one, except that the company side has no counterpart
        /// to manageSyncRibbonButton.
        /// </summary>
        internal static RibbonSplitButton companyRibbonSplitButton;
        internal static RibbonButton allCompanyPropertiesRibbonButton;
        internal static RibbonButton companyFillPatternsRibbonButton;
        internal static RibbonButton companyLineStylesRibbonButton;
        internal static RibbonButton companyLinePatternsRibbonButton;
        internal static RibbonButton companySystemFamilyTypesRibbonButton;
        internal static RibbonButton companyViewFiltersRibbonButton;
        internal static RibbonButton companySharedParametersRibbonButton;

        /// <summary>
        /// RibbonItem is aliased to the Revit UI type, so this list holds Revit API items. That is
        /// the same element type that Revit's RibbonPanel.AddStackedItems returns.
        /// </summary>
        internal static IList<RibbonItem> helpPanelRibbonButtons;

        /// <summary>
        /// These have no initializer, so each stays null until assigned. In this list, only the
        /// three AdWindowsCommandParameterOptions fields are created at type initialization.
        /// </summary>
        internal static RibbonButtonCommandParameterOptions projectCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions allProjectCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions manageSyncCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectFillPatternsCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companyCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions allCompanyCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companyFillPatternsCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectLineStylesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companyLineStylesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectLinePatternsCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companyLinePatternsCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectSystemFamilyTypesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companySystemFamilyTypesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectViewFiltersCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companyViewFiltersCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectSharedParametersCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions companySharedParametersCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions projectSettingsCommandParameterOptions;
        /// <summary>
        /// Created by field initializers, which run before the static constructor. These three are
        /// therefore never null on first read unless something reassigns them.
        /// </summary>
        internal static Soap.Revit.Commands.AdWindowsCommandParameterOptions projectCentralCommandParameterOptions = new Soap.Revit.Commands.AdWindowsCommandParameterOptions();
        internal static Soap.Revit.Commands.AdWindowsCommandParameterOptions pauseCommandParameterOptions = new Soap.Revit.Commands.AdWindowsCommandParameterOptions();
        internal static Soap.Revit.Commands.AdWindowsCommandParameterOptions sendMessageCommandParameterOptions = new Soap.Revit.Commands.AdWindowsCommandParameterOptions();

        /// <summary>
        /// Same rule as the option fields above: declared without a value, so each reads null until
        /// assigned.
        /// </summary>
        internal static RibbonButtonCommandParameterOptions pinProtectionCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions protectedFamiliesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions protectedTypesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions protectedTemplatesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions protectedViewFiltersCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions protectedMirrorFamiliesCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions viewportToolCommandParameterOptions;
        internal static RibbonButtonCommandParameterOptions parameterPromptCommandParameterOptions;
        /// <summary>
        /// Width and minimum width start at the same value. They are separate mutable statics, so
        /// changing one does not move the other.
        /// </summary>
        internal static int ribbonButtonWidth = 62;
        internal static int ribbonButtonMinWidth = 62;
        /// <summary>
        /// A Revit UI SplitButton with two Revit UI PushButton members, in contrast to the
        /// Autodesk.Windows split buttons above.
        /// </summary>
        internal static SplitButton messagesRibbonSplitButton;
        internal static PushButton viewMessagesRibbonButton;
        internal static PushButton sendMessageRibbonButton;

        #endregion

        #region Public Properties

        public static Soap.Revit.UI.AppUITheme CurrentAppUITheme { get; set; }

        /// <summary>
        /// Typed through the Task alias, so this is a System.Threading.Tasks.Task. It reads null
        /// until assigned.
        /// </summary>
        internal static Task licenseThread { get; set; }

        internal static Soap.Notifications.NotificationManager.ButtonInfo UpdateButtonInfo { get; set; }

        /// <summary>
        /// Kept apart from LicenseInfo, which already holds a newly built LicenseInfo from type
        /// initialization. A non-null LicenseInfo therefore does not by itself show that licensing
        /// has run.
        /// </summary>
        internal static bool IsLicenseInitialized { get; set; }

        internal static Soap.License.LicenseInfo LicenseInfo { get; set; } = new Soap.License.LicenseInfo();
        /// <summary>
        /// Comparing with == true makes a null LicenseInfo, or a null IsAuthorized if that member
        /// is nullable, read as false instead of throwing. For example, after LicenseInfo = null
        /// this returns false.
        /// </summary>
        internal static bool LicenseInfo_IsAuthorized => LicenseInfo?.IsAuthorized == true;
        public static string RevitVersionInfo { get; set; }
        public static string GuardianVersionInfo { get; set; }

        public static string RevitVersionName { get; set; }

        public static Soap.Revit.Commands.GuardianRibbonButtonCommandType RibbonSplitButtonCommandName { get; set; }
        public static Soap.Prism.Events.IEventAggregator EventAggregator { get; set; }
        public static Soap.Notifications.WindowsToastNotificationService WindowsToastNotificationService { get; set; }
        public static bool SkipWorksetManagerUpdater { get; set; }
        public static bool IsSyncOn { get; set; }

        /// <summary>
        /// Backing field for IsSecretModeOn. Writes should go through the property, because
        /// assigning the field directly skips HandleSecretModeChanged.
        /// </summary>
        private static bool _isSecretModeOn = false;
        public static bool IsSecretModeOn
        {
            get => _isSecretModeOn;
            // The field is stored before the handler is called, so the handler sees the new value
            // through the getter. The handler runs on every assignment, including one that repeats
            // the current value.
            set
            {
                _isSecretModeOn = value;
                HandleSecretModeChanged();
            }
        }
        /// <summary>
        /// Named the same as its type. Inside the getter, ExternalEvent.CreateJournalable still
        /// binds to the static method on Revit's ExternalEvent type, because C# allows a member to
        /// share its type's name and resolves the static access to the type.
        /// </summary>
        public static ExternalEvent ExternalEvent
        {
            get
            {
                // Only a null field triggers creation, so each cached event gets one handler
                // object. The handler built here is held only by the event and is not kept
                // anywhere in this class.
                if (externalEvent == null)
                {
                    // CreateJournalable, unlike ExternalEvent.Create, makes Revit record each
                    // raising of this event in its journal. The first read of the getter is where
                    // creation happens, so it runs in whatever context that first caller is in.
                    externalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.SoapEventHandler());
                }
                return externalEvent;
            }
            // Replacing the event drops this class's reference to the old one. The next read
            // returns the new value, or builds a new event if null was assigned.
            set
            {
                externalEvent = value;
            }
        }

        public static ExternalEvent ParameterInputExternalEvent
        {
            get
            {
                if (parameterInputExternalEvent == null)
                {
                    parameterInputExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ParameterInputExternalEvent());
                }
                return parameterInputExternalEvent;
            }
            set
            {
                parameterInputExternalEvent = value;
            }
        }

        public static ExternalEvent ActOnceFreeExternalEvent
        {
            get
            {
                if (actOnceFreeExternalEvent == null)
                {
                    actOnceFreeExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent());
                }
                return actOnceFreeExternalEvent;
            }
            set
            {
                actOnceFreeExternalEvent = value;
            }
        }

        /// <summary>
        /// Wraps a TogglePinExternalEvent handler. The property and handler names differ, so trace
        /// this event by its handler type.
        /// </summary>
        public static ExternalEvent ToggleExternalEvent
        {
            get
            {
                if (toggleExternalEvent == null)
                {
                    toggleExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.TogglePinExternalEvent());
                }
                return toggleExternalEvent;
            }
            set
            {
                toggleExternalEvent = value;
            }
        }

        public static ExternalEvent ModifyTypeExternalEvent
        {
            get
            {
                if (modifyTypeExternalEvent == null)
                {
                    modifyTypeExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ModifyTypeExternalEventHandler());
                }
                return modifyTypeExternalEvent;
            }
            set
            {
                modifyTypeExternalEvent = value;
            }
        }

        public static ExternalEvent ModifyViewTemplateExternalEvent
        {
            get
            {
                if (modifyViewTemplateExternalEvent == null)
                {
                    modifyViewTemplateExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ModifyViewTemplateExternalEventHandler());
                }
                return modifyViewTemplateExternalEvent;
            }
            set
            {
                modifyViewTemplateExternalEvent = value;
            }
        }

        public static ExternalEvent ModifyViewFilterExternalEvent
        {
            get
            {
                if (modifyViewFilterExternalEvent == null)
                {
                    modifyViewFilterExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ModifyViewFilterExternalEventHandler());
                }
                return modifyViewFilterExternalEvent;
            }
            set
            {
                modifyViewFilterExternalEvent = value;
            }
        }

        public static ExternalEvent PinElementsExternalEvent
        {
            get
            {
                if (pinElementsExternalEvent == null)
                {
                    pinElementsExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.PinElementsExternalEvent());
                }
                return pinElementsExternalEvent;
            }
            set
            {
                pinElementsExternalEvent = value;
            }
        }

        /// <summary>
        /// Wraps a ReleaseCommandHookEventHandler, whose name differs from the property's.
        /// </summary>
        public static ExternalEvent ReleaseCommandExternalEvent
        {
            get
            {
                if (releaseCommandExternalEvent == null)
                {
                    releaseCommandExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ReleaseCommandHookEventHandler());
                }
                return releaseCommandExternalEvent;
            }
            set
            {
                releaseCommandExternalEvent = value;
            }
        }

        public static ExternalEvent ReleaseCompanyLevelCommandExternalEvent
        {
            get
            {
                if (releaseCompanyLevelCommandExternalEvent == null)
                {
                    releaseCompanyLevelCommandExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ReleaseCompanyLevelCommandsEventHandler());
                }
                return releaseCompanyLevelCommandExternalEvent;
            }
            set
            {
                releaseCompanyLevelCommandExternalEvent = value;
            }
        }

        public static ExternalEvent FetchSettingsForOpenProjectExternalEvent
        {
            get
            {
                if (fetchSettingsForOpenProjectExternalEvent == null)
                {
                    fetchSettingsForOpenProjectExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.FetchSettingsForOpenProjectEventHandler());
                }
                return fetchSettingsForOpenProjectExternalEvent;
            }
            set
            {
                fetchSettingsForOpenProjectExternalEvent = value;
            }
        }

        public static ExternalEvent AddAdminToProjectOnLoginEvent
        {
            get
            {
                if (addAdminToProjectOnLoginEvent == null)
                {
                    addAdminToProjectOnLoginEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.AddAdminToProjectOnLoginEventHandler());
                }
                return addAdminToProjectOnLoginEvent;
            }
            set
            {
                addAdminToProjectOnLoginEvent = value;
            }
        }

        /// <summary>
        /// Wraps an AssignSetAndAddWorksetToProjectOnWorksharingEnableEventHandler. The property
        /// name does not repeat the handler name.
        /// </summary>
        public static ExternalEvent WorksharingEnableForWorksetManagerEvent
        {
            get
            {
                if (worksharingEnableForWorksetManagerEvent == null)
                {
                    worksharingEnableForWorksetManagerEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.AssignSetAndAddWorksetToProjectOnWorksharingEnableEventHandler());
                }
                return worksharingEnableForWorksetManagerEvent;
            }
            set
            {
                worksharingEnableForWorksetManagerEvent = value;
            }
        }

        /// <summary>
        /// Wraps ReviseAllCommandBindingExternalEvent, the "All" variant, while the property name
        /// omits "All".
        /// </summary>
        public static ExternalEvent ReviseCommandBindingExternalEvent
        {
            get
            {
                if (reviseCommandBindingExternalEvent == null)
                {
                    reviseCommandBindingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ReviseAllCommandBindingExternalEvent());
                }

                return reviseCommandBindingExternalEvent;
            }
            set
            {
                reviseCommandBindingExternalEvent = value;
            }
        }

        public static ExternalEvent ReviseCompanyLevelCommandBindingExternalEvent
        {
            get
            {
                if (reviseCompanyLevelCommandBindingExternalEvent == null)
                {
                    reviseCompanyLevelCommandBindingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ReviseAllCompanyLevelCommandBindingExternalEvent());
                }

                return reviseCompanyLevelCommandBindingExternalEvent;
            }
            set
            {
                reviseCompanyLevelCommandBindingExternalEvent = value;
            }
        }

        public static ExternalEvent ReviseSyncCommandsBindingExternalEvent
        {
            get
            {
                if (reviseSyncCommandsBindingExternalEvent == null)
                {
                    reviseSyncCommandsBindingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ReviseSyncCommandsBindingExternalEvent());
                }
                return reviseSyncCommandsBindingExternalEvent;
            }
            set
            {
                reviseSyncCommandsBindingExternalEvent = value;
            }
        }

        public static ExternalEvent RevisePinUnpinCommandBindingExternalEvent
        {
            get
            {
                if (revisePinUnpinCommandBindingExternalEvent == null)
                {
                    revisePinUnpinCommandBindingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.RevisePinUnpinCommandBindingExternalEvent());
                }
                return revisePinUnpinCommandBindingExternalEvent;
            }
            set
            {
                revisePinUnpinCommandBindingExternalEvent = value;
            }
        }

        /// <summary>
        /// Wraps a ReviseDeleteCommandBindingExternalEvent handler, although the property name says
        /// DeleteWithDependent.
        /// </summary>
        public static ExternalEvent ReviseDeleteWithDependentBindingExternalEvent
        {
            get
            {
                if (reviseDeleteWithDependentBindingExternalEvent == null)
                {
                    reviseDeleteWithDependentBindingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ReviseDeleteCommandBindingExternalEvent());
                }
                return reviseDeleteWithDependentBindingExternalEvent;
            }
            set
            {
                reviseDeleteWithDependentBindingExternalEvent = value;
            }
        }

        public static ExternalEvent RegisterGuardianExternalEvent
        {
            get
            {
                if (registerGuardianExternalEvent == null)
                {
                    registerGuardianExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.RegisterGuardianExternalEvent());
                }
                return registerGuardianExternalEvent;
            }
            set
            {
                registerGuardianExternalEvent = value;
            }
        }

        public static ExternalEvent SyncIntentApprovedEvent
        {
            get
            {
                if (syncIntentApprovedEvent == null)
                {
                    syncIntentApprovedEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.SyncIntentApprovedEvent());
                }
                return syncIntentApprovedEvent;
            }
            set
            {
                syncIntentApprovedEvent = value;
            }
        }

        /// <summary>
        /// Wraps RegisterGuardianOnEnablingWorksharedExternalEvent, whose name ends in Workshared
        /// rather than Worksharing.
        /// </summary>
        public static ExternalEvent RegisterGuardianOnEnablingWorksharingExternalEvent
        {
            get
            {
                if (registerGuardianOnEnablingWorksharingExternalEvent == null)
                {
                    registerGuardianOnEnablingWorksharingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.RegisterGuardianOnEnablingWorksharedExternalEvent());
                }
                return registerGuardianOnEnablingWorksharingExternalEvent;
            }
            set
            {
                registerGuardianOnEnablingWorksharingExternalEvent = value;
            }
        }

        public static ExternalEvent ResetProjectCookieExternalEvent
        {
            get
            {
                if (resetProjectCookieExternalEvent == null)
                {
                    resetProjectCookieExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ResetProjectCookieEvent());
                }
                return resetProjectCookieExternalEvent;
            }
            set
            {
                resetProjectCookieExternalEvent = value;
            }
        }

        public static ExternalEvent ResetBatchFamilyLoadingEvent
        {
            get
            {
                if (resetBatchFamilyLoadingEvent == null)
                {
                    resetBatchFamilyLoadingEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ResetBatchFamilyLoadingEvent());
                }
                return resetBatchFamilyLoadingEvent;
            }
            set
            {
                resetBatchFamilyLoadingEvent = value;
            }
        }

        public static ExternalEvent RibbonSplitButtonCommandBindingExternalEvent
        {
            get
            {
                if (ribbonSplitButtonCommandBindingExternalEvent == null)
                {
                    ribbonSplitButtonCommandBindingExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.RibbonSplitButtonCommandBindingExternalEvent());
                }
                return ribbonSplitButtonCommandBindingExternalEvent;
            }
            set
            {
                ribbonSplitButtonCommandBindingExternalEvent = value;
            }
        }

        /// <summary>
        /// Wraps a ProjectCentralCommonExternalEvent handler and caches it in
        /// projectCentralCommonExternalEvent. The getter and setter follow the same pattern as the
        /// other event properties.
        /// </summary>
        public static ExternalEvent ProjectCentralCommmonExternalEvent
        {
            get
            {
                if (projectCentralCommonExternalEvent == null)
                {
                    projectCentralCommonExternalEvent = ExternalEvent.CreateJournalable(new Soap.Revit.ExternalEvents.ProjectCentralCommonExternalEvent());
                }
                return projectCentralCommonExternalEvent;
            }
            set
            {
                projectCentralCommonExternalEvent = value;
            }
        }

        public static Soap.Revit.Storage.SoapStorage Storage
        {
            get
            {
                // For a class type, default(SoapStorage) is null, so the first read builds a
                // SoapStorage and every later read shares it until the setter replaces it.
                if (storage == default(Soap.Revit.Storage.SoapStorage))
                {
                    storage = new Soap.Revit.Storage.SoapStorage();
                }
                return storage;
            }
            set
            {
                storage = value;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Dialog-open flags that all start false. They are plain fields with no logic here, so
        /// setting one changes nothing until some code reads it.
        /// </summary>
        private static bool _isViewTemplatesDialogOpen = false;

        private static bool _isViewTemplatesInnerDialogOpen = false;

        private static bool _isViewFiltersDialogOpen = false;

        /// <summary>
        /// The protection flags come in pairs, one plain and one rule-based, for each of view
        /// templates, view filters and types. All six start false and are private to this class.
        /// </summary>
        private static bool ViewTemplateProtectionApplied { get; set; } = false;

        private static bool ViewTemplateRuleBasedProtectionApplied { get; set; } = false;

        private static bool ViewFilterProtectionApplied { get; set; } = false;

        private static bool ViewFilterRuleBasedProtectionApplied { get; set; } = false;

        /// <summary>
        /// Starts as an empty string rather than null, so reading it before any assignment does not
        /// throw on string members.
        /// </summary>
        private static string ModifiedViewTemplateName = string.Empty;

        /// <summary>
        /// Two more dialog-open flags, for type properties and the fabrication part editor. Both
        /// start false.
        /// </summary>
        private static bool _isTypePropertiesDialogOpen = false;

        private static bool _isFabricationEditPartDialogOpen = false;

        private static bool TypeProtectionApplied { get; set; } = false;

        private static bool TypeRuleBasedProtectionApplied { get; set; } = false;
        #endregion

        /// <summary>
        /// These have no initializer here, and their starting false comes from the static
        /// constructor. IsPrevRenameTypeTran is a public field, unlike the other two, so code
        /// outside the class can read and reset it directly.
        /// </summary>
        private static bool isPrevModifytypeattributesTran;
        private static bool isPrevModifyelementattributesTran;
        public static bool IsPrevRenameTypeTran;
        /// <summary>
        /// Autodesk.Windows panel sources, each explicitly null until assigned. They are held
        /// separately from the Revit UI RibbonPanel fields of similar names.
        /// </summary>
        internal static RibbonPanelSource guardianPanelSource = null;
        internal static RibbonPanelSource propertiesPanelSource = null;
        internal static RibbonPanelSource projectPanelSource = null;
        internal static RibbonPanelSource devToolsPanelSource = null;
        internal static RibbonPanelSource helpPanelSource = null;

        /// <summary>
        /// Assigned only in the static constructor in this class. Because they are non-readonly
        /// statics, any internal code can overwrite them afterwards.
        /// </summary>
        internal static string guardianCustomButtonId_FullExplode;
        internal static string guardianCustomButtonId_PartialExplode;
        internal static string guardianCustomButtonId_ExplodeSplitButton;
        internal static string guardianCustomButtonId_BindLink;

        /// <summary>
        /// Instance fields, unlike the static ribbon references, so they live on the application
        /// object. Per their suffixes, each pair holds a Revit and a Guardian variant of one
        /// control, written with the full Autodesk.Windows type name.
        /// </summary>
        private Autodesk.Windows.RibbonSplitButton explodedSplitButton_Revit;
        private Autodesk.Windows.RibbonSplitButton explodedSplitButton_Guardian;

        /// <summary>
        /// These name Autodesk.Windows.RibbonItem in full, which overrides the file's RibbonItem
        /// alias to the Revit UI type.
        /// </summary>
        private Autodesk.Windows.RibbonItem bindLinkButton_Revit;
        private Autodesk.Windows.RibbonItem bindLinkButton_Guardian;
        private UIFramework.RvtRibbonPanel bindLinkPanel;

        /// <summary>
        /// Set false here and again in the static constructor. The constructor's assignment runs
        /// later and is the one that stands.
        /// </summary>
        private static bool SkipRegistration = false;

        private static bool FamilyLoadingCancelled { get; set; } = false;

        /// <summary>
        /// Plain string constants holding names under Soap.Revit.Applications. The compiler does
        /// not check them against any type, so a rename or move will not flag them.
        /// </summary>
        private const string AvailableOnlyToAdmins = "Soap.Revit.Applications.AvailableOnlyToAdmins";
        private const string AvailableOnlyToAdminsIfDevModeOn = "Soap.Revit.Applications.AvailableOnlyToAdminsIfDevModeOn";
        private const string AvailabilityAlways = "Soap.Revit.Applications.AvailabilityAlways";
        private const string AvailableOnlyToCompanyAdmins = "Soap.Revit.Applications.AvailableOnlyToCompanyAdmins";
        private const string AvailabilityAboutUs = "Soap.Revit.Applications.AvailabilityAboutUs";
        private const string AvailableOnlyToAdminsWithActiveDocumentRegardlessOfMapset = "Soap.Revit.Applications.AvailableOnlyToAdminsWithActiveDocumentRegardlessOfMapset";
        private const string AvailableOnlyIfLicenseAuthorized = "Soap.Revit.Applications.AvailableOnlyIfLicenseAuthorized";
        private const string AvailabilityForSendMessage = "Soap.Revit.Applications.AvailabilityForSendMessage";
        private const string AvailableOnlyToAdminsWithActiveFeature = "Soap.Revit.Applications.AvailableOnlyToAdminsWithActiveFeature";
        /// <summary>
        /// These two are also unchecked strings, so a change to the image or command they name must
        /// be mirrored here by hand.
        /// </summary>
        private const string WorksetManagerTargetImage = "WorksetManager";
        private const string WorksetManagerTargetCommand = "Revit.Commands.WorksetManagerCommand";

        /// <summary>
        /// Null until assigned. The three flags that follow all start false.
        /// </summary>
        private static Soap.Windows.WindowInterceptor _windowsInterceptor;
        private static bool IsFileOpenProtectionInvoked = false;
        private static bool isCentralFileBeingOpnedLocally = false;
        private static bool isFileBeingOpnedLocallyAfterDownloadingFromBim360 = false;
        #region Public Methods

        /// <summary>
        /// Three states: null before any assignment, then true or false. Code reading it must
        /// handle the null case separately from false.
        /// </summary>
        private static System.Nullable<bool> isValidForUpgradeProtection = null;

        private static readonly PostableCommand pCommand = PostableCommand.ViewProjectBrowser;
        /// <summary>
        /// Static initializers run in textual order within this file, so pCommand already holds
        /// ViewProjectBrowser when this lookup runs. If this line moved above pCommand, the lookup
        /// would read the enum's default value instead.
        /// </summary>
        private static readonly RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(pCommand);
        #endregion
    }
}
