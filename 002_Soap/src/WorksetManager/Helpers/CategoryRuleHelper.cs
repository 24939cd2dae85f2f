using Autodesk.Revit.DB;
using MelreNix.NestedCondition.Condition;
using Soap.Extensions;
using Soap.Revit.BuiltInItemCollection;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.WorksetManager.Helpers
{
    /// <summary>
    /// The categories the category rules offer and match: the document's model categories, the
    /// additional categories of the category list, and two placeholder ids that stand for CAD
    /// imports and CAD links (which have no category of their own).
    /// </summary>
    public static class CategoryRuleHelper
    {
        public static readonly Tuple<long, string> DummyCategory_CADImport = Tuple.Create(-99999001L, Properties.Resources.CopyProtection_Command_CADImports);

        public static readonly Tuple<long, string> DummyCategory_CADLink = Tuple.Create(-99999002L, Properties.Resources.CopyProtection_Command_CADLinks);

        public static List<Tuple<long, string>> DummyCategoryList => new List<Tuple<long, string>> { DummyCategory_CADImport, DummyCategory_CADLink };

        private static IEnumerable<AllCategoriesWithDetail> AdditionalCategories =>
            RevitAllCategoryListWithDetails.CategoriesWithDetails?.Where(x => x.IsAdditionalCategory) ?? Enumerable.Empty<AllCategoriesWithDetail>();

        /// <summary>The document's model categories that the rules can use.</summary>
        public static IEnumerable<Category> GetCategories(Document document)
        {
            if (document == null)
                return new List<Category>();
            return document.Settings.Categories
                .Where(x => x.CategoryType == CategoryType.Model && !PreDefineCategories.IgnoreBuiltInCategories.Any(y => (long)y == x.Id.GetIdValue()))
                .ToList();
        }

        /// <summary>Adds the additional categories the list does not hold yet.</summary>
        public static void EnsureNewBuiltInCategories(List<BuiltInCategory> builtInCategories)
        {
            foreach (var category in AdditionalCategories.Select(x => (BuiltInCategory)x.BuiltInCategoryId))
            {
                if (!builtInCategories.Contains(category))
                    builtInCategories.Add(category);
            }
        }

        /// <summary>Adds the additional categories, with their labels, that the choices do not hold yet.</summary>
        public static void AddNewCategoryToCategoryRuleCollection(List<MultiChoiceConditionData> categoryRuleList)
        {
            foreach (var category in AdditionalCategories)
            {
                var name = RevitUtils.GetLabelFor(null, (BuiltInCategory)category.BuiltInCategoryId);
                if (string.IsNullOrWhiteSpace(name) || categoryRuleList.Any(x => x.Id == category.BuiltInCategoryId))
                    continue;
                categoryRuleList.Add(new MultiChoiceConditionData { Id = category.BuiltInCategoryId, Name = name, HasChecked = false });
            }
        }
    }
}
