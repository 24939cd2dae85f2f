/*
 * Organizes subcategory property items into a tree, applies mappings to them, carries those
 * mappings out in a Revit document, finds duplicate subcategories and collects elements for
 * cleanup. Append builds the tree with up to three levels: an organizational group, an optional
 * parent-category node, and subcategory items. GetFlatListOfElementEntities walks back down that
 * tree. That flat list feeds MarkItemsForHardUse, ApplyMappingFromMapset and
 * GetElementIdsForCleanup whenever they are not given an explicit item list. The static members
 * work directly on a Revit Document: processMapping renames, merges or deletes subcategories, and
 * FindMatchingDuplicateSubCategories groups sibling subcategories that compare equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.RevitKnowledgebase;
using Soap.VisualHierarchy;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using MelreNix.Model;
using Soap.Mapping;
using Soap.NewDocLoader.Explorer;
using Soap.Models;
using Soap.Extensions;
using Soap.LoadIntersepter.Mappings;
using System.IO;
using Soap.DuplicateInterceptor;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Top-level node for subcategories. Its Dependencies hold SoapGroupItem children, which in
    /// turn hold parent-category nodes or subcategory items.
    /// </summary>
    public class SoapSubcategoriesGroupItem : SoapInterceptedItemBase<Category>, IConcretePropertyTypeGroupItem
    {
        /// <summary>
        /// Backing field for VisualTree. It is only replaced, and a change raised, when the new
        /// value differs.
        /// </summary>
        private PropertyHierarchyItem visualTree;

        public SoapSubcategoriesGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.Subcategory;
            // Must run after PropertyType is assigned, because the caption is looked up by
            // PropertyType.
            AcquireImageAndName();
        }

        public virtual PropertyHierarchyItem VisualTree
        {
            get => visualTree;
            set
            {
                // An equal value returns early, so no redundant PropertyChanged notification is
                // raised.
                if (Equals(visualTree, value))
                    return;

                visualTree = value;
                OnPropertyChanged(nameof(VisualTree));
            }
        }

        public override void Append(IEnumerable<IPropertyItem> interseptedGraphicsStyleEntities)
        {
            // The input sequence is materialized once, before any dependency is added to the tree.
            foreach (IPropertyItem subCategoryItem in interseptedGraphicsStyleEntities.ToList())
            {
                var elementName = subCategoryItem.UniversalPropertyInfo.Name;
                ElementId parentCategoryId = subCategoryItem.UniversalPropertyInfo.ParentCategoryId;
                ElementId elemendId = subCategoryItem.UniversalPropertyInfo.ElementIdWrapper.ElementId;

                var parentCategoryName = subCategoryItem.UniversalPropertyInfo.SubCategoryParentCatName;

                // A null result or one marked Skip leaves the item out of the tree entirely.
                var organizationalParentInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_subCategory(subCategoryItem.UniversalPropertyInfo);
                if (organizationalParentInfo != null && !organizationalParentInfo.Skip)
                {
                    // The group's Context and CaptionSortValue are overwritten by every item
                    // placed in it, so the last item processed decides them.
                    var parentCategoryGroupItem = this.GetOrCreateGroupItem(organizationalParentInfo.Level1Parent);
                    parentCategoryGroupItem.Context = subCategoryItem.Context;
                    parentCategoryGroupItem.CaptionSortValue = organizationalParentInfo.Level1ParentSortValue;
                    // In this mode the subcategory hangs directly under the organizational group,
                    // one level higher than in the else branch.
                    if (organizationalParentInfo.TreatEntityAsParentCategory)
                    {
                        // Duplicates are blocked by caption. An existing child whose caption
                        // equals either the new item's Name or its Caption prevents the add, even
                        // if the other text differs.
                        if (!parentCategoryGroupItem.Dependencies.Any(x => string.Equals(x.Caption, elementName)) &&
                        !parentCategoryGroupItem.Dependencies.Any(x => string.Equals(x.Caption, subCategoryItem.Caption)))
                        {
                            parentCategoryGroupItem.AddDependency(subCategoryItem);
                        }
                    }
                    else
                    {
                        // Looks for a parent-category node under the group whose caption equals
                        // the subcategory's parent category name. If none is found, a node is
                        // created from the parent category id.
                        var parentCategoryGroupItemChild = parentCategoryGroupItem.Dependencies.FirstOrDefault(x => string.Equals(x.Caption, parentCategoryName));
                        if (parentCategoryGroupItemChild == null)
                        {
                            parentCategoryGroupItemChild = DocumentEntityManager.AddEntityToBag(new ElementIdWrapper(parentCategoryId));
                            if (parentCategoryGroupItemChild != null)
                                parentCategoryGroupItem.AddDependency(parentCategoryGroupItemChild);
                        }

                        // If no parent-category node could be found or created, the subcategory is
                        // not placed anywhere.
                        if (parentCategoryGroupItemChild == null)
                            continue;

                        // Clears the cannot-delete flag on the parent-category node each time a
                        // subcategory is attached under it.
                        parentCategoryGroupItemChild.IsHardUsed_CannotDelete = false;
                        if (!parentCategoryGroupItemChild.Dependencies.Any(x => string.Equals(x.Caption, elementName)) &&
                        !parentCategoryGroupItemChild.Dependencies.Any(x => string.Equals(x.Caption, subCategoryItem.Caption)))
                        {
                            parentCategoryGroupItemChild.AddDependency(subCategoryItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the item from its parent. If that leaves the parent empty and the parent has
        /// its own parent, the parent is detached as well, so at most two levels collapse. A tree
        /// root grandparent then prunes its empty dependencies, and the change is finally
        /// propagated upward from the item.
        /// </summary>
        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                var parent = propertyItem.Parent;
                parent?.Dependencies.Remove(propertyItem);

                var grandParent = parent?.Parent;
                // A non-null grandParent implies parent is non-null, since grandParent was read
                // through parent.
                if (grandParent != null && !parent.Dependencies.Any())
                {
                    grandParent.Dependencies.Remove(parent);
                }

                if (grandParent is IPropertyTreeRoot treeRoot)
                {
                    treeRoot.RemoveEmptyDependencies();
                }
                propertyItem.PropagateToParents();
            }
        }

        /// <summary>
        /// Single-item appends always return false and add nothing; items enter the tree only
        /// through the enumerable overload.
        /// </summary>
        public override bool Append(IPropertyItem interseptedEntities)
        {
            return false;
        }

        public override void AcquireImageAndName()
        {
            // Loads the icon as a relative pack resource URI.
            Image = new BitmapImage(new Uri(@"/Guardian;component/Resources/ObjectStyles16.png", UriKind.Relative));
            Caption = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyType);
        }

        /// <summary>
        /// Two modes exist. With true, it returns the grandchildren of each SoapGroupItem child,
        /// that is, subcategories under parent-category nodes. With false, it also adds the direct
        /// children. For example, if group G holds node P (with S1 and S2) and a directly attached
        /// S3, then true yields S1 and S2, and false yields S1, S2, P and S3. Children that are not
        /// SoapGroupItem are ignored.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            if (lowestLevelElementEntities)
            {
                return Dependencies.OfType<SoapGroupItem>()
                   .SelectMany(x => x.Dependencies)
                   .SelectMany(x => x.Dependencies)
                   .OfType<IPropertyItem>();
            }

            var allElementEntities1 = Dependencies.OfType<SoapGroupItem>()
               .SelectMany(x => x.Dependencies)
               .SelectMany(x => x.Dependencies)
               .OfType<IPropertyItem>();

            var allElementEntities3 = Dependencies.OfType<SoapGroupItem>()
               .SelectMany(x => x.Dependencies)
               .OfType<IPropertyItem>();

            // Union removes items that appear at both depths, using default equality.
            var result = allElementEntities1
                .Union(allElementEntities3);

            return result;
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        /// <summary>
        /// This is an iterator, so none of the flags below are set until the caller enumerates the
        /// result. Items with children, such as parent-category nodes, are always cleared. Leaves
        /// that fail the mapping validity check lose their mapping, are flagged, and are yielded
        /// together with whether a mapping was removed. Valid leaves are cleared and not yielded.
        /// </summary>
        public override IEnumerable<System.Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList)
        {
            IEnumerable<IPropertyItem> itemsToMakeUsed;
            if (limitedList != null)
            {
                // A given list is narrowed to this node's PropertyType. A null list falls back to
                // the whole tree, including first-level nodes.
                itemsToMakeUsed = limitedList.Where(x => x.PropertyType == PropertyType);
            }
            else
            {
                itemsToMakeUsed = this.GetFlatListOfElementEntities(false);
            }

            foreach (IPropertyItem item in itemsToMakeUsed)
            {
                // A null Dependencies collection makes the comparison false, so the item is
                // treated as a leaf.
                if (item.Dependencies?.Count > 0)
                {
                    item.IsHardUsed_Rules = false;
                    continue;
                }

                if (!MappingHelper.IsValidForMapping(item, false))
                {
                    var removedMapping = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item);
                    item.IsHardUsed_Rules = true;
                    yield return new Tuple<IPropertyItem, bool>(item, removedMapping);
                }
                else
                {
                    item.IsHardUsed_Rules = false;
                }
            }
        }

        public override void ApplyMappingFromMapset(
            EntityMappingWorkingSet entityMappingWorkingSet,
            bool ignorePrevMappingContainer,
            IEnumerable<IPropertyItem> propertyItems)
        {
            // Keeps only mappings that are not deleted and whose source type is Subcategory or
            // LineStyle. A missing IsDeleted value counts as not deleted.
            var mappingsNeeded = entityMappingWorkingSet
                .GetMappingForAssignment()
                .Where(x =>
                    !x.IsDeleted.GetValueOrDefault(false)
                && (x.SourcePropertyIdentifier?.PropertyType == (int)MelreNix.Model.PropertyType.Subcategory
                || x.SourcePropertyIdentifier?.PropertyType == (int)MelreNix.Model.PropertyType.LineStyle));

            // Without an explicit list, only lowest-level entities are candidates, because the
            // default argument is true.
            var propertyItemsAll = propertyItems ?? this.GetFlatListOfElementEntities();

            foreach (var mappingInfo in mappingsNeeded)
            {
                var subcategoryName = mappingInfo.SourcePropertyIdentifier?.ItemName;
                // A missing source identifier or CategoryId becomes 0.
                var categoryId = mappingInfo.SourcePropertyIdentifier?.CategoryId ?? 0;
                if (string.IsNullOrEmpty(subcategoryName))
                {
                    continue;
                }

                // The parent-category filter only applies to negative category ids. With
                // CategoryId 0 or missing, every item whose Name matches receives the mapping,
                // whatever its parent. With a negative id, only items whose parent category id
                // equals it qualify.
                bool skipCategoryCheck = categoryId >= 0;
                // The candidate list is fixed with ToList before any mapping is applied. Items
                // that already have a MappingContainer are skipped unless
                // ignorePrevMappingContainer is set.
                foreach(var propertyItem in propertyItemsAll.Where(x =>
                    (ignorePrevMappingContainer || x.MappingContainer == null)
                    && (skipCategoryCheck || RevitUtils.GetParentCategoryId(x) == categoryId)
                    && x.Name == subcategoryName).ToList())
                {
                    entityMappingWorkingSet.ApplyMappingToEntity(propertyItem, mappingInfo);
                }
            }
        }

        /// <summary>
        /// Arguments are forwarded by position, so runAll becomes isForMainDocument and
        /// enableUnMappingProcessing becomes incomingOnly.
        /// </summary>
        public static PropertyItemProcessingDetails ProcessMapping(
            IEnumerable<IPropertyItem> entitiesToProcess,
            PropertyProcessingContext processingContext,
            Document document,
            bool runAll,
            bool enableUnMappingProcessing)
        {
            return processMapping(
                entitiesToProcess,
                processingContext,
                document,
                runAll,
                enableUnMappingProcessing);
        }

        /// <summary>
        /// Only entities with a processing payload and a resolvable data object are handled. For
        /// each one that has mapping info, the source subcategory is resolved and its read-only
        /// usage is checked. Then one of three paths runs: rename or merge into a destination,
        /// delete when there is no destination, or delete the looked-up source. Afterwards, the
        /// entity's additional payload runs when it is valid and this is the main document. The
        /// result lists modified and deleted items and whether anything changed.
        /// </summary>
        private static PropertyItemProcessingDetails processMapping(IEnumerable<IPropertyItem> entitiesToProcess,
            PropertyProcessingContext processingContext,
            Document document,
            bool isForMainDocument,
            bool incomingOnly)
        {
            bool hasMappingChanges = false;

            var processingDetails = new PropertyItemProcessingDetails();
            var interseptedGraphicsStyleEntitiesTobeProcessed = entitiesToProcess.Where(x => x.HasProcessingPayload);
            foreach (IPropertyItem entity in interseptedGraphicsStyleEntitiesTobeProcessed)
            {
                var elementEntity = entity as RevitEntity;
                var element = elementEntity.GetDataObject();
                // Entities without a data object are skipped completely, including the additional
                // payload at the end.
                if (element == null)
                {
                    continue;
                }

                var mappingContainer = elementEntity.MappingContainer;
                var mappingInfo = mappingContainer?.MappingInfo;
                if (mappingInfo is not null)
                {
                    Category mappedCategory;
                    // For invalid entities, or outside the main document, the source subcategory
                    // is searched in the document by name. Otherwise the entity supplies its own
                    // category.
                    if (!elementEntity.EnsureIsValidItem() || !isForMainDocument)
                    {
                        mappedCategory = GetMatchingSourceSubCategoryFromDocument(document, mappingInfo);
                    }
                    else
                    {
                        mappedCategory = elementEntity.GetRevitCategory(processingContext.DocumentEntityManager.DocumentWrapper);
                    }

                    var propertyIdentifier = RelatedElementInfo.Create(document, mappedCategory, true, null, null, true);
                    var propertyOverview = elementEntity?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(propertyIdentifier);
                    // A missing relation store or overview counts as not hard-used.
                    var isUsedAsHardUsed = propertyOverview?.HasAnyReadonlyUsage ?? false;

                    if (mappingInfo.DestinationPropertyIdentifier != null)
                    {
                        // Evaluates to 0 when there is no mapped category or it has no parent.
                        var destinationParentCategoryId = mappedCategory?.Parent?.Id?.GetIdValue() ?? 0;

                        Category destinationCategory = null;
                        // A destination is only looked up when the mapping targets the same parent
                        // category as the source. For example, a source under parent X with
                        // destination CategoryId X proceeds, while destination CategoryId Y leaves
                        // destinationCategory null and this entity changes nothing.
                        if (mappingInfo.DestinationPropertyIdentifier.CategoryId == destinationParentCategoryId)
                        {
                            destinationCategory = RevitUtils.GetCategoryOrNull(document, destinationParentCategoryId);
                        }

                        if (destinationCategory != null)
                        {
                            Category sameNamedSubcategory = null;
                            // An exact, case-sensitive name match is tried first.
                            foreach (Category sub in destinationCategory.SubCategories) // exact
                            {
                                if (string.Equals(sub.Name, mappingInfo.DestinationPropertyIdentifier.ItemName))
                                {
                                    sameNamedSubcategory = sub;
                                    break;
                                }
                            }

                            // Only when no exact match exists, the first case-insensitive match is
                            // used.
                            if (sameNamedSubcategory == null) // fallback path
                            {
                                foreach (Category sub in destinationCategory.SubCategories)
                                {
                                    if (string.Equals(
                                        sub.Name,
                                        mappingInfo.DestinationPropertyIdentifier.ItemName,
                                        StringComparison.OrdinalIgnoreCase))
                                    {
                                        sameNamedSubcategory = sub;
                                        break;
                                    }
                                }
                            }

                            // Ignore self
                            if (mappedCategory.Id == sameNamedSubcategory?.Id)
                            {
                                sameNamedSubcategory = null;
                            }

                            // Example: mapping "hidden lines" to "Hidden Lines" in the same
                            // parent. The exact search fails, the case-insensitive search finds
                            // the source itself, and it is cleared above, so the subcategory is
                            // renamed in place instead of being merged.
                            if (sameNamedSubcategory == null)
                            {
                                // No other subcategory with the same name exists in destination
                                // Rename the existing subcategory
                                var capturedSubCategoryElement = document.GetElement(mappedCategory.Id);
                                // Assigning Name renames the subcategory in the document. The
                                // continue also skips the additional payload for this entity.
                                capturedSubCategoryElement.Name = mappingInfo.DestinationPropertyIdentifier.ItemName;
                                hasMappingChanges = true;

                                processingDetails.ModifiedItems.Add(elementEntity);
                                continue;
                            }

                            // The destination id is recorded before any replacement or deletion
                            // happens.
                            processingDetails.AllDestinationIdList.Add(sameNamedSubcategory.Id.GetIdValue());
                            // Replacement runs before any delete, so the source subcategory still
                            // exists while it is being replaced.
                            ReplaceSubcategoryInKnownPlaces(processingContext, document, isForMainDocument, incomingOnly, mappedCategory, sameNamedSubcategory);
                            var isValidItem = elementEntity.EnsureIsValidItem();
                            if (!isValidItem || !isForMainDocument)
                            {
                                // Only subcategories with a positive id value are deleted or
                                // recorded. Any other id leaves this entity unrecorded, although
                                // hasMappingChanges is still set.
                                if (mappedCategory.Id.GetIdValue() > 0)
                                {
                                    // Subcategories with read-only usage are kept and reported as
                                    // modified instead of deleted.
                                    if (isUsedAsHardUsed)
                                    {
                                        processingDetails.ModifiedItems.Add(elementEntity);
                                    }
                                    else
                                    {
                                        document.Delete(mappedCategory.Id);
                                        processingDetails.DeletedItems.Add(elementEntity);
                                    }
                                }
                            }
                            else
                            {
                                if (isUsedAsHardUsed)
                                {
                                    processingDetails.ModifiedItems.Add(elementEntity);
                                }
                                else
                                {
                                    // On the main-document path, the entity's own element or
                                    // category id is deleted rather than mappedCategory.Id.
                                    document.Delete(elementEntity.GetElementOrCategoryId());
                                    processingDetails.DeletedItems.Add(elementEntity);
                                }
                            }
                            hasMappingChanges = true;
                        }
                    }
                    else if (elementEntity.EnsureIsValidItem() && isForMainDocument)
                    {
                        if (isUsedAsHardUsed)
                        {
                            processingDetails.ModifiedItems.Add(elementEntity);
                        }
                        else
                        {
                            document.Delete(elementEntity.GetElementOrCategoryId());
                            processingDetails.DeletedItems.Add(elementEntity);
                        }
                        hasMappingChanges = true;
                    }
                    else
                    {
                        //Check if mapped, then delete
                        if (mappedCategory != null)
                        {
                            var subCatElement = document.GetElement(mappedCategory.Id);
                            if (subCatElement != null)
                            {
                                document.Delete(subCatElement.Id);
                                processingDetails.DeletedItems.Add(elementEntity);
                                hasMappingChanges = true;
                            }
                        }
                    }
                }

                // Runs for every remaining entity that is valid in the main document, whether or
                // not it had mapping info.
                if ((elementEntity?.EnsureIsValidItem() ?? false) && isForMainDocument)
                {
                    elementEntity.AdditionalProcessingPayload?.Invoke(element, processingContext.DocumentEntityManager.DocumentWrapper);
                }
            }
            // True when any rename, deletion or merge was recorded on any entity.
            processingDetails.HasMappingEdits = hasMappingChanges;
            return processingDetails;
        }

        public static void ReplaceSubcategoryInKnownPlaces(PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool incomingOnly, Category sourceSubCategory, Category destSubcategory)
        {
            // Delegates replacement of the source subcategory with the destination to the
            // knowledge-base manager, tagged as a Subcategory operation.
            RevitKBManager.CheckAndReplace(MelreNix.Model.PropertyType.Subcategory, processingContext, document, isMainDocument, incomingOnly, sourceSubCategory, destSubcategory);
        }

        /// <summary>
        /// Returns the names used by the item's sibling subcategories under the same parent,
        /// excluding the item itself.
        /// </summary>
        public static List<string> GetTakenSubcategoryNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            PropertyItemBag bag = documentEntityManager.GetBagFor(selectedElement.PropertyType.Value);
            // A complete bag is answered from cached items without touching Revit. A null or
            // incomplete bag falls back to the Revit category. Only the fallback drops empty
            // names.
            if (bag?.IsItemsListComplete == true)
            {
                return bag.AllItems.Where(x => x.UPI.ParentId == selectedElement.UPI.ParentId && x.UPI.ElementIdWrapper.ElementId != selectedElement.UPI.ElementIdWrapper.ElementId).Select(x => x.Name).ToList();
            }
            else
            {
                var takenNames = new List<string>();
                var elementBeingMapped = selectedElement.GetRevitCategory(documentEntityManager.DocumentWrapper);

                if (elementBeingMapped != null)
                {
                    foreach (Category subcategory in elementBeingMapped.Parent.SubCategories)
                    {
                        if (elementBeingMapped.Id != subcategory.Id && !string.IsNullOrEmpty(subcategory.Name))
                            takenNames.Add(subcategory.Name);
                    }
                }

                return takenNames;
            }
        }

        /// <summary>
        /// In case-sensitive mode, it returns the first exact match and leaves the count at 0. In
        /// ignore-case mode, it counts every match and returns the first one. For example, with
        /// siblings "Glass" and "GLASS" and the item name "glass", it returns "Glass" with a count
        /// of 2. When isForDestination is false, only subcategories with a positive id value can
        /// match.
        /// </summary>
        public static Category GetMatchingSubcategoryFromDocument(Document document, PropertyIdentifier propertyIdentifier, bool isForDestination, bool ignoreCase, out int numberOfMatchForIgnoreCase)
        {
            numberOfMatchForIgnoreCase = 0;
            // A missing identifier or CategoryId looks up category 0. If no category is found, the
            // result is null.
            var parentCategory = RevitUtils.GetCategoryOrNull(document, propertyIdentifier?.CategoryId ?? 0);
            Category fallback = null;
            if (parentCategory != null)
            {
                foreach (Category subCategory in parentCategory.SubCategories)
                {
                    if (ignoreCase)
                    {
                        if (string.Equals(subCategory.Name, propertyIdentifier?.ItemName, StringComparison.OrdinalIgnoreCase)
                            && (isForDestination || subCategory.Id.GetIdValue() > 0))
                        {
                            fallback ??= subCategory;
                            numberOfMatchForIgnoreCase++;
                        }
                    }
                    else
                    {
                        if (string.Equals(subCategory.Name, propertyIdentifier?.ItemName)
                            && (isForDestination || subCategory.Id.GetIdValue() > 0))
                        {
                            return subCategory;
                        }
                    }
                }
            }

            return fallback;
        }

        protected override Category GetMatchingElementFromDocument(Document document, bool isMainDocumnet, PropertyIdentifier propertyIdentifier, bool isForDestination, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            // Always uses the case-sensitive search. The isMainDocumnet, documentEntityManager and
            // inScopeOnly arguments do not affect the result.
            return GetMatchingSubcategoryFromDocument(document, propertyIdentifier, isForDestination, false, out _);
        }

        /// <summary>
        /// Case-sensitive lookup of the mapping's source subcategory, limited to positive id
        /// values. It returns null when the parent or the name is not found.
        /// </summary>
        private static Category GetMatchingSourceSubCategoryFromDocument(Document document, MappingInfo mappingInfo)
        {
            var parentCategory = RevitUtils.GetCategoryOrNull(document, mappingInfo.SourcePropertyIdentifier?.CategoryId ?? 0);
            if (parentCategory != null)
            {
                foreach (Category subCategory in parentCategory.SubCategories)
                {
                    if (subCategory.Name == mappingInfo?.SourcePropertyIdentifier.ItemName
                        && subCategory.Id.GetIdValue() > 0)
                    {
                        return subCategory;
                    }
                }
            }
            return null;
        }

        private static Category GetMatchingDestinationSubCategoryFromDocument(Document document, MappingInfo mappingInfo)
        {
            var parentCategory = RevitUtils.GetCategoryOrNull(document, mappingInfo.DestinationPropertyIdentifier?.CategoryId ?? 0);
            if (parentCategory != null)
            {
                foreach (Category subCategory in parentCategory.SubCategories)
                {
                    if (subCategory.Name == mappingInfo?.DestinationPropertyIdentifier.ItemName)
                    {
                        return subCategory;
                    }
                }
            }
            return null;
        }

        private static bool IsPropertyToBeIgnored(Document document, IPropertyItem entity)
        {
            // Reads the parent category id and the entity's own id, then applies the rule in
            // IsCustomCategoryOrItsSubcategory.
            var parentCategoryId = entity.UPI.ParentCategoryId?.GetIdValue();
            var entityCategoryId = entity.UPI.ElementIdWrapper.ElementIdInt;
            return IsCustomCategoryOrItsSubcategory(parentCategoryId, entityCategoryId);
        }

        /// <summary>
        /// True when there is no parent and the id is positive, or when the parent id is positive,
        /// or when either id equals the fixed constant. For example, a null parent with id 42 gives
        /// true, while parent -5 with id 42 gives false.
        /// </summary>
        public static bool IsCustomCategoryOrItsSubcategory(long? parentCategoryId, long? categoryId)
        {
            long entityCategoryId = categoryId ?? 0;
            long entityCategoryIdParentId = parentCategoryId ?? 0;
            if ((!parentCategoryId.HasValue && entityCategoryId > 0)
                || (parentCategoryId.HasValue && entityCategoryIdParentId > 0)
                || entityCategoryId == -2000196L || entityCategoryIdParentId == -2000196L)
                return true;

            return false;
        }

        /// <summary>
        /// This method returns a dictionary with the keys being the scanned subcategory items and
        /// the lists of proposed merging candidates.
        /// </summary>
        /// <param name="document">The document against which the isMatch methods have to run</param>
        /// <param name="interseptedEntities">The entities to scan for duplicate candidates against</param>
        /// <returns></returns>
        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateSubCategories(
            Document document,
            DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IPropertyItem> interseptedEntities,
            PropertyExplorerUISettings uiSettings,
            Func<double, bool?> continueScanningCheckFunc = null)
        {
            // Each eligible entity not yet scanned is compared with its sibling subcategories, and
            // equal siblings are collected under the entity as key. Both ids then go into scanned,
            // so a sibling that appears later as an entity takes the else branch and joins the
            // existing group. Cancellation returns the partial result.
            var withDuplicates = new Dictionary<IPropertyItem, List<object>>();

            var scanned = new HashSet<long>();
            var totalStyles = interseptedEntities.Count();
            var processed = 0;
            // When this option is on, the scan stops as soon as more than one duplicate group
            // exists, or right after an already scanned entity is grouped.
            var skipOnSecondDuplicate = documentEntityManager.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;
            foreach (IPropertyItem entity in interseptedEntities)
            {
                if (entity.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.LineStyle
                    || MappingHelper.IsValidForMapping(entity.UPI.AsPropertyIdentifierWithItemElementId(), false))
                {
                    if (IsPropertyToBeIgnored(document, entity))
                        continue;
                    if (!scanned.Contains(entity.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                    {
                        // processed only advances for entities not yet scanned, so the reported
                        // fraction may stay below 1.
                        uiSettings?.SetProgress(null, null, null, null, null, processed++, totalStyles);

                        var elementBeingMapped = entity.GetRevitCategory(documentEntityManager.DocumentWrapper);
                        var elementBeingMappedParent = elementBeingMapped?.Parent;
                        if (elementBeingMappedParent is not null)
                        {
                            foreach (Category subcategory in elementBeingMappedParent.SubCategories)
                            {
                                if (uiSettings?.IsActiveAndCancellationRequested == true)
                                {
                                    return withDuplicates;
                                }

                                // Skips the entity itself and siblings already scanned, so a pair
                                // found from one side is not reported again from the other.
                                if (elementBeingMapped.Id == subcategory.Id
                                    || scanned.Contains(subcategory.Id.GetIdValue()))
                                {
                                    continue;
                                }

                                if (entity.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.LineStyle
                                    || MappingHelper.IsValidForMapping(PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(
                                        subcategory,
                                        MelreNix.Model.PropertyType.Subcategory), true))
                                {
                                    if (continueScanningCheckFunc is not null)
                                    {
                                        var continueScanningResult = continueScanningCheckFunc.Invoke((double)processed / (double)totalStyles);
                                        // A false answer ends only this entity's sibling loop. A
                                        // null answer means continue.
                                        if (!continueScanningResult.GetValueOrDefault(true))
                                            break;
                                    }

                                    List<string> includeValidParams = null;
                                    if (entity.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.LineStyle)
                                    {
                                        // Line styles are compared with this extra parameter name
                                        // included.
                                        includeValidParams = new() { "BuiltInCategory" };
                                    }

                                    if (RevitPropertyEqualityComparer.AreCategoriesEqual(
                                        elementBeingMapped,
                                        subcategory,
                                        includeValidParams))
                                    {
                                        if (withDuplicates.ContainsKey(entity))
                                        {
                                            withDuplicates[entity].Add(subcategory);
                                        }
                                        else
                                        {
                                            withDuplicates.Add(entity, new List<object>() { subcategory });
                                        }

                                        if (!scanned.Contains(subcategory.Id.GetIdValue()))
                                            scanned.Add(subcategory.Id.GetIdValue());
                                        if (!scanned.Contains(entity.UPI.ElementIdWrapper.ElementIdInt))
                                            scanned.Add(entity.UPI.ElementIdWrapper.ElementIdInt);
                                    }
                                    else if (!scanned.Contains(entity.UPI.ElementIdWrapper.ElementIdInt))
                                    {
                                        // The entity is marked scanned even when this sibling does
                                        // not match, so a repeated entity later goes to the else
                                        // branch.
                                        scanned.Add(entity.UPI.ElementIdWrapper.ElementIdInt);
                                    }

                                    if (skipOnSecondDuplicate && withDuplicates.Count > 1)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An entity reached again after being grouped as a sibling gets its own
                        // entry, built from the group it belongs to.
                        AddScannedDuplicateCategories(withDuplicates, documentEntityManager, entity, MelreNix.Model.PropertyType.Subcategory);
                        if (skipOnSecondDuplicate)
                        {
                            break;
                        }
                    }
                    if (skipOnSecondDuplicate && withDuplicates.Count > 1)
                    {
                        break;
                    }
                }
            }
            return withDuplicates;
        }

        /// <summary>
        /// Finds the group list containing a category with this entity's id, then finds the key
        /// that owns that exact list instance. The entity then receives that list plus the key's
        /// own category, minus itself. For example, if key A holds [B, C], entity B gets [C, A's
        /// category]. A PropertyType is filled in when missing.
        /// </summary>
        protected static void AddScannedDuplicateCategories(Dictionary<IPropertyItem, List<object>> withDuplicates, DocumentEntityManagerBase documentEntityManager, IPropertyItem entity, PropertyType propertyType)
        {
            if (!entity.PropertyType.HasValue)
            {
                entity.PropertyType = propertyType;
            }

            //find the existing duplicate group with the same ItemProperty we have to find
            var foundGroup = withDuplicates.Values.FirstOrDefault(
                    x => x.Select(y => (y as Category)?.Id)
                    .Contains(entity.GetElementOrCategoryId()));

            if (foundGroup != null)
            {
                //find the existing key
                IPropertyItem pi = null;
                foreach (var wdv in withDuplicates)
                {
                    // Compares list references, so only the key that owns this exact list is
                    // matched.
                    if (wdv.Value == foundGroup)
                    {
                        pi = wdv.Key;
                    }
                }

                if (pi != null)
                {
                    //add the property to the existing group
                    var valuesToAdd = foundGroup
                        .Union(new List<object>() { pi.GetRevitCategory(documentEntityManager.DocumentWrapper) })
                        .Where(x => (x as Category).Id != entity.GetElementOrCategoryId());

                    if (withDuplicates.ContainsKey(entity))
                    {
                        withDuplicates[entity].AddRange(valuesToAdd);
                    }
                    else
                    {
                        var toAdd = new List<object>();
                        toAdd.AddRange(valuesToAdd);
                        withDuplicates.Add(entity, toAdd);
                    }
                }
            }
        }

        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            // Same cleanup rule as the instance overload, applied to the supplied entities.
            return GatherSubCategoriesForDeletion(entitiesToProcess, processingResult);
        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            // Uses only lowest-level entities, because the default argument of
            // GetFlatListOfElementEntities is true.
            return GatherSubCategoriesForDeletion(GetFlatListOfElementEntities(), processingResult);
        }

        private static IList<ElementId> GatherSubCategoriesForDeletion(IEnumerable<IPropertyBaseItem> subCategoryMainEntities, ProcessingResult processingResult)
        {
            var result = new List<ElementId>();
            foreach (IPropertyItem entity in subCategoryMainEntities.OfType<IPropertyItem>())
            {
                // An entity is collected only when it is both not allowed and not mapped. It is
                // also added to processingResult.DeletedItems as a side effect.
                if (entity != null && !entity.GetIsAllowed() && !entity.IsMapped)
                {
                    result.Add(entity.GetElementOrCategoryId());
                    processingResult.DeletedItems.Add(entity);
                }
            }
            return result;
        }
    }
}
