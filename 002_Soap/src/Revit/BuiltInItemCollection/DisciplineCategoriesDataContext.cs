using Soap.Models;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.BuiltInItemCollection
{
    /// <summary>
    /// The disciplines and categories as the add-in knows them, built once from RevitCategories:
    /// a discipline is a group of DisciplinewiseCategoryList (its id is the group's position), a
    /// category an entry of CategoryList.
    /// </summary>
    public static class DisciplineCategoriesDataContext
    {
        private static List<GuardianDiscipline> guardianDisciplines;
        private static List<GuardianCategory> guradianCategories;

        public static List<GuardianDiscipline> GuardianDisciplines =>
            guardianDisciplines ??= RevitCategories.DisciplinewiseCategoryList.Keys.Select((name, index) => new GuardianDiscipline(index, name)).ToList();

        public static List<GuardianCategory> GuradianCategories =>
            guradianCategories ??= RevitCategories.CategoryList.Select(x => new GuardianCategory(x.Key, x.Value)).ToList();
    }
}
