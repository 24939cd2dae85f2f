// Stands in for Revit's API (RevitAPI.dll): the arguments of the document and application events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    public class RevitAPIEventArgs : EventArgs
    {
        public bool Cancellable { get; set; }
        internal bool cancelled;
        public bool IsCancelled() => cancelled;
    }

    public class RevitAPIPreEventArgs : RevitAPIEventArgs
    {
        public void Cancel() => cancelled = true;
    }

    public class RevitAPIPostEventArgs : RevitAPIEventArgs
    {
        public RevitAPIEventStatus Status { get; set; }
    }

    public class RevitAPIPreDocEventArgs : RevitAPIPreEventArgs
    {
        public RevitAPIPreDocEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class RevitAPIPostDocEventArgs : RevitAPIPostEventArgs
    {
        public RevitAPIPostDocEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class DocumentOpeningEventArgs : RevitAPIPreEventArgs
    {
        public DocumentOpeningEventArgs(string pathName) { PathName = pathName; }
        public string PathName { get; }
    }

    public class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs { public DocumentOpenedEventArgs(Document document) : base(document) { } }
    public class DocumentCreatingEventArgs : RevitAPIPreEventArgs { }
    public class DocumentCreatedEventArgs : RevitAPIPostDocEventArgs { public DocumentCreatedEventArgs(Document document) : base(document) { } }
    public class DocumentClosingEventArgs : RevitAPIPreDocEventArgs { public DocumentClosingEventArgs(Document document) : base(document) { } }
    public class DocumentClosedEventArgs : RevitAPIPostEventArgs { }
    public class DocumentSavingEventArgs : RevitAPIPreDocEventArgs { public DocumentSavingEventArgs(Document document) : base(document) { } }
    public class DocumentSavedEventArgs : RevitAPIPostDocEventArgs { public DocumentSavedEventArgs(Document document) : base(document) { } }
    public class DocumentSavingAsEventArgs : RevitAPIPreDocEventArgs { public DocumentSavingAsEventArgs(Document document) : base(document) { } }
    public class DocumentSavedAsEventArgs : RevitAPIPostDocEventArgs { public DocumentSavedAsEventArgs(Document document) : base(document) { } }
    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs { public DocumentSynchronizingWithCentralEventArgs(Document document) : base(document) { } }
    public class DocumentSynchronizedWithCentralEventArgs : RevitAPIPostDocEventArgs { public DocumentSynchronizedWithCentralEventArgs(Document document) : base(document) { } }
    public class DocumentReloadingLatestEventArgs : RevitAPIPreDocEventArgs { public DocumentReloadingLatestEventArgs(Document document) : base(document) { } }
    public class DocumentReloadedLatestEventArgs : RevitAPIPostDocEventArgs { public DocumentReloadedLatestEventArgs(Document document) : base(document) { } }
    public class DocumentWorksharingEnabledEventArgs : RevitAPIEventArgs
    {
        private readonly Document document;
        public DocumentWorksharingEnabledEventArgs(Document document) { this.document = document; }
        public Document GetDocument() => document;
    }

    public class FamilyLoadingIntoDocumentEventArgs : RevitAPIPreDocEventArgs
    {
        public FamilyLoadingIntoDocumentEventArgs(Document document, string familyName) : base(document) { FamilyName = familyName; }
        public string FamilyName { get; }
    }

    public class FamilyLoadedIntoDocumentEventArgs : RevitAPIPostDocEventArgs
    {
        public FamilyLoadedIntoDocumentEventArgs(Document document, string familyName, ElementId familyId) : base(document) { FamilyName = familyName; FamilyId = familyId; }
        public string FamilyName { get; }
        public ElementId FamilyId { get; }
    }

    public class FailuresProcessingEventArgs : RevitAPIPreEventArgs { }

    public class ElementTypeDuplicatedEventArgs : RevitAPIPostDocEventArgs
    {
        public ElementTypeDuplicatedEventArgs(Document document, ElementId originalElementTypeId, ElementId newElementTypeId) : base(document)
        {
            OriginalElementTypeId = originalElementTypeId;
            NewElementTypeId = newElementTypeId;
        }

        public ElementId OriginalElementTypeId { get; }
        public ElementId NewElementTypeId { get; }
    }

    public class ApplicationInitializedEventArgs : RevitAPIEventArgs { }

    public class WorksharedOperationProgressChangedEventArgs : RevitAPIEventArgs { }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        private readonly Document document;
        private readonly ICollection<ElementId> added, modified, deleted;

        public DocumentChangedEventArgs(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted, IList<string> transactionNames)
        {
            this.document = document;
            this.added = added ?? new List<ElementId>();
            this.modified = modified ?? new List<ElementId>();
            this.deleted = deleted ?? new List<ElementId>();
            this.transactionNames = transactionNames ?? new List<string>();
        }

        private readonly IList<string> transactionNames;
        public Document GetDocument() => document;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
        public IList<string> GetTransactionNames() => transactionNames.ToList();
    }

    public enum RevitAPIEventStatus
    {
        Succeeded,
        Failed,
        Cancelled
    }
}
