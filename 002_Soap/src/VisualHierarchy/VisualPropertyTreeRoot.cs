/*
 * Builds and maintains a visual hierarchy of PropertyHierarchyItem nodes that mirrors a property
 * tree, with optional filtering of which payloads appear. Create walks the top-level property
 * groups and copies each subtree recursively, while AppendToTree later inserts a single item under
 * its existing visual parent, first adding any missing ancestors. Items created this way share
 * their parent's display context, so the filter functions and flags set on the root by
 * FilterHierarchy are seen by the descendants built from it. Children are added through the
 * parent's collection view dispatcher when one exists, and for primary trees each concrete group
 * records its visual subtree and checked state is propagated after building.
 */
using Soap.GuardianPropertyContract;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;

namespace Soap.VisualHierarchy
{
    public class VisualPropertyTreeRoot : PropertyHierarchyItem
    {
        private VisualPropertyTreeRoot(IPropertyBaseItem payload, PropertyDisplayContext displayContext, bool isForPrimay) 
            : base(payload, displayContext, isForPrimay) { }

        /// <summary>
        /// Top-level items with no dependencies are skipped, so an empty group never gets a node; a
        /// null root yields an empty visual root.
        /// </summary>
        public static VisualPropertyTreeRoot Create(PropertyDisplayContext displayContext, IPropertyTreeRoot propertyTreeRoot, bool isForPrimary, Func<IPropertyBaseItem, bool> filterFunc = null)
        {
            VisualPropertyTreeRoot vTreeRoot = new VisualPropertyTreeRoot(propertyTreeRoot, displayContext, isForPrimary);

            if (propertyTreeRoot != null && propertyTreeRoot.HasDependencies)
            {
                foreach (IPropertyBaseItem propertyItemToBeAdded in propertyTreeRoot.Dependencies)
                {
                    if (propertyItemToBeAdded?.Dependencies?.Any() == true)
                    {
                        PropertyHierarchyItem newChildItem = AddToHierarchy(propertyItemToBeAdded, vTreeRoot, filterFunc, isForPrimary);
                        SetVisualTree(isForPrimary, propertyItemToBeAdded, newChildItem);
                    }
                }
            }

            if (isForPrimary)
            {
                // Checked state is propagated only for primary trees, once the whole hierarchy
                // exists.
                vTreeRoot.PropagateCheckedStateInTheHierarchy();
            }

            return vTreeRoot;
        }

        /// <summary>
        /// An item without a parent is ignored, so a root item is never appended.
        /// </summary>
        public void AppendToTree(IPropertyBaseItem childItem, Func<IPropertyBaseItem, bool> filterFunc = null, bool isForPrimary = true, bool setIsAllowed = false)
        {
            if (childItem.Parent != null)
            {
                PropertyHierarchyItem parentPropertyHierarchyItem = GetRelatedHierarchyItem(childItem.Parent);
                if (parentPropertyHierarchyItem == null)
                {
                    // When the parent has no node yet, the parent is appended recursively; that
                    // copies its whole dependency subtree, which includes childItem, so nothing
                    // more is added and the method returns.
                    AppendToTree(childItem.Parent, filterFunc, isForPrimary);
                    parentPropertyHierarchyItem = GetRelatedHierarchyItem(childItem.Parent);
                    if (setIsAllowed)
                    {
                        // The recursive call does not pass setIsAllowed, so the child's subtree is
                        // marked allowed here afterwards.
                        GetRelatedHierarchyItem(childItem)?.Traverse_PerformActionSelfAndChildren_Traversable(
                            (item) =>
                            {
                                item.IsAllowed = true;
                            }
                        );
                    }
                    return;
                }

                if (filterFunc == null)
                {
                    // With no filter given, the parent's current display filter is reused so the
                    // new item obeys the same filtering as its siblings.
                    filterFunc = parentPropertyHierarchyItem.DisplayContext.FilterFunc;
                }

                PropertyHierarchyItem propertyHierarchyItem = AddToHierarchy(childItem, parentPropertyHierarchyItem, filterFunc, isForPrimary, setIsAllowed);
                SetVisualTree(isForPrimary, childItem, propertyHierarchyItem);
            }
        }

        /// <summary>
        /// Depth-first search by reference equality of payload; returns null when the item has no
        /// node.
        /// </summary>
        private PropertyHierarchyItem GetRelatedHierarchyItem(IPropertyBaseItem propertyBaseItem)
        {
            return TraversalUtils.Traverse_SearchSelfAndChild<PropertyHierarchyItem>(this, x => x.Payload == propertyBaseItem, x => x?.Dependencies);
        }

        /// <summary>
        /// Builds the node and its whole subtree bottom-up and returns it, or null when either
        /// argument is null or the filter rejects the item, in which case its entire subtree is
        /// skipped.
        /// </summary>
        private static PropertyHierarchyItem AddToHierarchy(IPropertyBaseItem propertyItemToBeAdded, PropertyHierarchyItem parentHierarchyItem, Func<IPropertyBaseItem, bool> filterFunc = null, bool isForPrimary = true, bool setIsAllowed = false)
        {
            if (parentHierarchyItem != null && propertyItemToBeAdded != null)
            {
                bool shouldAdd = true;

                if (filterFunc != null)
                {
                    shouldAdd = filterFunc(propertyItemToBeAdded);
                }

                if (shouldAdd)
                {
                    if (parentHierarchyItem.Children == null)
                    {
                        // Children is created lazily here before the first child is attached.
                        parentHierarchyItem.Children = new ObservableCollection<PropertyHierarchyItem>();
                    }

                    // The new node inherits the parent's display context, which is how root-level
                    // filter settings reach it.
                    PropertyHierarchyItem newChildItem = new PropertyHierarchyItem(propertyItemToBeAdded, parentHierarchyItem.DisplayContext, isForPrimary);
                    if (setIsAllowed) { newChildItem.IsAllowed = true; }
                    
                    if (propertyItemToBeAdded.HasDependencies)
                    {
                        foreach (IPropertyBaseItem innerPropertyItemToBeAdded in propertyItemToBeAdded.Dependencies)
                        {
                            AddToHierarchy(innerPropertyItemToBeAdded, newChildItem, filterFunc, isForPrimary, setIsAllowed);
                        }

                        // A node with dependencies is attached only if some child stayed visible,
                        // or duplicate parents are allowed, or mapped parents are allowed and this
                        // item is mapped; otherwise it is built but left detached.
                        if ((newChildItem.HasVisibleDependencies == true) ||
                            (newChildItem.DisplayContext?.AllowDuplicateParents == true) ||
                            (newChildItem.DisplayContext?.AllowMappedParents == true && newChildItem?.PayloadAsIPropertyItem?.IsMapped == true))
                        {
                            newChildItem.Parent = parentHierarchyItem;
                            AddDependencyItem(newChildItem, parentHierarchyItem);
                        }
                    }
                    else
                    {
                        // Leaf items that pass the filter are always attached.
                        newChildItem.Parent = parentHierarchyItem;
                        AddDependencyItem(newChildItem, parentHierarchyItem);
                    }

                    // With item filtering applied, ensure "mapped" items show their parents as expanded.
                    if (newChildItem?.DisplayContext?.ShowFilteredItems == true &&
                        propertyItemToBeAdded != null &&
                        propertyItemToBeAdded.IsMapped == true)
                    {
                        // Parent is set only when the node was attached, so a detached node never
                        // expands anything.
                        if (newChildItem?.Parent != null)
                        {
                            if (newChildItem.Parent.IsExpanded == false)
                            {
                                newChildItem.Parent.IsExpanded = true;
                            }
                        }
                    }

                    // The node is returned even when it was not attached to the parent.
                    return newChildItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the node once, comparing by reference, so repeated appends of the same node are
        /// ignored.
        /// </summary>
        private static void AddDependencyItem(PropertyHierarchyItem itemToAdd, PropertyHierarchyItem parentHierarchyItem)
        {
            if (parentHierarchyItem?.Dependencies != null && !parentHierarchyItem.Dependencies.Any(x => x == itemToAdd))
            {
                CollectionView collectionView = parentHierarchyItem.ChildrenCollectionView;
                if (collectionView != null)
                {
                    // When the parent has a collection view, the add is queued on that view's
                    // dispatcher so the bound collection is changed on its own thread.
                    DispatcherOperation act =
                        collectionView.Dispatcher.InvokeAsync(() =>
                        {
                            parentHierarchyItem.Children.Add(itemToAdd);
                        }
                        );
                    // On the dispatcher's own thread, reading Result waits for the queued add;
                    // from other threads the add is queued and may complete after this method
                    // returns.
                    if (System.Threading.Thread.CurrentThread.ManagedThreadId == collectionView.Dispatcher.Thread.ManagedThreadId)
                    {
                        var result = act.Result;
                    }                    
                }
                else
                {
                    // Without a collection view the node is added directly to Dependencies.
                    parentHierarchyItem.Dependencies.Add(itemToAdd);
                }
            }
        }

        /// <summary>
        /// Only primary trees record the visual subtree, and only on concrete group items.
        /// </summary>
        private static void SetVisualTree(bool isForPrimary, IPropertyBaseItem propertyTypeRoot, PropertyHierarchyItem visualTree)
        {
            if (isForPrimary)
            {
                if (propertyTypeRoot is IConcretePropertyTypeGroupItem gti)
                {
                    gti.VisualTree = visualTree;
                }
            }
        }

        /// <summary>
        /// A null filter does nothing; matches are collected first and removed afterwards so the
        /// tree is not changed while it is being traversed.
        /// </summary>
        public void TrimHierarchy(Func<PropertyHierarchyItem, bool> payloadFilterFunction)
        {
            if (payloadFilterFunction != null)
            {
                List<PropertyHierarchyItem> itemsToRemove = new List<PropertyHierarchyItem>();

                TraversalUtils.Traverse_PerformActionSelfAndChildren_Traversable<PropertyHierarchyItem>(this, 
                    (item) =>
                    {
                        if (!item.PassesFilterFunc(payloadFilterFunction)) { itemsToRemove.Add(item); }
                    }
                );

                foreach (PropertyHierarchyItem itemToRemove in itemsToRemove)
                {
                    // Only items with an IPropertyItem payload and a parent are removed; the root
                    // and other payload kinds stay.
                    if (itemToRemove.PayloadAsIPropertyItem != null && itemToRemove.Parent != null)
                    {
                        PropertyHierarchyItem.RemoveItem(itemToRemove.PayloadAsIPropertyItem, itemToRemove.Parent);
                    }
                }
            }
        }

        /// <summary>
        /// For each item that has dependencies, PropagateToParents is called on its first one, so
        /// every parent is visited exactly once.
        /// </summary>
        public void PropagateCheckedStateInTheHierarchy()
        {
            TraversalUtils.Traverse_PerformActionSelfAndChildren_Traversable<PropertyHierarchyItem>(this, 
                (item) =>
                {
                    if (item.Dependencies?.Any() == true)
                    {
                        item.Dependencies.FirstOrDefault()?.PropagateToParents();
                    }
                }
            );
        }

        /// <summary>
        /// A null main filter clears filtering by setting both functions to accept everything;
        /// otherwise both functions are stored and filtered items are shown.
        /// </summary>
        public void FilterHierarchy(Func<IPropertyBaseItem, bool> payloadFilterFunction, Func<IPropertyBaseItem, bool> payloadFilterFunction_parentItems)
        {
            // Set hierarchy filter func.
            if (payloadFilterFunction == null)
            {
                this.DisplayContext.ShowFilteredItems = false;
                this.DisplayContext.FilterFunc = (x) => true;
                this.DisplayContext.ParentFilterFunc = (x) => true;
            }
            else
            {
                this.DisplayContext.ShowFilteredItems = true;
                this.DisplayContext.FilterFunc = payloadFilterFunction;
                this.DisplayContext.ParentFilterFunc = payloadFilterFunction_parentItems;
            }

            // After the context changes, every node recomputes its visibility and parents are
            // refreshed through their first dependency, as in PropagateCheckedStateInTheHierarchy.
            TraversalUtils.Traverse_PerformActionSelfAndChildren_Traversable<PropertyHierarchyItem>(this, 
                (item) =>
                {
                    item.ReevaluateTempVisibility();

                    if (item.Dependencies?.Any() == true)
                    {
                        item.Dependencies.FirstOrDefault()?.PropagateToParents();
                    }
                }
            );
        }
    }

}
