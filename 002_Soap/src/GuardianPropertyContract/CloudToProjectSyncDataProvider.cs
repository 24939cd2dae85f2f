/*
 * Matches cloud property items against entities of the open Revit project. On each cloud item it
 * records whether the item is in sync, which project entity corresponds to it, and which
 * same-named project entities count as duplicates. The cloud side is read and extended through
 * CloudDEM, and the project side through ProjectDEM, which simply returns the base class's
 * CounterpartDEM. PopulateSyncItems fans out to PopulateSyncItem for each item; that method picks
 * a match and calls Set_IsInSync, and falls back to PopulateDuplicateCounterPartItems when none is
 * found. The two name validators and the removal methods serve rename and clean-up steps around
 * that sync.
 */
using Autodesk.Revit.DB;
using Soap.CloudProperties;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Soap.GuardianPropertyContract
{
    public class CloudToProjectSyncDataProvider : SyncDataProviderBase
    {
        public override Dispatcher Dispatcher { get; set; }
        public override Document RevitDocument { get; set; }
        public override IEnumerable<IPropertyItem> PrimaryPropertyListRef { get; set; }
        public DocumentEntityManagerBase CloudDEM { get; set; }
        public DocumentEntityManagerBase ProjectDEM
        {
            get
            {
                return CounterpartDEM;
            }
        }

        public List<PropertyType> ForPropertyTypes { get; set; }
        private string WorkspaceGuid { get; set; }
        /// <summary>
        /// The last line reads ProjectDEM, so CounterpartDEM must already be usable by then.
        /// RevitDocument is captured once here and later supplies the family-document flag for
        /// duplicate checks and the fill patterns for ValidateNewPropertyNameInSecondaryDocument.
        /// </summary>
        public CloudToProjectSyncDataProvider(List<PropertyType> forPropertyTypes, DocumentEntityManagerBase cloudDEM, IEnumerable<IPropertyItem> primaryPropertyListRef,
            PropertyExplorerContext counterpartContext, string workspaceGuid, Dispatcher dispatcher)
        {
            WorkspaceGuid = workspaceGuid;
            Dispatcher = dispatcher;
            PrimaryPropertyListRef = primaryPropertyListRef;
            ForPropertyTypes = forPropertyTypes;
            CounterpartContext = counterpartContext;
            CloudDEM = cloudDEM;
            RevitDocument = ProjectDEM.DocumentWrapper.GetRevitDocument();
        }
        public override void AwaitData()
        {
        }

        public override IPropertyItem AddToSecondaryDocUponSuccess(object dataObject)
        {
            return ProjectDEM.AddEntityToBag(dataObject, false, true, true, false);
        }

        public override IPropertyItem AddToPrimaryDocLoader(object dataObject)
        {
            // The as cast passes null to AddEntityToBag for anything that is not a CloudProperty.
            return CloudDEM.AddEntityToBag(dataObject as CloudProperty, false, false, false, false);
        }

        public override IPropertyItem GetItemFromPrimaryDocLoader(object dataObject)
        {
            return CloudDEM.GetItem(dataObject as CloudProperty, false);
        }

        /// <summary>
        /// System families are narrowed to items whose ParentName equals one of the listed resource
        /// strings, compared ordinally and case-sensitively. Items with a null or blank ParentName
        /// are dropped first, so those comparisons never see null. Fill patterns exclude the solid
        /// pattern, and every other type is returned unfiltered.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetAllDestinationItems(PropertyType forPropertyType)
        {
            IEnumerable<IPropertyItem> allItems = null;
            if (forPropertyType == PropertyType.SystemFamily)
                allItems = ProjectDEM.GetPropertyItemsByPropertyType(forPropertyType).Where(x =>
                !string.IsNullOrWhiteSpace(x?.UPI?.ParentName)
                && (
                x.UPI.ParentName.Equals(Properties.Resources.FilledRegion) ||
                x.UPI.ParentName.Equals(Properties.Resources.Arrowhead) ||
                x.UPI.ParentName.Equals(Properties.Resources.AngularDimensionStyle) ||
                x.UPI.ParentName.Equals(Properties.Resources.LinearDimensionStyle) ||
                x.UPI.ParentName.Equals(Properties.Resources.DiameterDimensionStyle) ||
                x.UPI.ParentName.Equals(Properties.Resources.RadialDimensionStyle) ||
                x.UPI.ParentName.Equals(Properties.Resources.SpotElevations) ||
                x.UPI.ParentName.Equals(Properties.Resources.SpotCoordinates) ||
                x.UPI.ParentName.Equals(Properties.Resources.SpotSlopes) ||
                x.UPI.ParentName.Equals(Properties.Resources.Text) ||
                x.UPI.ParentName.Equals(Properties.Resources.Grid) ||
                x.UPI.ParentName.Equals(Properties.Resources.Level) ||
                x.UPI.ParentName.Equals(Properties.Resources.SectionTag) ||
                x.UPI.ParentName.Equals(Properties.Resources.ElevationTag) ||
                x.UPI.ParentName.Equals(Properties.Resources.CalloutTag) ||
                x.UPI.ParentName.Equals(Properties.Resources.ViewReference) ||
                x.UPI.ParentName.Equals(Properties.Resources.MultiRebarAnnotations) ||
                x.UPI.ParentName.Equals(Properties.Resources.TagLabel) ||
                x.UPI.ParentName.Equals(Properties.Resources.Revit_SystemFamily_Viewport)
                ));
            
            else if (forPropertyType == PropertyType.FillPattern)
                allItems = ProjectDEM.GetPropertyItemsByPropertyType(forPropertyType).Where(x => !x.UPI.FillPatternIsSolid);
            else
                allItems = ProjectDEM.GetPropertyItemsByPropertyType(forPropertyType);
            return allItems;
        }

        public override IEnumerable<IPropertyItem> GetPrimayItemsSyncedWith(string cloudGuid)
        {
            // Returns null, not an empty sequence, when PrimaryPropertyListRef is unset. Because
            // string.Equals treats two nulls as equal, items with no cloud id match a null
            // cloudGuid.
            return PrimaryPropertyListRef?.Where(x => string.Equals(x.GetCloudPropertyUniqueId(), cloudGuid));
        }

        /// <summary>
        /// Items are processed eight at a time through AsyncUtils.ProcessInBatches, each on its own
        /// task. With awaitAll the calling thread blocks until all batches finish, so the returned
        /// task is already complete; otherwise the caller receives the running task.
        /// </summary>
        public override Task PopulateSyncItems(IEnumerable<IPropertyItem> propertyItems, bool awaitAll = false)
        {
            var t = AsyncUtils.ProcessInBatches(propertyItems, p => PopulateSyncItemAsync(p), 8);
            var configTask = t.ConfigureAwait(false);
            if (awaitAll)
                configTask.GetAwaiter().GetResult();
            return t;
        }

        /// <summary>
        /// Sequential alternative: the parameter factory's associated-property cache is switched on
        /// for the whole loop and cleared once afterwards, so the cache lasts exactly as long as
        /// this pass.
        /// </summary>
        public void PopulateSyncItems(IEnumerable<IPropertyItem> propertyItems)
        {
            Mapping.ClientModel.Factory.InitializeParameterFactory.CacheAssociatedProperties = true;
            foreach (var propertyItem in propertyItems)
            {
                PopulateSyncItem(propertyItem);
            }
            Mapping.ClientModel.Factory.InitializeParameterFactory.ClearAssociatedPropertiesCache();
        }

        public async Task PopulateSyncItemAsync(IPropertyItem propertyItem)
        {
            // Runs PopulateSyncItem as a separate task; ConfigureAwait(false) keeps the
            // continuation off the captured context.
            await Task.Factory.StartNew(() => { PopulateSyncItem(propertyItem); }).ConfigureAwait(false);
        }

        /// <summary>
        /// Items without a property type return at once, before IsSyncablePopulated is set, so they
        /// stay unmarked.
        /// </summary>
        public override void PopulateSyncItem(IPropertyItem cloudPropertyItem)
        {
            if (!cloudPropertyItem.PropertyType.HasValue)
                return;

            var propType = cloudPropertyItem.PropertyType.Value;
            if (ProjectDEM != null)
            {
                //get all project entities of the dest item's type
                var allCounterpartEntities = ProjectDEM.GetPropertyItemsByPropertyType(propType)
                    .Where(x => x.EnsureIsValidItem())
                    .Where(x => cloudPropertyItem.GuardianPropertyRepresentation?.IsCloudPropertyOfSimilarPropertyTypeAndKind(x.GuardianPropertyRepresentation) ?? false);

                // The candidate query above is deferred, so each FirstOrDefault below and the
                // later PopulateDuplicateCounterPartItems call re-run the validity and similarity
                // filters. A cloud item with no GuardianPropertyRepresentation yields no
                // candidates at all.
                var projectPropertyItem = (IPropertyItem)null;
                // Match order: built-in category items match by trimmed name; a solid fill pattern
                // matches the first solid project pattern; everything else matches when the
                // project entity's sync cookie for this workspace equals the cloud property guid.
                if (cloudPropertyItem?.IsBuiltInCategotyItem ?? false)
                    projectPropertyItem = allCounterpartEntities.FirstOrDefault(x => string.Equals(x?.Name?.Trim(), cloudPropertyItem.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName.Trim()));
                else if (cloudPropertyItem?.UPI?.FillPatternIsSolid == true)
                    projectPropertyItem = allCounterpartEntities.FirstOrDefault(x => x.UPI?.FillPatternIsSolid == true);
                else
                {
                    projectPropertyItem = allCounterpartEntities.FirstOrDefault(x => string.Equals(x.EnsureSyncCookieGuid(WorkspaceGuid), cloudPropertyItem?.UPI.ElementIdWrapper?.CloudPropertyGuid));
                    if (projectPropertyItem == null)
                    {
                        // Shared parameters get a second try, comparing the cookie with the guid
                        // of the parameter definition instead.
                        if (cloudPropertyItem.PropertyType == PropertyType.SharedParameter)
                        {
                            projectPropertyItem = allCounterpartEntities.FirstOrDefault(x => string.Equals(x.EnsureSyncCookieGuid(WorkspaceGuid), cloudPropertyItem?.GuardianPropertyRepresentation?.ParameterDetails.GuardianParameterDefinition?.GuardianParameterGuid));
                        }
                    }
                }

                if (projectPropertyItem != null)
                {
                    cloudPropertyItem.DuplicateCounterpartItems = null; //ensure we have null first to be able to meet below conditions
                    // The duplicate check depends on whether the open document is a family
                    // document; a missing document counts as not a family.
                    var isDuplicate = CloudProperty.IsDuplicate(projectPropertyItem.GuardianPropertyRepresentation, cloudPropertyItem.GetCloudProperty(), RevitDocument?.IsFamilyDocument ?? false);
                    // Both names are trimmed and compared case-sensitively, so "Brick " equals
                    // "Brick" while "brick" does not.
                    var isNameSame = cloudPropertyItem.Name.Trim().Equals(projectPropertyItem?.Name?.Trim());
                    cloudPropertyItem.Set_IsInSync(projectPropertyItem, isNameSame, isDuplicate, false, true);                    
                }
                else
                {
                    //no match found among project entities
                    cloudPropertyItem.Set_IsInSync(null, false, false, false, true);
                    // With no match, same-named project entities are collected as duplicates from
                    // the same deferred candidate set.
                    PopulateDuplicateCounterPartItems(cloudPropertyItem, allCounterpartEntities);
                }
            }

            // Runs whether or not ProjectDEM exists, so the item is flagged as populated even when
            // no comparison took place; a preview is requested only when a counterpart is set.
            cloudPropertyItem.IsSyncablePopulated = true;
            cloudPropertyItem.CounterpartSyncableItem?.GetPreviewImage(true);
            cloudPropertyItem.RefreshSyncProperties();
        }

        /// <summary>
        /// AddToEntities_ensureByName yields the cloud entity with that name, if any. The name is
        /// rejected only when that entity belongs to a different element, so renaming an item to
        /// the name it already holds compares equal ids and passes. A null return means the name is
        /// valid.
        /// </summary>
        public override string ValidateNewPropertyNameInPrimaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper)
        {
            //ensure name doesnt already does not exist in the project
            var existingEntity = CloudDEM.AddToEntities_ensureByName(newName, propertyType);

            //if there is an entity in the project with same name and its not the concerned elementItem (for some fillpatterns this 
            //can be the case since there might a match with the cloudproperty name), for what we need, return that be treated as match
            //and return name exists error
            if (existingEntity != null &&
                !Equals(existingEntity.GetCloudPropertyUniqueId(), forElementIDWrapper.GetConcreteId()))
                return "NAMEEXISTS";
            return null;
        }

        /// <summary>
        /// Only the Revit document's fill patterns are checked, whatever propertyType is passed.
        /// The comparison ignores case, so "Hatch" collides with an existing "HATCH". The element
        /// being renamed is excluded by its integer id, and a null wrapper excludes nothing.
        /// </summary>
        public override string ValidateNewPropertyNameInSecondaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper)
        {
            //in the case of fillpatterns (possibly only), for the property item, we need to ensure name does not already exist in the project
            //this is because we do not want the export to allow multiple properties with same name which of course will not be allowed in Revit and will cause errors
            //so even if the property item has a sync match, if the match has a different name and the new name now provided by the user already exists in the project
            //export will be terminated
            //bur for rvt file items, it should be allowed
            if (ElementStore.GetAllFillPatterns(RevitDocument).Any(x => (forElementIDWrapper == null || x.Id.GetIdValue() != forElementIDWrapper.ElementIdInt) && string.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase)))
                return "NAMEEXISTS";
            return null;
        }

        /// <summary>
        /// Asks the cloud service for the item's guid and reports valid only if the returned list
        /// contains that exact guid. A null item or a null response both report false.
        /// </summary>
        public override bool CheckIfPrimaryItemIsValid(IPropertyItem cloudPropertyItem)
        {
            if (cloudPropertyItem is not null)
            {
                var cprop = CloudPropertyHelper.GetCloudPropertiesByGuid(new List<string>() { cloudPropertyItem.GetCloudPropertyUniqueId() });
                if (cprop is null)
                    return false; // indicates that Cloud Service is busy atm
                return cprop.Any(x => string.Equals(x.CloudPropertyGuid, cloudPropertyItem.GetCloudPropertyUniqueId()));
            }
            return false;
        }

        public void RemoveInvalidEntitiesInDestDocLoader()
        {
            //clean up invalid entities in doc
            var invalidEntities = ProjectDEM.GetAllPropertyItems().Where(x => !x.EnsureIsValidItem()).ToList();
            // ToList materializes the invalid items first, so removing them from the bag does not
            // change the sequence being enumerated.
            foreach (var invalidEntity in invalidEntities)
                ProjectDEM.RemoveFromBag(invalidEntity);
        }

        /// <summary>
        /// Populates all Duplicate sync items for a passed in syncitem
        /// </summary>
        /// <param name="propertyItem">item being populated</param>
        /// <param name="allCounterpartEntities">project items to compare with; if null, the project items of the same type and kind are fetched</param>        
        public override void PopulateDuplicateCounterPartItems(IPropertyItem propertyItem, IEnumerable<IPropertyItem> allCounterpartEntities = null, CloudProperty relevantCloudProperty = null)
        {
            // Because && binds tighter than ||, the method exits in two cases: the item already
            // has duplicates and no guardian parameter, or the item is a built-in category item or
            // shared parameter, whatever its duplicates. An item with duplicates and a guardian
            // parameter is recomputed.
            if (propertyItem?.DuplicateCounterpartItems?.Count > 0 && !propertyItem.GuardianPropertyRepresentation.HasGuardianParameter || propertyItem.IsBuiltInCategotyItem || propertyItem.PropertyType == PropertyType.SharedParameter)
                return;

            if (allCounterpartEntities == null)
                allCounterpartEntities = ProjectDEM.GetPropertyItemsByPropertyType(propertyItem.PropertyType)
                    .Where(x => propertyItem.GuardianPropertyRepresentation?.IsCloudPropertyOfSimilarPropertyTypeAndKind(x.GuardianPropertyRepresentation) ?? false);

            // The item's own element is removed by concrete id, so it is never listed as its own
            // duplicate.
            allCounterpartEntities = allCounterpartEntities.Where(x => !(x.UniversalPropertyInfo.ElementIdWrapper.GetConcreteId() ==
                propertyItem.UniversalPropertyInfo.ElementIdWrapper.GetConcreteId()));

            if (allCounterpartEntities != null && allCounterpartEntities.Any())
            {
                propertyItem.DuplicateCounterpartItems = new List<IPropertyItem>();
                foreach (var counterpartEntity in allCounterpartEntities)
                {
                    // Names match ignoring case here, and the counterpart the item is already
                    // synced with is skipped.
                    if (propertyItem?.CounterpartSyncableItem != counterpartEntity && string.Equals(counterpartEntity.Name, propertyItem.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        var counterpartProp = counterpartEntity.GuardianPropertyRepresentation;
                        var thisProp = propertyItem?.GuardianPropertyRepresentation;
                        var isDuplicate = CloudProperty.IsDuplicate(counterpartProp, thisProp, RevitDocument?.IsFamilyDocument ?? false);
                        if (isDuplicate)
                            propertyItem.DuplicateCounterpartItems.Add(counterpartEntity);
                        // CounterpartWithSameName is overwritten for each same-named entity, so
                        // the last one enumerated wins, even if it is not a duplicate. The
                        // identical flag also needs an exact-case name match: "Wall" against
                        // "WALL" can be a duplicate yet is not flagged identical.
                        propertyItem.CounterpartWithSameName = counterpartEntity;
                        propertyItem.IsCounterpartWithSameNameAlsoIdentical = isDuplicate && string.Equals(counterpartEntity.Name, propertyItem.Name); //refersh to check if sameName item is also identical
                    }
                }
            }
        }

        public override IPropertyItem RefreshDestinationElementByName(string name, int propertyType)
        {
            return null;
        }

        /// <summary>
        /// propertyId is not consulted: every invalid project entity is removed and true is
        /// returned.
        /// </summary>
        public override bool RemoveInvalidDestinationItem(string propertyId)
        {
            RemoveInvalidEntitiesInDestDocLoader();
            return true;
        }
    }
}
