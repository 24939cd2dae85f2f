/*
 * Records the ids of elements added to one document between a start call and a stop call, shared
 * through a single instance. Start stores the document and a fresh list. The change handler
 * appends ids added in that document. The typed stop resolves the ids to elements and must run
 * before the untyped stop, which clears everything.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Soap.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.Applications.SoapApplicationTools
{
    /// <summary>
    /// Provides a centrailzed monitor for document items
    /// </summary>
    /// <remarks>
    /// Singleton
    /// </remarks>
    internal class DocumentChangeMonitor
    {
        //singleton
        static DocumentChangeMonitor _instance;
        DocumentChangeMonitor() { }
        /// <summary>
        /// Created on first access and reused after that, so all callers share one list and
        /// document.
        /// </summary>
        public static DocumentChangeMonitor Instance => _instance ?? (_instance = new DocumentChangeMonitor());

        bool LISTEN_TO_ADDED_ELEMENTS = false;
        List<ElementId> addedElements { get; set; }
        Document documentToMonitor { get; set; }
        public void StartListeningForAddedElements(Document ownerDocument)
        {
            LISTEN_TO_ADDED_ELEMENTS = true;
            addedElements = new List<ElementId>();
            documentToMonitor = ownerDocument;
        }
        /// <summary>
        /// Leaves the flag, list and document unchanged; only the untyped overload resets them.
        /// </summary>
        public List<T> StopListeningForAddedElements<T>() where T : Element
        {
            if (this.documentToMonitor == null || !this.documentToMonitor.IsValidObject)
                return null;

            return this.addedElements?.Select(x => documentToMonitor.GetElement(x))?.WhereNN()?.OfType<T>()?.ToList();
        }
        public List<ElementId> StopListeningForAddedElements()
        {
            LISTEN_TO_ADDED_ELEMENTS = false;
            // Returns the list itself and clears the document, so a later typed stop returns null.
            var retVal = addedElements;
            addedElements = null;
            documentToMonitor = null;
            return retVal;
        }

        public void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            if (LISTEN_TO_ADDED_ELEMENTS)
            {
                if (this.documentToMonitor == null || !this.documentToMonitor.IsValidObject)
                    return;

                // Changes in any other open document are ignored.
                if (!Soap.Utils.RevitUtils.AreDocumentSame_ByTitleAndPath(this.documentToMonitor, e.GetDocument()))
                    return;

                addedElements?.AddRange(e.GetAddedElementIds());
            }
        }

    }
}
