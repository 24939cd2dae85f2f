/*
 * Groups the intercepted Revit view templates of a property tree by view-type label, attaches
 * name-based mappings to them, and carries those mappings out in the Revit document. Append files
 * each entity under a group item keyed by UPI.ViewTypeGroupLabel, and GetFlatListOfElementEntities
 * flattens that two-level tree back into one sequence. ApplyMappingFromMapset pairs mappings with
 * entities by name. ProcessMappingNEW then renames, replaces or deletes view templates and
 * collects the outcome in PropertyItemProcessingDetails. FindMatchingDuplicateViewTemplate
 * separately scans the document's view templates for duplicates, reporting progress and honouring
 * cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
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
using Soap.VisualHierarchy;
using MelreNix.Model;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Node for the view-template property type: its Dependencies are group items, and each group
    /// holds the view-template entities that share one view-type label.
    /// </summary>
    public class SoapViewTemplateGroupItem : SoapInterceptedItemBase<View>, IConcretePropertyTypeGroupItem
    {
        private PropertyHierarchyItem visualTree;
        /// <summary>
        /// Context and PropertyType are set before AcquireImageAndName, because the caption is
        /// looked up from PropertyType.
        /// </summary>
        public SoapViewTemplateGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.ViewTemplate;

            AcquireImageAndName();
        }

        public PropertyHierarchyItem VisualTree
        {
            get { return visualTree; }
            set
            {
                // Assigning the same tree again returns early, so no VisualTree change
                // notification is raised.
                if (Equals(visualTree, value)) return;
                visualTree = value;
                OnPropertyChanged(nameof(VisualTree));
            }
        }

        public override void AcquireImageAndName()
        {
            // Relative pack URI resolving the 16-pixel icon from the resources of the Guardian
            // assembly.
            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Guardian;component/Resources/ViewTemplate16.png", UriKind.Relative));          
            Caption = GetTopNodeCaptionByPropertyType(PropertyType);
        }

        /// <summary>
        /// Finds or creates the group for the entity's view-type label, then adds the entity only
        /// if no entity in that group already has the same Caption (ordinal, case-sensitive). For
        /// example, a second "Plan A" under the same label returns false and is not added, while
        /// "plan a" would be added.
        /// </summary>
        public override bool Append(IPropertyItem entity)
        {
            var item = GetOrCreateGroupItem(entity.UPI.ViewTypeGroupLabel);
            if (!item.Dependencies.Any(x => string.Equals(x.Caption, entity.Caption)))
            {
                item.AddDependency(entity);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds each entity through the single-item overload and discards its true/false result, so
        /// entities whose caption is already taken are skipped silently.
        /// </summary>
        public override void Append(IEnumerable<IPropertyItem> entities)
        {
            foreach (var entity in entities)
                Append(entity);
        }

        /// <summary>
        /// Removes the item from every group that contains it and drops any group left empty. The
        /// group list is copied with ToList so groups can be removed while looping. Afterwards the
        /// root prunes empty branches and mapping state is pushed to parents; propertyItem must
        /// implement IMappableItem, or the cast throws.
        /// </summary>
        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            foreach (var item in Dependencies.ToList())
            {
                if (item.Dependencies.Contains(propertyItem))
                {
                    item.Dependencies.Remove(propertyItem);
                    if (!item.Dependencies.Any())
                    {
                        Dependencies.Remove(item);
                    }
                }
            }
            (Parent as IPropertyTreeRoot)?.RemoveEmptyDependencies();
            ((IMappableItem)propertyItem).PropagateToParents();
        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return GetElementIdsForCleanup(GetFlatListOfElementEntities(), processingResult);
        }

        /// <summary>
        /// Picks view-template entities that carry a processing payload, are not allowed, are not
        /// mapped and have a UPI whose type passes ReflectionUtils.Is against View. Each hit is
        /// returned as an id and is also recorded in processingResult.DeletedItems. Nothing is
        /// deleted here; the caller does that with the ids.
        /// </summary>
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entities, ProcessingResult processingResult)
        {
            var ids = new List<ElementId>();
            foreach (var item in entities.Where(x => x.PropertyType == MelreNix.Model.PropertyType.ViewTemplate && x.HasProcessingPayload))
            {
                if (item != null && !item.GetIsAllowed() && !item.IsMapped && item.UPI != null)
                {
                    if (Utils.ReflectionUtils.Is(item.UPI.Type, typeof(View)))
                    {
                        ids.Add(item.UPI.ElementIdWrapper.ElementId);
                        processingResult.DeletedItems.Add(item);
                    }
                }
            }
            return ids;
        }

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {            
            // Flattens the two levels (groups, then their entities) and keeps only IPropertyItem
            // instances.
            return Dependencies.SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        /// <summary>
        /// A mapping is used only if it is not flagged deleted (a null flag counts as not deleted)
        /// and its source property type equals this group's type. Entities are matched by exact,
        /// case-sensitive UPI.Name against the mapping's ItemName. Entities that already have a
        /// MappingContainer are skipped unless ignorePrevMappingContainer is set.
        /// </summary>
        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            var mappings = entityMappingWorkingSet.GetMappingForAssignment()
                .Where(x => !x.IsDeleted.GetValueOrDefault(false) &&
                     x.SourcePropertyIdentifier?.PropertyType != null && x.SourcePropertyIdentifier?.PropertyType == (int)PropertyType);

            // A null propertyItems means every entity in this group's tree is considered.
            var entitiesForConsideration = propertyItems ?? GetFlatListOfElementEntities();       
            foreach (var mapping in mappings)
            {
                var viewTemplateName = mapping.SourcePropertyIdentifier?.ItemName;
                // Mappings without a source item name cannot match any entity and are skipped.
                if (!string.IsNullOrEmpty(viewTemplateName))
                {
                    // ToList takes a snapshot of the matches before ApplyMappingToEntity runs on
                    // them.
                    foreach (var entity in entitiesForConsideration.Where(x => (ignorePrevMappingContainer || ((IMappableItem)x).MappingContainer == null) && string.Equals(x.UPI.Name, viewTemplateName)).ToList())
                    {
                        entityMappingWorkingSet.ApplyMappingToEntity(entity, mapping);
                    }
                }
            }
        }

        public static PropertyItemProcessingDetails ProcessMappingNEW(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document revitDocument, bool isMainDocument, bool replaceOnlyInScope)
        {             
            var formerAll = entitiesToProcess;
            //Must first process RenameCandidate Views, because to LoadIntercepter.Mapping.GetMappingForAssignment, the RenameCandidate Views appear at the very end after ordering
            var renameCandidates = entitiesToProcess.Where(x => x?.MappingContainer?.IsRenameCandidate == true);
            // Except uses default equality and also drops repeated entries, so each non-rename
            // entity is processed at most once in the second batch.
            var nonRenameCandidates = formerAll.Except(renameCandidates);

            var results1 = ProcessMappingForEntityListNEW(renameCandidates, processingContext, revitDocument, isMainDocument, replaceOnlyInScope);
            var results2 = ProcessMappingForEntityListNEW(nonRenameCandidates, processingContext, revitDocument, isMainDocument, replaceOnlyInScope);
            
            // Both batches run against the same document in turn, and their details are merged
            // into one result.
            return PropertyItemProcessingDetails.Combine(results1, results2);
        }

        /// <summary>
        /// Handles only entities that have a payload, whose data object is a View and whose
        /// MappingContainer has MappingInfo. Each such entity ends in one of three ways: it is
        /// replaced by another template, renamed, or deleted. Like any Revit change, the Delete
        /// calls and Name assignments must run inside an open transaction.
        /// </summary>
        private static PropertyItemProcessingDetails ProcessMappingForEntityListNEW(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool replaceOnlyInScope)
        {
            var details = new PropertyItemProcessingDetails();

            var anyMappingSelected = false;
            foreach (var entity in entitiesToProcess.Where(x => x.HasProcessingPayload))
            {
                var viewTemplate = entity.GetDataObject() as View; ;
  
                if (viewTemplate != null)
                {                                                           
                    if (entity?.MappingContainer != null)
                    {
                        var mapping = entity.MappingContainer.MappingInfo;                      
                        if (mapping != null)
                        {

                            // The relation store tells whether this template has read-only usages;
                            // if the store or the overview is missing, it counts as not read-only.
                            var relatedElementInfo = RelatedElementInfo.Create(document, viewTemplate, true, default(PropertyType?), null, true);
                            var relationOverview = entity?.GPM?.DocumentLevelElementRelationStore?.GetRelationOverview(relatedElementInfo);
                            var isViewTemplateReadonlyInUse = relationOverview?.HasAnyReadonlyUsage ?? false;

                            if (mapping.DestinationPropertyIdentifier != null)
                            {                                
                                // An exact name match is tried first, and a case-insensitive match
                                // only if that fails. For example, the destination "Floor Plan"
                                // matches a template named "floor plan" only when no template
                                // named exactly "Floor Plan" exists.
                                var viewTemplates = ElementStore.GetAllViewTemplates(document, isMainDocument, processingContext.DocumentEntityManager, false);
                                var destinationViewTemplate = viewTemplates.FirstOrDefault(x => string.Equals(x.Name, mapping.DestinationPropertyIdentifier.ItemName));
                                if(destinationViewTemplate == null)
                                {
                                    destinationViewTemplate = viewTemplates.FirstOrDefault(x => string.Equals(x.Name, mapping.DestinationPropertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase));
                                }              

                                // If the lookup finds the source template itself, the destination
                                // is cleared so the rename branch runs. For example, source "floor
                                // plan" mapped to "Floor Plan", with no exact match, finds itself
                                // case-insensitively and is then renamed to "Floor Plan".
                                if(viewTemplate.Id == destinationViewTemplate?.Id)
                                {
                                    destinationViewTemplate = null;
                                }
                                
                                if(destinationViewTemplate != null) //duplicate entity in source document            
                                {                                    

                                    // The id of the surviving template is kept so callers can see
                                    // where references were redirected.
                                    details.AllDestinationIdList.Add(destinationViewTemplate.Id.GetIdValue());

                                    // References are moved to the destination before the source is
                                    // deleted, while the source element still exists.
                                    ReplaceViewTemplateInKnownPlacesNEW(processingContext, document, isMainDocument, replaceOnlyInScope, viewTemplate, destinationViewTemplate);
                                    // A template with read-only usages stays in the document and
                                    // is reported as modified; otherwise it is reported as deleted
                                    // and removed.
                                    if (isViewTemplateReadonlyInUse)
                                    {
                                        details.ModifiedItems.Add(entity);//form this property type, readonly registered entity could not be deleted !                                   
                                    }
                                    else
                                    {
                                        details.DeletedItems.Add(entity); //un-registered element can be deleted !
                                        document.Delete(viewTemplate.Id);
                                    }
                                    
                                    anyMappingSelected = true;
                                }
                                else
                                {//priviously existing view template or newly introduced source view template                                  

                                    // No other template holds this name (the found template was
                                    // the source itself or nothing), so the source takes the
                                    // destination name.
                                    viewTemplate.Name = mapping.DestinationPropertyIdentifier.ItemName;
                                    details.ModifiedItems.Add(entity);                                
                                    anyMappingSelected = true;
                                }
                            }
                            else//deletion candidate
                            {
                                    details.DeletedItems.Add(entity);                                    
                                    document.Delete(entity.GetElementOrCategoryId());
                                    anyMappingSelected = true;
                            }                            
                        }
                    }
                }
            }
            // True when at least one entity went through a replace, rename or delete branch.
            details.HasMappingEdits = anyMappingSelected;
            return details;
        }

     
        private static void ReplaceViewTemplateInKnownPlacesNEW(PropertyProcessingContext processingContext, Document document, bool isMainDocument, bool replaceOnlyInScope, View sourceElement, View destElement)
        {
            // Hands the source/destination pair to RevitKBManager under the ViewTemplate property
            // type, which does the actual reference replacement.
            RevitKBManager.CheckAndReplace(MelreNix.Model.PropertyType.ViewTemplate, processingContext, document, isMainDocument, replaceOnlyInScope, sourceElement, destElement);
        }

        /// <summary>
        /// Returns null and a count of 0 when propertyIdentifier is null. In case-insensitive mode
        /// the count reports how many templates match, e.g. "Plan" and "plan" give 2, and the first
        /// match is returned. In case-sensitive mode the count stays 0.
        /// </summary>
        public static View GetMatchingViewTemplateTypeFromDocument(Document document, bool isMainDocumnet, PropertyIdentifier propertyIdentifier, bool ignoreCase, out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            numberOfMatchForIgnoreCase = 0;
            if (propertyIdentifier != null)
            {      

                if (ignoreCase)
                {                   
                    var queryC = ElementStore.GetAllViewTemplates(document, isMainDocumnet, documentEntityManager, inScopeOnly).Where(
                        x => string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase));

                    numberOfMatchForIgnoreCase = queryC.Count();

                    return queryC.FirstOrDefault();
                }
                else
                {                    
                    return ElementStore.GetAllViewTemplates(document, isMainDocumnet, documentEntityManager, inScopeOnly).FirstOrDefault(
                          x => string.Equals(x.Name, propertyIdentifier.ItemName));
                }
               
            }
            return null;
        }

        public static List<string> GetTakenViewTemplateNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            // Lists the names of all view templates in the main document except the selected
            // element, so the selected template's own name is not counted as taken.
            return ElementStore.GetAllViewTemplates(documentEntityManager.DocumentWrapper.GetRevitDocument(), true, documentEntityManager, false).Where(x => selectedElement.UPI.ElementIdWrapper.ElementId != x.Id).Select(x => x.Name).ToList();
        }

        protected override View GetMatchingElementFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool isForDestination, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            // Always matches case-sensitively and discards the match count.
            return GetMatchingViewTemplateTypeFromDocument(document, isMainDocument, propertyIdentifier, false, out var count, documentEntityManager, inScopeOnly);
        }

        #region << Duplicate Cache >>
       
        /// <summary>
        /// Returns a dictionary that maps each scanned entity to the duplicates found for it. It
        /// stops early on user cancellation, when continueScanningCheckFunc returns false, or, when
        /// skipOnSecondDuplicate is set, once enough duplicates are found.
        /// </summary>
        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateViewTemplate(Document document, DocumentEntityManagerBase documentEntityManager, IEnumerable<IPropertyItem> interseptedEntities, ProgressViewHelper progressHelper, Func<double, bool?> continueScanningCheckFunc = null)
        {
            var result = new Dictionary<IPropertyItem, List<object>>();

            // Holds element ids already claimed as duplicates; it is shared with
            // FindMatchingDuplicates across all iterations.
            var allDuplicateCheckedIds = new HashSet<long>();//new duplicate strategy  

            var total = interseptedEntities.Count();
            var progress = 0;

            // With no invocation context, scanning does not stop at the second duplicate.
            var skipOnSecondDuplicate = documentEntityManager.InvocationContext?.Should_DuplicateCheck_SkipOnSecondDuplicate() ?? false;//new duplicate strategy 

            
            var allRevitViewTemplates = ElementStore.GetAllViewTemplates(document,true, documentEntityManager, false).ToList();
            
            if (allRevitViewTemplates != null && allRevitViewTemplates.Any())
            {                
                var viewTemplatesToConsider = documentEntityManager?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.ViewTemplates?.GetFlatListOfElementEntities()?.Select(x => x as RevitEntity)?.WhereNN()?.ToList();
               
                IEnumerable<View> allRevitViewTemplatesIntersept;
                IEnumerable<IPropertyItem> interseptViewTemplatesIntersept;
                // If the property tree already holds view-template entities, both sides are
                // limited to those ids, keeping every same-name entry. Otherwise each side keeps
                // only the first element per name.
                if (viewTemplatesToConsider != null && viewTemplatesToConsider.Any())
                {//new duplicate strategy ("Review Mappings" or "Map Objects" considers only Intersepted items)
                    allRevitViewTemplatesIntersept = allRevitViewTemplates.GroupBy(x => x.Name).SelectMany(y => y.ToList().Where(z => viewTemplatesToConsider.Any(zz => zz.ElementIDWrapper.ElementId == z.Id)));
                    interseptViewTemplatesIntersept = interseptedEntities.GroupBy(x => x.Name).SelectMany(y => y.ToList().Where(z => viewTemplatesToConsider.Any(zz => zz.ElementIDWrapper.ElementId == z.UPI.ElementIdWrapper.ElementId)));

                }//former strategy ("Review Objects" considers both Intersepted and Non-Intersepted items)
                else
                {                    
                    // For example, three document templates named "Plan" collapse to the first one
                    // here.
                    allRevitViewTemplatesIntersept = allRevitViewTemplates.GroupBy(x => x.Name).Select(y => y.FirstOrDefault()).ToList();
                    interseptViewTemplatesIntersept = interseptedEntities.GroupBy(x => x.Name).Select(y => y.FirstOrDefault()).ToList();
                }

                if (allRevitViewTemplatesIntersept != null && allRevitViewTemplatesIntersept.Any() && interseptViewTemplatesIntersept != null && interseptViewTemplatesIntersept.Any())
                {
                    foreach (var entity in interseptViewTemplatesIntersept)
                    {
                        // Cancellation returns the partial result gathered so far.
                        if (progressHelper?.IsCancelledByUser() == true) return result;

                        // The callback receives the fraction completed before this entity, e.g. 3
                        // of 12 gives 0.25. A false reply stops the scan; a null callback or reply
                        // continues.
                        var continueScanning = continueScanningCheckFunc?.Invoke((double)progress / total);
                        if (continueScanning == false)
                        {
                            break;
                        }
                        else if (progressHelper?.ProgressViewModel?.ShowDoubleProgressBar == true)
                        {
                            progressHelper?.SetProgress(progress2value: progress++, progress2maxValue: total);
                        }
                        else
                        {
                            progressHelper?.SetProgress(value: progress++, maxValue: total);
                        }
                      

                        // An entity whose id was already claimed as a duplicate is not searched
                        // again. Instead it is recorded as a scanned duplicate entry.
                        if (!allDuplicateCheckedIds.Contains(entity.UPI.ElementIdWrapper.ElementId.GetIdValue()))
                        {
                            // Candidates exclude the entity itself and claimed ids. Because Where
                            // is lazy, the claimed set is read at the moment
                            // FindMatchingDuplicates enumerates the candidates.
                            var matchingDocElements = allRevitViewTemplatesIntersept.Where(x => x.Id != entity.UPI.ElementIdWrapper.ElementId && !allDuplicateCheckedIds.Contains(x.Id.GetIdValue()));//new duplicate strategy 
                            FindMatchingDuplicates(entity, matchingDocElements, result, MelreNix.Model.PropertyType.ViewTemplate, progressHelper, skipOnSecondDuplicate, allDuplicateCheckedIds);
                        }
                        else
                        {
                            AddScannedDuplicateElements(result, entity, MelreNix.Model.PropertyType.ViewTemplate);//new duplicate strategy , this creates guardian duplicate entry for given entity                            
                            if (skipOnSecondDuplicate) break;
                        }
                        if (skipOnSecondDuplicate && result.Count(x => x.Value.Count > 0) > 1) break;//"Review Mappings" or "Map Objects" --> two duplicates will suffice (one is original and other is duplicate)
                    }
                }                
            }

            return result;
        }       
        #endregion

        #region << Unused >>
        

        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            return null;
        }

        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            return null;
        }
        #endregion        
    }
}
