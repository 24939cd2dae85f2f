/*
 * Runs when Revit raises the view-filter external event: it checks the license, logs entry and
 * exit, and passes the stored document to SoapApplication.RequestUndo when the options ask for an
 * undo. The caller fills the static Options before raising the event. Execute only reads them and
 * never resets them, so Document and UndoOperation keep their values for later runs until they are
 * overwritten.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;
using System;

namespace Soap.Revit.ExternalEvents
{
    internal class ModifyViewFilterExternalEventHandler : IExternalEventHandler
    {
        /// <summary>
        /// A single options object is shared by every handler instance and is created lazily the
        /// first time Options is read.
        /// </summary>
        private static ModifyViewFilterExternalEventOptions _options = null;

        public static ModifyViewFilterExternalEventOptions Options
        {
            get
            {
                if (_options == null)
                {
                    _options = new ModifyViewFilterExternalEventOptions();
                }
                return _options;
            }
        }

        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            // An unauthorized license returns before the try block, so that run writes neither the
            // entry nor the exit log line.
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized("ModifyViewFilterExternalEventHandler.Execute()", ot);
                return;
            }
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - ModifyViewFilterExternalEventHandler.Execute()", () => ot);

                if (Options.UndoOperation)
                {
                    SoapApplication.RequestUndo(Options.Document);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed here, so none reaches Revit from Execute.
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                if (SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - ModifyViewFilterExternalEventHandler.Execute()", () => ot);
                }
            }
        }

        public string GetName()
        {
            return "Guardian Modify View Filter Protection";
        }
    }

    public class ModifyViewFilterExternalEventOptions
    {
        public Document Document { get; set; }
        public bool UndoOperation { get; set; }
    }
}
