/*
 * Wraps one intercepted Revit item, either an Element or a Category stored with its owner
 * Document, for data binding and display. Setting Element or calling SetCategoryObject updates the
 * backing fields and raises change notifications for the properties derived from them, such as
 * Name, Caption, IsValidRevitObject and Category. Name and Caption prefer a valid element's name
 * and fall back to the category name. Id lookups prefer the cached ElementId, which either setter
 * fills. The unique-id lookup uses the base class's document access to resolve a category to an
 * element.
 */
using Autodesk.Revit.DB;

using Newtonsoft.Json;

using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Holds either an element or a category; the derived members check the element first, then the
    /// category.
    /// </summary>
    public class InterseptedElement : SoapElementBase
    {
        private Element _element;
        private ElementId _elementId;
        private Category _categoryObject;
        private Document _document;

        /// <summary>
        /// Virtual so derived types can change how the wrapped element is exposed.
        /// </summary>
        public virtual Element Element
        {
            get => _element;
            set
            {
                // Assigning the same element again returns early, so no notifications fire.
                if (Equals(_element, value))
                {
                    return;
                }

                _element = value;

                // The computed properties depend on _element, so each one is announced here for
                // bound views to refresh.
                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(IsValidRevitObject));
                RaisePropertyChanged(nameof(Category));
                RaisePropertyChanged(nameof(Class));
                RaisePropertyChanged(nameof(Caption));
                RaisePropertyChanged(nameof(Element));

                // A null element leaves the earlier ElementId in place, so GetElementOrCategoryId
                // can still return the old id.
                if (_element is not null)
                {
                    ElementId = _element.Id;
                }
            }
        }

        /// <summary>
        /// Kept out of JSON output; it is only a cached id.
        /// </summary>
        [JsonIgnore]
        private ElementId ElementId
        {
            get => _elementId;
            set
            {
                if (_elementId == value)
                {
                    return;
                }

                _elementId = value;

                RaisePropertyChanged(nameof(ElementId));
            }
        }

        public override string? Name
        {
            get
            {
                // GetValidElementOrNull means a deleted or invalid element falls back to the
                // category name; with neither present, Name is null.
                string? name = Element?.GetValidElementOrNull()?.GetElementName();
                name ??= CategoryObject?.Name;
                return name;
            }
        }

        public virtual Category CategoryObject
        {
            get => _categoryObject;
            // Only SetCategoryObject sets this, so the document and id are updated with it.
            private set
            {
                if (Equals(_categoryObject, value))
                {
                    return;
                }

                _categoryObject = value;

                RaisePropertyChanged(nameof(Name));
                RaisePropertyChanged(nameof(IsValidRevitObject));
                RaisePropertyChanged(nameof(IsCategoryType));
                RaisePropertyChanged(nameof(Caption));
                RaisePropertyChanged(nameof(CategoryObject));
            }
        }

        protected Document OwnerDocument
        {
            get => _document;
            set
            {
                if (Equals(_document, value))
                {
                    return;
                }

                _document = value;

                RaisePropertyChanged(nameof(OwnerDocument));
            }
        }

        public void SetCategoryObject(Category subCategory, Document document)
        {
            // The document is set first and the category second; ElementId is then taken from the
            // category, or set to null when subCategory is null.
            OwnerDocument = document;
            CategoryObject = subCategory;
            ElementId = subCategory?.Id;
        }

        /// <summary>
        /// With an element present, its IsValidObject decides. Without one, the item counts as
        /// valid whenever a category is set.
        /// </summary>
        public virtual bool IsValidRevitObject => Element?.IsValidObject ?? CategoryObject is not null;

        public virtual bool IsCategoryType => CategoryObject is not null;

        /// <summary>
        /// Returns the localized "none" text instead of null when the element or its category is
        /// missing.
        /// </summary>
        public virtual string Category => Element?.Category is null ? Resources.Common_None : Element?.Category?.Name;

        public virtual string Class => Element?.GetType()?.Name ?? Resources.Common_None;

        /// <summary>
        /// A caption already set on the base class wins over the computed one.
        /// </summary>
        public override string Caption => base.Caption ?? GetCaption(this);

        /// <summary>
        /// Gets the caption of the intercepted element.
        ///
        /// Shared parameter elements use the name of their definition; other elements use the element name,
        /// falling back to the category name.
        /// </summary>
        /// <param name="interseptedElement"></param>
        /// <returns></returns>
        internal static string GetCaption(InterseptedElement interseptedElement)
        {
            Element element = interseptedElement?.Element;

            if (element is SharedParameterElement parameterElement)
            {
                return GetSharedParameterCaption(parameterElement);
            }

            string? caption = element?.GetValidElementOrNull()?.GetElementName() ?? interseptedElement?.CategoryObject?.Name;
            return caption;
        }

        internal static string GetSharedParameterCaption(SharedParameterElement parameterElement)
        {
            string? caption = parameterElement?.GetDefinition()?.Name;

            return caption ?? string.Empty;
        }

        // Gets the category name or the element name
        public string GetElementOrCategoryName()
        {
            // Unlike Name, this checks the category before the element and does not check that the
            // element is still valid.
            if (CategoryObject is not null)
            {
                return CategoryObject.Name;
            }

            return Element is not null ? Element.GetElementName() : null;
        }

        public virtual ElementId? GetElementOrCategoryId()
        {
            // The cached id is preferred; the element and category ids are read only when nothing
            // is cached.
            if (ElementId != null)
            {
                return ElementId;
            }

            return Element?.Id ?? CategoryObject?.Id;
        }

        public virtual string GetElementOrCategoryUniqueId()
        {
            if (Element is not null)
            {
                return Element.UniqueId;
            }

            if (CategoryObject is not null)
            {
                // A category has no UniqueId of its own, so its id is looked up as an element in
                // the owning Revit document.
                Element element = DocumentEntityManager?.DocumentWrapper?.GetRevitDocument()?.GetElement(CategoryObject.Id);
                if (element is not null)
                {
                    return element?.UniqueId;
                }
            }

            // Empty string, not null, when neither an element nor a resolvable category is
            // present.
            return string.Empty;
        }

        public override string? ToString()
        {
            // Falls back to the type name from object.ToString when no caption can be built.
            return Caption ?? base.ToString();
        }
    }
}
