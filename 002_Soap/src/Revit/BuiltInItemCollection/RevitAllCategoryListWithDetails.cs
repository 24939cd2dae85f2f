using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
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
}
