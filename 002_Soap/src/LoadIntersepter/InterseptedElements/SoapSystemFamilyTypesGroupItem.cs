/*
 * Sorts system family types (element types that are not family symbols) into a tree of groups
 * under this root item, and applies each type's mapping decision to a Revit document. A mapped
 * type has its usages replaced by the destination type, an unmatched type is renamed, and a type
 * with no destination is deleted. Instance calls that need shared group logic go through a
 * behavior object created on first use. Static helpers process mapping lists, collect disallowed
 * unmapped types for cleanup, scan for duplicate types and list names already in use.
 * ProcessMapping handles rename candidates in a pass of their own, then the rest, and combines the
 * two results. The viewport step commits and restarts the caller's transaction, so that
 * transaction must already be started when processing runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.VisualHierarchy;


namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Root group for system family types; its direct children are level-1 groups or level-2
    /// groups, and the type entities sit beneath those.
    /// </summary>
    public class SoapSystemFamilyTypesGroupItem : SoapInterceptedItemBase<ElementType>, IConcretePropertyTypeGroupItem
    {
        /// <summary>
        /// Items are appended in order and each one's bool result is discarded, so skipped or
        /// already present entities are dropped without notice.
        /// </summary>
        public override void Append(IEnumerable<IPropertyItem> interseptedSystemTypeEntities)
        {
            foreach (IPropertyItem systemTypeEntity in interseptedSystemTypeEntities)
            {
                Append(systemTypeEntity);
            }
        }

        /// <summary>
        /// Returns true only when the entity was newly attached under its level-2 group. It returns
        /// false when the id does not resolve to an ElementType, when the organizational parent is
        /// marked Skip, or when an equal identifier is already there.
        /// </summary>
        public override bool Append(IPropertyItem systemTypeEntity)
        {
            // The element is read through this item's own DocumentEntityManager, while the
            // organizational parent below is worked out against the document of the entity's
            // context.
            ElementType elementType =
                DocumentEntityManager.DocumentWrapper.GetRevitDocument()
                .GetElement(systemTypeEntity.UniversalPropertyInfo.ElementIdWrapper.ElementId) as ElementType;

            if (elementType != null)
            {
                var organizationalParent = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(
                        elementType,
                        systemTypeEntity.Context.DocumentEntityManager.DocumentWrapper.GetRevitDocument());

                if (!organizationalParent.Skip)
                {
                    SoapGroupItem parentGroup = null;

                    // With no level-1 parent, the level-2 group hangs directly under this root,
                    // giving a shallower tree.
                    if (organizationalParent.Level1Parent != null)
                    {
                        parentGroup = GetOrCreateGroupItem(organizationalParent.Level1Parent, null);
                    }
                    else
                    {
                        parentGroup = this;
                    }

                    var second = GetOrCreateGroupItem(organizationalParent.Level2Parent, parentGroup);
                    // Each append overwrites this with the category of the latest type; it is null
                    // when the type has no category.
                    second.additionalInfo_categoryId = elementType.Category?.Id?.GetIdValue();

                    // Children that are not IPropertyItem, or have a null UPI, are filtered out
                    // before the comparison; AreConceptuallyEqual is called with false as its
                    // second argument.
                    if (!second.Dependencies.Select(x => (x as IPropertyItem)?.UPI)
                        .WhereNN().Any(ps => ps.AsPropertyIdentifier().AreConceptuallyEqual(systemTypeEntity.UPI.AsPropertyIdentifier(), false)))
                    {
                        second.AddDependency(systemTypeEntity);
                    
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Detaches the item from its parent group, drops that parent from the grandparent once it
        /// is empty, and lets a root grandparent prune its other empty groups. Only then is the
        /// change propagated upward; the item must implement IMappableItem, or the final cast
        /// throws.
        /// </summary>
        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                var parent = propertyItem.Parent;
                var itemParent = parent;
                itemParent?.Dependencies.Remove(propertyItem);

                var parentOfParent = parent.Parent;

                // Only the direct parent is pruned here, and only when a grandparent exists to
                // remove it from.
                if (!parent.Dependencies.Any() && parentOfParent != null)
                {
                    parentOfParent.Dependencies.Remove(parent);
                }

                if (parentOfParent is IPropertyTreeRoot parentPropertyItemTreeRoot)
                {
                    parentPropertyItemTreeRoot.RemoveEmptyDependencies();
                }

                ((IMappableItem)propertyItem).PropagateToParents();
            }
        }

        /// <summary>
        /// Delegates to the lazily created behavior, which is first built on this call from the
        /// constructor.
        /// </summary>
        public override void AcquireImageAndName()
        {
            Behavior.AcquireImageAndName();
        }

        /// <summary>
        /// The behavior is cast to IGroupItemBehavior, so the concrete behavior must implement that
        /// interface.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            return ((IGroupItemBehavior)Behavior).GetFlatListOfElementEntities(lowestLevelElementEntities);
        }

        /// <summary>
        /// Returns every grandchild of this root, plus the first-level SoapGroupItems that hold at
        /// least one IPropertyItem directly. For example, root → A{type t1} and B{group g} gives
        /// t1, g and A; B is left out because its child is a group.
        /// </summary>
        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            var flatTree_layer2 = Dependencies.SelectMany(x => x.Dependencies);

            var layer1 = Dependencies
                .OfType<SoapGroupItem>()
                .Where(x => x.Dependencies.Any(y => y is IPropertyItem))
                .Select(x => (IPropertyBaseItem)x).ToList();

            // Union drops items that appear in both sequences, using default equality.
            return flatTree_layer2.Union(layer1);
        }

        /// <summary>
        /// Instance cleanup goes through the behavior; the static overload below works directly on
        /// a given entity list.
        /// </summary>
        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return Behavior.GetElementIdsForCleanup(processingResult);
        }

        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            return gatherFamiliesForDeletion(entitiesToProcess, processingResult);
        }

        /// <summary>
        /// Collects the ids of system family items that have a processing payload, are not allowed,
        /// are not mapped and whose UPI type is ElementType. Each one is also added to
        /// processingResult.DeletedItems. The method itself deletes nothing; it only hands back the
        /// ids together with the report.
        /// </summary>
        private static IList<ElementId> gatherFamiliesForDeletion(
               IEnumerable<IPropertyItem> familyTypes, ProcessingResult processingResult)
        {
            List<ElementId> elementIdForCleanup = new List<ElementId>();

            foreach (IPropertyItem fT in
                familyTypes.Where(x => x.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.SystemFamily && x.HasProcessingPayload))
            {
                var propItem = fT as IPropertyItem;

                if (propItem != null && !fT.GetIsAllowed() && !propItem.IsMapped &&
                    propItem.UPI.Type.Is(typeof (ElementType)))
                {
                    elementIdForCleanup.Add(propItem.UPI.ElementIdWrapper.ElementId);
                    processingResult.DeletedItems.Add(propItem);
                }
            }

            return elementIdForCleanup;
        }

        /// <summary>
        /// Delegates to the behavior with the same arguments, passing on the flag that ignores the
        /// previous mapping container.
        /// </summary>
        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
        }

        /// <summary>
        /// Entities whose mapping container is a rename candidate are still processed, but in a
        /// first pass of their own. For example, [a, b(rename candidate), c] gives a pass over [b],
        /// then one over [a, c]. Null entries count as non-candidates and fall into the second
        /// pass; Except also collapses repeated entries there.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessMapping(
            IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document document,
            bool isMainDocument, bool incomingOnly, Transaction transaction)
        {
            var entitiesToProcessAll = entitiesToProcess;

            //We don't want to continue process on renamed items to avoid confustion.
            var entitiesToSkip = entitiesToProcess.Where(x => x?.MappingContainer?.IsRenameCandidate ?? false);
            var entitiesToProcessFiltered = entitiesToProcessAll.Except(entitiesToSkip);

            var processingResultSkiped = ProcessMappingForEntityList(entitiesToSkip, processingContext, document, isMainDocument, incomingOnly, transaction);
            var processingResult = ProcessMappingForEntityList(entitiesToProcessFiltered, processingContext, document, isMainDocument, incomingOnly, transaction);

            return PropertyItemProcessingDetails.Combine(processingResultSkiped, processingResult);
        }

        /// <summary>
        /// For each entity with a payload, chooses one of three paths from its mapping info. If a
        /// destination identifier is found in the document, usages are moved to it and the source
        /// is deleted or reported modified. If the destination is not found, a renamable source
        /// takes the destination name. With no destination identifier, a valid source is deleted.
        /// The additional payload then runs on whichever element survives.
        /// </summary>
        private static PropertyItemProcessingDetails ProcessMappingForEntityList(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document document,
           bool isMainDocument, bool incomingOnly, Transaction transaction)
        {
            DocumentEntityManagerBase documentEntityManager = processingContext.DocumentEntityManager;
            bool hasMappingEditsLocal = false;

            PropertyItemProcessingDetails processingResult = new PropertyItemProcessingDetails();

            // This is reset for each entity, so the fallback below only sees the destination
            // found for the current entity.
            ElementType mappedElementType = null;

            // Each entity is expected to be a RevitEntity that carries an ElementType as its data
            // object.
            foreach (var systemTypeProperty in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                var entity = systemTypeProperty as RevitEntity;
                var elementType = entity.GetDataObject() as ElementType;

                Element revitElement;
                // Cleared per entity so the payload fallback below never sees an earlier entity's
                // destination.
                mappedElementType = null;

                if (entity.MappingContainer != null)
                {
                    var mappingInfo = entity.MappingContainer.MappingInfo;
                   
                    if (mappingInfo != null)
                    {
                        // Any exception thrown in the steps below is caught, and the entity is
                        // then absent from both the modified and the deleted lists.
                        try
                        {
                            var relatedElementInfo = RelatedElementInfo.Create(document, elementType, true, null, null, true);
                            var relationOverview = entity?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(relatedElementInfo);
                            // With no relation store or overview this is false, so the type goes
                            // on to deletion whenever the document allows it.
                            var hasElementUsage = relationOverview?.HasAnyReadonlyUsage ?? false;

                            if (mappingInfo.DestinationPropertyIdentifier != null)
                            {
                                // Destination lookup is case-sensitive on both type name and
                                // family name, skips FamilySymbol instances, and takes the first
                                // match found.
                                mappedElementType =
                                    new FilteredElementCollector(document).WhereElementIsElementType().OfType<ElementType>().
                                        Where(x =>
                                            !(x is FamilySymbol) && x.Name == mappingInfo.DestinationPropertyIdentifier.ItemName &&
                                            x.FamilyName == mappingInfo.DestinationPropertyIdentifier.ParentName).FirstOrDefault();

                                if (mappedElementType != null)
                                {
                                    // The destination id is recorded as soon as it is found,
                                    // whatever happens to the source afterwards.
                                    processingResult.AllDestinationIdList.Add(mappedElementType.Id.GetIdValue());

                                    // Usages are redirected before any deletion below, so the
                                    // source type is no longer referenced when it is removed.
                                    ReplaceSystemFamiliesInKnownPlaces(processingContext, document, isMainDocument, incomingOnly, elementType, mappedElementType);

                                    // Viewport types need an extra pass that re-types dependent
                                    // viewports; this commits and restarts the transaction.
                                    if (string.Equals(elementType.FamilyName, InterceptedTransactionConfiguration.FamilyName_Viewport))
                                    {
                                        FixPhantomViewports(document, elementType, mappedElementType, transaction);
                                    }

                                    // Same-named Arrowhead types are also redirected to the
                                    // destination and deleted.
                                    MapMatchingRedudantItems(processingContext, document, isMainDocument, incomingOnly, elementType, mappedElementType.Id);

                                    // A type with read-only usage is kept and reported as modified
                                    // instead of being deleted.
                                    if (hasElementUsage)
                                    {
                                        processingResult.ModifiedItems.Add(entity);
                                    }
                                    else
                                    {
                                        // When the document refuses deletion, the type is reported
                                        // as modified rather than deleted.
                                        if (DocumentValidation.CanDeleteElement(document, entity.UPI.ElementIdWrapper.ElementId))
                                        {
                                            document.Delete(entity.UPI.ElementIdWrapper.ElementId);
                                            processingResult.DeletedItems.Add(entity);
                                        }
                                        else
                                        {
                                            processingResult.ModifiedItems.Add(entity);
                                        }
                                    }

                                    hasMappingEditsLocal = true;
                                }
                                else if (mappedElementType == null && elementType.CanBeRenamed)
                                {
                                    // No destination type exists, so same-named Arrowhead
                                    // duplicates are mapped onto the source itself and removed
                                    // before it is renamed. When CanBeRenamed is false, nothing
                                    // changes and the entity is not reported.
                                    MapMatchingRedudantItems(processingContext, document, isMainDocument, incomingOnly, elementType, elementType.Id);

                                    // Renames the source in place to the destination item name;
                                    // the family name is left unchanged.
                                    elementType.Name = mappingInfo.DestinationPropertyIdentifier.ItemName;
                                    processingResult.ModifiedItems.Add(entity);

                                    hasMappingEditsLocal = true;
                                }
                            }
                            else if (entity.EnsureIsValidItem())
                            {
                                // Special case for "Phantom Viewports" functionality.
                                bool fixOtherAsReplacement = false;

                                // Viewport types with no destination still have dependent
                                // viewports in the document, so another viewport type is found to
                                // move them to first.
                                if (string.Equals(elementType.FamilyName, InterceptedTransactionConfiguration.FamilyName_Viewport))
                                {
                                    // Destination is being deleted. We need try to find some matching destination
                                    // to fix phantom dependents to.
                                    var matchingElementType = Soap.LoadIntersepter.RevitKnowledgebase.ElementStore
                                        .GetAllViewportTypes(document, false, null, false)
                                        .FirstOrDefault(x => x.IsValidObject && x.Id != elementType.Id);

                                    // When no other viewport type exists, the source is kept:
                                    // nothing is deleted and no edit is flagged.
                                    if (matchingElementType != null)
                                    {
                                        FixPhantomViewports(document, elementType, matchingElementType, transaction);
                                    }
                                    else
                                    {
                                        // This is the only viewport type in the document, so it is kept.
                                        fixOtherAsReplacement = true;
                                    }
                                }

                                if (!fixOtherAsReplacement)
                                { 
                                    // Here the Arrowhead duplicates are deleted outright, since
                                    // there is no destination to redirect them to.
                                    DeleteMatchingRedundantItems(document, elementType);

                                    if (DocumentValidation.CanDeleteElement(document, entity.UPI.ElementIdWrapper.ElementId))
                                    {
                                        document.Delete(entity.UPI.ElementIdWrapper.ElementId);
                                        processingResult.DeletedItems.Add(entity);
                                    }
                                    else
                                    {
                                        //Report as modified item if deletion is failed!
                                        processingResult.ModifiedItems.Add(entity);
                                    }

                                    hasMappingEditsLocal = true;
                                }
                            }

                        }
                        catch
                        {

                        }
                    }
                }

                // The payload gets the source while it is still valid (kept, renamed or not
                // deleted), otherwise the destination. For example, a source deleted after mapping
                // to X is no longer valid, so X is passed.
                revitElement = null;

                if (elementType?.IsValidObject ?? false)
                {
                    revitElement = elementType;
                }
                else if (mappedElementType?.IsValidObject == true)
                {
                    revitElement = mappedElementType;
                }

                // The payload runs only for the main document, and only when an element is still
                // valid.
                if ((revitElement?.IsValidObject ?? false) && isMainDocument)
                {
                    entity.AdditionalProcessingPayload?.Invoke(revitElement, documentEntityManager.DocumentWrapper);
                }
            }

            // True when at least one entity in this list was replaced, renamed or deleted, even if
            // its deletion was refused.
            processingResult.HasMappingEdits = hasMappingEditsLocal;

            return processingResult;
        }

        /// <summary>
        /// Matching applies only to the Arrowhead family name taken from resources. It returns the
        /// other types of that family with exactly the same name, excluding the source. Any other
        /// family yields null rather than an empty list, and both callers check for that.
        /// </summary>
        private static List<ElementType> GetMatchingRedundantElements(Document document, ElementType sourceTypeForMatching)
        {
            var arrowheadFamilyNmae = Properties.Resources.Arrowhead;

            if (string.Equals(sourceTypeForMatching.FamilyName, arrowheadFamilyNmae))
            {
                return new FilteredElementCollector(document).WhereElementIsElementType()
                                                  .OfType<ElementType>()
                                                  .Where(x =>
                                                        x.Id != sourceTypeForMatching.Id &&
                                                        string.Equals(x.FamilyName, arrowheadFamilyNmae) &&
                                                        string.Equals(x.Name, sourceTypeForMatching.Name)).ToList();
            }

            return null;
        }
        
        /// <summary>
        /// All matches are removed in one Delete call, without redirecting their usages first.
        /// </summary>
        public static void DeleteMatchingRedundantItems(Document document, ElementType sourceTypeForMatching)
        {
            var matchingElementsForDeletion = GetMatchingRedundantElements(document, sourceTypeForMatching);

            if ((matchingElementsForDeletion != null) && (matchingElementsForDeletion.Any()))
            {
                //Delete any element with matching family name.
                document.Delete(matchingElementsForDeletion.Select(x => x.Id).ToList());
            }
        }

        /// <summary>
        /// Does nothing when the destination id does not resolve to an element. Usage information
        /// is ensured for all duplicates before any of them is replaced or deleted. Each duplicate
        /// then has its usages redirected to the destination and is deleted one at a time.
        /// </summary>
        public static void MapMatchingRedudantItems(PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, ElementType sourceTypeForMatching, ElementId destinationElementId)
        {
            var destinationElement = document.GetElement(destinationElementId);

            if (destinationElement != null)
            { 
                var matchingElementsForDeletion = GetMatchingRedundantElements(document, sourceTypeForMatching);

                if ((matchingElementsForDeletion != null) && (matchingElementsForDeletion.Any()))
                {
                    //Ensure usage for all those to-be-deleted elements.
                    var documentEntityManager = processingContext.DocumentEntityManager;
                    var properties = new List<IPropertyItem>();
                    
                    foreach(var elementTypes in matchingElementsForDeletion)
                    {
                        // Duplicates for which no entity comes back are left out of the usage
                        // step, but the second loop still replaces and deletes them.
                        var matchingItemProperty = documentEntityManager.AddEntityToBag(new ElementIdWrapper(elementTypes.Id), true, true);
                        if (matchingItemProperty != null)
                        {
                            properties.Add(matchingItemProperty);
                        }
                    }

                    // The usage step is given new explorer UI settings built with false, and no
                    // owner.
                    var uiSettings = new PropertyExplorerUISettings(false);
                    ElementRelationInfoStore.EnsureUsageForGivenProperties(null, false, false, properties, processingContext.ElementRelationStore,
                                              documentEntityManager, processingContext.InvocationContext, uiSettings);

                    foreach (var elementTypes in matchingElementsForDeletion)
                    {
                        ReplaceSystemFamiliesInKnownPlaces(processingContext, document, isMainDocument, incomingOnly, elementTypes, destinationElement);

                        //Delete any element with matching family name.

                        document.Delete(elementTypes.Id);
                    }

                }
            }
        }

        /// <summary>
        /// Only viewport-family types are handled. The transaction passed in is committed, the
        /// dependents of the source type are gathered, and a new transaction is started under the
        /// same name. Work done before this call is therefore committed at that point, and the
        /// caller gets back an open transaction.
        /// </summary>
        private static void FixPhantomViewports(Document document, ElementType viewportType, ElementType destType, Transaction transaction)
        {
            if (string.Equals(viewportType.FamilyName, InterceptedTransactionConfiguration.FamilyName_Viewport))
            {
                string name = transaction.GetName();

                // Commit and re-start the current transaction.
                transaction.Commit();

                // Get the elements for modification
                IEnumerable<ElementId> affectedElements = RevitUtils.GetDependentElements_Light(document, viewportType.Id);

                // Start the transaction again
                transaction.Start(name);

                // Only dependents that are viewports still of the source type are switched to the
                // destination. A failure on one element is ignored so the rest are still
                // processed.
                foreach (ElementId elementId in affectedElements)
                {
                    try
                    {
                        Element element = document.GetElement(elementId);
                        Viewport viewport = element as Viewport;

                        if (viewport != null && viewport.GetTypeId() == viewportType.Id)
                        {
                            element.ChangeTypeId(destType.Id);
                        }
                    }
                    catch { }
                }
            }

        }
        /// <summary>
        /// Fixes the property type to SystemFamily and passes all other arguments through to the
        /// knowledge-base replacement.
        /// </summary>
        private static void ReplaceSystemFamiliesInKnownPlaces(PropertyProcessingContext processingContext, Document document,
            bool isMainDocument, bool incomingOnly, Element sourceElement, Element destElement)
        {
            RevitKBManager.CheckAndReplace(MelreNix.Model.PropertyType.SystemFamily, processingContext, document, isMainDocument,
                incomingOnly, sourceElement, destElement);
        }

        /// <summary>
        /// When the bag reports its item list as complete, returns the names of other bag items
        /// with the same parent name. Otherwise it returns the names of the Revit similar types of
        /// the selected element. The selected element itself is excluded either way. Returns null
        /// when the document is missing or the element is not an ElementType.
        /// </summary>
        public static List<string> GetTakenSystemTypeNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            var bag = documentEntityManager.GetBagFor(MelreNix.Model.PropertyType.SystemFamily);

            if (bag?.IsItemsListComplete == true)
            {
                return bag.AllItems.Where(x => x.UPI.ParentName ==
                    selectedElement.UPI.ParentName && x.UPI.ElementIdWrapper.ElementId != selectedElement.UPI.ElementIdWrapper.ElementId).Select(x => x.Name).ToList();
            }
            else
            {
                var doc = documentEntityManager.DocumentWrapper.GetRevitDocument();
                var singleType = selectedElement.GetRevitElement() as ElementType;

                if (doc != null && singleType != null)
                {
                    var takenNames = new List<string>();
                    var typesToCheck = singleType.GetSimilarTypes();

                    foreach (var typeToCheck in typesToCheck)
                    {
                        if (typeToCheck != singleType.Id)
                        {
                            var element = doc.GetElement(typeToCheck);

                            if (element != null)
                            {
                                takenNames.Add(element.Name);
                            }
                        }
                    }

                    return takenNames;
                }
            }
            return null;
        }

        /// <summary>
        /// With ignoreCase, at most two case-insensitive matches are taken, just enough to tell a
        /// unique match (count 1) from an ambiguous one (count 2); the first match is returned
        /// either way. For example, types "Basic" and "basic" in the same family give count 2. The
        /// case-sensitive path leaves the count at 0, and a null identifier returns null with count
        /// 0.
        /// </summary>
        public static ElementType GetMatchingSystemFamilyTypeFromDocument(
            Document document,
            bool isMainDocument,
            PropertyIdentifier propertyIdentifier,
            bool ingoreCase,
            out int numberOfMatchForIgnoreCase,
            DocumentEntityManagerBase documentEntityManager,
            bool inScopeOnly)
        {
            numberOfMatchForIgnoreCase = 0;

            if (propertyIdentifier != null)
            {
                if (ingoreCase)
                {
                    var allmatches = RevitKnowledgebase.ElementStore.GetAllSystemFamilyTypes(document, isMainDocument, documentEntityManager, inScopeOnly)
                        .Where(x => !(x is FamilySymbol) && string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(x.FamilyName, propertyIdentifier.ParentName, StringComparison.OrdinalIgnoreCase)).Take(2).ToList();

                    var first = allmatches.FirstOrDefault();
                    var second = allmatches.Skip(1).FirstOrDefault();

                    if (second != null)
                    {
                        numberOfMatchForIgnoreCase = 2;
                    }
                    else if (first != null)
                    {
                        numberOfMatchForIgnoreCase = 1;
                    }

                    return first;
                }
                else
                {
                    return RevitKnowledgebase.ElementStore.GetAllSystemFamilyTypes(document, isMainDocument, documentEntityManager, inScopeOnly)
                        .Where(x => !(x is FamilySymbol) && string.Equals(x.Name, propertyIdentifier.ItemName) &&
                            string.Equals(x.FamilyName, propertyIdentifier.ParentName)).FirstOrDefault();
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the exact, case-sensitive lookup and discards its match count.
        /// </summary>
        protected override ElementType GetMatchingElementFromDocument(
            Document document,
            bool isMainDocument,
            PropertyIdentifier propertyIdentifier,
            bool isForDestination,
            DocumentEntityManagerBase documentEntityManager,
            bool inScopeOnly)
        {
            return GetMatchingSystemFamilyTypeFromDocument(document, isMainDocument, propertyIdentifier, false, out int matchCounter, documentEntityManager, inScopeOnly);
        }

        /// <summary>
        /// Walks the intercepted items with progress reporting and optional early stop. For each
        /// item not yet checked, it collects same-family similar types not yet checked and hands
        /// them to FindMatchingDuplicates. Items already checked are recorded through
        /// AddScannedDuplicateElements instead. Cancellation or a stop returns the partial
        /// dictionary.
        /// </summary>
        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateSystemTypes(Document document,
            DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IPropertyItem> interseptedEntities,
            ProgressViewHelper progressHelper,
            Func<double, bool?> continueScanningCheckFunc = null)
        {
            Dictionary<IPropertyItem, List<object>> allMatchingDuplicates = new Dictionary<IPropertyItem, List<object>>();
            // Shared with FindMatchingDuplicates; an item whose id is present here takes the
            // already-scanned branch.
            HashSet<long> allDuplicateCheckedIds = new HashSet<long>();

            var totalCount = interseptedEntities.Count();
            var processedCount = 0;

            // In skip mode, the scan stops at the first already-scanned item, or once more than
            // one item has a non-empty duplicate list.
            var skipScanningOnNextDuplicate = documentEntityManager.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;

            foreach (var intItem in interseptedEntities)
            {
                if (progressHelper?.IsCancelledByUser() == true)
                    return allMatchingDuplicates;

                if (progressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                {
                    // Post-increment reports the count before this item, so the first item shows 0
                    // of N.
                    progressHelper?.SetProgress(progress2value: processedCount++, progress2maxValue: totalCount);
                }
                else
                {
                    progressHelper?.SetProgress(value: processedCount++, maxValue: totalCount);
                }

                if (continueScanningCheckFunc != null)
                {
                    // The ratio uses the incremented count, so the first item passes 1/N. Only an
                    // explicit false stops the scan; null or true continues.
                    if (continueScanningCheckFunc(processedCount / (double)totalCount) == false)
                    {
                        break;
                    }
                }

                if (!allDuplicateCheckedIds.Contains(intItem.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                {
                    // Items whose data object is not an ElementType are skipped without being
                    // recorded.
                    if (intItem.GetDataObject() is ElementType currentElementType)
                    {
                        // Step 1 - Find all the Elemetns with Name Conflict 
                        var elementsWithNameConflict =
                            intItem.GetDataObject() is ElementType
                            ? currentElementType.GetSimilarTypes().ToList()?.Select(x => document.GetElement(x) as ElementType).WhereNN().Where(x => string.Equals(x.FamilyName, currentElementType.FamilyName)).ToList()
                            : null;

                        // Types already checked, whether through earlier items or earlier
                        // duplicate matches, are excluded so each pair is compared once.
                        elementsWithNameConflict = elementsWithNameConflict.
                                Where(x => !allDuplicateCheckedIds.Contains(x.Id.GetIdValue())).ToList();

                        if (elementsWithNameConflict != null && elementsWithNameConflict.Any())
                        {
                            FindMatchingDuplicates(intItem, elementsWithNameConflict, allMatchingDuplicates, MelreNix.Model.PropertyType.SystemFamily, progressHelper, skipScanningOnNextDuplicate, allDuplicateCheckedIds);
                        }
                    }
                }
                else
                {
                    AddScannedDuplicateElements(allMatchingDuplicates, intItem, MelreNix.Model.PropertyType.SystemFamily);

                    if (skipScanningOnNextDuplicate)
                        break;
                }

                // Counts only entries with at least one duplicate; two such entries end the scan
                // in skip mode.
                if ((skipScanningOnNextDuplicate) && (allMatchingDuplicates.Count(x => x.Value.Count > 0) > 1))
                    break;
            }

            return allMatchingDuplicates;
        }

        /// <summary>
        /// Looks up by name with null as the second argument; if none is found, a new category
        /// group is created and attached to this root. Later calls with the same name then return
        /// that group.
        /// </summary>
        public SoapCategoryGroupItem GetOrCreateCategoryGroupItem(string categoryName, Category category)
        {
            var categoryGroupItem = GetCategoryGroupItemByCategoryName(categoryName, null);

            if (categoryGroupItem == null)
            {
                categoryGroupItem = new SoapCategoryGroupItem(category, categoryName);
                AddDependency(categoryGroupItem);
            }

            return categoryGroupItem;
        }

        /// <summary>
        /// Acts only when the parent is a ContentLoader; otherwise it yields nothing. It is a lazy
        /// iterator, so mappings are removed and items are marked only as results are enumerated.
        /// The child re-sorting runs only after the full-tree enumeration completes.
        /// </summary>
        public override IEnumerable<Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList)
        {
            if (Parent is ContentLoader)
            {
                if (limitedList == null)
                {
                    // With no limited list, every element entity in the tree with a usage count
                    // above zero has its mapping removed and is marked as hard-used.
                    foreach (var item in GetFlatListOfElementEntities())
                    {
                        if (item.PropertyUsageCount.GetValueOrDefault() > 0)
                        {
                            var isMappingRemoved = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item, false);

                            item.IsHardUsed_Rules = true;
                            yield return new Tuple<IPropertyItem, bool>(item, isMappingRemoved);
                        }
                    }

                    foreach (var dependency in Dependencies)
                    {
                        //Sorting will ensure that we display it properly.
                        if (dependency.Dependencies.Any())
                        {
                            // Replaces each first-level group's collection with a new one sorted
                            // by CaptionSortValue instead of sorting it in place.
                            dependency.Dependencies = new ObservableCollection<IPropertyBaseItem>(dependency.Dependencies.OrderBy(d => d.CaptionSortValue).ToList());
                        }
                    }
                }
                else
                {
                    // In limited mode, only items of this group's property type are considered,
                    // and no re-sorting follows.
                    foreach (var item in limitedList.Where(x => x.PropertyType == PropertyType).Select(x => x))
                    {
                        if (item != null)
                        {
                            if (item.PropertyUsageCount.GetValueOrDefault() > 0)
                            {
                                var isMappingRemoved = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item, false);

                                item.IsHardUsed_Rules = true;
                                yield return new Tuple<IPropertyItem, bool>(item, isMappingRemoved);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes empty SoapGroupItems nested inside category groups, then removes empty
        /// first-level SoapGroupItems. Both loops iterate over copies made with ToList, because
        /// removing from a collection while enumerating it throws.
        /// </summary>
        protected override void RemoveEmptyDependencies()
        {
            foreach (var dependency in Dependencies.ToList())
            {
                if (dependency is SoapCategoryGroupItem)
                {
                    foreach (var depDependency in dependency.Dependencies.OfType<SoapGroupItem>().ToList())
                    {
                        if (!depDependency.HasDependencies)
                        {
                            dependency.Dependencies.Remove(depDependency);
                        }
                    }
                }

                if (dependency is SoapGroupItem)
                {
                    if (!dependency.HasDependencies)
                    {
                        Dependencies.Remove(dependency);
                    }
                }
            }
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
        /// Created on first access through Behavior, holding a reference back to this item.
        /// </summary>
        private ISystemFamilyTypeGroupItemBehavior _behavior;

        private ISystemFamilyTypeGroupItemBehavior Behavior
        {
            get
            {
                if (_behavior == null)
                {
                    _behavior = new SystemFamilyTypeGroupItemBehavior(this);
                }
                return _behavior;
            }
        }

        /// <summary>
        /// Context and PropertyType are set before AcquireImageAndName, which builds the behavior
        /// and relies on this item's state.
        /// </summary>
        public SoapSystemFamilyTypesGroupItem(PropertyExplorerContext context)
        {
            IsCheckableItem = true;
            CanBeDisallowed = true;

            Context = context;
            PropertyType = MelreNix.Model.PropertyType.SystemFamily;

            AcquireImageAndName();
        }

        private PropertyHierarchyItem _visualTree;
        public PropertyHierarchyItem VisualTree
        {
            get => _visualTree;
            set
            {
                // PropertyChanged is raised only when the new value differs under Equals.
                if (Equals(_visualTree, value)) return;

                _visualTree = value;
                OnPropertyChanged(nameof(VisualTree));
            }
        }
    }
}
