// Stands in for Revit's API (RevitAPI.dll): the arguments of the document and application events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone, TransactionRolledBack, TransactionGroupRolledBack }
    public enum DocumentType { Project, Family, Template }

    public class RevitAPIEventArgs : EventArgs
    {
        public bool IsValidObject => true;
        public bool Cancellable { get; set; }
        internal bool cancelled;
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
        public string PathName { get; }
        public DocumentType DocumentType { get; }
    }

    public class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs { public DocumentOpenedEventArgs(Document document) : base(document) { } }
    public class DocumentCreatingEventArgs : RevitAPIPreEventArgs
    {
        public string Template { get; }
    }
    public class DocumentCreatedEventArgs : RevitAPIPostDocEventArgs { public DocumentCreatedEventArgs(Document document) : base(document) { } }
    public class DocumentClosingEventArgs : RevitAPIPreDocEventArgs
    {
        public DocumentClosingEventArgs(Document document, int documentId) : base(document) { DocumentId = documentId; }
        public int DocumentId { get; }
    }

    public class DocumentClosedEventArgs : RevitAPIPostEventArgs
    {
        public int DocumentId { get; }
    }
    public class DocumentSavingEventArgs : RevitAPIPreDocEventArgs { public DocumentSavingEventArgs(Document document) : base(document) { } }
    public class DocumentSavedEventArgs : RevitAPIPostDocEventArgs { public DocumentSavedEventArgs(Document document) : base(document) { } }
    public class DocumentSavingAsEventArgs : RevitAPIPreDocEventArgs { public DocumentSavingAsEventArgs(Document document) : base(document) { } }
    public class DocumentSavedAsEventArgs : RevitAPIPostDocEventArgs
    {
        public DocumentSavedAsEventArgs(Document document, string originalPath) : base(document) { OriginalPath = originalPath; }
        public string OriginalPath { get; }
    }

    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs
    {
        public DocumentSynchronizingWithCentralEventArgs(Document document, SynchronizeWithCentralOptions options) : base(document) { Options = options; }
        public SynchronizeWithCentralOptions Options { get; }
    }
    public class DocumentSynchronizedWithCentralEventArgs : RevitAPIPostDocEventArgs { public DocumentSynchronizedWithCentralEventArgs(Document document) : base(document) { } }
    public class DocumentReloadingLatestEventArgs : RevitAPIPreDocEventArgs { public DocumentReloadingLatestEventArgs(Document document) : base(document) { } }
    public class DocumentReloadedLatestEventArgs : RevitAPIPostDocEventArgs { public DocumentReloadedLatestEventArgs(Document document) : base(document) { } }
    public class DocumentWorksharingEnabledEventArgs : RevitAPIEventArgs
    {
        private readonly Document document;
        public Document GetDocument() => document;
    }

    public class FamilyLoadingIntoDocumentEventArgs : RevitAPIPreDocEventArgs
    {
        public FamilyLoadingIntoDocumentEventArgs(Document document, string familyName, string familyPath) : base(document) { FamilyName = familyName; FamilyPath = familyPath; }
        public string FamilyName { get; }
        public string FamilyPath { get; }
    }

    public class FamilyLoadedIntoDocumentEventArgs : RevitAPIPostDocEventArgs
    {
        public FamilyLoadedIntoDocumentEventArgs(Document document, string familyName, string familyPath, ElementId newFamilyId) : base(document)
        {
            FamilyPath = familyPath;
            NewFamilyId = newFamilyId;
        }

        public string FamilyPath { get; }
        public ElementId NewFamilyId { get; }
    }

    public partial class FailuresProcessingEventArgs : RevitAPIPreEventArgs { }

    public class ElementTypeDuplicatedEventArgs : RevitAPIPostDocEventArgs
    {
        public ElementTypeDuplicatedEventArgs(Document document, ElementId newElementTypeId) : base(document) { NewElementTypeId = newElementTypeId; }
        public ElementId NewElementTypeId { get; }
    }

    public class ApplicationInitializedEventArgs : RevitAPIEventArgs { }

    public class WorksharedOperationProgressChangedEventArgs : RevitAPIEventArgs { }

    public class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        private readonly Document document;
        private readonly ICollection<ElementId> added, modified, deleted;

        public DocumentChangedEventArgs(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted, IList<string> transactionNames, UndoOperation operation = UndoOperation.TransactionCommitted)
        {
            Operation = operation;
            this.document = document;
            this.added = added ?? new List<ElementId>();
            this.modified = modified ?? new List<ElementId>();
            this.deleted = deleted ?? new List<ElementId>();
            this.transactionNames = transactionNames ?? new List<string>();
        }

        private readonly IList<string> transactionNames;
        public UndoOperation Operation { get; }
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
