/*
 * Loads the project's label categories and cloud shared parameters, and builds the sorted
 * observable lists that the category tree view and the label-view category combo box bind to. It
 * also filters those lists by search text, creates labels and categories, selects a new category
 * in the tree view, and opens the popup for adding uncategorized labels. The awaited cloud calls
 * resume off the UI thread, so every change to bound collections or properties goes through
 * _view.Dispatcher. AllProjectLabelCategoryList is the shared state: loading rebuilds it, creation
 * re-sorts it in place, and searching and selection read it. Search input is debounced with
 * _debounceTimerForSearchText, and UpdateSearchTextAsync applies the filter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json;
using Soap.CustomControls;
using Soap.Events.Labels;
using Soap.Extensions;
using Soap.Labels.UI.CreateNewCategory;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using Label = Soap.Models.Label;
using Color = System.Windows.Media.Color;

namespace Soap.Labels.UI
{
    public partial class LabelManagerViewModel : NotifyPropertyBase
    {
        #region Private Methods

        #region fillAllProjectsLabelCategoriesAsync

        /// <summary>
        /// Because the awaited call uses ConfigureAwait(false), everything after it may run on a
        /// pool thread, which is why all UI-facing work below is wrapped in a single
        /// Dispatcher.Invoke. The outer finally hides the progress bar whether loading completes or
        /// rethrows.
        /// </summary>
        private async Task fillAllProjectsLabelCategoriesAsync()
        {
            try
            {
                try
                {
                    var allSharedParameterList = await MelreNixAppHelper.Instance.GetLinkableCloudSharedParametersForCategoryAsync().ConfigureAwait(false);
                    #region All Categories getting mapped with Labels

                    // _sharedParameterList is replaced only when the service returns a non-empty
                    // list, so a null or empty result keeps whatever list was there before.
                    if (allSharedParameterList is not null && allSharedParameterList.Any())
                    {
                        _sharedParameterList = new List<CloudProperty>(allSharedParameterList);
                    }
                    var allCategoriesList = LabelManagerHelper.Instance?.AllProjectLabelCategories;

                    // Falling back to an empty list means the UI still gets empty collections plus
                    // the dummy combo entry instead of failing on null.
                    var projectLabelCategoriesList = allCategoriesList ?? new List<LabelCategory>();
                    if (projectLabelCategoriesList is not null && projectLabelCategoriesList.Any())
                    {
                        // Sorting on the negated default flag puts the default category first,
                        // because false orders before true; names then order the rest. For
                        // example, default "Uncategorized" with "Beta" and "Alpha" becomes
                        // Uncategorized, Alpha, Beta.
                        projectLabelCategoriesList = projectLabelCategoriesList
                            .OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault())
                            .ThenBy(x => x.Name)
                            .ToList();

                    }

                    _view.Dispatcher.Invoke(() =>
                    {
                        // True only when exactly one category exists, it is the default one, and
                        // it has no labels; a labelled default category or any second category
                        // makes it false.
                        if (projectLabelCategoriesList.Count == 1 && projectLabelCategoriesList[0].IsDefaultCategory.GetValueOrDefault() && (projectLabelCategoriesList[0].Labels == null || !projectLabelCategoriesList[0].Labels.Any()))
                        {
                            IsThereIsOnlyDefaultCategory = true;
                        }
                        else
                        {
                            IsThereIsOnlyDefaultCategory = false;
                        }
                        foreach (var labelCategory in projectLabelCategoriesList)
                        {
                            // A whitespace-only SharedParameterGuid counts as not shared here.
                            if (!String.IsNullOrEmpty(labelCategory.SharedParameterGuid) && !string.IsNullOrWhiteSpace(labelCategory.SharedParameterGuid))
                            {
                                labelCategory.IsSharedParameter = true;
                            }
                            else
                            {
                                labelCategory.IsSharedParameter = false;
                            }

                            if (labelCategory.Labels?.Any() == true)
                            {
                                // Each label is rebuilt as a new Label that carries its owning
                                // category's Name and Guid, and labels are sorted by name. An
                                // empty label Color inherits the category Color. Any Label
                                // property not listed in the initializer takes its default on the
                                // new object.
                                labelCategory.Labels = labelCategory.Labels.Select(x => new Label
                                { 
                                    Id = x.Id,
                                    CategoryName = labelCategory.Name,
                                    LabelCategoryId = x.LabelCategoryId, 
                                    Name = x.Name,
                                    UsageCount = x.UsageCount,
                                    CreatedByName = x.CreatedByName,
                                    CreatedDate = x.CreatedDate,
                                    ModifiedByName = x.ModifiedByName,
                                    ModifiedDate = x.ModifiedDate,
                                    Guid = x.Guid,
                                    Color = (!string.IsNullOrEmpty(x.Color) && !string.IsNullOrEmpty(x.Color)) ? x.Color : labelCategory.Color,
                                    IsSharedParameter = !string.IsNullOrEmpty(labelCategory.SharedParameterGuid),
                                    Description = x.Description,
                                    CategoryGuid = labelCategory.Guid,
                                    IsColorOverridden = x.IsColorOverridden,
                                }).OrderBy(x => x.Name).ToList();

                                // Built from the already sorted Labels, so the names line up index
                                // for index with the label objects.
                                labelCategory.LabelsStringValues = labelCategory.Labels.Select(x => x.Name).ToList();
                            }

                            if (!string.IsNullOrEmpty(labelCategory.SharedParameterGuid) && !string.IsNullOrWhiteSpace(labelCategory.SharedParameterGuid))
                            {
                                // The lookup runs only when no SharedParameter is set yet, so a
                                // category that already has a linked parameter is never
                                // overwritten here.
                                if (labelCategory.SharedParameter == null)
                                {
                                    // This lookup reads allSharedParameterList directly, not
                                    // _sharedParameterList. If the service returned null, no
                                    // parameter is resolved and the category is left unlinked.
                                    var filteredSharedPropertyList = allSharedParameterList?.Where(x => x.ParameterDetails.GuardianParameterDefinition.GuardianParameterGuid == labelCategory.SharedParameterGuid).Select(x => x.ParameterDetails.GuardianParameterDefinition).FirstOrDefault();
                                    // FirstOrDefault returns null when no cloud parameter has a
                                    // matching guid, and the category then stays without a
                                    // SharedParameter.
                                    if (filteredSharedPropertyList is not null)
                                    {
                                        // Only guids longer than 4 characters are shortened. For
                                        // example, "9f2c-77ab" becomes "..." plus its last 4
                                        // characters, "...77ab"; a guid of 4 or fewer characters
                                        // is shown as it is.
                                        var numberOfCharactersToShow = 4;
                                        labelCategory.SharedParameter = filteredSharedPropertyList;

                                        // Create a shortened version for display
                                        labelCategory.SharedParameter.GuardianParameterGuidShort =
                                            !string.IsNullOrEmpty(labelCategory.SharedParameter.GuardianParameterGuid) && !string.IsNullOrWhiteSpace(labelCategory.SharedParameter.GuardianParameterGuid) && labelCategory.SharedParameter.GuardianParameterGuid.Length > numberOfCharactersToShow
                                                ? "..." + labelCategory.SharedParameter.GuardianParameterGuid?.Substring(Math.Max(0, labelCategory.SharedParameter.GuardianParameterGuid.Length - numberOfCharactersToShow))
                                                : labelCategory.SharedParameter.GuardianParameterGuid;

                                        if (labelCategory.Labels?.Any() == true)
                                        {
                                            // This runs only after a parameter has been resolved.
                                            // It marks every label shared and copies the parameter
                                            // name, or an empty string when the name is missing.
                                            foreach (var label in labelCategory.Labels)
                                            {
                                                label.IsSharedParameter = true;
                                                label.SharedParameterName = (labelCategory.SharedParameter != null && !string.IsNullOrEmpty(labelCategory.SharedParameter.Name)) ? labelCategory.SharedParameter.Name : "";
                                            }
                                        }
                                    }
                                }
                            }

                            // New categories in CreateNewLabelCategory attach the same handler.
                            labelCategory.PropertyChanged += ProjectLabelCategory_PropertyChanged;
                        }

                        // Uses the same default-first, then name order as the other lists, so
                        // creation and loading place categories identically. Assigning a new
                        // collection replaces the bound list as a whole.
                        AllProjectLabelCategoryList = new ObservableCollection<LabelCategory>(
                            projectLabelCategoriesList
                            .OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault())
                            .ThenBy(x => x.Name)
                            .ToList()
                        );

                        // Every category's visible-label state is initialised after the collection
                        // exists and before any search is applied to it.
                        foreach (var item in AllProjectLabelCategoryList )
                        {
                            item.InitializeVisibleValues();
                        }

                        // Only categories without a shared-parameter guid can be picked in the
                        // label view. The dummy entry is appended after sorting so it always stays
                        // last.
                        NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(
                           AllProjectLabelCategoryList
                           .Where(x => string.IsNullOrEmpty(x.SharedParameterGuid))
                           .OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault())
                           .ThenBy(x => x.Name)
                           .ToList()
                        );
                        NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });

                    });

                    #endregion
                }
                catch (Exception ex)
                {

                    throw;
                }
                return;

            }
            finally
            {
                // Runs on the dispatcher because the method may have resumed on a background
                // thread.
                _view.Dispatcher.Invoke(() =>
                {
                    ProgressbarVisibility = Visibility.Collapsed;
                });
            }
        }
        private void ProjectLabelCategory_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(LabelCategory.Name))
            {
                
            }
        }
        #endregion

        #region searchTextChangedAsync

        /// <summary>
        /// Stopping and then starting the timer resets its interval. Rapid calls, such as one per
        /// keystroke, keep pushing the next tick back, so only the last call in a burst lets the
        /// interval elapse.
        /// </summary>
        private async Task searchTextChangedAsync()
        {
            _debounceTimerForSearchText.Stop();
            _debounceTimerForSearchText.Start();
        }

        #endregion

        #region UpdateSearchTextAsync

        /// <summary>
        /// The timer is stopped first so that a pending debounce tick does not repeat the search
        /// after a direct call. Nothing happens when there is no view, and all category updates run
        /// on the dispatcher.
        /// </summary>
        private async Task UpdateSearchTextAsync(bool refreshCollection = false)
        {
            _debounceTimerForSearchText.Stop();

            if (_view == null)
                return;

            _view.Dispatcher.Invoke(() =>
            {
                // With empty search text, each category that has labels collapses back to showing
                // 6 labels from its full list, which is why null is passed. Categories with no
                // labels are left as they are.
                if (string.IsNullOrEmpty(SearchText))
                {
                    foreach (var cat in AllProjectLabelCategoryList)
                    {
                        if (cat?.Labels != null && cat.Labels.Any())
                        {
                            cat.IsExpandedForValues = false;
                            cat.LabelDisplayLimit = 6;
                            cat.UpdateVisibleLabels(null, false);
                        }
                    }
                }
                else
                {
                    // Matching is a case-insensitive substring test. A category whose name matches
                    // shows all its labels; otherwise only matching labels are shown. For example,
                    // searching "pipe" in category "Walls" with labels "Pipe sleeve" and "Brick"
                    // shows only "Pipe sleeve" with a limit of 1, and a category with no match
                    // gets an empty list and a limit of 0.
                    IsExpandAll = true;
                    foreach (var cat in AllProjectLabelCategoryList)
                    {
                        if (cat?.Labels != null && cat.Labels.Any())
                        {
                            if (!string.IsNullOrEmpty(cat.Name) &&
                                cat.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                cat.IsExpandedForValues = true;
                                cat.LabelDisplayLimit = cat.Labels.Count;
                                cat.UpdateVisibleLabels(null, false);
                            }
                            else
                            {
                                var filtered = cat.Labels
                                    .Where(l => !string.IsNullOrEmpty(l.Name) &&
                                                l.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                                    .ToList();

                                cat.IsExpandedForValues = true;
                                cat.LabelDisplayLimit = filtered.Count;
                                cat.UpdateVisibleLabels(filtered, true);
                            }
                        }
                    }
                }

                // The collection view is refreshed only on request; a refresh re-applies the
                // view's filter and sort.
                if (refreshCollection)
                {
                    _projectLabelCategoryCollectionView?.Refresh();
                }
            });
        }

        #endregion

        #region loadAddMenuOptions
        /// <summary>
        /// Each call appends three entries, in this order, to AddMenuOptions, and none of them
        /// shows a manage button.
        /// </summary>
        private void loadAddMenuOptions()
        {
            MenuItemMetaData menuItemForNewLabelCategory = new MenuItemMetaData() { Caption = "Label Category", Command = NewLabelCategoryCommand, ManageButtonVisibility = Visibility.Collapsed };
            AddMenuOptions.Add(menuItemForNewLabelCategory);

            MenuItemMetaData menuItemForNewLabel = new MenuItemMetaData() { Caption = "Label", Command = AddLabelCommand, ManageButtonVisibility = Visibility.Collapsed };
            AddMenuOptions.Add(menuItemForNewLabel);

            MenuItemMetaData menuItemForBulkCreateLabels = new MenuItemMetaData() { Caption = "Bulk Create Labels", Command = BulkCreateLabelsCommand, ManageButtonVisibility = Visibility.Collapsed };
            AddMenuOptions.Add(menuItemForBulkCreateLabels);
        }
        #endregion

        #region AddLabel
        /// <summary>
        /// A bool command parameter is read as the skip-expand flag; null or any other type means
        /// false. AddNewLabelFromLabelListOfCategoryView passes false.
        /// </summary>
        private void AddLabel(object obj)
        {
            var isSkipExpand = false;
            if (obj is bool skipExpand)
                isSkipExpand = skipExpand;

            // The helper returns a pair of labels, and this continues only when both are non-null.
            // The local newLabel then takes Id and Guid from oldLabel so it has the same identity
            // as the label that was added.
            var result = LabelManagerHelper.AddNewLabel(proposedLabelName: null, defaultCategory: SelectedLabelCategory);
            if (result.oldLabel is not null && result.newLabel is not null)
            {
                var newLabel = result.newLabel;
                var addedNewLabel = result.oldLabel;

                newLabel.Id = addedNewLabel.Id;
                newLabel.Guid = addedNewLabel.Guid;

                // GetValueOrDefault passes 0 as the target category id when the new label has no
                // category id.
                MoveLabelsToAnotherCategoryInLocalAndInUI(newLabel.LabelCategoryId.GetValueOrDefault(), 0, new List<Label> { newLabel }, isSkipExpand);

                // Selection is restored only when expansion is skipped or nothing is selected in
                // the tree view.
                var isCategorySelectedInTreeView = _view.ProjectLabelCatTreeview.SelectedItem != null;
                if (isSkipExpand || !isCategorySelectedInTreeView)
                {

                    _view.Dispatcher.Invoke(() =>
                    {
                    });

                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        _view.Dispatcher.Invoke(() =>
                        {
                        });
                    }

                    // Background priority queues the restore behind pending higher-priority
                    // dispatcher work such as layout, so it runs after the move has updated the
                    // tree.
                    _view.Dispatcher.BeginInvoke(() =>
                    {
                        RestoreTreeViewSelection(SelectedLabel);
                    }, DispatcherPriority.Background);
                }
            }
        }
        #endregion

        #region BulkCreateLabels
        private void BulkCreateLabels(object obj)
        {

        }
        #endregion
      
        #region NewLabelCategory

        private void NewLabelCategory(object obj)
        {
            CreateNewLabelCategory();
        }

        #endregion

        #region AddInCategoryCommandExecute

        /// <summary>
        /// Shows the modal create dialog, seeded with the existing category names in sorted order,
        /// and creates the category through the cloud service. It returns the new category, or null
        /// when the dialog is cancelled or the service returns null.
        /// </summary>
        public Models.LabelCategory CreateNewLabelCategory(bool selectNewCategoryInTreeview = true)
        {
            Models.LabelCategory newLabelCategory;
            CreateNewCategoryView createNewCategoryView = new(null);

            #region LabelViewmodel

            CreateNewCategoryViewModel createNewCategoryViewModel =
                new CreateNewCategoryViewModel(createNewCategoryView,
                                               LabelManagerHelper.Instance?.AllProjectLabelCategories?.Select(x => x.Name).OrderBy(x => x).ToList());
            createNewCategoryView.DataContext = createNewCategoryViewModel;
            createNewCategoryView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            #endregion
            // ShowDialog returns a nullable bool, and GetValueOrDefault treats null the same as
            // cancel.
            if (createNewCategoryView.ShowDialog().GetValueOrDefault())
            {
                #region AddNewCategory

                // The name is trimmed, the description is trimmed only when present, and every
                // category created here gets the Project type string.
                var categoryToCreate = new Models.LabelCategory()
                {
                    Name = createNewCategoryViewModel.CategoryName.Trim(),
                    Color = createNewCategoryViewModel.SelectedColor,
                    Description = createNewCategoryViewModel.CategoryDescription?.Trim(),
                    Type = LabelType.Project.ToString(),
                };

                // GetResult waits synchronously on the calling thread until the service call
                // finishes. ConfigureAwait(false) keeps the continuation from being posted back to
                // the captured context.
                newLabelCategory = MelreNixAppHelper.Instance.AddNewCategoryAsync(categoryToCreate).ConfigureAwait(false).GetAwaiter().GetResult();
                if (newLabelCategory is not null)
                {
                    // Add the label category to the LabelCategories list
                    newLabelCategory.Labels = new List<Label>();
                    // The empty lists make the new category look like a loaded category with no
                    // labels, matching what the load path produces.
                    newLabelCategory.LabelsStringValues = new List<string>();
                    newLabelCategory.IsSharedParameter = !string.IsNullOrEmpty(newLabelCategory.SharedParameterGuid);
                    newLabelCategory.InitializeVisibleValues();
                    newLabelCategory.PropertyChanged += ProjectLabelCategory_PropertyChanged;
                    // Adding the category to the helper's list means the next create dialog
                    // receives its name among the existing names.
                    LabelManagerHelper.Instance?.AllProjectLabelCategories?.Add(newLabelCategory);

                    _view.Dispatcher.Invoke(() =>
                    {
                        // The category is added, the list is sorted with the same key as the load
                        // path, and then the same collection instance is cleared and refilled.
                        // Bindings keep pointing at one collection, instead of a newly assigned
                        // one as in the load path.
                        AllProjectLabelCategoryList.Add(newLabelCategory);
                        var categoryListSortedByName = AllProjectLabelCategoryList
                            .OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault())
                            .ThenBy(x => x.Name)
                            .ToList();
                        AllProjectLabelCategoryList.Clear();

                        foreach (var category in categoryListSortedByName)
                            AllProjectLabelCategoryList.Add(category);
                        // Re-applies the current search so the new category gets the same
                        // collapsed or filtered state as the others. It is not awaited, and
                        // because this already runs on the UI thread, its own Dispatcher.Invoke
                        // executes inline.
                        UpdateSearchTextAsync();

                        // The combo box list is rebuilt, with its trailing dummy entry, only when
                        // the new category is not linked to a shared parameter.
                        if (string.IsNullOrEmpty(newLabelCategory.SharedParameterGuid))
                        {
                            NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(
                           AllProjectLabelCategoryList
                           .Where(x => string.IsNullOrEmpty(x.SharedParameterGuid))
                           .OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault())
                           .ThenBy(x => x.Name)
                           .ToList()
                       );
                            NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });
                        }
                        if (selectNewCategoryInTreeview)
                        {
                            SelectNewlyCreatedCategoryInTreeView(newLabelCategory);
                        }
                    });

                    // Publish the event
                    LabelManagerHelper.Instance.PublishLabelCategoryUpdated(newLabelCategory, LabelCategoryUpdateType.Created);

                    // The update event is published only after the UI collections have changed,
                    // and only when creation succeeded.
                    return newLabelCategory;
                }

                #endregion
            }

            return null;
        }

        // This to select the created new category in the tree view
        private void SelectNewlyCreatedCategoryInTreeView(LabelCategory? newCategory)
        {
            // A null category returns at once and schedules nothing.
            if (newCategory == null)
            {
                return;
            }

            try
            {
                // Background priority lets the tree view generate containers for the new item
                // before the first attempt looks for it.
                _view.Dispatcher.BeginInvoke(
                    new Action(() => TrySelectTreeViewCategory(newCategory, 0)),
                    DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes up to 5 attempts (0 to 4), each rescheduled at Background priority. It matches the
        /// category by Id or by Guid and looks for its container in the tree. When the item is not
        /// found, attempt 4 schedules attempt 5, which returns immediately. When an exception is
        /// thrown, a retry is scheduled only if the attempt number is below 4.
        /// </summary>
        private void TrySelectTreeViewCategory(LabelCategory categoryToSelect, int attempt)
        {
            if (attempt >= 5)
            {
                return;
            }

            try
            {
                // Force layout update to ensure visual tree is current
                _view.ProjectLabelCatTreeview.UpdateLayout();

                // Find the category in our collection first
                var category = AllProjectLabelCategoryList?.FirstOrDefault(c =>
                    (c.Id == categoryToSelect.Id) || (c.Guid == categoryToSelect.Guid));

                if (category != null)
                {
                    var treeViewItem = FindTreeViewItemRecursive(_view.ProjectLabelCatTreeview, category);

                    if (treeViewItem != null)
                    {
                        // Selecting the container and bringing it into view happens before the
                        // view model property is synced.
                        treeViewItem.IsSelected = true;
                        treeViewItem.BringIntoView();

                        // Sync the view model property WITHOUT triggering the setter logic
                        // (which would cause another unnecessary search and filter refresh)
                        _isUpdatingCategorySelection = true;
                        try
                        {
                            SelectedLabelCategory = category;
                        }
                        finally
                        {
                            // Clearing the flag in finally keeps an exception in the setter from
                            // leaving later selections suppressed.
                            _isUpdatingCategorySelection = false;
                        }

                        return; // Successfully selected
                    }
                }

                // If not found, try again after a short delay
                _view.Dispatcher.BeginInvoke(
                    new Action(() => TrySelectTreeViewCategory(categoryToSelect, attempt + 1)),
                    DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                // On exception, try again if we haven't exhausted attempts
                if (attempt < 4)
                {
                    _view.Dispatcher.BeginInvoke(
                        new Action(() => TrySelectTreeViewCategory(categoryToSelect, attempt + 1)),
                        DispatcherPriority.Background);
                }
            }
        }

        #endregion

        #region ExpandAndCollapsedToggle

        /// <summary>
        /// The flip runs on the dispatcher because IsExpandAll drives bound UI.
        /// </summary>
        private void ExpandAndCollapsedToggle(object obj)
        {
            _view.Dispatcher.Invoke(() =>
            {
                IsExpandAll = !IsExpandAll;
            });
        }
        #endregion

        #region DisplayPopupToAddNewLabelFromLabelListOfCategoryView

        /// <summary>
        /// Acts only when the parameter is a UIElement, which becomes the popup's placement target.
        /// It works on a DeepCopy of the default category, so recolouring labels for the popup does
        /// not change the category shown in the tree. When there is no default category, the popup
        /// opens with an empty list.
        /// </summary>
        void DisplayPopupToAddNewLabelFromLabelListOfCategoryView(object obj)
        {
            if (obj is UIElement targetUIElement)
            {

                _view.Dispatcher.Invoke(() =>
                {
                    var uncategorizedCategory = AllProjectLabelCategoryList.Where(x => x.IsDefaultCategory.GetValueOrDefault()).FirstOrDefault();
                    if (uncategorizedCategory is not null)
                    {
                        UncategorizedLabelCategory = uncategorizedCategory.DeepCopy();
                        if (UncategorizedLabelCategory.Labels is not null && UncategorizedLabelCategory.Labels.Any())
                        {

                            foreach (var label in UncategorizedLabelCategory.Labels)
                            {
                                if (!label.IsColorOverridden)
                                {
                                    // Labels without an overridden colour take the selected
                                    // category's colour, or grey "#9CA3AF" when no category is
                                    // selected or its Color is null.
                                    label.Color = SelectedLabelCategory?.Color ?? "#9CA3AF";
                                }

                                // A colour set is built only when one is missing. If
                                // ColorConverter cannot parse the colour string, the label falls
                                // back to the grey colour and the grey colour set.
                                if (label.LabelColorSet == null && !string.IsNullOrEmpty(label.Color))
                                {
                                    try
                                    {
                                        var color = (Color)ColorConverter.ConvertFromString(label.Color);
                                        var colorSet = LabelManagerHelper.GetLabelColorSet(color);
                                        label.LabelColorSet = colorSet;
                                    }
                                    catch
                                    {
                                        label.Color = "#9CA3AF";
                                        var defaultGrayColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString("#9CA3AF"));
                                        label.LabelColorSet = defaultGrayColorSet;
                                    }
                                }
                                // Each label points back to the copied category, not to the one in
                                // AllProjectLabelCategoryList.
                                label.LabelCategory = UncategorizedLabelCategory;
                            }
                        }
                        // The popup's search list starts with all uncategorized labels; a null
                        // Labels list gives an empty collection.
                        SearchedUncategorizedLabelList = new ObservableCollection<Label>(UncategorizedLabelCategory.Labels ?? new List<Label>());
                    }
                    else
                    {
                        UncategorizedLabelCategory = null;
                        SearchedUncategorizedLabelList = new ObservableCollection<Label>();
                    }

                    // The popup search text is reset every time the popup opens, before it is
                    // shown.
                    SearchTextInAddNewLabelFromLabelListOfCategoryViewPopup = "";
                    TargetElementForAddNewLabelFromLabelListOfCategoryViewPopup = targetUIElement;
                    AddNewLabelFromLabelListOfCategoryViewPopupOpen = true;
                });
            }
        }

        #endregion

        #region AddNewLabelFromLabelListOfCategoryView
        private void AddNewLabelFromLabelListOfCategoryView(object obj)
        {
            // Passing false means AddLabel does not skip expanding the tree after the new label is
            // added.
            AddLabelCommand.Execute(false);
        }
        #endregion

        #region RestoreTreeViewSelection

        /// <summary>
        /// Schedules tree view selection restoration to run after collection refresh completes.
        /// This is critical because IsSelected state can be cleared when filter refresh recreates containers.
        /// </summary>
        private void RestoreTreeViewSelection(Label labelToSelect)
        {
            if(labelToSelect == null)
            {
                return;
            }
            try
            {
                // Starts TrySelectTreeViewItem at attempt 0 once pending higher-priority
                // dispatcher work has run.
                _view.Dispatcher.BeginInvoke(
                    new Action(() => TrySelectTreeViewItem(labelToSelect, 0)),
                    DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
        #endregion
    }
}
