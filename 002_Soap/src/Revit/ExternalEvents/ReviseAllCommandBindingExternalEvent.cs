/*
 * Re-establishes command bindings for the active Revit document when Revit runs this handler. It
 * acts only when the command-intervention component reports a controlled application and a
 * document is open. It then clears the edit-mode and region-mode flags, lets the command monitor
 * record the completed command for that document, and finally sets up the bindings.
 * Options.ForceRebinding, set by the raiser beforehand, is passed through to the setup call.
 */
using Soap.Extensions;
using System;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class ReviseAllCommandBindingExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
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
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(ReviseAllCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });

                if (Revit.Applications.GuardianCommandIntervention.Instance.IsControlledApplicationAvailable)
                {
                    var revitDocument = app.ActiveUIDocument_safe()?.Document;
                    if (revitDocument != null)
                    {
                        Revit.Applications.GuardianCommandIntervention.EnteringIntoAnEditMode = false;
                        Revit.Applications.GuardianCommandIntervention.EnteringIntoRegionMode = false;
                        // Runs before the binding setup, so the completed command is recorded for
                        // the current document first.
                        Revit.Applications.CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(revitDocument);
                        Revit.Applications.GuardianCommandIntervention.Instance.SetupCommandBinding(revitDocument, Options.ForceRebinding);
                    }
                }
            }
            catch (Exception e)
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + e.AllDetails(); }, () => { return ot; });
            }
            finally
            {
                if (Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(ReviseAllCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
            }
        }

        public string GetName()
        { return "Guardian Revise Binding"; }

        public class EventOptions
        {
            /// <summary>
            /// Defaults to false and keeps the last value set, because Options is one shared static
            /// instance and Execute never resets it.
            /// </summary>
            public bool ForceRebinding { get; set; } = false;

        }
    }

}
