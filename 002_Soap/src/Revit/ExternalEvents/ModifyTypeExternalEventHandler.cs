/*
 * Keeps one shared options object for the event. When the event runs, it always clears
 * SoapApplication.IsPrevRenameTypeTran and, if UndoOperation is set, asks
 * SoapApplication.RequestUndo to undo in Options.Document. Callers fill Options before raising the
 * event, and nothing here resets them, so the values stay for later runs.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.Extensions;

namespace Soap.Revit.ExternalEvents
{
    /// <summary>
    /// class to undo type rename operation
    /// </summary>
    class ModifyTypeExternalEventHandler : IExternalEventHandler
    {
        // Arguments
        static ModifyTypeExternalEventOptions _options;

        /// <summary>
        /// Created on first access and then shared by every handler instance, because the backing
        /// field is static.
        /// </summary>
        public static ModifyTypeExternalEventOptions Options
        {
            get
            {
                if (_options == null)
                {
                    _options = new ModifyTypeExternalEventOptions();
                }

                return _options;
            }
        }

        /// <summary>
        /// Execute Method
        /// </summary>
        /// <param name="app">Passes app to program</param>
        public void Execute(UIApplication app)
        {
            var ot = OperationTracker.NewEntry();

            if (SoapApplication.LicenseInfo_IsAuthorized == false)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ModifyTypeExternalEventHandler) + "." + nameof(Execute) + "()", ot);

                return;
            }
            
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => { return "Entering - ModifyTypeExternalEventHandler.Execute()"; }, () => ot);

                // The flag is cleared on every authorized run, before the undo check, even when no
                // undo is requested.
                SoapApplication.IsPrevRenameTypeTran = false;

                // The undo is requested only when UndoOperation is set; Options.Document is passed
                // as it was last set.
                if (Options.UndoOperation)
                {
                    //Manual undo
                    SoapApplication.RequestUndo(Options.Document);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + ex.AllDetails(); }, () => ot);
            }
            finally
            {
                if (SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => { return "Exiting - ModifyTypeExternalEventHandler.Execute()"; }, () => ot);
                }
            }
        }

        //Name of this External Event
        public string GetName()
        {
            // Revit uses this name to identify the external event.
            return "Guardian Modify Type Protection";
        }
    }

    /// <summary>
    /// class to hold parameters
    /// </summary>
    public class ModifyTypeExternalEventOptions
    {
        /// <summary>
        /// host document
        /// </summary>
        public Document Document
        {
            get;
            set;
        }              

        /// <summary>
        /// flag to indicate if user chose not to rename object.
        /// </summary>
        public bool UndoOperation
        {
            get;
            set;
        }       
    }
}
