/*
 * Handles selecting a label in the project tree, moving a label to another category from the
 * label-view combobox, unlinking a category from its shared parameter, and deleting labels and
 * categories. Server calls on MelreNixAppHelper.Instance are waited on synchronously with
 * GetResult. When a call succeeds, the local copies are patched on the dispatcher so the UI
 * matches without a full reload: AllProjectLabelCategoryList, SelectedLabelCategory and
 * LabelManagerHelper.Instance.AllProjectLabelCategories. The shared _isUpdatingCategorySelection
 * flag is raised around programmatic selection changes so that the category-change handler ignores
 * them. NonSharedLinkedLabelCategoryListForLabelView is rebuilt after changes from categories
 * without a shared parameter GUID, with a trailing placeholder entry that triggers category
 * creation.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.MVVM;
using Soap.Labels.UI.DeleteCategory;
using Soap.Labels.UI.DeleteLabel;
using Soap.Models;
using Soap.Mapping;
using Soap.Revit;
using Soap.Labels.UI.RemoveSharedParameterLink;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using View = Autodesk.Revit.DB.View;
using System.Runtime.CompilerServices;
using Soap.Labels.UI;
using LabelCategory = Soap.Models.LabelCategory;
using Label = Soap.Models.Label;

namespace Soap.Labels.UI
{
    public partial class LabelManagerViewModel : NotifyPropertyBase
    {
        /// <summary>
        /// Attempts to select the TreeViewItem for the specified Label.
        /// </summary>
        /// <param name="labelToSelect">The Label to select in the TreeView</param>
        /// <param name="attempt">Current retry attempt number</param>
        
        private void TrySelectTreeViewItem(Label labelToSelect, int attempt)
        {
            // Gives up once attempt reaches 5, so a first call with attempt 0 gets five tries.
            // Each retry is queued at Background priority so pending layout and container
            // generation can run between tries.
            if (attempt >= 5)
            {
                return;
            }

            // Any exception inside is swallowed and handled only by the retry logic in the catch
            // below.
            try
            {
                // Force layout update to ensure TreeView items are realized
                _view.ProjectLabelCatTreeview.UpdateLayout();

                // IMPORTANT: Re-fetch the label from the collection to ensure we have the correct reference
                // This is necessary because the TreeView binds to AllProjectLabelCategoryList, which may have new label references
                var parentCategory = AllProjectLabelCategoryList?.FirstOrDefault(c => c.Id == labelToSelect.LabelCategoryId);
                
                // If the category is not in the bound list yet, or has no Labels, control falls
                // through to the queued retry.
                if (parentCategory?.Labels != null)
                {
                    // Matches by Guid rather than by reference, because the tree compares items by
                    // reference and needs the exact instance it is bound to.
                    var labelFromCollection = parentCategory.Labels.FirstOrDefault(l => l.Guid == labelToSelect.Guid);
                    
                    if (labelFromCollection != null)
                    {
                        // Now try to find the TreeViewItem with the correct label reference
                        var labelTreeViewItem = FindTreeViewItemRecursive(_view.ProjectLabelCatTreeview, labelFromCollection);
                        
                        // The container is null while the item has not been generated yet, for
                        // example inside a collapsed or newly rebuilt category; that case also
                        // leads to a retry.
                        if (labelTreeViewItem != null)
                        {
                            // Also try to expand the category first
                            var categoryTreeViewItem = FindTreeViewItemRecursive(_view.ProjectLabelCatTreeview, parentCategory);
                            
                            // Expanding the parent and forcing layout makes its children realized,
                            // so the selected label is visible under an open category.
                            if (categoryTreeViewItem != null && !categoryTreeViewItem.IsExpanded)
                            {
                                categoryTreeViewItem.IsExpanded = true;
                                categoryTreeViewItem.UpdateLayout();
                            }

                            // Selecting the container updates the TreeView's own selection, and
                            // BringIntoView scrolls it on screen.
                            labelTreeViewItem.IsSelected = true;
                            labelTreeViewItem.BringIntoView();

                            // Ensure ViewModel has the label selected with the correct reference
                            if (SelectedLabel == null || SelectedLabel.Guid != labelToSelect.Guid)
                            {
                                // Set flag to prevent recursive calls when SelectedLabel setter calls SelectedNonSharedLinkedLabelCategoryForLabelViewChanged()
                                _isUpdatingCategorySelection = true;
                                // The finally block clears the flag even if the setter throws, so
                                // later user-driven category changes are not silently ignored.
                                try
                                {
                                    SelectedLabel = labelFromCollection;
                                }
                                finally
                                {
                                    _isUpdatingCategorySelection = false;
                                }
                            }

                            // Returning here is the only exit that skips queuing another attempt.
                            return; // Success!
                        }
                    }
                }

                // TreeViewItem not found or label not in collection yet, retry with delay
                _view.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Not-found path: the next call checks the cap first, so after attempt 4
                    // queues attempt 5, that call returns at once.
                    TrySelectTreeViewItem(labelToSelect, attempt + 1);
                }), DispatcherPriority.Background);
            }
            catch (Exception)
            {
                // On an exception, a retry is queued only while attempt is below 4, so this path
                // stops one try earlier than the not-found path; an exception on attempt 4 ends
                // the sequence.
                if (attempt < 4)
                {
                    _view.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        TrySelectTreeViewItem(labelToSelect, attempt + 1);
                    }), DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// Recursively searches the TreeView to find the TreeViewItem for a given data item.
        /// </summary>
        private TreeViewItem FindTreeViewItemRecursive(TreeView treeView, object item)
        {
            // A null tree or item collection yields null, which the caller treats like "not found
            // yet".
            if (treeView?.Items == null)
                return null;

            // First, try to find at root level (categories)
            var rootContainer = treeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            // The tree's own generator only knows top-level containers, so this lookup succeeds
            // only for root items such as categories.
            if (rootContainer != null)
                return rootContainer;

            // Not at root level, search through children
            foreach (var rootItem in treeView.Items)
            {
                // Root items whose containers are not generated yet are skipped entirely, along
                // with their children.
                var rootTreeViewItem = treeView.ItemContainerGenerator.ContainerFromItem(rootItem) as TreeViewItem;
                
                // Items are compared with == on object, so only the exact bound instance matches,
                // not an equal copy.
                if (rootTreeViewItem != null)
                {
                    // Found the matching item at this level
                    if (rootItem == item)
                        return rootTreeViewItem;

                    // Expand this item if it's not expanded (to process nested items)
                    if (!rootTreeViewItem.IsExpanded)
                    {
                        // Side effect: every root item visited before a match is left expanded,
                        // because the search opens it to generate its child containers.
                        rootTreeViewItem.IsExpanded = true;
                        rootTreeViewItem.UpdateLayout();
                    }

                    // Recursively search in child items
                    if (rootTreeViewItem.Items.Count > 0)
                    {
                        // Depth-first search: the first match in tree order wins.
                        var foundInChildren = FindInChildItems(rootTreeViewItem, item);
                        if (foundInChildren != null)
                            return foundInChildren;
                    }
                }
            }

            // Null here means no realized container matched; TrySelectTreeViewItem responds by
            // retrying later.
            return null;
        }

        /// <summary>
        /// Recursively searches child items of a TreeViewItem to find the matching data item.
        /// </summary>
        private TreeViewItem FindInChildItems(TreeViewItem parentItem, object item)
        {
            // A null parent or item collection ends this branch with null.
            if (parentItem?.Items == null)
                return null;

            // Unlike the root level, nested items are not expanded here, so deeper levels are
            // searched only if their containers already exist.
            foreach (var childItem in parentItem.Items)
            {
                // Each TreeViewItem has its own ItemContainerGenerator, so a child's container
                // must come from its direct parent.
                var childTreeViewItem = parentItem.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;
                
                if (childTreeViewItem != null)
                {
                    // Found the matching item at this child level
                    if (childItem == item)
                        return childTreeViewItem;

                    // Recursively search deeper in nested hierarchy
                    if (childTreeViewItem.Items.Count > 0)
                    {
                        var foundInChildren = FindInChildItems(childTreeViewItem, item);
                        if (foundInChildren != null)
                            return foundInChildren;
                    }
                }
            }

            // Null tells the caller to continue with the next sibling branch.
            return null;
        }

        /// <summary>
        /// Handles a change of the selected category in the label view.
        /// Creates a new category when the placeholder entry is chosen, otherwise moves the selected label to the chosen category.
        /// </summary>
        private void SelectedNonSharedLinkedLabelCategoryForLabelViewChanged()
        {
            // Ignores changes made by code that has raised the flag, which prevents recursion when
            // selections are set programmatically.
            if (_isUpdatingCategorySelection)
                return;

            // The placeholder entry appended to the combobox list is a request to create a new
            // category, not a real category.
            if (SelectedNonSharedLinkedLabelCategoryForLabelView != null && SelectedNonSharedLinkedLabelCategoryForLabelView.IsDummyCategoryForLabelViewSelectedCategoryCombobox)
            {
                // The label is captured before creating the category, so the combobox can
                // afterwards be pointed back at that label's own category.
                var currentSelectedLabel = SelectedLabel;
                var newlyCreatedCategory = CreateNewLabelCategory(selectNewCategoryInTreeview: true);

                // Invoke runs synchronously on the UI thread, so the rebuilt list exists before
                // the new category is selected below.
                _view.Dispatcher.Invoke(() =>
                {
                    // Rebuild keeps only categories without a shared parameter GUID. The key
                    // !IsDefault is false for default categories, and false sorts before true, so
                    // defaults come first. Example: default "B" and non-default "A" give B, A.
                    NonSharedLinkedLabelCategoryListForLabelView = new(AllProjectLabelCategoryList.Where(x => string.IsNullOrEmpty(x.SharedParameterGuid)).OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name).ToList());
                    // The placeholder is appended last, so it stays at the bottom of the combobox
                    // after every rebuild.
                    NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory() { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });

                    // Re-applies the active search filter against the changed category list; the
                    // task is not awaited.
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        UpdateSearchTextAsync().ConfigureAwait(false);
                    }

                    // Raised so that resetting the combobox below does not re-enter this handler
                    // and start a move.
                    _isUpdatingCategorySelection = true;
                    try
                    {
                        if (currentSelectedLabel != null)
                        {
                            // Points the combobox back at the label's current category instead of
                            // the placeholder; it becomes null if that category is not in the
                            // list.
                            SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView.Where(x => x.Id == currentSelectedLabel.LabelCategoryId).FirstOrDefault();
                        }
                        else
                        {
                            SelectedNonSharedLinkedLabelCategoryForLabelView = null;
                        }
                    }
                    finally
                    {
                        _isUpdatingCategorySelection = false;
                    }
                });

                // A null result from CreateNewLabelCategory leaves the selection from the block
                // above. Otherwise the new category is selected with the flag cleared; if the
                // property setter invokes this handler, that assignment goes through the move
                // branch for the current label.
                if (newlyCreatedCategory != null)
                {
                    SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView.Where(x => x.Id == newlyCreatedCategory.Id.GetValueOrDefault()).FirstOrDefault();
                }

                return;
            }
            else
            {
                // Move branch: a real category was chosen for the currently selected label.
                var currentSelectedLabel = SelectedLabel;
                
                // A move happens only when both are set and the ids differ. Example: a label in
                // category 3 with category 7 chosen moves from 3 to 7, while choosing 3 again does
                // nothing.
                if (SelectedNonSharedLinkedLabelCategoryForLabelView != null && currentSelectedLabel != null && SelectedNonSharedLinkedLabelCategoryForLabelView.Id != currentSelectedLabel.LabelCategoryId)
                {
                    var oldCategoryId = currentSelectedLabel.LabelCategoryId;
                    var newCategoryId = SelectedNonSharedLinkedLabelCategoryForLabelView.Id;
                    var labelGuid = currentSelectedLabel.Guid;

                    // Null ids are sent as 0. The wait blocks the calling thread until the server
                    // answers.
                    var isSuccessful = MelreNixAppHelper.Instance.MoveLabelToAnotherCategoryAsync(labelGuid, oldCategoryId.GetValueOrDefault(), newCategoryId.GetValueOrDefault(), LabelType.Project.ToString()).ConfigureAwait(false).GetAwaiter().GetResult();

                    if (isSuccessful)
                    {
                        _view.Dispatcher.Invoke(() =>
                        {
                            // Moves the label between the local category collections and the UI
                            // without selecting it afterwards.
                            MoveLabelsToAnotherCategoryInLocalAndInUI(newCategoryId.GetValueOrDefault(), oldCategoryId.GetValueOrDefault(), new List<Label> { currentSelectedLabel }, isSelectLabel: false);
                            // The label's own category id is updated after the local move, so
                            // later comparisons in this handler see the new category.
                            currentSelectedLabel.LabelCategoryId = newCategoryId;

                            NonSharedLinkedLabelCategoryListForLabelView = new(AllProjectLabelCategoryList.Where(x => string.IsNullOrEmpty(x.SharedParameterGuid)).OrderBy(x => !x.IsDefaultCategory).ThenBy(x => x.Name).ToList());
                            NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory() { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });
                        });

                        // Nothing further is needed on success; the rebuilt list already holds the
                        // new category.
                        return;
                    }
                    else
                    {
                        // On failure, the combobox is reverted to the old category. If this
                        // re-enters the handler, the ids now match, so no second move is
                        // attempted.
                        _view.Dispatcher.Invoke(() =>
                        {
                            SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView.Where(x => x.Id == oldCategoryId.GetValueOrDefault()).FirstOrDefault();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Updates the add label button command.
        /// Disables button for default and shared parameter categories.
        /// </summary>
        private void UpdateAddButtonCommand()
        {
            // With no category selected, the add-label command is cleared.
            if (SelectedLabelCategory == null)
            {
                DisplayPopupToAddNewLabelFromLabelListOfCategoryViewCommand = null;
                return;
            }
            
            // Adding is allowed only for categories that are neither default nor linked to a
            // shared parameter; a null IsDefaultCategory counts as not default.
            var enableAddButton = !SelectedLabelCategory.IsDefaultCategory.GetValueOrDefault() && !SelectedLabelCategory.IsSharedParameter;
            DisplayPopupToAddNewLabelFromLabelListOfCategoryViewCommand = enableAddButton ? new ActionRelayParameterCommand(DisplayPopupToAddNewLabelFromLabelListOfCategoryView) : null;
        }

        /// <summary>
        /// Removes the shared parameter link from the selected label category.
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private async void RemoveLinkedSharedParameter(object obj)
        {
            // Without a selected category there is nothing to unlink.
            if (SelectedLabelCategory == null)
                return; // nothing to do
            
            // The confirmation dialog gets the category it is about to unlink.
            RemoveSharedParameterLinkView removeSharedParameterLinkModalWindow = new RemoveSharedParameterLinkView();
            RemoveSharedParameterLinkViewModel removeSharedParameterLinkViewModel = new RemoveSharedParameterLinkViewModel(removeSharedParameterLinkModalWindow, SelectedLabelCategory);
            removeSharedParameterLinkModalWindow.DataContext = removeSharedParameterLinkViewModel;
            removeSharedParameterLinkModalWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // ShowDialog returns bool?, so a null result is treated like cancel.
            if (removeSharedParameterLinkModalWindow.ShowDialog().GetValueOrDefault())
            {
                // A null response aborts, and 0 leads to no change. Only a non-zero response goes
                // on to remove the category's labels.
                int? responseFromAPI = MelreNixAppHelper.Instance.UnlinkCategoryAsync(SelectedLabelCategory).ConfigureAwait(false).GetAwaiter().GetResult();

                if (responseFromAPI == null)
                    return; // nothing to do

                if (responseFromAPI != 0)
                {
                    // ConfigureAwait(false) lets the continuation run off the UI thread, which is
                    // why all following UI and collection changes are wrapped in
                    // Dispatcher.Invoke.
                    var labelsToBeDeleted = await RemoveLabelsFromSelectedCategoryAsync().ConfigureAwait(continueOnCapturedContext: false);

                    // Local state is cleared only if removing the labels succeeded. Otherwise the
                    // category stays shown as linked even though the unlink call returned.
                    if (labelsToBeDeleted)
                    {
                        _view.Dispatcher.Invoke(() =>
                        {
                            // The id is captured before SelectedLabelCategory may be replaced
                            // further down by the search branch.
                            var selectedLabelId = SelectedLabelCategory.Id;

                            // These fields are cleared on the selected instance first, which may
                            // be a different object from the entry in the bound list.
                            SelectedLabelCategory.SharedParameterGuid = null;
                            SelectedLabelCategory.SharedParameter = null;
                            SelectedLabelCategory.IsSharedParameter = false;
                            SelectedLabelCategory.IsSyncEnabled = null;
                            SelectedLabelCategory.IncludeNullValue = null;

                            // The entry in the bound list is cleared as well, and its Labels are
                            // emptied, so the tree stops showing the removed labels.
                            var labelInList = AllProjectLabelCategoryList.Where(x => x.Id == SelectedLabelCategory.Id).FirstOrDefault();

                            if (labelInList != null)
                            {
                                labelInList.SharedParameterGuid = null;
                                labelInList.SharedParameter = null;
                                labelInList.IsSharedParameter = false;
                                labelInList.IsSyncEnabled = null;
                                labelInList.IncludeNullValue = null;
                                labelInList.Labels = [];
                            }

                            // The helper's cached category list is patched the same way, so data
                            // reloaded from it does not bring back the link or the labels.
                            if (LabelManagerHelper.Instance != null && LabelManagerHelper.Instance.AllProjectLabelCategories != null)
                            {
                                var labelInLabelManagerHelper = LabelManagerHelper.Instance.AllProjectLabelCategories.Where(x => x.Id == SelectedLabelCategory.Id).FirstOrDefault();

                                if (labelInLabelManagerHelper != null)
                                {
                                    labelInLabelManagerHelper.SharedParameterGuid = null;
                                    labelInLabelManagerHelper.SharedParameter = null;
                                    labelInLabelManagerHelper.IsSharedParameter = false;
                                    labelInLabelManagerHelper.IsSyncEnabled = null;
                                    labelInLabelManagerHelper.IncludeNullValue = null;
                                    labelInLabelManagerHelper.Labels = [];
                                }
                            }

                            // Now that its GUID is empty, the unlinked category qualifies for the
                            // combobox list again, placed by the same default-then-name ordering.
                            NonSharedLinkedLabelCategoryListForLabelView = new(AllProjectLabelCategoryList.Where(x => string.IsNullOrEmpty(x.SharedParameterGuid)).OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name).ToList());
                            NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory() { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });
                            // Recomputes the add command, since the category is no longer a
                            // shared-parameter category and may now allow adding labels.
                            UpdateAddButtonCommand();
                            
                            // With a search active, the selection is re-pointed to the instance in
                            // the bound list before the filter is re-applied.
                            if (!string.IsNullOrEmpty(SearchText))
                            {
                                var newlocalSelectedCategory = AllProjectLabelCategoryList.Where(x => x.Id == selectedLabelId).FirstOrDefault();

                                if (newlocalSelectedCategory != null)
                                {
                                    SelectedLabelCategory = newlocalSelectedCategory;
                                }

                                // The filter refresh is not awaited.
                                UpdateSearchTextAsync().ConfigureAwait(false);
                            }
                            else
                            {
                                // Without a search, raising change notifications makes bindings
                                // re-read the cleared fields on the same instance.
                                RefreshProperty(nameof(SelectedLabelCategory));
                                RefreshProperty(nameof(SelectedLabelCategoryIsSharedParameter));

                                // The separate flag property is synced to the now false
                                // IsSharedParameter value.
                                SelectedLabelCategoryIsSharedParameter = SelectedLabelCategory.IsSharedParameter;
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Removes a label from its category after confirmation.
        /// </summary>
        /// <param name="obj">The Label object to be removed from its category</param>
        private void RemoveLabelFromCategory(object obj)
        {
            // A command parameter that is not a Label is ignored.
            var label = obj as Label;
            if (label != null)
            {
                DeleteLabelFromCategory(label);
            }
        }

        /// <summary>
        /// Deletes a label from its category with optional selection logic.
        /// </summary>
        /// <param name="label">The label to delete</param>
        private void DeleteLabelFromCategory(Label label, bool isSelectedLabel = false)
        {
            // The dialog's view model holds the label it confirms deletion for.
            DeleteLabelView deleteLabelModalWindow = new DeleteLabelView();
            DeleteLabelViewModel deleteLabelViewModel = new DeleteLabelViewModel(deleteLabelModalWindow, label);
            deleteLabelModalWindow.DataContext = deleteLabelViewModel;
            deleteLabelModalWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Nothing is deleted unless the dialog returns true.
            if (deleteLabelModalWindow.ShowDialog().GetValueOrDefault())
            {
                bool isDeleted = false;
                
                if (deleteLabelViewModel.Label != null)
                {
                    // The label's category id is sent as 0 when it is null. The call is waited on
                    // synchronously.
                    isDeleted = MelreNixAppHelper.Instance.DeleteLabelByGuidAsync(deleteLabelViewModel.Label.LabelCategoryId.GetValueOrDefault(), deleteLabelViewModel.Label.Guid).ConfigureAwait(false).GetAwaiter().GetResult();

                    // The GUID is recorded whenever the dialog produced a label, whether or not
                    // the server reported success.
                    DeletedLabelGuids.Add(label.Guid);
                }

                // The local collections are changed only after the server confirms the deletion.
                if (isDeleted)
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        // categoryId chooses which cached category in LabelManagerHelper gets
                        // patched at the end. It stays 0 if neither branch below sets it, and then
                        // most likely matches no category.
                        int categoryId = 0;
                        
                        if (isSelectedLabel)
                        {
                            // Read before SelectedLabel is cleared below; it is 0 if no label is
                            // selected.
                            categoryId = SelectedLabel?.LabelCategoryId ?? 0;

                            // Manually delete locally from the collection to ensure the that the label is removed from that specific TreeViewItem when refreshed
                            if (AllProjectLabelCategoryList != null)
                            {
                                var parentCategory = AllProjectLabelCategoryList.Where(x => x.Id == categoryId).FirstOrDefault();

                                if (parentCategory != null && parentCategory.Labels != null)
                                {
                                    var matchedLabel = parentCategory.Labels.Where(x => x.Guid == label.Guid).FirstOrDefault();

                                    if (matchedLabel != null)
                                    {
                                        // The label is removed from the bound tree category, and
                                        // the name list is rebuilt from the remaining labels.
                                        parentCategory.Labels.Remove(matchedLabel);
                                        parentCategory.LabelsStringValues = parentCategory.Labels?.Select(x => x.Name).ToList() ?? [];

                                        parentCategory.UpdateVisibleLabels();
                                        parentCategory.RefreshAllProperties();
                                    }
                                }
                            }

                            // The selection is cleared because the selected label no longer
                            // exists.
                            SelectedLabel = null;
                        }

                        // Category view path: the label is also removed from the selected category
                        // when it is there. This overrides categoryId with that category's id.
                        if (SelectedLabelCategory?.Labels != null && SelectedLabelCategory.Labels.Any())
                        {
                            var matchedLabel = SelectedLabelCategory.Labels.Where(x => x.Guid == label.Guid).FirstOrDefault();

                            if (matchedLabel != null)
                            {
                                SelectedLabelCategory.Labels.Remove(matchedLabel);
                                SelectedLabelCategory.LabelsStringValues = SelectedLabelCategory.Labels?.Select(x => x.Name).ToList() ?? [];
                                // A new list instance replaces Labels, so bindings that watch the
                                // property reference see a change.
                                SelectedLabelCategory.Labels = new List<Label>(SelectedLabelCategory.Labels);

                                SelectedLabelCategory.UpdateVisibleLabels();
                                SelectedLabelCategory.RefreshAllProperties();
                            }

                            categoryId = SelectedLabelCategory.Id ?? 0;
                        }

                        // Also manually delete locally from the allprojectcategory list to ensure the right count of label is displayed when refreshed
                        var parentCategoryForTheLabel = LabelManagerHelper.Instance?.AllProjectLabelCategories?.Where(x => x.Id == categoryId).FirstOrDefault();

                        // The helper's cached category is patched so its label count stays correct
                        // on later refreshes.
                        if (parentCategoryForTheLabel != null && parentCategoryForTheLabel.Labels != null)
                        {
                            var matchedLabelForCategory = parentCategoryForTheLabel.Labels.Where(x => x.Guid == label.Guid).FirstOrDefault();

                            if (matchedLabelForCategory != null)
                            {
                                parentCategoryForTheLabel.Labels.Remove(matchedLabelForCategory);
                            }
                        }
                    });


                }
            }
        }

        /// <summary>
        /// Deletes the selected category with optional label moving logic.
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void DeleteSelectedCategory(object obj)
        {
            // Without a selected category there is nothing to delete.
            if (SelectedLabelCategory == null)
            {
                return;
            }

            DeleteCategoryView deleteCategoryModalWindow = new DeleteCategoryView();
            // The dialog gets the category, a sorted copy of the combobox list to choose a move
            // target from, and this view model.
            DeleteCategoryViewModel deleteCategoryViewModel = new DeleteCategoryViewModel(deleteCategoryModalWindow, SelectedLabelCategory, NonSharedLinkedLabelCategoryListForLabelView?.OrderBy(x => x.IsDefaultCategory).ThenBy(x => x.Name).ToList(), this);
            deleteCategoryModalWindow.DataContext = deleteCategoryViewModel;
            deleteCategoryModalWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            if (deleteCategoryModalWindow.ShowDialog().GetValueOrDefault())
            {
                // Labels are moved only if the user chose to move them and the category actually
                // has labels.
                if (deleteCategoryViewModel.IsMoveLabelSelected && SelectedLabelCategory.Labels != null && SelectedLabelCategory.Labels.Any())
                {
                    // All label GUIDs are moved in one server call to the category chosen in the
                    // dialog; null ids are sent as 0.
                    var isSuccessful = MelreNixAppHelper.Instance.MoveLabelsToAnotherCategoryAsync(SelectedLabelCategory.Labels.Select(x => x.Guid).ToList(), SelectedLabelCategory.Id.GetValueOrDefault(), deleteCategoryViewModel.SelectedNonSharedLinkedLabelCategoryForLabelView.Id.GetValueOrDefault(), LabelType.Project.ToString()).ConfigureAwait(false).GetAwaiter().GetResult();

                    if (isSuccessful)
                    {
                        // The id and a copy of the label list are taken before the category is
                        // deleted locally, so they are still available to re-add the labels.
                        var oldCategoryId = SelectedLabelCategory.Id;
                        var labelsToRepopulate = new List<Label>(SelectedLabelCategory.Labels);

                        // The category is deleted locally first, and its labels are then re-added
                        // under the target category with selection enabled.
                        DeleteSelectedLabelCategory();

                        MoveLabelsToAnotherCategoryInLocalAndInUI(deleteCategoryViewModel.SelectedNonSharedLinkedLabelCategoryForLabelView.Id.GetValueOrDefault(), oldCategoryId.GetValueOrDefault(), labelsToRepopulate, isSelectLabel: true);
                        
                        // The helper's lazily built category list is reset so it is rebuilt from
                        // the changed data.
                        LabelManagerHelper.Instance.ResetAndInitializeLazyAllProjectLabelCategories();
                    }
                }

                // This check is separate from the move branch, so the category is deleted here
                // only if the delete option was chosen, whatever happened to the move.
                if (deleteCategoryViewModel.IsDeleteCategorySelected)
                {
                    DeleteSelectedLabelCategory();
                    LabelManagerHelper.Instance.ResetAndInitializeLazyAllProjectLabelCategories();
                }
            }
        }
    }
}
