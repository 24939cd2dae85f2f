/*
 * Handles one external event. When Revit runs it with an authorized licence, it makes a single
 * reset call on SoapApplication, wrapped in entry, error and exit logging. Without an authorized
 * licence it only records a licence-not-authorized entry.
 */
using System;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Revit.Applications;
using Soap.Utils;



namespace Soap.Revit.ExternalEvents
{
    /// <summary>
    /// Clears the batch family loading state held on SoapApplication; nothing happens without
    /// an authorized licence.
    /// </summary>
    public class ResetBatchFamilyLoadingEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            if (!SoapApplication.LicenseInfo_IsAuthorized)
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ResetBatchFamilyLoadingEvent) + ".Execute()", ot);
            else
            {
                try
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(ResetBatchFamilyLoadingEvent) + "." + nameof(Execute) + "()", () => ot);

                    // This is the handler's only action; an exception it throws lands in the catch
                    // below instead of reaching Revit.
                    SoapApplication.ResetBatchFamilyLoadingEventVariables();
                }
                catch (Exception ex)
                {
                    // Failures are only logged; the state may then stay partly reset.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => ot);
                }
                finally
                {
                    // The licence is read again here, so the state after the reset decides whether
                    // the exit entry is written.
                    if (SoapApplication.LicenseInfo_IsAuthorized)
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
