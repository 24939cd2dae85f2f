using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using System;
using System.Collections.Generic;
using System.Linq;
using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.NewDocLoader.DocumentLevel
{
    /// <summary>
    /// Holds the property items (RevitEntity) of one Revit document, in one bag per property
    /// type, loaded from the document's elements.
    /// </summary>
    public class RevitDocumentEntityManager : DocumentEntityManagerBase
    {
        public Document RevitDocument { get; }

        public override string ProjectGuid { get; set; }

        public ProjectParameterDetail ProjectParameterDetail { get; private set; }

        public RevitDocumentEntityManager(Document document, PropertyExplorerContext context)
            : base(new RevitDocumentWrapper(document), context)
        {
            RevitDocument = document;
            DocumentObject = document;
            ProjectGuid = document == null ? null : MappingHelper.GetSoapDocumentCookie(document);
        }

        /// <summary>
        /// Gathers the project parameters (type and instance) and the family instances of the
        /// document, which family merging needs.
        /// </summary>
        public override void LoadProjectParameterDetail()
        {
            var detail = new ProjectParameterDetail { MainDocument = RevitDocument };
            var iterator = RevitDocument.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                var name = iterator.Key?.Name;
                if (string.IsNullOrEmpty(name)) continue;
                if (iterator.Current is TypeBinding)
                {
                    var guid = (RevitDocument.GetElement(iterator.Key is InternalDefinition internalDefinition ? internalDefinition.Id : ElementId.InvalidElementId) as SharedParameterElement)?.GuidValue;
                    detail.TypeProjectParameterNames_nameAndIdOrGuid.Add(Tuple.Create(name, guid.HasValue ? (object)guid.Value : (iterator.Key as InternalDefinition)?.Id));
                }
                else
                {
                    detail.InstanceProjectParameterNames.Add(name);
                }
            }
            detail.AllFamilyInstancesInProject = new FilteredElementCollector(RevitDocument).OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>().Select(x => Tuple.Create(x.Id, x)).ToList();
            ProjectParameterDetail = detail;
        }

        public override IPropertyItem AddToEntities_ensureByName(string propertyName, PropertyType propertyType)
        {
            var element = GetMatchingElementFromDocument(RevitDocument, true, new PropertyIdentifier { ItemName = propertyName, PropertyType = (int)propertyType },
                false, false, out _, this, false);
            return element != null ? AddEntityToBag(element, true, false, false) : null;
        }

        public override void EnsureBagIsComplete(PropertyType propertyType, PropertyExplorerUISettings uiSettings, bool addMissingAsInScope, bool skipNamesakes, bool validateForMappingRules, bool loadFamilySharedParameters = true)
        {
            var elements = ElementStore.GetPropertyElementOrCategorysByPropertyType(RevitDocument, true, this, propertyType)?.ToList() ?? new List<object>();
            int i = 0;
            foreach (var element in elements)
            {
                if (GetBagFor(propertyType).Exists((element as Element)?.Id ?? (element as Category)?.Id) == false)
                    AddEntityToBag(element, addMissingAsInScope, false, validateForMappingRules);
                if (i++ % 5 == 0)
                    uiSettings?.SetProgress(null, null, null, null, null, i, elements.Count);
            }
            MarkBagToComplete(propertyType);
        }

        public override void RemoveFromBag(object propertyObject)
        {
            var upi = UniversalPropertyInfo.Create(propertyObject, RevitDocument, false);
            if (upi != null)
                GetBagFor(upi.PropertyType).RemoveItem(upi);
        }

        public override void RemoveFromBag(IPropertyItem propertyItem)
        {
            if (propertyItem?.UPI != null)
                GetBagFor(propertyItem.UPI.PropertyType).RemoveItem(propertyItem.UPI);
        }

        public override void RemoveFromBag(PropertyType propertyType, ElementIdWrapper id)
        {
            if (id?.ElementId != null)
                GetBagFor(propertyType).RemoveItem(id.ElementId);
        }

        public override void RemoveFromBag(PropertyType propertyType, List<ElementIdWrapper> idList)
        {
            idList.ForEach(x => RemoveFromBag(propertyType, x));
        }

        public override void ClearAllElement()
        {
            PropertyItemBags?.ForEach(x => x.ClearAllElement());
        }

        public override IPropertyItem AddEntityToBag(ElementIdWrapper idWrapper, bool markAsInScope, bool validateForMappingRules = true)
        {
            var element = idWrapper?.ElementId == null ? null : RevitDocument.GetElement(idWrapper.ElementId);
            return element != null ? AddEntityToBag(element, markAsInScope, false, validateForMappingRules) : null;
        }

        public override IPropertyItem GetItem(object propertyObject, bool markAsInScope)
        {
            var upi = UniversalPropertyInfo.Create(propertyObject, RevitDocument, false);
            return upi != null ? GetBagFor(upi.PropertyType).GetItem(upi.ElementIdWrapper, markAsInScope, null) : null;
        }

        /// <summary>
        /// Creates the entity of an element (or category) and adds it to the bag of its type;
        /// hard-used items are left out on request.
        /// </summary>
        public override IPropertyItem AddEntityToBag(object propertyObject, bool markAsInScope, bool replaceNamesake, bool validateForMappingRules, bool skipAddingIfHardUsed = false)
        {
            var upi = UniversalPropertyInfo.Create(propertyObject, RevitDocument, true, InvocationContext?.IsIncomingContext == true);
            if (upi == null)
                return null;

            var item = CreateEntity(upi, validateForMappingRules);
            if (item == null || (skipAddingIfHardUsed && item.IsHardUsed))
                return null;

            var addedItem = GetBagFor(upi.PropertyType).AddItem(item, markAsInScope, out _, replaceNamesake, propertyObject);
            if (InitComplted)
                Context?.GuardianPropertyManager?.HandlePropertyAdded(addedItem, markAsInScope);
            return addedItem;
        }

        public override bool EnsureIsValidObject(ElementIdWrapper elementIdWrapper)
        {
            return elementIdWrapper?.ElementId != null && RevitDocument.GetElement(elementIdWrapper.ElementId)?.IsValidObject == true;
        }

        public override IPropertyItem CreateEntity(UniversalPropertyInfo upi, bool validateForMappingRules)
        {
            var item = RevitEntity.Create(Context, upi, validateForMappingRules);
            if (item != null && item.DocumentEntityManager == null)
                item.DocumentEntityManager = this;
            return item;
        }

        /// <summary>
        /// Revit entities are not built from cloud properties.
        /// </summary>
        public override IPropertyItem CreateEntity(UniversalPropertyInfo upi, CloudProperty cloudProperty)
        {
            return CreateEntity(upi, false);
        }

        public override void UpdateEntitiesForChangeRecordAndMapState(bool isMappingBeingProcessed)
        {
            foreach (var item in GetAllPropertyItems(false).Where(x => x.HasProcessingPayload))
            {
                if (item is IHistoryItem historyItem && historyItem.ChangeRecord != null && item is IMappableItem mappableItem)
                {
                    mappableItem.UpdateChangeRecord_MappingInfo(isMappingBeingProcessed);
                    historyItem.ChangeRecord.UsageCount = item.PropertyUsageCount;
                }
            }
        }

        public override void UpdateEntitiesForChangeRecordPostProcessing(IEnumerable<IPropertyItem> propertyItems)
        {
            foreach (var item in propertyItems.OfType<IHistoryItem>().Where(x => x.ChangeRecord != null))
            {
                item.ChangeRecord.UsageCount = (item as IPropertyItem)?.PropertyUsageCount;
            }
        }

        /// <summary>
        /// Points the items whose elements were replaced (old id to new id) at the new elements.
        /// </summary>
        public void HandlePropertyDataObjectReplaced(Document document, List<Tuple<PropertyType, ElementId, ElementId>> oldNewElementIdList)
        {
            foreach (var propertyType in oldNewElementIdList.Select(x => x.Item1).Distinct())
            {
                GetBagFor(propertyType).HandlePropertyDataObjectReplaced(document, oldNewElementIdList.Where(x => x.Item1 == propertyType).ToList());
            }
        }

        /// <summary>
        /// Finds the element of a document that a property identifier names, through the lookup
        /// of its property type.
        /// </summary>
        public static object GetMatchingElementFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool isForDestination, bool ignoreCase,
            out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            numberOfMatchForIgnoreCase = 0;
            if (propertyIdentifier?.PropertyType == null)
                return null;

            var propertyType = (PropertyType)propertyIdentifier.PropertyType.Value;
            switch (propertyType)
            {
                case PropertyType.ExternalFamily:
                    return SoapExternalFamiliesGroupItem.GetMatchingExternalFamilyFromDocument(document, isMainDocument, propertyIdentifier, ignoreCase, out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                case PropertyType.SystemFamily:
                    return SoapSystemFamilyTypesGroupItem.GetMatchingSystemFamilyTypeFromDocument(document, isMainDocument, propertyIdentifier, ignoreCase, out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                case PropertyType.Subcategory:
                    return SoapSubcategoriesGroupItem.GetMatchingSubcategoryFromDocument(document, propertyIdentifier, isForDestination, ignoreCase, out numberOfMatchForIgnoreCase);
                case PropertyType.ViewTemplate:
                    return SoapViewTemplateGroupItem.GetMatchingViewTemplateTypeFromDocument(document, isMainDocument, propertyIdentifier, ignoreCase, out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
                case PropertyType.SharedParameter:
                    return SoapSharedParametersGroupItem.GetMatchingElementFromDocument(document, propertyIdentifier.ItemName);
                default:
                    return SoapInterceptedItemBase<Element>.GetMatchingLeafTypeFromDocument(propertyType, document, isMainDocument, propertyIdentifier, ignoreCase, out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
            }
        }
    }
}
