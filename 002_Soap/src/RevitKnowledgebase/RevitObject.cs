/*
 * Wraps either a Revit Element or a Category together with its owning Document, the id used to
 * find it again, and an optional UniversalPropertyInfo. Instances come from the two Create
 * factories. The id-based one looks the id up as an element first and then as a category, while
 * the object-based one takes the id from the object itself. IsValidObject looks the object up
 * again from the stored id when the held reference is no longer valid.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping.ClientModel;
using Soap.Utils;

namespace Soap.RevitKnowledgebase
{
    public class RevitObject
    {
        ElementId _elementOrCategoryId;
        /// <summary>
        /// The setter keeps ElementOrCategoryIdInt in step with the id; a null id stores -1.
        /// </summary>
        ElementId ElementOrCategoryId
        {
            get => _elementOrCategoryId;
            set
            {
                _elementOrCategoryId = value;
                ElementOrCategoryIdInt = _elementOrCategoryId?.GetIdValue() ?? -1;
            }
        }

        /// <summary>
        /// Integer form of the id, used for the category lookup in IsValidObject; it stays -1 until
        /// an id is assigned.
        /// </summary>
        internal long ElementOrCategoryIdInt { get; set; } = -1;

        internal object ElementOrCategory { get; set; }

        public Document Document { get; set; }

        /// <summary>
        /// Element and Category are casts of the same object, so at most one is non-null; any other
        /// object type leaves both null.
        /// </summary>
        public Element Element => ElementOrCategory as Element;

        public Category Category => ElementOrCategory as Category;

        public UniversalPropertyInfo UPI { get; private set; } = null;

        public ElementId FamilyCategoryId { get; set; } = null;

        public bool IsElement => Element != null;
        public bool IsCategory => Category != null;

        /// <summary>
        /// UPI is rebuilt only if one already existed and the document is still valid, so objects
        /// created with skipUPI keep a null UPI; otherwise the old UPI is kept unchanged.
        /// </summary>
        public void ReassignElementOrCategory(object elementOrCategory, ElementId elementOrCategoryId)
        {
            ElementOrCategory = elementOrCategory;
            ElementOrCategoryId = elementOrCategoryId;
            if (UPI != null)
            {
                if (Document?.IsValidObject ?? false)
                {
                    UPI = UniversalPropertyInfo.Create(elementOrCategory, Document, false, false);
                }
            }
        }

        public bool IsValidObject
        {
            get
            {
                if (IsElement && Element.IsValidObject)
                {
                    return true;
                }

                if (IsCategory && Category.IsValidObject())
                {
                    return true;
                }

                // Fallback when the held reference is missing or invalid: the id is tried as an
                // element, and only if that fails as a category. A successful lookup replaces
                // ElementOrCategory, so later calls take the fast paths above.
                if (ElementOrCategoryId != null)
                {
                    if (Document?.IsValidObject ?? false)
                    {
                        var element = Document.GetElement(ElementOrCategoryId);
                        if (element?.IsValidObject == true)
                        {
                            if (element != null && element?.IsValidObject == true)
                            {
                                ElementOrCategory = element;
                                return true;
                            }
                        }
                        else
                        {
                            var revitCategory = RevitUtils.GetCategoryOrNull(Document, ElementOrCategoryIdInt);
                            if (revitCategory != null && revitCategory.IsValidObject())
                            {
                                ElementOrCategory = revitCategory;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public string CustomName { get; set; }
        public static bool AreEqual(RevitObject x, RevitObject y)
        {
            if (x == null || y == null)
            {
                return false;
            }
            // When the kinds differ, the derived ids are compared instead. For example, x holds a
            // valid element with id 5 while y has lost its object but stored id 5: IsElement
            // differs, both DerivedId values are 5, so the result is true.
            if (x.IsElement != y.IsElement || x.IsCategory != y.IsCategory)
            {
                return x.DerivedId == y.DerivedId;
            }

            return x.ElementOrCategoryId == y.ElementOrCategoryId;
        }

        /// <summary>
        /// Prefers the id of a live element, then of a live category, then the stored id; it does
        /// not look anything up in the document.
        /// </summary>
        public ElementId DerivedId
        {
            get
            {
                if (IsElement && Element.IsValidObject)
                {
                    return Element.Id;
                }

                if (IsCategory && Category.IsValidObject())
                {
                    return Category.Id;
                }

                if (ElementOrCategoryId != null)
                {
                    return ElementOrCategoryId;
                }

                return null;
            }
        }

        /// <summary>
        /// Does not check validity first; returns null when neither an element nor a category is
        /// held.
        /// </summary>
        public string GetName()
        {
            if (Element != null)
            {
                return RevitUtils.GetElementName(Element);
            }
            if (Category != null)
            {
                return Category.Name;
            }
            return null;
        }
        /// <summary>
        /// The document is dereferenced, so it must not be null. If the id matches neither an
        /// element nor a category, the object and UPI stay null but the id is still stored, so
        /// IsValidObject can resolve it later.
        /// </summary>
        public static RevitObject Create(ElementId elementId, Document document, string customName = null)
        {
            var revitObj = new RevitObject();
            revitObj.Document = document;
            revitObj.CustomName = customName;
            var element = document.GetElement(elementId);
            if (element != null)
            {
                revitObj.ElementOrCategory = element;
                revitObj.UPI = UniversalPropertyInfo.Create(element, document, true, false);
            }
            else
            {
                var category = RevitUtils.GetCategoryOrNull(document, elementId.GetIdValue());
                if (category != null)
                {
                    revitObj.ElementOrCategory = category;
                    revitObj.UPI = UniversalPropertyInfo.Create(category, document, true, false);
                }
            }
            if (element is Family)
            {
                revitObj.FamilyCategoryId = (element as Family).FamilyCategoryId;
            }
            revitObj.ElementOrCategoryId = elementId;
            return revitObj;
        }

        /// <summary>
        /// The id is derived from the object, with InvalidElementId used when the object is neither
        /// an element nor a category.
        /// </summary>
        public static RevitObject Create(object elementOrCategory, Document document, string customName = null, bool skipUPI = false)
        {
            var revitObj = new RevitObject() { ElementOrCategory = elementOrCategory };
            revitObj.ElementOrCategoryId = revitObj.DerivedId ?? ElementId.InvalidElementId;
            revitObj.Document = document;
            revitObj.CustomName = customName;
            if (!skipUPI)
            {
                revitObj.UPI = UniversalPropertyInfo.Create(elementOrCategory, document, true, false);
            }
            if (elementOrCategory is Family)
            {
                revitObj.FamilyCategoryId = (elementOrCategory as Family).FamilyCategoryId;
            }
            return revitObj;
        }

    }
}
