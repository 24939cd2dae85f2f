/*
 * Collects small contracts shared by the custom controls: an async status enum, a callback that
 * takes a set of duplicate property items, and interfaces for taggable items, tree view item
 * visibility, visual state updates and visual hierarchy nodes.
 */
using System;
using System.ComponentModel;
using Soap.GuardianPropertyContract;

namespace Soap.CustomControls
{
    /// <summary>
    /// Values start at 1, so default(AsyncOperationStatus) is 0 and matches none of the named
    /// members.
    /// </summary>
    public enum AsyncOperationStatus
    {
        New = 1,
        Busy = 2,
        Success = 3,
        Failed = 4
    }

    public delegate void DuplicateSetHighlightedDeletage(DuplicatePropertyItemSet set);

    public interface ITaggable
    {
        string Caption { get; set; }
        bool IsDeletable { get; set; }
        Action DeleteAction { get; set; }
    }

    public interface ITreeViewMultiSelectorItem
    {
        bool IsTreeViewItemVisible { get; }
    }

    internal interface IUpdateVisualState
    {
        void UpdateVisualState(bool useTransitions);
    }

    public interface IVisualHierarchyItem
    {
        bool IsSelected { get; set; }
        bool IsLastSelectedItem { get; set; }
        bool IsItemVisible { get; }
        string Caption { get; }
        IVisualHierarchyItem VisualParent { get; }
        /// <summary>
        /// Children are exposed as an ICollectionView, so consumers can sort or filter the view
        /// without changing the collection underneath.
        /// </summary>
        ICollectionView VisualChildrenCollectionView { get; }
    }
}
