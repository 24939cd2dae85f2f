// Stand-in for the command classes of Revit's RevitAPIUI.dll (Autodesk.Revit.UI.RevitCommandId,
// AddInCommandBinding, PostableCommand). A posted command id carries the PostableCommand's number;
// other looked-up names get their own numbers past those. Bindings are kept for the session, and
// UIApplication.PostCommand runs a bound command's handlers.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class RevitCommandId
    {
        private static readonly Dictionary<string, RevitCommandId> ids = new Dictionary<string, RevitCommandId>();
        private static int nextId = 100000;

        private RevitCommandId(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }
        public bool CanHaveBinding => true;
        public bool HasBinding => AddInCommandBinding.Find(this) != null;

        public static RevitCommandId LookupCommandId(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (ids)
            {
                if (!ids.TryGetValue(name, out var id))
                {
                    ids[name] = id = Enum.TryParse(name, out PostableCommand command) && Enum.IsDefined(typeof(PostableCommand), command)
                        ? new RevitCommandId((int)command, name)
                        : new RevitCommandId(nextId++, name);
                }
                return id;
            }
        }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) =>
            LookupCommandId(postableCommand.ToString());
    }

    public class AddInCommandBinding
    {
        private static readonly Dictionary<int, AddInCommandBinding> bindings = new Dictionary<int, AddInCommandBinding>();

        private AddInCommandBinding(RevitCommandId revitCommandId) { RevitCommandId = revitCommandId; }

        public RevitCommandId RevitCommandId { get; }

        public event EventHandler<BeforeExecutedEventArgs> BeforeExecuted;
        public event EventHandler<ExecutedEventArgs> Executed;

        /// <summary>A command has one binding at a time: a new one takes the place of the one before.</summary>
        internal static AddInCommandBinding Create(RevitCommandId id)
        {
            lock (bindings)
            {
                return bindings[id.Id] = new AddInCommandBinding(id);
            }
        }

        internal static AddInCommandBinding Find(RevitCommandId id)
        {
            lock (bindings)
            {
                return bindings.TryGetValue(id.Id, out var binding) ? binding : null;
            }
        }

        internal static void Remove(RevitCommandId id)
        {
            lock (bindings)
            {
                bindings.Remove(id.Id);
            }
        }

        internal static void Run(RevitCommandId id, UIApplication sender, Document document)
        {
            var binding = id == null ? null : Find(id);
            if (binding == null) return;
            var before = new BeforeExecutedEventArgs(document, id);
            binding.BeforeExecuted?.Invoke(sender, before);
            if (!before.Cancel)
            {
                binding.Executed?.Invoke(sender, new ExecutedEventArgs(document, id));
            }
        }
    }

    public enum PostableCommand
    {
        Array = 1,
        Copy,
        CopyToClipboard,
        CopyWithPaste,
        CreateGroup,
        Delete,
        ExportCADFormat,
        ExportCADFormatACIS,
        ExportCADFormatDGN,
        ExportCADFormatDXF,
        ExportCADFormatSTL,
        ImportCAD,
        LevelMultiColumn,
        LinkConversionDialog,
        LinkRevit,
        Mirror,
        MirrorDrawAxis,
        MirrorPickAxis,
        ModelInPlace,
        ModelMirrorPickAxis,
        Move,
        NewEditWorksetDialog,
        Pin,
        PinElement,
        PurgeUnused,
        Rotate,
        SynchronizeAndModifySettings,
        SynchronizeNow,
        TemporaryProjectSharing,
        Undo,
        UnloadFamily,
        Unpin,
        UnpinElement,
        ViewProjectBrowser,
        Warning,
        WarningPage,
    }
}
