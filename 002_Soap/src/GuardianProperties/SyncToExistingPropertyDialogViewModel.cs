/*
 * Drives a modal WPF dialog in which the user picks an existing destination property to link or
 * sync with a primary property item. The constructor loads the destination items for the primary's
 * property type from the ISyncDataProvider, narrows them by type, and removes the item already
 * linked. It also sets the title and the starting unit-system toggles.
 * FilteredCounterpartPropertyList has no cached value: each read reruns the scoping, toggle, hide,
 * sort and search steps over AllCounterpartPropertyList. Every filter or sort setter therefore
 * raises a change for that name. When the selection command runs, HandleSelectedItemChanged either
 * links directly or opens a difference-resolution dialog, then stores SyncOptions and closes the
 * window. ShowDialogAndGetSyncResults builds the view model, shows the dialog and returns the
 * options and the chosen item when DialogResult is true.
 */
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Soap.Utils;
using Autodesk.Revit.DB;
using Soap.Models.Enums;
using Soap.CloudProperties;
using System.Collections.ObjectModel;
using Soap.GuardianProperties.TaskDialogs;
using Soap.CloudProperties.Models;
using Soap.Model;
using Soap.Models;

namespace Soap.GuardianProperties
{
	public class SyncToExistingPropertyDialogViewModel : ViewModelBase
	{
		/// <summary>
		/// Runs SelectedPropertyItem. The constructor gives it a can-execute check that is true
		/// only while SelectedCounterpartItem is non-null, which HandleSelectedItemChanged relies
		/// on.
		/// </summary>
		public ActionRelayCommand SelectedPropertyItemCommand
		{
			get => selectedPropertyItemCommand;
			set
			{
				if (object.Equals(selectedPropertyItemCommand, value))
					return;
				this.selectedPropertyItemCommand = value;
				this.OnPropertyChanged("SelectedPropertyItemCommand");
			}
		}
		/// <summary>
		/// Takes a parameter that Convert.ToInt32 can turn into a SortPropertiesBy value; see
		/// SortByFilterOption.
		/// </summary>
		public ActionRelayParameterCommand SortByFilterOptionCommand { get; }
		/// <summary>
		/// Toggles HidePatterns and rebuilds the filter tags.
		/// </summary>
		public ActionRelayCommand FilterForHideProjectPropertiesCommand { get; }
		public ActionRelayCommand FilterForHideCloudPropertiesCommand { get; }
		public ActionRelayCommand FilterForGenericPatternCommand { get; }
		public ActionRelayCommand FilterForMetricPatternCommand { get; }
		public ActionRelayCommand FilterForImperialPatternCommand { get; }
		public ISyncDataProvider SyncDataProvider
		{
			get => syncDataProvider;
			set
			{
				if (object.Equals(syncDataProvider, value))
					return;
				this.syncDataProvider = value;
				this.OnPropertyChanged("SyncDataProvider");
			}
		}

		/// <summary>
		/// The setter also raises changes for FilteredCounterpartPropertyList,
		/// SyncWithPropertyLabel and NoItemsMessage because all three read this item. Those getters
		/// use it without a null check, so it must be set before they are evaluated; the
		/// constructor sets it.
		/// </summary>
		public IPropertyItem PrimaryPropertyItem
		{
			get => _primaryPropertyItem;
			set
			{
				if (object.Equals(_primaryPropertyItem, value))
					return;
				_primaryPropertyItem = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				this.OnPropertyChanged("SyncWithPropertyLabel");
				this.OnPropertyChanged("NoItemsMessage");
				this.OnPropertyChanged("PrimaryPropertyItem");
				this.RefreshProperty(nameof(PrimaryPropertyItem));
			}
		}

		/// <summary>
		/// Holds the item the primary is already linked to, taken from CounterpartSyncableItem in
		/// the constructor. The constructor excludes it from the selectable choices.
		/// </summary>
		public IPropertyItem CurrentCounterpartItem
		{
			get => _currentCounterpartItem;
			set
			{
				if (object.Equals(_currentCounterpartItem, value))
					return;
				_currentCounterpartItem = value;
				this.OnPropertyChanged("CurrentCounterpartItem");
				RefreshProperty(nameof(CurrentCounterpartItem));
			}
		}


		private ActionRelayCommand selectedPropertyItemCommand;
		private ISyncDataProvider syncDataProvider;
		private IPropertyItem _primaryPropertyItem;
		private IPropertyItem _currentCounterpartItem;

		/// <summary>
		/// Holds the row chosen in the list. Its IsSelected flag and Item name decide the
		/// direct-link path in HandleSelectedItemChanged, and its Item is what
		/// ShowDialogAndGetSyncResults returns.
		/// </summary>
		public SelectableItem<IPropertyItem> SelectedCounterpartItem
		{
			get => _selectedCounterpartItem;
			set
			{
				if (object.Equals(_selectedCounterpartItem, value))
					return;
				_selectedCounterpartItem = value;
				this.OnPropertyChanged("SelectedCounterpartItem");
				RefreshProperty(nameof(SelectedCounterpartItem));
			}
		}
		private SelectableItem<IPropertyItem> _selectedCounterpartItem;

		/// <summary>
		/// Holds the unfiltered source rows. The setter notifies FilteredCounterpartPropertyList
		/// and IsCloudProperty because both are computed from this list.
		/// </summary>
		public List<SelectableItem<IPropertyItem>> AllCounterpartPropertyList
		{
			get => _allCounterpartPropertyList;
			set
			{
				if (object.Equals(_allCounterpartPropertyList, value))
					return;
				_allCounterpartPropertyList = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				this.OnPropertyChanged("IsCloudProperty");
				this.OnPropertyChanged("AllCounterpartPropertyList");
			}
		}
		private List<SelectableItem<IPropertyItem>> _allCounterpartPropertyList;

		/// <summary>
		/// The getter ignores the backing field and rebuilds the list through
		/// GetFilteredCounterpartPropertyList on every read, so a change notification for this name
		/// is what makes the view pick up new filters, sorting or search text.
		/// </summary>
		[DependsOn(nameof(SearchText))]
		public List<SelectableItem<IPropertyItem>> FilteredCounterpartPropertyList
		{
			get { return GetFilteredCounterpartPropertyList(); }
			set
			{
				if (object.Equals(_filteredCounterpartPropertyList, value))
					return;
				_filteredCounterpartPropertyList = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				RefreshProperty(nameof(FilteredCounterpartPropertyList));
			}
		}

		private List<SelectableItem<IPropertyItem>> _filteredCounterpartPropertyList;

		/// <summary>
		/// Fills the resource format with the primary item's Name.
		/// </summary>
		public string SyncWithPropertyLabel => string.Format(Properties.Resources.SyncToExistingProperty_Choose_a_property_to_sync_with, PrimaryPropertyItem.Name);

		public string SyncToExistingPropertyDialogTitle
		{
			get => syncToExistingPropertyDialogTitle;
			set
			{
				if (string.Equals(syncToExistingPropertyDialogTitle, value))
					return;
				syncToExistingPropertyDialogTitle = value;
				this.OnPropertyChanged("SyncToExistingPropertyDialogTitle");
			}
		}

		private string syncToExistingPropertyDialogTitle;

		/// <summary>
		/// Holds a callback taking a unit/options/item tuple and a window. It is not invoked in
		/// this class; it is passed on to PropertyItemSyncInfo and
		/// SyncDifferenceResolutionDialogViewModel.
		/// </summary>
		public Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> ProcessAction
		{
			get => processAction;
			set
			{
				if (object.Equals(processAction, value))
					return;
				this.processAction = value;
				this.OnPropertyChanged("ProcessAction");
			}
		}

		private Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction;

		/// <summary>
		/// Set once in the constructor from whether the first available counterpart is a
		/// CloudEntity. It chooses between the cloud and project caption in the dialog title.
		/// </summary>
		public bool IsDestinationCloud
		{
			get => _isDestinationCloud;
			set
			{
				if (_isDestinationCloud == value)
					return;
				_isDestinationCloud = value;
				this.OnPropertyChanged("IsDestinationCloud");
			}
		}
		private bool _isDestinationCloud;

		/// <summary>
		/// For fill patterns this flag selects which target the list keeps: Model when true,
		/// Drafting when false. The setter also refreshes the filtered list.
		/// </summary>
		public bool IsShowModelPatterns
		{
			get => _isShowModelPatterns;
			set
			{
				if (_isShowModelPatterns == value)
					return;
				_isShowModelPatterns = value;
				this.OnPropertyChanged("IsShowModelPatterns");
				RefreshProperty(nameof(IsShowModelPatterns));
				RefreshProperty(nameof(FilteredCounterpartPropertyList));
			}
		}
		public bool _isShowModelPatterns;

		/// <summary>
		/// After notifying, the setter calls FilterCounterartPatternContent so the search tag is
		/// added, updated or removed to match the new text.
		/// </summary>
		public string SearchText
		{
			get => _searchText;
			set
			{
				if (string.Equals(_searchText, value))
					return;
				_searchText = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				this.OnPropertyChanged(nameof(SearchText));
				RefreshProperty(nameof(SearchText));
				FilterCounterartPatternContent();
			}
		}
		private string _searchText;

		/// <summary>
		/// Returns an empty string for SharedParameter and Material, for any property type not
		/// listed, and for system-family kinds outside the eight handled here.
		/// </summary>
		public string NoItemsMessage
		{
			get
			{
				string format = string.Empty;

				switch (PrimaryPropertyItem.PropertyType)
				{
					case PropertyType.SharedParameter: break;
					case PropertyType.Material: break;
					case PropertyType.FillPattern: format = Properties.Resources.SyncExistingPropertyView_FillPattern_NoItemFound_Message; break;
					case PropertyType.LinePattern: format = Properties.Resources.SyncExistingPropertyView_LinePattern_NoItemFound_Message; break;
					case PropertyType.LineStyle: format = Properties.Resources.SyncExistingPropertyView_LineStyle_NoItemFound_Message; break;
					case PropertyType.ViewFilter: format = Properties.Resources.SyncExistingPropertyView_ViewFilter_NoItemFound_Message; break;
					case PropertyType.SystemFamily:
						switch (PrimaryPropertyItem.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind)
						{
							case Models.GuardianPropertyKinds.SystemFamilyType_Arrowhead: format = Properties.Resources.SyncExistingPropertyView_Arrowhead_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular: format = Properties.Resources.SyncExistingPropertyView_AngularDimension_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear: format = Properties.Resources.SyncExistingPropertyView_LinearDimension_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter: format = Properties.Resources.SyncExistingPropertyView_DiameterDimension_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial: format = Properties.Resources.SyncExistingPropertyView_RadialDimension_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations: format = Properties.Resources.SyncExistingPropertyView_SpotElevationDimension_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates: format = Properties.Resources.SyncExistingPropertyView_SpotCoordinateDimension_NoItemFound_Message; break;
							case Models.GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes: format = Properties.Resources.SyncExistingPropertyView_SpotSlopeDimension_NoItemFound_Message; break;
						}
						break;
				}
				return format;
			}
		}
		
		public bool HidePatternsInCloud
		{
			get => _hidePatternsInCloud;
			set
			{
				if (_hidePatternsInCloud == value)
					return;
				_hidePatternsInCloud = value;
				OnPropertyChanged("HidePatternsInCloud");
				RefreshProperty(nameof(HidePatternsInCloud));
			}
		}

		public bool _hidePatternsInCloud;
		/// <summary>
		/// When true, the list drops counterparts whose PropertyName matches a non-solid, matched
		/// in-scope item of MainPropertyItems; see the hide step in
		/// GetFilteredCounterpartPropertyList.
		/// </summary>
		public bool HidePatterns
		{
			get => _hidePatterns;
			set
			{
				if (_hidePatterns == value)
					return;
				_hidePatterns = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("HidePatterns");
				RefreshProperty(nameof(HidePatterns));
			}
		}
		private bool _hidePatterns;
		/// <summary>
		/// SortByFilterOption keeps exactly one sort flag true. If several were true, the filter
		/// step checks name first, then author, then date.
		/// </summary>
		public bool IsSortByName
		{
			get => _isSortByName;
			set
			{
				if (_isSortByName == value)
					return;
				_isSortByName = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("IsSortByName");
				RefreshProperty(nameof(IsSortByName));
			}
		}

		public bool IsSortByDate
		{
			get => _isSortByDate;
			set
			{
				if (_isSortByDate == value)
					return;
				_isSortByDate = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("IsSortByDate");
				RefreshProperty(nameof(IsSortByDate));
			}
		}

		public bool IsSortByAuthor
		{
			get => _isSortByAuthor;
			set
			{
				if (_isSortByAuthor == value)
					return;
				_isSortByAuthor = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("IsSortByAuthor");
				RefreshProperty(nameof(IsSortByAuthor));
			}
		}

		/// <summary>
		/// When one of these include flags is false, items matching the related filter in
		/// GetFilteredCounterpartPropertyList are removed from the list.
		/// </summary>
		public bool IsIncludeMetricPatterns
		{
			get => _isIncludeMetricPatterns;
			set
			{
				if (_isIncludeMetricPatterns == value)
					return;
				_isIncludeMetricPatterns = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("IsIncludeMetricPatterns");
				RefreshProperty(nameof(IsIncludeMetricPatterns));
			}
		}
		public bool IsIncludeImperialPatterns
		{
			get => _isIncludeImperialPatterns;
			set
			{
				if (_isIncludeImperialPatterns == value)
					return;
				_isIncludeImperialPatterns = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("IsIncludeImperialPatterns");
				RefreshProperty(nameof(IsIncludeImperialPatterns));

			}
		}

		public bool IsIncludeGeneralPatterns
		{
			get => _isIncludeGeneralPatterns;
			set
			{
				if (_isIncludeGeneralPatterns == value)
					return;
				_isIncludeGeneralPatterns = value;
				this.OnPropertyChanged("FilteredCounterpartPropertyList");
				OnPropertyChanged("IsIncludeGeneralPatterns");
				RefreshProperty(nameof(IsIncludeGeneralPatterns));
			}
		}

		/// <summary>
		/// The defaults sort by name and include only general items. The constructor may also turn
		/// on metric or imperial from the document's display unit, so a metric document starts with
		/// general and metric on and imperial off.
		/// </summary>
		public bool _isSortByName = true;
		public bool _isSortByDate;
		public bool _isSortByAuthor;
		public bool _isIncludeMetricPatterns;
		public bool _isIncludeImperialPatterns = false;
		public bool _isIncludeGeneralPatterns = true;

		/// <summary>
		/// Holds the tags shown for active filters; each tag's DeleteAction undoes its filter. The
		/// setter notifies HasActiveFilters.
		/// </summary>
		public List<TaggbleItem> ActiveFilterInfo
		{
			get => _activeFilterInfo;
			set
			{
				if (object.Equals(_activeFilterInfo, value))
					return;
				_activeFilterInfo = value;
				this.OnPropertyChanged("HasActiveFilters");
				this.OnPropertyChanged("ActiveFilterInfo");
				RefreshProperty(nameof(ActiveFilterInfo));
			}
		}
		private List<TaggbleItem> _activeFilterInfo;

		/// <summary>
		/// False when the tag list is null or empty.
		/// </summary>
		public bool HasActiveFilters
		{
			get
			{
				var ActiveFilterInfo = this.ActiveFilterInfo;
				return ActiveFilterInfo is null ? false : ActiveFilterInfo.Any();
			}
		}

		/// <summary>
		/// Holds the in-scope items of the primary's document for its property type. It stays null
		/// for types the constructor does not handle. The hide step reads it, and
		/// ShowDialogAndGetSyncResults clears it once the dialog closes.
		/// </summary>
		private IEnumerable<IPropertyItem> MainPropertyItems
		{
			get => _allItems;
			set
			{
				if (object.Equals(_allItems, value))
					return;
				_allItems = value;
				this.OnPropertyChanged("MainPropertyItems");
			}
		}

		/// <summary>
		/// True when any source row's Item is a cloud property. It picks tag captions, decides
		/// whether unit-system tags are shown, and triggers the EnablePropertyUnit reset.
		/// </summary>
		public bool IsCloudProperty
		{
			get
			{
				var allCounterpartPropertyList = this.AllCounterpartPropertyList;
				return allCounterpartPropertyList is null ? false : allCounterpartPropertyList.Any(x => x?.Item?.IsCloudProperty ?? false);
			}
		}


		/// <summary>
		/// Runs type scoping, then the three include toggles, the optional hide step, the sort, the
		/// search, and finally moves selected rows first. A null or empty source list is returned
		/// as it is, so the result can be null.
		/// </summary>
		private List<SelectableItem<IPropertyItem>> GetFilteredCounterpartPropertyList()
		{
			var consolidatedItems = AllCounterpartPropertyList;
			if (consolidatedItems?.Any() ?? false)
			{
				// These default filters compare GuardianDisplayUnitSystem with 0, 1 and 2. A row
				// whose chain of members contains a null matches none of them, because a lifted
				// comparison with null is false.
				Func<SelectableItem<IPropertyItem>, bool> genericFilter = x => x?.Item?.GuardianPropertyRepresentation?.GuardianDisplayUnitSystem == 0;
				Func<SelectableItem<IPropertyItem>, bool> metricFilter = x => x?.Item?.GuardianPropertyRepresentation?.GuardianDisplayUnitSystem == 1;
				Func<SelectableItem<IPropertyItem>, bool> imperialFilter = x => x?.Item?.GuardianPropertyRepresentation?.GuardianDisplayUnitSystem == 2;

				// For fill patterns, only rows whose target matches IsShowModelPatterns are kept.
				// All three filters are then replaced by the same predicate: non-solid and
				// IsMatchPresent. These lambdas dereference Item and UPI without null checks.
				if (PrimaryPropertyItem.PropertyType == PropertyType.FillPattern)
				{
					consolidatedItems = consolidatedItems.Where(x => x.Item?.UPI?.FillPatternTargetType == (IsShowModelPatterns ? FillPatternTarget.Model : FillPatternTarget.Drafting)).ToList();
					metricFilter = x => !x.Item.UPI.FillPatternIsSolid && x.Item.IsMatchPresent;
					imperialFilter = x => !(x.Item.UPI.FillPatternIsSolid) && x.Item.IsMatchPresent;
					genericFilter = x => !(x.Item.UPI.FillPatternIsSolid) && x.Item.IsMatchPresent;
				}
				else if (PrimaryPropertyItem.PropertyType == PropertyType.LineStyle)
				{ 
					// For line styles only the generic filter changes: it keeps rows that are not
					// built-in category items. The metric and imperial filters stay on the
					// unit-system checks.
					genericFilter = x => !(x.Item?.IsBuiltInCategotyItem == true);
				}
				else if (PrimaryPropertyItem.PropertyType == PropertyType.SystemFamily)
				{ 
					// System-family counterparts are kept only when their kind equals the
					// primary's kind.
					var primaryPropertyKind = PrimaryPropertyItem.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind;
					consolidatedItems = consolidatedItems.Where(x => x.Item.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind == primaryPropertyKind).ToList();
				}

				// Each toggle works in both directions. When off, matching items are removed from
				// the working list. When on and none remain, they are added back from the list as
				// narrowed by the fill-pattern target or system-family kind step.
				var scopedItems = consolidatedItems.ToList();
				// Each toggle works in both directions. Off removes matches from the list; on
				// re-adds them from scopedItems when none are left. For fill patterns the three
				// filters are identical, so with metric off and general on, matched items [A] are
				// first removed from [A,B], leaving [B]. The general step then finds no match and
				// adds A back, giving [B,A].
				if (!IsIncludeMetricPatterns && consolidatedItems.Any(metricFilter))
					consolidatedItems = consolidatedItems.Except(consolidatedItems.Where(metricFilter)).ToList();
				else if (IsIncludeMetricPatterns && !consolidatedItems.Any(metricFilter))
					consolidatedItems.AddRange(scopedItems.Where(metricFilter));

				if (!IsIncludeImperialPatterns && consolidatedItems.Any(imperialFilter))
					consolidatedItems = consolidatedItems.Except(consolidatedItems.Where(imperialFilter)).ToList();
				else if (IsIncludeImperialPatterns && !consolidatedItems.Any(imperialFilter))
					consolidatedItems.AddRange(scopedItems.Where(imperialFilter));

				// Because a later step can re-add rows an earlier step removed, the order metric,
				// imperial, general decides the outcome whenever the filters overlap.
				if (!IsIncludeGeneralPatterns && consolidatedItems.Any(genericFilter))
					consolidatedItems = consolidatedItems.Except(consolidatedItems.Where(genericFilter)).ToList();
				else if (IsIncludeGeneralPatterns && !consolidatedItems.Any(genericFilter))
					consolidatedItems.AddRange(scopedItems.Where(genericFilter));

				// Invoke on the current thread's dispatcher runs the action synchronously. It
				// marks the first counterpart sharing a PropertyName with each non-solid, matched
				// in-scope item as IsDestinationMatchPresent, then drops every marked row. The
				// mark is set on the item itself and is never cleared in this class.
				if (HidePatterns)
				{
					Dispatcher.CurrentDispatcher.Invoke(() =>
					{
						MainPropertyItems.Where(x => !x.UPI.FillPatternIsSolid && x.IsMatchPresent).ToList().ForEach(x =>
						{
							var matchingItem = consolidatedItems.FirstOrDefault(z => z.Item.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName == x.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName);
							if (matchingItem != null)
								matchingItem.Item.IsDestinationMatchPresent = true;
						});
					});
					consolidatedItems = consolidatedItems.Where(x => !x.Item.IsDestinationMatchPresent).ToList();
				}

				// Sorts by name or author ascending, or by modified date newest first. With no
				// sort flag set, the order from the earlier steps is kept.
				if (IsSortByName)
				{
					consolidatedItems = consolidatedItems.OrderBy(x => x?.Item?.GuardianPropertyRepresentation?.PropertyBasicInfo?.PropertyName).ToList();
				}
				else if (IsSortByAuthor)
				{
					consolidatedItems = consolidatedItems.OrderBy(x => x?.Item?.GuardianPropertyRepresentation?.PropertyBasicInfo.ModifedBy).ToList();
				}
				else if (IsSortByDate)
				{
					consolidatedItems = consolidatedItems.OrderByDescending(x => x?.Item?.GuardianPropertyRepresentation?.PropertyBasicInfo?.ModifiedDateUtc).ToList();
				}

				// The search runs after sorting. OrderByDescending in LINQ is stable, so rows with
				// IsSelected true move to the top and each group keeps its sorted order.
				consolidatedItems = SearchFillPatternsInCounterPart(consolidatedItems, this.SearchText).OrderByDescending(x => x.IsSelected).ToList();

				// Turns off the property unit on every cloud row each time the list is read.
				if (IsCloudProperty)
				{
					consolidatedItems.ForEach(x => { if (x.Item.IsCloudProperty) ((CloudEntity)x.Item).EnablePropertyUnit = false; });
				}
			}

			return consolidatedItems;
		}

		/// <summary>
		/// Requires SelectedCounterpartItem to be non-null, which the command's can-execute check
		/// ensures. The name comparison is string.Equals, which is ordinal and case-sensitive.
		/// </summary>
		private bool IsPrimaryAndSelectedExactMatch()
		{
			return SelectedCounterpartItem.IsSelected && string.Equals(SelectedCounterpartItem.Item.Name, PrimaryPropertyItem.Name);
		}

		/// <summary>
		/// Private; callers go through ShowDialogAndGetSyncResults. The command wiring comes first,
		/// then the counterpart list is prepared, then the title, list and starting toggles are
		/// set.
		/// </summary>
		private SyncToExistingPropertyDialogViewModel(IPropertyItem primaryPropertyItem, ISyncDataProvider syncDataProvider, Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction)
		{
			SelectedPropertyItemCommand = new ActionRelayCommand(SelectedPropertyItem, () => { return SelectedCounterpartItem != null; });
			this.SortByFilterOptionCommand = new ActionRelayParameterCommand(this.SortByFilterOption);
			FilterForHideCloudPropertiesCommand = new ActionRelayCommand(null);
			this.FilterForHideProjectPropertiesCommand = new ActionRelayCommand(FilterForHideProjectProperties);
			FilterForGenericPatternCommand = new ActionRelayCommand(FilterForGenericPattern);
			FilterForMetricPatternCommand = new ActionRelayCommand(FilterForMetricPattern);
			FilterForImperialPatternCommand = new ActionRelayCommand(FilterForImperialPattern);
			SyncDataProvider = syncDataProvider;
			// PropertyType.Value requires the primary to have a property type; a null type throws
			// InvalidOperationException here.
			IEnumerable<IPropertyItem> counterPartItemsAvailable = SyncDataProvider.GetAllDestinationItems(primaryPropertyItem.PropertyType.Value);

			var primaryCloudProperty = primaryPropertyItem.GuardianPropertyRepresentation;

			// Each handled type picks its in-scope list. Fill patterns also drop solid
			// counterparts, line styles drop built-in category items, and system families keep
			// only counterparts whose parent name maps to the primary's kind. Other types, such as
			// Material, leave MainPropertyItems null.
			if (primaryPropertyItem.PropertyType == PropertyType.FillPattern)
			{
				MainPropertyItems = primaryPropertyItem.Context.DocumentEntityManager.FillPatterns_InScope;
				counterPartItemsAvailable = counterPartItemsAvailable.Where(x => !(x.UPI?.FillPatternIsSolid ?? false));
			}
			else if (primaryPropertyItem.PropertyType == PropertyType.LineStyle)
			{
				MainPropertyItems = primaryPropertyItem.Context.DocumentEntityManager.LineStyle_InScope;
				counterPartItemsAvailable = counterPartItemsAvailable.Where(x => !x.IsBuiltInCategotyItem);
			}
			else if (primaryPropertyItem.PropertyType == PropertyType.LinePattern)
			{
				MainPropertyItems = primaryPropertyItem.Context.DocumentEntityManager.LinePatterns_InScope;
			}
			else if (primaryPropertyItem.PropertyType == PropertyType.ViewFilter)
			{
				MainPropertyItems = primaryPropertyItem.Context.DocumentEntityManager.ViewFilter_InScope;
			}
			else if (primaryPropertyItem.PropertyType == PropertyType.SharedParameter)
			{
				MainPropertyItems = primaryPropertyItem.Context.DocumentEntityManager.SharedParameter_InScope;
			}
			else if (primaryPropertyItem.PropertyType == PropertyType.SystemFamily)
			{
				MainPropertyItems = primaryPropertyItem.Context.DocumentEntityManager.SystemFamilies_InScope;
				counterPartItemsAvailable = counterPartItemsAvailable.Where(x => RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName) == primaryCloudProperty.SystemFamilyTypeDetails.GuardianPropertyKind);
			}

			// Runs synchronously on the current dispatcher with the in-scope items chosen above.
			Dispatcher.CurrentDispatcher.Invoke(()=> SyncDataProvider.PopulateSyncItems(MainPropertyItems, true));
			ProcessAction = processAction;
			// At this point AllCounterpartPropertyList is still null, so any read of the filtered
			// list triggered here returns null until the list is assigned below.
			PrimaryPropertyItem = primaryPropertyItem;

			//Set current counterpart reference in case this property already linked to some other item
			CurrentCounterpartItem = primaryPropertyItem.CounterpartSyncableItem;

			//Remove the current counterpart item from list of possible counterpart items
			if (CurrentCounterpartItem != null)
			{
				// The existing counterpart gets the same EnablePropertyUnit reset as cloud rows in
				// the filtered list.
				if (CurrentCounterpartItem.IsCloudProperty)
					((CloudEntity)CurrentCounterpartItem).EnablePropertyUnit = false;

				// Compares concrete element ids. The Where is deferred, so it runs when the
				// sequence is enumerated below.
				counterPartItemsAvailable = counterPartItemsAvailable
					.Where(x => x.UniversalPropertyInfo.ElementIdWrapper.GetConcreteId() != CurrentCounterpartItem.UniversalPropertyInfo.ElementIdWrapper.GetConcreteId());
			}

			// For a cloud primary, FillPatternType decides IsShowModelPatterns. A missing
			// representation, missing details or null type gives false; otherwise
			// Convert.ToBoolean is true for any nonzero value.
			if (primaryPropertyItem.IsCloudProperty)
			{
				Nullable<int> fillPatternType;
				if (primaryCloudProperty == null)
				{
					fillPatternType = default;
				}
				else
				{
					var tmpPair = primaryCloudProperty.FillPatternDetails;
					if (tmpPair == null) { fillPatternType = default; }
					else { fillPatternType = tmpPair.FillPatternType; }
				}
				IsShowModelPatterns = Convert.ToBoolean(fillPatternType);
			}
			else
			{
				// For a project fill pattern, the flag is true only when the target type is Model;
				// a null target is replaced by the enum default before the comparison.
				if (primaryPropertyItem.UPI?.PropertyType == PropertyType.FillPattern)
				{
					IsShowModelPatterns = primaryPropertyItem.UPI.FillPatternTargetType.GetValueOrDefault() == FillPatternTarget.Model;
				}
			}
		
			// Must run before AllCounterpartPropertyList is built, because that step reads
			// PrimaryPropertyItem.DuplicateCounterpartItems.
			SyncDataProvider.PopulateDuplicateCounterPartItems(PrimaryPropertyItem);
			// An empty or null sequence yields false, which gives the project caption.
			IsDestinationCloud = counterPartItemsAvailable?.FirstOrDefault() is CloudEntity;

			// SharedParameter, Material and any unlisted type leave the category empty, so the
			// title is just the caption followed by a space.
			string category = string.Empty;
			switch (PrimaryPropertyItem.PropertyType)
			{
				case PropertyType.SharedParameter: break;
				case PropertyType.Material: break;
				case PropertyType.FillPattern: category = Properties.Resources.Guardian_Transaction_FillPatterns; break;
				case PropertyType.LineStyle: category = Properties.Resources.Guardian_Transaction_LineStyles; break;
				case PropertyType.LinePattern: category = Properties.Resources.Guardian_Transaction_GuardianLinePatterns; break;
				case PropertyType.ViewFilter: category = Properties.Resources.Guardian_Transaction_ViewFilters; break;
				case PropertyType.SystemFamily: category = Properties.Resources.Guardian_Transaction_SystemFamilyTypes; break;
			}

			if (IsDestinationCloud)
				SyncToExistingPropertyDialogTitle = Properties.Resources.Common_Cloud_CaptionWithColon + " " + category;
			else
				SyncToExistingPropertyDialogTitle = Properties.Resources.Common_Project_CaptionWithColon + " " + category;

			// Builds rows sorted by Name. The second constructor argument is true when the item's
			// concrete element id appears among the primary's duplicate counterparts. Assigning
			// the list notifies FilteredCounterpartPropertyList and IsCloudProperty.
			AllCounterpartPropertyList = counterPartItemsAvailable?.OrderBy(x => x.Name).Select(x => new SelectableItem<IPropertyItem>(x, PrimaryPropertyItem?.DuplicateCounterpartItems?.Select(d => d.UPI.ElementIdWrapper.GetConcreteId()).Contains(x.UPI.ElementIdWrapper.GetConcreteId()) == true)).ToList();
			// Turns on the toggle matching the document's display unit. General is already true by
			// default, so the default branch changes nothing, and imperial is only enabled for an
			// imperial document.
			if (SyncDataProvider.RevitDocument != null)
			{
				switch (SyncDataProvider.RevitDocument.DisplayUnitSystem)
				{
					case DisplayUnit.METRIC:
						IsIncludeMetricPatterns = true;
						break;
					case DisplayUnit.IMPERIAL:
						IsIncludeImperialPatterns = true;
						break;
					default:
						IsIncludeGeneralPatterns = true;
						break;
				}
			}
			// Builds the initial filter tags; the default imperial flag of false is enough to
			// produce tags for cloud lists.
			FilterCounterartPatternContent();
		}

		/// <summary>
		/// Lowercases the phrase. A null or blank phrase returns the input list unchanged, even
		/// when that list is null. A null list with a phrase returns an empty list. Matching is
		/// done by each row's Item.SearchInIPropertyItems.
		/// </summary>
		private List<SelectableItem<IPropertyItem>> SearchFillPatternsInCounterPart(List<SelectableItem<IPropertyItem>> propertyItemList, string searchPhrase)
		{
			var lowercasedSearchPhrase = searchPhrase?.ToLower();
			if (string.IsNullOrWhiteSpace(lowercasedSearchPhrase))
				return propertyItemList;

			var searchedCollection = new ObservableCollection<SelectableItem<IPropertyItem>>();


			if (propertyItemList == null)
				return searchedCollection.ToList();

			foreach (SelectableItem<IPropertyItem> tempItem in propertyItemList)
			{
				if (tempItem.Item.SearchInIPropertyItems(lowercasedSearchPhrase))
					searchedCollection.Add(tempItem);
			}

			return searchedCollection.ToList();
		}

		private void SelectedPropertyItem()
		{
			HandleSelectedItemChanged();
		}

		/// <summary>
		/// A null parameter does nothing. A value Convert.ToInt32 cannot parse throws. A number
		/// outside Name, Author and Date leaves the flags unchanged but still refreshes the list.
		/// The other flags are cleared before the chosen one is set, so each setter's notification
		/// sees at most one sort flag true.
		/// </summary>
		private void SortByFilterOption(object paramValue)
		{
			if (paramValue == null)
				return;

			var sortPropertiesBy = (SortPropertiesBy)Convert.ToInt32(paramValue);

			switch (sortPropertiesBy)
			{
				case SortPropertiesBy.Name:
					IsSortByAuthor = IsSortByDate = false;
					IsSortByName = true;
					break;
				case SortPropertiesBy.Author:
					IsSortByName = IsSortByDate = false;
					IsSortByAuthor = true;
					break;
				case SortPropertiesBy.Date:
					IsSortByName = IsSortByAuthor = false;
					IsSortByDate = true;
					break;
			}

			RefreshProperty(nameof(FilteredCounterpartPropertyList));
		}

		/// <summary>
		/// Each toggle command flips its flag, whose setter refreshes the list, and then rebuilds
		/// the tags so the tag strip matches the new state.
		/// </summary>
		private void FilterForHideProjectProperties()
		{
			this.HidePatterns = !this.HidePatterns;
			FilterCounterartPatternContent();
		}
		private void FilterForGenericPattern()
		{
			this.IsIncludeGeneralPatterns = !this.IsIncludeGeneralPatterns;
			FilterCounterartPatternContent();
		}

		private void FilterForImperialPattern()
		{
			this.IsIncludeImperialPatterns = !this.IsIncludeImperialPatterns;
			FilterCounterartPatternContent();
		}

		private void FilterForMetricPattern()
		{
			this.IsIncludeMetricPatterns = !this.IsIncludeMetricPatterns;
			FilterCounterartPatternContent();
		}

		/// <summary>
		/// Rebuilds the tags from the current state. The block is entered when searching, when
		/// hiding, or when any include flag is false. The generic, metric and imperial tags are
		/// only added for cloud lists.
		/// </summary>
		private void FilterCounterartPatternContent()
		{
			var isSearching = !string.IsNullOrWhiteSpace(this.SearchText);

			var filterItems = new List<TaggbleItem>();
			if (isSearching || this.HidePatterns || !this.IsIncludeGeneralPatterns || !this.IsIncludeImperialPatterns || !this.IsIncludeMetricPatterns)
			{
				if (isSearching)
				{
					// The caption shows the shortened text from GetSearchContentSubstring, and the
					// tooltip keeps the full search text.
					var firstHundredResults = RevitUtils.GetSearchContentSubstring(this.SearchText);
					filterItems.Add(new TaggbleItem()
					{
						Caption = string.Format(Properties.Resources.ContentLoader_Filter_SearchTerm, firstHundredResults),
						ToolTipCaption = this.SearchText,
						IsDeletable = true,
						DeleteAction = new Action(() =>
						{
							// Clearing SearchText goes through its setter, which calls this method
							// again and so removes the search tag.
							this.SearchText = string.Empty;
						})
					});
				}
				if (HidePatterns)
				{
					// The caption depends on IsCloudProperty. The tag's DeleteAction flips
					// HidePatterns back off.
					filterItems.Add(new TaggbleItem()
					{
						Caption = IsCloudProperty ? Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option : Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
						IsDeletable = true,
						DeleteAction = new Action(this.FilterForHideProjectProperties)
					});
				}

				if (IsCloudProperty)
				{
					if (!IsIncludeGeneralPatterns)
					{

						filterItems.Add(new TaggbleItem()
						{
							Caption = Properties.Resources.CloudPattern_Filter_GenericTag,
							IsDeletable = true,
							DeleteAction = new Action(this.FilterForGenericPattern)
						});
					}

					if (!IsIncludeMetricPatterns)
					{

						filterItems.Add(new TaggbleItem()
						{
							Caption = Properties.Resources.CloudPattern_Filter_MetricTag,
							IsDeletable = true,
							DeleteAction = new Action(this.FilterForMetricPattern)
						});
					}

					if (!IsIncludeImperialPatterns)
					{
						filterItems.Add(new TaggbleItem()
						{
							Caption = Properties.Resources.CloudPattern_Filter_ImperialTag,
							IsDeletable = true,
							DeleteAction = new Action(this.FilterForImperialPattern)
						});
					}
				}
			}
			// Assigning a new list also notifies HasActiveFilters; the filtered list is then
			// refreshed.
			ActiveFilterInfo = filterItems;
			RefreshProperty(nameof(FilteredCounterpartPropertyList));
		}

		/// <summary>
		/// Holds the outcome returned by ShowDialogAndGetSyncResults. Only
		/// HandleSelectedItemChanged sets it, and it stays null when the user cancels.
		/// </summary>
		public PropertySyncOptions SyncOptions
		{
			get => syncOptions;
			set
			{
				if (object.Equals(syncOptions, value))
					return;
				this.syncOptions = value;
				this.OnPropertyChanged("SyncOptions");
			}
		}

		private PropertySyncOptions syncOptions = null;
		private IEnumerable<IPropertyItem> _allItems;

		private bool ValidatePrevLinksCheckedoutStatus()
		{
			return true;
		}
		/// <summary>
		/// Has two paths. An exact name match with a selected row links at once. Otherwise the
		/// dialog is hidden and a resolution dialog decides the options, and the window always
		/// closes at the end.
		/// </summary>
		public void HandleSelectedItemChanged()
		{
			if (ValidatePrevLinksCheckedoutStatus() == false)
				return;

			// No content sync is needed in this case, so the options mark the items as identical
			// and only link them.
			if (IsPrimaryAndSelectedExactMatch() == true)
			{
				//when primary and selected items are exact match no need to sync only need to link
				SyncOptions = new PropertySyncOptions { ArePrimaryAndToSyncIdentical = true, LinkProperties = true };
				ConfirmDialog();
				AssociatedWindow.GetWindow().Close();
			}
			else
			{
				// The dialog is hidden rather than closed so its Owner can parent the follow-up
				// dialog.
				var tempWindow = AssociatedWindow.GetWindow();
				tempWindow.Hide();
				var ownerWindow = tempWindow.Owner; //Fetch owner

				PropertySyncOptions syncOptions = null;

				var isMatchPresnt = false;
				var itemToSync = this.SelectedCounterpartItem.Item;
				// The match flag is false when there is no item to sync. Otherwise
				// CloudProperty.IsDuplicate compares both representations, telling it whether the
				// document is a family document.
				if (itemToSync != null)
					isMatchPresnt = CloudProperty.IsDuplicate(this.PrimaryPropertyItem.GuardianPropertyRepresentation, itemToSync.GuardianPropertyRepresentation, SyncDataProvider?.RevitDocument?.IsFamilyDocument == true);

				var automaticPropertySyncInfo = new List<PropertyItemSyncInfo>();
				automaticPropertySyncInfo.Add(new PropertyItemSyncInfo
				{
					PrimaryPropertyItem = PrimaryPropertyItem,
					CounterpartItem = new SelectableItem<IPropertyItem>(itemToSync, isMatchPresnt),
					ProcessAction = ProcessAction
				});

				// When PrepareSyncInfo returns true, the multi-item resolution dialog is shown and
				// nothing is assigned to syncOptions. Only the single-item dialog in the else
				// branch can set it.
				if (PrimaryPropertyItem.PrepareSyncInfo(SyncDataProvider, ownerWindow, SyncAction.SyncToDifferent, automaticPropertySyncInfo))
				{
					SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(automaticPropertySyncInfo, SyncDataProvider, ownerWindow);
				}
				else
				{
					syncOptions = SyncDifferenceResolutionDialogViewModel.ShowDialogAndGetSyncOptions(PrimaryPropertyItem, SelectedCounterpartItem, SyncDataProvider, ownerWindow, ProcessAction);
				}

				// Copies the chosen choices onto a new options object that always links and marks
				// the items as not identical.
				if (syncOptions != null)
				{
					SyncOptions = new PropertySyncOptions
					{
						ArePrimaryAndToSyncIdentical = false,
						LinkProperties = true
					};

					SyncOptions.ModifyContent = syncOptions.ModifyContent;
					SyncOptions.ModifyName = syncOptions.ModifyName;

					SyncOptions.TakePrimary = syncOptions.TakePrimary;
					SyncOptions.TakeSecondary = syncOptions.TakeSecondary;
					SyncOptions.RenameAsOneTimeMapping = syncOptions.RenameAsOneTimeMapping;
					SyncOptions.ShowReviewChanges = syncOptions.ShowReviewChanges;
					ConfirmDialog();
					AssociatedWindow.GetWindow().Close();
				}
				else
				{
					// No options were chosen, so the window closes and SyncOptions is left as it
					// was.
					AssociatedWindow.GetWindow().Close();
				}
			}
		}

		//Sync to existing-----------------
		public static Tuple<PropertySyncOptions, IPropertyItem> ShowDialogAndGetSyncResults(IPropertyItem primaryPropertyItem, ISyncDataProvider syncDataProvider, System.Windows.Window ownerWindow, Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction)
		{
			// The view model is built first so its constructor can prepare the list.
			// AssociatedWindow and DataContext are set before ShowDialog, which blocks until the
			// dialog closes.
			var viewModel = new SyncToExistingPropertyDialogViewModel(primaryPropertyItem, syncDataProvider, processAction);
			var dialog = new SyncToExistingPropertyDialogView(ownerWindow);
			viewModel.AssociatedWindow = dialog;
			dialog.DataContext = viewModel;
			dialog.ShowDialog();

			// Drops the reference to the in-scope items once the dialog has closed.
			if (viewModel?.MainPropertyItems?.Any() == true)
			{
				viewModel.MainPropertyItems = null;
			}

			// Returns null when DialogResult is false, for example after a cancel that closed the
			// window without confirming.
			if (viewModel.DialogResult)
			{
				return new Tuple<PropertySyncOptions, IPropertyItem>(viewModel.SyncOptions, viewModel.SelectedCounterpartItem.Item);
			}

			return null;
		}
	}
}
