/*
 * Finishes registration after worksharing has been enabled on a model. The raiser stores the
 * document in the static Options. Execute finds the matching open document by title and path and
 * gives it a cookie if it has none. When the project is known to the cache, it adds a project
 * session and shows the worksharing-enabled view. Errors are only logged, and because Execute is
 * async void, Revit's call returns at the first await that does not complete at once.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.Revit.ExternalEvents
{
    public class RegisterGuardianOnEnablingWorksharedExternalEvent : IExternalEventHandler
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
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(RegisterGuardianOnEnablingWorksharedExternalEvent) + ".Execute()", ot);
            else
            {
                try
                {
                    #region Enter Log

                    DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(RegisterGuardianOnEnablingWorksharedExternalEvent) + "." + nameof(Execute) + "()", () => ot);

                    #endregion

                    // IsValidObject is false for a document Revit has closed or invalidated, and
                    // such a document ends the run.
                    if (Options?.ProjectDocument?.IsValidObject == true)
                    {
                        // Find document in open documents
                        var matchingDocument = app.Application.Documents.OfType<Document>().FirstOrDefault(x => RevitUtils.AreDocumentSame_ByTitleAndPath(x, Options.ProjectDocument));

                        // With no open document of the same title and path, or one that is not
                        // workshared, nothing happens.
                        if (matchingDocument != null && matchingDocument.IsWorkshared)
                        {
                            var projectCookie = MappingHelper.GetSoapDocumentCookie(matchingDocument);
                            // Only a document that still has no cookie is processed; one that
                            // already carries a cookie is left unchanged.
                            if (string.IsNullOrEmpty(projectCookie))
                            {
                                SoapApplication.ValidateDocumentCookie(matchingDocument, true);

                                projectCookie = MappingHelper.GetSoapDocumentCookie(matchingDocument);

                                // The project session and the worksharing view both need a cookie
                                // and cached project info; without them only the push button is
                                // updated.
                                if (!string.IsNullOrEmpty(projectCookie) && SessionLightCache.Instance.GetProjectInfo(projectCookie, true, "RegisterGuardianOnEnablingWorksharedExternalEvent -> Execute") != null)
                                {
                                    RevitSessionLocal.Instance.UserSession.AddProjectSession(SoapApplication.LicenseInfo.CompanyId, projectCookie);
                                    await SoapApplication.RegisterTiggersAndShowWorksharingEnabledView(matchingDocument, false).ConfigureAwait(false);
                                }

                                // Runs whether or not registration succeeded, so the button
                                // matches the document's current state.
                                SoapApplication.EnsureCorrectRegistrationSettingPushButton(matchingDocument);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + e.AllDetails(), () => ot);
                }
                finally
                {
                    if (SoapApplication.LicenseInfo_IsAuthorized)
                    {
                        #region Exit Log

                        DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(RegisterGuardianOnEnablingWorksharedExternalEvent) + "." + nameof(Execute) + "()", () => ot);

                        #endregion
                    }
                }
            }
        }

        public string GetName()
        {
            return "Register Guardian On Enabling Workshared External Event";
        }

        public class RegisterGuardianEventOptions
        {
            public Document ProjectDocument { get; set; }
        }
    }
}
