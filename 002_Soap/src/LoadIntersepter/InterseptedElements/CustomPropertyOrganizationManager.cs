/*
 * Decides where Revit element types, loadable family types and subcategories are placed in a
 * two-level grouping, or whether they are left out. Each entry point that takes Revit objects
 * (ElementType, FamilySymbol, Category with its Document) or a UniversalPropertyInfo first
 * flattens them into plain ids, names and family-document context. It then forwards those values
 * to an overload that takes only primitives and strings, so live documents and data without a
 * document go through the same rules. For system types, a skip-rule method runs first and returns
 * null when nothing matched; an ordered if/else chain then chooses level one (an annotation label,
 * a replacement category name or the element's own category) with the family name as level two.
 * Subcategories get a sort key and caption from their category type after a chain of skip rules
 * that also depends on the owning family document. The only shared state is the static fallback
 * node name, and in every chain the first matching rule wins.
 */
using System;
using System.Linq;

using Autodesk.Revit.DB;
using Soap.Utils;
using Soap.Mapping.ClientModel;
using Soap.Properties;
using Soap.Revit;
using Soap.Extensions;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Holds only static methods and a static fallback name, so results depend on nothing but the
    /// arguments and the resource strings.
    /// </summary>
    class CustomPropertyOrganizationManager
    {
        /// <summary>
        /// Fallback caption from resources that EnsureNodeName returns for a null or empty name.
        /// The field is static and not readonly, so assigning it changes the fallback for every
        /// later call.
        /// </summary>
        protected static string NullCategoryNodeName = Soap.Properties.Resources.ContentLoader_View_Others;

        /// <summary>
        /// Result of placing a type: Level1Parent is the outer group and Level2Parent the inner
        /// one. When Skip is true the item is left out and both levels are empty strings.
        /// Level2Parent can also be null, because the external-type rules clear it for Family
        /// items.
        /// </summary>
        public class FamilyOrganizationInfo
        {
            public bool Skip { get; set; }

            public string Level1Parent { get; set; }

            public string Level2Parent { get; set; }

            /// <summary>
            /// Level one is used exactly as passed, so a null or empty categoryType stays that way;
            /// only the family name falls back to NullCategoryNodeName.
            /// </summary>
            public static FamilyOrganizationInfo Create_CategortType_Fam(string categoryType, string familyName)
            {
                return FamilyOrganizationInfo.Create(categoryType, EnsureNodeName(familyName));
            }

            /// <summary>
            /// Behaves the same as Create_CategortType_Fam: the replacement category is not
            /// guarded. For example, Create_ReplaceCat_Fam(null, "Import Symbols") leaves
            /// Level1Parent null and Level2Parent "Import Symbols".
            /// </summary>
            public static FamilyOrganizationInfo Create_ReplaceCat_Fam(string replacementCat, string familyName)
            {
                return FamilyOrganizationInfo.Create(replacementCat, EnsureNodeName(familyName));
            }

            /// <summary>
            /// Both names fall back when null or empty. For example, categoryName null with
            /// familyName "Basic" gives (NullCategoryNodeName, "Basic"), and categoryName "" gives
            /// the same result.
            /// </summary>
            public static FamilyOrganizationInfo Create_Standard(string categoryName, string familyName)
            {
                return FamilyOrganizationInfo.Create(EnsureNodeName(categoryName), EnsureNodeName(familyName));
            }

            /// <summary>
            /// Base factory used by the three named factories above. It copies both levels
            /// unchanged and always sets Skip to false.
            /// </summary>
            public static CustomPropertyOrganizationManager.FamilyOrganizationInfo Create(string level1, string level2)
            {
                return new CustomPropertyOrganizationManager.FamilyOrganizationInfo()
                {
                    Level1Parent = level1,
                    Level2Parent = level2,
                    Skip = false
                };
            }

            /// <summary>
            /// Skipped results carry empty strings rather than null, so code that reads the levels
            /// of a skipped result sees "" in both.
            /// </summary>
            public static FamilyOrganizationInfo Create_Skip()
            {
                return new CustomPropertyOrganizationManager.FamilyOrganizationInfo()
                {
                    Level1Parent = String.Empty,
                    Level2Parent = String.Empty,
                    Skip = true
                };
            }

            /// <summary>
            /// Only null and "" are replaced. A whitespace-only name such as "  " is returned
            /// unchanged. Callers pass category names through here as well as family names.
            /// </summary>
            public static string EnsureNodeName(string familyName)
            {
                if (String.IsNullOrEmpty(familyName))
                {
                    return CustomPropertyOrganizationManager.NullCategoryNodeName;
                }
                else
                {
                    return familyName;
                }
            }
        }

        /// <summary>
        /// Result of placing a subcategory: a single group caption in Level1Parent plus a string
        /// sort key.
        /// </summary>
        public class SubCategoryOrganizationInfo
        {
            public bool Skip { get; set; }

            public string Level1Parent { get; set; }

            /// <summary>
            /// Two-digit strings "10", "20", "30", "40" or "50", set by
            /// GetOrganizationalParent_subCategory. Because they are strings, they order correctly
            /// only while they keep the same length.
            /// </summary>
            public string Level1ParentSortValue { get; set; }

            /// <summary>
            /// Receives isParentNull, so it is true when the entity is a top-level category rather
            /// than a subcategory.
            /// </summary>
            public bool TreatEntityAsParentCategory { get; set; }

            /// <summary>
            /// A skipped result leaves Level1ParentSortValue null and TreatEntityAsParentCategory
            /// false; only Level1Parent is set, to an empty string.
            /// </summary>
            public static SubCategoryOrganizationInfo Create_Skip()
            {
                return new SubCategoryOrganizationInfo()
                {
                    Level1Parent = String.Empty,
                    Skip = true
                };
            }

            /// <summary>
            /// catTypeCaption becomes Level1Parent. None of the calls in this class pass skip, so
            /// their results use its default of false.
            /// </summary>
            public static SubCategoryOrganizationInfo Create(string level1ParentSortValue, string catTypeCaption, bool isParentNull, bool skip = false)
            {
                return new SubCategoryOrganizationInfo()
                {
                    Level1ParentSortValue = level1ParentSortValue,
                    Level1Parent = catTypeCaption,
                    TreatEntityAsParentCategory = isParentNull,
                    Skip = skip
                };
            }
        }

        #region SYSTEM_TYPE_FUNCTIONS:
        /// <summary>
        /// Flattens a live element type and its document into the primitive overload's arguments,
        /// then applies one more rule that needs the live element. A null document counts as a
        /// project document with family category id -1 and family category type -1.
        /// </summary>
        public static FamilyOrganizationInfo GetOrganizationalParent_systemType(Autodesk.Revit.DB.ElementType elementType, Autodesk.Revit.DB.Document document)
        {
            var category = elementType.Category;
            // -1 marks a type without a category. It is cast to int?, so this path never passes
            // null as the category type.
            int categoryType = -1;
            
            if (category != null)
            {
                categoryType = ((int) category.CategoryType);
            }

            int familyCategoryType = -1;
            // The null-conditional chain lifts the enum to a nullable value. It is null when the
            // document, its owner family or its family category is missing, and then
            // familyCategoryType stays -1.
            if (document?.OwnerFamily?.FamilyCategory?.CategoryType != null)
            {
                familyCategoryType = ((int) document.OwnerFamily.FamilyCategory.CategoryType);
            }

            // The runtime class name of the element type is what the primitive rules compare
            // against "TextNoteType", "ViewFamilyType" and "ElementType". Changing how that name
            // is obtained changes which branches match.
            var result = GetOrganizationalParent_systemType((int?) categoryType, category?.Id?.GetIdValue(), category?.Name, elementType.FamilyName, elementType.GetType().Name, document?.IsFamilyDocument == true, document?.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1, familyCatergoryType: familyCategoryType);
            // The extra check runs only on results that are not already skipped, so it can turn a
            // placement into a skip but never the reverse.
            if (!result.Skip)
            {
                // Unlike the primitive rules, this compares the type's own Name, not its family
                // name, and uses ordinal case-sensitive equality without trimming.
                if (String.Equals(elementType.Name, Soap.Properties.Resources.Arrowhead) ||
                    String.Equals(elementType.Name, Soap.Properties.Resources.DiameterDimensionStyle) ||
                    String.Equals(elementType.Name, Soap.Properties.Resources.LinearDimensionStyle))
                {
                    // A matching type is kept only when GetSimilarTypes lists its own id. A null
                    // list makes the Contains expression null, which is not true, so that case is
                    // skipped as well.
                    if (elementType.GetSimilarTypes()?.Contains(elementType.Id) != true)
                    {
                        result = FamilyOrganizationInfo.Create_Skip();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Use this when you are reading a JSON file or don't want to get full category information for any other reason.
        /// </summary>
        public static FamilyOrganizationInfo GetOrganizationalParent_systemType(string familyName, string categoryName)
        {
            // result stays null when none of the three branches match. Unlike the primitive
            // overload, this method returns null for ordinary names and applies no skip rules.
            // Every comparison trims familyName and ignores case, and the null-conditional Trim
            // lets a null name reach the comparisons without throwing.
            FamilyOrganizationInfo result = null;
            // This list differs from the primitive overload's list: it also includes Grid and
            // Level, and here Text matches by name alone, without requiring the TextNoteType
            // class.
            if (
                    String.Equals(Soap.Properties.Resources.AngularDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.DiameterDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.LinearDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.RadialDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.Arrowhead, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.CalloutTag, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.ElevationTag, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SectionTag, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotCoordinates, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotElevations, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Alignment Station Labels", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotSlopes, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.Text, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Angular Dimension Style", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.ViewReference, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Contour Labels", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.Grid, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.Level, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.MultiRebarAnnotations, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.TagLabel, familyName?.Trim(), StringComparison.OrdinalIgnoreCase)
                )
            {
                // Every listed name goes under the annotation category-type label, with the family
                // name as level two, or the fallback when the name is empty.
                result = FamilyOrganizationInfo.Create_CategortType_Fam(categoryType: Soap.Utils.RevitUtils.GetCategoryTypeLabel(CategoryType.Annotation, true), familyName: familyName);
            }
            else if (String.Equals(Soap.Properties.Resources.Revit_SystemFamily_Viewport, familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                // Create_Standard is used here, so an empty Viewports resource would fall back to
                // NullCategoryNodeName, which the ReplaceCat form used by the primitive overload
                // would not do.
                result = FamilyOrganizationInfo.Create_Standard(Soap.Properties.Resources.Viewports, familyName);
            }
            else if (!String.IsNullOrWhiteSpace(categoryName) && String.Equals(Soap.Properties.Resources.FilledRegion, familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                result = FamilyOrganizationInfo.Create_Standard(Soap.Properties.Resources.DetailItems, familyName);
            }
            return result;
        }

        /// <summary>
        /// Runs the skip rules first; if none matched, walks an ordered chain where the first match
        /// returns. When nothing matches, the final Create_Standard returns a non-null result, so
        /// this overload never returns null. Example: categoryId -2000920, a Model category type
        /// and familyName "Example", outside a family document. This matches no skip rule and
        /// neither annotation test, so it returns level one from GetCategoryName((long) OST_Stairs,
        /// "Stairs") and level two "Example".
        /// </summary>
        public static FamilyOrganizationInfo GetOrganizationalParent_systemType(int? categoryType, long? categoryId, string categoryName, string familyName, string elementTypeClassName, bool isForFamilyDocument, long familyCategoryId, int familyCatergoryType)
        {
            // The skip-rule method returns either a skipped result or null, so a non-null value
            // here is always a skip.
            var result = GetOrganizationalParent_systemType_skippingRules(categoryType, categoryId, categoryName, familyName, elementTypeClassName, isForFamilyDocument, familyCategoryId, familyCatergoryType);
            if (result != null)
            {
                return result;
            }

            // Because && binds tighter than ||, only the Text entry also requires the class name
            // TextNoteType. All other names match on the family name alone. Grid and Level are not
            // in this list.
            if (
                    String.Equals(Soap.Properties.Resources.AngularDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.DiameterDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.LinearDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.RadialDimensionStyle, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.Arrowhead, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.CalloutTag, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.ElevationTag, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SectionTag, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotCoordinates, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotElevations, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Alignment Station Labels", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotSlopes, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.Text, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) && String.Equals("TextNoteType", elementTypeClassName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Angular Dimension Style", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.ViewReference, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Contour Labels", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.MultiRebarAnnotations, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.TagLabel, familyName?.Trim(), StringComparison.OrdinalIgnoreCase)
                )
            {
                return FamilyOrganizationInfo.Create_CategortType_Fam(Soap.Utils.RevitUtils.GetCategoryTypeLabel(CategoryType.Annotation, true), familyName);
            }
            else if (categoryType == ((int) CategoryType.Annotation))
            {
                return FamilyOrganizationInfo.Create_CategortType_Fam(Soap.Utils.RevitUtils.GetCategoryTypeLabel(CategoryType.Annotation, true), familyName);
            }
            else if (categoryId == -2001392L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Floors, "Floors"), familyName);
            }
            else if (categoryId == -2000947L)
            {
                // This target is given as a raw id with the Railings resource as the second
                // argument, not as a BuiltInCategory constant and literal like the other branches.
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName(-2000175L, Soap.Properties.Resources.Railings), familyName);
            }
            else if (categoryId == -2000946L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName(-2000175L, Soap.Properties.Resources.Railings), familyName);
            }
            else if (categoryId == -2001390L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Roofs, "Roofs"), familyName);
            }
            else if (categoryId == -2001391L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Roofs, "Roofs"), familyName);
            }
            else if (categoryId == -2001393L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Roofs, "Roofs"), familyName);
            }
            else if (categoryId == -2001263L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Site, "Site"), familyName);
            }
            else if (categoryId == -2000123L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Stairs, "Stairs"), familyName);
            }
            else if (categoryId == -2000920L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Stairs, "Stairs"), familyName);
            }
            else if (categoryId == -2000919L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Stairs, "Stairs"), familyName);
            }
            else if (categoryId == -2000930L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Stairs, "Stairs"), familyName);
            }
            else if (String.Equals("ViewFamilyType", elementTypeClassName, StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Views, "Views"), familyName);
            }
            else if (categoryId == -2003500L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Walls, "Walls"), familyName);
            }
            else if (categoryId == -2000181L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Walls, "Walls"), familyName);
            }
            else if (categoryId == -2000182L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_Walls, "Walls"), familyName);
            }
            else if (categoryId == -2008112L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName(-2008039L, "Wires"), familyName);
            }
            else if (categoryId == -2008111L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName(-2008039L, "Wires"), familyName);
            }
            else if (categoryId == -2008113L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName(-2008039L, "Wires"), familyName);
            }
            else if (String.Equals("Decal", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_GenericModel, "Generic Models"), familyName);
            }
            else if (String.Equals(Soap.Properties.Resources.Revit_SystemFamily_Viewport, familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Viewports, familyName);
            }
            else if (categoryId == null && String.Equals(Soap.Properties.Resources.FilledRegion, familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.DetailItems, familyName);
            }
            else if (categoryId == (long) BuiltInCategory.OST_IOSModelGroups)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_IOSModelGroups, "Groups"), familyName);
            }
            else if (categoryId == -2000096L)
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Utils.RevitUtils.GetCategoryName((long) BuiltInCategory.OST_IOSModelGroups, "Groups"), familyName);
            }
            else if ((categoryId == (long) BuiltInCategory.OST_ImportObjectStyles || categoryId > 1 || categoryId == null) && String.Equals("Import Symbol", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_ReplaceCat_Fam(null, "Import Symbols");
            }
            // Default placement under the element's own category. A null or empty category name
            // becomes NullCategoryNodeName, and so does an empty family name.
            return FamilyOrganizationInfo.Create_Standard(categoryName, familyName);
        }

        /// <summary>
        /// Returns Create_Skip or null and never a placement, so the caller can treat any non-null
        /// value as final. Order: fixed family names, then the tag-label rule, import symbols,
        /// fixed category ids, and finally rules that apply only inside family documents.
        /// </summary>
        private static FamilyOrganizationInfo GetOrganizationalParent_systemType_skippingRules(int? categoryType, long? categoryId, string categoryName, string familyName, string elementTypeClassName, bool isForFamilyDocument, long familyCategoryId, int familyCatergoryType)
        {
            if (String.Equals("Repeated Component Type", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            if (String.Equals("Browser - Schedules", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            if (String.Equals("Browser - Sheets", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            if (String.Equals("Browser - Views", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            if (String.Equals("Construction Types", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            if (String.Equals("Label", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            // The condition reduces to "not an annotation family document". Tag-label types are
            // therefore skipped everywhere except in annotation family documents, where they go on
            // to the caller's annotation list.
            if (!isForFamilyDocument || (isForFamilyDocument && familyCatergoryType != ((int) CategoryType.Annotation)))
            {
                if (String.Equals(Soap.Properties.Resources.TagLabel, familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
            }
            if (String.Equals("Multistory Stairs", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            // The id test is true for the import category, for any positive id and for a missing
            // id. The class-name comparison is ordinal and case-sensitive, so only the exact text
            // "ElementType" is skipped here.
            if (categoryId == (long) BuiltInCategory.OST_ImportObjectStyles || categoryId > 1 || categoryId == null)
            {
                if (String.Equals("Import Symbol", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) && string.Equals(elementTypeClassName, "ElementType"))
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
            }
            // Each of these fixed category ids is skipped whatever the name or document.
            if (categoryId == -2009657L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2001352L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2000983L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2000985L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008144L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2009014L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008041L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008190L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008106L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2000111L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2003422L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            } 
            else if (categoryId == -2003417L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2003414L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2003418L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2003421L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2003423L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008105L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008103L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2008104L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2001265L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2006060L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2000921L || categoryId == null)
            {
                if (String.IsNullOrWhiteSpace(familyName))
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
            }
            else if (categoryId == -2000059L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            else if (categoryId == -2000550L)
            {
                return FamilyOrganizationInfo.Create_Skip();
            }
            // Rules that apply only when the element comes from a family document. They run after
            // all the document-independent rules above.
            if (isForFamilyDocument)
            {
                // Inside family documents these annotation names are skipped; in projects the
                // caller's annotation list places them instead.
                if (String.Equals(Soap.Properties.Resources.SpotCoordinates, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotElevations, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals("Alignment Station Labels", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.SpotSlopes, familyName?.Trim(), StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Soap.Properties.Resources.ViewReference, familyName?.Trim(), StringComparison.OrdinalIgnoreCase)
                    )
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
                else if (String.Equals("ViewFamilyType", elementTypeClassName, StringComparison.OrdinalIgnoreCase))
                {
                    if (String.Equals("Legend", familyName?.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return FamilyOrganizationInfo.Create_Skip();
                    }
                    else if (String.Equals("Schedule", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) && familyCategoryId != -2000280L)
                    {
                        return FamilyOrganizationInfo.Create_Skip();
                    }
                    else if (String.Equals("Sheet", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) && familyCatergoryType != ((int) CategoryType.Annotation))
                    {
                        return FamilyOrganizationInfo.Create_Skip();
                    }
                    else if (String.Equals("Structural Plan", familyName?.Trim(), StringComparison.OrdinalIgnoreCase) && familyCategoryId != -2001336L)
                    {
                        return FamilyOrganizationInfo.Create_Skip();
                    }
                }
                // The caller regroups these ids under Walls and the next three ids under Wires in
                // projects. In family documents they are skipped before that happens.
                if (categoryId == -2000182L || categoryId == -2000181L)
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
                else if (categoryId == -2008112L || categoryId == -2008111L || categoryId == -2008113L)
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
                else if (familyCatergoryType == ((int) CategoryType.Annotation) && categoryId == (long) BuiltInCategory.OST_GenericModel && string.Equals("Model Text", familyName, StringComparison.OrdinalIgnoreCase))
                {
                    return FamilyOrganizationInfo.Create_Skip();
                }
            }
            // null tells the caller that no skip rule applied and the placement chain should run.
            return null;
        }
        #endregion
        #region EXTERNAL_TYPE_FUNCTIONS:

        /// <summary>
        /// Passes FamilyName as the parent name and the symbol's own Name as the item name, with
        /// both filter flags false, so only the railing rules can produce a result.
        /// </summary>
        public static CustomPropertyOrganizationManager.FamilyOrganizationInfo GetOrganizationalParent_externalType(Autodesk.Revit.DB.FamilySymbol familySymbol)
        {
            var category = familySymbol.Category;
            int categoryType = -1;
            if (category != null)
            {
                categoryType = ((int) category.CategoryType);
            }

            return CustomPropertyOrganizationManager.GetOrganizationalParent_externalType((int?) categoryType, category?.Id?.GetIdValue(), category?.Name, familySymbol.FamilyName, familySymbol.Name, familySymbol.GetType().Name, false, false);
        }

        /// <summary>
        /// upi must not be null: only CategoryName is read through a null-conditional. A missing
        /// category type is passed as CategoryType.Invalid cast to int.
        /// </summary>
        public static CustomPropertyOrganizationManager.FamilyOrganizationInfo GetOrganizationalParent_externalType(Soap.Mapping.ClientModel.UniversalPropertyInfo upi, bool isForMirrorProtection = false, bool isForParameterPrompt = false)
        {
            return CustomPropertyOrganizationManager.GetOrganizationalParent_externalType((int) (upi.CategoryType ?? CategoryType.Invalid), upi.ParentCategoryId.GetIdValue(), upi?.CategoryName, upi.ParentName, upi.Name, upi.Type.Name, isForMirrorProtection, isForParameterPrompt);
        }

        /// <summary>
        /// Returns null for every category id not named here, so callers must handle null for most
        /// family types. Three railing-related ids are placed under the Railings resource. A Family
        /// item gets itemName with level two cleared; any other class gets parentName as level two.
        /// The two flags can then replace the result with a skip. Example: categoryId -2000127,
        /// class "FamilySymbol", parentName "Rail A" and both flags false give (Railings, "Rail
        /// A").
        /// </summary>
        public static CustomPropertyOrganizationManager.FamilyOrganizationInfo GetOrganizationalParent_externalType(int? categoryType, long? categoryId, string categoryName, string parentName, string itemName, string elementTypeClassName, bool isForMirrorProtection = false, bool isForParameterPrompt = false)
        {
            CustomPropertyOrganizationManager.FamilyOrganizationInfo result = null;
            if (categoryId == -2000948L)
            {
                if (String.Equals(elementTypeClassName, "Family", StringComparison.OrdinalIgnoreCase))
                {
                    result = FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Railings, itemName);
                    // Clearing level two after construction overrides the EnsureNodeName fallback,
                    // so a Family item ends up with level one only and Level2Parent null.
                    result.Level2Parent = null;
                }
                else
                {
                    // Other classes are grouped by their parent family name, which falls back to
                    // NullCategoryNodeName when it is empty.
                    result = FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Railings, parentName);
                }
            }
            if (categoryId == -2000127L)
            {
                if (String.Equals(elementTypeClassName, "Family", StringComparison.OrdinalIgnoreCase))
                {
                    result = FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Railings, itemName);
                    result.Level2Parent = null;
                }
                else
                {
                    result = FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Railings, parentName);
                }
            }
            if (categoryId == -2000949L)
            {
                if (String.Equals(elementTypeClassName, "Family", StringComparison.OrdinalIgnoreCase))
                {
                    result = FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Railings, itemName);
                    result.Level2Parent = null;
                }
                else
                {
                    result = FamilyOrganizationInfo.Create_ReplaceCat_Fam(Soap.Properties.Resources.Railings, parentName);
                }
            }

            // Applies when either flag is set and overwrites any railing placement made above.
            if (isForMirrorProtection || isForParameterPrompt)
            {
                if (categoryId == -2000171L ||
                    categoryId == -2003000L ||
                    categoryId == -2008165L ||
                    categoryId == -2000538L ||
                    categoryId == -2005100L ||
                    categoryId == -2000400L ||
                    categoryId == -2006040L ||
                    categoryId == -2006020L ||
                    categoryId == -2000515L ||
                    categoryId == -2000197L
                    )
                {
                    result = FamilyOrganizationInfo.Create_Skip();
                }
            }

            if (isForParameterPrompt)
            {
                // result?.Skip != true keeps an existing skip as it is. Each TagCategories entry
                // is cast to long before comparing, and a null categoryId compares unequal to
                // every entry, so it never matches here.
                if (result?.Skip != true && (
                            categoryId == -2000280L ||
                            categoryId == -2006045L ||
                            categoryId == -2005110L ||
                            Soap.Revit.BuiltInItemCollection.RevitStatics.TagCategories.Any(x => (long) x == categoryId)
                        ))
                {
                    result = FamilyOrganizationInfo.Create_Skip();
                }
            }

            return result;
        }

        /// <summary>
        /// A subcategory takes its category type and grouping id from its parent, while a top-level
        /// category uses its own. Family-document context is read only from a non-null document
        /// whose IsValidObject is true; otherwise the category is treated as belonging to a
        /// project. A null category is skipped.
        /// </summary>
        public static SubCategoryOrganizationInfo GetOrganizationalParent_subCategory(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.Category category)
        {
            if (category != null)
            {
                int categoryType = -1;
                if (category != null)
                {
                    if (category.Parent != null)
                    {
                        categoryType = ((int) category.Parent.CategoryType);
                    }
                    else
                    {
                        categoryType = ((int) category.CategoryType);
                    }
                }

                bool isFamilyDocument = false;
                long familyCategoryId = -1;
                int familyCategoryType = -1;
                // Stays null outside family documents. Inside one it is the host category's id, or
                // -1 when there is none, and the skip rules compare it only when it is non-null.
                long? hostCatId = null;
                if (document != null)
                {
                    if (document.IsValidObject)
                    {
                        isFamilyDocument = document.IsFamilyDocument;
                        if (isFamilyDocument)
                        {
                            familyCategoryId = document.OwnerFamily?.FamilyCategoryId?.GetIdValue() ?? -1;
                            familyCategoryType = (int) (document.OwnerFamily?.FamilyCategory?.CategoryType ?? CategoryType.Invalid);
                            hostCatId = RevitUtils.GetFamilyHostCategory(document)?.Id?.GetIdValue() ?? -1;
                        }
                    }
                }
                // parentOrSubCategoryId is the parent's id for a subcategory and the category's
                // own id otherwise. Skip rules keyed on it therefore drop a parent category
                // together with all of its subcategories.
                return CustomPropertyOrganizationManager.GetOrganizationalParent_subCategory(categoryType: (int?) categoryType, isParentNull: category.Parent == null, parentOrSubCategoryId: category?.Parent != null ? category.Parent.Id.GetIdValue() : category.Id.GetIdValue(), categoryId: category?.Id?.GetIdValue(), isForFamilyDocument: isFamilyDocument, familyCategoryId: familyCategoryId, familyCatergoryType: familyCategoryType, hostCategoryId: hostCatId);
            }
            return SubCategoryOrganizationInfo.Create_Skip();
        }

        /// <summary>
        /// Builds the same arguments from stored property data. The defaults differ from the
        /// Document overload: a missing category type becomes 0, a missing owner family category
        /// type becomes CategoryType.Internal, and a missing host category id stays null.
        /// </summary>
        public static SubCategoryOrganizationInfo GetOrganizationalParent_subCategory(Soap.Mapping.ClientModel.UniversalPropertyInfo upi)
        {

            int categoryType = (int) (upi.CategoryType ?? 0);

            bool isParentNull = upi.SubCategoryParentCatId == null;
            // The stored parent category id is used when present, otherwise the element's own id,
            // matching the parent-or-self choice of the Document overload.
            long? parentOrSubCategoryId = (upi.SubCategoryParentCatId ?? upi.ElementIdWrapper?.ElementId).GetIdValue();

            long? categoryId = upi.ElementIdWrapper?.ElementId?.GetIdValue();

            bool isForFamilyDocument = upi.IsFamilyDocElement;
            long familyCategoryId = upi.OwnerFamCategoryId?.GetIdValue() ?? -1;
            int familyCategoryType = (int) (upi.OwnerFamCategoryType ?? CategoryType.Internal);
            long? hostCategoryId = upi.OwnerFamHostCategoryId?.GetIdValue();

            return CustomPropertyOrganizationManager.GetOrganizationalParent_subCategory(categoryType: categoryType, isParentNull: isParentNull, parentOrSubCategoryId: parentOrSubCategoryId, categoryId: categoryId, isForFamilyDocument: isForFamilyDocument, familyCategoryId: familyCategoryId, familyCatergoryType: familyCategoryType, hostCategoryId: hostCategoryId);
        }

        /// <summary>
        /// A null category type becomes -1. Any non-negative grouping id, and also a null one
        /// because ?? 0 counts it as 0, goes to the imported-objects group with sort key "40"; the
        /// import category id is skipped instead. Internal and Invalid types are skipped. Other
        /// types get a sort key by type and are then filtered by the skip rules. Example: a project
        /// category of Model type whose ids appear in none of the lists gives sort "10" and the
        /// category-type label followed by Common_Objects.
        /// </summary>
        public static CustomPropertyOrganizationManager.SubCategoryOrganizationInfo GetOrganizationalParent_subCategory(int? categoryType, bool isParentNull, long? parentOrSubCategoryId, long? categoryId, bool isForFamilyDocument, long familyCategoryId, int familyCatergoryType, long? hostCategoryId)
        {
            if ((int?) categoryType == null)
            {
                categoryType = -1;
            }

            // The default caption is built before any branching. It is used only by the final
            // Create call, because the imported-objects path replaces it.
            string defaultClassIfication = RevitUtils.GetCategoryTypeLabel((int) categoryType, false) + Soap.Properties.Resources.Common_Objects;
            string global_displayName = defaultClassIfication;
            string sortValue;

            if ((parentOrSubCategoryId ?? 0) >= 0 || parentOrSubCategoryId == (long) BuiltInCategory.OST_ImportObjectStyles)
            {
                // The import category id is negative, so only the second half of the outer
                // condition lets it in, and it is skipped here. A positive id such as 5 goes on to
                // caption Common_Imported_Objects with sort "40".
                if (parentOrSubCategoryId == (long) BuiltInCategory.OST_ImportObjectStyles)
                {
                    return SubCategoryOrganizationInfo.Create_Skip();
                }
                global_displayName = Soap.Properties.Resources.Common_Imported_Objects;
                sortValue = "40";
                return SubCategoryOrganizationInfo.Create(sortValue, global_displayName, isParentNull);
            }
            if (categoryType == (int) CategoryType.Internal || categoryType == (int) CategoryType.Invalid)
            {
                return SubCategoryOrganizationInfo.Create_Skip();
            }

            // Model sorts as "10", Annotation as "20" and AnalyticalModel as "30". Any value
            // matching none of these cases gets "50".
            switch (categoryType)
            {
                case (int) CategoryType.Model:
                    sortValue = "10";
                    break;
                case (int) CategoryType.Annotation:
                    sortValue = "20";
                    break;
                case ((int) CategoryType.AnalyticalModel):
                    sortValue = "30";
                    break;
                default:
                    sortValue = "50";
                    break;
            }

            // Skip rules run after the sort key is chosen. A non-null return is always a skipped
            // result and replaces the placement.
            var skipValues = GetOrganizationalParent_subCategory__categorySkippingRules(categoryType, isParentNull, parentOrSubCategoryId, categoryId, isForFamilyDocument, familyCategoryId, familyCatergoryType, hostCategoryId);

            if (skipValues != null)
            {
                return skipValues;
            }

            return SubCategoryOrganizationInfo.Create(sortValue, global_displayName, isParentNull);
        }

        /// <summary>
        /// Returns true for every non-family document, because skip starts true and is changed only
        /// inside the family-document block. In a family document it starts false, and each rule
        /// below can only set it to true, so any single match makes the result true.
        /// </summary>
        private static bool skipSubcategories_familyDocument(int? categoryType, bool isParentNull, long? parentOrSubCategoryId, long? categoryId, bool isForFamilyDocument, long familyCategoryId, int familyCategoryType, long? hostCategoryId)
        {
            bool skip = true;

            if (isForFamilyDocument)
            {
                skip = false;
                // Matches the owner family's own category, either directly or as parent, and any
                // positive id.
                if ((categoryId == familyCategoryId) || (parentOrSubCategoryId == familyCategoryId) || (categoryId > 0))
                {
                    skip = true;
                }

                if (familyCategoryType == ((int) CategoryType.Annotation))
                {
                    if (categoryId == (long) BuiltInCategory.OST_GenericAnnotation)
                    {
                        skip = true;
                    }
                }

                // Fixed ids, plus the import category, are matched as the category itself or as
                // its parent.
                if (categoryId == -2000083L || parentOrSubCategoryId == -2000083L || categoryId == -2000530L || parentOrSubCategoryId == -2000530L || categoryId == (long) BuiltInCategory.OST_ImportObjectStyles || parentOrSubCategoryId == (long) BuiltInCategory.OST_ImportObjectStyles)
                {
                    skip = true;
                }

                // A host id of -1, which means a family document without a host category, is still
                // compared here; only a null host id disables this rule.
                if (hostCategoryId != null && (categoryId == hostCategoryId || parentOrSubCategoryId == hostCategoryId))
                {
                    skip = true;
                }

                // In a family whose category id is -2000280, the Lines category and its
                // subcategories also match.
                if (familyCategoryId == -2000280L)
                {
                    if (categoryId == (long) BuiltInCategory.OST_Lines || parentOrSubCategoryId == (long) BuiltInCategory.OST_Lines)
                    {
                        skip = true;
                    }
                }
            }

            return skip;
        }

        /// <summary>
        /// A true result makes the caller skip. In a family document, a category that matched none
        /// of the family rules returns true at once. A category that matched a family rule, and
        /// every category outside family documents, goes on to the id list. A listed id returns
        /// true, an unlisted id returns false, and a null categoryId returns true.
        /// </summary>
        private static bool skipSubcategories(int? categoryType, bool isParentNull, long? parentOrSubCategoryId, long? categoryId, bool isForFamilyDocument, long familyCategoryId, int familyCategoryType, long? hostCategoryId)
        {
            // The initial false is overwritten straight away by the family-document result.
            bool skip = false;
            skip = skipSubcategories_familyDocument(categoryType, isParentNull, parentOrSubCategoryId, categoryId, isForFamilyDocument, familyCategoryId, familyCategoryType, hostCategoryId);

            // Reached only when the family rules returned false. Returning !skip then yields true,
            // so the caller skips that category.
            if (!skip)
            {
                return !skip;
            }

            if (categoryId != null)
            {
                var categoryStart = categoryId.Value;
                switch (categoryStart)
                {
                    case -2009036L:
                    case -2008118L:
                    case -2008117L:
                    case -2008116L:
                    case -2001339L:
                    case -2001272L:
                    case -2001271L:
                    case -2001266L:
                    case -2001262L:
                    case -2000976L:
                    case -2000975L:
                    case -2000974L:
                    case -2000973L:
                    case -2000972L:
                    case -2000971L:
                    case -2000920L:
                    case -2000919L:
                    case -2000617L:
                    case -2000615L:
                    case -2000614L:
                    case -2000613L:
                    case -2000612L:
                    case -2000611L:
                    case -2000610L:
                    case -2000608L:
                    case -2000605L:
                    case -2000604L:
                    case -2000603L:
                    case -2000602L:
                    case -2000601L:
                    case -2000600L:
                    case -2000597L:
                    case -2000595L:
                    case -2000594L:
                    case -2000593L:
                    case -2000592L:
                    case -2000591L:
                    case -2000590L:
                    case -2000588L:
                    case -2000585L:
                    case -2000584L:
                    case -2000583L:
                    case -2000582L:
                    case -2000581L:
                    case -2000580L:
                    case -2000543L:
                    case -2000542L:
                    case -2000541L:
                    case -2000540L:
                    case -2000323L:
                    case -2000321L:
                    case -2000320L:
                    case -2000181L:
                        // Because the method returns !skip, a listed id ends up returning true and
                        // is skipped, while the default branch makes an unlisted id return false
                        // so the caller goes on.
                        skip = false;
                        break;
                    default:
                        skip = true;
                        break;
                }
            }
            else
            {
                // Without a category id, skip becomes false and the method returns true, so the
                // caller skips the entry.
                skip = false;
            }

            return !skip;
        }
        #endregion
        #region Categories
        
        /// <summary>
        /// First applies skipSubcategories, then a chain keyed on parentOrSubCategoryId, so each
        /// listed id drops the parent category together with its subcategories. Returns a skipped
        /// result or null, where null means the caller builds the visible result.
        /// </summary>
        private static SubCategoryOrganizationInfo GetOrganizationalParent_subCategory__categorySkippingRules(int? categoryType, bool isParentNull, long? parentOrSubCategoryId, long? categoryId, bool isForFamilyDocument, long familyCategoryId, int familyCatergoryType, long? hostCategoryId)
        {
            if (skipSubcategories(categoryType, isParentNull, parentOrSubCategoryId, categoryId, isForFamilyDocument, familyCategoryId, familyCatergoryType, hostCategoryId))
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2000304L)
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2000302L)
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2000535L)
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2000303L)
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2003200L)
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2000547L)
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            if (parentOrSubCategoryId == -2008150L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000537L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000501L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000550L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008149L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000350L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000173L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000536L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Dimensions)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008005L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2007004L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008015L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008037L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000190L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Grids)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Levels) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000194L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000700L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000970L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008163L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008151L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008059L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008058L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008043L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2010001L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2003101L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2009025L)  
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000560L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2009013L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Rooms) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008125L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2001352L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Sheets) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2003600L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000200L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000264L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000263L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000265L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2008101L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2005204L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_TextNotes) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Viewports) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2005200L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == (long) BuiltInCategory.OST_Site && categoryId == -2000977L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2006134L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2006136L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2006137L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2006132L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000982L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2000985L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2001010L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2001008L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (parentOrSubCategoryId == -2001009L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (categoryType == (int) CategoryType.Annotation && parentOrSubCategoryId == -2001336L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }
            else if (categoryType == (int) CategoryType.Annotation && parentOrSubCategoryId == -2008039L) 
            {
                return CustomPropertyOrganizationManager.SubCategoryOrganizationInfo.Create_Skip();
            }

            // No rule matched, so the caller returns a placement with its computed sort key and
            // caption.
            return null;
        }

        #endregion
    }
}
