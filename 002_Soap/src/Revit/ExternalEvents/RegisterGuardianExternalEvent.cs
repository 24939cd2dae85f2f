/*
 * Handles the Save-As of a workshared model after this event is raised. It re-validates the
 * document's cookie, ends the sync session for the old cookie, and starts session tracking,
 * message subscriptions and a sync session for the new one. The static Options object carries
 * IsFirstTimeSavedAs from the code that raises the event. Execute is async void, so Revit's call
 * returns at the first await that does not complete at once, and the remaining steps continue
 * afterwards.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Messaging;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using MelreNix.Model;
using System;

namespace Soap.Revit.ExternalEvents
{
    public class RegisterGuardianExternalEvent : IExternalEventHandler
    {
        #region Variable

        /// <summary>
        /// Shared by every raise of this event; created on first access through Options.
        /// </summary>
        private static RegisterGuardianEventOptions _options;

        #endregion

        #region Properties

        public static RegisterGuardianEventOptions Options
        {
            get
            {
                if (_options == null)
                    _options = new RegisterGuardianEventOptions();

                return _options;
            }
        }

        #endregion

        public async void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            if (!SoapApplication.LicenseInfo_IsAuthorized)
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(RegisterGuardianExternalEvent) + ".Execute()", ot);
            else
            {
                // Taken before the try so the exception dialog in the catch can refer to it; it is
                // null when there is no active UI document.
                Document projectDocument = app.ActiveUIDocument_safe()?.Document;

                try
                {
                    #region Enter Log

                    DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(RegisterGuardianExternalEvent) + "." + nameof(Execute) + "()", () => ot);

                    #endregion

                    // Read once up front, so later steps use the flag as it was when the handler
                    // started.
                    bool isFirstTimeSavedAs = Options.IsFirstTimeSavedAs;
                    // A non-workshared or missing document skips everything except the entry and
                    // exit logging.
                    if (projectDocument?.IsWorkshared ?? false)
                    {
                        // The cookie from before validation is compared with the one after it, to
                        // tell whether ValidateDocumentCookie assigned a new one.
                        var oldProjectCookie = MappingHelper.GetSoapDocumentCookie(projectDocument);

                        SoapApplication.ValidateDocumentCookie(projectDocument, true);

                        var newProjectCookie = MappingHelper.GetSoapDocumentCookie(projectDocument);
                        // string.Equals treats two nulls as equal, so a document with no cookie
                        // both before and after also counts as unchanged.
                        bool isNewAndOldSame = string.Equals(oldProjectCookie, newProjectCookie);

                        // Any previous cookie has its workshared sync session ended and its local
                        // session marked closed, even when validation kept the same cookie.
                        if (!string.IsNullOrEmpty(oldProjectCookie))
                        {
                            ClientSyncManager.Instance.AddLog(ot, $"{nameof(RegisterGuardianExternalEvent)} (SavedAs)", $"{nameof(oldProjectCookie)}: {oldProjectCookie}");
                            await ClientSyncManager.Instance.WorksharedSessionEnded(ot.Forward(), oldProjectCookie);

                            RevitSessionLocal.Instance.UserSession?.MarkProjectSessionClosed(SoapApplication.LicenseInfo.CompanyId, oldProjectCookie);
                        }

                        // When the cookie is unchanged, a first-time Save-As re-applies the
                        // project rule and register settings and clears the cached document
                        // cookies; the last-saved date is updated either way.
                        if (isNewAndOldSame)
                        {
                            if (isFirstTimeSavedAs)
                            {
                                SoapApplication.EnsureProjectRuleAndUpdateProjectRegisterSettings(projectDocument, oldProjectCookie);
                                RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                            }

                            SoapApplication.UpdateLastSavedDate(projectDocument, true);
                        }

                        // From here on the new cookie drives the session tracking, message
                        // subscriptions and sync session.
                        if (!string.IsNullOrEmpty(newProjectCookie))
                        {
                            RevitSessionLocal.Instance.UserSession.AddProjectSession(SoapApplication.LicenseInfo.CompanyId, newProjectCookie);
                            // The cache lookup can return null; the subscriptions and the
                            // sync-session start are then skipped, but the settings check below
                            // still runs.
                            var projectInfo = SessionLightCache.Instance.GetProjectInfo(newProjectCookie, true, "RegisterGuardianExternalEvent -> Execute");
                            if (projectInfo != null)
                            {
                                string groupGuid = null;
                                if (projectInfo.HasGroupInfo)
                                {
                                    groupGuid = projectInfo.GroupInfo.GroupGuid;
                                }

                                // The group subscription is made only when the project has group
                                // info with a non-blank group guid.
                                if (!string.IsNullOrWhiteSpace(groupGuid))
                                {
                                    // Subscribe to get message from project group
                                    MessageManager.Instance.SubscribeSignalRForBroadcastMessages(SoapApplication.LicenseInfo.CompanyId, MessageTargetType.ProjectGroup, groupGuid, ot.Forward());
                                }
                                // Subscribe to get messages from project
                                MessageManager.Instance.SubscribeSignalRForBroadcastMessages(SoapApplication.LicenseInfo.CompanyId, MessageTargetType.Project, newProjectCookie, ot.Forward());
                            }

                            {
                                var userSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(newProjectCookie, true);
                                // The == true comparison makes a null settings object count as
                                // sync management disabled.
                                if (projectDocument.IsWorkshared && userSettings?.EnableSyncManagement == true)
                                {
                                    ClientSyncManager.Instance.AddLog(ot, $"{nameof(RegisterGuardianExternalEvent)} (SavedAs)", $"ProjectGuid: {newProjectCookie}, {projectDocument.Title}");
                                    if (projectInfo != null)
                                    {
                                        ClientSyncManager.Instance.AddLog(ot, $"{nameof(RegisterGuardianExternalEvent)} (SavedAs)", $"calling {nameof(ClientSyncManager.Instance.WorksharedSessionStarted)}()");
                                        // A sync session starts only when worksharing is on, sync
                                        // management is enabled and project info was found.
                                        await ClientSyncManager.Instance.WorksharedSessionStarted(ot.Forward(), projectDocument, projectInfo);
                                    }
                                }
                                else
                                {
                                    ClientSyncManager.Instance.AddLog(ot, $"{nameof(RegisterGuardianExternalEvent)} (SavedAs)", $"Not starting workshared session: isWorkshared: {projectDocument.IsWorkshared}, {nameof(UserInteractionSettings.EnableSyncManagement)}: {userSettings?.EnableSyncManagement == true}");
                                }
                            }
                        }

                        // Runs for every workshared document, whether or not a cookie was found.
                        SoapApplication.EnsureCorrectRegistrationSettingPushButton(projectDocument);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception shows the Guardian exception dialog to the user.
                    StringUtils.ShowGuardianExceptionDialog(ex, projectDocument);
                }
                finally
                {
                    if (SoapApplication.LicenseInfo_IsAuthorized)
                    {
                        #region Exit Log

                        DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(RegisterGuardianExternalEvent) + "." + nameof(Execute) + "()", () => ot);

                        #endregion
                    }
                }
            }
        }

        public string GetName()
        {
            return "Register Guardian External Event";
        }

        /// <summary>
        /// Filled in by the code that raises the event; of these values, Execute reads only
        /// IsFirstTimeSavedAs.
        /// </summary>
        public class RegisterGuardianEventOptions
        {
            public RegisterGuardianEventRequestType RequestType { get; set; }

            public string OldProjectCookie { get; set; }

            public bool IsFirstTimeSavedAs { get; set; }
        }

        public enum RegisterGuardianEventRequestType
        {
            ForSaveAsWorkshared,
        }
    }
}
