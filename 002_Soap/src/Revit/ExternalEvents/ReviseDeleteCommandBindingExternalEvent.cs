/*
 * Resets the binding of the delete command for the active Revit document when Revit runs this
 * handler. The raiser sets EventOptions.Instance.RebindCommand beforehand, and Execute passes that
 * flag and the document to the command-intervention component once a licence and a controlled
 * application are confirmed. Exceptions are logged, not rethrown.
 */
using Soap.Extensions;
using System;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class ReviseDeleteCommandBindingExternalEvent : Autodesk.Revit.UI.IExternalEventHandler
    {
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            Utils.OperationTracker ot = Utils.OperationTracker.NewEntry();
            if (!Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
            { Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Execute) + "()", ot); return; }
            try
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(ReviseDeleteCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });

                if (Revit.Applications.GuardianCommandIntervention.Instance.IsControlledApplicationAvailable)
                {
                    // Null when there is no active UI document; it is passed on without a check,
                    // so the callee receives null in that case.
                    var revitDocument = app.ActiveUIDocument_safe()?.Document;

                    Revit.Applications.GuardianCommandIntervention.Instance.ResetDeleteCommandBinding(revitDocument, EventOptions.Instance.RebindCommand);
                }
            }
            catch (Exception e)
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + e.AllDetails(); }, () => { return ot; });
            }
            finally
            {
                if (Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(ReviseDeleteCommandBindingExternalEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
            }
        }

        public string GetName()
        { return "Guardian Revise Delete command Binding"; }


        internal class EventOptions
        {
            private static EventOptions _instance;
            /// <summary>
            /// The private constructor leaves Instance as the only way to get the options, so every
            /// raiser and Execute share one flag, which keeps its last value between raises.
            /// </summary>
            private EventOptions()
            { }
            public static EventOptions Instance => _instance ??= new EventOptions();
            public bool RebindCommand { get; set; } = false;

        }


    }

}
