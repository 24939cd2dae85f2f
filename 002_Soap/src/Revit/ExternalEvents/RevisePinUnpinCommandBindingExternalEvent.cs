/*
 * Resets the pin and unpin command bindings for the active Revit document when Revit runs this
 * handler, provided the licence is authorized and the command-intervention component reports a
 * controlled application. It takes no options, and exceptions are logged rather than passed back
 * to Revit.
 */
using Soap.Extensions;
using System;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class RevisePinUnpinCommandBindingExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
    {        
        
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            Utils.OperationTracker ot = Utils.OperationTracker.NewEntry();
            if (!Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
            { Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Execute) + "()", ot); return; }
            try
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(RevisePinUnpinCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });

                if (Revit.Applications.GuardianCommandIntervention.Instance.IsControlledApplicationAvailable)
                {
                    // Null when no UI document is active; unlike the handler that rebinds all
                    // commands, this one passes the value on without checking it.
                    var revitDocument = app.ActiveUIDocument_safe()?.Document;

                    Revit.Applications.GuardianCommandIntervention.Instance.ResetPinUnpinCommandBinding(revitDocument);
                }
            }
            catch (Exception e)
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + e.AllDetails(); }, () => { return ot; });
            }
            finally
            {
                // Skips the exit entry if the licence was lost during the call; unlicensed calls
                // return before the try and never reach here.
                if (Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(RevisePinUnpinCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
            }
        }

        public string GetName()
        { return "Guardian Revise Pin Unpin Binding"; }

    }

}
