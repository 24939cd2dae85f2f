using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Soap.Extensions;
namespace Soap.Revit.BuiltInItemCollection;

public partial class RevitAllCategoryListWithDetails {

    /// <summary>
    /// Fills the shared category list once; later calls return without refilling while it already
    /// holds entries.
    /// </summary>
    public static void PopulateAllCategoryList () {
        semaphoreSlim.Wait();

        try {
            if (CategoriesWithDetails == null) {
                CategoriesWithDetails = new List<AllCategoriesWithDetail>();
            }
            // An empty list triggers another fill attempt.
            if (!CategoriesWithDetails.Any()) {

                populateAllCategoryList();
            }
        }
        finally {
            // Released in finally so a throwing fill cannot block later callers.
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Reads the categories of the first open project document, with their subcategories left
    /// out; nothing is added while no document is open, so a later call tries again.
    /// </summary>
    private static void populateAllCategoryList () {
        var documents = Soap.Revit.Applications.SoapApplication.TryGettingRevitApplication()?.Documents?.Cast<Document>();
        var document = documents?.FirstOrDefault(x => x.IsValidObject && !x.IsFamilyDocument) ?? documents?.FirstOrDefault(x => x.IsValidObject);
        if (document == null) {
            return;
        }

        var filterableCategoryIds = new HashSet<long>(ParameterFilterUtilities.GetAllFilterableCategories().Select(x => x.GetIdValue()));
        foreach (Category category in document.Settings.Categories) {
            var categoryId = category.Id.GetIdValue();
            CategoriesWithDetails.Add(new AllCategoriesWithDetail {
                AllowBoundParameters = category.AllowsBoundParameters,
                CanAddSubCategory = category.CanAddSubcategory,
                CategoryTypeEnum = category.CategoryType,
                BuiltInCategoryId = categoryId,
                IsTagCategory = RevitStatics.TagCategories.Contains((BuiltInCategory)categoryId),
                IsVisibleInUI = category.IsVisibleInUI,
                IsCuttable = category.IsCuttable,
                IsFiltered = filterableCategoryIds.Contains(categoryId),
                // Only built-in categories can be family categories; a category with a
                // non-negative id was added to the project.
                IsForExternalFamily = categoryId < 0 && category.CategoryType == CategoryType.Model && category.AllowsBoundParameters,
                IsAdditionalCategory = categoryId >= 0
            });
        }
    }
}
