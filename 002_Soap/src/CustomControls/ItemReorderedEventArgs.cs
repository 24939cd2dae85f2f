using System;

namespace Soap.CustomControls
{
    /// <summary>
    /// Tells which item a list moved, from which index to which, and by what gesture.
    /// </summary>
    public class ItemReorderedEventArgs : EventArgs
    {
        public ItemReorderedEventArgs(object item, int oldIndex, int newIndex, ReorderSource source)
        {
            Item = item;
            OldIndex = oldIndex;
            NewIndex = newIndex;
            Source = source;
        }

        public object Item { get; }

        public int OldIndex { get; }

        public int NewIndex { get; }

        public ReorderSource Source { get; }
    }
}
