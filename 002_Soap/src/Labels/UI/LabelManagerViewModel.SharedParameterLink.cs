/*
 * Handles the category side of the label manager: deleting a category, moving labels between
 * categories, linking a category to a shared parameter, toggling sync and null-value settings, and
 * a few popup and search bindings. Most actions block on a MelreNixAppHelper.Instance server call
 * and change local state only when that call reports success. Local category state is held twice,
 * in AllProjectLabelCategoryList and in LabelManagerHelper.Instance.AllProjectLabelCategories, and
 * these methods update both inside this._view.Dispatcher. Linking runs
 * LinkCategoryToSharedParameter, then OpenLinkSharedParamterDialog (which saves the link), then
 * UpdateUIAfterLinkingSharedParameterToSelectedCategory, optionally moving or removing the
 * category's labels in between.
 */
namespace Soap.Labels.UI
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Soap.Labels.UI.LinkSharedParameter;
    using Soap.Models;
    using Soap.MVVM;
    using Soap.Revit.Applications;
    using Mapping;
    using FastCloner;

    using TaskDialog = Autodesk.Revit.UI.TaskDialog;
    using TaskDialogCommonButtons = Autodesk.Revit.UI.TaskDialogCommonButtons;
    using TaskDialogResult = Autodesk.Revit.UI.TaskDialogResult;


    public partial class LabelManagerViewModel : NotifyPropertyBase
    {
        /// <summary>
        /// Each read builds a new command that runs
        /// MoveSelectedUncategorizedLabelToSelectedCategory with the bound parameter. The
        /// UncategorizedLabelCategory setter raises a change for this property so bindings fetch it
        /// again.
        /// </summary>
        public ActionRelayParameterCommand MoveSelectedUncategorizedLabelToSelectedCategoryCommand
        {
            get
            {
                return new ActionRelayParameterCommand(this.MoveSelectedUncategorizedLabelToSelectedCategory);
            }
        }

        /// <summary>
        /// Each read builds a new command bound to the popup-closed handler below, which resets the
        /// add-label popup state.
        /// </summary>
        public ActionRelayParameterCommand AddNewLabelFromLabelListOfCategoryViewPopupClosedCommand
        {
            get
            {
                return new ActionRelayParameterCommand(this.AddNewLabelFromLabelListOfCategoryViewPopupClosed);
            }
        }

        /// <summary>
        /// Deletes the selected category on the server, then removes it from both local lists. A
        /// category whose IsDefaultCategory is true is skipped; a null IsDefaultCategory counts as
        /// not default.
        /// </summary>
        private void DeleteSelectedLabelCategory()
        {
            if (!(this.SelectedLabelCategory?.IsDefaultCategory).GetValueOrDefault())
            {
                // Blocks the calling thread until the server answers. The local lists are changed
                // only when the server returns true.
                var response = MelreNixAppHelper.Instance.DeleteLabelCategoryAsync(this.SelectedLabelCategory.Guid).ConfigureAwait(false).GetAwaiter().GetResult();
                if (response)
                {
                    this._view.Dispatcher.Invoke(() =>
                    {
                        // Finds the list entry by Id. When no entry matches, the list is left
                        // unchanged.
                        var localCategoryObject = this.AllProjectLabelCategoryList.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                        if (localCategoryObject != null)
                        {
                            this.AllProjectLabelCategoryList.Remove(localCategoryObject);
                        }


                        // The helper's list is a second copy of the categories, used by the custom
                        // control. It is kept in step the same way, and a null helper or list is
                        // skipped.
                        if (LabelManagerHelper.Instance != null && LabelManagerHelper.Instance.AllProjectLabelCategories != null)
                        {
                            var costumeControlCategoryObject = LabelManagerHelper.Instance.AllProjectLabelCategories.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                            if (costumeControlCategoryObject != null)
                            {
                                LabelManagerHelper.Instance.AllProjectLabelCategories.Remove(costumeControlCategoryObject);
                            }
                        }

                        LabelManagerHelper.Instance.ResetAndInitializeLazyAllProjectLabelCategories();

                        // Rebuilds the choices list from categories with a null or empty
                        // SharedParameterGuid. OrderBy on the negated flag puts default categories
                        // first, then sorts by name. Example: default "Zeta", plus "Beta" and
                        // "Alpha", gives Zeta, Alpha, Beta.
                        this.NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(this.AllProjectLabelCategoryList.Where(x => string.IsNullOrEmpty(x.SharedParameterGuid)).OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name).ToList());
                        // The placeholder entry is added after sorting, so it always ends up last
                        // in the combobox list.
                        this.NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });
                        // The selection is cleared only after the lookups above. Those lambdas
                        // read SelectedLabelCategory.Id and would dereference null if it were
                        // cleared first.
                        this.SelectedLabelCategory = null;
                        this.SelectedLabel = null;
                    });
                }
            }
        }


        /// <summary>
        /// Moves label objects between two categories in AllProjectLabelCategoryList only; the
        /// caller must already have made the server change. The whole body runs on the UI thread
        /// because the list is bound to the view.
        /// </summary>
        private void MoveLabelsToAnotherCategoryInLocalAndInUI(int newCategoryId, int currentCategoryId, List<Label> labelsToMove, bool isSelectLabel = true)
        {
            this._view.Dispatcher.Invoke(() =>
            {
                var currentCategoryInView = this.AllProjectLabelCategoryList.Where(x => x.Id == currentCategoryId).FirstOrDefault();
                if (currentCategoryInView != null)
                {
                    // A null Labels is replaced with an empty list so the Any and Where calls
                    // below can run.
                    if (currentCategoryInView.Labels == null)
                    {
                        currentCategoryInView.Labels = new List<Label>();
                    }

                    if (currentCategoryInView.Labels.Any())
                    {
                        // Keeps only labels whose Id is not in labelsToMove. Labels is assigned a
                        // new list rather than edited in place, so RefreshProperty must raise the
                        // change for bindings.
                        currentCategoryInView.Labels = currentCategoryInView.Labels.Where(x => !labelsToMove.Select(l => l.Id).Contains(x.Id)).ToList();
                        currentCategoryInView.RefreshProperty("Labels");
                        // UsageCount is recomputed as the sum over the remaining labels. Example:
                        // remaining labels with usage 3 and 5 give 8, and an empty list gives 0.
                        currentCategoryInView.UsageCount = currentCategoryInView.Labels?.Sum(x => x.UsageCount);
                        currentCategoryInView.RefreshProperty("UsageCount");
                    }
                }

                var newCategoryInView = this.AllProjectLabelCategoryList.Where(x => x.Id == newCategoryId).FirstOrDefault();
                if (newCategoryInView != null)
                {
                    if (newCategoryInView.Labels == null)
                    {
                        newCategoryInView.Labels = new List<Label>();
                    }

                    // Appends the moved labels to the target without a duplicate check. A label
                    // whose Id is already in the target therefore appears twice.
                    newCategoryInView.Labels = newCategoryInView.Labels.Concat(labelsToMove).ToList();
                    newCategoryInView.RefreshProperty("Labels");
                    // The target's UsageCount becomes the total over its old and newly added
                    // labels.
                    newCategoryInView.UsageCount = newCategoryInView.Labels?.Sum(x => x.UsageCount);
                    newCategoryInView.RefreshProperty("UsageCount");
                }
            });
        }

        /// <summary>
        /// Selects the clicked label and, when found by LabelCategoryId, its category. If no
        /// category matches, the previous category selection stays.
        /// </summary>
        private void LabelClickInCustomControlOfCategoryView(object obj)
        {
            var clickedLabel = obj as Label;
            if (clickedLabel != null)
            {
                this.SelectedLabel = clickedLabel;
                var labelCategoryResult = this.AllProjectLabelCategoryList?.FirstOrDefault(c => c.Id == clickedLabel.LabelCategoryId);
                if (labelCategoryResult != null)
                {
                    this.SelectedLabelCategory = labelCategoryResult;
                }

                if (this._view != null)
                {
                    // Tree view selection is restored at Background priority. This lets the
                    // bindings updated by the selection changes above run first.
                    this._view.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        this.RestoreTreeViewSelection(clickedLabel);
                    }), DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// The dialog list drops parameters with no GUID and those already linked to some category.
        /// Example: the API gives g1, g2 and g3, and a category is linked to g2, so the dialog
        /// shows g1 and g3. Runs as async void, so exceptions are not returned to the caller.
        /// </summary>
        private async void LinkCategoryToSharedParameter(object obj)
        {
            var listOFSharedParamterFromApi = _sharedParameterList;

            var exisintingSharedParamterGuid = this.AllProjectLabelCategoryList?.Where(x => !string.IsNullOrEmpty(x.SharedParameterGuid))?.Select(x => x.SharedParameterGuid)?.ToList() ?? new List<string>();
            var listOFSharedParamterToShowInDialog = listOFSharedParamterFromApi?.Where(x => !string.IsNullOrEmpty(x.ParameterDetails?.GuardianParameterDefinition?.GuardianParameterGuid) && !exisintingSharedParamterGuid.Contains(x.ParameterDetails?.GuardianParameterDefinition?.GuardianParameterGuid)).ToList() ?? new List<CloudProperty>();
            // Nothing happens when no category is selected.
            if (this.SelectedLabelCategory != null)
            {
                // A category with null or zero labels goes straight to the link dialog, with no
                // question about existing labels.
                if ((this.SelectedLabelCategory == null || (this.SelectedLabelCategory != null && (this.SelectedLabelCategory.Labels?.Count ?? 0) == 0)))
                {
                    var linkSharedParameterForEmptyCategoryResult = this.OpenLinkSharedParamterDialog(listOFSharedParamterToShowInDialog);
                    // Item1 is the id returned by the server link call. A value of 0 means the
                    // dialog was cancelled or the save gave no id.
                    if (linkSharedParameterForEmptyCategoryResult.Item1 != 0 && linkSharedParameterForEmptyCategoryResult.Item2 != null)
                    {
                        this.UpdateUIAfterLinkingSharedParameterToSelectedCategory(linkSharedParameterForEmptyCategoryResult.Item1, linkSharedParameterForEmptyCategoryResult.Item2);
                        this.UpdateAddButtonCommand();
                    }
                }
                else
                {
                    // A category that has labels first shows a dialog asking whether to move its
                    // labels to a non-linked category or delete them.
                    var view = new LinkParameterToCategoryView();
                    var vm = new LinkParameterToCategoryViewModel(view, this.SelectedLabelCategory, this.NonSharedLinkedLabelCategoryListForLabelView.ToList(), this);
                    view.DataContext = vm;
                    view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    if (view.ShowDialog() == true)
                    {
                        if (vm.IsMoveLabelSelected && this.SelectedLabelCategory.Labels != null && this.SelectedLabelCategory.Labels.Any())
                        {
                            // This holds the selected category's Id, which is the source of the
                            // move. The chosen target comes from the dialog's
                            // SelectedNonSharedLinkedLabelCategoryForLabelView.
                            var newLabelCategoryId = this.SelectedLabelCategory.Id;
                            var newLabelCategory = vm.SelectedNonSharedLinkedLabelCategoryForLabelView;
                            // Copies are made before linking, with their category name, GUID and
                            // shared-parameter fields taken from the target category.
                            // LabelCategoryId keeps the source value.
                            var copiedLabelList = new List<Label>(this.SelectedLabelCategory.Labels.Select(label => new Label { Id = label.Id, LabelCategoryId = label.LabelCategoryId, Name = label.Name, UsageCount = label.UsageCount, CreatedByName = label.CreatedByName, CreatedDate = label.CreatedDate, ModifiedByName = label.ModifiedByName, ModifiedDate = label.ModifiedDate, Description = label.Description, Color = label.Color, Guid = label.Guid, CategoryName = newLabelCategory?.Name, CategoryGuid = newLabelCategory?.Guid, IsSharedParameter = newLabelCategory?.IsSharedParameter ?? false, SharedParameterName = newLabelCategory?.SharedParameter?.Name, IsAddButton = label.IsAddButton, LabelColorSet = label.LabelColorSet, LabelCategory = newLabelCategory }));

                            // This dialog saves the link on the server before the labels are moved
                            // below.
                            var linkSharedParameterForEmptyCategoryResult = OpenLinkSharedParamterDialog(listOFSharedParamterToShowInDialog);

                            if (linkSharedParameterForEmptyCategoryResult.Item1 != 0 && linkSharedParameterForEmptyCategoryResult.Item2 != null)
                            {
                                // Sends the label GUIDs, source id, target id and the project
                                // label type, blocking until the server answers. A null Id on
                                // either category is sent as 0.
                                if (MelreNixAppHelper.Instance.MoveLabelsToAnotherCategoryAsync(this.SelectedLabelCategory.Labels.Select(x => x.Guid).ToList(),
                                        newLabelCategoryId.GetValueOrDefault(),
                                        vm.SelectedNonSharedLinkedLabelCategoryForLabelView.Id.GetValueOrDefault(),
                                        LabelType.Project.ToString()).ConfigureAwait(false).GetAwaiter().GetResult())
                                {
                                    // The link is shown first, then the copies are moved from
                                    // source to target in the local list, then the add button is
                                    // refreshed.
                                    UpdateUIAfterLinkingSharedParameterToSelectedCategory(linkSharedParameterForEmptyCategoryResult.Item1, linkSharedParameterForEmptyCategoryResult.Item2);
                                    MoveLabelsToAnotherCategoryInLocalAndInUI(vm.SelectedNonSharedLinkedLabelCategoryForLabelView.Id.GetValueOrDefault(), newLabelCategoryId.GetValueOrDefault(), copiedLabelList);
                                    this.UpdateAddButtonCommand();
                                    this._view?.Dispatcher.Invoke(() =>
                                    {
                                        if (this.SelectedLabelCategory != null)
                                        {
                                            // Empties the selected category's own Labels so it
                                            // shows no labels once they have moved.
                                            this.SelectedLabelCategory.Labels = new List<Label>();
                                            if (this.SelectedLabelCategory.Labels != null)
                                            {
                                                this.SelectedLabelCategory?.RefreshProperty("Labels");
                                            }
                                        }
                                    });
                                }
                            }
                        }

                        // The delete path also links first. The labels are removed on the server
                        // next, and the UI is updated only if both steps succeed.
                        if (vm.IsDeleteCategorySelected)
                        {
                            var resultTupple = this.OpenLinkSharedParamterDialog(listOFSharedParamterToShowInDialog);
                            if (resultTupple.Item1 != 0 && resultTupple.Item2 != null)
                            {
                                // Because of ConfigureAwait(false), the code after this await may
                                // run off the UI thread. The methods called next therefore marshal
                                // their list updates through the Dispatcher.
                                if (await this.RemoveLabelsFromSelectedCategoryAsync().ConfigureAwait(false))
                                {
                                    this.UpdateUIAfterLinkingSharedParameterToSelectedCategory(resultTupple.Item1, resultTupple.Item2);
                                    this.UpdateAddButtonCommand();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every label of the selected category on the server and returns whether that
        /// worked. On success the local Labels becomes empty and UsageCount drops to 0.
        /// </summary>
        private async Task<bool> RemoveLabelsFromSelectedCategoryAsync()
        {
            var isResult = false;
            // The selected category is captured before the await. The result is then applied to
            // that object even if the selection changes while the call runs.
            var existingSelectedCategory = this.SelectedLabelCategory;
            var result = await MelreNixAppHelper.Instance.RemoveLabelsFromCategoryAsync(this.SelectedLabelCategory.Id.GetValueOrDefault(), this.SelectedLabelCategory.Guid).ConfigureAwait(false);
            if (result)
            {
                existingSelectedCategory.Labels = new List<Label>();
                if (existingSelectedCategory.Labels != null)
                {
                    existingSelectedCategory.RefreshProperty("Labels");
                    existingSelectedCategory.UsageCount = existingSelectedCategory.Labels?.Sum(x => x.UsageCount);
                    existingSelectedCategory.RefreshProperty("UsageCount");
                }

                isResult = true;
            }

            return isResult;
        }

        /// <summary>
        /// Applies a saved link to SelectedLabelCategory and its labels, then to the matching
        /// entries in both lists. Afterwards it rebuilds the non-linked choices list. A zero id or
        /// null definition does nothing.
        /// </summary>
        private void UpdateUIAfterLinkingSharedParameterToSelectedCategory(int categoryId, GuardianParameterDefinition guardianParameterDefinition)
        {
            if (categoryId != 0 && guardianParameterDefinition != null)
            {
                var guidLastCharacter = 4;
                this.SelectedLabelCategory.SharedParameter = guardianParameterDefinition;

                // The short form shows "..." plus the last four characters when the GUID is longer
                // than four characters. Example: a 36-character GUID ending "9abc" becomes
                // "...9abc". A null, blank or short GUID is kept as it is.
                this.SelectedLabelCategory.SharedParameter.GuardianParameterGuidShort = (!string.IsNullOrEmpty(this.SelectedLabelCategory.SharedParameter.GuardianParameterGuid) && !string.IsNullOrWhiteSpace(this.SelectedLabelCategory.SharedParameter.GuardianParameterGuid) && this.SelectedLabelCategory.SharedParameter.GuardianParameterGuid.Length > guidLastCharacter) ? $"...{this.SelectedLabelCategory.SharedParameter.GuardianParameterGuid?.Substring(Math.Max(0, this.SelectedLabelCategory.SharedParameter.GuardianParameterGuid.Length - 4))}" : this.SelectedLabelCategory.SharedParameter.GuardianParameterGuid;
                if (this.SelectedLabelCategory.Labels != null && this.SelectedLabelCategory.Labels.Any())
                {
                    foreach (var item in this.SelectedLabelCategory.Labels)
                    {
                        item.IsSharedParameter = true;
                        // Each label is flagged as shared. It takes the parameter's name, or an
                        // empty string when the name is null or empty.
                        item.SharedParameterName = this.SelectedLabelCategory.SharedParameter != null && !string.IsNullOrEmpty(this.SelectedLabelCategory.SharedParameter.Name) ? this.SelectedLabelCategory.SharedParameter.Name : "";
                    }
                }

                this._view.Dispatcher.Invoke(() =>
                {
                    // The bound list entry is updated inside the Dispatcher. It gets the same GUID
                    // and definition objects as the selected category, with sync on and null
                    // values off.
                    var selectedCategoryInAllProjectLabelCategoryList = this.AllProjectLabelCategoryList.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                    if (selectedCategoryInAllProjectLabelCategoryList != null)
                    {
                        selectedCategoryInAllProjectLabelCategoryList.IsSyncEnabled = true;
                        selectedCategoryInAllProjectLabelCategoryList.IncludeNullValue = false;
                        selectedCategoryInAllProjectLabelCategoryList.SharedParameterGuid = this.SelectedLabelCategory.SharedParameterGuid;
                        selectedCategoryInAllProjectLabelCategoryList.SharedParameter = this.SelectedLabelCategory.SharedParameter;
                        selectedCategoryInAllProjectLabelCategoryList.IsSharedParameter = true;
                        if (selectedCategoryInAllProjectLabelCategoryList.Labels != null && selectedCategoryInAllProjectLabelCategoryList.Labels.Any())
                        {
                            foreach (var item in selectedCategoryInAllProjectLabelCategoryList.Labels)
                            {
                                item.IsSharedParameter = true;
                                item.SharedParameterName = selectedCategoryInAllProjectLabelCategoryList.SharedParameter != null && !string.IsNullOrEmpty(selectedCategoryInAllProjectLabelCategoryList.SharedParameter.Name) ? selectedCategoryInAllProjectLabelCategoryList.SharedParameter.Name : "";
                            }
                        }
                    }

                    // The same changes are applied to the helper's copy used by the custom
                    // control, and a null helper or list is skipped.
                    if (LabelManagerHelper.Instance != null && LabelManagerHelper.Instance.AllProjectLabelCategories != null)
                    {
                        selectedCategoryInAllProjectLabelCategoryList = LabelManagerHelper.Instance.AllProjectLabelCategories.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                        if (selectedCategoryInAllProjectLabelCategoryList != null)
                        {
                            selectedCategoryInAllProjectLabelCategoryList.IsSyncEnabled = true;
                            selectedCategoryInAllProjectLabelCategoryList.IncludeNullValue = false;
                            selectedCategoryInAllProjectLabelCategoryList.SharedParameterGuid = this.SelectedLabelCategory.SharedParameterGuid;
                            selectedCategoryInAllProjectLabelCategoryList.SharedParameter = this.SelectedLabelCategory.SharedParameter;
                            selectedCategoryInAllProjectLabelCategoryList.IsSharedParameter = true;
                            if (selectedCategoryInAllProjectLabelCategoryList.Labels != null && selectedCategoryInAllProjectLabelCategoryList.Labels.Any())
                            {
                                foreach (var item in selectedCategoryInAllProjectLabelCategoryList.Labels)
                                {
                                    item.IsSharedParameter = true;
                                    item.SharedParameterName = selectedCategoryInAllProjectLabelCategoryList.SharedParameter != null && !string.IsNullOrEmpty(selectedCategoryInAllProjectLabelCategoryList.SharedParameter.Name) ? selectedCategoryInAllProjectLabelCategoryList.SharedParameter.Name : "";
                                }
                            }
                        }
                    }

                    // The list is rebuilt so the newly linked category, whose SharedParameterGuid
                    // is now set, drops out of the move-target choices.
                    this.NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(this.AllProjectLabelCategoryList.Where(x => string.IsNullOrEmpty(x.SharedParameterGuid)).OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name).ToList());
                    this.NonSharedLinkedLabelCategoryListForLabelView.Add(new LabelCategory { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });
                });

                this.SelectedLabelCategory = this.SelectedLabelCategory;
                this.UpdateAddButtonCommand();
                // Change notification for SelectedLabelCategory is raised here, after the same
                // reference was assigned back above.
                this.RefreshProperty(nameof(this.SelectedLabelCategory));
            }
        }

        /// <summary>
        /// Shows the parameter picker for the selected category. On OK it sets the GUID, turns sync
        /// on and null values off, and stamps the user and UTC time before saving with
        /// LinkCategoryAsync. These local fields are set before the server call and are not rolled
        /// back when the call fails.
        /// </summary>
        private (int, GuardianParameterDefinition) OpenLinkSharedParamterDialog(List<CloudProperty> listOFSharedParamterToShowInDialog)
        {
            var view = new LinkSharedParameterView();

            var vm = new LinkSharedParameterViewModel(view, listOFSharedParamterToShowInDialog, this.SelectedLabelCategory);
            view.DataContext = vm;
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (view.ShowDialog() == true)
            {
                this.SelectedLabelCategory.SharedParameterGuid = vm.SelectedParameter?.ParameterDetails?.GuardianParameterDefinition?.GuardianParameterGuid;
                this.SelectedLabelCategory.IsSyncEnabled = true;
                this.SelectedLabelCategory.IncludeNullValue = false;
                this.SelectedLabelCategory.ModifiedByName = SoapApplication.LicenseInfo.UserName;
                this.SelectedLabelCategory.ModifiedDate = DateTime.UtcNow;
                var result = MelreNixAppHelper.Instance.LinkCategoryAsync(this.SelectedLabelCategory).ConfigureAwait(false).GetAwaiter().GetResult();
                // A null id from the server becomes 0, which callers treat as no link. The
                // definition is null when no parameter was picked.
                return (result.GetValueOrDefault(), vm.SelectedParameter?.ParameterDetails?.GuardianParameterDefinition);
            }

            // A cancelled dialog returns (0, null), and the category is left untouched.
            return (0, null);
        }

        /// <summary>
        /// Pauses or resumes syncing of the shared parameter linked to the selected category.
        /// </summary>
        private void ToggleSyncStatusForSelectedCategory(object obj)
        {
            // The server is sent the inverted flag, and the local flag flips only after success.
            // Example: a null IsSyncEnabled counts as false, so true is sent and the local value
            // becomes true.
            if (this.SelectedLabelCategory != null)
            {
                var response = MelreNixAppHelper.Instance.PauseOrStartGivenLinkedCategorySyncAsync(this.SelectedLabelCategory.Guid, !this.SelectedLabelCategory.IsSyncEnabled.GetValueOrDefault()).ConfigureAwait(false).GetAwaiter().GetResult();
                if (response)
                {
                    this._view.Dispatcher.Invoke(() =>
                    {
                        // The flag is flipped on the selected category, then copied into both
                        // lists so every view shows the same state.
                        this.SelectedLabelCategory.IsSyncEnabled = !this.SelectedLabelCategory.IsSyncEnabled.GetValueOrDefault();

                        var labelCategoryInProperty = this.AllProjectLabelCategoryList.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                        if (labelCategoryInProperty != null)
                        {
                            labelCategoryInProperty.IsSyncEnabled = this.SelectedLabelCategory.IsSyncEnabled;
                        }

                        // costume controll need to refresh.
                        if (LabelManagerHelper.Instance != null && LabelManagerHelper.Instance.AllProjectLabelCategories != null)
                        {
                            var labelCategoryInCostumeControlInProperty = LabelManagerHelper.Instance.AllProjectLabelCategories.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                            if (labelCategoryInCostumeControlInProperty != null)
                            {
                                labelCategoryInCostumeControlInProperty.IsSyncEnabled = this.SelectedLabelCategory.IsSyncEnabled;
                            }
                        }
                    });

                    // The category is selected again in the tree at Background priority, after the
                    // Invoke above has updated the bound objects.
                    this._view.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        this.TrySelectTreeViewCategory(this.SelectedLabelCategory, 0);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// Saves whether null values are included for the selected linked category.
        /// </summary>
        private void IncludeNullValueChangedForCategory(object obj)
        {
            // Sends the IncludeNullValue already set on the selected category, with null sent as
            // false. Only after success is that value copied into both lists; the selected
            // category is not reverted on failure.
            if (this.SelectedLabelCategory != null)
            {
                var response = MelreNixAppHelper.Instance.IncludeNullValueOrNotForGivenLinkedCategoryAsync(this.SelectedLabelCategory.Guid, this.SelectedLabelCategory.IncludeNullValue.GetValueOrDefault()).ConfigureAwait(false).GetAwaiter().GetResult();
                if (response)
                {
                    this._view.Dispatcher.Invoke(() =>
                    {
                        var labelCategoryInProperty = this.AllProjectLabelCategoryList.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                        if (labelCategoryInProperty != null)
                        {
                            labelCategoryInProperty.IncludeNullValue = this.SelectedLabelCategory.IncludeNullValue;
                        }

                        // costume controll need to refresh.
                        if (LabelManagerHelper.Instance != null && LabelManagerHelper.Instance.AllProjectLabelCategories != null)
                        {
                            var labelCategoryInCostumeControlInProperty = LabelManagerHelper.Instance.AllProjectLabelCategories.Where(x => x.Id == this.SelectedLabelCategory.Id).FirstOrDefault();
                            if (labelCategoryInCostumeControlInProperty != null)
                            {
                                labelCategoryInCostumeControlInProperty.IncludeNullValue = this.SelectedLabelCategory.IncludeNullValue;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Clears the popup's target element and open flag on the UI thread so the popup detaches
        /// and closes.
        /// </summary>
        private void AddNewLabelFromLabelListOfCategoryViewPopupClosed(object obj)
        {
            this._view.Dispatcher.Invoke(() =>
            {
                this.TargetElementForAddNewLabelFromLabelListOfCategoryViewPopup = null;
                this.AddNewLabelFromLabelListOfCategoryViewPopupOpen = false;
            });
        }

        public string SearchTextInAddNewLabelFromLabelListOfCategoryViewPopup
        {
            get
            {
                return this._searchTextInAddNewLabelFromLabelListOfCategoryViewPopup;
            }

            set
            {
                // An ordinal comparison returns early on the same text, so the search is not run
                // again.
                if (string.Equals(this._searchTextInAddNewLabelFromLabelListOfCategoryViewPopup, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._searchTextInAddNewLabelFromLabelListOfCategoryViewPopup = value;
                this.RaisePropertyChanged(nameof(this.SearchTextInAddNewLabelFromLabelListOfCategoryViewPopup));
                this.RefreshProperty(nameof(this.SearchTextInAddNewLabelFromLabelListOfCategoryViewPopup));
                // The search runs after the change notifications, so it sees the new text.
                this.SearchTextChangedInAddNewLabelFromLabelListOfCategoryViewPopup();
            }
        }

        public LabelCategory UncategorizedLabelCategory
        {
            get
            {
                return this._uncategorizedLabelCategory;
            }

            set
            {
                // Equals returns early for the same object or equal objects. Otherwise the move
                // command is re-raised along with this property.
                if (Equals(this._uncategorizedLabelCategory, value))
                {
                    return;
                }

                this._uncategorizedLabelCategory = value;
                this.RaisePropertyChanged(nameof(this.MoveSelectedUncategorizedLabelToSelectedCategoryCommand));
                this.RaisePropertyChanged(nameof(this.UncategorizedLabelCategory));
                this.RefreshProperty(nameof(this.UncategorizedLabelCategory));
            }
        }

        public ObservableCollection<Label> SearchedUncategorizedLabelList
        {
            get
            {
                return this._searchedUncategorizedLabelList;
            }

            set
            {
                // Assigning the same collection does nothing. A new collection raises change so
                // the list of searched uncategorized labels redraws.
                if (Equals(this._searchedUncategorizedLabelList, value))
                {
                    return;
                }

                this._searchedUncategorizedLabelList = value;
                this.RaisePropertyChanged(nameof(this.SearchedUncategorizedLabelList));
                this.RefreshProperty(nameof(this.SearchedUncategorizedLabelList));
            }
        }
    }
}
