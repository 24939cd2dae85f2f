// Stands in for Revit's API (RevitAPI.dll): the document, which keeps its elements in memory, and transactions.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly Dictionary<long, Element> elements = new Dictionary<long, Element>();
        private long nextId = 1;

        public Document(Application application = null, string title = null, string pathName = null)
        {
            Application = application;
            Title = title ?? string.Empty;
            PathName = pathName ?? string.Empty;
        }

        public Application Application { get; }
        public string Title { get; set; }
        public string PathName { get; set; }
        public bool IsFamilyDocument { get; set; }
        public bool IsWorkshared { get; set; }
        public bool IsLinked { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsModified { get; set; }
        public bool IsValidObject => true;
        public bool IsModifiable => openTransactions > 0;
        public View ActiveView { get; set; }
        public Family OwnerFamily { get; set; }

        internal int openTransactions;

        internal ElementId Add(Element element)
        {
            var id = new ElementId(nextId++);
            elements[id.Value] = element;
            return id;
        }

        internal IEnumerable<Element> Elements => elements.Values;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            var deleted = new List<ElementId>();
            if (elementId != null && elements.Remove(elementId.Value)) deleted.Add(elementId);
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) => elementIds.SelectMany(Delete).ToList();

        public void Regenerate() { }
    }


    public class Transaction : IDisposable
    {
        private readonly Document document;

        public Transaction(Document document) { this.document = document; }
        public Transaction(Document document, string name) : this(document) { Name = name; }

        public string Name { get; private set; }

        public TransactionStatus GetStatus() => status;
        private TransactionStatus status;

        public TransactionStatus Start() { return Start(Name); }
        public TransactionStatus Start(string name)
        {
            Name = name;
            document.openTransactions++;
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (status == TransactionStatus.Started) document.openTransactions--;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status == TransactionStatus.Started) document.openTransactions--;
            return status = TransactionStatus.RolledBack;
        }

        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public bool IsValidObject => true;

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }
}
