// Stands in for Revit's API (RevitAPI.dll): the document, which keeps its elements in memory, and transactions, whose commit runs the matching updaters and raises DocumentChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        private readonly Dictionary<long, Element> elements = new Dictionary<long, Element>();
        private long nextId = 1;

        public Document(Application application = null, string title = null, string pathName = null)
        {
            Application = application;
            Title = title ?? string.Empty;
            PathName = pathName ?? string.Empty;
            application?.Documents.Insert(this);
            Opened.Add(this);
        }

        /// <summary>The documents open in this session (BasicFileInfo.Extract reads a file's header from the one opened at its path).</summary>
        internal static readonly List<Document> Opened = new List<Document>();
        /// <summary>How many times the central model has been saved: each synchronization saves it.</summary>
        internal int CentralVersion { get; private set; }
        /// <summary>The latest episode of each central model (by path): each synchronization with it starts a new one.</summary>
        private static readonly Dictionary<string, Guid> centralEpisodes = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The central's episode this document last synchronized with; a transaction committed since leaves local changes unsaved.</summary>
        private Guid episode;
        internal bool CommittedSinceSync { get; set; }
        internal Guid LatestCentralEpisodeGUID => centralEpisodes.TryGetValue(ModelPathUtils.ConvertModelPathToUserVisiblePath(CentralModelPath), out var latest) ? latest : episode;

        public Application Application { get; }
        public string Title { get; set; }
        public string PathName { get; set; }
        public bool IsFamilyDocument { get; set; }
        public bool IsWorkshared { get; set; }
        public bool IsLinked { get; set; }
        public bool IsValidObject => true;
        public bool IsModifiable => openTransactions > 0;
        public View ActiveView { get; set; }
        public Family OwnerFamily { get; set; }

        internal int openTransactions;
        // What the open transaction changed: elements added and deleted, and the parameters changed per modified element.
        internal readonly List<Element> added = new List<Element>(), deleted = new List<Element>();
        internal readonly Dictionary<Element, List<ElementId>> modified = new Dictionary<Element, List<ElementId>>();

        internal ElementId Add(Element element)
        {
            var id = new ElementId(nextId++);
            elements[id.Value] = element;
            if (openTransactions > 0) added.Add(element);
            return id;
        }

        internal void Modify(Element element, ElementId parameterId)
        {
            if (openTransactions == 0 || added.Contains(element)) return;
            if (!modified.TryGetValue(element, out var parameterIds)) modified[element] = parameterIds = new List<ElementId>();
            parameterIds.Add(parameterId);
        }

        /// <summary>The open transaction's changes as DocumentChanged tells them; taking them clears them.</summary>
        internal DocumentChangedEventArgs TakeChanges(string transactionName)
        {
            var args = new DocumentChangedEventArgs(this, added.Select(e => e.Id).ToList(), modified.Keys.Select(e => e.Id).ToList(), deleted.Select(e => e.Id).ToList(), new List<string> { transactionName });
            added.Clear();
            modified.Clear();
            deleted.Clear();
            return args;
        }

        internal IEnumerable<Element> Elements => elements.Values;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            var deleted = new List<ElementId>();
            if (elementId == null || !elements.TryGetValue(elementId.Value, out var element)) return deleted;
            elements.Remove(elementId.Value);
            deleted.Add(elementId);
            if (openTransactions > 0 && !added.Remove(element))
            {
                modified.Remove(element);
                this.deleted.Add(element);
            }
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) => elementIds.SelectMany(Delete).ToList();

        public Settings Settings { get; } = new Settings();
        public BindingMap ParameterBindings { get; } = new BindingMap();
        public ProjectInfo ProjectInformation { get; set; }
        public FamilyManager FamilyManager { get; } = new FamilyManager();
        public bool IsModelInCloud { get; set; }
        public bool IsDetached { get; set; }
        public DisplayUnit DisplayUnitSystem { get; set; }
        public Guid WorksharingCentralGUID { get; set; }
        public Guid CreationGUID { get; set; } = Guid.NewGuid();
        public ModelPath CentralModelPath { get; set; }
        public ModelPath CloudModelPath { get; set; }
        internal Dictionary<ElementId, Document> FamilyDocuments { get; } = new Dictionary<ElementId, Document>();
        private readonly Units units = new Units();
        private readonly WorksetTable worksetTable = new WorksetTable();
        internal readonly List<FailureMessage> warnings = new List<FailureMessage>();

        public ModelPath GetWorksharingCentralModelPath() => CentralModelPath;
        public ModelPath GetCloudModelPath() => CloudModelPath;
        public string GetCloudModelUrn() => CloudModelPath == null ? string.Empty : "urn:adsk.wipprod:dm.lineage:" + CloudModelPath.GetModelGUID();
        public Units GetUnits() => units;
        public WorksetTable GetWorksetTable() => worksetTable;
        public IList<FailureMessage> GetWarnings() => warnings.ToList();
        public bool HasAllChangesFromCentral() => LatestCentralEpisodeGUID == episode;

        private readonly Dictionary<Face, ElementId> paint = new Dictionary<Face, ElementId>();
        public bool IsPainted(ElementId elementId, Face face) => paint.ContainsKey(face);
        public void Paint(ElementId elementId, Face face, ElementId materialId) => paint[face] = materialId;
        public ElementId GetPaintedMaterial(ElementId elementId, Face face) => paint.TryGetValue(face, out var m) ? m : ElementId.InvalidElementId;

        /// <summary>Opens a family for editing: the family's own document, kept per family.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (!FamilyDocuments.TryGetValue(loadedFamily.Id, out var familyDocument))
            {
                familyDocument = new Document(Application, loadedFamily.Name, string.Empty) { IsFamilyDocument = true, OwnerFamily = loadedFamily };
                FamilyDocuments[loadedFamily.Id] = familyDocument;
            }

            return familyDocument;
        }

        /// <summary>Loads this family document into another document: the target gets (or keeps) a family of the same name.</summary>
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions familyLoadOptions)
        {
            var family = targetDocument.Elements.OfType<Family>().FirstOrDefault(f => f.Name == Title)
                ?? new Family(targetDocument) { Name = Title, FamilyCategory = OwnerFamily?.FamilyCategory };
            targetDocument.FamilyDocuments[family.Id] = this;
            return family;
        }

        public DocumentPreviewSettings PreviewSettings { get; } = new DocumentPreviewSettings();
        public DocumentPreviewSettings GetDocumentPreviewSettings() => PreviewSettings;

        public void Save() { }

        /// <summary>The hub and project of a cloud model; empty for a model that is not in the cloud.</summary>
        public string HubId { get; set; } = string.Empty;
        public string ProjectId { get; set; } = string.Empty;
        public string GetHubId() => IsModelInCloud ? HubId : string.Empty;
        public string GetProjectId() => IsModelInCloud ? ProjectId : string.Empty;

        /// <summary>Synchronizes with the central model: the stand-in has no central file, so it counts the central's save, starts its new episode and raises the application's synchronizing and synchronized events around nothing.</summary>
        public void SynchronizeWithCentral(TransactWithCentralOptions transactOptions, SynchronizeWithCentralOptions syncOptions)
        {
            CentralVersion++;
            centralEpisodes[ModelPathUtils.ConvertModelPathToUserVisiblePath(CentralModelPath)] = episode = Guid.NewGuid();
            CommittedSinceSync = false;
            Application?.Raise(new Autodesk.Revit.DB.Events.DocumentSynchronizingWithCentralEventArgs(this, syncOptions));
            Application?.Raise(new Autodesk.Revit.DB.Events.DocumentSynchronizedWithCentralEventArgs(this));
        }

        public void SaveAs(string filepath, SaveAsOptions options)
        {
            PathName = filepath;
            Title = System.IO.Path.GetFileName(filepath);
        }
        public bool Close(bool saveModified)
        {
            Application?.Documents.Erase(this);
            Opened.Remove(this);
            return true;
        }

        public void Dispose() { }
    }

    public class DocumentPreviewSettings
    {
        public ElementId PreviewViewId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Transaction : IDisposable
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

        /// <summary>Commits: the updaters whose triggers match the transaction's changes run first, then DocumentChanged is raised with them.</summary>
        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) return status = TransactionStatus.Committed;
            UpdaterRegistry.Execute(document);
            var changes = document.TakeChanges(Name);
            document.openTransactions--;
            document.CommittedSinceSync = true;
            status = TransactionStatus.Committed;
            document.Application?.Raise(changes);
            return status;
        }

        public TransactionStatus RollBack()
        {
            if (status == TransactionStatus.Started) { document.TakeChanges(Name); document.openTransactions--; }
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }
}
