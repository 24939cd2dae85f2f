/*
 * Pairs a discipline id and a category id with a Revit version string. The Discipline and Category
 * properties look up their matching entries in the static data context on every read.
 */
using System.Linq;
using Soap.Revit.BuiltInItemCollection;

namespace Soap.Models
{
    public class DisciplineCategory
    {
        public DisciplineCategory(int disciplineId, long categoryId, string revitVersion)
        {
            this.DisciplineId = disciplineId;
            this.CategoryId = categoryId;
            this.RevitVersion = revitVersion;
        }

        public int DisciplineId { get; set; }

        public long CategoryId { get; set; }

        public GuardianDiscipline Discipline
        {
            get
            {
                // Returns the first discipline whose id matches, or null when none does; nothing
                // is cached between reads.
                return DisciplineCategoriesDataContext.GuardianDisciplines.FirstOrDefault(x => x.DisciplineId == this.DisciplineId);
            }
        }

        public GuardianCategory Category
        {
            get
            {
                // Returns the first category with an equal id, or null if none exists.
                return DisciplineCategoriesDataContext.GuradianCategories.FirstOrDefault(x => x.CategoryId == this.CategoryId);
            }
        }

        public string RevitVersion { get; set; }
    }
}
