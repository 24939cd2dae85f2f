/*
 * Keeps process-wide Revit category data: a static, initially empty list of per-category detail
 * records with a one-slot semaphore beside it, the record type whose settable properties describe
 * one category, and a lazily built list of BuiltInCategory values. The record type only carries
 * values; filling and reading the shared list is done by its callers. TagCategories fills its list
 * on first read through PopulateTagCategories and hands back that same instance on every later
 * read.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Soap.Revit.BuiltInItemCollection
{
    public partial class RevitAllCategoryListWithDetails
    {
        /// <summary>
        /// Static, so one list is shared by every caller in the process. It starts empty and is a
        /// plain List&lt;T&gt;, which does not synchronize concurrent adds or reads by itself.
        /// </summary>
        public static List<AllCategoriesWithDetail> CategoriesWithDetails = new List<AllCategoriesWithDetail>();
        /// <summary>
        /// Created with initial count 1 and maximum 1, so one Wait succeeds and the next Wait
        /// blocks until Release is called. Releasing while the count is already 1 throws
        /// SemaphoreFullException, because the count cannot go above the maximum.
        /// </summary>
        public static System.Threading.SemaphoreSlim semaphoreSlim = new System.Threading.SemaphoreSlim(1, 1);
    }

    /// <summary>
    /// Settable property bag for one category, with no constructor or checks. Until a caller
    /// assigns them, every bool is false, BuiltInCategoryId is 0 and CategoryTypeEnum holds the
    /// default value of CategoryType.
    /// </summary>
    public class AllCategoriesWithDetail
    {
        public bool AllowBoundParameters { get; set; }
        public bool CanAddSubCategory { get; set; }
        public CategoryType CategoryTypeEnum { get; set; }
        /// <summary>
        /// Stored as long rather than as the enum. A value such as the -2005252 cast in
        /// PopulateTagCategories fits here with its sign kept, and turning it back into a category
        /// needs an explicit cast to BuiltInCategory.
        /// </summary>
        public long BuiltInCategoryId { get; set; }
        public bool IsTagCategory { get; set; }
        public bool IsVisibleInUI { get; set; }
        public bool IsCuttable { get; set; }
        public bool IsFiltered { get; set; }
        public bool IsIgnoreBuiltInCategories { get; set; }

        public bool IsForExternalFamily { get; set; }
        public bool IsAdditionalCategory { get; set; }
    }

    public static class RevitStatics {
        /// <summary>
        /// Stays null until the first read of TagCategories, so the list is only built when some
        /// caller asks for it.
        /// </summary>
        private static List<BuiltInCategory> _tagCategories;
        /// <summary>
        /// Has no setter, but the List it returns can still be changed in place by callers.
        /// </summary>
        public static List<BuiltInCategory> TagCategories {
            get {
                // The null check is the only test. After the first fill, every read returns the
                // same list object, so an Add or Remove by one caller changes what all later
                // readers see.
                if (_tagCategories == null) {
                    _tagCategories = PopulateTagCategories();
                }
                return _tagCategories;
            }
        }
        /// <summary>
        /// Builds a new list on each call from BuiltInCategory values written as raw negative
        /// integers. In C# a cast from int to an enum succeeds whether or not the number matches a
        /// declared member, so no entry here can throw. The list keeps the order written. Only the
        /// TagCategories getter calls this method, and it does so when the field is null, which in
        /// the shown code happens only on the first read.
        /// </summary>
        private static List<BuiltInCategory> PopulateTagCategories() {
            // The collection initializer calls Add once for each cast, in turn. A repeated value
            // would therefore be stored twice, and Contains on the result scans the entries one by
            // one.
            return new List<BuiltInCategory>()
                {
                    (BuiltInCategory)(-2005252),
                    (BuiltInCategory)(-2009021),
                    (BuiltInCategory)(-2005020),
                    (BuiltInCategory)(-2000268),
                    (BuiltInCategory)(-2009649),
                    (BuiltInCategory)(-2005130),
                    (BuiltInCategory)(-2009650),
                    (BuiltInCategory)(-2006170),
                    (BuiltInCategory)(-2006178),
                    (BuiltInCategory)(-2006173),
                    (BuiltInCategory)(-2006175),
                    (BuiltInCategory)(-2006176),
                    (BuiltInCategory)(-2006171),
                    (BuiltInCategory)(-2006172),
                    (BuiltInCategory)(-2008127),
                    (BuiltInCategory)(-2008131),
                    (BuiltInCategory)(-2005001),
                    (BuiltInCategory)(-2005002),
                    (BuiltInCategory)(-2009651),
                    (BuiltInCategory)(-2008082),
                    (BuiltInCategory)(-2008129),
                    (BuiltInCategory)(-2008133),
                    (BuiltInCategory)(-2009061),
                    (BuiltInCategory)(-2005012),
                    (BuiltInCategory)(-2005025),
                    (BuiltInCategory)(-2008084),
                    (BuiltInCategory)(-2005028),
                    (BuiltInCategory)(-2000460),
                    (BuiltInCategory)(-2008017),
                    (BuiltInCategory)(-2008061),
                    (BuiltInCategory)(-2008153),
                    (BuiltInCategory)(-2008154),
                    (BuiltInCategory)(-2008003),
                    (BuiltInCategory)(-2008014),
                    (BuiltInCategory)(-2008038),
                    (BuiltInCategory)(-2005003),
                    (BuiltInCategory)(-2005004),
                    (BuiltInCategory)(-2009023),
                    (BuiltInCategory)(-2008213),
                    (BuiltInCategory)(-2008194),
                    (BuiltInCategory)(-2008204),
                    (BuiltInCategory)(-2008209),
                    (BuiltInCategory)(-2009022),
                    (BuiltInCategory)(-2008086),
                    (BuiltInCategory)(-2008004),
                    (BuiltInCategory)(-2008048),
                    (BuiltInCategory)(-2009652),
                    (BuiltInCategory)(-2005026),
                    (BuiltInCategory)(-2009656),
                    (BuiltInCategory)(-2005007),
                    (BuiltInCategory)(-2005006),
                    (BuiltInCategory)(-2005013),
                    (BuiltInCategory)(-2005024),
                    (BuiltInCategory)(-2005255),
                    (BuiltInCategory)(-2005254),
                    (BuiltInCategory)(-2005253),
                    (BuiltInCategory)(-2009654),
                    (BuiltInCategory)(-2005029),
                    (BuiltInCategory)(-2008088),
                    (BuiltInCategory)(-2005008),
                    (BuiltInCategory)(-2005251),
                    (BuiltInCategory)(-2000955),
                    (BuiltInCategory)(-2003410),
                    (BuiltInCategory)(-2003405),
                    (BuiltInCategory)(-20034005),
                    (BuiltInCategory)(-2005027),
                    (BuiltInCategory)(-2005009),
                    (BuiltInCategory)(-2000485),
                    (BuiltInCategory)(-2005022),
                    (BuiltInCategory)(-2000956),
                    (BuiltInCategory)(-2008078),
                    (BuiltInCategory)(-2005017),
                    (BuiltInCategory)(-2000270),
                    (BuiltInCategory)(-2009011),
                    (BuiltInCategory)(-2008056),
                    (BuiltInCategory)(-2008060),
                    (BuiltInCategory)(-2008155),
                    (BuiltInCategory)(-2008047),
                    (BuiltInCategory)(-2005021),
                    (BuiltInCategory)(-2005010),
                    (BuiltInCategory)(-2005250),
                    (BuiltInCategory)(-2000917),
                    (BuiltInCategory)(-2009020),
                    (BuiltInCategory)(-2006080),
                    (BuiltInCategory)(-2000266),
                    (BuiltInCategory)(-2000480),
                    (BuiltInCategory)(-2008080),
                    (BuiltInCategory)(-2001269),
                    (BuiltInCategory)(-2001267),
                    (BuiltInCategory)(-2005016),
                    (BuiltInCategory)(-2005014),
                    (BuiltInCategory)(-2008100),
                    (BuiltInCategory)(-2000941),
                    (BuiltInCategory)(-2000133),
                    (BuiltInCategory)(-2000940),
                    (BuiltInCategory)(-2000942),
                    (BuiltInCategory)(-2005023),
                    (BuiltInCategory)(-2000943),
                    (BuiltInCategory)(-2005018),
                    (BuiltInCategory)(-2005031),
                    (BuiltInCategory)(-2005019),
                    (BuiltInCategory)(-2005015),
                    (BuiltInCategory)(-2001355),
                    (BuiltInCategory)(-2005000),
                    (BuiltInCategory)(-2008076),
                    (BuiltInCategory)(-2005030),
                    (BuiltInCategory)(-2009653),
                    (BuiltInCategory)(-2009655),
                    (BuiltInCategory)(-2005011),
                    (BuiltInCategory)(-2000450),
                    (BuiltInCategory)(-2008057),
                    (BuiltInCategory)(-2008115),
                    (BuiltInCategory)(-2006208),
                    (BuiltInCategory)(-2006210),
                    (BuiltInCategory)(-2001015),
                    (BuiltInCategory)(-2006211),
                    (BuiltInCategory)(-2006243),
                    (BuiltInCategory)(-2006273),
                    (BuiltInCategory)(-2006209),
                    (BuiltInCategory)(-2006220),
                    (BuiltInCategory)(-2006222),
                    (BuiltInCategory)(-2006226),
                    (BuiltInCategory)(-2006230),
                    (BuiltInCategory)(-2006276),
                    (BuiltInCategory)(-2006264),
                    (BuiltInCategory)(-2006266),
                    (BuiltInCategory)(-2000986),
                    (BuiltInCategory)(-2001007),
                    (BuiltInCategory)(-2000834),
                    (BuiltInCategory)(-2009057),
                    (BuiltInCategory)(-2009056),
                    (BuiltInCategory)(-2009063),
                    (BuiltInCategory)(-2009055),
                    (BuiltInCategory)(-2009064),
                    (BuiltInCategory)(-2009058),
                    (BuiltInCategory)(-2009040),
                    (BuiltInCategory)(-2009059),

            };
        }

    }
}
