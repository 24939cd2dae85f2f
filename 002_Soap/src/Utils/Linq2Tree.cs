/*
 * Tree navigation contracts: a node exposes children, a collection view of them and its parent.
 * The tree variant also reports whether the node is expanded.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Soap.Utils
{
    public interface ITraversable<T>
    {
        IEnumerable<T> TreeChildren { get; }
        ICollectionView ChildrenCollectionView { get; }
        T Parent { get; }
    }

    public interface ITreeTraversable<T> : ITraversable<T>
    {
        bool IsExpanded { get; }
    }
}
