/*
 * Lets the user change the mappings of a group of related entities inside a separate context,
 * ClonedContext, and then carries those changes back to SourceContext. InflateObjects builds
 * ClonedContext from the originals' UPIs and rebuilds each original's mapping on the matching
 * entity there. It also records a baseline EntityState per entity, which HasUserMadeSelection
 * compares against. The map, remove and one-time commands act only on the visible selected items
 * in ClonedContext, and they need the ClonedContext that InflateObjects assigns. ConfirmChanges
 * then pairs cloned and source entities by original_SourcePropertyIdentifier and adjusts the
 * source side before the base confirm runs.
 */
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.LoadIntersepter.Suggestions
{
	public class SuggestionMapDuplicateEntities : SuggestionInfoBase
	{
		/// <summary>
		/// Baseline of one cloned entity's mapping, taken in PopulateEntitiesWithState, so later
		/// edits can be detected against it.
		/// </summary>
		public class EntityState
		{
			public PropertyIdentifier OriginalDestinations { get; set; }

			public bool IsMapped { get; set; }

			public bool? IsOneTimeMapping { get; set; }

			/// <summary>
			/// Returns true only when the mapped flag matches and either both destinations are
			/// null, or the destinations are conceptually equal and the one-time flags match. A
			/// baseline with a destination that differs from the current one returns false.
			/// </summary>
			public bool IsElementMappingSame(IPropertyItem interseptedEntity)
			{
				if (IsMapped == interseptedEntity.IsMapped)
				{
					if (OriginalDestinations == null && interseptedEntity.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier == null)
					{
						return true;
					}
					if (OriginalDestinations?.AreConceptuallyEqual(interseptedEntity.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier) ?? false)
					{
						bool? isOneTimeMapping = IsOneTimeMapping;
						bool? containerIsOneTimeMapping = interseptedEntity.MappingContainer?.IsOneTimeMapping;
						// Nullable comparison written out: the flags match when both are null or
						// both hold the same value. Example: baseline null against a container
						// value of false gives equal defaults but different HasValue, so the
						// result is false.
						return (isOneTimeMapping.GetValueOrDefault() == containerIsOneTimeMapping.GetValueOrDefault()) & (isOneTimeMapping.HasValue == containerIsOneTimeMapping.HasValue);
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Keyed by the entities in RelatedEntititesCloned, not by the originals.
		/// </summary>
		private Dictionary<IPropertyItem, EntityState> _entityStates;

		public Dictionary<IPropertyItem, EntityState> EntityStates
		{
			get
			{
				return _entityStates;
			}
			set
			{
				Dictionary<IPropertyItem, EntityState> dictionary = _entityStates;
				if (!object.Equals(dictionary, value))
				{
					_entityStates = value;
					// HasUserMadeSelection is derived from this dictionary, so it is raised too.
					// Only assigning a different instance notifies; adding entries to the current
					// one raises nothing.
					this.NotifyPropertyChanged(nameof(HasUserMadeSelection));
					this.NotifyPropertyChanged(nameof(EntityStates));
				}
			}
		}

		private ObservableCollection<PropertyHierarchyItem> _selectedElements;

		public ObservableCollection<PropertyHierarchyItem> SelectedElements
		{
			get
			{
				return _selectedElements;
			}
			set
			{
				ObservableCollection<PropertyHierarchyItem> selectedElements = _selectedElements;
				if (!object.Equals(selectedElements, value))
				{
					_selectedElements = value;
					// Both of these are computed from SelectedElements, so bindings to them must
					// be refreshed whenever it is replaced.
					this.NotifyPropertyChanged(nameof(SelectedVisibleEntities));
					this.NotifyPropertyChanged(nameof(IsFirstSelectedElementOneTimeMapping));
					this.NotifyPropertyChanged(nameof(SelectedElements));
					RefreshProperty("SelectedElements");
				}
			}
		}

		/// <summary>
		/// Yields null when SelectedElements is null; otherwise it is a lazy filter that is
		/// re-evaluated on each read.
		/// </summary>
		public IEnumerable<PropertyHierarchyItem> SelectedVisibleEntities => SelectedElements?.OfType<PropertyHierarchyItem>()?.Where((PropertyHierarchyItem x) => x.IsItemVisible);

		public ActionRelayCommand MappingCommand { get; }

		public ActionRelayCommand RemoveMappingCommand { get; }

		public ActionRelayCommand ToggleOneTimeMappingCommand { get; }

		public override string Title
		{
			get
			{
				List<IPropertyItem> relatedEntititesCloned = RelatedEntititesCloned;
				// With no cloned entities the sample is null, and the caption details are computed
				// from null.
				IPropertyItem element_SAMPLE = relatedEntititesCloned?.FirstOrDefault();
				string entityGroupCaptionDetails = SoapInterceptedItemBase.GetEntityGroupCaptionDetails(element_SAMPLE, false);
				return string.Format(Properties.Resources.Suggestion_Rule_MapSimilarEntitiesToOne_Title, PropertyCaption, entityGroupCaptionDetails);
			}
		}

		/// <summary>
		/// Null when no visible selected item has a mapped payload, or when that payload has no
		/// mapping container.
		/// </summary>
		public bool? IsFirstSelectedElementOneTimeMapping => GetFirstSelectedEntityWithMapping()?.PayloadAsIPropertyItem?.MappingContainer?.IsOneTimeMapping;

		private PropertyHierarchyItem GetFirstSelectedEntityWithMapping()
		{
			if (SelectedVisibleEntities != null)
			{
				// The match must be a mapped IPropertyItem payload; unmapped selections are
				// skipped, so the result is the first mapped item, not the first selected one.
				return SelectedVisibleEntities?.FirstOrDefault((PropertyHierarchyItem x) => x.IsPayloadAsIPropertyItem && x.Payload.IsMapped);
			}
			return null;
		}

		private bool _forProjectProperties;

		public bool ForProjectProperties
		{
			get
			{
				return _forProjectProperties;
			}
			set
			{
				if (_forProjectProperties == value)
				{
					return;
				}
				_forProjectProperties = value;
				this.NotifyPropertyChanged(nameof(ForProjectProperties));
			}
		}

		private bool _forIncomingProperties;

		public bool ForIncomingProperties
		{
			get
			{
				return _forIncomingProperties;
			}
			set
			{
				if (_forIncomingProperties == value)
				{
					return;
				}
				_forIncomingProperties = value;
				this.NotifyPropertyChanged(nameof(ForIncomingProperties));
			}
		}

		private string _propertyTypeSecondaryCaption;

		public string PropertyTypeSecondaryCaption
		{
			get
			{
				return _propertyTypeSecondaryCaption;
			}
			set
			{
				if (!string.Equals(_propertyTypeSecondaryCaption, value, StringComparison.Ordinal))
				{
					_propertyTypeSecondaryCaption = value;
					this.NotifyPropertyChanged(nameof(PropertyTypeSecondaryCaption));
				}
			}
		}

		/// <summary>
		/// Filled at the end of InflateObjects with each mappable entity's AllowThisTime.
		/// Dictionary.Add requires each entity to appear only once.
		/// </summary>
		private readonly Dictionary<IPropertyItem, bool> entity_IsAllowThisTimeDictionary = new Dictionary<IPropertyItem, bool>();

		/// <summary>
		/// The commands are created before Init, because Init puts them into LoaderItemsContext.
		/// </summary>
		public SuggestionMapDuplicateEntities(MelreNix.Model.PropertyType? propertyType, NewDocLoader.Explorer.PropertyExplorerContext context, List<IPropertyItem> relatedEntitiesOriginal, bool forProjectProperties)
			: base(propertyType, context, relatedEntitiesOriginal)
		{
			SuggestionRuleType = SuggestionRuleType.MapDuplicateEntitiesToOne;
			base.PropertyType = propertyType;
			PropertyTypeSecondaryCaption = SoapInterceptedItemBase.GetTopNodeSecondaryCaption(base.PropertyType);
			ForProjectProperties = forProjectProperties;
			ForIncomingProperties = context.GuardianPropertyManager.ForIncomingProperties;
			MappingCommand = new ActionRelayCommand(Mapping, CanMap);
			RemoveMappingCommand = new ActionRelayCommand(RemoveMapping, CanRemoveMapping);
			ToggleOneTimeMappingCommand = new ActionRelayCommand(ToggleOneTimeMapping, CanToggleOneTimeMapping);
			Init();
		}

		private static NewDocLoader.Explorer.PropertyExplorerContext GetCloneContext(NewDocLoader.Explorer.PropertyExplorerContext originalContext)
		{
			// Returns the given context unchanged.
			return originalContext;
		}

		public override void InflateObjects()
		{
			SelectedElements = new ObservableCollection<PropertyHierarchyItem>();
			RelatedEntititesCloned = new List<IPropertyItem>();
			IPropertyItem propertyItem = RelatedEntititesOriginal.FirstOrDefault();
			// When there is no original entity, or the first has no property type, nothing is
			// added and RelatedEntititesCloned stays empty.
			if (propertyItem != null && propertyItem.PropertyType.HasValue)
			{
				NewDocLoader.Explorer.PropertyExplorerContext sourceContext = SourceContext;
				List<Soap.Mapping.ClientModel.UniversalPropertyInfo> selectedEntitites_UPIs = RelatedEntititesOriginal.Select((IPropertyItem x) => x.UPI).ToList();
				// The subset is limited to the originals' UPIs; only the first entity's property
				// type is passed, so it selects the group for the whole set.
				ClonedContext = NewDocLoader.Explorer.PropertyExplorerContextFactory.Create_ContextSubset(sourceContext, selectedEntitites_UPIs, propertyItem.PropertyType.Value);
				// Dirty flags are cleared before mappings are rebuilt below; each rebuilt mapping
				// then takes its IsDirty from its original.
				ClonedContext?.GuardianPropertyManager?.SessionMappingSet?.UnsetIsDirtForAllMappings();
				if (ClonedContext?.GuardianPropertyManager?.SessionMappingSet != null)
				{
					ClonedContext.GuardianPropertyManager.SessionMappingSet.RecordSessionMappings = true;
				}
				IPropertyTypeGroupItem clonedGroup = ClonedContext.GuardianPropertyManager.GetPropertyGroupItemsByType(propertyItem.PropertyType.Value);
				IPropertyTypeGroupItem sourceGroup = SourceContext.GuardianPropertyManager.GetPropertyGroupItemsByType(propertyItem.PropertyType.Value);
				if (clonedGroup != null && sourceGroup != null)
				{
					// Visible and hidden entities alike, each one listed once.
					// Entities with no matching original by UPI are skipped and stay out of
					// RelatedEntititesCloned.
					foreach (IPropertyItem clonedEntity in clonedGroup.GetFlatListOfElementEntities())
					{
						// Matching is by UPI; if several originals share a UPI, the first one
						// wins.
						IPropertyItem originalEntity = RelatedEntititesOriginal.FirstOrDefault((IPropertyItem x) => Soap.Mapping.ClientModel.UniversalPropertyInfo.AreEqual(x.UPI, clonedEntity.UPI));
						if (originalEntity == null)
						{
							continue;
						}
						clonedEntity.DuplicateElementIds = originalEntity.DuplicateElementIds;
						if (originalEntity.MappingContainer != null)
						{
							// An original container with no destination gives a null destination,
							// which is still passed to CreateMappingTo.
							PropertyIdentifierWithItemElementId destination = null;
							if (originalEntity.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier != null)
							{
								destination = PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(originalEntity.MappingContainer.MappingInfo.DestinationPropertyIdentifier);
							}
							// iscalledFromUserAction is false because this only reproduces
							// existing state; skipIfMappingConflict is false, so conflicts are not
							// skipped.
							clonedEntity.CreateMappingTo(ClonedContext.GuardianPropertyManager, destination, originalEntity.MappingContainer.IsOneTimeMapping, iscalledFromUserAction: false, ownerWindow: OwnerWindow, skipIfMappingConflict: false, actionType: originalEntity.MappingContainer.MappingInfo?.ActionType);
							// CreateMappingTo may leave no container; in that case the rename,
							// dirty and id flags are not copied.
							if (clonedEntity.MappingContainer != null)
							{
								clonedEntity.MappingContainer.IsRenameCandidate = originalEntity.MappingContainer.IsRenameCandidate;
								clonedEntity.MappingContainer.IsDirty = originalEntity.MappingContainer.IsDirty;
								clonedEntity.MappingContainer.MappingId = originalEntity.MappingContainer.MappingId;
							}
						}
						// AllowThisTime is copied whether or not the original has a mapping.
						clonedEntity.AllowThisTime = originalEntity.AllowThisTime;
						RelatedEntititesCloned.Add(clonedEntity);
					}
				}
			}
			// Runs after the mappings are rebuilt, so the baseline describes the rebuilt state
			// rather than an empty one.
			PopulateEntitiesWithState();
			ExplandContentView(ClonedContext.GuardianPropertyManager.PropertyTreeRoot, true);
			foreach (IPropertyItem item in ClonedContext.GuardianPropertyManager.GetAllMappablePropertyTypeEntitites().Where((IPropertyItem x) => x.original_SourcePropertyIdentifier != null))
			{
				entity_IsAllowThisTimeDictionary.Add(item, item.AllowThisTime);
			}
		}

		private void PopulateEntitiesWithState()
		{
			// The new dictionary is assigned first, which notifies, and the entries are added
			// afterwards. Add throws if the same cloned entity appears twice in
			// RelatedEntititesCloned.
			EntityStates = new Dictionary<IPropertyItem, EntityState>();
			foreach (IPropertyItem relatedEntititesCloned in RelatedEntititesCloned)
			{
				EntityStates.Add(relatedEntititesCloned, new EntityState
				{
					OriginalDestinations = relatedEntititesCloned.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier?.Clone(),
					IsMapped = relatedEntititesCloned.IsMapped,
					IsOneTimeMapping = relatedEntititesCloned.MappingContainer?.IsOneTimeMapping
				});
			}
		}

		/// <summary>
		/// True as soon as any entity differs from its baseline. False when EntityStates is null or
		/// empty.
		/// </summary>
		public override bool HasUserMadeSelection
		{
			get
			{
				if (EntityStates != null)
				{
					foreach (IPropertyItem key in EntityStates.Keys)
					{
						if (!EntityStates[key].IsElementMappingSame(key))
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Replaces LoaderItemsContext with the edit, remove and one-time toggle commands, in that
		/// order.
		/// </summary>
		public override void Init()
		{
			ObservableCollection<ContextCommandViewModel> observableCollection = new ObservableCollection<ContextCommandViewModel>();
			observableCollection.Add(new ContextCommandViewModel(Properties.Resources.ContentLoader_View_EditMappingTooltip, null, MappingCommand));
			observableCollection.Add(new ContextCommandViewModel(Properties.Resources.ContentLoader_View_RemoveMappingTooltip, null, RemoveMappingCommand));
			observableCollection.Add(new ContextCommandViewModel(Properties.Resources.ContentLoader_View_OneTimeMappingToggleButtonTooltip, null, ToggleOneTimeMappingCommand));
			LoaderItemsContext = observableCollection;
		}

		private void Mapping()
		{
			NewDocLoader.Explorer.PropertyExplorerContext clonedContext = ClonedContext;
			bool isFamilyOnly = false;
			// A deferred query: it is evaluated against the current selection each time it is
			// enumerated.
			IEnumerable<IPropertyItem> selectedEntitites_Cloned = from x in SelectedVisibleEntities
				where x.IsPayloadAsIPropertyItem
				select x.PayloadAsIPropertyItem;
			// A single selected entity whose UPI type is a Revit Family sets isFamilyOnly for the
			// whole selection.
			if (selectedEntitites_Cloned.Where((IPropertyItem x) => x.UPI.Type.Is(typeof(Autodesk.Revit.DB.Family))).Any())
			{
				isFamilyOnly = true;
			}
			// The view model works on ClonedContext, so mappings chosen here stay out of
			// SourceContext until ConfirmChanges.
			new MapNodeViewModel(clonedContext, selectedEntitites_Cloned, OwnerWindow as IAssociatedWindow, limitFindContextToOne: true, ForProjectProperties, null, deferLoad: false, ForIncomingProperties, isFamilyOnly, false, true, null);
		}

		private bool CanMap()
		{
			// Both checks must pass: the payloads must be mappable together, and each
			// IPropertyItem payload must pass AreAllNonRestrictedMapping.
			if (MappingHelper.CanBeMappedTogether(SelectedVisibleEntities?.Select((PropertyHierarchyItem x) => x.Payload)?.ToList(), ClonedContext?.DocumentEntityManager?.DocumentWrapper))
			{
				return AreAllNonRestrictedMapping(from x in SelectedVisibleEntities
					where x.IsPayloadAsIPropertyItem
					select x.PayloadAsIPropertyItem);
			}
			return false;
		}

		/// <summary>
		/// Returns false at the first item that IsValidForMapping rejects. An item whose check
		/// throws is logged and treated as valid, and an empty sequence returns true.
		/// </summary>
		internal static bool AreAllNonRestrictedMapping(IEnumerable<IPropertyItem> interseptedEntities)
		{
			foreach (IPropertyItem item in interseptedEntities)
			{
				try
				{
					if (!MappingHelper.IsValidForMapping(item, trueToMap_FalseToClone: false))
					{
						return false;
					}
				}
				catch (Exception exception)
				{
					DiagnosticLogging.Instance.LogException(exception, PropertyContainer.Create("local: item.Caption", item?.Caption).SetDevAlert("IsValidForMapping failed"));
				}
			}
			return true;
		}

		private void RemoveMapping()
		{
			// Removes the mappings in ClonedContext only; the source entities change only in
			// ConfirmChanges.
			StandardPropertyExplorerBehavior.RemoveMapping(ClonedContext, SelectedVisibleEntities.Select((PropertyHierarchyItem x) => x.Payload), null, OwnerWindow, false, MappingActionChoice.Cancelled, false);
		}

		/// <summary>
		/// Pairs each cloned entity with the first source entity whose
		/// original_SourcePropertyIdentifier is conceptually equal; unpaired entities are skipped.
		/// Example: source AllowThisTime false, cloned true, so the source mapping is detached.
		/// Then, if the cloned entity is mapped and the source is not, the source's AllowThisTime
		/// is set to false. A source true against a cloned false changes nothing here.
		/// </summary>
		protected override void ConfirmChanges()
		{
			IEnumerable<IPropertyItem> clonedEntities = ClonedContext.GuardianPropertyManager.GetAllMappablePropertyTypeEntitites().Where((IPropertyItem x) => x.original_SourcePropertyIdentifier != null);
			// Lazy query, re-run for each cloned entity by the FirstOrDefault below.
			IEnumerable<IPropertyItem> sourceEntities = SourceContext.GuardianPropertyManager.GetAllMappablePropertyTypeEntitites().Where((IPropertyItem x) => x.original_SourcePropertyIdentifier != null);
			using IEnumerator<IPropertyItem> enumerator = clonedEntities.GetEnumerator();
			while (enumerator.MoveNext())
			{
				IPropertyItem eCloned = enumerator.Current;
				IPropertyItem propertyItem = sourceEntities.FirstOrDefault((IPropertyItem x) => x.original_SourcePropertyIdentifier.AreConceptuallyEqual(eCloned.original_SourcePropertyIdentifier));
				if (propertyItem == null)
				{
					continue;
				}
				bool allowThisTime = propertyItem.AllowThisTime;
				bool allowThisTime2 = eCloned.AllowThisTime;
				if (allowThisTime != allowThisTime2)
				{
					if (allowThisTime2)
					{
						propertyItem.DetachMapping(SourceContext.GuardianPropertyManager, true, false);
					}
				}
				// Read after any DetachMapping above, so a source mapping that was just detached
				// counts as unmapped.
				if (eCloned.IsMapped && !propertyItem.IsMapped)
				{
					propertyItem.AllowThisTime = false;
				}
			}
			base.ConfirmChanges();
		}

		private bool CanRemoveMapping()
		{
			// With no selection collection, the command is disabled.
			if (SelectedVisibleEntities == null)
			{
				return false;
			}
			// Enabled when at least one visible selected payload reports that its mapping can be
			// removed.
			return SelectedVisibleEntities.Any((PropertyHierarchyItem x) => x.Payload.CanMappingBeRemoved);
		}

		private void ToggleOneTimeMapping()
		{
			if (SelectedVisibleEntities == null)
			{
				return;
			}
			if (IsFirstSelectedElementOneTimeMapping.HasValue)
			{
				// The new value is the negation of the first mapped selection's flag, applied to
				// every item. Example: if the first is true, every eligible item is set to false,
				// even those that were already false.
				bool value = !IsFirstSelectedElementOneTimeMapping.Value;
				foreach (PropertyHierarchyItem item in from x in SelectedVisibleEntities
					where x.IsPayloadAsIPropertyItem
					select x)
				{
					IPropertyItem iPropertyItem = item.PayloadAsIPropertyItem;
					// Existing unchanged mappings keep their flag, as do payloads with no
					// container.
					if (iPropertyItem != null && !iPropertyItem.IsExistingAndUnchangedMapping)
					{
						IMappingContainer mappingContainer = iPropertyItem.MappingContainer;
						if (mappingContainer != null)
						{
							mappingContainer.IsOneTimeMapping = value;
						}
					}
				}
			}
			// Refreshed even when nothing changed, including when the first flag is null.
			RefreshProperty("IsFirstSelectedElementOneTimeMapping");
		}

		private bool CanToggleOneTimeMapping()
		{
			// One-time mapping applies only while content is being loaded into a document. The
			// cloned subset is no incoming context of its own, so its source tells.
			if (SourceContext?.InvocationContext?.IsIncomingContext != true)
			{
				return false;
			}
			// Refreshes the bound flag before reading the current first mapped selection.
			RefreshProperty("IsFirstSelectedElementOneTimeMapping");
			IPropertyItem iPropertyItem = GetFirstSelectedEntityWithMapping()?.PayloadAsIPropertyItem;
			if (iPropertyItem != null)
			{
				// Disabled when that first mapped item is an existing, unchanged mapping, even if
				// other selected items could be toggled.
				return !iPropertyItem.IsExistingAndUnchangedMapping;
			}
			return false;
		}

		public override bool IsValid()
		{
			// For this rule type, the suggestion is valid whenever at least one original entity
			// exists; other rule types defer to the base check.
			if (SuggestionRuleType == SuggestionRuleType.MapDuplicateEntitiesToOne)
			{
				if ((RelatedEntititesOriginal?.Count ?? 0) > 0)
				{
					return true;
				}
			}
			else if (base.IsValid())
			{
				return true;
			}
			return false;
		}
	}
}
