/*
 * Deletes every label of the selected category through the mapping service, then empties the local
 * copies of that category. On success it clears the selected category, the matching entry in
 * AllProjectLabelCategoryList and the matching entry in LabelManagerHelper's shared list. Changes
 * to bound objects are marshalled to the view's dispatcher.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;

namespace Soap.Labels.UI
{
    public partial class LabelManagerViewModel : NotifyPropertyBase
    {
        public async Task<bool> DeleteLabelsInLabelManagerSelectedLabelCategory()
        {
            // The category Id falls back to 0 when it is null, and every label Guid in the
            // category is sent in a single call. ConfigureAwait(false) lets the rest run off the
            // UI thread, which is why the updates below go through Dispatcher.Invoke.
            bool deleteLabelResult = await Soap.Mapping.MelreNixAppHelper.Instance.DeleteLabelsByGuidAsync(
                    SelectedLabelCategory.Id ?? 0,
                    SelectedLabelCategory.Labels
                        .Select(x => x.Guid)
                        .ToList())
                .ConfigureAwait(false);

            // When the service reports failure, no local state is touched and false is returned.
            if (deleteLabelResult)
            {
                _view.Dispatcher.Invoke(() =>
                {
                    if (SelectedLabelCategory?.Labels != null)
                    {
                        // Fresh empty lists replace the old ones rather than clearing them in
                        // place. The views are then updated and a full property refresh is raised.
                        SelectedLabelCategory.Labels = new List<Label>();
                        SelectedLabelCategory.LabelsStringValues = new List<string>();
                        SelectedLabelCategory.UpdateVisibleLabels(null, false);
                        SelectedLabelCategory.RefreshAllProperties();
                        UpdateAddButtonCommand();
                    }

                    // The list entry is matched by Id and may be a different instance from
                    // SelectedLabelCategory, so it is emptied separately.
                    LabelCategory? labelManagerCategory = AllProjectLabelCategoryList
                        .Where(x => x.Id == SelectedLabelCategory.Id)
                        .FirstOrDefault();

                    if (labelManagerCategory != null && labelManagerCategory.Labels != null)
                    {
                        labelManagerCategory.Labels = new List<Label>();
                        labelManagerCategory.LabelsStringValues = new List<string>();
                        labelManagerCategory.UpdateVisibleLabels(null, false);
                        labelManagerCategory.RefreshAllProperties();
                    }
                });

                if (LabelManagerHelper.Instance != null && LabelManagerHelper.Instance.AllProjectLabelCategories != null)
                {
                    // The lookup runs on the calling thread, and only the assignment is
                    // dispatched. The shared list entry gets only its Labels replaced.
                    LabelCategory? labelManagerCategory = LabelManagerHelper.Instance?.AllProjectLabelCategories?
                        .Where(x => x.Id == SelectedLabelCategory?.Id)
                        .FirstOrDefault();

                    _view.Dispatcher.Invoke(() =>
                    {
                        if (labelManagerCategory != null && labelManagerCategory.Labels != null)
                        {
                            labelManagerCategory.Labels = new List<Label>();
                        }
                    });
                }
            }

            return deleteLabelResult;
        }
    }
}
