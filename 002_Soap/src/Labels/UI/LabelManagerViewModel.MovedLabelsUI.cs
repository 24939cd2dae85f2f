/*
 * Moves labels from one category to another in the view model's AllProjectLabelCategoryList, and
 * repeats the move in LabelManagerHelper.Instance.AllProjectLabelCategories when that list holds
 * separate category objects with the same Id. Both methods match labels by Guid. They remove each
 * label from the old category and add it to the new one unless a label with that Guid is already
 * there. They rewrite each label's category Id, name and Guid, and its color unless an explicit
 * override is set, and they publish a MovedToAnotherCategory update through the helper. Each
 * category they touch rebuilds LabelsStringValues and its visible labels and then refreshes its
 * properties. The category list is re-sorted in place: the single-label method queues this on the
 * dispatcher, while the multiple-label method runs it at once when isSelectLabel is true.
 */
using Soap.Events;
using Soap.Events.Labels;
using Soap.Models;
using Soap.MVVM;
using Soap.SignalR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Soap.Labels.UI
{
	public partial class LabelManagerViewModel : NotifyPropertyBase
	{
		#region Helper Methods
		/// <summary>
		/// UI Side implementation that can be used for Bulk Move and Single Move label to Category
		/// </summary>
		public void UpdateSingleLabelMovedUI(Label currentSelectedLabel, int oldCategoryId, int newCategoryId)
        {
			// Null when no category has this Id, in which case the view-model removal below is
			// skipped.
			var oldCategory = this.AllProjectLabelCategoryList.Where(x => x.Id == oldCategoryId).FirstOrDefault();

			if (oldCategory != null && oldCategory.Labels != null && oldCategory.Labels.Any())
            {
				// Matching is by Guid, not by reference, so a different Label instance carrying
				// the same Guid is still found and removed.
				var labelToClean = oldCategory.Labels.Where(x => x.Guid == currentSelectedLabel.Guid).FirstOrDefault();
                if (labelToClean != null)
                {
					oldCategory.Labels.Remove(labelToClean);
					// LabelsStringValues is rebuilt from the remaining labels so it stays
					// index-aligned with Labels; a category that held three labels now yields two
					// strings.
					oldCategory.LabelsStringValues = oldCategory.Labels?.Select(x => x.DescriptionWithTrackerOrIndex).ToList() ?? new List<string>();
					oldCategory.UpdateVisibleLabels(null, false);
					oldCategory.RefreshAllProperties();
				}
            }
			if (LabelManagerHelper.Instance?.AllProjectLabelCategories != null)
			{
				var oldCategoryCloned = LabelManagerHelper.Instance.AllProjectLabelCategories.FirstOrDefault(x => x.Id == oldCategoryId);
				// The helper may hold the very same category object as the view model, and that
				// label was already removed above, so the reference check skips a second pass.
				if (oldCategoryCloned != null && oldCategoryCloned != oldCategory)
				{
					if (oldCategoryCloned.Labels != null)
					{
						var labelToCleanCloned = oldCategoryCloned.Labels.FirstOrDefault(x => x.Guid == currentSelectedLabel.Guid);
						if (labelToCleanCloned != null)
						{
							oldCategoryCloned.Labels.Remove(labelToCleanCloned);
						}
					}
				}
			}

			var newCategory = this.AllProjectLabelCategoryList.Where(x => x.Id == newCategoryId).FirstOrDefault();

			// Published before the label's category fields change, with the old Id passed
			// explicitly; newCategory can be null at this point.
			LabelManagerHelper.Instance.PublishLabelUpdated(currentSelectedLabel, newCategory, LabelUpdateType.MovedToAnotherCategory, oldCatId: oldCategoryId);

			if (newCategory != null)
			{
				if (currentSelectedLabel != null)
				{

					if (newCategory.Labels == null)
                    {
						newCategory.Labels = new List<Label>();
					}

					// If the target already holds this Guid, the label's fields are left
					// untouched, but the category still rebuilds and refreshes below.
					if (!newCategory.Labels.Any(x => x.Guid == currentSelectedLabel.Guid))
					{
						currentSelectedLabel.LabelCategoryId = newCategory.Id;
						currentSelectedLabel.CategoryName = newCategory.Name;
						currentSelectedLabel.CategoryGuid = newCategory.Guid;
						// An empty color, or any color without the override flag, is replaced by
						// the category color; only an overridden, non-empty color survives the
						// move.
						if (string.IsNullOrEmpty(currentSelectedLabel.Color) || !currentSelectedLabel.IsColorOverridden)
						{
							currentSelectedLabel.Color = newCategory.Color;
						}
						if (!string.IsNullOrEmpty(currentSelectedLabel.Color))
						{
							try
							{
								// ColorConverter accepts forms such as "#FF0000" or named colors;
								// when parsing throws, the catch falls back to the new category's
								// color if it has one.
								var labelColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(currentSelectedLabel.Color.ToString()));
								currentSelectedLabel.LabelColorSet = labelColorSet;
							}
							catch (Exception ex)
							{
                                if (!string.IsNullOrEmpty(newCategory.Color))
                                {
									currentSelectedLabel.Color = newCategory.Color;
									var labelColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(newCategory.Color));
									currentSelectedLabel.LabelColorSet = labelColorSet;
								}								
							}
						}

						if(newCategory.Labels != null)
							newCategory.Labels.Add(currentSelectedLabel);
						else
						{
							var tempList = newCategory.Labels?.ToList() ?? new List<Label>();
							tempList.Add(currentSelectedLabel);
							newCategory.Labels = tempList;
						}
							
					}
					// The display strings are rebuilt even when no label was added, so the
					// category's visible state is refreshed on every call.
					newCategory.LabelsStringValues = newCategory.Labels.Select(x => x.DescriptionWithTrackerOrIndex).ToList();
					newCategory.UpdateVisibleLabels(null, false);
					newCategory.RefreshAllProperties();
					if (LabelManagerHelper.Instance?.AllProjectLabelCategories != null)
					{
						// Repeats the add in the helper's copy of the target category, using the
						// same Guid check so the label is not added twice.
						var newCategoryCloned = LabelManagerHelper.Instance.AllProjectLabelCategories.FirstOrDefault(x => x.Id == newCategoryId);
						if (newCategoryCloned != null && newCategoryCloned != newCategory)
						{
							if(newCategoryCloned.Labels == null)
							{
								newCategoryCloned.Labels = new List<Label>();
							}
							if(!newCategoryCloned.Labels.Any(x => x.Guid == currentSelectedLabel.Guid))
							{
								if(newCategoryCloned.Labels != null)
									newCategoryCloned.Labels.Add(currentSelectedLabel);
								else
								{
									var tempList = newCategoryCloned.Labels.ToList();
									tempList.Add(currentSelectedLabel);
									newCategoryCloned.Labels = tempList;
								}
									
							}
						}
					}
					// The flag is true only while SelectedLabel is assigned, and finally clears it
					// even if the setter throws.
					if(SelectedLabel == null || SelectedLabel.Guid != currentSelectedLabel.Guid)
                    {
						this._isUpdatingCategorySelection = true;
						try
                        {
							SelectedLabel = currentSelectedLabel;
						}
						finally
                        {
							this._isUpdatingCategorySelection = false;
						}
                    }
				}
			}

			// Background priority runs this after pending higher-priority dispatcher work.
			// OrderBy(x => x.Id == null) sorts false before true, so categories with an Id come
			// first and then sort by Name. The list is cleared and refilled rather than replaced,
			// so bindings keep the same collection instance.
			_ = _view.Dispatcher.BeginInvoke(new Action(() =>
		   {
			   //cloned sorted list to recently updated list, and add back to original list			   
			   var clonedSortedListTemp = AllProjectLabelCategoryList.OrderBy(x => x.Id == null).ThenBy(x => x.Name).ToList();
			   AllProjectLabelCategoryList.Clear();
			   foreach (var item in clonedSortedListTemp)
			   {
				   AllProjectLabelCategoryList.Add(item);
			   }
			   if (!string.IsNullOrEmpty(SearchText))
			   {
				   // Fire-and-forget; the search refresh is not awaited, and the visible values
				   // below are initialized without waiting for it.
				   _ = UpdateSearchTextAsync(refreshCollection: false).ConfigureAwait(continueOnCapturedContext: false);
			   }

			   foreach (var category in this.AllProjectLabelCategoryList)
			   {
				   category.InitializeVisibleValues();
			   }
		   }), DispatcherPriority.Background);

			// Queued at the default priority, so it can run before the Background re-sort above.
			// It selects the old category in the label-view list, or null if that list is null or
			// lacks the Id.
			_ = _view.Dispatcher.BeginInvoke(new Action(() =>
			{
				this._isUpdatingCategorySelection = true;
				try
				{
					this.SelectedNonSharedLinkedLabelCategoryForLabelView = this.NonSharedLinkedLabelCategoryListForLabelView?.Where(x => x.Id == oldCategoryId).FirstOrDefault();
				}
				finally
				{
					this._isUpdatingCategorySelection = false;
				}
			}));
		}



		/// <summary>
		/// UI Side implementation that can be used for Bulk Move and Single Move label to Category
		/// </summary>
		public void UpdateMultipleLabelMovedUI(List<Label> labelsToMove, int currentCategoryId, int newCategoryId, bool isSelectLabel = true)
		{
			var oldCategory = this.AllProjectLabelCategoryList.Where(x => x.Id == currentCategoryId).FirstOrDefault();
			var newCategory = this.AllProjectLabelCategoryList.Where(x => x.Id == newCategoryId).FirstOrDefault();
			// The helper's copy of the target category, not the view model's, is the one passed to
			// PublishLabelUpdated below.
			var newCategoryCloned = LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(x => x.Id == newCategoryId);

			foreach (var label in labelsToMove)
			{
				// Published once per label, before that label's fields are rewritten.
				LabelManagerHelper.Instance.PublishLabelUpdated(label, newCategoryCloned, LabelUpdateType.MovedToAnotherCategory, oldCatId: currentCategoryId);

				label.LabelCategoryId = newCategoryId;
				// With no matching view-model category, the name and Guid become null while
				// LabelCategoryId still takes newCategoryId.
				label.CategoryName = newCategory?.Name;
				label.CategoryGuid = newCategory?.Guid;
				// Same inheritance rule as the single-label method: a blank or non-overridden
				// color takes the new category's color.
				if (string.IsNullOrEmpty(label.Color) || string.IsNullOrWhiteSpace(label.Color) || !label.IsColorOverridden)
				{
					label.Color = newCategory?.Color;
				}
				if (!string.IsNullOrEmpty(label.Color))
				{
					try
					{
						var labelColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(label.Color.ToString()));
						label.LabelColorSet = labelColorSet;
					}
					catch (Exception ex)
					{
						if (!string.IsNullOrEmpty(newCategory?.Color))
                        {
							label.Color = newCategory.Color;
							var labelColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(newCategory.Color));
							label.LabelColorSet = labelColorSet;
						}
					}
				}
                else
                {
					//this might be native revit label, in case of update, all revit labels are get deleted and readded, making the labels to have empty color values.
					if (!string.IsNullOrEmpty(newCategory?.Color))
					{
						label.Color = newCategory.Color;
						var labelColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(newCategory.Color));
						label.LabelColorSet = labelColorSet;
					}
				}

				if (newCategory != null)
				{
					if (newCategory.Labels == null)
                    {
						newCategory.Labels = new List<Label>();
					}
					// The Guid check keeps a label from appearing twice when the list already
					// holds it.
					if(!newCategory.Labels.Any(x => x.Guid == label.Guid))
                    {
						if(newCategory.Labels != null)
							newCategory.Labels.Add(label);
						else
						{
							var tempList = newCategory.Labels.ToList();
							tempList.Add(label);
							newCategory.Labels = tempList;
						}
                    }
				}
				// Adds to the helper's copy only when it is a distinct object, since the same
				// instance was already updated just above.
				if (newCategoryCloned != null && newCategoryCloned != newCategory)
				{
					if (newCategoryCloned.Labels == null)
					{
						newCategoryCloned.Labels = new List<Label>();
					}
					if (!newCategoryCloned.Labels.Any(x => x.Guid == label.Guid))
					{
						if (newCategoryCloned.Labels != null)
							newCategoryCloned.Labels.Add(label);
						else
						{
							var tempList = newCategoryCloned.Labels.ToList();
							tempList.Add(label);
							newCategoryCloned.Labels = tempList;
						}
					}
				}
			}
			// Removal runs only after every label has been added to the target, and each label is
			// matched by Guid.
			if (oldCategory != null && oldCategory.Labels != null)
			{
				foreach (var label in labelsToMove)
				{
					var labelToRemove = oldCategory.Labels.FirstOrDefault(x => x.Guid == label.Guid);
					if(labelToRemove != null)
                    {
						oldCategory.Labels?.Remove(labelToRemove);
					}					
				}
				// Rebuilt once after all removals rather than once per label.
				oldCategory.LabelsStringValues = oldCategory.Labels?.Select(x => x.DescriptionWithTrackerOrIndex).ToList() ?? new List<string>();
				oldCategory.UpdateVisibleLabels(null, false);
				oldCategory.RefreshAllProperties();
			}
			var oldCategoryCloned = LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(x => x.Id == currentCategoryId);
			// Skipped when the helper's copy is the same object whose labels were just removed.
			if (oldCategoryCloned != null && oldCategoryCloned != oldCategory && oldCategoryCloned.Labels != null)
			{
				foreach (var label in labelsToMove)
				{
					var labelToRemove = oldCategoryCloned.Labels.FirstOrDefault(x => x.Guid == label.Guid);
					if (labelToRemove != null)
					{
						oldCategoryCloned.Labels?.Remove(labelToRemove);
					}
				}
			}
			if (newCategory != null)
            {
				newCategory.LabelsStringValues = newCategory.Labels?.Select(x => x.DescriptionWithTrackerOrIndex).ToList() ?? new List<string>();
				// Unlike the single-label method, the second argument here is true while search
				// text is present.
				newCategory.UpdateVisibleLabels(null, !string.IsNullOrEmpty(SearchText));
				newCategory.RefreshAllProperties();
			}

			// Rebuilds the label-view category list from non-shared, linked categories, sorted the
			// same way as the main list, and then appends one dummy category at the end.
			this.NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(this.AllProjectLabelCategoryList
						.Where(x => !x.IsSharedFromCloud && x.IsLinkedForWorkshareCategories).OrderBy(x => x.Id == null).ThenBy(x => x.Name).ToList());
			//add dummy category for selected category option in label view
			this.NonSharedLinkedLabelCategoryListForLabelView.Add(
				new LabelCategory() { IsDummyCategoryForLabelViewSelectedCategoryCombobox = true });

			// The full re-sort runs only when isSelectLabel is set. It runs synchronously, unlike
			// the deferred re-sort in the single-label method.
			if (isSelectLabel)
            {
				//cloned sorted list to recently updated list, and add back to original list			   
				var clonedSortedListTemp = AllProjectLabelCategoryList.OrderBy(x => x.Id == null).ThenBy(x => x.Name).ToList();
				// Cleared and refilled in place so bindings keep the same collection instance.
				AllProjectLabelCategoryList.Clear();
				foreach (var item in clonedSortedListTemp)
				{
					AllProjectLabelCategoryList.Add(item);
				}
				if (!string.IsNullOrEmpty(SearchText))
				{
					// Fire-and-forget; the loop below does not wait for the search refresh.
					_ = UpdateSearchTextAsync(refreshCollection: false).ConfigureAwait(continueOnCapturedContext: false);
				}

				foreach (var category in this.AllProjectLabelCategoryList)
				{
					// Every category reinitializes its visible values after the re-sort, not only
					// the two categories that changed.
					category.InitializeVisibleValues();
				}
			}
		}
		#endregion

	}
}
