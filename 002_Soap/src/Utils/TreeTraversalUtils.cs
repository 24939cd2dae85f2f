/*
 * Walks a tree in on-screen order. Children come from each node's ChildrenCollectionView, so
 * sorting and filtering apply, and only expanded nodes contribute children. TraverseDFS lazily
 * yields visible rows in pre-order, and the sibling walks continue from just after a node's
 * subtree, climbing to each ancestor's later siblings. Ancestry paths give the common ancestor and
 * decide which of two items shows first; point-to-point traversal combines these walks to list the
 * rows between two items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Utils
{
    public class TreeTraversalUtils
    {
        #region Visual Ordering

        public static IEnumerable<T> GetFlatTree_Visual<T>(T root) where T : class, ITreeTraversable<T> => TraverseDFS(root);

        /// <summary>
        /// Matches the item with Equals and returns the next item in the parent's view. Returns
        /// null for the last child or for an item without a parent.
        /// </summary>
        public static T GetNextSibling_Visual<T>(T item) where T : class, ITreeTraversable<T>
        {
            var parent = item?.Parent;
            if (parent?.ChildrenCollectionView is not null)
            {
                bool foundCurrent = false;
                foreach (T sibling in parent.ChildrenCollectionView)
                {
                    if (foundCurrent)
                        return sibling;
                    if (sibling?.Equals(item) == true)
                        foundCurrent = true;
                }
            }
            return default;
        }

        /// <summary>
        /// Returns the pair ordered top to bottom, and a null item2 pairs item1 with itself. An
        /// ancestor comes before its descendant. Otherwise the lowest common ancestor's children
        /// are scanned in view order, and the first one on either item's path decides. For example,
        /// if R has children [X, Y] with item1 under Y and item2 under X, X is reached first and
        /// (item2, item1) is returned. With no common ancestor the result is null.
        /// </summary>
        public static Tuple<T, T> GetItemsPerTopToBottomSequence_Visual<T>(T item1, T item2) where T : class, ITreeTraversable<T>
        {
            //Validation 1
            if (item2 is null)
                return new Tuple<T, T>(item1, item1);
            if (item1 == item2)
                return new Tuple<T, T>(item1, item2);

            //Operation maybe required
            T rootLevelParent = default;

            var ancestors1 = GetAncestry(item1, includeSelf: true);
            var ancestors2 = GetAncestry(item2, includeSelf: true);

            //Validation 2
            if (ancestors1.Where(x => x != item1).Any(x => x == item2))
                return new Tuple<T, T>(item2, item1);
            if (ancestors2.Where(x => x != item2).Any(x => x == item1))
                return new Tuple<T, T>(item1, item2);

            //Operation
            foreach (var ancestor1 in ancestors1)
            {
                var commonParent = ancestors2.FirstOrDefault(x => x == ancestor1);
                if (commonParent is not null)
                {
                    rootLevelParent = commonParent;
                    break;
                }
            }
            foreach (var ancestor2 in ancestors2)
            {
                var commonParent = ancestors1.FirstOrDefault(x => x == ancestor2);
                if (commonParent is not null)
                {
                    rootLevelParent = commonParent;
                    break;
                }
            }

            if (rootLevelParent is not null)
            {
                var children = rootLevelParent.ChildrenCollectionView;
                foreach (T child in children)
                {
                    if(ancestors1.Any(x => x == child))
                        return new Tuple<T, T>(item1, item2);
                    if(ancestors2.Any(x => x == child))
                        return new Tuple<T, T>(item2, item1);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the lowest node on both paths to the root. This is one of the items itself when
        /// it is the other's ancestor, and null when they share no root.
        /// </summary>
        public static T GetCommonParent<T>(T item1, T item2) where T : class, ITreeTraversable<T>
        {
            var ancestors1 = GetAncestry(item1, includeSelf: true);
            var ancestors2 = GetAncestry(item2, includeSelf: true);

            foreach (var ancestor1 in ancestors1)
            {
                var commonParent = ancestors2.FirstOrDefault(x => x == ancestor1);
                if (commonParent is not null)
                    return commonParent;
            }
            foreach (var ancestor2 in ancestors2)
            {
                var commonParent = ancestors1.FirstOrDefault(x => x == ancestor2);
                if (commonParent is not null)
                    return commonParent;
            }
            return default;
        }

        /// <summary>
        /// For example, C under B under A gives [C, B, A], or [B, A] without self; a top-level item
        /// gives just itself.
        /// </summary>
        public static List<T> GetAncestry<T>(T item, bool includeSelf = true) where T : class, ITreeTraversable<T>
        {
            var ancestors = new List<T>();

            // Add the item itself as the first ancestor,
            // meaning a top level path will only contain 1 member.
            if(includeSelf)
                ancestors.Add(item);

            // Traverse up the hierarchy and keep adding the parents.
            T parent;
            for(parent = item?.Parent; parent is not null; parent = parent.Parent)
                ancestors.Add(parent);

            return ancestors;
        }


        #endregion


        #region Tree traversal

        public static IEnumerable<T> TraverseDFS<T>(T startingItem) where T : class, ITreeTraversable<T>
        {
            //Note: Avoid using ....ToList there. 
            //ToList will evaluate from the very beginning, where as foreach doesn't.

            if (startingItem != null)
            {
                yield return startingItem;

                // The starting item is yielded even when collapsed; its children follow only while
                // IsExpanded is true, each child's subtree fully before the next child.
                if (startingItem.IsExpanded)
                {
                    // Traverse children using DFS
                    if (startingItem?.ChildrenCollectionView is not null)
                    {
                        foreach (T child in startingItem.ChildrenCollectionView)
                        {
                            foreach (var childItem in TraverseDFS(child))
                            {
                                yield return childItem;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields the same sequence as TraverseDFSNextSiblingAndOnwards, but ToList evaluates each
        /// recursive tail in full before yielding from it.
        /// </summary>
        [Obsolete]
        public static IEnumerable<T> TraverseDFSNextSibling<T>(T startingItem) where T : class, ITreeTraversable<T>
        {
            T nextSibling = GetNextSibling_Visual<T>(startingItem);
            
            if (nextSibling is not null)
            {
                foreach (T currNextSibling in TraverseDFS<T>(nextSibling))
                    yield return currNextSibling;

                foreach (T currNextSibling in TraverseDFSNextSibling<T>(nextSibling).ToList())
                    yield return currNextSibling;
            }
            else if (startingItem?.Parent is not null)
            {
                foreach (T currNextSibling in TraverseDFSNextSibling<T>(startingItem.Parent).ToList())
                    yield return currNextSibling;
            }
        }

        /// <summary>
        /// Yields everything visually after startingItem's subtree: the next sibling's subtree, the
        /// later siblings' subtrees, then the same for each ancestor upwards. With no next sibling
        /// it restarts from the parent.
        /// </summary>
        public static IEnumerable<T> TraverseDFSNextSiblingAndOnwards<T>(T startingItem) where T : class, ITreeTraversable<T>
        {
            T nextSibling = GetNextSibling_Visual(startingItem);

            if (nextSibling is not null)
            {
                foreach (T currNextSibling in TraverseDFS<T>(nextSibling))
                    yield return currNextSibling;

                foreach (T currNextSibling in TraverseDFSNextSiblings_2<T>(nextSibling))
                    yield return currNextSibling;
            }
            else if (startingItem?.Parent is not null)
            {
                foreach (T currNextSibling in TraverseDFSNextSiblingAndOnwards(startingItem?.Parent))
                    yield return currNextSibling;
            }
        }

        /// <summary>
        /// Yields the subtrees of siblings after startingItem, then recurses on the parent, ending
        /// at a node without a parent. startingItem must not be null.
        /// </summary>
        public static IEnumerable<T> TraverseDFSNextSiblings_2<T>(T startingItem) where T : class, ITreeTraversable<T>
        {
            var parent = startingItem.Parent;
            if (parent is not null)
            {
                bool followingSibilings = false;
                foreach (T siblingItem in parent.ChildrenCollectionView)
                {
                    if(followingSibilings)
                    {
                        foreach (T childItem in TraverseDFS(siblingItem))
                            yield return childItem;
                    }
                    else if(siblingItem == startingItem)
                        followingSibilings = true;
                }
            }

            if (startingItem.Parent is not null)
            {
                foreach (T currNextSibling in TraverseDFSNextSiblings_2(startingItem.Parent))
                    yield return currNextSibling;
            }
        }

        /// <summary>
        /// Yields rows from point1 to point2 inclusive: first point1's visible subtree, then
        /// everything after it. If point2 lies above point1, it is never met and the sequence runs
        /// to the end of the visible tree.
        /// </summary>
        public static IEnumerable<T> TraverseDFSPointToPoint_VisualTree<T>(T point1, T point2, Action<T> action) where T : class, ITreeTraversable<T>
        {
            foreach (T curr in TraverseDFS(point1))
            {
                yield return curr;
                if (curr == point2)
                    yield break;
            }
            foreach (T currChild in TraverseDFSNextSiblingAndOnwards(point1))
            {
                yield return currChild;
                if (currChild == point2)
                    break;
            }
        }

        #endregion
    }
}
