/*
 * Revit external-event handler that releases company-level command hooks and then, only with an
 * authorized licence, pauses for pending UI messages and revises company-level command bindings
 * again. Revit calls Execute on its API thread after the event is raised. Failures are shown in a
 * dialog and logged rather than thrown back to Revit.
 */
using System;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Revit.Applications;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.Revit.ExternalEvents
{
    /// <summary>
    /// Same pattern as ReleaseCommandHookEventHandler but for company-level commands; there is no
    /// document, so the error dialog gets null.
    /// </summary>
    public class ReleaseCompanyLevelCommandsEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(ReleaseCompanyLevelCommandsEventHandler) + "." + nameof(Execute) + "()", () => ot);

                // Runs before the licence check, so company-level hooks are released even when
                // unauthorized.
                GuardianCommandIntervention.Instance.UnregisteredAndRaiseCompanyLevelCommandBinding(app, true);

                if (!SoapApplication.LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ReleaseCompanyLevelCommandsEventHandler) + ".Execute()", ot);
                else
                {
                    // Processes pending UI messages for 300 ms before the company-level bindings
                    // are revised.
                    SoapCommonUtils.DoEvents(300);
                    GuardianCommandIntervention.Instance.ReviseAllCommandBinding_companyLevel();
                }
            }
            catch (Exception e)
            {
                StringUtils.ShowGuardianExceptionDialog(e, null);
                DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + e.AllDetails(), () => ot);
            }
            finally
            {
                // The licence is read again here, so an unauthorized run writes an entry log line
                // but no exit line.
                if (SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(ReleaseCompanyLevelCommandsEventHandler) + "." + nameof(Execute) + "()", () => ot);
                }
            }
        }

        public string GetName()
        {
            return "Release Company Level Commands Event";
        }
    }
}
