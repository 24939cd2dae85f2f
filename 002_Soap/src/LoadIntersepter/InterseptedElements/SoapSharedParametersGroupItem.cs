/*
 * Sorts shared parameter items into groups by their parameter data type and applies stored mapsets
 * to the items that match. It then processes those mappings against a Revit document by creating,
 * replacing or deleting SharedParameterElements. Append builds a two-level tree: each group under
 * this node is labelled with a data type and holds the parameter items.
 * GetFlatListOfElementEntities flattens that tree again, and cleanup, mapping application and
 * hard-use marking all read that flat list. ProcessMappingSharedParameter acts only on items that
 * carry a processing payload and a MappingInfo. In family documents it swaps parameters through
 * FamilyManager.ReplaceParameter; in other documents it creates a new SharedParameterElement from
 * an external definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.VisualHierarchy;
using MelreNix.Model;
using Autodesk.Revit.DB;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Root node for shared parameters. Its Dependencies are group items, one per data type
    /// caption, and each group's own Dependencies are the parameter items, so the tree is always
    /// exactly two levels deep.
    /// </summary>
    public class SoapSharedParametersGroupItem : SoapInterceptedItemBase<SharedParameterElement>, IConcretePropertyTypeGroupItem
    {
        /// <summary>
        /// Backing field for VisualTree; the setter raises OnVisualTreeReceived only when the value
        /// actually changes.
        /// </summary>
        private PropertyHierarchyItem _visualTree;

        public SoapSharedParametersGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.SharedParameter;
            AcquireImageAndName();
        }

        public PropertyHierarchyItem VisualTree
        {
            get { return _visualTree; }
            set
            {
                // Returning early on an equal value stops a redundant notification when the same
                // tree is assigned again.
                if (Equals(_visualTree, value)) return;
                _visualTree = value;
                OnVisualTreeReceived(nameof(VisualTree));
            }
        }

        /// <summary>
        /// Returns true only when the item wraps a SharedParameterElement whose definition has a
        /// data type, and no item with the same caption and tooltip is already in that data type's
        /// group. Items that are not shared parameters, or that have no definition, return false
        /// and are not added.
        /// </summary>
        public override bool Append(IPropertyItem entity)
        {
            var element = entity.GetDataObject() as SharedParameterElement;
            var paramForgeTypeId = element?.GetDefinition()?.GetDataType();
            if (element != null && paramForgeTypeId != null)
            {
                // Parameters whose data types produce the same label share one group, because
                // GetOrCreateGroupItem reuses a group that already has that caption.
                var groupCaption = RevitUtils.GetLabelForParameterType(paramForgeTypeId);
                var group = GetOrCreateGroupItem(groupCaption);
                // There is a risk of one shared parameter being in a dependency group and also exists directly under shared parameter group
                if (!group.Dependencies.Any(x => string.Equals(x.Caption, entity.Caption) && string.Equals(x.CaptionAnnotationTooltip, entity.CaptionAnnotationTooltip)))
                {
                    group.AddDependency(entity);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each entity's result is discarded, so duplicates and non-shared-parameter items are
        /// skipped without any signal.
        /// </summary>
        public override void Append(IEnumerable<IPropertyItem> entities)
        {
            foreach (var entity in entities)
            {
                Append(entity);
            }
        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            // Iterates over a ToList copy because groups can be removed from Dependencies inside
            // the loop, which would otherwise invalidate the enumeration.
            foreach (var dep in Dependencies.ToList())
            {
                if (dep.Dependencies.Contains(propertyItem))
                {
                    dep.Dependencies.Remove(propertyItem);
                    // A group emptied by this removal is dropped, so no caption stays behind with
                    // no parameters in it.
                    if (!dep.Dependencies.Any())
                    {
                        Dependencies.Remove(dep);
                    }
                }
            }

            (Parent as IPropertyTreeRoot)?.RemoveEmptyDependencies();
            // Cleanup runs in order: the root first removes any empty dependencies, then the
            // removed item propagates the change to its parents.
            propertyItem.PropagateToParents();
        }

        /// <summary>
        /// The flag is not read. The result is always the second level of the tree (groups →
        /// parameters), and OfType drops any dependency that is not an IPropertyItem.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            return Dependencies.SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        public override void AcquireImageAndName()
        {
            // Relative pack URI to an image resource; the caption comes from the property type set
            // in the constructor.
            Image = new BitmapImage(new Uri(@"/Guardian;component/Resources/SharedParameter16.png", UriKind.Relative));
            Caption = GetTopNodeCaptionByPropertyType(PropertyType);
        }

        /// <summary>
        /// Decides which parameter elements can be removed; it does not delete anything itself. An
        /// item is skipped when it is null, allowed, mapped or has no UPI. An item whose element
        /// has a read-only usage relation is kept and listed in ModifiedItems. Every other item's
        /// id goes into the returned list and the item is recorded in DeletedItems.
        /// </summary>
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToCleanup, ProcessingResult processingResult)
        {
            var idsToRemoveFromRevit = new List<ElementId>();
            // The Revit document is resolved once, from the first entity's context. If that chain
            // yields null, every item is skipped and an empty list is returned.
            var document = (entitiesToCleanup?.FirstOrDefault())?.Context?.DocumentEntityManager?.DocumentWrapper?.GetRevitDocument();
            foreach (var p in entitiesToCleanup)
            {
                if (p is null || p.GetIsAllowed() || p.IsMapped || p.UPI == null || document is null)
                {
                    continue;
                }
                var relatedElementInfo = RelatedElementInfo.Create(document, p.GetElementOrCategoryId());
                var relationOverview = p?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(relatedElementInfo);
                // Comparing with true treats a missing relation overview as having no read-only
                // usage.
                if (relationOverview?.HasAnyReadonlyUsage == true)
                {
                    processingResult.ModifiedItems.Add(p);
                    continue;
                }
                
                idsToRemoveFromRevit.Add(p.GetElementOrCategoryId());
                processingResult?.DeletedItems.Add(p);
            }
            return idsToRemoveFromRevit;
        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            // The instance overload collects this node's flattened parameter items and passes them
            // to the static overload.
            var entitiesToCleanup = GetFlatListOfElementEntities();
            return GetElementIdsForCleanup(entitiesToCleanup, processingResult);
        }
        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {

            // A mapping info matches when it is not marked deleted (null counts as not deleted)
            // and its source property type equals this node's SharedParameter type.
            bool IsSameType(Models.MappingInfo x) => x.IsDeleted != true
                                && x.SourcePropertyIdentifier?.PropertyType != null
                                && x.SourcePropertyIdentifier?.PropertyType == (int)PropertyType;

            var shareParam_mapsets = entityMappingWorkingSet.GetMappingForAssignment().Where(IsSameType);

            // When no items are passed in, the whole flattened tree is the set of candidates.
            var propertyItemsList = propertyItems ?? GetFlatListOfElementEntities(true);

            foreach (var mapset in shareParam_mapsets)
            {
                var shareParamForgeTypeId = mapset.SourcePropertyIdentifier?.ItemForgeTypeId;
                // Mapsets with no source ForgeTypeId are skipped. Mapsets with no GUID leave
                // applicableSharedParams null, so they match no items.
                if (string.IsNullOrEmpty(shareParamForgeTypeId)) continue;
                var sharedParamGuid = mapset.SourcePropertyIdentifier?.GuidValue;
                List<IPropertyItem> applicableSharedParams = null;
                if (!string.IsNullOrEmpty(sharedParamGuid))
                {
                    // An item qualifies when its UPI type is SharedParameterElement, its GUID
                    // equals the mapset's GUID exactly, and its ForgeTypeId matches by name. For
                    // example, with ignorePrevMappingContainer false, an item that already has a
                    // MappingContainer is excluded whatever its GUID; with true, that item can be
                    // mapped again.
                    applicableSharedParams = (
                        from item in propertyItemsList
                        where !ignorePrevMappingContainer && item.MappingContainer != null
                            ? false
                            : ReflectionUtils.Is(item.UPI.Type, typeof(SharedParameterElement))
                                && string.Equals(item.UPI?.SharedParameterGuid, sharedParamGuid)
                                && SameForgeTypeIdOrNameOrUom_sharedParam(item.UPI, shareParamForgeTypeId)
                        select item
                        ).ToList();
                }

                if (applicableSharedParams is not null)
                {
                    foreach (var sharedParam in applicableSharedParams)
                    {
                        entityMappingWorkingSet.ApplyMappingToEntity(sharedParam, mapset);
                        // If several items match one mapset, each pass overwrites these identifier
                        // fields, so the last matched item's info and GUID remain.
                        mapset.SourcePropertyIdentifier.SharedParameterInfo = sharedParam.UPI.SharedParameterInfo; // so that we can retrieve the guid by guid
                        mapset.SourcePropertyIdentifier.GuidValue = sharedParam.UPI.SharedParameterGuid;// so that we can retrieve the mapping by guid, we wont need this guid below
                        (sharedParam as RevitEntity)?.EntityBehavior?.UpdateRelationDetailsForConstraintsDependentOnMapping();
                    }
                }
            }
        }

        /// <summary>
        /// For each item that has a payload and a MappingInfo, this finds the source element, then
        /// finds or creates the destination and moves stored values to it. In the main document it
        /// also removes the source. The returned details collect the ids of added and destination
        /// elements, plus deleted and modified items.
        /// </summary>
        private static PropertyItemProcessingDetails ProcessMapping(
            IEnumerable<IPropertyItem> entitiesToProcess,
            PropertyProcessingContext processingContext,
            Document document,
            bool isMainDocument,
            bool incomingOnly,
            DocumentPropertyValueStore documentPropertyValueStore = null,
            DocumentPropertyValueStore freshFamilyStore = null)
        {
            var processingDetails = new PropertyItemProcessingDetails();
            var hasMappingEdits = false;
            foreach (var paramElem in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                var mappingInfo = paramElem.MappingContainer?.MappingInfo;
                if (null == mappingInfo)
                    continue;

                
                // In a family document, a transitive mapping whose source and destination both
                // exist as shared family parameters is left untouched, and it does not count as a
                // mapping edit.
                if (HasSharedParameterMappingConflict(document, isMainDocument, paramElem))
                    continue;

                // In the main document the source is the item's own element. Otherwise the source
                // is found in the given document by the item's GUID, and stays null if no element
                // there carries that GUID.
                var sourceElement = isMainDocument
                        ? (paramElem.GetRevitElement() as SharedParameterElement)
                        : GetMatchingElementFromDocumentByGuid(document, paramElem.UPI.SharedParameterGuid);

                var hasReadonlyRelationsForSource = false;
                if (null != sourceElement && isMainDocument)
                {
                    var relatedElementInfo = RelatedElementInfo.Create(document, sourceElement);
                    var relationOverview = paramElem?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(relatedElementInfo);

                    // Read-only relations are checked only for the main document, because only
                    // there is the source deleted below.
                    hasReadonlyRelationsForSource = relationOverview?.HasAnyReadonlyUsage == true;
                }


                // An item with no source element is skipped entirely: nothing is recorded and
                // hasMappingEdits is not set for it.
                if (null != sourceElement)
                {
                    var destCachedIdentifier = paramElem?.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier;
                    var destDefinitionInfo = destCachedIdentifier?.SharedParameterInfo;

                    // GetMatchingElementFromDocumentByGuid returns null for an empty GUID, which
                    // sends the code into the create branch.
                    var destElement = GetMatchingElementFromDocumentByGuid(document, paramElem?.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier?.GuidValue);
                    // A Clean action skips creation, replacement and value handling, but the
                    // main-document deletion below still runs.
                    if (mappingInfo?.ActionType != MappingAction.Clean)
                    {
                        if (null == destElement)
                        {
                            // A destination can be created only from cached definition info.
                            // Without that info, destElement stays null and the values are later
                            // restored under the source name.
                            if (null != destDefinitionInfo)
                            {
                                var externalDef = RevitUtils.SharedParams.CreateNewDefinition(document.Application, destCachedIdentifier.ItemName, destDefinitionInfo) as ExternalDefinition;
                                if (externalDef is not null)
                                {
                                    // In a family the source's family parameter is replaced by the
                                    // new definition. In a project a new element is created and
                                    // its id recorded as added.
                                    if (document.IsFamilyDocument)
                                    {
                                        var newSharedParamInFamily = ReplaceFamilyParameter(document, processingDetails, sourceElement, destDefinitionInfo, externalDef);
                                        if (null != newSharedParamInFamily)
                                        {
                                            destElement = newSharedParamInFamily;
                                        }
                                    }
                                    else
                                    {
                                        //when shared parameters like Mark get into poroject stay default, but we need to update their value in project
                                        destElement = SharedParameterElement.Create(document, externalDef);
                                        processingDetails.AddedItemIds.Add(destElement.Id);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // If there is already a destination shared parameter method in Fm, we need to replace it with mapping
                            var externalDef = RevitUtils.SharedParams.CreateNewDefinition(document.Application, destCachedIdentifier.ItemName, destDefinitionInfo) as ExternalDefinition;

                            if (externalDef is not null && document.IsFamilyDocument)
                            {
                                var newSharedParamInFamily = ReplaceFamilyParameter(document, processingDetails, sourceElement, destDefinitionInfo, externalDef);
                                if (null != newSharedParamInFamily)
                                {
                                    destElement = newSharedParamInFamily;
                                }
                            }
                        }

                        if (null != destElement)
                        {
                            // Destination ids are collected as raw id values, whether the
                            // destination was found or created.
                            processingDetails.AllDestinationIdList.Add(destElement.Id.GetIdValue());
                        }

                        // Runs even when destElement is null, so the knowledge base also sees
                        // mappings that yielded no destination.
                        RevitKBManager.CheckAndReplace(MelreNix.Model.PropertyType.SharedParameter, processingContext, document, isMainDocument, incomingOnly, sourceElement, destElement);
                        if (null != destElement)
                        {
                            if (null != documentPropertyValueStore)
                            {
                                // Stored values keyed by the source GUID are rewritten to the
                                // destination's GUID and name.
                                var mappedValues = documentPropertyValueStore?.ValueInfoList?.Where(x =>
                                    string.Equals(x.SharedParamGuid, paramElem.UPI.SharedParameterGuid));

                                mappedValues?.ToList()?.ForEach(x => x.ReplaceVaue(document,
                               paramElem.UPI.SharedParameterGuid, destElement.GuidValue.ToString(),
                               destElement.Name
                            ));
                            }
                        }
                        else if (documentPropertyValueStore?.ValueInfoList != null)
                        {
                            // With no destination, the stored values keyed by the source GUID are
                            // restored under the source parameter's name.
                            foreach (var valueInfo in documentPropertyValueStore?.ValueInfoList?.Where(x => string.Equals(x.SharedParamGuid, paramElem.UPI.SharedParameterGuid)))
                            {
                                valueInfo.RestoreVaue(document, paramElem.UPI.Name);
                            }
                        }
                    }
                    if (isMainDocument)
                    {
                        if (null != destElement)
                        {
                            // The source is kept and reported as modified when a read-only
                            // relation uses it; otherwise it is deleted from the document and
                            // reported as deleted.
                            if (hasReadonlyRelationsForSource)
                                processingDetails.ModifiedItems.Add(paramElem);
                            else
                            {
                                document.Delete(paramElem.GetElementOrCategoryId());
                                processingDetails.DeletedItems.Add(paramElem);
                            }
                        }
                        else
                        {
                            // No destination was found or created, so the source is deleted
                            // unless a read-only relation uses it; its stored values were already
                            // restored under the source name a few lines above.
                            if (hasReadonlyRelationsForSource)
                                processingDetails.ModifiedItems.Add(paramElem);
                            else
                            {
                                document.Delete(paramElem.GetElementOrCategoryId());
                                processingDetails.DeletedItems.Add(paramElem);
                            }
                        }
                    }
                    // Set for every item that reached this point with a source element, including
                    // Clean actions.
                    hasMappingEdits = true;
                }
            }
            processingDetails.HasMappingEdits = hasMappingEdits;
            return processingDetails;
        }

        /// <summary>
        /// Swaps the shared family parameter whose GUID matches the source for the destination
        /// definition, keeping its instance or type setting. Returns the new
        /// SharedParameterElement, or null if no matching family parameter exists or the
        /// replacement returns null.
        /// </summary>
        private static SharedParameterElement ReplaceFamilyParameter(Document document, PropertyItemProcessingDetails processingDetails, SharedParameterElement sourceElement, SharedParameterInfo destDefinitionInfo, ExternalDefinition destExternalDefinition)
        {
            var familyParameter = document.FamilyManager.GetParameters().Where(x => x.IsShared).FirstOrDefault((x => string.Equals(x.GUID.ToString(), sourceElement.GuidValue.ToString())));
            SharedParameterElement destElement = null;
            if (null != familyParameter)
            {
                //equal -> use new guid, rename & replce the old parameter
                if (string.Equals(sourceElement.Name, destExternalDefinition.Name))
                {
                    // When source and destination share a name, the parameter is first turned into
                    // a non-shared family parameter named after a fresh GUID. This way the old
                    // name is no longer on the family when the same-named destination definition
                    // is applied in the second call.
                    var newGuid = Guid.NewGuid().ToString();
                    var isInstance = familyParameter.IsInstance;
                    // The first call keeps the family parameter's own group; the second uses the
                    // source definition's group.
                    var replacedFamilyParameter = (document.FamilyManager?.ReplaceParameter(familyParameter, newGuid, familyParameter.Definition.GetGroupTypeId(), isInstance));
                    var newSharedParamInFamily = (document.FamilyManager?.ReplaceParameter(replacedFamilyParameter, destExternalDefinition, sourceElement.GetDefinition().GetGroupTypeId(), isInstance));

                    if (null != newSharedParamInFamily)
                    {
                        destElement = document.GetElement(newSharedParamInFamily.Id) as SharedParameterElement;
                        processingDetails.AddedItemIds.Add(newSharedParamInFamily.Id);
                    }
                }
                else //if differ replace theold parameter
                {
                    // With different names, a single replacement is enough, because the two
                    // definitions cannot clash by name.
                    var newSharedParamInFamily = (document.FamilyManager?.ReplaceParameter(familyParameter, destExternalDefinition, sourceElement.GetDefinition().GetGroupTypeId(), familyParameter.IsInstance));
                    if (null != newSharedParamInFamily)
                    {
                        destElement = document.GetElement(newSharedParamInFamily.Id) as SharedParameterElement;
                        processingDetails.AddedItemIds.Add(newSharedParamInFamily.Id);
                    }
                }
            }
            return destElement;
        }
        /// <summary>
        /// Reports a conflict only for a family document holding a mapped item with a transitive
        /// mapping, where both the source and destination elements are found and both exist as
        /// shared family parameters. Outside the main document the source is found by its GUID. In
        /// both cases the destination is accepted only if a shared family parameter carries its
        /// GUID.
        /// </summary>
        public static bool HasSharedParameterMappingConflict(Document familyDocument, bool isMainDocument, 

            IPropertyItem mappedPropertyItem)
        {
            if (familyDocument.IsFamilyDocument && mappedPropertyItem.IsMapped
                && mappedPropertyItem.MappingContainer.IsTransitiveMapping)
            {
                var sourcePropIdent =  mappedPropertyItem.MappingContainer?.MappingInfo?.SourcePropertyIdentifier;
                var destPropIdent = mappedPropertyItem.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier;

                SharedParameterElement sourceElement;
                SharedParameterElement destElement;

                if (isMainDocument)
                {
                    sourceElement = mappedPropertyItem.GetRevitElement() as SharedParameterElement;
                    destElement = GetMatchingElementFromDocumentByGuid_fromFamilyParameters(familyDocument, destPropIdent.GuidValue);
                }
                else
                {
                    sourceElement = GetMatchingElementFromDocumentByGuid(familyDocument, sourcePropIdent.GuidValue);
                    destElement = GetMatchingElementFromDocumentByGuid_fromFamilyParameters(familyDocument, destPropIdent.GuidValue);
                }

                if (sourceElement != null && destElement != null   && hasParaeterInFamilyManager(familyDocument, sourceElement) && hasParaeterInFamilyManager(familyDocument, destElement)) return true;
            }
            return false;
        }

        private static bool hasParaeterInFamilyManager(Document famDoc, SharedParameterElement sharedParameter)
        {
            // False for a null parameter, or for a document that is invalid or not a family. True
            // when FamilyManager has a shared parameter with the same GUID string.
            if (null != sharedParameter && famDoc?.IsValidObject == true && famDoc.IsFamilyDocument) 
            {
                FamilyManager familyManager = famDoc.FamilyManager;
                if (null != familyManager && familyManager.Parameters.OfType<FamilyParameter>().FirstOrDefault(x=>   x.IsShared  && string.Equals(x.GUID.ToString(), sharedParameter.GuidValue.ToString())) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exact, case-sensitive name match against every SharedParameterElement in the document,
        /// returning the first match. Returns null for a null or empty name or when nothing
        /// matches.
        /// </summary>
        public static SharedParameterElement GetMatchingElementFromDocument(Document document, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return (from SharedParameterElement x in new FilteredElementCollector(document).WherePasses(new ElementClassFilter(typeof(SharedParameterElement)))
                    where string.Equals(RevitUtils.GetElementName(x), name)
                    select x).FirstOrDefault();
        }

        /// <summary>
        /// In a non-family document this simply calls the GUID lookup. In a family document the
        /// element is returned only if a shared family parameter has this GUID (compared
        /// case-insensitively); the element lookup itself then runs with its own exact comparison.
        /// </summary>
        public static SharedParameterElement GetMatchingElementFromDocumentByGuid_fromFamilyParameters(Document document, string guid)
        {
            var foundSharedParamOnFamilyDoc = false;
            if (document.IsFamilyDocument)
            {
                var allFamilyParams = document.FamilyManager.GetParameters();
                if (allFamilyParams.FirstOrDefault(x => x.IsShared && string.Equals(x.GUID.ToString(), guid, StringComparison.OrdinalIgnoreCase)) is not null)
                {
                    foundSharedParamOnFamilyDoc = true;
                }

            }
            else
            {
                return GetMatchingElementFromDocumentByGuid(document, guid);
            }
            if (foundSharedParamOnFamilyDoc)
            {
                return GetMatchingElementFromDocumentByGuid(document, guid);
            }
            return null;

        }

        /// <summary>
        /// Compares against Guid.ToString(), whose default form is lowercase and hyphenated, with
        /// an exact ordinal match. The given string must therefore be in that form to match; null
        /// or empty returns null.
        /// </summary>
        public static SharedParameterElement GetMatchingElementFromDocumentByGuid(Document document, string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return null;
            return (from SharedParameterElement x in new FilteredElementCollector(document).WherePasses(new ElementClassFilter(typeof(SharedParameterElement)))
                    where string.Equals( x.GuidValue.ToString() , guid)
                    select x).FirstOrDefault();
        }

        public static PropertyItemProcessingDetails ProcessMappingSharedParameter(
            IEnumerable<IPropertyItem> entitiesToProcess,
            PropertyProcessingContext processingContext,
            Document document,
            bool isMainDocument,
            bool incomingOnly,
            DocumentPropertyValueStore documentPropertyValueStore = null,
            DocumentPropertyValueStore freshFamilyStore = null)
        {
            // Public entry point that only passes every argument on to ProcessMapping.
            return ProcessMapping(entitiesToProcess, processingContext, document, isMainDocument, incomingOnly, documentPropertyValueStore, freshFamilyStore);
        }

        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            return null;
        }

        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            return null;
        }

        /// <summary>
        /// A lazy iterator: nothing runs, including mapping removal, until the caller enumerates
        /// it. It yields nothing unless the parent is a ContentLoader. Each item with an invalid
        /// name has its mapping removed and is flagged as hard-used; the item is yielded with
        /// whether a mapping was deleted.
        /// </summary>
        public override IEnumerable<Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList)
        {
            if (Parent is not ContentLoader) yield break;
            if (limitedList is null)
            {
                // With no list, every flattened parameter is checked with ValidateName.
                foreach (var entity in GetFlatListOfElementEntities())
                {
                    if (!RevitUtils.ValidateName(entity.Name))
                    {
                        var mappingDeleted = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(entity);
                        ((IPropertyBaseItem)entity).IsHardUsed_Rules = true;
                        yield return new Tuple<IPropertyItem, bool>(entity, mappingDeleted);
                    }
                }
            }
            else
            {
                // With a list, only items of this node's property type are checked, and their
                // names are validated with IsValidRevitName for that type.
                foreach (var shardParamElement in limitedList.Where(x => x.PropertyType == PropertyType))
                {
                    if (null == shardParamElement) continue;
                    var element = shardParamElement;
                    if (RevitUtils.IsValidRevitName(element.Name, PropertyType)) continue;
                    var mappingDeleted = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(element);
                    element.IsHardUsed_Rules = true;
                    yield return new Tuple<IPropertyItem, bool>(shardParamElement, mappingDeleted);
                }
            }
            
        }

        /// <summary>
        /// The purpose of this function is to check if the specified mapping info has matching ForgeTypeIds
        /// </summary>
        internal static bool SameForgeTypeIdOrNameOrUom_sharedParam(UniversalPropertyInfo upi, string sharedParamForgeTypeId)
        {
            // Two null ids count as a match. Two non-null ids match when NameEquals holds for
            // them. Exactly one null, or non-null ids that differ, gives false.
            if (upi?.SharedParameterForgeTypeId == null && sharedParamForgeTypeId == null)
            {
                return true;
            }

            if (upi?.SharedParameterForgeTypeId != null && sharedParamForgeTypeId != null && upi.SharedParameterForgeTypeId.NameEquals(new ForgeTypeId(sharedParamForgeTypeId)))
            {
                return true;
            }

            return false;
        }

    }
}
