/*
 * Sorts cloud fill pattern entities into a two-level tree: this item's Dependencies hold subgroup
 * nodes, one per fill pattern target caption, and each subgroup holds the entities. Append places
 * an entity under the subgroup named from its FillPatternDetails and skips captions already
 * present there, while RemoveEntity and RemoveEntities take entities back out. Mapping, cleanup
 * and flat-list work goes to a FillPatternGroupItemBehavior that is created on first use, and the
 * constructor triggers that first use through AcquireImageAndName. The static processMapping turns
 * each pending entity's mapping into a rename, a delete, or a delete plus a swap to an existing
 * destination, and reports what happened in a PropertyItemProcessingDetails.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Context;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.PropertyRepresentation;
using Soap.Utils;
using Soap.VisualHierarchy;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties.Models
{
    public class CloudFillPatternsGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
    {
        private IFillPatternGroupItemBehavior _standardBehavior;
        /// <summary>
        /// Built lazily with this group as its owner; the constructor reaches it through
        /// AcquireImageAndName, so it exists once construction ends.
        /// </summary>
        private IFillPatternGroupItemBehavior Behavior => _standardBehavior ??= new FillPatternGroupItemBehavior(this);

        private PropertyHierarchyItem _visualTree;
        /// <summary>
        /// Assigning a value equal to the current one returns early, so OnPropertyToTransitive
        /// fires only on a real change.
        /// </summary>
        public PropertyHierarchyItem VisualTree { get => _visualTree; set { if (Equals(_visualTree, value)) return; _visualTree = value; OnPropertyToTransitive(nameof(VisualTree)); } }

        /// <summary>
        /// Creates a group item to hold a set of property items.
        /// </summary>
        public CloudFillPatternsGroupItem(PropertyExplorerContext Context)
        {
            PropertyType = MelreNix.Model.PropertyType.FillPattern;
            this.Context = Context;
            GuardianContext = Context.GuardianContext;
            // Runs last, after PropertyType, Context and GuardianContext are assigned, so all
            // three are set when the behavior is first created and called.
            AcquireImageAndName();
        }

        /// <summary>
        /// Returns true only when the entity is added: it must be a FillPattern entity with
        /// FillPatternDetails, and its subgroup must not already hold a dependency whose Caption is
        /// equal under ordinal, case-sensitive comparison. For example, two entities captioned
        /// "Solid" with the same target leave one node, and the second call returns false.
        /// </summary>
        public override bool Append(IPropertyItem mappableItem)
        {
            var companyProperty = mappableItem as CloudEntity;

            var companyPropertyData = companyProperty.GetDataObject() as CloudProperty;
            if (companyProperty.PropertyType == MelreNix.Model.PropertyType.FillPattern)
            {
                if (null != companyPropertyData?.FillPatternDetails)
                {
                    // The numeric FillPatternType value is cast to Revit's FillPatternTarget enum
                    // and turned into a caption that names the subgroup, so entities with the same
                    // target share one subgroup.
                    string groupingName = RevitUtils.GetFillPatternTargetTypeCaption((FillPatternTarget)companyPropertyData.FillPatternDetails.FillPatternType.Value);
                    var groupItem = GetOrCreateGroupItem(groupingName);

                    // The duplicate check looks only inside this subgroup, so the same caption can
                    // appear once under each target.
                    if (!groupItem.Dependencies.Any(x => string.Equals(x.Caption, companyProperty.Caption)))
                    {
                        groupItem.AddDependency(companyProperty);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new group node for the specified group name if it doesn't already exist.
        /// </summary>
        /// <param name="groupName">The name of the group node to create.</param>
        /// <param name="hasLazyLoadedDependencies">Indicates whether the group has lazily loaded dependencies (default: false).</param>
        public void CreateNode(string groupName, bool hasLazyLoadedDependencies = false)
        {
            GetOrCreateGroupItem(groupName, hasLazyLoadedDependencies: hasLazyLoadedDependencies);
        }

        /// <summary>
        /// Calls the single-item Append for each entity and ignores its result, so rejected or
        /// duplicate entities are dropped silently.
        /// </summary>
        public override void Append(IEnumerable<IPropertyItem> companyPropertiesMappable)
        {
            foreach (var mappableItem in companyPropertiesMappable)
            {
                Append(mappableItem);
            }
        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            // Loops over a copy of the subgroup list because an emptied subgroup is removed from
            // Dependencies inside the loop, and changing the live collection while enumerating it
            // would throw.
            foreach (var hierarchyItem in Dependencies.ToList())
            {
                if (hierarchyItem.Dependencies.Contains(propertyItem))
                {
                    hierarchyItem.Dependencies.Remove(propertyItem);

                    // A subgroup left with no entities is removed, so empty target nodes do not
                    // stay in the tree.
                    if (!hierarchyItem.Dependencies.Any())
                    {
                        Dependencies.Remove(hierarchyItem);
                    }
                }
            }
        }

        /// <summary>
        /// Obtains the <a href="http://www.revitapidocs.com/2021/5569c9dc-6cbf-e189-20e6-6aa0c7a040bd.htm">AppearanceAssetElement</a> for clean-up.
        /// </summary>
        /// <returns>The AppearanceAssetElement IDs.</returns>
        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            // Returns a new empty list, so this group contributes no appearance asset ids.
            return new List<ElementId> { };
        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet,
            bool ignorePrevMappingContainer,
            IEnumerable<IPropertyItem> propertyItems)
        {
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
        }

        /// <summary>
        /// Obtains the <a href="http://www.revitapidocs.com/2021/57c0b631-0dd4-57eb-2526-1e1619dcc5ee.htm">StructuralAssetElement</a> and <a href="http://www.revitapidocs.com/2023/be2a6f82-fee8-4eb3-675d-8be0998ee35f.htm">ThermalAssetElement</a> for clean-up.
        /// </summary>
        /// <returns>The <a href="http://www.revitapidocs.com/2021/57c0b631-0dd4-57eb-2526-1e1619dcc5ee.htm">StructuralAssetElement</a> and <a href="http://www.revitapidocs.com/2023/be2a6f82-fee8-4eb3-675d-8be0998ee35f.htm">ThermalAssetElement</a> IDs.</returns>
        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            return null;
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        /// <summary>
        /// This enables for entities to participate in special processing after the regular analysis and clean-up processing has been done (inside of the <see cref="WorksetDocumentEntityManager"/>).
        /// </summary>
        /// <param name="cloudProcessingManager">The <see cref="GuardianCloudProcessingManager"/> to apply processing with.</param>
        /// <param name="entitiesToProcess">The entities to process.</param>
        public static PropertyItemProcessingDetails ProcessMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess = null)
            => processMapping(cloudProcessingManager, entitiesToProcess);
        /// <summary>
        /// Handles each entity whose HasProcessingPayload is set and whose data object is a
        /// CloudProperty; all others are skipped. With no mapping info the entity only gets its
        /// change record stamped. With a destination it is either renamed in place or deleted in
        /// favour of a distinct existing destination. With mapping info but no destination it is
        /// deleted. HasMappingEdits ends true if any entity took one of these three paths.
        /// </summary>
        public static PropertyItemProcessingDetails processMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess = null)
        {
            var hasMappingEdits = false;
            PropertyItemProcessingDetails propertyItemProcessingDetails = new PropertyItemProcessingDetails();
            // entitiesToProcess defaults to null, which is treated as an empty list.
            var entities = entitiesToProcess ?? new List<IPropertyItem>();
            // The document wrapper is read once and reused: its cloud document is searched for
            // destinations, and the wrapper itself is passed to each entity's
            // AdditionalProcessingPayload.
            var iDocumentWrapper = cloudProcessingManager.ProcessingContext.DocumentEntityManager.DocumentWrapper;
            var cloudDocument = iDocumentWrapper.GetCloudDocument();
            var pendingCloudProperties = entities.Where(x => x.HasProcessingPayload);
            foreach (var propertyItem in pendingCloudProperties)
            {
                var cloudEntity = propertyItem as CloudEntity;
                var cloudProperty = propertyItem.GetDataObject() as CloudProperty;
                if (cloudProperty != null)
                {
                    // Keyed by the entity's cloud property unique id. ChTy is filled in below by
                    // the chosen path, and the record is attached to the change record at the end
                    // even when no path applies.
                    var processChangeMetaData = new PropertyInstanceTransformInfo()
                    {
                        ROrCUid = propertyItem.GetCloudPropertyUniqueId()
                    };

                    var mappingInfo = propertyItem.MappingContainer.MappingInfo;
                    var destinationInfo = mappingInfo?.DestinationPropertyIdentifier;
                    AddOrEditDetail<CloudEntity> obj = null;
                    if (mappingInfo != null)
                    {
                        if (destinationInfo != null) //rename to existing/ "ghost"
                        {
                            // A destination with the same CloudPropertyGuid as the source is the
                            // entity itself, so it is cleared to null and the mapping is handled
                            // as a rename rather than as a replacement by itself.
                            var destElement = GetMatchingElementFromDocument(cloudDocument, destinationInfo, true) as CloudProperty;
                            if (destElement != null && string.Equals(destElement.CloudPropertyGuid, cloudProperty.CloudPropertyGuid))
                            {
                                destElement = null;
                            }

                            // there's an existing fill pattern to map to, so trash the current one (because it isn't the same).
                            if (destElement != null)
                            {
                                // The destination guid is recorded, the source is deleted through
                                // the manager and listed in DeletedItems, and the destination is
                                // then brought into the entity bag to take the source's place.
                                propertyItemProcessingDetails.AllDestinationIdStringList.Add(destElement.CloudPropertyGuid);
                                processChangeMetaData.ChTy = (int)EGscElementChangeContext.MappedToExistingAndOrEmptyCandidate;

                                cloudProcessingManager.DeleteProperty(cloudEntity);

                                propertyItemProcessingDetails.DeletedItems.Add(cloudEntity);

                                // Next we need to add the destination element to the bag.
                                CloudEntity destEntity = null!;
                                // CurrentDispatcher is the calling thread's dispatcher, so Invoke
                                // runs the lambda synchronously and destEntity is assigned before
                                // the null check that follows.
                                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                                {
                                    destEntity = cloudProcessingManager.ProcessingContext.DocumentEntityManager.AddEntityToBag(destElement, true, false, false) as CloudEntity;
                                });

                                if (destEntity != null)
                                {
                                    // All Modify flags are false: the destination is registered as
                                    // a modification target without renaming or changing its
                                    // content.
                                    obj = new AddOrEditDetail<CloudEntity>
                                    {
                                        MainObject = destEntity,
                                        Modify_Name = false,
                                        Modify_Full = false,
                                        Modify_Content = false
                                    };
                                    propertyItemProcessingDetails.ModifiedItems.Add(destEntity);
                                }

                                hasMappingEdits = true;
                            }
                            else if (destElement == null) //rename
                            {
                                // With no distinct destination in the document, the source keeps
                                // its identity and takes the destination's ItemName. The caption
                                // is synced to the new name, and the mapping state, when present,
                                // is flagged as a rename candidate.
                                cloudProperty.PropertyBasicInfo.PropertyName = destinationInfo.ItemName;
                                cloudEntity.Caption = cloudProperty.PropertyBasicInfo.PropertyName;
                                if (cloudEntity.ChangeRecord?.MappingState != null)
                                {
                                    cloudEntity.ChangeRecord.MappingState.WasRenameCandidate = true;
                                }
                                propertyItemProcessingDetails.ModifiedItems.Add(cloudEntity);

                                processChangeMetaData.ChTy = (int)EGscElementChangeContext.IdentifiedToOpenCandidateAsRename;
                                // Only Modify_Name is true, so the registered change is limited to
                                // the name.
                                obj = new AddOrEditDetail<CloudEntity>
                                {
                                    MainObject = cloudEntity,
                                    Modify_Name = true,
                                    Modify_Full = false,
                                    Modify_Content = false
                                };
                                hasMappingEdits = true;
                            }
                        }
                        else //delete
                        {
                            // Mapping info without a destination means the entity is deleted; no
                            // AddOrEditDetail is built, so nothing is registered as a
                            // modification.
                            processChangeMetaData.ChTy = (int)EGscElementChangeContext.MappedToExistingAndOrEmptyCandidate;

                            cloudProcessingManager.DeleteProperty(cloudEntity);

                            propertyItemProcessingDetails.DeletedItems.Add(cloudEntity);
                            hasMappingEdits = true;
                        }
                    }

                    // The entity's AdditionalProcessingPayload, when set, receives the detail and
                    // the document wrapper before RegisterModification does. In the swap path it
                    // is the deleted source entity's payload that is invoked, with the destination
                    // as MainObject.
                    if (obj != null)
                    {
                        cloudEntity.AdditionalProcessingPayload?.Invoke(obj, iDocumentWrapper);
                        cloudProcessingManager.RegisterModification(obj);
                    }
                    if (cloudEntity.ChangeRecord != null)
                    {
                        // Set for every processed entity that has a change record, including one
                        // whose mapping info was null and whose ChTy was never assigned.
                        cloudEntity.ChangeRecord.PostProcessingPITI = processChangeMetaData;
                    }
                }
            }

            propertyItemProcessingDetails.HasMappingEdits = hasMappingEdits;
            return propertyItemProcessingDetails;
        }


        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
            => Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return Behavior.GetElementIdsForCleanup(processingResult);
        }

        public void AcquireImageAndName()
            => Behavior.AcquireImageAndName();

        public static List<object> GetMatchingElementsFromDocument(CloudDocument document, PropertyIdentifier propertyIdentifier, bool ignoreCase)
        {
            return null;
        }

        /// <summary>
        /// Removes entities whose CloudPropertyGuid appears in the list from every subgroup. The
        /// outer loop over Dependencies is not disturbed because only each subgroup's own
        /// collection changes. Unlike RemoveEntity, subgroups emptied here are kept.
        /// </summary>
        public override void RemoveEntities(IEnumerable<string> cloudPropertyGuidList)
        {
            foreach (var group in Dependencies)
            {
                // Only dependencies that are IPropertyItem are considered, and the ToList copy
                // lets group.Dependencies change while the loop runs.
                foreach (IPropertyItem item in group.Dependencies.Where(x => x is IPropertyItem).Select(x => x as IPropertyItem).ToList())
                {
                    if (cloudPropertyGuidList.Contains(item.UPI.ElementIdWrapper.CloudPropertyGuid))
                    {
                        group.Dependencies.Remove(item);
                    }
                }
            }
        }
    }
}
