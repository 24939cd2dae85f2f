/*
 * Asks the command-intervention component to set up company-level command bindings when Revit runs
 * this handler. It needs an authorized licence and a controlled application, takes no document
 * from the active UI, and logs entry, exit and any exception instead of throwing.
 */
using Soap.Extensions;
using System;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class ReviseAllCompanyLevelCommandBindingExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
    {
        private static EventOptions _options;
        public static EventOptions Options => _options ??= new EventOptions();

        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            Utils.OperationTracker ot = Utils.OperationTracker.NewEntry();
            if (!Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
            { Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Execute) + "()", ot); return; }
            try
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(ReviseAllCompanyLevelCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });

                if (Revit.Applications.GuardianCommandIntervention.Instance.IsControlledApplicationAvailable)
                {
                    Revit.Applications.GuardianCommandIntervention.Instance.SetupCompanyLevelCommandBinding();
                }
            }
            catch (Exception e)
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + e.AllDetails(); }, () => { return ot; });
            }
            finally
            {
                // The early return for an unlicensed call happens before the try, so this block
                // runs only for licensed calls; the re-check leaves out the exit entry if the
                // licence state changed during the call.
                if (Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(ReviseAllCompanyLevelCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
            }
        }

        public string GetName()
        { return "Guardian Revise Company Level Binding"; }

        public class EventOptions
        {
            public bool ForceRebinding { get; set; } = false;

        }
    }

}
