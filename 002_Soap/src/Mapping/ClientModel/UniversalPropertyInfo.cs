/*
 * Builds one descriptive record for a property item, taken either from a live Revit element or
 * category or from a cloud property record, and turns that record into the identifier shapes used
 * elsewhere. The Revit path first resolves an ElementId if one was given. It then detects the
 * property type and may apply organization-based visibility rules that can reject the item. After
 * that it fills the type-specific fields in one large switch. The cloud path copies the matching
 * fields from the cloud record's detail sections instead. Two records are compared by origin,
 * property type and wrapped id, not by the descriptive fields.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using Soap;
using Soap.CloudProperties;
using Soap.Extensions;
using Soap.LoadIntersepter;
using Soap.Models;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Model;
using System; 

namespace Soap.Mapping.ClientModel
{
    /// <summary>
    /// Mutable record filled only by the static factories, since the constructor is private; most
    /// fields stay null or default unless the branch for that property type sets them.
    /// </summary>
    public class UniversalPropertyInfo
    {
        /// <summary>
        /// Category id compared against a family's category in the ExternalFamily branch to decide
        /// whether the user-value parameter is read.
        /// </summary>
        private const long ElevationMarkCategoryId = -2006045;
        /// <summary>
        /// Parameter read from a family only when its category matches ElevationMarkCategoryId; the
        /// result lands in ElevationMarkUserValue.
        /// </summary>
        private const BuiltInParameter ElevationMarkUserValueParameter = (BuiltInParameter)(-1012842);

        /// <summary>
        /// Only the origin flag and property type are fixed here; every other field is assigned
        /// afterward by the factory that called this.
        /// </summary>
        private UniversalPropertyInfo(bool isCloudProperty, PropertyType propertyType)
        {
            IsCloudProperty = isCloudProperty;
            PropertyType = propertyType;
        }

        /// <summary>
        /// True for records built from cloud data and for both kinds of "no pattern" entries;
        /// AreEqual treats records of different origin as unequal.
        /// </summary>
        public bool IsCloudProperty { get; set; }
        public PropertyType PropertyType { get; set; }
        public ElementIdWrapper ElementIdWrapper { get; set; }
        public string UniqueId { get; set; }
        public string Name { get; set; }
        public Type Type { get; set; }
        public bool IsFamilyDocElement { get; set; }
        public bool IsElementClassType { get; set; }
        public bool IsCategoryType { get; set; }
        /// <summary>
        /// Unlike IsCloudProperty, this follows the caller's argument in CreateForNoPattern, so the
        /// two flags can differ on that entry.
        /// </summary>
        public bool IsCloudPropertyType { get; set; }
        public bool IsBuiltInCategory { get; set; }
        public ElementId OwnerFamCategoryId { get; set; }
        public string OwnerFamCategoryName { get; set; }
        public CategoryType? OwnerFamCategoryType { get; set; }
        public ElementId OwnerFamHostCategoryId { get; set; }
        public Category Category { get; set; }
        public Category ParentCategory { get; set; }
        public string ParentName { get; set; }
        public ElementId ParentCategoryId { get; set; }
        public ElementId ParentId { get; set; }
        public string CategoryName { get; set; }
        public CategoryType? CategoryType { get; set; }
        public SharedParameterInfo SharedParameterInfo { get; set; }
        public GuardianParameterDefinition ParameterDefinition { get; set; }
        public bool IsSharedFamily { get; set; }
        public bool IsFamilySymbol { get; set; }
        public bool IsOwnerFamily { get; set; }
        /// <summary>
        /// Set to -1 for every family reached in the Family branch unless the family's category
        /// matches ElevationMarkCategoryId and the parameter yields a value.
        /// </summary>
        public int ElevationMarkUserValue { get; set; }
        public ForgeTypeId SharedParameterForgeTypeId { get; set; }
        public string SharedParameterTypeName { get; set; }
        public string SharedParameterGuid { get; set; }
        public FillPatternTarget? FillPatternTargetType { get; set; }
        public FillPatternHostOrientation? FillPatternHostOrientation { get; set; }
        public string FillPatternTargeName { get; set; }
        public bool FillPatternIsSolid { get; set; }
        /// <summary>
        /// This property and SubCategoryParentCatName share storage with ParentCategoryId and
        /// ParentName, so a subcategory assignment also overwrites the parent fields read by the
        /// identifier conversions.
        /// </summary>
        public ElementId SubCategoryParentCatId
        {
            get { return ParentCategoryId; }
            set { ParentCategoryId = value; }
        } public string SubCategoryParentCatName
        {
            get { return ParentName; }
            set { ParentName = value; }
        }

        public RevitUtils.ViewTypeGroup? ViewTypeGroup { get; set; }
        public ViewType? ViewType { get; set; }
        public string ViewTypeGroupLabel { get; set; }

        /// <summary>
        /// Resolves the stored property-type value to the enum, or null, before the private factory
        /// runs; that factory returns null when either the record or the type is missing.
        /// </summary>
        public static UniversalPropertyInfo Create(Models.CloudProperty cloudProperty)
        {
            return UniversalPropertyInfo.Create(cloudProperty, SoapCommonUtils.GetPropertyTypeOrNull(cloudProperty?.PropertyType));
        }

        /// <summary>
        /// Resolves the id to its element or category first; the object overload repeats this step
        /// if an ElementId still arrives.
        /// </summary>
        public static UniversalPropertyInfo Create(ElementId elementId, Document document, bool skipIfFailByCustomRule = true, bool isForIncoming = false)
        {
            return UniversalPropertyInfo.Create(document.GetElementOrCategory(elementId), document, skipIfFailByCustomRule, isForIncoming);
        }

        /// <summary>
        /// Asks the organization manager whether an item should be shown. It returns true for every
        /// property type without a case here, and false when the object does not match the type its
        /// case expects.
        /// </summary>
        public static bool IsValidPerCustomVisibilityRules(PropertyType propertyType, object elementOrCategory, Autodesk.Revit.DB.Document document)
        {
            {   //may pull only needed props then check
                switch (propertyType)
                {
                    // For an element type the organizational parent is looked up and its Skip
                    // value read, yet the result is true either way; a non-ElementType falls
                    // through to the final false.
                    case MelreNix.Model.PropertyType.SystemFamily:
                        var element = elementOrCategory as Autodesk.Revit.DB.ElementType;
                        if (element != null)
                        {
                            var organizationManager = LoadIntersepter
                                .InterseptedElements
                                .CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(element, document);
                            var skip = organizationManager.Skip;
                            return true; // don't hide system family types when their category is systmized, until a better UI/experience is reached/designed.
                        }
                        break;
                    // A family type is hidden only when a manager exists and its Skip flag is set;
                    // with no manager it stays visible.
                    case MelreNix.Model.PropertyType.ExternalFamily:
                        var famSymbol = elementOrCategory as Autodesk.Revit.DB.FamilySymbol;
                        if (famSymbol != null)
                        {
                            var organizationManager = LoadIntersepter
                                .InterseptedElements
                                .CustomPropertyOrganizationManager.GetOrganizationalParent_externalType(famSymbol);
                            if (organizationManager != null)  // this could be a new unseen type that is detected through its category properties //mhh
                            {
                                if (organizationManager.Skip == false)
                                    return true;
                                else return false;
                            }
                            else return true;
                        }
                        break;
                    // Resolves the category from the object's id, looks up its organizational
                    // parent and then passes it regardless of Skip.
                    case MelreNix.Model.PropertyType.Subcategory:
                        {
                            var category = document.GetCategoryOrNull(elementOrCategory.GetElementOrCategoryId());
                            var organizationManager = LoadIntersepter
                                .InterseptedElements
                                .CustomPropertyOrganizationManager.GetOrganizationalParent_subCategory(document, category);
                            var skip = organizationManager.Skip;
                            return true; // for now, there are no use cases other than organization maneger. so appropriate only when we find real use case //mhha
                        }
                    default:
                        return true; // default pass
                }
                // Reached only when the object does not match the case's expected class, such as a
                // SystemFamily check on something other than an ElementType.
                return false;
            }
        }

        /// <summary>
        /// Main factory for Revit items. It returns null for any input that is neither an Element
        /// nor a Category, for a null document, for an undetected property type, for a project
        /// parameter when isForIncoming is set, and whenever a visibility rule or missing family
        /// rejects the item.
        /// </summary>
        public static UniversalPropertyInfo Create(object elementOrCategory, Autodesk.Revit.DB.Document document, bool skipIfFailByCustomRule = true, bool isForIncoming = false)
        {
            {   //extract the element or category if the id was passed mistakenly
                // Lets callers pass an ElementId in place of the object; after this step the type
                // test below sees the resolved element or category.
                var elementId = elementOrCategory as ElementId;
                if (elementId != null)
                {
                    elementOrCategory = document.GetElementOrCategory(elementId);
                }
            }
            if (elementOrCategory is Autodesk.Revit.DB.Element || elementOrCategory is Autodesk.Revit.DB.Category)
            {
                if (document != null)
                {
                    // The detected type selects the switch branch below; an undetected type means
                    // the item is not tracked, so null is returned.
                    var propertyTypeOrNull = RelatedElementInfo.DetectPropertyType(document, elementOrCategory, true);
                    if (!propertyTypeOrNull.HasValue)
                        return null;
                    // Incoming data leaves out project parameters entirely, so callers with
                    // isForIncoming get null for them.
                    if (isForIncoming && propertyTypeOrNull == PropertyType.ProjectParameter)
                        return null;

                    var upi = new UniversalPropertyInfo(false, propertyTypeOrNull.Value);

                    Autodesk.Revit.DB.Element element = elementOrCategory as Autodesk.Revit.DB.Element;
                    Autodesk.Revit.DB.Category category = elementOrCategory as Autodesk.Revit.DB.Category;

                    // Records the general shape of the source object, which is later used for
                    // ElementClassName in AsPropertyIdentity.
                    upi.IsFamilyDocElement = document.IsFamilyDocument;
                    upi.Type = elementOrCategory.GetType();
                    upi.IsElementClassType = elementOrCategory is Autodesk.Revit.DB.Element;
                    upi.IsCategoryType = elementOrCategory is Autodesk.Revit.DB.Category;

                    // Only family documents have an owner family, so these fields stay null when
                    // the source comes from a project document.
                    if (document.IsFamilyDocument)
                    {
                        upi.OwnerFamCategoryId = document?.OwnerFamily?.FamilyCategoryId;
                        upi.OwnerFamCategoryName = document?.OwnerFamily?.FamilyCategory?.Name;
                        upi.OwnerFamCategoryType = document?.OwnerFamily?.FamilyCategory?.CategoryType;
                        upi.OwnerFamHostCategoryId = document?.GetFamilyHostCategory()?.Id;
                    }

                    // The Element branch takes id, name and unique id from the element; the
                    // LineStyle case may later replace all three with the category's values.
                    if (element != null)
                    {
                        upi.ElementIdWrapper = new ElementIdWrapper(element.Id);
                        upi.Name = element.GetElementName();
                        upi.UniqueId = element.UniqueId;

                        if (propertyTypeOrNull.HasValue)
                            switch (propertyTypeOrNull.Value)
                            {
                                case PropertyType.Material:
                                    break;
                                case PropertyType.LinePattern:
                                    break;
                                // A FamilySymbol takes its parent fields from its family, while a
                                // Family object has no parent and takes only its category fields.
                                case PropertyType.ExternalFamily:
                                    {
                                        var family = element as Family;
                                        var familyType = element as FamilySymbol;
                                        if (familyType != null)
                                        {
                                            // The visibility rule is checked before any parent
                                            // data is read, so a hidden type returns null with
                                            // nothing filled in.
                                            if (skipIfFailByCustomRule && IsValidPerCustomVisibilityRules(MelreNix.Model.PropertyType.ExternalFamily, element, document) == false)
                                            {
                                                return (UniversalPropertyInfo)null;
                                            }

                                            // A symbol whose Family is null yields no record at
                                            // all.
                                            if (familyType?.Family != null)
                                            {
                                                upi.ParentName = familyType?.FamilyName; //seems safe
                                                upi.ParentId = familyType?.Family?.Id;
                                                upi.ParentCategory = familyType?.Family?.FamilyCategory;
                                                upi.ParentCategoryId = familyType?.Family?.FamilyCategoryId;
                                                upi.CategoryName = familyType?.Family?.FamilyCategory?.Name;
                                                upi.CategoryType = familyType?.Family?.FamilyCategory?.CategoryType;
                                                upi.IsFamilySymbol = true;
                                                upi.IsSharedFamily = familyType.Family.IsSharedFamily();
                                            }
                                            else
                                            {
                                                return (UniversalPropertyInfo)null;
                                            }
                                        }
                                        else if (family != null)
                                        {
                                            // A family object has no parent of its own, so the
                                            // parent name and id are cleared and only its category
                                            // information is kept.
                                            upi.ParentName = null;
                                            upi.ParentId = null;
                                            upi.ParentCategory = family?.FamilyCategory;
                                            upi.ParentCategoryId = family?.FamilyCategoryId;
                                            upi.CategoryName = family?.FamilyCategory?.Name;
                                            upi.CategoryType = family?.FamilyCategory?.CategoryType;
                                            upi.IsOwnerFamily = family?.IsOwnerFamily ?? false;
                                            // Example: a family outside the matching category
                                            // keeps -1; a matching family whose parameter value is
                                            // null also ends at -1 through the ?? fallback.
                                            upi.ElevationMarkUserValue = -1;
                                            if (upi.ParentCategoryId?.GetIdValue() == ElevationMarkCategoryId)
                                            {
                                                upi.ElevationMarkUserValue = (int?)family.get_Parameter(ElevationMarkUserValueParameter).GetElementParameterValue() ?? -1;
                                            }
                                            upi.IsSharedFamily = family.IsSharedFamily();
                                        }
                                    }
                                    break;
                                case PropertyType.SystemFamily:
                                    // The rule receives the original object; for a non-ElementType
                                    // it returns false, so with skipIfFailByCustomRule set such
                                    // input yields null here.
                                    if (skipIfFailByCustomRule && IsValidPerCustomVisibilityRules(MelreNix.Model.PropertyType.SystemFamily, elementOrCategory, document) == false)
                                    {
                                        return (UniversalPropertyInfo)null;
                                    }

                                    // Element types are grouped by family name and category, and
                                    // these become the parent fields.
                                    var elementType = element as Autodesk.Revit.DB.ElementType;
                                    if (elementType != null)
                                    {
                                        upi.ParentName = elementType?.FamilyName;
                                        upi.ParentCategory = elementType.Category;
                                        upi.ParentCategoryId = elementType?.Category?.Id;
                                        upi.CategoryName = elementType?.Category?.Name;
                                        upi.CategoryType = elementType?.Category?.CategoryType;
                                    }
                                    break;
                                // Both the element and its definition must be present; otherwise
                                // the record is returned with only the general fields set.
                                case PropertyType.SharedParameter:
                                    var sharedParameterElement = element as Autodesk.Revit.DB.SharedParameterElement;
                                    var definition = sharedParameterElement?.GetDefinition();
                                    if (sharedParameterElement != null && definition != null)
                                    {
                                        upi.SharedParameterForgeTypeId = definition?.GetDataType();
                                        // The data type is read twice: once to store its id and
                                        // once to turn it into a display label.
                                        upi.SharedParameterTypeName = RevitUtils.GetLabelForParameterType(definition.GetDataType());
                                        upi.SharedParameterGuid = sharedParameterElement.GuidValue.ToString();
                                        upi.SharedParameterInfo = SharedParameterInfo.Create(sharedParameterElement);
                                    }
                                    break;
                                // Only the adapted parameter definition is stored for project
                                // parameters; the names and ids come from the general element
                                // fields above.
                                case PropertyType.ProjectParameter:
                                    var projectParameter = element as Autodesk.Revit.DB.ParameterElement;
                                    var projectParameterDefinition = projectParameter?.GetDefinition();
                                    if (projectParameter != null && projectParameterDefinition != null)
                                    {
                                        var guardianDefinition = ParameterAdapter.GetGuardianParameterDefinition(document, projectParameter);
                                        upi.ParameterDefinition = guardianDefinition;
                                    }
                                    break;
                                // Copies target, target name, orientation and solid flag from the
                                // pattern; Target.ToString gives the enum member's name, such as
                                // "Drafting".
                                case PropertyType.FillPattern:
                                    {
                                        var fillPattern = element as Autodesk.Revit.DB.FillPatternElement;
                                        if (fillPattern != null)
                                        {
                                            var fillPatternObject = fillPattern.GetFillPattern();
                                            upi.FillPatternTargetType = fillPatternObject.Target;
                                            upi.FillPatternTargeName = fillPatternObject.Target.ToString();
                                            upi.FillPatternHostOrientation = fillPatternObject.HostOrientation;
                                            upi.FillPatternIsSolid = fillPattern.GetFillPattern().IsSolidFill;
                                        }
                                    }
                                    break;
                                // Subcategories arrive here as elements; the Category path further
                                // down covers subcategories that arrive as Category objects.
                                case PropertyType.Subcategory:
                                    {
                                        if (skipIfFailByCustomRule && IsValidPerCustomVisibilityRules(MelreNix.Model.PropertyType.Subcategory, elementOrCategory, document) == false)
                                        {
                                            return (UniversalPropertyInfo)null;
                                        }

                                        // The visibility check runs even when element is null and
                                        // can still return null; only the field filling is
                                        // skipped.
                                        if (element == null)
                                            break;

                                        var catElement = element as Element;
                                        // The subcategory is found by the element's own id, and
                                        // its Parent supplies the parent name, id and category.
                                        var subCategory = document.GetCategoryOrNull(catElement.Id.GetIdValue());
                                        var parentCategory = subCategory?.Parent;
                                        upi.SubCategoryParentCatName = parentCategory?.Name;
                                        if (string.IsNullOrEmpty(upi.ParentName) && upi.ParentCategoryId != null && upi.ParentCategoryId != ElementId.InvalidElementId)
                                            upi.ParentName = upi.ParentCategoryId.GetIdValue().ToString();
                                        upi.ParentCategory = parentCategory;
                                        upi.SubCategoryParentCatId = parentCategory?.Id;
                                        // The category type comes from the parent when one exists,
                                        // else from the subcategory itself; CategoryName repeats
                                        // the item name.
                                        upi.CategoryType = parentCategory != null ? parentCategory.CategoryType : subCategory?.CategoryType;
                                        upi.CategoryName = upi.Name;
                                    }
                                    break;
                                case PropertyType.LineStyle:
                                    {
                                        // Line styles use the Subcategory visibility rule, not a
                                        // rule of their own.
                                        if (skipIfFailByCustomRule && IsValidPerCustomVisibilityRules(MelreNix.Model.PropertyType.Subcategory, elementOrCategory, document) == false)
                                        {
                                            return (UniversalPropertyInfo)null;
                                        }

                                        if (element == null)
                                            break;

                                        Category parentCategory;
                                        Category subCategory;
                                        var graphicsStyle = element as GraphicsStyle;
                                        // Each branch ends with a subcategory and its parent. A
                                        // graphics style whose style category passes the
                                        // line-style check takes that category as its own
                                        // identity; any other element is looked up by its own id.
                                        if (graphicsStyle != null)
                                        {
                                            // Reassigns the outer category variable, which the
                                            // Category branch below never reads because the
                                            // Element branch has already been taken.
                                            category = document.GetCategoryOrNull(graphicsStyle.GraphicsStyleCategory.Id.GetIdValue());
                                            if (category != null)
                                            {
                                                var builtInCategoryId = category?.Parent?.Id?.GetIdValue();
                                                if (RevitUtils.IsLineStyleCategory(builtInCategoryId))
                                                {
                                                    // The record's id, name and unique id switch from
                                                    // the graphics style to its category and are marked
                                                    // built-in, so later conversions point at the
                                                    // category.
                                                    upi.ElementIdWrapper = new ElementIdWrapper(category.Id);
                                                    upi.Name = category.Name;
                                                    // Uses the element sharing the category's id when
                                                    // one exists, else the id's string form, as
                                                    // GetUniqueId shows.
                                                    upi.UniqueId = GetUniqueId(document, category);
                                                    upi.IsBuiltInCategory = true;
                                                    subCategory = document.GetCategoryOrNull(graphicsStyle.GraphicsStyleCategory.Id.GetIdValue());
                                                    parentCategory = subCategory?.Parent;
                                                }
                                                else
                                                {
                                                    subCategory = document.GetCategoryOrNull(element.Id.GetIdValue());
                                                    parentCategory = subCategory?.Parent;
                                                }
                                            }
                                            else
                                            {
                                                subCategory = document.GetCategoryOrNull(element.Id.GetIdValue());
                                                parentCategory = subCategory?.Parent;
                                            }
                                        }
                                        else
                                        {
                                            subCategory = document.GetCategoryOrNull(element.Id.GetIdValue());
                                            parentCategory = subCategory?.Parent;
                                        }

                                        // The same parent-filling steps as the Subcategory case,
                                        // applied to the subcategory chosen above.
                                        upi.SubCategoryParentCatName = parentCategory?.Name;
                                        if (string.IsNullOrEmpty(upi.ParentName) && upi.ParentCategoryId != null && upi.ParentCategoryId != ElementId.InvalidElementId)
                                            upi.ParentName = upi.ParentCategoryId.GetIdValue().ToString();
                                        upi.ParentCategory = parentCategory;
                                        upi.SubCategoryParentCatId = parentCategory?.Id;
                                        upi.CategoryType = parentCategory != null ? parentCategory.CategoryType : subCategory?.CategoryType;
                                        upi.CategoryName = upi.Name;
                                    }
                                    break;
                                // Records the view's type and the group it falls into; the group
                                // label is set only when a group was found.
                                case PropertyType.ViewTemplate:
                                    var view = element as View;
                                    upi.ViewTypeGroup = RevitUtils.GetViewTypeGroup(view.ViewType);
                                    upi.ViewType = view.ViewType;
                                    if (upi.ViewTypeGroup.HasValue)
                                        upi.ViewTypeGroupLabel = upi.ViewTypeGroup.Value.GetViewTypeGroupLabel();
                                    break;
                                default:
                                    break;
                            }
                    }
                    else if (category != null)
                    {
                        // Category objects take their id and name from the category itself;
                        // subcategories get parent data through the shared alias properties.
                        upi.ElementIdWrapper = new ElementIdWrapper(category.Id);
                        upi.Name = category.Name;
                        upi.Category = category;
                        Category parentCategory = category?.Parent;
                        upi.SubCategoryParentCatName = parentCategory?.Name;
                        if (string.IsNullOrEmpty(upi.ParentName) && upi.ParentCategoryId != null && upi.ParentCategoryId != ElementId.InvalidElementId)
                            upi.ParentName = upi.ParentCategoryId.GetIdValue().ToString();
                        upi.SubCategoryParentCatId = parentCategory?.Id;
                        // For a top-level category with no parent, its own category type is used.
                        upi.CategoryType = parentCategory != null ? parentCategory.CategoryType : category?.CategoryType;
                        upi.CategoryName = upi.Name;

                        // A category backed by an element in the document takes that element's
                        // unique id; otherwise the id's string form is used and the category is
                        // flagged built-in.
                        var replacement = document.GetElement(category.Id);
                        upi.UniqueId = replacement?.UniqueId ?? category.Id.ToString();
                        if (replacement == null)
                            upi.IsBuiltInCategory = true;
                    }

                    return upi;
                }
            }
            // Reached for objects that are neither Element nor Category, and for a null document.
            return null;
        }

        /// <summary>
        /// Same lookup as the inline one in the Category branch: an element sharing the category's
        /// id supplies the unique id, else the id's string form is used.
        /// </summary>
        private static string GetUniqueId(Document document, Category category)
        {
            var replacement = document.GetElement(category.Id);
            return replacement?.UniqueId ?? category.Id.ToString();
        }

        /// <summary>
        /// Cloud factory. The record is built with IsCloudProperty set, and the id wrapper holds
        /// the cloud property's guid in place of an ElementId.
        /// </summary>
        private static UniversalPropertyInfo Create(
            Models.CloudProperty cloudProperty,
            PropertyType? propertyType)
        {
            if (null != cloudProperty && propertyType.HasValue)
            {
                var upi = new UniversalPropertyInfo(true, propertyType.Value);
                upi.Name = cloudProperty.PropertyBasicInfo.PropertyName;
                upi.ElementIdWrapper = new ElementIdWrapper(cloudProperty.CloudPropertyGuid);
                upi.Type = cloudProperty.GetType();
                upi.IsCloudPropertyType = true;
                // A line style counts as built-in when its details carry a built-in category id;
                // for other types LineStyleDetails is usually absent, giving false.
                upi.IsBuiltInCategory = cloudProperty.LineStyleDetails?.BuiltInCategoryId != null;

                if (propertyType.HasValue)
                {
                    switch (propertyType.Value)
                    {
                        case PropertyType.Material:
                            break;
                        case PropertyType.LinePattern:
                            break;
                        case PropertyType.FillPattern:
                            // FillPatternDetails is read without a null check, so fill-pattern
                            // cloud records need that section. A missing solid flag becomes false.
                            upi.FillPatternIsSolid = cloudProperty.FillPatternDetails.IsSolidFill ?? false;
                            // Example: a FillPatternType of null becomes Drafting, and the name on
                            // the next line becomes "Drafting"; a stored number is cast straight
                            // to the enum.
                            upi.FillPatternTargetType = (Autodesk.Revit.DB.FillPatternTarget?)(cloudProperty.FillPatternDetails.FillPatternType ?? (int?)Autodesk.Revit.DB.FillPatternTarget.Drafting);
                            upi.FillPatternTargeName = upi.FillPatternTargetType.ToString();
                            break;
                        case PropertyType.ExternalFamily:
                            break;
                        case PropertyType.SystemFamily:
                            // Only the system family name, trimmed, is carried over; category
                            // fields stay empty for cloud system families.
                            upi.ParentName = cloudProperty?.SystemFamilyTypeDetails?.SystemFamilyName?.Trim();
                            break;
                        case PropertyType.SharedParameter:
                            var definition = cloudProperty.ParameterDetails?.GuardianParameterDefinition;
                            if (definition != null)
                            {
                                // Rebuilds the type id from the stored data type string, so the
                                // label and info match what the Revit path derives from a live
                                // definition.
                                upi.SharedParameterForgeTypeId = new ForgeTypeId(definition.DataType);
                                upi.SharedParameterTypeName = RevitUtils.GetLabelForParameterType(upi.SharedParameterForgeTypeId);
                                upi.SharedParameterGuid = definition.GuardianParameterGuid;
                                upi.SharedParameterInfo = SharedParameterInfo.Create(definition);
                            }
                            break;
                        case PropertyType.ProjectParameter:
                            break;
                        case PropertyType.Subcategory:
                            break;
                        case PropertyType.LineStyle:
                            // Cloud line styles always sit under the Lines category, matching the
                            // fallback in AsPropertyIdentifier.
                            upi.ParentName = "Lines";
                            upi.ParentCategoryId = new ElementId(BuiltInCategory.OST_Lines);
                            break;
                        default:
                            break;
                    }
                }

                return upi;
            }
            return null;
        }

        /// <summary>
        /// Builds the placeholder entry for "no pattern". Its wrapper holds an empty guid for cloud
        /// use or an invalid ElementId for Revit use. IsCloudProperty is true in both cases.
        /// </summary>
        public static UniversalPropertyInfo CreateForNoPattern(bool isCloudPropertyType = false)
        {
            UniversalPropertyInfo fillPatternUPI = new UniversalPropertyInfo(true, PropertyType.FillPattern);
            fillPatternUPI.Name = Resources.NoPattern;
            if (isCloudPropertyType)
            {
                fillPatternUPI.ElementIdWrapper = new ElementIdWrapper(Guid.Empty.ToString());
                fillPatternUPI.Type = typeof(Models.CloudProperty);
            }
            else
            {
                fillPatternUPI.ElementIdWrapper = new ElementIdWrapper(ElementId.InvalidElementId);
                fillPatternUPI.Type = typeof(Autodesk.Revit.DB.FillPatternElement);
            }
            fillPatternUPI.IsCloudPropertyType = isCloudPropertyType;
            fillPatternUPI.IsBuiltInCategory = false;
            fillPatternUPI.FillPatternIsSolid = false;
            fillPatternUPI.FillPatternTargetType = Autodesk.Revit.DB.FillPatternTarget.Drafting;
            fillPatternUPI.FillPatternTargeName = fillPatternUPI.FillPatternTargetType.ToString();
            return fillPatternUPI;
        }

        /// <summary>
        /// Like AsPropertyIdentifier but also carries the wrapped element id, and it has no
        /// line-style fallback. ElementIdWrapper must be set, because CloudPropertyGuid is read
        /// from it without a null check.
        /// </summary>
        public PropertyIdentifierWithItemElementId AsPropertyIdentifierWithItemElementId()
        {
            var pi = new PropertyIdentifierWithItemElementId(null, null, null, null, null, null, null, null, null);
            {
                pi.PropertyType = (int)PropertyType;
                // Example: a stored type value of 1000 is written out as 106; every other value
                // passes through unchanged.
                if (pi.PropertyType == 1000) // for B360 compatibility
                    pi.PropertyType = 106;
                pi.CloudPropertyGuid = this.ElementIdWrapper.CloudPropertyGuid;
                pi.ItemName = this.Name;
                pi.ItemForgeTypeId = this.SharedParameterForgeTypeId?.TypeId?.ToString();
                pi.ParentName = this.ParentName;
                // A record without a parent category, such as a material, gets the default
                // category id.
                pi.CategoryId = this.ParentCategoryId?.GetIdValue() ?? PropertyIdentifier.DEFAULT_CATEGORYID;
                pi.GuidValue = this.SharedParameterGuid;
                pi.SharedParameterInfo = this.SharedParameterInfo;
                // ItemElementId and SubCategoryId both get the same wrapped element id, and both
                // are null for cloud records, whose wrapper holds only a guid.
                pi.ItemElementId = this.ElementIdWrapper?.ElementId?.GetIdValue();
                pi.SubCategoryId = this.ElementIdWrapper?.ElementId?.GetIdValue();
            }
            return pi;
        }
        /// <summary>
        /// Produces the identifier without element ids; used where only the property's identity
        /// matters. ElementIdWrapper must be set here as well.
        /// </summary>
        public PropertyIdentifier AsPropertyIdentifier()
        {
            var pi = new PropertyIdentifier();
            pi.PropertyType = (int)PropertyType;
            if (pi.PropertyType == 1000) // for B360 compatibility
                pi.PropertyType = 106;
            pi.CloudPropertyGuid = this.ElementIdWrapper.CloudPropertyGuid;
            pi.ItemName = this.Name;
            pi.ItemForgeTypeId = this.SharedParameterForgeTypeId?.TypeId?.ToString();
            // A line style with no parent category, which happens on the Revit path when the
            // subcategory has no parent, is placed under the Lines category instead of the default
            // id.
            if (this.PropertyType == PropertyType.LineStyle && this.ParentCategoryId == null)
            {
                pi.ParentName = "Lines";
                pi.CategoryId = 0-2000051; // -2000051 OST_Lines 
            }
            else
            {
                pi.ParentName = this.ParentName;
                pi.CategoryId = this.ParentCategoryId?.GetIdValue() ?? PropertyIdentifier.DEFAULT_CATEGORYID;
            }
            pi.GuidValue = this.SharedParameterGuid;
            pi.SharedParameterInfo = this.SharedParameterInfo;
            return pi;
        }
        /// <summary>
        /// Pairs the identity with the unique id, which is null for cloud records because only the
        /// Revit path sets UniqueId.
        /// </summary>
        public PropertyIdentityInfo AsPropertyIdentityInfo()
        {
            return PropertyIdentityInfo.Create(this.AsPropertyIdentity(), this.UniqueId);
        }
        /// <summary>
        /// Flattens the record into the model identity; Type and ElementIdWrapper must be set, and
        /// all factories here set both.
        /// </summary>
        public PropertyIdentity AsPropertyIdentity()
        {
            // With no category type, the enum default is stored; with no fill pattern target, the
            // fixed code 2 is stored. CategoryId falls back to the default id while
            // FamilyCategoryId falls back to the invalid id's value.
            var pi = new Models.PropertyIdentity()
            {
                CategoryId = this.ParentCategoryId?.GetIdValue() ?? PropertyIdentifier.DEFAULT_CATEGORYID,
                CategoryTypeCode = (int)(this.CategoryType ?? default(Autodesk.Revit.DB.CategoryType)),
                CloudPropertyGuid = this.ElementIdWrapper.CloudPropertyGuid,
                ElementClassName = this.Type.Name,
                FamilyCategoryId = (this.ParentCategoryId ?? Autodesk.Revit.DB.ElementId.InvalidElementId).GetIdValue(),
                FamilyCategoryName = this.CategoryName,
                FillPatternTypeCode = this.FillPatternTargetType.HasValue ? (int)this.FillPatternTargetType.Value : 2,
                FillPatternTypeName = this.FillPatternTargeName,
                ItemName = this.Name,
                ItemForgeTypeId = this.SharedParameterForgeTypeId?.TypeId?.ToString(),
                ParentName = this.ParentName,
                PropertyType = (int)PropertyType,
                GuidValue = this.SharedParameterGuid
            };

            // The same 1000-to-106 rewrite as in the identifier conversions, applied after the
            // initializer has set PropertyType.
            if (pi.PropertyType == 1000) // for B360 compatibility
                pi.PropertyType = 106;

            return pi;
        }

        /// <summary>
        /// Identity test for two records: both must be non-null, share origin and property type,
        /// and have wrappers that ElementIdWrapper.AreSame matches. Names and descriptive fields
        /// are ignored.
        /// </summary>
        public static bool AreEqual(UniversalPropertyInfo x, UniversalPropertyInfo y)
        {
            // Two nulls also compare as unequal, so this cannot be used to test for both records
            // being absent.
            if (x == null || y == null)
                return false;

            if (x.IsCloudProperty != y.IsCloudProperty)
                return false;

            if (x.PropertyType != y.PropertyType)
                return false;

            // A record without an id wrapper never equals anything, even itself.
            if (x.ElementIdWrapper == null || y.ElementIdWrapper == null)
                return false;

            return ElementIdWrapper.AreSame(x.ElementIdWrapper, y.ElementIdWrapper);
        }
    }
}
