// Stands in for Revit's API (RevitAPI.dll): dynamic model updaters and the registry that keeps their registrations and runs them at a commit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    public class UpdaterId : IEquatable<UpdaterId>
    {
        public UpdaterId(AddInId addInId, Guid updaterGuid)
        {
            AddInId = addInId;
            UpdaterGuid = updaterGuid;
        }

        public AddInId AddInId { get; }
        internal Guid UpdaterGuid { get; }

        public bool Equals(UpdaterId other) => other is object && other.UpdaterGuid == UpdaterGuid && other.AddInId?.Value == AddInId?.Value;
        public override bool Equals(object obj) => Equals(obj as UpdaterId);
        public override int GetHashCode() => UpdaterGuid.GetHashCode();
    }

    public class ChangeType
    {
        private readonly string kind;
        private ChangeType(string kind) { this.kind = kind; }

        internal static ChangeType Addition { get; } = new ChangeType("Addition");
        internal static ChangeType Deletion { get; } = new ChangeType("Deletion");
        internal static ChangeType ParameterChange(ElementId parameterId) => new ChangeType("Parameter:" + parameterId);

        public override string ToString() => kind;
    }

    public partial class Element
    {
        public static ChangeType GetChangeTypeElementAddition() => ChangeType.Addition;
        public static ChangeType GetChangeTypeElementDeletion() => ChangeType.Deletion;
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => ChangeType.ParameterChange(parameterId);
    }

    public class UpdaterData
    {
        private readonly Document document;
        private readonly ICollection<ElementId> added, modified;

        public UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified)
        {
            this.document = document;
            this.added = added ?? new List<ElementId>();
            this.modified = modified ?? new List<ElementId>();
        }

        public Document GetDocument() => document;
        public ICollection<ElementId> GetAddedElementIds() => added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
    }

    public static class UpdaterRegistry
    {
        private class Registration
        {
            public IUpdater Updater;
            public Document Document;
            public bool IsOptional;
            public readonly List<Tuple<ElementFilter, ChangeType>> Triggers = new List<Tuple<ElementFilter, ChangeType>>();
        }

        private static readonly List<Registration> registrations = new List<Registration>();

        private static IEnumerable<Registration> Find(UpdaterId id, Document document = null) =>
            registrations.Where(r => r.Updater.GetUpdaterId().Equals(id) && (document == null || r.Document == null || r.Document == document)).ToList();

        public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, false);
        public static void RegisterUpdater(IUpdater updater, bool isOptional) => registrations.Add(new Registration { Updater = updater, IsOptional = isOptional });
        public static bool IsUpdaterRegistered(UpdaterId id, Document document) => Find(id, document).Any();

        public static void UnregisterUpdater(UpdaterId id) => registrations.RemoveAll(r => r.Updater.GetUpdaterId().Equals(id));
        public static void UnregisterUpdater(UpdaterId id, Document document) => registrations.RemoveAll(r => r.Updater.GetUpdaterId().Equals(id) && r.Document == document);

        public static void SetIsUpdaterOptional(UpdaterId id, bool isOptional)
        {
            foreach (var r in Find(id)) r.IsOptional = isOptional;
        }

        /// <summary>At a commit, runs each updater registered for the document whose triggers match what the transaction changed:
        /// it gets the added and modified elements that its triggers match.</summary>
        internal static void Execute(Document document)
        {
            foreach (var r in registrations.Where(r => r.Document == null || r.Document == document).ToList())
            {
                bool Triggered(Element element, ChangeType change) => r.Triggers.Any(t => t.Item2.ToString() == change.ToString() && t.Item1.PassesFilter(element));
                var added = document.added.Where(e => Triggered(e, ChangeType.Addition)).Select(e => e.Id).ToList();
                var modified = document.modified.Where(m => m.Value.Any(p => Triggered(m.Key, ChangeType.ParameterChange(p)))).Select(m => m.Key.Id).ToList();
                if (added.Count > 0 || modified.Count > 0 || document.deleted.Any(e => Triggered(e, ChangeType.Deletion)))
                    r.Updater.Execute(new UpdaterData(document, added, modified));
            }
        }

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            foreach (var r in Find(id)) r.Triggers.Add(Tuple.Create(filter, change));
        }
    }
}
