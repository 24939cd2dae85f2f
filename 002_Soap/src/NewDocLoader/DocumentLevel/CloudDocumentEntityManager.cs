/*
 * Loads a cloud document's properties into per-type item bags and keeps the bags, the document and
 * the property manager in step as items are added, created, looked up and removed. Loading starts
 * in PopulateCloudProperties, which calls EnsureBagIsComplete for each property type in the
 * invocation context. That fetches the document's properties of that type and hands them to
 * AddMultipleElementsToBag. It feeds each property to the private AddEntityToBag and then marks
 * the bag complete. The private AddEntityToBag builds a UniversalPropertyInfo, creates a
 * CloudEntity, adds it to the bag for its type, may notify the property manager, and registers the
 * property with the CloudDocument.
 */
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.NewDocLoader.DocumentLevel {
    public class CloudDocumentEntityManager : DocumentEntityManagerBase {

        public Soap.CloudProperties.Models.CloudDocument CloudDocument { get; set; }

        public override string ProjectGuid { get; set; }

        /// <summary>
        /// Private, so instances come only from the two static factories. The same document is kept
        /// as CloudDocument, as DocumentObject and, wrapped, in the base class.
        /// </summary>
        private CloudDocumentEntityManager(Soap.CloudProperties.Models.CloudDocument document, PropertyExplorerContext context)
            : base(new CloudDocumentWrapper(document), context) {
            this.CloudDocument = document;
            this.DocumentObject = document;
        }


        /// <summary>
        /// Each type is loaded with missing items marked in scope, namesakes not skipped, and the
        /// bag marked complete afterwards.
        /// </summary>
        public void PopulateCloudProperties(PropertyExplorerUISettings uiSettings) {

            bool markAsInScope = true;
            this.InvocationContext.ForPropertyTypes.ForEach(propertyType => {
                this.EnsureBagIsComplete(propertyType, uiSettings, markAsInScope, false, false, true);
            });
        }

        public override void EnsureBagIsComplete(MelreNix.Model.PropertyType propertyType, PropertyExplorerUISettings uiSettings, bool addMissingAsInScope, bool skipNamesakes, bool validateForMappingRules, bool loadFamilySharedParameters = true) {


            IEnumerable<CloudProperty> cloudProperties = this.CloudDocument.GetCloudPropertiesByPropertyType(propertyType);
            this.AddMultipleElementsToBag(propertyType, cloudProperties, uiSettings, addMissingAsInScope, skipNamesakes, true);
        }

        /// <summary>
        /// Does nothing when PropertyItemBags is null.
        /// </summary>
        public override void ClearAllElement() {
            this.PropertyItemBags?.ForEach(x => {
                x.ClearAllElement();
            });
        }


        /// <summary>
        /// Returns null when the wrapper has no ElementId; otherwise the ElementId goes through the
        /// object overload, which casts it to CloudProperty.
        /// </summary>
        public override Soap.GuardianPropertyContract.IPropertyItem AddEntityToBag(Soap.LoadIntersepter.ElementIdWrapper idWrapper, bool markAsInScope, bool validateForMappingRules) {


            if (idWrapper.ElementId != null) {
                return this.AddEntityToBag(idWrapper.ElementId, markAsInScope, false, validateForMappingRules, false);
            }

            return null;
        }

        /// <summary>
        /// Returns null when no UniversalPropertyInfo can be built; otherwise the item is looked up
        /// in the bag for the property's type by its ElementIdWrapper.
        /// </summary>
        public override Soap.GuardianPropertyContract.IPropertyItem GetItem(object propertyObject, bool markAsInScope) {
            UniversalPropertyInfo upi = UniversalPropertyInfo.Create(propertyObject as CloudProperty);
            if (upi != null) {
                return this.GetBagFor(upi.PropertyType).GetItem(upi.ElementIdWrapper, markAsInScope, null);
            }
            return null;
        }

        /// <summary>
        /// The document lookup takes the property type as an int; a property that is found is added
        /// and marked in scope.
        /// </summary>
        public override Soap.GuardianPropertyContract.IPropertyItem AddToEntities_ensureByName(string propertyName, MelreNix.Model.PropertyType propertyType) {
            CloudProperty cloudProperty = this.CloudDocument.GetMatchingElementFromDocument_ensure(propertyName, false, (int)propertyType);
            if (cloudProperty != null) {
                return this.AddEntityToBag(cloudProperty, true, false);
            }
            return null;
        }

        /// <summary>
        /// The object is cast to CloudProperty, and replaceNamesake is always passed to the private
        /// overload as false.
        /// </summary>
        public override Soap.GuardianPropertyContract.IPropertyItem AddEntityToBag(object propertyObject, bool markAsInScope, bool replaceNamesake, bool validateForMappingRules, bool skipAddingIfHardUsed = false) {

            return this.AddEntityToBag(propertyObject as CloudProperty, markAsInScope, false);
        }
        private Soap.GuardianPropertyContract.IPropertyItem AddEntityToBag(CloudProperty cloudProperty, bool markAsInScope, bool replaceNamesake = false) {
            UniversalPropertyInfo upi = UniversalPropertyInfo.Create(cloudProperty);
            if (upi != null) {
                bool added;
                // The entity is created before the bag insert, and the bag's returned item, not
                // necessarily this one, is what gets reported and returned.
                IPropertyItem item = this.CreateEntity(upi, cloudProperty);
                var addedItem = this.GetBagFor(upi.PropertyType).AddItem(item, markAsInScope, out added, replaceNamesake, cloudProperty);

                // notify the context about the added entity
                if (this.InitComplted)
                    this.Context?.GuardianPropertyManager?.HandlePropertyAdded(addedItem, markAsInScope);

                // Every property that yields a UniversalPropertyInfo is also added to the
                // CloudDocument, including properties that were read from it during loading.
                this.CloudDocument.AddProperty(cloudProperty);
                return addedItem;
            }
            return null;
        }

        /// <summary>
        /// Every wrapper is accepted as valid.
        /// </summary>
        public override bool EnsureIsValidObject(Soap.LoadIntersepter.ElementIdWrapper elementIdWrapper) {
            return true;
        }

        private void AddMultipleElementsToBag(
            MelreNix.Model.PropertyType propertyType,
            IEnumerable<CloudProperty> elements,
            PropertyExplorerUISettings uiSettings,
            bool addMissingAsInScope,
            bool skipNamesakes,
            bool markBagAsComplete) {

            int i = 0;
            // Count() enumerates the sequence once before the loop enumerates it again.
            int elementCount = elements.Count();

            foreach (CloudProperty element in elements) {
                this.AddEntityToBag(element, addMissingAsInScope, false);
                // i is tested before it is incremented, so progress is reported after elements 1,
                // 6, 11 and so on. With 12 elements the reports carry i values 1, 6 and 11 against
                // a total of 12.
                if (i++ % 5 == 0) {
                    uiSettings?.SetProgress(null, null, null, null, null, i, elementCount);
                }
            }

            if (markBagAsComplete) {
                this.MarkBagToComplete(propertyType);
            }
        }

        /// <summary>
        /// True only when the type is among the invocation context's ForPropertyTypes.
        /// </summary>
        private bool LoadElementsOfPropertyType(MelreNix.Model.PropertyType propertyType) {
            return base.InvocationContext.ForPropertyTypes.Contains(propertyType);
        }

        public static Object GetMatchingElementFromDocument(CloudDocument document, PropertyIdentifier propertyIdentifier, bool isForDestination, bool ignoreCase, int? propertyType = default) {

            Object value = null;

            // An explicit propertyType overrides the one stored in the identifier.
            propertyType = propertyType ?? propertyIdentifier.PropertyType;

            if (propertyType == (int)MelreNix.Model.PropertyType.Parameter) {

                value = CloudPropertyGroupItemBase.GetMatchingElementFromDocument(
                    document, propertyIdentifier, ignoreCase);

            } else if (propertyType == (int)MelreNix.Model.PropertyType.TextNote) {

                // Only TextNote passes the property type on; Parameter, Formula and Finish use the
                // three-argument overload.
                value = CloudPropertyGroupItemBase.GetMatchingElementFromDocument(document, propertyIdentifier, ignoreCase, propertyType);

            } else if (propertyType == (int)MelreNix.Model.PropertyType.Formula) {

                value = CloudPropertyGroupItemBase.GetMatchingElementFromDocument(
                    document, propertyIdentifier, ignoreCase);

            } else if (propertyType == (int)MelreNix.Model.PropertyType.Finish) {

                value = CloudPropertyGroupItemBase.GetMatchingElementFromDocument(
                    document, propertyIdentifier, ignoreCase);
            }

            // Any other property type leaves the result null.
            return value;
        }

        public override Soap.GuardianPropertyContract.IPropertyItem CreateEntity(UniversalPropertyInfo upi, bool validateForMappingRules) {

            Soap.Models.CloudProperty cloudProperty = null;
            // The cloud property is resolved by guid, and the result is null when the guid is
            // empty, the document is null or no property matches.
            if (!String.IsNullOrEmpty(upi.ElementIdWrapper.CloudPropertyGuid)
                && this.CloudDocument != null) {
                cloudProperty = this.CloudDocument.GetCloudPropertyByGuid(upi.ElementIdWrapper.CloudPropertyGuid);
            }
            if (cloudProperty != null) {
                return this.CreateEntity(upi, cloudProperty);
            }
            return null;
        }

        public override IPropertyItem CreateEntity(UniversalPropertyInfo upi, CloudProperty cloudProperty) {
            CloudEntity item = CloudEntity.Create(Context, upi, cloudProperty);
            // An owner is assigned only when the entity has none, so an entity that already has an
            // owner keeps it.
            if (item != null && item.DocumentEntityManager == null) {
                item.DocumentEntityManager = this;
            }
            return item;
        }

        public override void RemoveFromBag(object propertyObject) {
            // Objects that are not CloudProperty instances are ignored.
            if (propertyObject is CloudProperty cloudProperty) {
                UniversalPropertyInfo upi = UniversalPropertyInfo.Create(cloudProperty);
                if (upi != null) {
                    this.GetBagFor(upi.PropertyType).RemoveItem(upi);
                }
            }
        }

        public override void RemoveFromBag(IPropertyItem propertyItem) {
            if (propertyItem?.UPI != null) {
                this.GetBagFor(propertyItem.UPI.PropertyType).RemoveItem(propertyItem.UPI);
            }
        }

        public override void RemoveFromBag(MelreNix.Model.PropertyType propertyType, Soap.LoadIntersepter.ElementIdWrapper idWrapper) {
            // Removal is keyed by CloudPropertyGuid, so a null wrapper or a null guid removes
            // nothing.
            if (idWrapper?.CloudPropertyGuid != null) {
                this.GetBagFor(propertyType).RemoveItem(idWrapper.CloudPropertyGuid);
            }
        }

        public override void RemoveFromBag(MelreNix.Model.PropertyType propertyType, List<Soap.LoadIntersepter.ElementIdWrapper> idList) {
            // idList must be non-null; each id is removed on its own.
            idList.ForEach(x => {
                this.RemoveFromBag(propertyType, x);
            });
        }

        /// <summary>
        /// Builds the manager exactly as Create_Regular does; only the context passed in differs.
        /// </summary>
        public static CloudDocumentEntityManager Create_secondarySyncDEM(CloudDocument document, PropertyExplorerContext secondaryContext) {
            return new CloudDocumentEntityManager(document, secondaryContext);
        }

        public static CloudDocumentEntityManager Create_Regular(CloudDocument document, PropertyExplorerContext context) {
            return new CloudDocumentEntityManager(document, context);
        }

        public override void UpdateEntitiesForChangeRecordPostProcessing(IEnumerable<IPropertyItem> propertyItems) {

        }

        /// <summary>
        /// Only items with a processing payload and a ChangeRecord are updated. The casts require
        /// each item to implement IHistoryItem and IMappableItem, and an item that does not throws.
        /// </summary>
        public override void UpdateEntitiesForChangeRecordAndMapState(bool isMappingBeingProcessed) {

            // forEach of propertyItems update the change record mapping info and usage count if they have processed for the given transaction 
            var propertyItems = this.GetAllPropertyItems(false).Where(x => x.HasProcessingPayload);

            foreach (var item in propertyItems) {
                if (((IHistoryItem)item).ChangeRecord != null) {
                    ((IMappableItem)item).UpdateChangeRecord_MappingInfo(isMappingBeingProcessed);
                    // The usage count is copied onto the change record after its mapping info has
                    // been updated.
                    int? usageCount = item.PropertyUsageCount;
                    ((IHistoryItem)item).ChangeRecord.UsageCount = usageCount;
                }
            }
        }
    }
}
