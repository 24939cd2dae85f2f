/*
 * Groups fill pattern elements into subgroups of a property tree, one subgroup per target-type
 * caption. It also applies mappings that swap or rename fill patterns in a Revit document, picks
 * cleanup candidates and scans for duplicate fill patterns. Instance members pass most work to a
 * behavior object built on first use, while the static helpers take explicit documents and item
 * lists. processMapping finds each item's element, then replaces references and deletes or keeps
 * the source, renames it, or deletes it, depending on the mapping.
 */
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.Extensions;
using Soap.VisualHierarchy;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using MelreNix.Model;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Group item for fill patterns: Append builds child groups keyed by target-type caption, and
    /// the static helpers do the document-level work for mapping, cleanup and duplicate scanning.
    /// </summary>
    public class SoapFillPatternsGroupItem : SoapInterceptedItemBase<FillPatternElement>, IConcretePropertyTypeGroupItem
    {
        //// ####################################### General
        private PropertyHierarchyItem _visualTree;
        /// <summary>
        /// The setter raises a change notification only when the new tree differs from the stored
        /// one by Equals, so assigning the same tree again notifies nothing.
        /// </summary>
        public PropertyHierarchyItem VisualTree
        {
            get => _visualTree;
            set
            {
                if (Equals(_visualTree, value))
                {
                    return;
                }

                _visualTree = value;
                OnPropertyChanged(nameof(VisualTree));
            }
        }
        /// <summary>
        /// Context and PropertyType are assigned before AcquireImageAndName, so both are already
        /// set when that call creates the behavior on first use.
        /// </summary>
        public SoapFillPatternsGroupItem(PropertyExplorerContext context)
        {
            Context = context;

            PropertyType = MelreNix.Model.PropertyType.FillPattern;
            AcquireImageAndName();
        }

        private IFillPatternGroupItemBehavior _standardBehavior;
        /// <summary>
        /// Created on first access with this item as its owner, then reused by every later
        /// delegating call.
        /// </summary>
        private IFillPatternGroupItemBehavior Behavior
        {
            get
            {
                if (_standardBehavior == null)
                {
                    _standardBehavior = new FillPatternGroupItemBehavior(this);
                }
                return _standardBehavior;
            }
        }

        /// <summary>
        /// Returns true only when the entity was added; a non-fill-pattern entity or a caption
        /// already present in the target group gives false.
        /// </summary>
        public override bool Append(IPropertyItem entity)
        {

            if (ReflectionUtils.Is(entity.UPI.Type, typeof(FillPatternElement)))
            {
                // The group key is the caption for the entity's fill pattern target, falling back
                // to Drafting when the property info carries no target; GetOrCreateGroupItem makes
                // the group on first use.
                var group = base.GetOrCreateGroupItem(GetFillPatternType(entity.UniversalPropertyInfo.FillPatternTargetType ?? FillPatternTarget.Drafting), null);

                // Captions are compared exactly, so an entity whose caption is "Diagonal" is
                // rejected if that group already holds "Diagonal", but a second one captioned
                // "diagonal" is added.
                if (!group.Dependencies.Any(x => string.Equals(x.Caption, entity.Caption)))
                {
                    group.AddDependency(entity);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reads the target from the element's fill pattern and uses Drafting when the element
        /// yields no pattern.
        /// </summary>
        private static string GetFillPatternType(FillPatternElement fillPatternElement)
        {
            return GetFillPatternType(fillPatternElement.GetFillPattern()?.Target ?? FillPatternTarget.Drafting);
        }
        private static string GetFillPatternType(FillPatternTarget fpTarget)
        {
            return RevitUtils.GetFillPatternTargetTypeCaption(fpTarget);
        }
        /// <summary>
        /// Appends one by one; the boolean result of each Append is discarded, so rejected entities
        /// are skipped silently.
        /// </summary>
        public override void Append(IEnumerable<IPropertyItem> entities)
        {
            foreach (IPropertyItem item2 in entities)
            {
                this.Append(item2);
            }
        }

        public override void AcquireImageAndName()
        {
            Behavior.AcquireImageAndName();
        }

        /// <summary>
        /// Removes the passed entity from self and all parents.
        /// </summary>
        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            // Iterates over a copy made by ToList, because an emptied group may be removed from
            // Dependencies inside the loop.
            foreach (var item in Dependencies.ToList())
            {
                if (item.Dependencies.Contains(propertyItem))
                {
                    item.Dependencies.Remove(propertyItem);
                    // A group left with no dependencies after the removal is itself dropped from
                    // this item.
                    if (!item.Dependencies.Any())
                    {
                        Dependencies.Remove(item);
                    }
                }
            }

            (this.Parent as IPropertyTreeRoot)?.RemoveEmptyDependencies();

            // Propagation to parents runs after the groups here and the root's empty dependencies
            // have been pruned.
            propertyItem.PropagateToParents();
        }

        /// <summary>
        /// Delegates to the behavior; the flag selects whether only the lowest-level element
        /// entities are returned.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            return Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return Behavior.GetElementIdsForCleanup(processingResult);
        }
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            return getElementIdsForCleanup(entitiesToProcess, processingResult);
        }
        /// <summary>
        /// An item is chosen only if it is non-null, not allowed, not mapped, has property info,
        /// and that info's type is a fill pattern; this method returns ids and records items, but
        /// deletes nothing itself.
        /// </summary>
        private static IList<ElementId> getElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            List<ElementId> returningList = new List<ElementId>();
            foreach (IPropertyItem item in entitiesToProcess)
            {
                if (item != null && !item.GetIsAllowed() && !item.IsMapped && item.UPI != null && ReflectionUtils.Is(item.UPI.Type, typeof(FillPatternElement)))
                {
                    returningList.Add(item.UPI.ElementIdWrapper.ElementId);
                    // Recording in DeletedItems is skipped when no processing result is passed.
                    processingResult?.DeletedItems.Add(item);
                }
            }
            return returningList;
        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
        }

        /// <summary>
        /// The public entry passes runAll on as isForMainDocument and enableUnMappingProcessing on
        /// as incomingOnly.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessMapping(
                    IEnumerable<IPropertyItem> entitiesToProcess,
                    PropertyProcessingContext processingContext,
                    Document revitDocument,
                    bool runAll, bool enableUnMappingProcessing)
        {
            return processMapping(entitiesToProcess, processingContext, revitDocument, runAll, enableUnMappingProcessing);
        }
        private static PropertyItemProcessingDetails processMapping(
            IEnumerable<IPropertyItem> entitiesToProcess,
            PropertyProcessingContext processingContext,
            Document document,
            bool isForMainDocument, bool incomingOnly)
        {
            DocumentEntityManagerBase dem = processingContext.DocumentEntityManager;
            bool modifiedSomething = false;

            PropertyItemProcessingDetails returningProcessingDetails = new PropertyItemProcessingDetails();

            // Only items carrying a processing payload are handled; all others are ignored.
            foreach (IPropertyItem item1 in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                FillPatternElement fillPatternElement;
                FillPatternElement destFillPattern = null;

                String originalNameToReplace = null;
                FillPatternTarget? originalTargetToreplace = null;
                // In the main document the element comes from the item's data object; elsewhere it
                // is looked up by the item's name, with the first exact-name match taken.
                if (isForMainDocument)
                {
                    fillPatternElement = item1.GetDataObject() as FillPatternElement;
                }
                else
                {
                    fillPatternElement = GetMatchingElementFromDocument(document, item1.Name) as FillPatternElement;
                }

                if (item1.IsMapped && fillPatternElement != null)
                {
                    // Name and target are captured before any swap or delete, so the element can
                    // still be found by name further down when the source object is no longer
                    // valid.
                    if (isForMainDocument)
                    {
                        originalNameToReplace = fillPatternElement.Name;
                        originalTargetToreplace = fillPatternElement.GetFillPattern().Target;
                    }

                    var mi = item1.MappingContainer.MappingInfo;
                    var destMatId = mi?.DestinationPropertyIdentifier;
                    if (mi != null)
                    {
                        // The relation overview tells whether the source has any read-only usage;
                        // if so, a swapped source is kept and reported as modified instead of
                        // deleted.
                        var rei = RelatedElementInfo.Create(document, fillPatternElement, true, null, null, true);

                        var ro = item1?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(rei);
                        var isParentOfLock = ro?.HasAnyReadonlyUsage == true;

                        if (destMatId != null)
                        {
                            // First trying to find the material within the destination document with same case and validating that it is not serving as a source.
                            destFillPattern = GetMatchingFillPatternFromDocument(document, isForMainDocument, destMatId, false, out _, null, false);

                            // If that search comes out negative, we try searching for the existence of the material with differnt case
                            if (destFillPattern == null)
                            {
                                destFillPattern = GetMatchingFillPatternFromDocument(document, isForMainDocument, destMatId, true, out _, null, false);
                            }

                            // If the material got found it is the same as the source, we need to perform rename and skip swap.
                            if (fillPatternElement.Id == destFillPattern?.Id)
                            {
                                // Example: a source named "Hatch" mapped to "hatch" finds no exact
                                // match, the ignore-case search returns the source itself, so it
                                // is cleared here and the rename branch sets the name to "hatch".
                                destFillPattern = null;
                            }

                            if (destFillPattern != null)
                            {
                                // The destination id is recorded before the swap, whatever happens
                                // to the source afterwards.
                                returningProcessingDetails.AllDestinationIdList.Add(destFillPattern.Id.GetIdValue());

                                // The addded complexity is to perform mapping in Foreign Documents as well

                                ReplaceFillPatternInKnownPlacesNEW(processingContext, document, isForMainDocument, incomingOnly, fillPatternElement, destFillPattern);

                                // Deletion and recording happen only if the source element is
                                // still valid after the replacement call; if it is not, the item
                                // counts as neither modified nor deleted.
                                if (fillPatternElement?.IsValidObject == true)
                                {
                                    if (isParentOfLock)
                                    {
                                        returningProcessingDetails.ModifiedItems.Add(item1);
                                    }
                                    else
                                    {
                                        document.Delete(fillPatternElement.Id);
                                        returningProcessingDetails.DeletedItems.Add(item1);
                                    }
                                    modifiedSomething = true;
                                }
                            }

                            // if the destination material id was not found we need to perform rename
                            else if (destFillPattern == null)
                            {
                                // Keeps the source element and writes the destination name into
                                // its fill pattern through SetFillPattern.
                                var ss = fillPatternElement.GetFillPattern();
                                ss.Name = destMatId.ItemName;
                                fillPatternElement.SetFillPattern(ss);
                                returningProcessingDetails.ModifiedItems.Add(item1);
                                modifiedSomething = true;
                            }
                        }
                        else
                        {
                            // A mapping without a destination identifier deletes the source
                            // outright, with no read-only check.
                            if (fillPatternElement?.IsValidObject == true)
                            {
                                document.Delete(fillPatternElement.Id);
                                returningProcessingDetails.DeletedItems.Add(item1);
                                modifiedSomething = true;
                            }
                        }
                    }
                }

                // Picks the element handed to the item's additional payload: the surviving source
                // if it is still valid, otherwise, in the main document, the element found again
                // by the name and target captured before processing.
                Element elementToProcess = null;
                if (fillPatternElement?.IsValidObject == true)
                {
                    elementToProcess = fillPatternElement;
                }
                else if (isForMainDocument && originalTargetToreplace.HasValue)
                {
                    elementToProcess = FillPatternElement.GetFillPatternElementByName(document, originalTargetToreplace.Value, originalNameToReplace);
                }

                // A valid destination overrides the choice, so after a swap the payload receives
                // the destination rather than the source.
                if (elementToProcess != null && destFillPattern?.IsValidObject == true)
                {
                    elementToProcess = destFillPattern;
                }
                // The payload is invoked only for the main document, and only with a valid
                // element.
                if ((elementToProcess?.IsValidObject ?? false) && isForMainDocument)
                {
                    item1.AdditionalProcessingPayload?.Invoke(elementToProcess, dem.DocumentWrapper);
                }
            }

            // True if at least one item was renamed, deleted, or swapped and kept because of
            // read-only usage.
            returningProcessingDetails.HasMappingEdits = modifiedSomething;

            return returningProcessingDetails;
        }

        /// <summary>
        /// Returns the names of every fill pattern except the selected item's own element, with
        /// out-of-scope patterns included; names can repeat if several elements share one.
        /// </summary>
        public static List<string> GetTakenFillPatternNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            var fpis = LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllFillPatterns(documentEntityManager.DocumentWrapper.GetRevitDocument(),
                                                    true,
                                                    documentEntityManager,
                                                    false);

            return fpis.Where(x => selectedElement.UPI.ElementIdWrapper.ElementId != x.Id).Select(x => x.Name).ToList();
        }

        /// <summary>
        /// When several elements match, RevitUtils.GetItemWithSuperiorName picks one by name; a
        /// null identifier returns null with a count of 0.
        /// </summary>
        public static FillPatternElement GetMatchingFillPatternFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
                                                                            out int numberOfMatchForIgnoreCase,
                                                                            DocumentEntityManagerBase documentEntityManager,
                                                                            bool inScopeOnly)
        {
            if (propertyIdentifier != null)
            {
                var matchingList = GetMatchingFillPatternsFromDocument(document, isMainDocument, propertyIdentifier, ignoreCase,
                                                                        out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);

                var returningElement = RevitUtils.GetItemWithSuperiorName(x => x.Name, matchingList);

                return returningElement;
            }
            else
            {
                numberOfMatchForIgnoreCase = 0;
                return null;
            }
        }
        /// <summary>
        /// The returned sequence is a deferred query, so every enumeration reruns it against the
        /// element store; a null identifier returns null, not an empty sequence.
        /// </summary>
        public static IEnumerable<FillPatternElement> GetMatchingFillPatternsFromDocument(
         Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
         out int numberOfMatchForIgnoreCase,
         DocumentEntityManagerBase documentEntityManager,
         bool inScopeOnly)
        {
            numberOfMatchForIgnoreCase = 0;

            if (propertyIdentifier != null)
            {
                // Case-insensitive matching uses the invariant culture and fills the out count;
                // exact matching leaves the count at 0.
                if (ignoreCase)
                {
                    IEnumerable<FillPatternElement> lstIgnoreCase = (from x in LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllFillPatterns(document, isMainDocument, documentEntityManager, inScopeOnly)
                                                                     where string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.InvariantCultureIgnoreCase)
                                                                     select x);

                    numberOfMatchForIgnoreCase = lstIgnoreCase.Count();
                    return lstIgnoreCase;
                }
                else
                {
                    return from x in LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllFillPatterns(document, isMainDocument, documentEntityManager, inScopeOnly)
                           where x.Name == propertyIdentifier.ItemName
                           select x;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Exact-case lookup only; isForDestination is not used here.
        /// </summary>
        protected override FillPatternElement GetMatchingElementFromDocument(Document document, bool isMainDocumnet, PropertyIdentifier propertyIdentifier, bool isForDestination, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            var matrialFound = GetMatchingFillPatternFromDocument(document, isMainDocumnet, propertyIdentifier, false, out _,
                                                            documentEntityManager, inScopeOnly);
            return matrialFound;
        }

        /// <summary>
        /// Searches every fill pattern element in the document and returns the first with exactly
        /// this name; a null or empty name returns null at once.
        /// </summary>
        public static Element GetMatchingElementFromDocument(Document document, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var foundAppearanceAsset = (from Autodesk.Revit.DB.FillPatternElement x in new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.FillPatternElement))
                                            where x.Name == name
                                            select x).FirstOrDefault();

                return foundAppearanceAsset;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Maps each scanned item to the duplicates found for it; it can stop early on cancel, when
        /// the callback returns false, or under the skip-on-second-duplicate rule.
        /// </summary>
        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateFillPatterns(
            Document document, DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IPropertyItem> interseptedEntities, ProgressViewHelper progressHelper, Func<double, bool?> continueScanningCheckFunc = null
            )
        {
            List<RevitEntity> fillpatternsToConsider;
            Dictionary<IPropertyItem, List<object>> returningDictionary = new Dictionary<IPropertyItem, List<Object>>();

            HashSet<long> allDuplicateCheckedIds = new();

            int interseptedCount = interseptedEntities.Count();
            int currentCount = 0;

            // The skip-on-second-duplicate rule is off when no invocation context is present.
            bool duplicateCheckSkipOnSecondDuplicate = documentEntityManager.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;

            // Source patterns are loaded with the main-document flag set and out-of-scope ones
            // included.
            List<FillPatternElement> sourceFillpatterns = LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllFillPatterns(document, true, documentEntityManager, false).ToList();

            if (sourceFillpatterns != null && sourceFillpatterns.Any())
            {
                // The candidates are the element entities from the property tree's fill pattern
                // group, with non-RevitEntity and null entries dropped; any missing link in the
                // chain yields null.
                fillpatternsToConsider = (documentEntityManager?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.FillPatterns as IPropertyTypeGroupItem)?.GetFlatListOfElementEntities(true)?.Select(x => x as RevitEntity)?.WhereNN()?.ToList();
                IEnumerable<FillPatternElement> sourceFillPatternsForCompare;
                IEnumerable<IPropertyItem> interseptedEntitiesForCompare;

                // With candidates present, both sides are limited to elements whose id appears
                // among them; grouping by name then flattening keeps every member of each name
                // group.
                if (fillpatternsToConsider?.Any() == true)
                {
                    sourceFillPatternsForCompare =
                        sourceFillpatterns.
                        GroupBy(x => x.Name).
                        SelectMany(y => y.ToList().
                        Where(z => fillpatternsToConsider.Any(zz => zz.ElementIDWrapper.ElementId == z.Id)).ToList());

                    interseptedEntitiesForCompare =
                        interseptedEntities.
                        GroupBy(x => x.Name).
                        SelectMany(y => y.ToList().
                        Where(z => fillpatternsToConsider.Any(zz => zz.ElementIDWrapper.ElementId == z.UPI.ElementIdWrapper.ElementId)).ToList());
                }
                else
                {
                    // Without candidates, only the first element of each name group is compared;
                    // three patterns all named "Dots" reduce to one.
                    sourceFillPatternsForCompare =
                        sourceFillpatterns.
                        GroupBy(x => x.Name).
                        Select(y => y.ToList().FirstOrDefault()).ToList();

                    interseptedEntitiesForCompare =
                        interseptedEntities.
                        GroupBy(x => x.Name).
                        Select(y => y.ToList().FirstOrDefault()).ToList();
                }

                // Scanning needs at least one source pattern and at least one item to compare.
                if (sourceFillPatternsForCompare != null && sourceFillPatternsForCompare.Any() && interseptedEntitiesForCompare != null && interseptedEntitiesForCompare.Any())
                {
                    foreach (IPropertyItem entity in interseptedEntitiesForCompare)
                    {
                        if (progressHelper?.IsCancelledByUser() == true)
                        {
                            break;
                        }
                        if (progressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                        {
                            // Progress goes to the second bar when the double progress bar is
                            // shown, otherwise to the main bar; the counter grows once per item
                            // either way.
                            progressHelper?.SetProgress(progress2value: currentCount++, progress2maxValue: interseptedCount);
                        }
                        else
                        {
                            progressHelper?.SetProgress(value: currentCount++, maxValue: interseptedCount);
                        }


                        if (continueScanningCheckFunc != null)
                        {
                            // The callback gets the fraction after the counter has grown, so the
                            // third of ten items passes 0.3; a false result ends the scan, while
                            // null keeps it going.
                            if (continueScanningCheckFunc((double)currentCount / (double)interseptedCount) == false)
                            {
                                break;
                            }
                        }

                        // An item not yet checked is compared with every source pattern other than
                        // itself that has not been checked either; the shared id set is passed
                        // along to FindMatchingDuplicates.
                        if (!allDuplicateCheckedIds.Contains(entity.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                        {
                            var materialsToInclude = sourceFillPatternsForCompare.Where(x => x.Id != entity.UPI.ElementIdWrapper.ElementId
                                                        && !allDuplicateCheckedIds.Contains(x.Id.GetIdValue()));

                            FindMatchingDuplicates(entity, materialsToInclude,
                                returningDictionary, MelreNix.Model.PropertyType.FillPattern, progressHelper, duplicateCheckSkipOnSecondDuplicate,
                                allDuplicateCheckedIds);
                        }
                        else
                        {
                            // An item that was already checked is added from earlier scan results,
                            // and with the skip rule on the loop ends here.
                            AddScannedDuplicateElements(returningDictionary, entity, MelreNix.Model.PropertyType.FillPattern);
                            if (duplicateCheckSkipOnSecondDuplicate)
                            {
                                break;
                            }
                        }

                        // With the skip rule on, scanning stops as soon as more than one item has
                        // a non-empty list of duplicates.
                        if (duplicateCheckSkipOnSecondDuplicate && returningDictionary.Count(x => x.Value.Count > 0) > 1)
                        {
                            break;
                        }

                    }
                }
            }

            return returningDictionary;
        }
        /// <summary>
        /// Reference replacement is done entirely by RevitKBManager.CheckAndReplace under the fill
        /// pattern property type, using the same main-document and incoming-only flags.
        /// </summary>
        private static void ReplaceFillPatternInKnownPlacesNEW(
            PropertyProcessingContext processingContext, Document document, bool isMainDocument,
            bool incomingOnly,
            FillPatternElement sourceFillPattern, FillPatternElement destFillPattern)
        {
            RevitKBManager.CheckAndReplace(MelreNix.Model.PropertyType.FillPattern, processingContext, document, isMainDocument, incomingOnly, sourceFillPattern, destFillPattern);
        }

        /// <summary>
        /// Returns null, as does the structural and thermal variant below.
        /// </summary>
        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            return default;
        }

        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            return default;
        }
    }
}
