using System;
using Autodesk.Revit.UI;
using Peldanix.Extensions;
using Peldanix.Revit.Applications;
using Peldanix.Utils;



namespace Peldanix.Revit.ExternalEvents
{
    /// <summary>
    /// Clears the batch family loading state held on PeldanixApplication; nothing happens without
    /// an authorized licence.
    /// </summary>
    public class ResetBatchFamilyLoadingEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            if (!PeldanixApplication.LicenseInfo_IsAuthorized)
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ResetBatchFamilyLoadingEvent) + ".Execute()", ot);
            else
            {
                try
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(ResetBatchFamilyLoadingEvent) + "." + nameof(Execute) + "()", () => ot);

                    PeldanixApplication.ResetBatchFamilyLoadingEventVariables();
                }
                catch (Exception ex)
                {
                    // Failures are only logged; the state may then stay partly reset.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => ot);
                }
                finally
                {
                    if (PeldanixApplication.LicenseInfo_IsAuthorized)
                        DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(ResetBatchFamilyLoadingEvent) + "." + nameof(Execute) + "()", () => ot);
                }
            }
        }

        public string GetName()
        {
            return "Guardian Reset Batch Family Loading Event";
        }
    }
}
