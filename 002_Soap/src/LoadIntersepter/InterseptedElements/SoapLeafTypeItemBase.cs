using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.Extensions;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.VisualHierarchy;
using MelreNix.Model;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Base of the property types whose elements are leaves straight under the top node (view
    /// filters, load classifications): one element per caption, matched by name.
    /// </summary>
    public abstract class SoapLeafTypeItemBase<PrimaryElementType> : SoapInterceptedItemBase<PrimaryElementType> where PrimaryElementType : Element
    {
        public PropertyHierarchyItem VisualTree { get; set; }

        public override bool Append(IPropertyItem entity)
        {
            if (entity?.UPI != null && ReflectionUtils.Is(entity.UPI.Type, typeof(PrimaryElementType))
                && !Dependencies.Any(x => string.Equals(x.Caption, entity.Caption)))
            {
                AddDependency(entity);
                return true;
            }
            return false;
        }

        public override void Append(IEnumerable<IPropertyItem> entities)
        {
            foreach (var entity in entities)
            {
                Append(entity);
            }
        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            Dependencies.Remove(propertyItem);
            (Parent as IPropertyTreeRoot)?.RemoveEmptyDependencies();
            propertyItem.PropagateToParents();
        }

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            return Dependencies.OfType<IPropertyItem>();
        }

        /// <summary>
        /// Leaf types have no family parent groups.
        /// </summary>
        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems() => Enumerable.Empty<IPropertyBaseItem>();

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return GetElementIdsForCleanup(GetFlatListOfElementEntities(), processingResult, PropertyType.Value);
        }

        /// <summary>
        /// The ids of the entities of the given type that are neither allowed nor mapped; each is
        /// also recorded as deleted in the result when one is given.
        /// </summary>
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entities, ProcessingResult processingResult, PropertyType propertyType)
        {
            var returningList = new List<ElementId>();
            foreach (var item in entities)
            {
                if (item != null && !item.GetIsAllowed() && !item.IsMapped && item.UPI != null && item.PropertyType == propertyType)
                {
                    returningList.Add(item.UPI.ElementIdWrapper.ElementId);
                    processingResult?.DeletedItems.Add(item);
                }
            }
            return returningList;
        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            var mappingForAssignment = entityMappingWorkingSet.GetMappingForAssignment()
                .Where(x => !(x.IsDeleted ?? false) && x.SourcePropertyIdentifier?.PropertyType != null
                            && x.SourcePropertyIdentifier.PropertyType == (int?)PropertyType)
                .ToList();

            var allItems = propertyItems ?? GetFlatListOfElementEntities();

            foreach (var mapping in mappingForAssignment)
            {
                var name = mapping.SourcePropertyIdentifier?.ItemName;
                if (string.IsNullOrEmpty(name))
                    continue;

                foreach (var entity in allItems.Where(x => (ignorePrevMappingContainer || x.MappingContainer == null) && x.Name == name).ToList())
                {
                    entityMappingWorkingSet.ApplyMappingToEntity(entity, mapping);
                }
            }
        }

        /// <summary>
        /// Applies the mappings of the given leaf-type entities: a mapped element is replaced by
        /// its existing destination and deleted (kept when a read-only usage holds it), renamed
        /// when the destination does not exist, or deleted when it has no destination.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessSuppliedMappingForLeafType(PropertyType propertyType,
            IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext,
            Document document, bool isMainDocument, bool incomingOnly)
        {
            var dem = processingContext.DocumentEntityManager;
            var details = new PropertyItemProcessingDetails();
            var modifiedSomething = false;

            foreach (var item in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                var sourceElement = isMainDocument
                    ? item.GetDataObject() as Element
                    : GetMatchingLeafTypeElementFromDocument(propertyType, document, item.Name) as Element;
                Element destElement = null;

                if (item.IsMapped && sourceElement != null)
                {
                    var destPI = item.MappingContainer.MappingInfo?.DestinationPropertyIdentifier;
                    if (item.MappingContainer.MappingInfo != null)
                    {
                        var rei = RelatedElementInfo.Create(document, sourceElement, true, null, null, true);
                        var isParentOfLock = item?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(rei)?.HasAnyReadonlyUsage == true;

                        if (destPI != null)
                        {
                            destElement = (GetMatchingLeafTypeFromDocument(propertyType, document, isMainDocument, destPI, false, out _, null, false)
                                           ?? GetMatchingLeafTypeFromDocument(propertyType, document, isMainDocument, destPI, true, out _, null, false)) as Element;

                            if (sourceElement.Id == destElement?.Id)
                                destElement = null;

                            if (destElement != null)
                            {
                                details.AllDestinationIdList.Add(destElement.Id.GetIdValue());
                                RevitKBManager.CheckAndReplace(propertyType, processingContext, document, isMainDocument, incomingOnly, sourceElement, destElement);

                                if (sourceElement.IsValidObject)
                                {
                                    if (isParentOfLock)
                                    {
                                        details.ModifiedItems.Add(item);
                                    }
                                    else
                                    {
                                        document.Delete(sourceElement.Id);
                                        details.DeletedItems.Add(item);
                                    }
                                    modifiedSomething = true;
                                }
                            }
                            else
                            {
                                sourceElement.Name = destPI.ItemName;
                                details.ModifiedItems.Add(item);
                                modifiedSomething = true;
                            }
                        }
                        else if (sourceElement.IsValidObject)
                        {
                            document.Delete(sourceElement.Id);
                            details.DeletedItems.Add(item);
                            modifiedSomething = true;
                        }
                    }
                }

                var elementToProcess = destElement?.IsValidObject == true ? destElement : sourceElement;
                if (elementToProcess?.IsValidObject == true && isMainDocument)
                {
                    item.AdditionalProcessingPayload?.Invoke(elementToProcess, dem.DocumentWrapper);
                }
            }

            details.HasMappingEdits = modifiedSomething;
            return details;
        }

        /// <summary>
        /// Compares each intercepted entity (one per name) with the candidate elements and returns
        /// the entities with the elements equal to them.
        /// </summary>
        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateLeafType(PropertyType propertyType,
            IEnumerable<Element> sourceElements, DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IPropertyItem> interseptedEntities, bool incomingOnly, ProgressViewHelper ProgressHelper,
            Func<double, bool?> continueScanningCheckFunc = null)
        {
            var returningDictionary = new Dictionary<IPropertyItem, List<object>>();
            var allDuplicateCheckedIds = new HashSet<long>();
            var skipOnSecondDuplicate = documentEntityManager?.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;

            var candidates = sourceElements?.GroupBy(x => x.Name).Select(y => y.First()).ToList();
            var entities = interseptedEntities.GroupBy(x => x.Name).Select(y => y.First()).ToList();
            if (candidates == null || !candidates.Any() || !entities.Any())
                return returningDictionary;

            var currentCount = 0;
            foreach (var entity in entities)
            {
                if (ProgressHelper?.IsCancelledByUser() == true)
                    break;

                currentCount++;
                if (continueScanningCheckFunc != null && continueScanningCheckFunc((double)currentCount / entities.Count) == false)
                    break;

                if (!allDuplicateCheckedIds.Contains(entity.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                {
                    var toCompare = candidates.Where(x => x.Id != entity.UPI.ElementIdWrapper.ElementId && !allDuplicateCheckedIds.Contains(x.Id.GetIdValue()));
                    FindMatchingDuplicates(entity, toCompare, returningDictionary, propertyType, ProgressHelper, skipOnSecondDuplicate, allDuplicateCheckedIds);
                }
                else
                {
                    AddScannedDuplicateElements(returningDictionary, entity, propertyType);
                    if (skipOnSecondDuplicate)
                        break;
                }

                if (skipOnSecondDuplicate && returningDictionary.Count(x => x.Value.Count > 0) > 1)
                    break;
            }

            return returningDictionary;
        }
    }
}
