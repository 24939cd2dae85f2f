using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Utils;


namespace Soap.VisualHierarchy
{
    /// <summary>
    /// A root-level hierarchy structure for a generic hierarchy with any number of levels.
    /// </summary>
    public class GenericHierarchyRoot : GenericHierarchyItem
    {
        #region Constructor

        /// <summary>
        /// Creates a new <see cref="GenericHierarchyRoot"/> for a given
        /// <see cref="IGenericHierarchyBaseData"/>.
        /// </summary>
        /// <param name="payload">The data item to
        /// create the root hierarchy structure for.</param>
        private GenericHierarchyRoot(IGenericHierarchyBaseData payload, GenericHierarchyDisplayContext displayContext) : base(payload, displayContext)
        {
            // Also assigned here even though the base constructor receives the same context, so
            // AppendToTree can reuse it for items added after creation.
            DisplayContext = displayContext;
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Create the generic property hierarchy from a given collection
        /// of <see cref="IGenericHierarchyBaseData"/>.
        /// </summary>
        /// <param name="propertyTreeRoot">Collection of property items to create
        /// the property hierarchy for.</param>
        /// <returns>The <see cref="GenericHierarchyRoot"/> of the property hierarchy.</returns>
        public static GenericHierarchyRoot Create(IGenericHierarchyBaseData propertyTreeRoot, GenericHierarchyDisplayContext displayContext = null, 
            System.Func<IGenericHierarchyBaseData, bool> filterFunc = null)
        {
            var hierarchyRoot = new GenericHierarchyRoot(propertyTreeRoot, displayContext);

            // Possible mass recurstion if hierarchy is too deep.
            //traverse the property structure
            if (propertyTreeRoot is { HasDependencies: true })
            {
                // Add all dependencies to the root property items.
                foreach (var item in propertyTreeRoot.Dependencies)
                {
                    // Only top-level items that have at least one dependency are added, so
                    // childless first-level items never appear under the root in this overload.
                    if (item?.Dependencies?.Any() ?? false)
                    {
                        AddToHierarchy(item, hierarchyRoot, displayContext, filterFunc);
                    }
                }
            }

            // Runs after the whole tree is built, because propagation walks the finished hierarchy
            // and needs every child in place.
            hierarchyRoot.PropagateCheckedStateInTheHierarchy();

            return hierarchyRoot;
        }

        public static GenericHierarchyRoot CreateGenericHierarchy(IGenericHierarchyBaseData propertyTreeRoot, GenericHierarchyDisplayContext displayContext = null)
        {
            var hierarchyRoot = new GenericHierarchyRoot(propertyTreeRoot, displayContext);

            // Possible mass recurstion if hierarchy is too deep.
            //traverse the property structure
            if (propertyTreeRoot is { HasDependencies: true })
            {
                // Add all dependencies to the root property items.
                foreach (var item in propertyTreeRoot.Dependencies)
                {
                    // No filter is passed, so every first-level item is added; leaves are kept and
                    // branches are kept while they have visible dependencies.
                    AddToHierarchy(item, hierarchyRoot, displayContext);
                }
            }

            hierarchyRoot.PropagateCheckedStateInTheHierarchy();

            return hierarchyRoot;
        }

        private GenericHierarchyItem GetRelatedHierarchyItem(IGenericHierarchyBaseData propertyBaseItem)
        {
            // Search is by reference equality on Payload, so a parent that is equal but a
            // different instance is not found and the append returns null.
            return TraversalUtils.Traverse_SearchSelfAndChild<GenericHierarchyItem>(this, x => x.Payload == propertyBaseItem, x => x?.Dependencies);
        }

        /// <summary>
        /// Returns null when the item has no parent or its parent is not in this tree; the caller
        /// gets no item in that case.
        /// </summary>
        public GenericHierarchyItem AppendToTree(IGenericHierarchyConcreteData childItem, System.Func<IGenericHierarchyBaseData, bool> filterFunc = null)
        {
            if (childItem.Parent != null)
            {
                var relatedHierarchyItem = GetRelatedHierarchyItem(childItem.Parent);

                if (relatedHierarchyItem != null)
                {
                    // A null filter becomes accept-all, which matches AddToHierarchy's own null
                    // handling.
                    filterFunc ??= x => true;
                    return AddToHierarchy(childItem, relatedHierarchyItem, DisplayContext, filterFunc);
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a given <see cref="IGenericHierarchyBaseData"/> to a parent
        /// hierarchy item.
        /// </summary>
        /// <param name="propertyItemToBeAdded">The property item that should be added.</param>
        /// <param name="parentHierarchyItem">The property item that should be used as 
        /// the parent of the provided property item that should be added.</param>
        /// <returns>A new <see cref="GenericHierarchyItem"/> based on the provided 
        /// <see cref="IGenericHierarchyBaseData"/>, or null if it was not added.</returns>
        public static GenericHierarchyItem AddToHierarchy(IGenericHierarchyBaseData propertyItemToBeAdded,
            GenericHierarchyItem parentHierarchyItem, GenericHierarchyDisplayContext displayContext, System.Func<IGenericHierarchyBaseData, bool> filterFunc = null)
        {
            if (parentHierarchyItem != null && propertyItemToBeAdded != null) 
            {
                var shouldAdd = true;
                if (filterFunc != null)
                {
                    // A rejected item is skipped along with its whole subtree, because the
                    // recursion below never runs for it.
                    shouldAdd = filterFunc.Invoke(propertyItemToBeAdded);
                }

                if (shouldAdd)
                {
                    //create a new item for the parent, if it does not have one.
                    if (parentHierarchyItem.Children == null)
                    {
                        parentHierarchyItem.Children = new();
                    }

                    //create a new property hierarchy item from the provided
                    //property item to add.
                    var propHierarchyItem = new GenericHierarchyItem(propertyItemToBeAdded, displayContext);

                    // Children are built before the item is attached, so a branch whose children
                    // were all filtered out is never linked to its parent.
                    if (propertyItemToBeAdded.HasDependencies)
                    {
                        //add all children to the new property item and its children.
                        foreach (var dep in propertyItemToBeAdded.Dependencies)
                        {
                            //a depth-first recursive call for the children.
                            AddToHierarchy(dep, propHierarchyItem, displayContext, filterFunc);
                        }

                        // A branch is attached only when something under it stayed visible; it is
                        // still returned, but is detached, with Parent unset.
                        if (propHierarchyItem.HasVisibleDependencies)
                        {
                            propHierarchyItem.Parent = parentHierarchyItem;
                            AddDependencyItem(propHierarchyItem, parentHierarchyItem);
                        }
                    }
                    else
                    {
                        propHierarchyItem.Parent = parentHierarchyItem;
                        AddDependencyItem(propHierarchyItem, parentHierarchyItem);
                    }

                    // The item is returned even when it was not attached, so a non-null result
                    // does not mean it is in the tree.
                    return propHierarchyItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a given <see cref="GenericHierarchyItem"/> to the dependencies of a
        /// given <see cref="GenericHierarchyItem"/>. 
        /// </summary>
        /// <param name="itemToAdd">The item to add to the dependencies of
        /// the parent item, if it does not already contain it as a dependency.
        /// </param>
        /// <param name="parentHierarchyItem">The item that should have the given item 
        /// added to its dependencies. </param>
        private static void AddDependencyItem(GenericHierarchyItem itemToAdd, GenericHierarchyItem parentHierarchyItem)
        {
            //make sure the property item does not already have a value in the children
            if (parentHierarchyItem?.Dependencies != null && !parentHierarchyItem.Dependencies.Any(x => x == itemToAdd))
            {
                // When a collection view is bound, the add goes through its dispatcher, because a
                // collection bound to a WPF view should only be changed on the dispatcher thread.
                var collectionView = parentHierarchyItem.ChildrenCollectionView;

                if (collectionView is not null)
                {
                    var dispatcherResult=  collectionView.Dispatcher.InvokeAsync(() =>
                    {
                        parentHierarchyItem.Children.Add(itemToAdd);
                    });

                    // Waits on the result only when already on the dispatcher thread; from other
                    // threads the add is queued and this method returns before it runs.
                    if (Thread.CurrentThread.ManagedThreadId == collectionView.Dispatcher.Thread.ManagedThreadId)
                    {
                        _ = dispatcherResult.Result;
                    }
                }
                else
                { 
                    // With no view bound, the add is made directly on the calling thread.
                    parentHierarchyItem.Dependencies.Add(itemToAdd);
                }
            }
        }

        /// <summary>
        /// Propagate the checked states so that them being
        /// true for child objects will make them true for the parents.
        /// </summary>
        public void PropagateCheckedStateInTheHierarchy()
        {
            TraversalUtils.Traverse_PerformActionSelfAndChildren_Traversable<GenericHierarchyItem>(this, item =>
            {
                if (item?.Dependencies?.Any() == true)
                {
                    // Only the first child is propagated from each node, on the assumption that
                    // PropagateToParents recomputes the parent from all of its children.
                    item.Dependencies.FirstOrDefault()?.PropagateToParents();
                }
            });
        }
        #endregion //Methods
    }
}
