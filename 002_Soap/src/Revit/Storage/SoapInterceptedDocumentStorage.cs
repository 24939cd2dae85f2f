/*
 * Groups the change events intercepted for one main document and carries a flag for whether a
 * family was loaded into it. Its two properties flatten data across all of those events.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.Storage
{
    public class SoapInterceptedDocumentStorage
    {
        public Document MainDocument { get; set; }

        public List<SoapInterceptedDocChangeEventStorage> InterceptedDocumentChangeEvents { get; set; }

        public bool Has_FamilyLoadedIntoDocument_EventOccured { get; set; }


        public SoapInterceptedDocumentStorage(Document document)
        {
            this.MainDocument = document;
            this.InterceptedDocumentChangeEvents = new List<SoapInterceptedDocChangeEventStorage>();
        }

        public IEnumerable<string> TransactionNamesForAllBatchesForDocument
        {
            get
            {
                // Evaluated lazily on each enumeration, concatenating the transaction names of
                // every event in the order the events were added.
                return this.InterceptedDocumentChangeEvents.SelectMany(x => x.TransactionNames);
            }
        }


        public List<ElementId> ImportInFamiliesElementsAllForDocument
        {
            get
            {
                // Returns null rather than an empty list when no event carries import elements, so
                // callers must null-check. Events whose list is null are skipped.
                if (this.InterceptedDocumentChangeEvents?.Any(x => x.ImportInFamiliesElements != null) == true)
                {
                    return this.InterceptedDocumentChangeEvents.Where(x => x.ImportInFamiliesElements != null).SelectMany(x => x.ImportInFamiliesElements).ToList();
                }
                return null;
            }
        }

    }
}
