/*
 * Writes a pending multi-cookie JSON string into the active Revit document, then resets the
 * session's cached project cookie. A caller stores the JSON in the shared static Options before
 * raising the event, and Execute consumes it. An unauthorized licence stops the call before
 * anything runs, and exceptions are logged rather than passed back to Revit.
 */
using Soap.Extensions;
using System;

namespace Soap.Revit.ExternalEvents
{
    public class ResetProjectCookieEvent : Autodesk.Revit.UI.IExternalEventHandler
    {
        private static EventOptions _options;
        /// <summary>
        /// Created on first read and shared by every instance, so the value set by the raiser is
        /// the one Execute sees.
        /// </summary>
        public static EventOptions Options => _options ??= new EventOptions();

        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            Utils.OperationTracker ot = Utils.OperationTracker.NewEntry();
            if (!Revit.Applications.SoapApplication.LicenseInfo_IsAuthorized)
            { Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Execute) + "()", ot); return; }
            try
            {
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(ResetProjectCookieEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
                var revitDocument = app.ActiveUIDocument_safe().Document;

                //set cookies
                if (!string.IsNullOrEmpty(Options.CorrectMultiCookieJson))
                {
                    var tempCookieJson = Options.CorrectMultiCookieJson;
                    // Cleared before the document check, so the JSON is consumed even when no
                    // document is open and is not retried on a later raise.
                    Options.CorrectMultiCookieJson = null;

                    if (revitDocument != null)
                    {
                        using Autodesk.Revit.DB.Transaction trans = new(revitDocument);
                        // If the write or the cache reset throws, the using block disposes the
                        // uncommitted transaction and Revit rolls the change back.
                        trans.Start(Properties.Resources.Guardian_Transaction_SettingupCookie);
                        Mapping.MappingHelper.ResetMultiCookieJson(revitDocument, tempCookieJson);
                        Revit.Applications.RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                        trans.Commit();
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
                    Utils.DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(ResetProjectCookieEvent)}.{nameof(Execute)}()"; }, () => { return ot; });
            }
        }

        public string GetName()
        { return "Guardian Reset Project Cookie Event"; }

        public class EventOptions
        {
            public string CorrectMultiCookieJson { get; set; }
        }

    }


}
