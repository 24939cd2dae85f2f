/*
 * Turns a checkbox change on an external-family item into allow/disallow state and mapping
 * changes, on that item and on related items above or below it. The static PropagateExternalFamily
 * sets each entity's IsAllowed and creates, removes or detaches its own mapping through
 * UpdateMappingOnClickOfCheckbox. It then cascades either down to the entity's dependencies, when
 * its UPI is not a family symbol, or up to its parent, when it is. CascadeMappingEffect runs only
 * the cascade and parent-notification steps for a single entity, and PreviewPropagate changes
 * nothing but collects the unlocked items a click could reach. Rename-candidate reassessment on
 * the item's GPM is suspended for a bulk run and resumed only by the call that suspended it.
 */
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Windows;
using static Autodesk.Revit.DB.SpecTypeId;

namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Behaviors to propagate mappings for items up or down to their dependencies.
    /// </summary>
    public class StandardPropertyItemBehavior : IPropertyItemBehavior
    {
        /// <summary>
        /// The item whose checkbox drives the instance methods; set once by the constructor and
        /// passed to the static overload as the starting item.
        /// </summary>
        IPropertyBaseItem PropertyItem { get; set; }

        /// <summary>
        /// Behaviors to propagate mappings for items up or down to their dependencies.
        /// </summary>
        public StandardPropertyItemBehavior(IPropertyBaseItem propertyItem)
        {
            this.PropertyItem = propertyItem;
        }

        /// <summary>
        /// Propagate using pathcer from checkbox.
		/// CAUTION: Keep in sync with IPropertyBaseItem.ApplyMappingToDependencies.
        /// </summary>
        public void PropagateExternalFamily(
            bool? propertyItemIsAllowed,
            GuardianPropertyManager guardianPropertyManager,
            IEnumerable<IPropertyBaseItem> entitiesToPropagateFor,
            bool? check,
            bool oneTimeMapping)
        {
            // Attention: Propagating upwards loops things again, so this case is only going to cover propagating downwards. 
            // For this to propagate upwards as well remove the next line, but start looking for unnecessary code before and after.
            if (PropertyItem.PropertyType == PropertyType.ExternalFamily)
            {
                // Only ExternalFamily items are handled here; for any other PropertyType the call
                // does nothing, including no parent notification.
                PropagateExternalFamily(PropertyItem, propertyItemIsAllowed, guardianPropertyManager, entitiesToPropagateFor, check, oneTimeMapping);
            }
        }

        /// <summary>
        /// Propagate using pathcer from checkbox.
        /// CAUTION: Keep in sync with IPropertyBaseItem.ApplyMappingToClickOnSource.
        /// </summary>
        public static void PropagateExternalFamily(
            IPropertyBaseItem PropertyItem,
            bool? propertyItemIsAllowed,
            GuardianPropertyManager guardianPropertyManager,
            IEnumerable<IPropertyBaseItem> entitiesToPropagateFor,
            bool? check,
            bool oneTimeMapping) 
        {
            // Recursive allows all dependencies that are not locked.
            if (PropertyItem.IsLocked == true)
            {
                // A locked starting item stops the whole run before any entity in
                // entitiesToPropagateFor is touched, and no parent event is raised.
                return;
            }

            // Own mapping changes use oneTimeRecursive, which is true when the caller asked for a
            // one-time mapping or the manager restricts to one-time mappings; a null manager
            // leaves the caller's value.
            bool oneTimeRecursive = oneTimeMapping;
            if (guardianPropertyManager?.RestrictToOneTimeMappings == true)
            {
                oneTimeRecursive = true;
            }

            // newAllowed is the checkbox's target state: an explicit check wins, otherwise the
            // current state is toggled so that false becomes true and both true and null become
            // false. Example: check null with propertyItemIsAllowed null gives false.
            bool newAllowed = false;

            if (check.HasValue)
            {
                newAllowed = check.Value;
            }
            else if (propertyItemIsAllowed.HasValue && propertyItemIsAllowed == false)
            {
                newAllowed = true;
            }
            else
            {
                newAllowed = false;
            }

            // For performance during bulk operations (changing multiple mappings at once for example).
            var context = (PropertyItem as IPropertyItem)?.GPM;
            // The finally block below ends the suspension only when this call started it (the
            // begin call returned true), so a nested call inside an outer bulk operation leaves
            // the outer suspension in place; a null GPM or a start item that is not an
            // IPropertyItem skips both begin and end.
            bool changedSuspension = context?.BeginSuspension_ReassessRenameCandidates() == true;
            try
            {
                // For undo so it does the entities in the right order.
                if (entitiesToPropagateFor == null)
                {
                    // With no explicit list, the starting item is the only entity processed.
                    entitiesToPropagateFor = new List<IPropertyBaseItem> { PropertyItem };
                }
                // OrderBy on a bool puts false before true and is stable, so entities whose UPI is
                // not a family symbol, or that have no UPI, are handled first, then family-symbol
                // entities, each group in its input order.
                foreach (var entity in entitiesToPropagateFor.OrderBy(x => (x as IPropertyItem)?.UPI?.IsFamilySymbol == true))
                {
                    // Null entities, non-ExternalFamily entities and entities that are not
                    // IPropertyItem are skipped and raise no event.
                    if (entity != null
                        && entity.PropertyType == PropertyType.ExternalFamily
                        && entity is IPropertyItem propertyItem)
                    {
                        // With no UPI both flags stay false, so the entity gets no state or
                        // mapping change but still raises its parent event below.
                        var entityIsType = false;
                        var entityIsFamily = false;
                        if (propertyItem?.UPI != null)
                        {
                            entityIsType = !propertyItem.UPI.IsFamilySymbol;
                            entityIsFamily = propertyItem.UPI.IsFamilySymbol;
                        }

                        // Recursive allows all dependencies that are not locked.
                        if (propertyItem?.GPM?.InitCompleted == true)
                        {
                            // A non-family-symbol entity first gets its own state and mapping,
                            // then pushes the result down to its dependencies; dependencies that
                            // are also in entitiesToPropagateFor are left for their own turn in
                            // this loop.
                            if (entityIsType)
                            {
                                propertyItem!.IsAllowed = newAllowed;
                                UpdateMappingOnClickOfCheckbox(guardianPropertyManager, entity, oneTimeRecursive, false);
                                CascadeMappingEffectToTypes(guardianPropertyManager, entitiesToPropagateFor, oneTimeMapping, propertyItem);
                            }
                            else if (entityIsFamily)
                            {
                                propertyItem!.IsAllowed = newAllowed;
                                UpdateMappingOnClickOfCheckbox(guardianPropertyManager, entity, oneTimeRecursive, false);
                                // A family-symbol entity updates itself first, then lets
                                // CascadeMappingEffectToFamily decide whether its parent's mapping
                                // is created, removed or reverted.
                                CascadeMappingEffectToFamily(guardianPropertyManager, oneTimeMapping, propertyItem);
                            }
                        }

                        // Raised for every ExternalFamily IPropertyItem in the list, including
                        // those skipped by the InitCompleted check.
                        propertyItem?.RaisePropateToParentEvent();
                    }
                }
            }
            finally
            {
                if (changedSuspension)
                {
                    context?.EndSuspension_ReassessRenameCandidates();
                }
            }

            // Raised after the suspension has ended; when the starting item was itself in the
            // list, it raises the event a second time.
            PropertyItem.RaisePropateToParentEvent();
        }

        /// <summary>
        /// Propagate any state to all dependencies related to the given entity.
        /// Propagates downwards, then upwards for now.
        /// CAUTION: Keep in sync with ImportMappingsAction.ApplyImporWasXMappingToSpecificMappableItem.
		/// CAUTION: Keep in sync with IPropertyBaseItem.ApplyMappingToClickOnSource.
        /// </summary>
        public static void CascadeMappingEffect(GuardianPropertyManager guardianPropertyManager, bool oneTimeMapping, IPropertyBaseItem entityBase)
        {
          // Runs the cascade step of PropagateExternalFamily for one entity without changing its
          // IsAllowed or its own mapping; entities that are not ExternalFamily IPropertyItems, or
          // whose GPM has not completed init, are ignored.
          if (entityBase != null
            && entityBase.PropertyType == PropertyType.ExternalFamily
            && entityBase is IPropertyItem propertyItem)
          {
            var entityIsType = false;
            var entityIsFamily = false;
            if (propertyItem?.UPI != null)
            {
                entityIsType = !propertyItem.UPI.IsFamilySymbol;
                entityIsFamily = propertyItem.UPI.IsFamilySymbol;
            }

            if (propertyItem.GPM?.InitCompleted == true)
            {
                // The two branches notify parents in opposite order: a non-family-symbol entity
                // cascades down first and then propagates to parents, while a family-symbol entity
                // propagates to parents before its parent's mapping is adjusted.
                if (entityIsType)
                {
                    CascadeMappingEffectToTypes(guardianPropertyManager, new List<IPropertyBaseItem> { entityBase }, oneTimeMapping, propertyItem);
                    // Fall through to make a mapping on the family.
                    propertyItem.PropagateToParents();
                    return;
                }
                else if (entityIsFamily)
                {
                    propertyItem.PropagateToParents();
                    CascadeMappingEffectToFamily(guardianPropertyManager, oneTimeMapping, propertyItem);
                    return;
                }
            }
          }
        }

        /// <summary>
        /// Returns the item itself when it is unlocked and its Context has a
        /// GuardianPropertyManager, otherwise null.
        /// </summary>
        private static IPropertyBaseItem GetPropertyItemIfMappableWithGPM(IPropertyBaseItem soapElementBase, bool? isAllowed)
        {
            var context = soapElementBase.Context?.GuardianPropertyManager;
            if (soapElementBase is IPropertyBaseItem soapElementBaseAsIPropertyBaseItem)
            {
                if (soapElementBaseAsIPropertyBaseItem.IsLocked)
                {
                    return null;
                }

                if (context != null)
                {
                    return soapElementBaseAsIPropertyBaseItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Propagate mappings for item up or down to their dependencies.
		/// CAUTION: Keep in sync with IPropertyBaseItem.ApplyMappingToClickOnSource.
        /// </summary>
        public List<IPropertyBaseItem> PreviewPropagate(IPropertyItem soapElement, IEnumerable<IPropertyBaseItem> selectedElements, bool? check)
        {
            // Collects, without changing any state, the items a checkbox click on soapElement
            // would affect.
            var records = new List<IPropertyBaseItem>();

            // When this is a special case, preview checking concerning the state of this item instead of the mapping
            var isAllowed = soapElement.IsAllowed;
            // Same toggle rule as PropagateExternalFamily: an explicit check wins, otherwise false
            // becomes true and true or null become false.
            if (check.HasValue)
            {
                isAllowed = check;
            }
            else if (isAllowed.HasValue && isAllowed == false)
            {
                isAllowed = true;
            }
            else
            {
                isAllowed = false;
            }

            // The clicked item is added first, provided it is unlocked and has a manager.
            if (soapElement.Context?.GuardianPropertyManager != null)
            {
                var preview = GetPropertyItemIfMappableWithGPM(soapElement, isAllowed);
                if (preview != null)
                {
                    records.Add(preview);
                }
            }

            foreach (var soapPropertyDependency in soapElement.Dependencies)
            {
                // For a non-ExternalFamily item, every unlocked dependency and, recursively, its
                // descendants are added; an ExternalFamily item adds none of its dependencies
                // here.
                if (soapElement.PropertyType != PropertyType.ExternalFamily)
                {
                    var preview = GetPropertyItemIfMappableWithGPM(soapPropertyDependency, isAllowed);
                    if (preview != null)
                    {
                        records.Add(preview);
                    }
                    records.AddRange(GetPreviewRecordsForPropagateToDependencies(soapPropertyDependency, isAllowed)); // recursive
                }
                else
                {
                    // This is a type: Do not propagate from type to children
                    if (soapElement == null)
                    {
                        records.Add(soapPropertyDependency);
                    }
                }
            }

            // Other selected items are added only when the clicked item is part of the selection,
            // so a click outside the current selection previews just its own subtree.
            if (selectedElements != null && selectedElements.Contains(soapElement))
            {
                foreach (var dataListViewElement_InSelection in selectedElements)
                {
                    if (dataListViewElement_InSelection != soapElement)
                    {
                        var preview = GetPropertyItemIfMappableWithGPM(dataListViewElement_InSelection, isAllowed);
                        if (preview != null)
                        {
                            records.Add(preview);
                        }
                    }
                }
            }

            // Distinct removes items reached more than once while keeping first-seen order.
            // Example: clicked A with dependency B, B with dependency C, and selection [A, B, D]
            // yields [A, B, C, D].
            records = records.Distinct().ToList();

            return records;
        }

        /// <summary>
        /// Depth-first walk of all descendants: a locked dependency is not added, but its own
        /// dependencies are still visited; null dependencies are skipped together with their
        /// subtrees.
        /// </summary>
        private static List<IPropertyBaseItem> GetPreviewRecordsForPropagateToDependencies(IPropertyBaseItem soapElement, bool? isAllowed)
        {
            var records = new List<IPropertyBaseItem>();

            foreach (var soapPropertyDependency in soapElement.Dependencies)
            {
                if (soapPropertyDependency != null)
                {
                    var preview = GetPropertyItemIfMappableWithGPM(soapPropertyDependency, false);
                    if (preview != null)
                    {
                        records.Add(preview);
                    }
                    records.AddRange(GetPreviewRecordsForPropagateToDependencies(soapPropertyDependency, isAllowed)); // recursive
                }
            }

            return records;
        }

        /// <summary>
        /// Propagate any state from the given type to its parent family.
		/// CAUTION: Keep in sync with IPropertyBaseItem.ApplyMappingToClickOnSource.
        /// </summary>
        private static void CascadeMappingEffectToFamily(
            GuardianPropertyManager guardianPropertyManager,
            bool oneTimeMapping,
            IPropertyItem entity)
        {
            // When Parent is not an IPropertyItem, both branches below do nothing.
            var parent = entity.Parent as IPropertyItem;
            // Allowing one entity is enough to remove the parent's cleanup mapping, while the else
            // branch acts only once every sibling is disallowed.
            if (entity.IsAllowed == true)
            {
                //remove mapping if any and allow existing mapping up in the chain
                if (parent != null && parent.IsCleanupMapping)
                {
                    MappingActionChoice mappingChoice = MappingActionChoice.Proceed_AsOneTime;

                    // With no original mapping, the removal is forced to one-time. Only a
                    // permanent request on an entity that had an original mapping, under a parent
                    // whose container is not one-time, removes with Proceed. Example:
                    // oneTimeMapping false, original present, container IsOneTimeMapping false
                    // gives Proceed; the same without an original gives Proceed_AsOneTime.
                    var hasOriginalMapping = entity.original_SourcePropertyIdentifier != null;
                    if (!oneTimeMapping && !hasOriginalMapping) //if original mapping exists, need to sast keep one time mapping as it is
                        oneTimeMapping = true;
                    if (!oneTimeMapping && parent.MappingContainer != null && parent.MappingContainer?.IsOneTimeMapping != true)
                        mappingChoice = MappingActionChoice.Proceed;
                    StandardPropertyExplorerBehavior.RemoveMapping(parent.Context, [entity.Parent], null, null, true, mappingChoice, true);
                }
            }
            else if (parent?.Dependencies != null)
            {
                // All is true for an empty sequence, so a parent with no IPropertyItem
                // dependencies counts as fully disallowed.
                if (parent.Dependencies.OfType<IPropertyItem>().All(x => x.GetIsAllowed() == false))
                {
                    if (!parent.IsCleanupMapping)
                    {
                        // A parent whose saved original has a source but no destination is
                        // restored to that original instead of getting a new mapping;
                        // CascadeMappingEffectToTypes applies the same source-only test to types.
                        if (parent.original_SourcePropertyIdentifier != null && parent.original_DestinationPropertyIdentifier == null)
                        {
                            StandardPropertyExplorerBehavior.RevertMappingToOriginalSavedMapping([parent], parent.Context);
                        }
                        else
                        {
                            MappingActionChoice mappingChoice = MappingActionChoice.Proceed_AsOneTime;
                            if (!oneTimeMapping && parent.MappingContainer != null && parent.MappingContainer?.IsOneTimeMapping != true)
                                mappingChoice = MappingActionChoice.Proceed;
                            // CreateMappingTo gets a null target and a one-time flag, so a
                            // permanent mapping is made only when oneTimeMapping is false and the
                            // parent already has a container that is not one-time.
                            parent?.CreateMappingTo(guardianPropertyManager, null, mappingChoice == MappingActionChoice.Proceed_AsOneTime);
                        }
                    }
                    else if (parent.original_SourcePropertyIdentifier != null && parent.original_DestinationPropertyIdentifier == null)
                    {
                        // For a parent already in cleanup, the source-only original is restored
                        // only when its current container is one-time; otherwise the existing
                        // mapping stays.
                        if (parent.MappingContainer?.IsOneTimeMapping == true)
                            StandardPropertyExplorerBehavior.RevertMappingToOriginalSavedMapping([parent], parent.Context);
                    }
                }
            }
        }

        /// <summary>
        /// Propagate any state to all children related to the given family.
        /// CAUTION: Keep in sync with IPropertyBaseItem.ApplyMappingToClickOnSource.
        /// </summary>
        private static void CascadeMappingEffectToTypes(
            GuardianPropertyManager guardianPropertyManager,
            IEnumerable<IPropertyBaseItem> entitiesToPropagateFor,
            bool oneTimeMapping,
            IPropertyItem familyEntity)
        {
            //remove/create mapping type
            if (familyEntity.IsAllowed != false)
            {
                // When the item is allowed or its state is null, each disallowed dependency that
                // the caller is not processing itself has its mapping removed, with Proceed only
                // for a permanent request on a container that is not one-time.
                foreach (var dependency in familyEntity.Dependencies.OfType<IPropertyItem>())
                {
                    if (dependency.GetIsAllowed() == false && !entitiesToPropagateFor.Contains(dependency))
                    {
                        var dependencyEntity = dependency;
                        if (dependencyEntity != null)
                        {
                            MappingActionChoice mappingChoice = MappingActionChoice.Proceed_AsOneTime;
                            if (!oneTimeMapping && dependencyEntity.MappingContainer != null && dependencyEntity.MappingContainer?.IsOneTimeMapping != true)
                                mappingChoice = MappingActionChoice.Proceed;
                            StandardPropertyExplorerBehavior.RemoveMapping(dependencyEntity.Context, [dependency], null, null, true, mappingChoice, true);
                        }
                    }
                }
            }
            else
            {
                // When the item is disallowed, each allowed dependency outside
                // entitiesToPropagateFor gets its source-only original restored or else a new
                // null-target mapping; disallowed dependencies are handled even when they are in
                // entitiesToPropagateFor.
                foreach (var type in familyEntity.Dependencies.OfType<IPropertyItem>())
                {
                    var typeEntity = type;
                    if (type.GetIsAllowed() == true)
                    {
                        if (!entitiesToPropagateFor.Contains(type) && typeEntity != null)
                        {
                            //Select original saved mapping first, then mapping from Set, always if any, unless decision is made to create a one time mapping
                            if (typeEntity.original_SourcePropertyIdentifier != null && typeEntity.original_DestinationPropertyIdentifier == null)
                            {
                                StandardPropertyExplorerBehavior.RevertMappingToOriginalSavedMapping([typeEntity], typeEntity.Context);
                            }
                            else
                            {
                                MappingActionChoice mappingChoice = MappingActionChoice.Proceed_AsOneTime;
                                if (!oneTimeMapping && typeEntity.MappingContainer != null && typeEntity.MappingContainer?.IsOneTimeMapping != true)
                                    mappingChoice = MappingActionChoice.Proceed;
                                typeEntity.CreateMappingTo(guardianPropertyManager, null, mappingChoice == MappingActionChoice.Proceed_AsOneTime);
                            }
                        }
                    }
                    else if (typeEntity != null)
                    {
                        // A disallowed dependency is touched only when it has a source-only
                        // original and a one-time container, which is then swapped for the
                        // original.
                        if (typeEntity.original_SourcePropertyIdentifier != null && typeEntity.original_DestinationPropertyIdentifier == null)
                        {
                            if (typeEntity.MappingContainer?.IsOneTimeMapping == true)
                                StandardPropertyExplorerBehavior.RevertMappingToOriginalSavedMapping([typeEntity], typeEntity.Context);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings the item's own mapping in line with its IsAllowed, which the caller sets just
        /// before; propagating is handed through to the remove and detach calls.
        /// </summary>
        private static void UpdateMappingOnClickOfCheckbox(GuardianPropertyManager guardianPropertyManager, IPropertyBaseItem soapElementBase, bool oneTimeMapping, bool propagating)
        {
            if (soapElementBase is IPropertyItem propertyItem)
            {
                // Allowed items lose their mapping: a permanent choice removes it and clears
                // AllowThisTime, while a one-time choice detaches it instead.
                if (propertyItem.GetIsAllowed())
                {
                    if (!oneTimeMapping)
                    {
                        propertyItem.RemoveMapping(false, false, propagating);
                        propertyItem.AllowThisTime = false;
                    }
                    else
                    {
                        propertyItem.DetachMapping(guardianPropertyManager, true, propagating);
                    }
                }
                else
                {
                    // A disallowed item gets a null-target mapping; this is skipped entirely when
                    // no manager is given.
                    if (guardianPropertyManager != null)
                    {
                        propertyItem.CreateMappingTo(guardianPropertyManager, null, oneTimeMapping);
                    }
                }
            }
        }

        /// <summary>
        /// Only raises the parent event; no mapping or state changes.
        /// </summary>
        public void PropagateToParents()
        {
            PropertyItem.RaisePropateToParentEvent();
        }

        public void Propagate(GuardianPropertyManager guardianPropertyManager, IEnumerable<IPropertyBaseItem> selectedElements, bool? check, bool oneTimeMapping)
        {
            // Nothing else happens here
        }
    }
}
