/*
 * Pins copy-monitored elements when Revit runs the pin-protection external event. The caller
 * stores the document and element set in the PinElementsExternalEventInfo singleton before raising
 * the event. Execute reads them, checks the project admin rights or pin-protection settings
 * together with the unpin-prompt setting, and lets GuardianCommandIntervention.ProcessPinCommand
 * decide whether to pin. It re-pins any unpinned elements in one transaction and then drops this
 * document's entry from ElementsForPinProtection.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.ExternalEvents
{
    public class PinElementsExternalEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized("PinElementsExternalEvent.Execute()", ot);
                return;
            }
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - PinElementsExternalEvent.Execute()", () => ot);

                // The Where here is a deferred query. It is evaluated again on each use below, so
                // it reflects AllCopyMonitoredElements at the moment of each enumeration.
                IEnumerable<Element> eleList = PinElementsExternalEventInfo.Instance.AllCopyMonitoredElements?.Where(x => x != null);

                Document document = PinElementsExternalEventInfo.Instance.Document;
                var dCookie = MappingHelper.GetSoapDocumentCookie(document);

                if (document != null)
                {
                    UserInteractionSettings uiSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, false);

                    // Requires admin rights for this project, identified by the document cookie,
                    // or permission for other users, and in either case PromptUserForUnpin must be
                    // true. If this test fails, the document's pending entry is not removed.
                    if ((RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(dCookie)
                        || uiSettings?.PinProtectionSettings?.IsPinProtectionAllowedForOtherUsers == true)
                        && uiSettings?.PromptUserForUnpin == true)
                    {
                        bool pinned = GuardianCommandIntervention.Instance.ProcessPinCommand(document, eleList);

                        // The transaction starts only when pinning was approved and at least one
                        // element is currently unpinned. Otherwise no transaction is opened.
                        if (pinned && eleList?
                            .Where(x => x.Pinned == false)?
                            .Any() == true)
                        {
                            // Revit allows changes to Pinned only inside an open transaction. All
                            // elements are set within this one transaction, including those that
                            // are already pinned.
                            using (Transaction t = new Transaction(document))
                            {
                                t.Start(Resources.Guardian_Transaction_PinProtection);
                                eleList?.ToList().ForEach(x => x.Pinned = true);
                                t.Commit();
                            }
                        }
                        // The pending entry for this document is removed whether or not pinning
                        // happened, as long as the permission test passed.
                        RevitSessionLocal.Instance.ElementsForPinProtection.RemoveList(dCookie);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                if (SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - PinElementsExternalEvent.Execute()", () => ot);
                }
            }
        }

        /// <summary>
        /// Wraps the document in a UIDocument and maps the current selection's ids to elements,
        /// skipping ids that resolve to null.
        /// </summary>
        private static IEnumerable<Element> GetSelectedElements(Document document)
        {
            UIDocument uidoc = new UIDocument(document);
            return uidoc?.Selection.GetElementIds().Select(x => document.GetElement(x)).Where(x => x != null);
        }
        public string GetName()
        {
            return "Guardian Pin Copy Monitored Elements Event";
        }
    }

    /// <summary>
    /// A lazily created singleton that passes data to the handler. The caller must set Document and
    /// AllCopyMonitoredElements before raising the event, and a null Document makes Execute do
    /// nothing.
    /// </summary>
    public class PinElementsExternalEventInfo
    {
        private static PinElementsExternalEventInfo _instance = null;

        public IEnumerable<Element> AllCopyMonitoredElements { get; set; }
        public Document Document { get; set; }

        private PinElementsExternalEventInfo()
        {
        }

        public static PinElementsExternalEventInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PinElementsExternalEventInfo();
                }
                return _instance;
            }
        }
    }
}
