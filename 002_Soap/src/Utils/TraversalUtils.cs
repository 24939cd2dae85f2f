/*
 * Recursive walks over trees whose children come from a caller-supplied accessor or from
 * ITraversable.TreeChildren. The search returns the first match in pre-order, and the plain action
 * walk visits parents before children. The ITraversable walk visits children before their parent
 * and holds collection-view refreshes until a node's children are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Soap.Utils
{
    public static class TraversalUtils
    {
        /// <summary>
        /// Returns the first node in pre-order for which findClause is true. A null or empty child
        /// list ends that branch, and default is returned when nothing matches.
        /// </summary>
        public static T Traverse_SearchSelfAndChild<T>(this T self, Func<T, bool> findClause, Func<T, IEnumerable<T>> nextEnumerable)
        {
            if (findClause(self))
                return self;

            var childCollection = nextEnumerable(self);
            if (childCollection is not null && childCollection.Any())
            {
                foreach (var childItem in childCollection)
                {
                    var traversedItem = Traverse_SearchSelfAndChild(childItem, findClause, nextEnumerable);
                    if (traversedItem is not null)
                        return traversedItem;
                }
            }
            return default;
        }
        public static void Traverse_PerformActionSelfAndChildren<T>(T item, Func<T, IEnumerable<T>> childAccessor, Action<T> action)
        {
            action(item);

            var childCollection = childAccessor(item);
            if (childCollection is not null && childCollection.Any())
            {
                foreach (var childItem in childCollection)
                    Traverse_PerformActionSelfAndChildren(childItem, childAccessor, action);
            }
        }

        /// <summary>
        /// Unless the children view already reports a deferred refresh, DeferRefresh suspends its
        /// refreshing while all descendants are processed. The finally block ends the deferral and
        /// refreshes even if an action throws.
        /// </summary>
        public static void Traverse_PerformActionSelfAndChildren_Traversable<T>(this T item, Action<T> action) where T : ITraversable<T>
        {
            if (item?.TreeChildren?.Any() == true)
            {
                IDisposable deferRefresh = null;
                if (!SoapCommonUtils.IsCollectionViewOnDeferredRefresh(item?.ChildrenCollectionView as CollectionView))
                    deferRefresh = item?.ChildrenCollectionView?.DeferRefresh();

                try
                {
                    foreach (var childItem in item.TreeChildren)
                        Traverse_PerformActionSelfAndChildren_Traversable(childItem, action);
                }
                finally
                {
                    deferRefresh?.Dispose();
                    SoapCommonUtils.RefreshIfNotDeferred(item?.ChildrenCollectionView as CollectionView);
                }
            }
            action(item);
        }
    }

}
