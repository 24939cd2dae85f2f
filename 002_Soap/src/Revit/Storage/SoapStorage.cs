/*
 * Session store of intercepted document changes, grouped per main document. Append finds or
 * creates the per-document SoapInterceptedDocumentStorage, merges in the family-loaded flag, and
 * adds the event. The read-only properties then aggregate transaction names and added, modified
 * and deleted element counts across every document. The constructor calls Clear, so a new store
 * and a cleared store begin in the same empty state.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.InterseptedElements;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.Storage
{
    public class SoapStorage
    {
        public List<SoapInterceptedDocumentStorage> InterceptedDocumentStorage { get; set; }

        /// <summary>
        /// In the code shown, this flag is only ever set, to false, by Clear.
        /// </summary>
        public bool Has_FamilyLoadedIntoDocument_EventOccured_placeholderFlag { get; set; }


        public SoapStorage()
        {
            this.Clear();
        }

        public void Clear()
        {
            this.InterceptedDocumentStorage = new List<SoapInterceptedDocumentStorage>();
            this.Has_FamilyLoadedIntoDocument_EventOccured_placeholderFlag = false;
        }

        public void Append(SoapInterceptedDocChangeEventStorage newTransactionInfo, Document mainDocument, bool has_FamilyLoadedIntoDocument_EventOccured)
        {
            SoapInterceptedDocumentStorage storage = this.GetSoapInterceptedDocumentStorage(mainDocument);

            if (null == storage)
            {
                storage = new SoapInterceptedDocumentStorage(mainDocument);
                this.InterceptedDocumentStorage.Add(storage);
            }

            // The OR makes the flag sticky per document: an append with true followed by one with
            // false leaves it true until Clear replaces the storage.
            storage.Has_FamilyLoadedIntoDocument_EventOccured = (storage.Has_FamilyLoadedIntoDocument_EventOccured || has_FamilyLoadedIntoDocument_EventOccured);

            storage.InterceptedDocumentChangeEvents.Add(newTransactionInfo);
        }

        public SoapInterceptedDocumentStorage GetSoapInterceptedDocumentStorage(Document mainDocument)
        {
            // Entries whose document is no longer valid are ignored. Matching is by Title or by
            // hash code, so two distinct documents with the same title share one entry. The first
            // match wins.
            return this.InterceptedDocumentStorage
                .Where(x => x.MainDocument?.IsValidObject == true)
                .Where(x => x.MainDocument.Title == mainDocument.Title
                            || x.MainDocument.GetHashCode() == mainDocument.GetHashCode()).FirstOrDefault();
        }

        public bool HasTransactionToShowCleanupDialog
        {
            get
            {
                // Except works as a set difference and removes duplicates. For example, names
                // {"A","A","B"} with "B" exempt leave {"A"}, a count of 1, so this returns true.
                return this.TransactionNamesForAllBatches
                    .Except(InterceptedTransactionHelper.TransactionThatDontNeedCleanupDialog)
                    .Count() > 0;
            }
        }

        public IEnumerable<string> TransactionNamesForAllBatches
        {
            get
            {
                return this.InterceptedDocumentStorage.SelectMany(x => x.TransactionNamesForAllBatchesForDocument);

            }
        }


        public int AllTransactionAddedElementsCount
        {
            get
            {
                // Adds AddedElements.Count over every event of every document. An empty store
                // yields 0.
                return this.InterceptedDocumentStorage.Sum(x => x.InterceptedDocumentChangeEvents.Sum(y => y.AddedElements.Count));
            }
        }

        public int AllTransactionModifiedElementsCount
        {
            get
            {
                return this.InterceptedDocumentStorage.Sum(x => x.InterceptedDocumentChangeEvents.Sum(y => y.ModifiedElements.Count));
            }
        }

        public int AllTransactionDeletedElementsCount
        {
            get
            {
                return this.InterceptedDocumentStorage.Sum(x => x.InterceptedDocumentChangeEvents.Sum(y => y.DeletedElements.Count));
            }
        }
    }
}
