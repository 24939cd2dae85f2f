using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.Mapping
{
    /// <summary>
    /// Mapping rules, the checks and confirmations asked before a mapping changes, and the mapping
    /// set's cloud save.
    /// </summary>
    public static partial class MappingHelper
    {
        private static readonly PropertyType[] RenamablePropertyTypes =
        {
            PropertyType.ExternalFamily, PropertyType.SystemFamily, PropertyType.SharedParameter, PropertyType.Material,
            PropertyType.FillPattern, PropertyType.LinePattern, PropertyType.Subcategory, PropertyType.LineStyle,
            PropertyType.ViewTemplate, PropertyType.ViewFilter, PropertyType.LoadClassification
        };

        /// <summary>
        /// Whether items of the property type can be renamed (the rename is kept as a mapping).
        /// </summary>
        public static bool IsValidForRename(PropertyType? propertyType)
        {
            return propertyType.HasValue && RenamablePropertyTypes.Contains(propertyType.Value);
        }

        /// <summary>
        /// The item's own identifier checked as the source (false), the destination (true) or both.
        /// </summary>
        public static bool IsValidForMapping(IPropertyItem item, bool? trueToMap_FalseToClone, bool isForCreationCheck = false)
        {
            var propertyIdentifier = item?.UPI?.AsPropertyIdentifierWithItemElementId();
            return propertyIdentifier != null && IsValidForMapping(propertyIdentifier, trueToMap_FalseToClone, isForCreationCheck);
        }

        /// <summary>
        /// A mapping fits the item when the item may be its source and its destination (if any)
        /// may be a destination for the item's property type.
        /// </summary>
        public static bool IsMappingValidForItem(IPropertyItem item, MappingContainer mappingContainer)
        {
            var mappingInfo = mappingContainer?.MappingInfo;
            if (item == null || mappingInfo == null || !IsValidForMapping(item, false))
            {
                return false;
            }

            var destination = mappingInfo.DestinationPropertyIdentifier;
            return destination == null
                || IsValidForMapping(PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(destination), true);
        }

        /// <summary>
        /// The selection can go to one destination: all are property items of one property type and
        /// one category, none is a built-in category item, in an open document.
        /// </summary>
        public static bool CanBeMappedTogether(List<IPropertyBaseItem> items, IDocumentWrapper documentWrapper)
        {
            var propertyItems = items?.OfType<IPropertyItem>().ToList();
            if (documentWrapper == null || propertyItems == null || propertyItems.Count == 0 || propertyItems.Count != items.Count)
            {
                return false;
            }

            var first = propertyItems[0];
            var firstCategoryId = first.UPI?.AsPropertyIdentifier()?.CategoryId;
            return propertyItems.All(x => x.PropertyType == first.PropertyType
                                          && !x.IsBuiltInCategotyItem
                                          && x.UPI?.AsPropertyIdentifier()?.CategoryId == firstCategoryId);
        }

        public static TransitiveMappingCases CheckForTransitiveMappingCases(IList<MappingInfo> mappingInfoList, MappingInfo updatedMappingInfo)
        {
            return TransitiveMappingCases.DetectTransitiveMappingCases(mappingInfoList, updatedMappingInfo);
        }

        /// <summary>
        /// Against the working set's session and saved layers; none without a saved layer.
        /// </summary>
        public static TransitiveMappingCasesTwoLayer CheckForTransitiveMappingCases(EntityMappingWorkingSet entityMappingWorkingSet, MappingInfo updatedMappingInfo)
        {
            return TransitiveMappingCasesTwoLayer.DetectTransitiveMappingCases(entityMappingWorkingSet, updatedMappingInfo);
        }

        /// <summary>
        /// Sends the set's mappings to the cloud; returns the mappings as the cloud now holds them.
        /// </summary>
        public static async Task<IList<MappingInfo>> UpdateMappingInCloudAsync(int mapsetId, IList<MappingInfo> mappingInfoList)
        {
            var mappingCollection = new MappingCollection(null, mappingInfoList);
            return await MelreNixAppHelper.Instance.AddOrUpdateMappingToMappingSetAsync(mapsetId, mappingCollection).ConfigureAwait(false);
        }

        /// <summary>
        /// Whether a mapping change is kept in the mapping set or made for this time only. Read-only
        /// mapping, a locked mapping configuration and the family manager allow this time only; else
        /// the user chooses (without a window: kept).
        /// </summary>
        public static MappingActionChoice CheckForMappingPermanency(bool isMapping, IList<IPropertyBaseItem> items, GuardianInteractionMode interactionMode,
            Window ownerWindow, GuardianPropertyManager guardianPropertyManager, bool isFamilyManager = false)
        {
            if (items == null || !items.Any())
            {
                return MappingActionChoice.Cancelled;
            }

            if (interactionMode == GuardianInteractionMode.Readonly || isFamilyManager
                || guardianPropertyManager?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin() == true)
            {
                return MappingActionChoice.Proceed_AsOneTime;
            }

            return ownerWindow != null ? MappingPermanencyViewModel.ShowDialog(ownerWindow) : MappingActionChoice.Proceed;
        }

        public static MappingActionChoice CheckForMappingPermanency(bool isMapping, IList<IPropertyItem> items, GuardianInteractionMode interactionMode,
            Window ownerWindow, GuardianPropertyManager guardianPropertyManager, bool isFamilyManager = false)
        {
            return CheckForMappingPermanency(isMapping, items?.Cast<IPropertyBaseItem>().ToList(), interactionMode, ownerWindow, guardianPropertyManager, isFamilyManager);
        }

        /// <summary>
        /// Removing mappings: only a saved (not one-time) mapping asks whether it goes from the
        /// mapping set too; read-only mapping removes for this time only.
        /// </summary>
        public static MappingActionChoice PresentAndConfirmDeletingSavedMappingIsAcceptable(List<IPropertyItem> items, GuardianInteractionMode interactionMode, Window parentWindow)
        {
            if (items == null || !items.Any())
            {
                return MappingActionChoice.Cancelled;
            }

            if (interactionMode == GuardianInteractionMode.Readonly)
            {
                return MappingActionChoice.Proceed_AsOneTime;
            }

            var hasSavedMapping = items.Any(x => x?.MappingContainer?.MappingInfo != null && !x.MappingContainer.IsOneTimeMapping);
            return hasSavedMapping ? MappingPermanencyViewModel.ShowDialog(parentWindow) : MappingActionChoice.Proceed;
        }

        /// <summary>
        /// The mappable items of the cloud of the selection's property type, as destinations;
        /// the selection itself and, if asked, newly added items are left out.
        /// </summary>
        public static MappingDestinationElementSet GetMappingElementsFromCloud(GuardianCloudPropertyManager cloudPropertyManager, List<IPropertyItem> selectedEntities, bool removeInComingItems)
        {
            var destinationSet = new MappingDestinationElementSet { ElementOrCategoryCollection = new ObservableCollection<ElementOrCategoryWrapper>() };
            var propertyType = selectedEntities?.FirstOrDefault()?.PropertyType;
            if (cloudPropertyManager == null || propertyType == null)
            {
                return destinationSet;
            }

            var candidates = cloudPropertyManager.GetAllPropertyTypeEntitites(true, propertyType.Value)
                .Where(x => x != null && !selectedEntities.Contains(x) && IsValidForMapping(x, true));
            if (removeInComingItems)
            {
                candidates = candidates.Where(x => !x.IsNewlyAddedItem);
            }

            foreach (var candidate in candidates)
            {
                destinationSet.ElementOrCategoryCollection.Add(new ElementOrCategoryWrapper(candidate, false, propertyType.Value));
            }

            destinationSet.CriteriaDescription = propertyType.Value.ToString();
            return destinationSet;
        }

        #region Transitive effect confirmation

        /// <summary>
        /// Before the mapping enters the working set: when it changes other mappings of the set
        /// (chains such as A→B then B→C), the changes are shown and the user confirms. A mapping
        /// that only restores the item's mapping on load (y_*) needs no confirmation; with
        /// skipIfMappingConflict a conflict is declined without asking.
        /// </summary>
        public static bool PresentAndConfirmIfTransitiveEffectIsAcceptable(GuardianPropertyManager guardianPropertyManager, EntityMappingWorkingSet entityMappingWorkingSet,
            MappingInfo mappingInfo, bool allowThisTime, bool createOneTimeMapping, Window ownerWindow, bool propagateThroughMappables = false,
            PropertyIdentifier y_sourcePropertyIdentifier = null, PropertyIdentifier y_destinationPropertyIdentifier = null, int? y_actionType = null,
            bool skipIfMappingConflict = false)
        {
            if (mappingInfo == null || entityMappingWorkingSet == null)
            {
                return true;
            }

            if (y_sourcePropertyIdentifier != null
                && PropertyIdentifier.AreConceptuallyEqual(y_destinationPropertyIdentifier, mappingInfo.DestinationPropertyIdentifier)
                && y_actionType == mappingInfo.ActionType)
            {
                return true;
            }

            var previews = new WorkingSetMappingPreviewCollection();
            AddTransitivePreview(previews, entityMappingWorkingSet, mappingInfo);
            if (!previews.WorkingSetMappingPreviewList.Any(x => x.HasPreviews))
            {
                return true;
            }

            return !skipIfMappingConflict && ShowTransitiveConflict(previews, guardianPropertyManager, ownerWindow);
        }

        /// <summary>
        /// The same for several mappings entering the working set, confirmed together.
        /// </summary>
        public static bool PresentAndConfirmIfTransitiveEffectIsAcceptable(EntityMappingWorkingSet entityMappingWorkingSet, List<MappingInfo> mappingInfoList,
            bool allowThisTime, bool createOneTimeMapping = false, Window ownerWindow = null)
        {
            var previews = new WorkingSetMappingPreviewCollection();
            foreach (var mappingInfo in mappingInfoList ?? new List<MappingInfo>())
            {
                AddTransitivePreview(previews, entityMappingWorkingSet, mappingInfo);
            }

            if (!previews.WorkingSetMappingPreviewList.Any(x => x.HasPreviews))
            {
                return true;
            }

            return ShowTransitiveConflict(previews, null, ownerWindow);
        }

        /// <summary>
        /// Maps each item to the destination (none: a cleanup mapping) with the action type,
        /// confirming the transitive effect of each; true when every item took its mapping.
        /// </summary>
        public static bool PresentAndConfirmIfTransitiveEffectIsAcceptable(GuardianPropertyManager guardianPropertyManager, List<IPropertyItem> items,
            PropertyIdentifierWithItemElementId destination = null, bool isOneTimeMapping = false, int? userActionTypeReuqested = null, Window ownerWindow = null,
            bool ignoreExceedingChildren = false, bool alreadyAskedForUserChoice = false)
        {
            var accepted = true;
            foreach (var item in items ?? new List<IPropertyItem>())
            {
                if (item == null)
                {
                    continue;
                }

                var mappingContainer = item.CreateMappingByPropertyIdentifier(guardianPropertyManager, destination, isOneTimeMapping,
                    !alreadyAskedForUserChoice, ownerWindow, false, userActionTypeReuqested);
                accepted &= mappingContainer != null;
            }

            return accepted;
        }

        public static bool PresentAndConfirmIfTransitiveEffectIsAcceptable(GuardianPropertyManager guardianPropertyManager, List<IPropertyItem> items,
            PropertyIdentifierWithItemElementId destination, bool isOneTimeMapping, PropertyActionType actionType, Window ownerWindow)
        {
            return PresentAndConfirmIfTransitiveEffectIsAcceptable(guardianPropertyManager, items, destination, isOneTimeMapping, (int)actionType, ownerWindow);
        }

        public static bool PresentAndConfirmIfTransitiveEffectIsAcceptable(GuardianPropertyManager guardianPropertyManager, List<IPropertyItem> ignoreThisItems,
            PropertyIdentifierWithItemElementId allowThisProperty, bool createOneTimeMapping, int? categoryKind, Window ownerWindow,
            bool ignoreExceedingChildren, List<IPropertyItem> topLevelItems, bool ignoreForSetMapping)
        {
            return PresentAndConfirmIfTransitiveEffectIsAcceptable(guardianPropertyManager, ignoreThisItems, allowThisProperty, createOneTimeMapping, categoryKind, ownerWindow, ignoreExceedingChildren);
        }

        public static bool PresentAndConfirmIfTransitiveEffectIsAcceptable(GuardianPropertyManager guardianPropertyManager, List<IPropertyItem> items,
            bool oneway, int? direction, Window owner)
        {
            return PresentAndConfirmIfTransitiveEffectIsAcceptable(guardianPropertyManager, items, null, oneway, direction, owner);
        }

        private static void AddTransitivePreview(WorkingSetMappingPreviewCollection previews, EntityMappingWorkingSet entityMappingWorkingSet, MappingInfo mappingInfo)
        {
            var cases = CheckForTransitiveMappingCases(entityMappingWorkingSet, mappingInfo);
            if (cases?.IsTransitiveCase == true)
            {
                foreach (var preview in cases.GetTransitiveEffectPreview())
                {
                    previews.Add(entityMappingWorkingSet, preview.Item1, preview.Item2);
                }
            }
        }

        private static bool ShowTransitiveConflict(WorkingSetMappingPreviewCollection previews, GuardianPropertyManager guardianPropertyManager, Window ownerWindow)
        {
            var viewModel = new TransitiveConflictViewModel(previews, guardianPropertyManager);
            var view = new TransitiveConflictView(ownerWindow) { DataContext = viewModel };
            viewModel.AssociatedWindow = view;
            view.ShowDialog();
            view.DataContext = null;
            return viewModel.DialogResult;
        }

        #endregion
    }
}
