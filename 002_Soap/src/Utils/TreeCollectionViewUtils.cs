/*
 * Lookups over PropertyHierarchyItem trees: finding a sibling whose caption starts with a typed
 * key, and finding an item's position in a collection view after a given item.
 */
using System.ComponentModel;
using System.Linq;
using Soap.VisualHierarchy;

namespace Soap.Utils
{
    public class TreeCollectionViewUtils
    {
        public static PropertyHierarchyItem SearchItemFromCollectionView(ICollectionView collectionView, PropertyHierarchyItem selectedItem, string lowerPressedKey)
        {
            if (selectedItem?.Parent is not null)
            {
                // Searches the selected item's siblings, itself included, for the first caption
                // starting with the key, using ordinal case-insensitive comparison. An item
                // without a parent yields null.
                var foundItem = selectedItem.Parent?.Children?.FirstOrDefault(x => StringUtils.StringStartsWith(x?.Payload?.Caption, lowerPressedKey));
                if (foundItem is not null)
                    return foundItem;
            }
            return null;
        }

        /// <summary>
        /// The index counts from the top of the view, but matching starts only after afterItem. For
        /// example, view [A, B, C, B] with itemToSearch B and afterItem B gives 3. A null afterItem
        /// gives the first occurrence; a miss or a null view gives -1.
        /// </summary>
        public static int GetIndexFromCollectionView(ICollectionView collectionView, PropertyHierarchyItem itemToSearch, PropertyHierarchyItem afterItem)
        {
            if (collectionView is not null)
            {
                int index = 0;
                var alreadyFound = afterItem is null;
                foreach (PropertyHierarchyItem item in collectionView)
                {
                    if (alreadyFound)
                    {
                        if (item == itemToSearch)
                            return index;
                    }
                    else if (item == afterItem)
                        alreadyFound = true;

                    index++;
                }
            }
            return -1;
        }

    }
}
