/*
 * Releases Guardian's command hook. It unregisters and re-raises the command binding, then, when
 * the license is authorized, lets pending UI events run and revises all command bindings again,
 * with a 300 ms delay when entering Model In Place. The unregistering happens before the license
 * check. Errors both show a dialog and are logged.
 */
using System;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.Revit.ExternalEvents
{
    public class ReleaseCommandHookEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            // Kept only so the exception dialog can refer to the active document; it is null when
            // there is none.
            var document = app.ActiveUIDocument_safe()?.Document;

            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(ReleaseCommandHookEventHandler) + "." + nameof(Execute) + "()", () => ot);

                // Runs whether or not the license is authorized.
                GuardianCommandIntervention.Instance.UnregisteredAndRaiseCommandBinding(app, true);

                if (!SoapApplication.LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ReleaseCommandHookEventHandler) + ".Execute()", ot);
                else
                {
                    // Lets pending UI work run before the bindings are revised.
                    SoapCommonUtils.DoEvents(300);

                    // Due to Model in Place we call ReviseAllCommandBinding which is actually DisableCommandsWithFullFunction for a second time, otherwise command are not Unregistered
                    // Add a 300 ms delay to avoid UI flicker issue
                    if (GuardianCommandIntervention.EnteringIntoModelInPlace)
                        GuardianCommandIntervention.Instance.ReviseAllCommandBinding(false, 300);
                    else
                        GuardianCommandIntervention.Instance.ReviseAllCommandBinding(false, 0);
                }
            }
            catch (Exception e)
            {
                StringUtils.ShowGuardianExceptionDialog(e, document);
                DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + e.AllDetails(), () => ot);
            }
            finally
            {
                // The exit line is logged whatever the license state.
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(ReleaseCommandHookEventHandler) + "." + nameof(Execute) + "()", () => ot);
            }
        }

        public string GetName()
        {
            return "Guardian App Event (User Behavior)";
        }
    }
}
