using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Soap.Events.Labels;
using Soap.Models;
using Soap.MVVM;

namespace Soap.Labels.UI;

/// <summary>
/// The label manager.
/// </summary>
public partial class LabelManagerViewModel : NotifyPropertyBase
{
    #region NOT USING CURRENTLY
    /// <summary>
    /// The ViewPopup for Search text in Add new Label from Label list of Category.
    /// </summary>
    private void SearchTextChangedInAddNewLabelFromLabelListOfCategoryViewPopup()
    {   
        if (_view == null) return;
        // Runs on the view's dispatcher so the bound collection is replaced on the UI thread; with
        // no view attached nothing is filtered.
        _view.Dispatcher.Invoke(() =>
        {
            // Check if there are no uncategorized labels
            if (UncategorizedLabelCategory?.Labels == null)
            {
                // An empty collection, not null, keeps the popup list bound to something when
                // there are no uncategorized labels.
                SearchedUncategorizedLabelList = new System.Collections.ObjectModel.ObservableCollection<Label>();
                return;
            }

            // If search text is empty, show all uncategorized labels
            if (string.IsNullOrEmpty(SearchTextInAddNewLabelFromLabelListOfCategoryViewPopup))
            {
                SearchedUncategorizedLabelList = 
                    new System.Collections.ObjectModel.ObservableCollection<Label>(UncategorizedLabelCategory.Labels);
                return;
            }

            // Filter uncategorized labels based on search text
            var filteredLabels = UncategorizedLabelCategory.Labels
                .Where(x => !string.IsNullOrEmpty(x.Name) && 
                           x.Name.IndexOf(SearchTextInAddNewLabelFromLabelListOfCategoryViewPopup, System.StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();

            SearchedUncategorizedLabelList = new System.Collections.ObjectModel.ObservableCollection<Label>(filteredLabels);

        });
    }
    
    /// <summary>
    /// The move selected uncategorized label to selected category.
    /// </summary>
    /// <param name="obj">
    /// The obj.
    /// </param>
    private void MoveSelectedUncategorizedLabelToSelectedCategory(object obj)
    {
        if (obj is not Label label) return;
        // Blocks the calling thread until the backend move finishes; the label is sent as a
        // one-item list of its Guid.
        var moveResponse =
            Mapping.MelreNixAppHelper.Instance.MoveLabelsToAnotherCategoryAsync(
                                                new List<string> { label.Guid },
                                                UncategorizedLabelCategory.Id.GetValueOrDefault(),
                                                SelectedLabelCategory.Id.GetValueOrDefault(),
                                                LabelType.Project.ToString()).ConfigureAwait(false)
                                                                             .GetAwaiter()
                                                                             .GetResult();
        // Local lists and the popup change only when the backend reports success; on failure the
        // popup stays open and nothing moves locally.
        if (moveResponse)
        {
            TargetElementForAddNewLabelFromLabelListOfCategoryViewPopup = null;
            AddNewLabelFromLabelListOfCategoryViewPopupOpen = false;
            // Target id comes first, source id second, matching the call's argument order here,
            // which is the reverse of the backend call above.
            MoveLabelsToAnotherCategoryInLocalAndInUI(SelectedLabelCategory.Id.GetValueOrDefault(),
                                                      UncategorizedLabelCategory.Id.GetValueOrDefault(),
                                                      new List<Label> { label },
                                                      false);
        }
    }
    #endregion

    /// <summary>
    /// Clears the labels of the selected category.
    /// </summary>
    private void ClearSelectedCategoryLabels()
    {
        // With no selected category or a null label list, the selected copy is left as is.
        if (SelectedLabelCategory?.Labels != null)
        {
            // Labels and their string values are both replaced so the two lists stay in step.
            SelectedLabelCategory.Labels = new List<Label>();
            SelectedLabelCategory.LabelsStringValues = new List<string>();
            SelectedLabelCategory.UpdateVisibleLabels(null, false);
            SelectedLabelCategory.RefreshAllProperties();
            UpdateAddButtonCommand();
        }

        // Also update in AllProjectLabelCategoryList if it exists there
        var categoryInAllList = AllProjectLabelCategoryList
            .Where(x => x.Id == SelectedLabelCategory.Id)
            .FirstOrDefault();
        
        // The matching entry in the full project list may be a separate object, so it is emptied
        // as well to keep both views consistent.
        if (categoryInAllList != null && categoryInAllList.Labels != null)
        {
            categoryInAllList.Labels = new List<Label>();
            categoryInAllList.LabelsStringValues = new List<string>();
            categoryInAllList.UpdateVisibleLabels(null, false);
            categoryInAllList.RefreshAllProperties();
        }
    }

    /// <summary>
    /// Determines whether the category is the selected category.
    /// </summary>
    /// <param name="x">
    /// The category.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    private bool IsSelectedCategory(LabelCategory x) => x.Id == SelectedLabelCategory?.Id;
}
