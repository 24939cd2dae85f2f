/*
 * Builds a tree of Revit categories for a checkable hierarchy view and reads the checked
 * categories back out. GetRootLevel gives an empty root, and either
 * MapToGuardianCategoryHierarchyItem overload turns a category and, recursively, its subcategories
 * into nodes linked by Parent and Dependencies. GetSelectedCategoryIds walks the
 * GenericHierarchyItem tree that carries these nodes as Payload and collects the Id and Caption of
 * each allowed one.
 */
using Soap.License;
using Soap.Mapping;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.VisualHierarchy;
using Category = Autodesk.Revit.DB.Category;
using Soap.Extensions;
using Soap.GuardianLists.DisplayObject;

namespace Soap.Models
{
    public class CategoryHierarchyItem : IGenericHierarchyBaseData, IGenericHierarchyConcreteData
    {
        public string GroupName => Caption;
        public long Id { get; set; }
        public string Caption { get; set; }
        public string CaptionSortValue => Caption;
        public bool IsCheckableItem { get; set; } = true;
        public string CaptionWithSuffix => Caption;
        public bool IsConcreteItem => true;
        /// <summary>
        /// False both when Dependencies is null and when it is empty.
        /// </summary>
        public bool HasDependencies => Dependencies?.Any() ?? false;
        public bool IsLocked { get; set; }
        public ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
        public IGenericHierarchyBaseData Parent { get; set; }
        /// <summary>
        /// Nullable so a third, null state can be held besides true and false; new nodes start at
        /// false.
        /// </summary>
        protected bool? _isAllowed = false;
        public bool? IsAllowed 
        { 
            get => _isAllowed; 
            set => _isAllowed = value; 
        }
        public bool IsExistingAndUnchangedMapping { get; set; }
        public string Tooltip => Caption;

        public bool HandleExpandedChanged()
        {
            return false;
        }

        public static CategoryHierarchyItem GetRootLevel()
        {
            // Id stays 0; Dependencies starts empty so children can be added.
            return new CategoryHierarchyItem
            {
                Caption = string.Empty,
                Parent = null,
                Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
            };
        }

        public static CategoryHierarchyItem MapToGuardianCategoryHierarchyItem(Category category, ICollection<Autodesk.Revit.DB.ElementId> filterableCategories, CategoryHierarchyItem parentCategoryHierarchyItem)
        {
            var categoryHierarchyItem = new CategoryHierarchyItem
            {
                Parent = parentCategoryHierarchyItem,
                Id = category.Id.GetIdValue(),
                Caption = category.Name,
                Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
            };

            // Nodes for these three fixed category id values stay in the tree but cannot be
            // checked; the second overload repeats this test.
            if (category.Id.GetIdValue() == -2000051L ||
                category.Id.GetIdValue() == -2005204L ||
                category.Id.GetIdValue() == -2005200L)
            {
                categoryHierarchyItem.IsCheckableItem = false;
            }


            // Only subcategories whose id is in filterableCategories are mapped, recursively with
            // the same set and this node as parent; the category passed in is added without that
            // test.
            foreach (Category item in category.SubCategories)
            {
                if (filterableCategories.Contains(item.Id))
                {
                    categoryHierarchyItem.Dependencies.Add(MapToGuardianCategoryHierarchyItem(item, filterableCategories, categoryHierarchyItem));
                }
            }
            return categoryHierarchyItem;
        }
        public static CategoryHierarchyItem MapToGuardianCategoryHierarchyItem(Category category, CategoryHierarchyItem parentCategoryHierarchyItem)
        {
            var categoryHierarchyItem = new CategoryHierarchyItem
            {
                Parent = parentCategoryHierarchyItem,
                Id = category.Id.GetIdValue(),
                Caption = category.Name,
                Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
            };

            if (category.Id.GetIdValue() == -2000051L ||
                category.Id.GetIdValue() == -2005204L ||
                category.Id.GetIdValue() == -2005200L)
            {
                categoryHierarchyItem.IsCheckableItem = false;
            }


            foreach (Category item in category.SubCategories)
            {
                // Here a subcategory is kept when it allows bound parameters, and the same test
                // applies again at every depth.
                if (item.AllowsBoundParameters)
                {
                    categoryHierarchyItem.Dependencies.Add(MapToGuardianCategoryHierarchyItem(item, categoryHierarchyItem));
                }
            }
            return categoryHierarchyItem;
        }


        /// <summary>
        /// Depth-first, parent before children: each dependency with IsAllowed exactly true adds
        /// its Payload's Id and Caption, then the walk enters that dependency whatever its own
        /// state, so a checked grandchild under an unchecked child is still collected. The item
        /// passed in is never added, and a null item or one without dependencies stops the walk.
        /// </summary>
        public static void GetSelectedCategoryIds(GenericHierarchyItem genericHierarchyItem, IList<Key64ValueBasedDisplayObject> selectedCategoryIds)
        {
            if (!(genericHierarchyItem?.Dependencies?.Any() ?? false)) return;

            foreach (GenericHierarchyItem dependency in genericHierarchyItem.Dependencies)
            {
                if (dependency.IsAllowed == true)
                {
                    // Payload must be a CategoryHierarchyItem or this cast throws.
                    CategoryHierarchyItem categoryHierarchyItem = (CategoryHierarchyItem)dependency.Payload;
                    selectedCategoryIds.Add(Key64ValueBasedDisplayObject.Create(new KeyValuePair<long, string>(categoryHierarchyItem.Id, categoryHierarchyItem.Caption)));
                }

                GetSelectedCategoryIds(dependency, selectedCategoryIds);
            }
        }
    }
}
