/*
 * Drives the per-item mapping behaviour of a property entity. It builds the text and tooltip that
 * describe what will happen to the item. It reacts when the item's mapping container changes,
 * keeps the allowed and one-time flags consistent, and notifies the property manager.
 * ProcessMappingChanged and MappingContainer_PropertyChanged apply the same allowed-state rule: a
 * cleanup mapping makes the item not allowed and raises a propagate event. Both end by telling the
 * manager. Shared-parameter items also get their relation constraints refreshed after mapping
 * changes.
 */
using Soap.Preview;
using Soap.Properties;
using Soap.Models;
using System.Collections.Generic;
using System.Linq;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using MelreNix.Model;

namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Wraps one property item. Entity is public and settable, so every method acts on whatever
    /// item it holds at call time.
    /// </summary>
    public class StandardEntityBehavior : IPropertyEntityBehavior
    {
        /// <inheritdoc/>
        public IPropertyItem Entity { get; set; }

        public StandardEntityBehavior(IPropertyItem entity)
        {
            Entity = entity;
        }

        /// <inheritdoc/>
        public string GetEntityDescription()
        {
            string description = null;
	        // An item counts as originally mapped when it kept a source identifier. A missing
	        // container reads as not a rename candidate.
	        bool isOriginallyMapped = Entity.original_SourcePropertyIdentifier != null;
	        bool isRenameCandidate = Entity.MappingContainer?.IsRenameCandidate ?? false;

            // Every branch sets DescriptionTooltip as a side effect along with the text it
            // returns.
            if (isOriginallyMapped && !Entity.IsExistingAndUnchangedMapping)
            {
                // It was originally mapped, but the rule got changed or removed
                if (Entity.IsCleanupMapping)
                {
                    if (Entity.MappingContainer.IsOneTimeMapping)
                    {
                        Entity.DescriptionTooltip = Resources.ContentLoader_View_DescTooltip_Remove_ThisTimeOnly;
                        description = Resources.ContentLoader_View_Description_Remove_ThisTimeOnly;
                    }
                    else
                    {
                        Entity.DescriptionTooltip = Resources.ContentLoader_View_DescTooltip_Remove_RemoveExistingRule;
                        description = Resources.ContentLoader_View_Description_RemoveExistingRule;
                    }
                }
                else if (Entity.MappingContainer?.IsTransitiveMapping ?? false)
                {
                    // For transitive mappings, the description uses Rename or Map as its verb, and
                    // the tooltip names the destination.
                    var mappingVerb = isRenameCandidate
                                          ? Resources.ContentLoader_View_Rename
                                          : Resources.ContentLoader_View_Map;

                    string destinationDescription = Entity.MappingContainer.DestinationPropertyDescription;

                    if (Entity.MappingContainer.IsOneTimeMapping)
                    {
                        if (isRenameCandidate)
                            Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_DescTooltip_Rename_ThisTimeOnly,
                                                             Entity.MappingContainer.DestinationPropertyDescription);
                        else
                            Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_DescTooltip_Replace_ThisTimeOnly,
                                                             Entity.MappingContainer.DestinationPropertyDescription);

                        description = string.Format(Resources.ContentLoader_View_Description_Transitive_Remove_ThisTimeOnly,
                                                    mappingVerb);
                    }
                    else
                    {

                        if (isRenameCandidate)
                            Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_DescTooltip_Rename_RemoveExistingRule,
                                                             Entity.MappingContainer.DestinationPropertyDescription);
                        else
                            Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_DescTooltip_Replace_RemoveExistingRule,
                                                             Entity.MappingContainer.DestinationPropertyDescription);

                        description = string.Format(Resources.ContentLoader_View_Description_Transitive_RemoveExistingRule,
                                                    mappingVerb);
                    }
                }
                else
                {
                    // With no cleanup and no transitive mapping, AllowThisTime picks between the
                    // keep-rule and remove-rule texts.
                    if (Entity.AllowThisTime)
                    {
                        Entity.DescriptionTooltip = Resources.ContentLoader_View_DescTooltip_Allow_ThisTimeOnly;
                        description = Resources.ContentLoader_View_Description_KeepExistingRule;
                    }
                    else
                    {
                        Entity.DescriptionTooltip = Resources.ContentLoader_View_DescTooltip_Allow_RemoveExistingRule;
                        description = Resources.ContentLoader_View_Description_RemoveExistingRule;
                    }
                }
            }
            else if (Entity.IsMapped && !Entity.IsCleanupMapping)
            {
                // A rename candidate shows the Rename text, and its tooltip names the destination.
                if (isRenameCandidate)
                {
                    Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_Desc_Rename, Entity.MappingContainer.DestinationPropertyDescription);
                    description = Resources.ContentLoader_View_Rename;
                }
                else
                {
                    // By default, candidates for an effective rename are the item's siblings under
                    // the same parent.
                    var pool = Entity.Parent.Dependencies.OfType<IPropertyItem>();

                    if (Entity.PropertyType == PropertyType.FillPattern)
                    {
                        // For fill patterns, the search widens to every item under every child of
                        // the grandparent. If any link in that chain is null, the sibling pool
                        // stays.
                        var fallbackPool = Entity.Parent?.Parent?.Dependencies?
                                 .SelectMany(x => x.Dependencies)
                                 .OfType<IPropertyItem>();

                        if (fallbackPool != null)
                        {
                            pool = fallbackPool;
                        }
                    }

                    // Finds a pool item that is a transitive rename candidate with a conceptually
                    // equal destination. The entity itself cannot match, because this branch runs
                    // only when its own container is not a rename candidate. For example, if item
                    // A renames to X and this item maps to X, the description becomes MapTo
                    // followed by A's source description.
                    var smthg = pool.Where(x => (x.IsMapped && x.MappingContainer.IsTransitiveMapping) && x?.MappingContainer?.IsRenameCandidate == true)
                            .FirstOrDefault(x => x.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier?.AreConceptuallyEqual(Entity.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier) == true);

                    if (smthg != null && smthg != this)
                    {
                        Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_Desc_EffectivelyRename, smthg.MappingContainer.SourcePropertyDescription);
                        description = Resources.ContentLoader_View_MapTo + smthg.MappingContainer.SourcePropertyDescription;
                    }
                    else
                    {
                        Entity.DescriptionTooltip = string.Format(Resources.ContentLoader_View_Desc_Replace, 
                                                                  Entity.MappingContainer.DestinationPropertyDescription);
                        description = Resources.ContentLoader_View_Map;
                    }
                }
            }

            // Null when neither outer case applies, such as an item that was never mapped and is
            // not mapped now.
            return description;
        }

        /// <inheritdoc/>
        public void MappingContainer_PropertyChanged(object sender, string propertyName)
        {
            // Only changes from the entity's own container update mapping state; other senders
            // still reach the notifications and refreshes below.
            if (Entity.MappingContainer == sender)
            {
                MappingInfo mappingInfo = Entity.MappingContainer.MappingInfo;
                if (mappingInfo != null)
                {
                    // A mapping that fails IsMappingValidForItem is removed from the entity
                    // instead.
                    if (MappingHelper.IsMappingValidForItem(Entity, Entity.MappingContainer as Soap.Mapping.ClientModel.MappingContainer))
                    {
                        // The check below compares the new destination with the original one,
                        // where two null destinations count as equal.
                        if (Entity.MappingContainer.IsOneTimeMapping && Entity.original_SourcePropertyIdentifier != null)
                        {
                            //Entity original destination source property identifier is the same as the new destination and its set to onetime mapping - we need to disable onetime setting...
                            if (((Entity.original_DestinationPropertyIdentifier == null && mappingInfo.DestinationPropertyIdentifier == null) 
                                                || PropertyIdentifier.AreConceptuallyEqual(Entity.original_DestinationPropertyIdentifier,
                                                                                           mappingInfo.DestinationPropertyIdentifier)) 
                                && Entity.MappingContainer.IsOneTimeMapping)
                            {
                                // The flag is cleared without a dirty mark, and IsDirty is reset,
                                // so returning to the original destination is not left as a
                                // pending change.
                                Entity.MappingContainer.MappingInfo?.SetIsOneTimeMappingWithoutDirtyFlag(false);
                                Entity.MappingContainer.IsDirty = false;
                            }
                        }

                        // A permanent mapping clears AllowThisTime, which makes
                        // IsAllowThisTimeOnly false and MappingDestination empty.
                        if (!Entity.MappingContainer.IsOneTimeMapping)
                            Entity.AllowThisTime = false;

                        // A cleanup mapping makes the item not allowed and raises a propagate
                        // event with Check false and the current one-time flag.
                        Entity.IsAllowed = !Entity.MappingContainer.IsCleanupMapping;
                        if (Entity.IsAllowed == false)
                            Entity.RaisePropateItemMappingEvent(new PropagateItemMappingArgs() { 
                                                                                                PropertyItem = Entity, 
                                                                                                SelectedItems = null, 
                                                                                                GuardianPropertyManager = null, 
                                                                                                Check = false,
                                                                                                OneTimeMapping = Entity.MappingContainer.IsOneTimeMapping
                                                                 });

                        // Only a change to the one-time flag itself is passed on to the session
                        // mapping set.
                        if (propertyName == nameof(IMappingContainer.IsOneTimeMapping) && mappingInfo != null)
                            Entity.Context.GuardianPropertyManager?.SessionMappingSet?.HandleMappingChanged(mappingInfo, true);
                    }
                    else
                        Entity.RemoveMapping(false, false, false);
                }

                // A rename-candidate change only refreshes the description text; it does not
                // notify the manager below.
                if (propertyName == nameof(IMappingContainer.IsRenameCandidate))
                    Entity.RefreshDescriptionProperties();
            }

            // Every other property change is reported to the manager, whichever container sent it.
            if (propertyName != nameof(IMappingContainer.IsRenameCandidate))
                Entity.Context?.GuardianPropertyManager?.HandleEntityMappingChanged(Entity);

	        // These refreshes run on every call, so bound views re-read the unchanged-mapping
	        // flag, the description and the tooltip.
	        Entity.RefreshProperty("IsExistingAndUnchangedMapping");
	        Entity.RefreshProperty(nameof(IPropertyItem.Description));
	        Entity.RefreshProperty(nameof(IPropertyItem.DescriptionTooltip));
	        UpdateRelationDetailsForConstraintsDependentOnMapping();
        }

        /// <summary>
        /// Only shared parameters get their relation constraints updated, using the Revit document
        /// from the entity's context; other types do nothing.
        /// </summary>
        public void UpdateRelationDetailsForConstraintsDependentOnMapping()
        {
	        if (Entity.PropertyType == PropertyType.SharedParameter)
	        {
		        Entity.Context.ElementRelationStore.UpdateRelationDetailsForConstraintsDependentOnMapping(Entity.Context.DocumentEntityManager.DocumentWrapper.GetRevitDocument(), Entity);
	        }
        }
        /// <summary>
        /// With a container, this applies the same allowed-state rule as the property-changed
        /// handler. Without one, it only refreshes shared-parameter relations. The manager is
        /// notified in both cases.
        /// </summary>
        public void ProcessMappingChanged()
        {
	        if(Entity.MappingContainer != null)
	        {
		        Entity.IsAllowed = !Entity.MappingContainer.IsCleanupMapping;
		        if(Entity.IsAllowed == false)
			        Entity.RaisePropateItemMappingEvent(new PropagateItemMappingArgs()
			        {
				        PropertyItem = Entity,
				        SelectedItems = null,
				        GuardianPropertyManager = null,
				        Check = false,
				        OneTimeMapping = Entity.MappingContainer.IsOneTimeMapping
			        });
			}
	        else
	        {
		        UpdateRelationDetailsForConstraintsDependentOnMapping();
	        }

	        Entity.Context?.GuardianPropertyManager?.HandleEntityMappingChanged(Entity);
        }

        public virtual string MappingDestination
        {
            get
            {
                // IsAllowThisTimeOnly treats an unset IsAllowed as allowed. For example, IsAllowed
                // null, AllowThisTime true and IsMapped false yields the this-time-only label; any
                // mapping yields an empty string.
                if (IsAllowThisTimeOnly && !Entity.IsMapped)
                    return Resources.Mapping_This_time_only;
                else
                    return string.Empty;
            }
        }

        /// <inheritdoc/>
        public bool IsAllowThisTimeOnly => Entity.IsAllowed.GetValueOrDefault(true)
                                           && Entity.AllowThisTime;

        /// <inheritdoc/>
        public bool IsPreviewable => PropertyPreviewManager.CanGeneratePreview(Entity.PropertyType);

    }
}
