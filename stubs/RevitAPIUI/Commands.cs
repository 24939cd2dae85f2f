// Stand-in for the command classes of Revit's RevitAPIUI.dll (Autodesk.Revit.UI.RevitCommandId,
// AddInCommandBinding, PostableCommand). A posted command id carries the PostableCommand's number
// and, like Revit's, the command's id name (Revit's ID_ name for the mirror commands, which the add-in
// names); other looked-up names get their own numbers past those. Bindings are kept for the session,
// and UIApplication.PostCommand runs a bound command's handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class RevitCommandId
    {
        private static readonly Dictionary<string, RevitCommandId> ids = new Dictionary<string, RevitCommandId>();
        private static int nextId = 100000;
        private static readonly Dictionary<PostableCommand, string> idNames = new Dictionary<PostableCommand, string>
        {
            { PostableCommand.MirrorPickAxis, "ID_MIRROR_PICK_AXIS" },
            { PostableCommand.MirrorDrawAxis, "ID_MIRROR_DRAW_AXIS" },
        };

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
                        : idNames.ContainsValue(name)
                            ? new RevitCommandId((int)idNames.First(x => x.Value == name).Key, name)
                            : new RevitCommandId(nextId++, name);
                }
                return id;
            }
        }

        public static RevitCommandId LookupPostableCommandId(PostableCommand postableCommand) =>
            LookupCommandId(idNames.TryGetValue(postableCommand, out var idName) ? idName : postableCommand.ToString());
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
        MirrorDrawAxis,
        MirrorPickAxis,
        ModelInPlace,
        Move,
        NewEditWorksetDialog,
        Pin,
        PurgeUnused,
        Rotate,
        SynchronizeAndModifySettings,
        SynchronizeNow,
        TemporaryProjectSharing,
        Undo,
        UnloadFamily,
        Unpin,
        ViewProjectBrowser,
        Warning,
        WarningPage,
    }
}
