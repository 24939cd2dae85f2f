/*
 * Makes sure the current user is recorded as an administrator in the settings of every open
 * project known to the session cache. Execute walks all open documents and skips any without a
 * Soap cookie. For the rest it looks up project info through SessionLightCache and collects each
 * non-null ProjectSettings. If any settings were collected and a current administrator can be
 * built, EnsureAdminInProjectSettingsAsync runs over them in batches of 8. The handler blocks
 * until that work finishes, because Execute itself is synchronous. Failures are logged instead of
 * propagating to Revit.
 */
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.Revit.ExternalEvents
{
    public class AddAdminToProjectOnLoginEventHandler : IExternalEventHandler
    {
        // Execute the intent information
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized("AddAdminToProjectOnLoginEventHandler.Execute()", ot); return;
            }

            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - AddAdminToProjectOnLoginEventHandler.Execute()", () => ot);

                List<ProjectSettings> allProjectSettings = new List<ProjectSettings>();

                foreach (var document in app.Application.Documents)
                {
                    // Application.Documents yields untyped items, hence the explicit cast to
                    // Document.
                    string cookie = MappingHelper.GetSoapDocumentCookie((Autodesk.Revit.DB.Document)document);

                    if (!string.IsNullOrEmpty(cookie))
                    {
                        ProjectInfo projectInfo = SessionLightCache.Instance.GetProjectInfo(cookie, true, "AddAdminToProjectOnLoginEventHandler -> Execute");

                        if (projectInfo?.ProjectSettings != null)
                        {
                            allProjectSettings.Add(projectInfo.ProjectSettings);
                        }
                    }
                }

                if (allProjectSettings.Any())
                {
                    // If no administrator can be created from the current session, no project
                    // settings are touched.
                    var currentAdmin = ProjectAdministrator.CreateNewFromCurrent();

                    if (currentAdmin != null)
                    {
                        Func<ProjectSettings, Task> taskSelector = (x) => x.EnsureAdminInProjectSettingsAsync(currentAdmin, false);
                        // GetAwaiter().GetResult() blocks until every batch completes and rethrows
                        // the original exception rather than an AggregateException, which the
                        // catch below then logs.
                        AsyncUtils.ProcessInBatches(allProjectSettings, taskSelector, 8).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                if (SoapApplication.LicenseInfo_IsAuthorized) DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - AddAdminToProjectOnLoginEventHandler.Execute()", () => ot); ;
            }
        }

        public string GetName()
        {
            return "Add Admin To Project On Login Event";
        }
    }
}
