using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements.Actions;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using UIFramework;
using Document = Autodesk.Revit.DB.Document;

namespace Soap.LoadIntersepter.InterseptedElements
{		
		/// <summary>
		/// Processes behavior for IMappable items.
		/// </summary>
		public class StandardEntityMappingBehavior : IEntityMappingBehavior
		{		
			private IPropertyItem MappableItem { get; set; }

			public Soap.Mapping.ClientModel.IMappingContainer MappingContainer {
				get {
					return ((Soap.GuardianPropertyContract.IMappableItem)MappableItem).MappingContainer;
				} 
				set {
					((Soap.GuardianPropertyContract.IMappableItem)MappableItem).MappingContainer = value;
				}
			} 


			public StandardEntityMappingBehavior(IPropertyItem mappableItem)
			{
				this.MappableItem = mappableItem;
			}


		public static bool ValidateForFamilyMappingCompatibility(IPropertyItem mappableItem, PropertyIdentifier destinationPIWithId, bool promptToTheUser)
		{
			var guardianPropertyManager = mappableItem.GPM;
			var sourcePI = mappableItem?.UPI;


	     	// Only families get the compatibility check; the destination must be non-null and the
	     	// property manager present, otherwise the method falls through and returns true.
	     	if (mappableItem?.UPI?.Type?.Is(typeof(Autodesk.Revit.DB.Family)) == true && destinationPIWithId != null && guardianPropertyManager != null)
			{
				// Acquire the matching external family ==========
				// Attempt 1: search in DEM first
				var mtchedExtFamily = guardianPropertyManager.GetExternalFamiliesEntities(false)?.FirstOrDefault(x =>
					string.Equals(x.UPI?.Name, destinationPIWithId?.ItemName));

				// Document context and optional Revit family resolution (shared by both paths)
				var doc = guardianPropertyManager.MainDocumentWrapper.GetRevitDocument();
				// === Optional compatibility check when Revit Family is available ===
				Autodesk.Revit.DB.Family revitFam = null;
				// The element id is tried only when no external entity matched by name; a missing
				// id becomes -1, which resolves to no element and leaves revitFam null.
				if (mtchedExtFamily == null && destinationPIWithId is PropertyIdentifierWithItemElementId idWithId)
				{
					revitFam = doc.GetElement(new Autodesk.Revit.DB.ElementId(idWithId.ItemElementId.GetValueOrDefault(-1L))) as Autodesk.Revit.DB.Family;
				}

				// Fall back to search in the document
				if (mtchedExtFamily == null && revitFam == null)
				{	// Attempt 2: search in intersepter, and then in the current document
					// The last argument searches the current document only when not in an
					// incoming-load context.
					revitFam = SoapExternalFamiliesGroupItem.GetMatchingExternalFamilyFromDocument(doc, true,
						destinationPIWithId, false, out _, guardianPropertyManager.DEM, 
						!guardianPropertyManager.InvocationContext.IsIncomingContext) as Autodesk.Revit.DB.Family;
				}

				if(mtchedExtFamily == null && revitFam != null)
				{	// add the result since it is found in the current document
					// A family found in the document is added to the bag so later lookups by name
					// find it as an external entity.
					mtchedExtFamily = guardianPropertyManager.DEM.AddEntityToBag(revitFam);
				}
				if (mtchedExtFamily != null)
				{
					// Build wrappers (fallback if missing)

					var destWrapper = ((IMappableItem)mtchedExtFamily).RevitFamilyWrapper;
					if (destWrapper == null)
						destWrapper = new Soap.NewDocLoader.FamilyMapper.RevitFamilyWrapper(mtchedExtFamily);

					var srcWrapper = ((IMappableItem)mappableItem).RevitFamilyWrapper;
					if (srcWrapper == null)
						srcWrapper = new Soap.NewDocLoader.FamilyMapper.RevitFamilyWrapper(mappableItem);

					if(destWrapper != null)
					{
						// Destination family without symbols (loadable/nested family, no instances)
						var destFam = doc.GetElement(destWrapper.FamilyId) as Autodesk.Revit.DB.Family;
						// A destination family that has no symbols is rejected silently, without
						// prompting, even when promptToTheUser is true.
						if (destFam != null && destFam.GetFamilySymbolIds()?.Any() != true)
						{
							// reject the mapping
							return false;
						}
					}

					// The source wrapper is always non-null here because it falls back to a new
					// wrapper built from the item.
					if (!srcWrapper.IsMappingCompatible(destWrapper, doc))
					{
						if (promptToTheUser)
						{
							Soap.MessageDialogs.MessageDialog.ShowOKDialog(
							    $"A family can only be mapped to a compatible family. " +
								$"There are some basic differences between " +
							     $"'{mappableItem.Caption}' and '{destinationPIWithId.ItemName}' " +
							 	 $"that prevents the mapping.",
							    MessageDialogs.MessageDialogStyle.Information);
						}

						// Returns false whether or not the user was prompted, so callers see the
						// same result in silent validation.
						return false;
					}
				}
			}
			else if(mappableItem != null)
			{	// validate if both source and destination view templates are on the same view type category
				// this is how the Revit UI does
				if(mappableItem.PropertyType == PropertyType.ViewTemplate && guardianPropertyManager != null)
				{
					var destTemp = guardianPropertyManager.GetViewTemplateEntities(true)?.FirstOrDefault(x =>
								string.Equals(x.UPI?.Name, destinationPIWithId?.ItemName));
					if(destTemp != null)
					{
						// View templates map only within the same view type group; a destination
						// not found by name is not rejected.
						if(sourcePI.ViewTypeGroup != destTemp.UPI.ViewTypeGroup)
						{	// reject the mapping
							return false;
						}
					}
				}
			}

			// no rejection, the rest is up to the user
			return true;
		}

		/// <summary>
		/// Do mapping and create MappingContainer for the mappableItem.
		/// Don't do the action if no destinationPIWithId, only create mappingContainer without destination.
		/// </summary>
		/// <param name="destinationPIWithId"> The destination PropertyIdentifier, could be null </param>
		/// <returns> The MappingContainer created </returns>
		public MappingContainer CreateMappingByPropertyIdentifier(GuardianPropertyManager guardianPropertyManager, 
			PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping,
			bool iscalledFromUserAction, int? actionType, Window ownerWindow, bool skipIfMappingConflict)
		{
            var invocationContext = guardianPropertyManager?.InvocationContext;
            var entityMappingWorkingSet = guardianPropertyManager?.SessionMappingSet;

            var interactionModeForMappingEstablishment = invocationContext?.InteractionMode_Mapping ?? GuardianInteractionMode.Normal;

			// Without a destination the call only makes sense as a cleanup mapping; any other item
			// returns null before validation or prompts run.
			if(destinationPIWithId == null && !MappableItem.CanBeMappedForCleanup())
			{	// when not for cleanup and not destination is provided
				return null;
			}
			// A destination is only accepted when the item can take part in a transitive mapping;
			// otherwise nothing is created.
			if(destinationPIWithId != null && !MappableItem.CanBeMappedForTransitive())
			{	// mapping is requested and this item can't established a mapping
				return null;
			}

			// if is for family, do geometric test and reject mapping, if fails (user will be informed about)
			if(!ValidateForFamilyMappingCompatibility(MappableItem,destinationPIWithId, promptToTheUser: true))
			{
				return null;
			}
			
			// Validation runs before this, so an incompatible family prompts the user even if the
			// item has no source identifier.
			var sourcePI = MappableItem.UPI.AsPropertyIdentifier();
			if(sourcePI == null)
			{	// creating mapping without source Property Identifier is meanless
				return null;
			}

			// The destination is checked as an identifier typed with the source item's property
			// type.
			if(!MappingHelper.IsValidForMapping(MappableItem, false) || (destinationPIWithId != null && 
				!MappingHelper.IsValidForMapping(PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(destinationPIWithId, MappableItem.PropertyType), true)))
			{	// you can never create a mapping anyway
				return null;
			}

			// if actionType is not supplied, we infer it here
			if(actionType == null)
				actionType = GetActionType(destinationPIWithId);

			// create MappingContainer to be returned
			var mContainer = Soap.Mapping.ClientModel.MappingContainer.Create(
				MappableItem, sourcePI, destinationPIWithId, createOneTimeMapping,
				interactionModeForMappingEstablishment, newActionType:actionType);

			// handle mapping stuff
			if (mContainer != null)
			{
				
				// Calls not made from a user action skip the confirmation dialog and are applied
				// directly.
				if(!iscalledFromUserAction ||  MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(guardianPropertyManager, entityMappingWorkingSet,
					mContainer.MappingInfo, MappableItem.AllowThisTime, createOneTimeMapping, ownerWindow, propagateThroughMappables:true, 
					y_sourcePropertyIdentifier:MappableItem.original_SourcePropertyIdentifier, y_destinationPropertyIdentifier:MappableItem.original_DestinationPropertyIdentifier,
					y_actionType:MappableItem.original_ActionType, skipIfMappingConflict: skipIfMappingConflict))
				{	// the (transitive) effect is approved by the user, now add the container to the entity
					bool changedSomething = false;
					// it shall pass mapping validation here
					if(MappingHelper.IsMappingValidForItem(MappableItem, mContainer))
					{
						// this call may not cause any change if already exist
						if (((IMappableItem)MappableItem).MappingContainer == null)
						{
							// With no session working set the container is applied straight to the
							// item instead of through the set.
							var chngdS = entityMappingWorkingSet != null? entityMappingWorkingSet.ApplyMappingToEntity(MappableItem, mContainer): 
								RevitEntity.ApplyMappingContainerToItem(MappableItem, mContainer);
							
							// When applying changed nothing, the item's current container is
							// returned and the one-time flag, rename flag and set processing are
							// skipped.
							if(!chngdS)
								return (((IMappableItem)MappableItem).MappingContainer as MappingContainer);
						}
						else
						{
							((IMappableItem)MappableItem).MappingContainer.ValidateAndSetDestinationProperty(
								MappableItem, destinationPIWithId, createOneTimeMapping,false,
							interactionModeForMappingEstablishment, actionType);
                            
                            // add supporting parameter
                            if (MappableItem is IPropertyBaseItem && ((IPropertyBaseItem)MappableItem).PropertyType == PropertyType.ExternalFamily)
								StandardPropertyItemBehavior.CascadeMappingEffect(null,createOneTimeMapping, MappableItem);
                        }
                          
						// always consider it as a mapping when it is created
						if(createOneTimeMapping)
							mContainer.IsOneTimeMapping = true;
						else
							mContainer.IsOneTimeMapping = false;
						
						// this is only for close, no effect if saving
						if(((IMappableItem)MappableItem).MappingContainer?.MappingInfo != null)
							((IMappableItem)MappableItem).MappingContainer.MappingInfo.IsRenamedByUser = false;

						// send the thing to the set (will offer mixed chain, by doing removal and add entry, etc.).
						ProcessTransitiveEffectOnMapset(entityMappingWorkingSet, ((IMappableItem)MappableItem).MappingContainer as MappingContainer);

						// Returns the item's container, which may differ from mContainer when the
						// item already had one.
						return ((IMappableItem)MappableItem).MappingContainer as MappingContainer;
					}
					else if(((IPropertyBaseItem)MappableItem).IsHardUsed
									&& MappableItem is RevitEntity)
					{
						// An invalid mapping on a hard-used entity still records its mapping info,
						// but the method returns null.
						RevitEntity.CaptureMappingInfoInCaseOfHardUsed(MappableItem, mContainer);

					}
				}
			}

			return null;
		}

		/// <summary>
		/// A destination means rename; without one, shared parameters are created and all other
		/// items get no action.
		/// </summary>
		private int? GetActionType(PropertyIdentifierWithItemElementId destinationPIWithId)
		{
			int? actionType = (int) ActionTypes.Rename;

			if(destinationPIWithId == null)
			{
				if(MappableItem.PropertyType == PropertyType.SharedParameter)
					actionType = (int) ActionTypes.Create;
				else
					actionType = (int) ActionTypes.Nothing;
			}

			return actionType;
		}
		

		/// <summary>
		/// Calls the actual mapping.
		/// </summary>
		/// <param name="destinationPIWithId"></param>
		/// <returns></returns>
		public MappingContainer CreateMappingTo(GuardianPropertyManager guardianPropertyManager, 
            PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping,
            bool iscalledFromUserAction, int? actionType, Window ownerWindow, bool skipIfMappingConflict)
		{
			return CreateMappingByPropertyIdentifier(guardianPropertyManager, destinationPIWithId, createOneTimeMapping, iscalledFromUserAction, actionType, 
			   ownerWindow, skipIfMappingConflict);
		}


		
		
		/// <summary>
		/// Do handling on the entity mapping set in the current session.
		/// </summary>
		/// <param name="entityMappingWorkingSet"></param>
		/// <param name="mappingContainer"></param>
		private void ProcessTransitiveEffectOnMapset(EntityMappingWorkingSet entityMappingWorkingSet, 
			MappingContainer mappingContainer)
		{
			// this is the container in the target entity that will need to be synced.
			var containersToBeSynced = new List<MappingInfo>();
			
			// this is all the mapping containers in the entity that may need to be synced to support chaining after the effect.
			var transitiveMappingCasesTwoLayer = MappingHelper.CheckForTransitiveMappingCases(entityMappingWorkingSet, MappingContainer?.MappingInfo);
			
			// In the transitive case the set is updated by the transitive effect itself, so
			// HandleMappingChanged is not called here.
			if(transitiveMappingCasesTwoLayer != null && transitiveMappingCasesTwoLayer.IsTransitiveCase)
			{
				// this call will cause the effect contained in the TransitiveMappingCasesTwoLayer to be executed.
				var syncedContainerMappingInfos = transitiveMappingCasesTwoLayer.ApplyTransitiveEffect();
				// Clones are taken before the container is changed, so the list keeps the state
				// prior to modification.
				containersToBeSynced = syncedContainerMappingInfos?.Select(x=>x.Clone()).ToList();

				// for the target entity, do a copy prior to modification to record it.
				containersToBeSynced?.Add(MappingContainer?.MappingInfo?.Clone());
				
				// a mapping whose source equals its destination is removed from the item again.
				if(mappingContainer?.MappingInfo?.SourcePropertyIdentifier
					?.AreConceptuallyEqual(mappingContainer?.MappingInfo?.DestinationPropertyIdentifier) == true)
				{
					// A mapping whose source equals its destination is removed without saving and
					// without propagating to related items.
					MappableItem.RemoveMapping(withoutSettingDeleteFlag: true, resetCheckState: true, propagating: false);
				}

				mappingContainer.RefreshAllProperties();
			}
			else
			{
				// for single layer mapping, just simply add the container.
				if(MappingContainer?.MappingInfo != null) {
					containersToBeSynced.Add(MappingContainer?.MappingInfo?.Clone());
				}

				if(mappingContainer?.MappingInfo != null)
				{
					entityMappingWorkingSet?.HandleMappingChanged(mappingContainer?.MappingInfo);
				}
			}

			// remove any same mapping if exists (such as setting it back to original)
			if(mappingContainer?.MappingInfo != null)
				entityMappingWorkingSet?.DeleteMatchingOlderMappings(mappingContainer.MappingInfo);
		}		

		/// <summary>
		/// Remove mapping, don't touch allow this time and other settings.
		/// </summary>
		/// <param name="resetCheckState"> True when remove mapping from child, false when remove from parent</param>
		/// <param name="withoutSettingDeleteFlag">When true, this method does not set load setting delete flag to MappingContainer, 
		/// it should be true only when a mapping is removed permenantly </param>
		public void RemoveMapping(GuardianPropertyManager guardianPropertyManager,
		    bool withoutSettingDeleteFlag, bool resetCheckState, bool propagating)
		{
			if(MappableItem.CanMappingBeRemoved && MappableItem.MappingContainer != null
				&& MappableItem.MappingContainer.MappingInfo != null)
			{
				var mappingInfo = MappableItem.MappingContainer.MappingInfo;
				// One-time mappings are always detached with the allow-this-time path, whatever
				// the caller passed.
				DetachMapping(guardianPropertyManager,
				    withoutSettingDeleteFlag || MappableItem.MappingContainer?.IsOneTimeMapping == true, propagating);

				// removed the changes as well
				if(!withoutSettingDeleteFlag)
					mappingInfo.SetIsDeleted(true);
				
				((IMappableItem)MappableItem).RefreshDescriptionProperties();
			}
		}
		


		public void RemoveMapping(GuardianPropertyManager guardianPropertyManager, IList<MappingInfo> mappingList,
			bool keepInMappings = false, bool propagating = false)
		{
			if (((IMappableItem)MappableItem).MappingContainer != null &&
			    ((IMappableItem)MappableItem).MappingContainer.MappingInfo != null && 
			    MappableItem.CanMappingBeRemoved)
			{
				var mappingInfo = ((IMappableItem) MappableItem).MappingContainer.MappingInfo;
				// The working set is told about the removal before the item's container is cleared
				// by the inner RemoveMapping.
				guardianPropertyManager.SessionMappingSet?.HandleMappingRemoved(((IMappableItem)MappableItem).MappingContainer?.MappingInfo);
				RemoveMapping(guardianPropertyManager, false, true, propagating);

				// Mappings already stored (positive id) or explicitly kept are only flagged as
				// deleted; new session mappings are dropped from the list instead.
				if (mappingInfo.MappingId > 0 || keepInMappings)
				{
					mappingInfo.SetIsDeleted(true);
				}
				// Mappings newly create in this session, remove them in case don't show in process dialog

				else
				{
					if (mappingList != null && mappingList.Contains(mappingInfo))
					{
						mappingList.Remove(mappingInfo);
					}

				}
			}
		}


		public void DetachMapping(GuardianPropertyManager guardianPropertyManager,
			bool setAllowThisTime, bool propagating)
		{
			if (MappableItem.CanMappingBeRemoved && MappingContainer != null && MappingContainer.MappingInfo != null)
			{
				var mappingInfo = MappingContainer.MappingInfo;
				MappingContainer.UnregisterForMappingInfoPropertyChange();
				// The container is unregistered from change notifications before being cleared, so
				// the detached info raises no further updates on this item.
				MappingContainer = null; // remove mapping of row1					

				// Allow-this-time is set only for stored mappings or items that had an original
				// source; both branches notify the working set the same way.
				if (setAllowThisTime && (mappingInfo.MappingId.GetValueOrDefault(0) > 0 ||
					    MappableItem.original_SourcePropertyIdentifier != null))
				{
					// has to true but does not save to db
					MappableItem.AllowThisTime = true;
					
					guardianPropertyManager?.SessionMappingSet?.HandleMappingRemoved(mappingInfo, setAllowThisTime);
				}

				else
				{
					// the working set only knows about removing mapping.
					guardianPropertyManager?.SessionMappingSet?.HandleMappingRemoved(mappingInfo, setAllowThisTime);
				}

				// Detaching always leaves the item allowed, so it is loaded unmapped rather than
				// blocked.
				if (!MappableItem.GetIsAllowed())
				{
					MappableItem.SetAllowed(true, false, propagating);
				}

				MappableItem.RefreshProperty("IsAllowThisTimeOnly");

				// refresh row1
				if(MappableItem.PropertyType == PropertyType.ExternalFamily
					// make sure not internal parameter attached to the external family
					&& MappableItem.UPI.IsFamilySymbol)
				{	// that refresh the type of the family, mapping to parameter
					// will enable the type to show the difference.
					MappableItem.Parent?.RefreshProperty("IsAllowThisTimeOnly");
				}
				

				(MappableItem as Soap.MVVM.NotifyPropertyBase)?.RefreshProperty("MappingDestination");
				
				((IMappableItem)MappableItem).RefreshDescriptionProperties();
			}
		}
		
	}

}
