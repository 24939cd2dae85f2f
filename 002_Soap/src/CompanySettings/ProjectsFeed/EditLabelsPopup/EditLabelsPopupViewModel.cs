/*
 * Backs a WPF popup that shows every project label category with a per-label check state for a
 * selection of projects, and lets the user add or remove one label at a time across that
 * selection. Opening the popup rebuilds two CollectionViewSources, copies the categories cached by
 * LabelManagerHelper, and gives each label a tri-state from
 * GetAggregatedLabelsWithSelectionStates: true for all selected items, null for some, false for
 * none. PopulateAppliedAndAvailableLabels then splits that master list into AppliedLabels and
 * AvailableLabelCategories. Typing in SearchLabelText restarts a short DispatcherTimer, and its
 * tick refreshes both filtered views, whose filter callbacks narrow each category's
 * LabelWrapper.Labels in place. Toggling a label sends one add or remove request per selected
 * project through MelreNixAppHelper. When a request succeeds, the code rewrites that project's
 * tags, adjusts the cached usage counts and rebuilds both lists.
 */
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed.FilterLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.CustomControls.TreeListView;
using Soap.Labels;
using Soap.Labels.UI;
using Soap.Mapping;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;


namespace Soap.CompanySettings.ProjectsFeed.EditLabelsPopup
{
	/// <summary>
	/// Holds the popup's open state, its placement and the label lists its view binds to. Each
	/// instance is tied to one ProjectsViewModel, and assignments act on the selection of that view
	/// model's current tab.
	/// </summary>
	public class EditLabelsPopupViewModel : NotifyPropertyBase
	{
		#region Private Members
		/// <summary>
		/// Restarted on every search text change, so filtering runs only once typing pauses for
		/// SearchDebounceDelayMs.
		/// </summary>
		private DispatcherTimer _searchDebounceTimer;
		private const int SearchDebounceDelayMs = 150;
		private Visibility _openLabelManagerButtonVisibility;
		private string _searchLabelText;
		/// <summary>
		/// Master list built on open from the category copies. Each category carries a LabelWrapper
		/// whose items hold the tri-state for the current selection, and the applied and available
		/// lists are both derived from it.
		/// </summary>
		private ObservableCollection<LabelCategory> _allProjectLabelCategoryList;
		/// <summary>
		/// Labels whose state is true or null, meaning all or some of the selected projects carry
		/// them.
		/// </summary>
		private ObservableCollection<SelectableNullableItem<Label>> _appliedLabels;
		/// <summary>
		/// Copies of categories with no shared parameter GUID, each holding only the labels that no
		/// selected project has.
		/// </summary>
		private ObservableCollection<LabelCategory> _availableLabelCategories;
		/// <summary>
		/// Source and view pair for the available list, filtered by FilterAvailableLabelCategories;
		/// it is recreated on every open.
		/// </summary>
		private CollectionViewSource _availableLabelsCollectionViewSource;
		private ICollectionView _filteredAvailableLabelCategoriesView;
		/// <summary>
		/// Source and view pair for the master list, filtered by FilterLabelCategories; it is also
		/// recreated on every open.
		/// </summary>
		private CollectionViewSource _filteredCollectionViewSource;
		private ICollectionView _filteredProjectLabelCategoryView;
		private string _headerText;
		private bool _isEditLabelsPopupPopupOpen;
		private PlacementMode _placementModeForEditLabelsPopup = PlacementMode.Right;
		private UIElement _placementTargetForEditLabelsPopup;
		private ProjectsViewModel _projectViewModel;
		private FilterLabelsPopupViewModel _filterLabelsPopupViewModel;
		/// <summary>
		/// Cache of cloud shared parameters. It is fetched on demand while empty, and reset to an
		/// empty list on each open.
		/// </summary>
		private List<CloudProperty> _allSharedParameterListValue;
		/// <summary>
		/// Maps a label Guid to whether its category has a shared parameter GUID. The first value
		/// recorded for a Guid is kept until the dictionary is cleared on the next open.
		/// </summary>
		private Dictionary<string, bool> _linkedLabelStates = new Dictionary<string, bool>();
		/// <summary>
		/// Non-group items from the last open. Search filters use them to recompute tri-states
		/// whenever they rebuild a category's wrapper.
		/// </summary>
		private List<ProjectFeedHierarchyItem> _currentProjectFeedHierarchyItems;
		#endregion


		#region Command Properties
		/// <summary>
		/// Each getter returns a new command instance, so raising PropertyChanged with a command's
		/// name makes bindings fetch a fresh object.
		/// </summary>
		public ActionRelayCommand AddLabelCommand
		{
			get
			{
				return new ActionRelayCommand(
				   execute: new Action(AddNewLabel));
			}
		}
	
		public ActionRelayParameterCommand OpenLabelManagerCommand
		{
			get
			{
				return new ActionRelayParameterCommand(
				   execute: new Action<object>(OpenLabelManager)
				   );
			}
		}
		/// <summary>
		/// The handler acts only when the parameter is a SelectableNullableItem&lt;Label&gt; with a
		/// non-null Item; any other parameter is ignored.
		/// </summary>
		public ActionRelayParameterCommand AssignLabelToProjectCommand
		{
			get
			{
				return new ActionRelayParameterCommand(
				   execute: new Action<object>(AssignDeassignLabelToSelectedProjects)
				   );
			}
		}
		public ActionRelayParameterCommand MoveBackToFilterLabelsPopupCommand
		{
			get
			{
				return new ActionRelayParameterCommand(
				   execute: new Action<object>(MoveBackToFilterLabelsPopup)
				   );
			}
		}
		public ActionRelayParameterCommand ClosePopupCommand
		{
			get
			{
				return new ActionRelayParameterCommand(
				   execute: new Action<object>(ClosePopup)
				  );
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Set once in the constructor from the admin flag in the license info.
		/// </summary>
		public Visibility OpenLabelManagerButtonVisibility
		{
			get { return _openLabelManagerButtonVisibility; }
			set
			{
				if (_openLabelManagerButtonVisibility == value)
					return;
				_openLabelManagerButtonVisibility = value;
				OnPropertyChanged(nameof(OpenLabelManagerButtonVisibility));
				RefreshProperty(nameof(OpenLabelManagerButtonVisibility));
			}
		}
		/// <summary>
		/// Raises change notices for two commands as well as the text, then only restarts the
		/// debounce timer; the views are filtered later, when the timer ticks.
		/// </summary>
		public string SearchLabelText
		{
			get { return _searchLabelText; }
			set
			{
				if (string.Equals(_searchLabelText, value))
					return;
				_searchLabelText = value;
				OnPropertyChanged(nameof(AddLabelCommand));
				OnPropertyChanged(nameof(AssignLabelToProjectCommand));
				OnPropertyChanged(nameof(SearchLabelText));
				RefreshProperty(nameof(SearchLabelText));

				DebouncedSearchTextChanged();
			}
		}
		/// <summary>
		/// Assigning a new list also points the filtered source at it and republishes the view, as
		/// long as the source already exists.
		/// </summary>
		public ObservableCollection<LabelCategory> AllProjectLabelCategoryList
		{
			get { return _allProjectLabelCategoryList; }
			set
			{
				if (object.Equals(_allProjectLabelCategoryList, value))
					return;
				_allProjectLabelCategoryList = value;
				OnPropertyChanged(nameof(AssignLabelToProjectCommand));
				OnPropertyChanged(nameof(AllProjectLabelCategoryList));
				RefreshProperty(nameof(AllProjectLabelCategoryList));
				// The source is null-checked because the property can be assigned whenever the
				// source has not been created yet.
				if (_filteredCollectionViewSource != null)
				{
					_filteredCollectionViewSource.Source = _allProjectLabelCategoryList;
					FilteredProjectLabelCategoryView = _filteredCollectionViewSource.View;
				}
			}
		}
		public ObservableCollection<SelectableNullableItem<Label>> AppliedLabels
		{
			get { return _appliedLabels; }
			set
			{
				if (object.Equals(_appliedLabels, value))
					return;
				_appliedLabels = value;
				OnPropertyChanged(nameof(AppliedLabels));
				RefreshProperty(nameof(AppliedLabels));
			}
		}
		/// <summary>
		/// Like AllProjectLabelCategoryList, assigning a new list repoints the available source and
		/// republishes its view.
		/// </summary>
		public ObservableCollection<LabelCategory> AvailableLabelCategories
		{
			get { return _availableLabelCategories; }
			set
			{
				if (object.Equals(_availableLabelCategories, value))
					return;
				_availableLabelCategories = value;
				OnPropertyChanged(nameof(AssignLabelToProjectCommand));

				OnPropertyChanged(nameof(AvailableLabelCategories));
				RefreshProperty(nameof(AvailableLabelCategories));
				if (_availableLabelsCollectionViewSource != null)
				{
					_availableLabelsCollectionViewSource.Source = _availableLabelCategories;
					FilteredAvailableLabelCategoriesView = _availableLabelsCollectionViewSource.View;
				}
			}
		}

		/// <summary>
		/// Replaced only from inside this class, whenever a source is recreated or given a new
		/// collection.
		/// </summary>
		public ICollectionView FilteredAvailableLabelCategoriesView
		{
			get { return _filteredAvailableLabelCategoriesView; }
			private set
			{
				if (object.Equals(_filteredAvailableLabelCategoriesView, value))
					return;
				_filteredAvailableLabelCategoriesView = value;
				OnPropertyChanged(nameof(AssignLabelToProjectCommand));
				OnPropertyChanged(nameof(FilteredAvailableLabelCategoriesView));
				RefreshProperty(nameof(FilteredAvailableLabelCategoriesView));
			}
		}
		/// <summary>
		/// Bound to the master list through the filtered source; FilterLabelCategories decides
		/// which categories it shows.
		/// </summary>
		public ICollectionView FilteredProjectLabelCategoryView
		{
			get { return _filteredProjectLabelCategoryView; }
			private set
			{
				if (object.Equals(_filteredProjectLabelCategoryView, value))
					return;
				_filteredProjectLabelCategoryView = value;
				OnPropertyChanged(nameof(AssignLabelToProjectCommand));
				OnPropertyChanged(nameof(FilteredProjectLabelCategoryView));
				RefreshProperty(nameof(FilteredProjectLabelCategoryView));
			}
		}
		public string HeaderText
		{
			get { return _headerText; }
			set
			{
				if (string.Equals(_headerText, value))
					return;
				_headerText = value;
				OnPropertyChanged(nameof(HeaderText));
				RefreshProperty(nameof(HeaderText));
			}
		}
		/// <summary>
		/// Bound to the popup's IsOpen. OpenEditLabelsPopupPopup sets it to true, and both close
		/// paths set it to false.
		/// </summary>
		public bool IsEditLabelsPopupOpen
		{
			get { return _isEditLabelsPopupPopupOpen; }
			set
			{
				if (_isEditLabelsPopupPopupOpen == value)
					return;
				_isEditLabelsPopupPopupOpen = value;
				OnPropertyChanged(nameof(IsEditLabelsPopupOpen));
				RefreshProperty(nameof(IsEditLabelsPopupOpen));
			}
		}
		/// <summary>
		/// Element the popup is placed against; both close paths reset it to null.
		/// </summary>
		public UIElement PlacementTargetForEditLabelsPopup
		{
			get { return _placementTargetForEditLabelsPopup; }
			set
			{
				if (object.Equals(_placementTargetForEditLabelsPopup, value))
					return;
				_placementTargetForEditLabelsPopup = value;
				OnPropertyChanged(nameof(PlacementTargetForEditLabelsPopup));
				RefreshProperty(nameof(PlacementTargetForEditLabelsPopup));
			}
		}
		/// <summary>
		/// Right for ordinary targets and AbsolutePoint for tree rows; the choice is made in
		/// OpenEditLabelsPopupPopup.
		/// </summary>
		public PlacementMode PlacementModeForEditLabelsPopup
		{
			get { return _placementModeForEditLabelsPopup; }
			set
			{
				if (_placementModeForEditLabelsPopup == value)
					return;
				SetProperty(ref _placementModeForEditLabelsPopup, value);
			}
		}
		/// <summary>
		/// Filter popup that the edit popup was opened from; ClosePopup closes it as well.
		/// </summary>
		public FilterLabelsPopupViewModel FilterLabelsPopupViewModel
		{
			get { return _filterLabelsPopupViewModel; }
			set
			{
				if (object.Equals(_filterLabelsPopupViewModel, value))
					return;
				_filterLabelsPopupViewModel = value;
				OnPropertyChanged(nameof(ClosePopupCommand));
				OnPropertyChanged(nameof(FilterLabelsPopupViewModel));
				RefreshProperty(nameof(FilterLabelsPopupViewModel));
			}
		}
		#endregion
		#region Private Members
		/// <summary>
		/// Private wrapper over the cache field that raises a change notice under its own name.
		/// </summary>
		private List<CloudProperty> _allSharedParameterList
		{
			get { return _allSharedParameterListValue; }
			set
			{
				if (object.Equals(_allSharedParameterListValue, value))
					return;
				_allSharedParameterListValue = value;
				OnPropertyChanged(nameof(_allSharedParameterList));
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Creates both sources with empty collections, so the two views are non-null before the
		/// first open.
		/// </summary>
		public EditLabelsPopupViewModel(ProjectsViewModel projectViewModel)
		{
			//Initial Variables init
			_searchLabelText = "";
			// Missing license info counts as not being an admin, which gives Collapsed.
			OpenLabelManagerButtonVisibility = SoapApplication.LicenseInfo?.IsAdminLogged == true ? Visibility.Visible : Visibility.Collapsed;
			IsEditLabelsPopupOpen = false;
			PlacementTargetForEditLabelsPopup = null;
			_projectViewModel = projectViewModel;

			// Initialize debounce timer
			InitializeSearchDebounceTimer();

			// The filter handlers run for each item whenever a view is refreshed or its source
			// changes.
			_filteredCollectionViewSource = new CollectionViewSource();
			_filteredCollectionViewSource.Filter += FilterLabelCategories;
			_availableLabelsCollectionViewSource = new CollectionViewSource();
			_availableLabelsCollectionViewSource.Filter += FilterAvailableLabelCategories;
			_filteredCollectionViewSource.Source = new ObservableCollection<LabelCategory>();
			FilteredProjectLabelCategoryView = _filteredCollectionViewSource.View;
			_availableLabelsCollectionViewSource.Source = new ObservableCollection<LabelCategory>();
			FilteredAvailableLabelCategoriesView = _availableLabelsCollectionViewSource.View;

			// An empty list marks the shared parameter cache as not yet fetched; the fill method
			// checks for Count == 0.
			_allSharedParameterList = new List<CloudProperty>();

			// Starts both bound lists empty; PopulateAppliedAndAvailableLabels replaces them on
			// every open.
			AppliedLabels = new ObservableCollection<SelectableNullableItem<Label>>();
			AvailableLabelCategories = new ObservableCollection<LabelCategory>();
		}

		/// <summary>
		/// Each tick stops the timer first, so one burst of typing leads to a single
		/// searchTextChanged call. The call runs on the dispatcher of the thread that built this
		/// view model.
		/// </summary>
		private void InitializeSearchDebounceTimer()
		{
			_searchDebounceTimer = new DispatcherTimer();
			_searchDebounceTimer.Interval = TimeSpan.FromMilliseconds(SearchDebounceDelayMs);
			_searchDebounceTimer.Tick += (sender, e) =>
			{
				_searchDebounceTimer.Stop();
				searchTextChanged();
			};
		}

		/// <summary>
		/// Stop followed by Start resets the interval. With 150 ms and keystrokes 100 ms apart, the
		/// tick keeps moving back and fires 150 ms after the last keystroke.
		/// </summary>
		private void DebouncedSearchTextChanged()
		{
			_searchDebounceTimer?.Stop();
			_searchDebounceTimer?.Start();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Resets all per-open state, places and opens the popup, then builds the master list for
		/// the non-group items passed in. If the previous search text was not empty, clearing it
		/// here schedules a tick that runs after the lists below have been filled.
		/// </summary>
		public void OpenEditLabelsPopupPopup(UIElement targetUIElement, List<ProjectFeedHierarchyItem> projectFeedHierarchyItems, FilterLabelsPopupViewModel filterLabelsPopupViewModel)
		{
			// Clear linked states when opening popup with new selection
			_linkedLabelStates.Clear();
			// New sources are created on each open, so the views bound to the previous ones are
			// swapped out through the private setters.
			_filteredCollectionViewSource = new CollectionViewSource();
			_filteredCollectionViewSource.Filter += FilterLabelCategories;
			_availableLabelsCollectionViewSource = new CollectionViewSource();
			_availableLabelsCollectionViewSource.Filter += FilterAvailableLabelCategories;
			_filteredCollectionViewSource.Source = new ObservableCollection<LabelCategory>();
			FilteredProjectLabelCategoryView = _filteredCollectionViewSource.View;
			_availableLabelsCollectionViewSource.Source = new ObservableCollection<LabelCategory>();
			FilteredAvailableLabelCategoriesView = _availableLabelsCollectionViewSource.View;

			// Reset to original state
			_allSharedParameterList = new List<CloudProperty>();
			SearchLabelText = "";
			// Stored so that ClosePopup can also close this filter popup.
			FilterLabelsPopupViewModel = filterLabelsPopupViewModel;
			string headerPrefix = Properties.Resources.LabelManager_EditLabelsPopup_HeaderPrefix;
			// The count covers every item passed in, groups included; a null list leaves the count
			// blank.
			HeaderText = $"{headerPrefix} ({projectFeedHierarchyItems?.Count} {Properties.Resources.LabelManager_EditLabelsPopup_HeaderSufix}";
			PlacementTargetForEditLabelsPopup = targetUIElement;
			// For a tree row, the popup goes to the point stored on ProjectsViewModel, and that
			// point is then reset to (0,0) so it is not reused. Any other target opens the popup
			// to its right with zero offsets.
			if (targetUIElement is TreeListViewItem)
			{
				PlacementModeForEditLabelsPopup = PlacementMode.AbsolutePoint;
				// Update popup position
				if (_projectViewModel?.AssociatedWindow is ProjectsView1 pv && pv.EditLabelsPopup != null)
				{
					pv.EditLabelsPopup.HorizontalOffset = _projectViewModel.PreferredPointForEditLabelsPopup.X;
					pv.EditLabelsPopup.VerticalOffset = _projectViewModel.PreferredPointForEditLabelsPopup.Y;
					_projectViewModel.PreferredPointForEditLabelsPopup = new Point();
				}
			}
			else
			{
				PlacementModeForEditLabelsPopup = PlacementMode.Right;

				// Update popup position
				if (_projectViewModel?.AssociatedWindow is ProjectsView1 pv && pv.EditLabelsPopup != null)
				{
					pv.EditLabelsPopup.HorizontalOffset = 0;
					pv.EditLabelsPopup.VerticalOffset = 0;
				}
			}
			IsEditLabelsPopupOpen = true;
			// Group rows are dropped, so both the tri-states and the tooltips count projects only.
			List<ProjectFeedHierarchyItem> currentSelectedHierarchyItems = projectFeedHierarchyItems?.Where(x => !x.IsGroup)?.ToList();
			FillProjectLabelCategoryListWithSelectionStates(currentSelectedHierarchyItems
				);
		}
		/// <summary>
		/// Closes both the filter popup and this popup.
		/// </summary>
		private void ClosePopup(object obj)
		{
			if (FilterLabelsPopupViewModel != null)
			{
				FilterLabelsPopupViewModel.PlacementTargetForFilterLabelsPopup = null;

				FilterLabelsPopupViewModel.IsFilterLabelsPopupOpen = false;
			}
			PlacementTargetForEditLabelsPopup = null;
			IsEditLabelsPopupOpen = false;
		}
		/// <summary>
		/// Closes only this popup, so the filter popup stays open.
		/// </summary>
		private void MoveBackToFilterLabelsPopup(object obj)
		{
			PlacementTargetForEditLabelsPopup = null;
			IsEditLabelsPopupOpen = false;
		}

		#endregion
		#region Private Methods
		/// <summary>
		/// Builds the master list in several steps. It copies the cached categories and rebuilds
		/// each label with its effective colour and category links. It then wraps every label with
		/// its tri-state, resolves shared parameters and sets the tooltips for partial states.
		/// Finally it publishes the list and splits it into the applied and available lists.
		/// </summary>
		private void FillProjectLabelCategoryListWithSelectionStates(List<ProjectFeedHierarchyItem> projectFeedHierarchyItems)
		{
			try
			{
				_currentProjectFeedHierarchyItems = projectFeedHierarchyItems?.Where(x => !x.IsGroup)?.ToList(); ;

				// Null categories are skipped. A null helper instance or cache gives an empty
				// master list.
				var categoryList = LabelManagerHelper.Instance?.AllProjectLabelCategories?.Where(x => x != null).ToList();
				List<LabelCategory> origListLC = new List<LabelCategory>();

				if (categoryList != null && categoryList.Any())
				{
					// A category whose DeepCopy throws is dropped rather than failing the open.
					// Sorting on !IsDefaultCategory puts default categories first, and a null flag
					// counts as not default.
					origListLC = categoryList.Where(x => x != null).Select(x => {
						try { return x.DeepCopy(); }
						catch (Exception) { return null; }
					}).Where(x => x != null).OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name).ToList();
				}

				// Tri-states for the passed items, keyed by label Guid.
				var aggregatedLabels = GetAggregatedLabelsWithSelectionStates(projectFeedHierarchyItems);

				foreach (LabelCategory projectCat in origListLC)
				{
					if (projectCat != null)
					{
						// A GUID made only of whitespace counts as having no shared parameter.
						if (!string.IsNullOrEmpty(projectCat.SharedParameterGuid) && !string.IsNullOrWhiteSpace(projectCat.SharedParameterGuid))
						{
							projectCat.IsSharedParameter = true;

						}
						else
						{
							projectCat.IsSharedParameter = false;
						}

						if (projectCat.Labels?.Any() == true)
						{
							// Each label is rebuilt as a new Label linked to this category copy.
							// Its colour is the label's own colour, or else the category's, or
							// else the fallback used by GetEffectiveLabelColor.
							projectCat.Labels = projectCat.Labels.Where(x => x != null).Select(x => new Label()
							{
								Id = x.Id,
								CategoryName = projectCat.Name,
								LabelCategoryId = x.LabelCategoryId,
								Name = x.Name,
								UsageCount = x.UsageCount,
								CreatedByName = x.CreatedByName,
								CreatedDate = x.CreatedDate,
								ModifiedByName = x.ModifiedByName,
								ModifiedDate = x.ModifiedDate,
								Guid = x.Guid,
								Color = GetEffectiveLabelColor(x.Color, projectCat.Color),
								IsSharedParameter = !string.IsNullOrEmpty(projectCat.SharedParameterGuid),
								Description = x.Description,
								CategoryGuid = projectCat.Guid,
								LabelCategoryGuid = projectCat.Guid,
								LabelColorSet = GetEffectiveLabelColorSet(x.Color, projectCat.Color),
								LabelCategory = projectCat
							}).OrderBy(x => x.Name).ToList();

							// Plain label names kept alongside the wrapper, in the same name
							// order.
							projectCat.LabelsStringValues = projectCat.Labels.Select(x => x.Name).ToList();
							projectCat.LabelWrapper = new LabelWrapper()
							{
								Labels = projectCat.Labels.Where(label => label != null).Select(label =>
								{
									// Labels missing from the map are false; labels in the map are
									// true (all items) or null (some items).
									var isSelected = new bool?(false);
									if (!string.IsNullOrEmpty(label.Guid) && aggregatedLabels.ContainsKey(label.Guid))
									{
										isSelected = aggregatedLabels[label.Guid];
									}
									return new SelectableNullableItem<Label>(label, isSelected);
								}).ToList()
							};

						}
						else
						{
							projectCat.LabelWrapper = new LabelWrapper()
							{
								Labels = new List<SelectableNullableItem<Label>>()
							};
						}

						// Resolves the shared parameter definition only when the category copy
						// does not already have one.
						if (!string.IsNullOrEmpty(projectCat.SharedParameterGuid) && !string.IsNullOrWhiteSpace(projectCat.SharedParameterGuid))
						{
							if (projectCat.SharedParameter == null)
							{
								GuardianParameterDefinition guardianParameterDefinition = null;
								// The service is called only while the cache is empty. A null or
								// empty result leaves the cache empty, so the next linked category
								// asks the service again.
								if (_allSharedParameterList?.Count == 0)
								{
									// Waits synchronously for the async call, so the UI thread is
									// held until the service answers.
									var allOrgSharedParameterProperties = MelreNixAppHelper.Instance.GetLinkableCloudSharedParametersForCategoryAsync().ConfigureAwait(false).GetAwaiter().GetResult();

									var allSharedParameters = allOrgSharedParameterProperties;


									if (allSharedParameters != null && allSharedParameters.Any())
									{
										_allSharedParameterList = new List<CloudProperty>(allSharedParameters);
									}

								}
								// Takes the first cached property whose definition GUID equals the
								// category's shared parameter GUID; null links along the way are
								// skipped.
								guardianParameterDefinition = _allSharedParameterList?.Where(x => x?.ParameterDetails?.GuardianParameterDefinition?.GuardianParameterGuid == projectCat.SharedParameterGuid)?.Select(x => x.ParameterDetails.GuardianParameterDefinition)?.FirstOrDefault();


								if (guardianParameterDefinition != null)
								{
									projectCat.SharedParameter = guardianParameterDefinition;
									#region This is basically a hack to display only last 4 characters of the guid.
									const int maxHashLength = 4;
									//Avoid diplaying the Guid added to the parameter name for safe guard. this is basically a hack for the same.
									projectCat.SharedParameter = projectCat.SharedParameter;
									// A GUID longer than four characters is shown as "..."
									// followed by its last four, so "abcdef12" becomes "...ef12".
									// Shorter or blank values are kept as they are.
									projectCat.SharedParameter.GuardianParameterGuidShort = !string.IsNullOrEmpty(projectCat.SharedParameter.GuardianParameterGuid) && !string.IsNullOrWhiteSpace(projectCat.SharedParameter.GuardianParameterGuid) && projectCat.SharedParameter.GuardianParameterGuid.Length > maxHashLength ? "..." + projectCat.SharedParameter.GuardianParameterGuid?.Substring(Math.Max(0, projectCat.SharedParameter.GuardianParameterGuid.Length - maxHashLength)) : projectCat.SharedParameter.GuardianParameterGuid;
									#endregion
								}
							}
							// Every label in a category with a resolved parameter is flagged as
							// shared and given the parameter's name, or an empty name if it has
							// none.
							if (projectCat.SharedParameter != null)
							{
								if (projectCat.Labels != null && projectCat.Labels.Any())
								{
									foreach (var add in projectCat.Labels.Where(l => l != null))
									{
										add.IsSharedParameter = true;
										add.SharedParameterName = projectCat.SharedParameter != null && !string.IsNullOrEmpty(projectCat.SharedParameter.Name) ? projectCat.SharedParameter.Name : "";
									}
								}
							}
						}
					}
				}

				// Same ordering as above: default categories first, then by name.
				var finalProjCategList = origListLC.Where(x => x != null).OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name).ToList();


				// Only labels in a partial (null) state get a tooltip. For example, a label on 2
				// of 5 selected projects shows "Applied to 2 of 5 projects", while fully checked
				// or unchecked labels have their tooltip cleared.
				foreach (var cat in finalProjCategList)
				{
					foreach (var selectableNullableLabel in cat.LabelWrapper.Labels)
					{
						if (!selectableNullableLabel.IsSelected.HasValue)
						{
							// The count checks the label's Guid against each non-group item's
							// labels.
							int count = projectFeedHierarchyItems?.Count(item => !item?.IsGroup == true && item?.Labels?.Any(label => label?.Guid == selectableNullableLabel?.Item?.Guid) == true) ?? 0;
							if (selectableNullableLabel != null && selectableNullableLabel.Item != null) selectableNullableLabel.Item.CustomTooltip = $"Applied to {count} of {projectFeedHierarchyItems?.Count ?? 0} projects";
						}
						else
						{
							if (selectableNullableLabel != null && selectableNullableLabel.Item != null) selectableNullableLabel.Item.CustomTooltip = null;
						}
					}
				}


				// The setter also repoints the filtered source, so the master view shows the new
				// list.
				AllProjectLabelCategoryList = new ObservableCollection<LabelCategory>(finalProjCategList);

				foreach (var t in AllProjectLabelCategoryList.Where(t => t != null))
				{
					// Initializes each category's visible values from its label count.
					t.InitializeVisibleValues(t.Labels?.Count ?? 0);
				}

				// Populate AppliedLabels and AvailableLabelCategories
				PopulateAppliedAndAvailableLabels();

			}
			catch (Exception ex)
			{
				throw;
			}
		}
		/// <summary>
		/// Reads each master category's current LabelWrapper.Labels, so a search in progress
		/// narrows what it sees. Labels in state true or null become applied items. A category with
		/// no shared parameter GUID also produces an available copy holding its false items, unless
		/// it has none.
		/// </summary>
		private void PopulateAppliedAndAvailableLabels()
		{
			// Reset AppliedLabels
			List<SelectableNullableItem<Label>> appliedLabelss = new List<SelectableNullableItem<Label>>();
			var availableTagCategories = new List<LabelCategory>(); // Reset AvailableLabelCategories
			foreach (var c in AllProjectLabelCategoryList.Where(c => c != null))
			{
				bool isCategoryLinked = false;
				if (c.LabelWrapper?.Labels != null)
				{
					// Linked means the category has a non-blank shared parameter GUID. Labels in
					// such categories can be applied but are never offered in the available list.
					isCategoryLinked = !string.IsNullOrEmpty(c.SharedParameterGuid) && !string.IsNullOrWhiteSpace(c.SharedParameterGuid);

					// Get ALL selected labels from this category (including linked ones that should appear in AppliedLabels)
					var selectedLabels = c.LabelWrapper.Labels
						.Where(l => l.IsSelected == true || l.IsSelected == null)
						.Select(l => CreateSelectableLabel(l.Item, l.IsSelected, isCategoryLinked))
						.ToList();

					// Add ALL selected labels (both linked and unlinked) to AppliedLabels
					appliedLabelss.AddRange(selectedLabels);

					if (!isCategoryLinked)
					{
						var unselectedLabels = c.LabelWrapper.Labels
							.Where(l => l.IsSelected == false)
							.ToList();

						if (unselectedLabels.Any())
						{
							// A fresh category object whose wrapper reuses the master's
							// SelectableNullableItem instances for the unselected labels.
							var availableCategory = new LabelCategory()
							{
								Id = c.Id,
								Guid = c.Guid,
								Name = c.Name,
								Color = c.Color,
								IsDefaultCategory = c.IsDefaultCategory,
								IsSharedParameter = c.IsSharedParameter,
								SharedParameter = c.SharedParameter,
								SharedParameterGuid = c.SharedParameterGuid,
								Description = c.Description,
								Labels = unselectedLabels.Select(l => l.Item).ToList(),
								LabelWrapper = new LabelWrapper()
								{
									Labels = unselectedLabels
								}
							};
							// Visible values are based on the unselected labels only.
							availableCategory.InitializeVisibleValues(availableCategory.Labels?.Count ?? 0);
							availableTagCategories.Add(availableCategory);
						}
					}
				}
			}
			// Update the ObservableCollections
			AppliedLabels = new ObservableCollection<SelectableNullableItem<Label>>(appliedLabelss);
			// The setter repoints the available source, so its view shows the new list.
			AvailableLabelCategories = new ObservableCollection<LabelCategory>(availableTagCategories);
		}
		/// <summary>
		/// Wraps the label in a new item. The linked flag is recorded only the first time its Guid
		/// is seen; later calls keep that first value until the next open clears the dictionary.
		/// </summary>
		private SelectableNullableItem<Label> CreateSelectableLabel(Label label, bool? isSelected, bool isLinked)
		{
			var selectableLabel = new SelectableNullableItem<Label>(label, isSelected);

			// Store linked state in a separate dictionary
			if (!_linkedLabelStates.ContainsKey(label.Guid))
			{
				_linkedLabelStates[label.Guid] = isLinked;
			}

			return selectableLabel;
		}
		/// <summary>
		/// A null or unrecorded Guid returns false.
		/// </summary>
		private bool IsLabelFromLinkedCategory(SelectableNullableItem<Label> selectableLabel)
		{
			if (selectableLabel?.Item?.Guid != null && _linkedLabelStates.ContainsKey(selectableLabel.Item.Guid))
			{
				return _linkedLabelStates[selectableLabel.Item.Guid];
			}
			return false;
		}
		/// <summary>
		/// Returns the first colour string that is not blank. For example, a label with no colour
		/// in a category coloured "#3366CC" gets "#3366CC", and if both are blank the fixed
		/// fallback is returned.
		/// </summary>
		private string GetEffectiveLabelColor(string labelColor, string categoryColor)
		{
			if (!string.IsNullOrEmpty(labelColor) && !string.IsNullOrWhiteSpace(labelColor))
			{
				return labelColor; // Use label's own color
			}

			if (!string.IsNullOrEmpty(categoryColor) && !string.IsNullOrWhiteSpace(categoryColor))
			{
				return categoryColor; // Inherit from category
			}

			// Default fallback color
			return "#FFFFFF";
		}
		/// <summary>
		/// A colour string that ColorConverter cannot parse throws, and the catch falls back to the
		/// fixed colour so the set is always built.
		/// </summary>
		private LabelColorSet GetEffectiveLabelColorSet(string labelColor, string categoryColor)
		{
			string effectiveColor = GetEffectiveLabelColor(labelColor, categoryColor);

			try
			{
				return LabelManagerHelper.GetLabelColorSet((Color)System.Windows.Media.ColorConverter.ConvertFromString(effectiveColor));
			}
			catch
			{
				return LabelManagerHelper.GetLabelColorSet((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));
			}
		}
		/// <summary>
		/// Runs for each master category when the view filters. An empty search restores the
		/// category's full wrapper and shows it. Otherwise the category stays visible if its name
		/// or any label name contains the text, ignoring case, and it is then expanded and
		/// narrowed; all other categories are hidden. Filtering therefore also changes the
		/// categories themselves.
		/// </summary>
		private void FilterLabelCategories(object sender, System.Windows.Data.FilterEventArgs e)
		{
			if (e.Item is LabelCategory labelCategory && labelCategory != null)
			{
				if (string.IsNullOrEmpty(SearchLabelText))
				{
					RestoreCategoryToFullState(labelCategory);
					e.Accepted = true;
					return;
				}

				// ToLower uses the current culture on both sides of the comparison.
				var searchTextLower = SearchLabelText.ToLower();
				bool categoryMatches = !string.IsNullOrEmpty(labelCategory.Name)
						   && labelCategory.Name.ToLower().Contains(searchTextLower);
				var matchingLabels = labelCategory.Labels?
					.Where(y => y != null && !string.IsNullOrEmpty(y.Name)
						   && y.Name.ToLower().Contains(searchTextLower))
					.ToList();
				bool hasMatchingLabels = matchingLabels != null && matchingLabels.Any();

				if (categoryMatches || hasMatchingLabels)
				{
					// Expand category to show it has matches
					labelCategory.IsExpanded = true;
					labelCategory.IsExpandedForValues = false;

					FilterCategoryLabels(labelCategory, categoryMatches, matchingLabels);
					e.Accepted = true;
				}
				else
				{
					e.Accepted = false;
				}
			}
			else
			{
				// Items that are not categories are hidden.
				e.Accepted = false;
			}
		}


		/// <summary>
		/// The same matching as FilterLabelCategories, applied to the available copies. An empty
		/// search restores each copy to its master category's unselected labels, and a match
		/// narrows it to the matching labels.
		/// </summary>
		private void FilterAvailableLabelCategories(object sender, System.Windows.Data.FilterEventArgs e)
		{
			if (e.Item is LabelCategory labelCategory && labelCategory != null)
			{
				if (string.IsNullOrEmpty(SearchLabelText))
				{
					RestoreAvailableCategoryToFullState(labelCategory);
					e.Accepted = true;
					return;
				}

				var searchTextLower = SearchLabelText.ToLower();
				bool categoryMatches = !string.IsNullOrEmpty(labelCategory.Name)
						   && labelCategory.Name.ToLower().Contains(searchTextLower);
				var matchingLabels = labelCategory.Labels?
					.Where(y => y != null && !string.IsNullOrEmpty(y.Name)
						   && y.Name.ToLower().Contains(searchTextLower))
					.ToList();
				bool hasMatchingLabels = matchingLabels != null && matchingLabels.Any();

			if (categoryMatches || hasMatchingLabels)
				{
					// Expand category to show it has matches
					labelCategory.IsExpanded = true;
					labelCategory.IsExpandedForValues = false;

					FilterAvailableCategoryLabels(labelCategory, categoryMatches, matchingLabels);
					e.Accepted = true;
				}
				else
				{
					e.Accepted = false;
				}
			}
			else
			{
				e.Accepted = false;
			}
		}

		/// <summary>
		/// Rebuilds the wrapper only when its count differs from Labels, which happens after
		/// FilterCategoryLabels has narrowed it; if the counts match, nothing changes. The
		/// tri-states are recomputed from the labels of _currentProjectFeedHierarchyItems, not
		/// taken from the narrowed items.
		/// </summary>
		private void RestoreCategoryToFullState(LabelCategory labelCategory)
		{
			if (labelCategory?.LabelWrapper?.Labels != null && labelCategory.Labels != null)
			{
				int wrapperCount = labelCategory.LabelWrapper.Labels.Count;
				int labelsCollectionCount = labelCategory.Labels.Count;

				if (wrapperCount != labelsCollectionCount)
				{
					var aggregatedLabels = GetAggregatedLabelsWithSelectionStates(_currentProjectFeedHierarchyItems?.ToList() ?? new List<ProjectFeedHierarchyItem>());

					labelCategory.LabelWrapper.Labels = labelCategory.Labels
						.Where(label => label != null)
						.Select(label =>
						{
							var isSelected = new bool?(false);
							if (!string.IsNullOrEmpty(label.Guid) && aggregatedLabels.ContainsKey(label.Guid))
							{
								isSelected = aggregatedLabels[label.Guid];
							}
							return new SelectableNullableItem<Label>(label, isSelected);
						}).ToList();
				}
			}
		}

		/// <summary>
		/// Finds the master category with the same Guid and resets both Labels and the wrapper to
		/// that category's false items. If there is no match or the match has no wrapper, the copy
		/// is left as it is.
		/// </summary>
		private void RestoreAvailableCategoryToFullState(LabelCategory labelCategory)
		{
			LabelCategory origCat = AllProjectLabelCategoryList?.FirstOrDefault(c => c.Guid == labelCategory.Guid);

			if (origCat?.LabelWrapper?.Labels != null)
			{
				// Only show unselected labels in Available Labels view
				var unselectedLabels = origCat.LabelWrapper.Labels.Where(l => l.IsSelected == false).ToList();
				labelCategory.Labels = unselectedLabels.Select(l => l.Item).ToList();
				labelCategory.LabelWrapper.Labels = unselectedLabels;
			}
		}

		/// <summary>
		/// A match on the category name shows all of its labels. Otherwise the wrapper is cut down
		/// to the matching labels with freshly computed states. Labels itself is left alone, which
		/// lets RestoreCategoryToFullState spot the narrowing through the count difference.
		/// </summary>
		private void FilterCategoryLabels(LabelCategory labelCategory, bool categoryMatches, List<Label> matchingLabels)
		{
			if (labelCategory?.LabelWrapper?.Labels == null) return;

			if (categoryMatches)
			{
				// Show all labels when category matches
				RestoreCategoryToFullState(labelCategory);
			}
			else if (matchingLabels?.Any() == true)
			{
				// Show only matching labels
				var aggregatedLabels = GetAggregatedLabelsWithSelectionStates(_currentProjectFeedHierarchyItems?.ToList() ?? new List<ProjectFeedHierarchyItem>());

				labelCategory.LabelWrapper.Labels = matchingLabels.Select(label =>
				{
					var isSelected = new bool?(false);
					if (!string.IsNullOrEmpty(label.Guid) && aggregatedLabels.ContainsKey(label.Guid))
					{
						isSelected = aggregatedLabels[label.Guid];
					}
					return new SelectableNullableItem<Label>(label, isSelected);
				}).ToList();
			}
		}

		/// <summary>
		/// A match on the category name restores all unselected labels. Otherwise both Labels and
		/// the wrapper are cut to new items for the matching labels, each marked false, because
		/// only unselected labels can be in this list.
		/// </summary>
		private void FilterAvailableCategoryLabels(LabelCategory labelCategory, bool categoryMatches, List<Label> matchingLabels)
		{
			if (labelCategory?.LabelWrapper?.Labels == null) return;

			if (categoryMatches)
			{
				// Show all unselected labels when category matches
				RestoreAvailableCategoryToFullState(labelCategory);
			}
			else if (matchingLabels?.Any() == true)
			{
				// Show only matching unselected labels
				var labelWrappersToShow = matchingLabels.Select(label =>
				{
					return new SelectableNullableItem<Label>(label, new bool?(false));
				}).ToList();

				labelCategory.LabelWrapper.Labels = labelWrappersToShow;
				labelCategory.Labels = labelWrappersToShow.Select(l => l.Item).ToList();
			}
		}



		/// <summary>
		/// Runs on the debounce tick and after assignments while a search is active. An empty
		/// search first restores every master category and rebuilds both lists. In every case both
		/// views are then refreshed, which runs the filter handlers again.
		/// </summary>
		private void searchTextChanged()
		{
			if (string.IsNullOrEmpty(SearchLabelText))
			{
				var allLabelsCategories = AllProjectLabelCategoryList;
				// Restore all categories to their original state
				foreach (var category in allLabelsCategories ?? Enumerable.Empty<LabelCategory>())
				{
					// Restoring before repopulating ensures PopulateAppliedAndAvailableLabels
					// reads full wrappers rather than narrowed ones.
					RestoreCategoryToFullState(category);
				}

				// Repopulate collections
				PopulateAppliedAndAvailableLabels();

				// Update CollectionViewSource for Available Labels
				if (_availableLabelsCollectionViewSource != null)
				{
					// Points the available source at the list just rebuilt.
					_availableLabelsCollectionViewSource.Source = AvailableLabelCategories;
				}
			}

			// Refresh views (filtering will handle the expansion logic)
			FilteredProjectLabelCategoryView?.Refresh();
			FilteredAvailableLabelCategoriesView?.Refresh();

			// The FilterLabelCategories and FilterAvailableLabelCategories methods 
			// will set IsExpanded = true for categories that have matching items
		}

		/// <summary>
		/// Acts on the state the item holds when the command runs. True removes the label from
		/// every selected project and false adds it; a null state sends no request but still
		/// refreshes the lists.
		/// </summary>
		private void AssignDeassignLabelToSelectedProjects(object obj)
		{

			if (obj is SelectableNullableItem<Label> selectable && selectable != null && selectable.Item != null)
			{
				if (selectable.IsSelected == true)
				{
					AssignDeassignLabelToSelectedProjects(selectable.Item, false);
				}
				else if (selectable.IsSelected == false)
				{
					AssignDeassignLabelToSelectedProjects(selectable.Item, true);
				}
				// Update applied and available collections
				RefreshAppliedAndAvailableCollections(selectable);
			}

		}
		/// <summary>
		/// Copies the changed state into the master list, rebuilds both lists from it, and then
		/// reapplies any active search so the views stay narrowed.
		/// </summary>
		private void RefreshAppliedAndAvailableCollections(SelectableNullableItem<Label> changedLabel)
		{
			if (changedLabel?.Item == null) return;

			// Update the state in our main data collection
			UpdateSelectionStateInMainCollection(changedLabel);

			// Repopulate both collections from the main data
			PopulateAppliedAndAvailableLabels();

			// Apply current search filter if needed
			if (!string.IsNullOrEmpty(SearchLabelText))
			{
				searchTextChanged();
			}
		}

		/// <summary>
		/// Only the first master item with the same label Guid is updated; the search stops at the
		/// first category that contains it.
		/// </summary>
		private void UpdateSelectionStateInMainCollection(SelectableNullableItem<Label> changedLabel)
		{
			// Find and update in the main AllProjectLabelCategoryList
			foreach (var cat in AllProjectLabelCategoryList.Where(c => c?.LabelWrapper?.Labels != null))
			{
				var matchingLabel = cat.LabelWrapper.Labels.FirstOrDefault(l => l.Item?.Guid == changedLabel.Item?.Guid);
				if (matchingLabel != null)
				{
					matchingLabel.IsSelected = changedLabel.IsSelected;
					break;
				}
			}
		}

		/// <summary>
		/// Handles each selected non-group item of the current tab, not the items the popup was
		/// opened with. For each item, the request's add or remove list holds a copy of the label's
		/// category containing just this label, and only when the item actually needs the change.
		/// </summary>
		private void AssignDeassignLabelToSelectedProjects(Label label, bool tobeRemoved = false)
		{
			if (label != null)
			{
				// Taken from the current tab at call time, so a selection change after opening
				// affects which projects are updated.
				var sel = _projectViewModel.CurrentTab.SelectedHierarchyItems?.Where(x => !x.IsGroup).ToList();


				if (sel?.Count() > 0)
				{
					foreach (var pfi in sel)
					{
						List<LabelCategory> labelCategoriesListToBeadded = new List<LabelCategory>();
						List<LabelCategory> labelCategoriesListToberemoved = new List<LabelCategory>();

						if (tobeRemoved)
						{
							if (pfi.Labels?.Any(x => x.Guid == label.Guid) == true)
							{
								// Returns a copy of the owning category whose Labels contains only
								// this label.
								LabelCategory labelCategoryfound = GetLabelCategoriesFromLabels(new List<Label>() { label })?.FirstOrDefault();

								if (labelCategoryfound != null)
								{
									labelCategoriesListToberemoved.Add(labelCategoryfound);
								}
							}
						}
						else
						{
							if (pfi.Labels?.Any(x => x.Guid == label.Guid) != true)
							{
								LabelCategory labelCategoryfound = GetLabelCategoriesFromLabels(new List<Label>() { label })?.FirstOrDefault();

								if (labelCategoryfound != null)
								{
									labelCategoriesListToBeadded.Add(labelCategoryfound);

								}
							}
						}

						// Taken from the license info for each item; only the user name is sent in
						// the request.
						string companyId = SoapApplication.LicenseInfo.CompanyId;
						string userName = SoapApplication.LicenseInfo.UserName;
						bool successfull = false;

						// Group items are addressed by their group GUID and not by a project GUID.
						if (pfi.IsGroup)
						{
							List<RequestOptionsAddOrRemoveLabelToProjectOrGroup> requestOptionsAddOrRemoveLabelToProjectOrGroups = new List<RequestOptionsAddOrRemoveLabelToProjectOrGroup>()
							{
								new RequestOptionsAddOrRemoveLabelToProjectOrGroup()
								{
									ProjectGroupGuid = pfi.ProjectFeedInfo.GroupGuid,
									Username = userName,
									RemovedTagValues= labelCategoriesListToberemoved,
									AddedTagValues = labelCategoriesListToBeadded
								}
							};

							// Waits synchronously; the change counts as successful only when the
							// result is true.
							successfull = MelreNixAppHelper.Instance.AddOrRemoveLabelToMultipleProjectOrGroupAsync(requestOptionsAddOrRemoveLabelToProjectOrGroups).ConfigureAwait(false).GetAwaiter().GetResult() == true;
						}
						else
						{
							// Child projects take their GUID from ProjectInfo instead of the
							// feed's project.
							string projectCookieGuid = pfi?.ProjectFeedInfo?.Project?.ProjectCookieGuid;

							if (pfi.IsChildProject)
							{
								string projectgroupGuid = pfi?.ProjectInfo?.GroupInfo?.GroupGuid;
								projectCookieGuid = pfi?.ProjectInfo?.ProjectCookieGuid;
							}

							List<RequestOptionsAddOrRemoveLabelToProjectOrGroup> requestOptionsAddOrRemoveLabelToProjectOrGroups = new List<RequestOptionsAddOrRemoveLabelToProjectOrGroup>()
							{
								new RequestOptionsAddOrRemoveLabelToProjectOrGroup()
								{
									ProjectGuid = projectCookieGuid,
									Username = userName,
									RemovedTagValues= labelCategoriesListToberemoved,
									AddedTagValues = labelCategoriesListToBeadded
								}
							};
							successfull = MelreNixAppHelper.Instance.AddOrRemoveLabelToMultipleProjectOrGroupAsync(requestOptionsAddOrRemoveLabelToProjectOrGroups).ConfigureAwait(false).GetAwaiter().GetResult() == true;
						}

						// Local state is updated only after the service confirms the change, so a
						// failed request leaves this item's labels as they were.
						if (successfull)
						{
							List<Label> addedLabelList = new List<Label>();
							List<Label> removedLabelList = new List<Label>();

							if (tobeRemoved)
							{
								removedLabelList = new List<Label>()
								{
										label
								};
							}
							else
							{
								addedLabelList = new List<Label>()
								{
										label
								};
							}


							// Adjusts usage counts on the label objects cached by
							// LabelManagerHelper, which are shared with the rest of the program.
							UpdateLabelUsageCountInLocalList(addedLabelList, false);
							UpdateLabelUsageCountInLocalList(removedLabelList, true);
							var oriLabels = pfi.Labels?.ToList();
							// Builds the item's new label list from its current labels plus the
							// change.
							var newLabels = GetUpdatedLabelListByGivingAddedAndRemovedLabelsList(oriLabels, addedLabelList, removedLabelList);
							// Regroups the new labels into applied categories in the tag format
							// the models store.
							var listAppliedCategory = new List<AppliedLabelCategory>(GetAppliedCategoriesFromLabels(newLabels));
							// Writes the tags to the model that matches the item kind. Individual
							// projects also reload their master copy through ProjectsViewModel.
							if (pfi.IsIndividualProject)
							{
								pfi.ProjectFeedInfo.Project.Tags = new List<AppliedLabelCategory>(listAppliedCategory);
								pfi.RefreshProperty(nameof(pfi.Tags));
								//reload tags for master project
								_projectViewModel.GetSingleProjectOrTemplateFromMasterUsingProjectGuidForEditTagPopupUsage(pfi.ProjectFeedInfo.Project.ProjectCookieGuid);


							}
							else if (pfi.IsGroup)
							{
								pfi.ProjectFeedInfo.ProjectGroup.Tags = new List<AppliedLabelCategory>(listAppliedCategory);

							}
							else if (pfi.IsChildProject)
							{
								pfi.ProjectInfo.Tags = new List<AppliedLabelCategory>(listAppliedCategory);

							}

							// PrepareLabels rebuilds the item's labels from the new tags;
							// assigning a new collection afterwards hands bindings a different
							// instance.
							pfi.PrepareLabels();
							pfi.RefreshProperty(nameof(pfi.Labels));


							if (pfi.Labels != null)
							{
								pfi.Labels = new ObservableCollection<Label>(pfi.Labels);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Changes the counts in place on the cached labels, matched by Guid. A removal decrements
		/// only counts above zero, so 1 becomes 0 and 0 stays 0. An addition turns 3 into 4 and a
		/// null count into 0.
		/// </summary>
		public void UpdateLabelUsageCountInLocalList(List<Label> modifiedLabels, bool tobeRemovedLabels = false)
		{
			if (modifiedLabels == null || !modifiedLabels.Any()) return;

			foreach (var label in modifiedLabels)
			{
				// Get the original label
				var originalLabel = LabelManagerHelper.Instance?.AllProjectLabelCategories?
					.SelectMany(cat => cat.Labels ?? new List<Label>())
					.FirstOrDefault(lbl => lbl.Guid == label.Guid);

				if (tobeRemovedLabels)
				{
					if (originalLabel != null)
					{
						if (originalLabel.UsageCount != null && originalLabel.UsageCount > 0)
						{
							originalLabel.UsageCount -= 1;
						}
					}
				}
				else
				{
					if (originalLabel != null)
					{
						if (originalLabel.UsageCount != null)
						{
							originalLabel.UsageCount += 1;
						}
						else if (originalLabel != null && originalLabel.UsageCount == null)
						{
							originalLabel.UsageCount = 0;
						}
					}
				}
			}
		}
		/// <summary>
		/// Matches labels by (category Guid, name) rather than by label Guid, with null parts
		/// treated as empty. Removals are applied before additions, and additions skip keys already
		/// present. For example, [c1/A, c1/B] with c1/A removed and c1/B and c2/C added gives
		/// [c1/B, c2/C]. Both kept and added labels are DeepCopy results.
		/// </summary>
		public List<Label> GetUpdatedLabelListByGivingAddedAndRemovedLabelsList(List<Label> originalLabels, List<Label> newLabelsToAdd, List<Label> labelsToRemove)
		{
			// Initialize lists if they're null
			if (originalLabels == null) originalLabels = new List<Label>();
			if (newLabelsToAdd == null) newLabelsToAdd = new List<Label>();
			if (labelsToRemove == null) labelsToRemove = new List<Label>();

			// Start with a copy of the original labels
			var updatedLabels = new List<Label>(originalLabels.Select(x => x.DeepCopy()));

			// Remove labels that should be removed
			if (labelsToRemove.Any())
			{
				// Key set for the labels to remove.
				var removeKeys = new HashSet<(string CategoryGuid, string Name)>();

				foreach (var labelToRemove in labelsToRemove)
				{
					var key = (labelToRemove.LabelCategoryGuid ?? string.Empty, labelToRemove.Name ?? string.Empty);
					removeKeys.Add(key);
				}

				updatedLabels = updatedLabels.Where(label =>
				{
					var key = (label.LabelCategoryGuid ?? string.Empty, label.Name ?? string.Empty);
					return !removeKeys.Contains(key);
				}).ToList();
			}

			// Add new labels that don't already exist
			if (newLabelsToAdd.Any())
			{
				// Seeded with the labels left after removal, so an addition never duplicates one
				// of them or an earlier addition.
				var existingKeys = new HashSet<(string CategoryGuid, string Name)>();

				// Track existing labels by category and name
				foreach (var label in updatedLabels)
				{
					var key = (label.LabelCategoryGuid ?? string.Empty, label.Name ?? string.Empty);
					existingKeys.Add(key);
				}

				// Add new labels that don't conflict
				foreach (var newLabel in newLabelsToAdd)
				{
					var key = (newLabel.LabelCategoryGuid ?? string.Empty, newLabel.Name ?? string.Empty);

					if (!existingKeys.Contains(key))
					{
						updatedLabels.Add(newLabel.DeepCopy());
						existingKeys.Add(key); // Track newly added
					}
				}
			}

			return updatedLabels;
		}
		/// <summary>
		/// Fills in a missing LabelCategoryGuid on the passed labels in place, using the cached
		/// label with the same Guid. It then groups the labels by category. Labels with no category
		/// Guid, labels with no Guid, and groups whose category name cannot be found are all left
		/// out.
		/// </summary>
		public List<AppliedLabelCategory> GetAppliedCategoriesFromLabels(List<Label> labels)
		{
			if (labels == null || !labels.Any())
				return new List<AppliedLabelCategory>();

			// First, find and assign LabelCategoryGuid for any labels that don't have it
			foreach (var label in labels.Where(l => string.IsNullOrEmpty(l.LabelCategoryGuid) && !string.IsNullOrEmpty(l.Guid)))
			{
				// Looks up the cached label with the same Guid to borrow its category Guid.
				var originalLabel = LabelManagerHelper.Instance?.AllProjectLabelCategories?
					.SelectMany(cat => cat.Labels ?? new List<Label>())
					.FirstOrDefault(lbl => lbl.Guid == label.Guid);

				if (originalLabel != null)
				{
					label.LabelCategoryGuid = originalLabel.LabelCategoryGuid;
				}
			}

			// Group labels by category Guid
			var groupedByCategoryGuid = labels
				.Where(label => !string.IsNullOrEmpty(label.LabelCategoryGuid))
				.GroupBy(label => label.LabelCategoryGuid)
				.ToList();

			var appliedCategories = new List<AppliedLabelCategory>();

			foreach (var categoryGroup in groupedByCategoryGuid)
			{
				// Category Guid shared by every label in this group.
				string categoryGuid = categoryGroup.Key;
				var labelsInCategory = categoryGroup.ToList();

				// Get category name from LabelManagerHelper
				string categoryName = LabelManagerHelper.Instance?.AllProjectLabelCategories?
					.FirstOrDefault(x => x.Guid == categoryGuid)?.Name;

				// Convert labels to AppliedLabels format
				var appliedLabels = labelsInCategory
					.Where(label => !string.IsNullOrEmpty(label.Guid))
					.Select(label => new AppliedLabels
					{
						LabelGuid = label.Guid,
						LabelName = label.Name ?? string.Empty
					})
					.ToList();

				// Groups whose category is not in the cache, or has an empty name, are dropped.
				if (!string.IsNullOrEmpty(categoryName))
				{
					// Create AppliedLabelCategory
					var appliedCategory = new AppliedLabelCategory
					{
						CategoryGuid = categoryGuid,
						CategoryName = categoryName,
						Labels = appliedLabels
					};

					// Categories whose default flag is true or null, or that cannot be found, sort
					// first; within each part they are ordered by name.
					appliedCategories.Add(appliedCategory);
				}
			}

			// Sort by category type, then alphabetically by category name
			return appliedCategories.OrderBy(x => LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(t => t.Guid == x.CategoryGuid)?.IsDefaultCategory == false).ThenBy(x => x.CategoryName).ToList();
		}
		/// <summary>
		/// Fills in a missing LabelCategoryGuid from the cached category that contains a label with
		/// the same Guid. It then returns one DeepCopy per category, with Labels replaced by the
		/// passed labels of that category. Categories that cannot be found are dropped.
		/// </summary>
		private List<LabelCategory> GetLabelCategoriesFromLabels(List<Label> labels)
		{
			if (labels == null || !labels.Any())
				return new List<LabelCategory>();

			// First, find and assign LabelCategoryGuid for any labels that don't have it
			foreach (var label in labels.Where(l => string.IsNullOrEmpty(l.LabelCategoryGuid) && !string.IsNullOrEmpty(l.Guid)))
			{
				// Finds the cached category holding a label with the same Guid, and uses that
				// category's own Guid.
				var originalLabel = LabelManagerHelper.Instance?.AllProjectLabelCategories?
					.FirstOrDefault(cat => cat.Labels?.Any(lbl => lbl.Guid == label.Guid) == true);

				if (originalLabel != null)
				{
					label.LabelCategoryGuid = originalLabel.Guid;
				}
			}

			// Group labels by category Guid
			var groupedByCategoryGuid = labels
				.Where(label => !string.IsNullOrEmpty(label.LabelCategoryGuid))
				.GroupBy(label => label.LabelCategoryGuid)
				.ToList();

			var appliedCategories = new List<LabelCategory>();

			foreach (var categoryGroup in groupedByCategoryGuid)
			{
				string categoryGuid = categoryGroup.Key;
				var labelsInCategory = categoryGroup.ToList();

				// Create new LabelCategory with only the filtered labels
				var originalCategory = LabelManagerHelper.Instance?.AllProjectLabelCategories?
					.FirstOrDefault(x => x.Guid == categoryGuid);

				if (originalCategory != null)
				{
					// The copy keeps the category's other settings, and only its Labels list is
					// replaced.
					var appliedCategory = originalCategory.DeepCopy();
					// Keep only the filtered labels for this category
					appliedCategory.Labels = new List<Label>(labelsInCategory);
					// The result is sorted with default categories first and null flags counted as
					// not default, then by name.
					appliedCategories.Add(appliedCategory);
				}
			}

			// Sort by category type, then alphabetically by category name
			return appliedCategories.OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault())
				.ThenBy(x => x.Name).ToList();
		}

		#region Selection State Managment
		/// <summary>
		/// Counts how many items carry each label Guid and compares the count with the number of
		/// items passed in. For example, with 3 items a label on all 3 becomes true, on 1 becomes
		/// null, and on none is left out, which callers read as false. The total also includes null
		/// items, and a Guid listed twice on one item is counted twice.
		/// </summary>
		private Dictionary<string, bool?> GetAggregatedLabelsWithSelectionStates(List<ProjectFeedHierarchyItem> projectFeedHierarchyItems)
		{
			var labelSelectionStates = new Dictionary<string, bool?>();

			if (projectFeedHierarchyItems == null || !projectFeedHierarchyItems.Any())
				return labelSelectionStates;

			// Count occurrences of each label GUID
			var labelCounts = new Dictionary<string, int>();
			// Denominator for the all-items check.
			int totalSelectedProjects = projectFeedHierarchyItems.Count;

			foreach (var item in projectFeedHierarchyItems.Where(i => i != null))
			{
				if (item.Labels != null)
				{
					foreach (var label in item.Labels.Where(l => l != null))
					{
						if (!string.IsNullOrEmpty(label.Guid))
						{
							if (!labelCounts.ContainsKey(label.Guid))
							{
								labelCounts[label.Guid] = 0;
							}

							labelCounts[label.Guid]++;
						}
					}
				}
			}

			// Determine selection state based on count vs total
			foreach (var labelCount in labelCounts)
			{
				string labelGuid = labelCount.Key;
				int countFound = labelCount.Value;

				// Only an exact match with the total gives true.
				if (countFound == totalSelectedProjects)
				{
					// All projects have this label = checked (true)
					labelSelectionStates[labelGuid] = true;
				}
				else if (countFound > 0)
				{
					// Some projects have this label = indeterminate (null)
					labelSelectionStates[labelGuid] = null;
				}
				// If countFound == 0, label not included (will default to false)
			}

			return labelSelectionStates;
		}
		#endregion
		#endregion
		#region Other Methods
		/// <summary>
		/// Opens the label manager as a modal window owned by the projects window, centred on the
		/// screen; the call returns only after the window closes.
		/// </summary>
		private void OpenLabelManager(object obj)
		{
			LabelManagerView view2 = new LabelManagerView();
			LabelManagerViewModel labelManagerViewModel = new LabelManagerViewModel(view2);

			view2.DataContext = labelManagerViewModel;
			view2.Owner = _projectViewModel?.AssociatedWindow.GetWindow();
			view2.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			view2.ShowDialog();

		}

		private void AddNewLabel()
		{
			// Creates a label named after the current search text. Both items of the returned
			// tuple must be non-null before the label is assigned.
			var addNewLabelTibblewTuple = LabelManagerHelper.AddNewLabel(SearchLabelText, null);
			if (addNewLabelTibblewTuple.Item1 != null && addNewLabelTibblewTuple.Item2 != null)
			{
				var labelData1 = addNewLabelTibblewTuple.Item1;

				// Looks up the new label in the shared cache by its Guid, so the cached object is
				// what gets assigned.
				var firstLabel = LabelManagerHelper.Instance?.AllProjectLabelCategories?
				.SelectMany(cat => cat.Labels ?? new List<Label>())
				.FirstOrDefault(lbl => lbl.Guid == labelData1.Guid);

				if (firstLabel != null)
				{
					// Adds the label to every selected non-group project through the same path as
					// ticking an unselected label.
					AssignDeassignLabelToSelectedProjects(firstLabel);
				}
			}
		}
		#endregion
	}
}
