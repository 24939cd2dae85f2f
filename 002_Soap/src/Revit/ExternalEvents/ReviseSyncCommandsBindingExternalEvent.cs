/*
 * Resets the bindings of the synchronization commands for the active Revit document when Revit
 * runs this handler and a controlled application is available.
 */
using Soap.Extensions;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class ReviseSyncCommandsBindingExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
    {
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            Utils.OperationTracker ot = Utils.OperationTracker.NewEntry();
            if (!Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
            { Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Execute) + "()", ot); return; }
            try
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(ReviseSyncCommandsBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });

                if (Revit.Applications.GuardianCommandIntervention.Instance.IsControlledApplicationAvailable)
                {
                    // May be null without an active UI document and is passed on unchecked.
                    Autodesk.Revit.DB.Document revitDocument = app.ActiveUIDocument_safe()?.Document;
                    Revit.Applications.GuardianCommandIntervention.Instance.ResetSyncCommandsBinding(revitDocument);
                }
            }
            catch
            { }
            finally
            {
                // The empty catch swallows every exception and leaves no log entry, and unlike the
                // other handlers this exit entry is written without re-checking the licence.
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(ReviseSyncCommandsBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
            }

        }

        public string GetName()
        { return "Guardian Revise Sync Commands Binding"; }

    }

}
