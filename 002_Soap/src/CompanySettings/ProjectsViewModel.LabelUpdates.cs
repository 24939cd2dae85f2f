/*
 * Keeps the project dialog's per-tab label filters and LabelManagerHelper's shared category list
 * in step with three label events: a label moved to another category, a newly created label, and a
 * label whose color changed. Each handler walks a snapshot of Tabs and patches each tab's Filter,
 * and for color changes also the labels on feed hierarchy items. Moves and creations then patch
 * AllProjectLabelCategoriesCopy. Sorted lists are replaced with new collections rather than sorted
 * in place, and every color write is queued on the UI dispatcher, so it lands after the handler
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using Newtonsoft.Json;

using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Events.Labels;
using Soap.Labels;
using Soap.MVVM;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.CompanySettings
{
	public partial class ProjectsViewModel : ViewModelBase
	{
		/// <summary>
		/// The old category is found by numeric Id (OldCatId) but the new one by Guid
		/// (ParentCategory), both in each tab's filter and in the global list.
		/// </summary>
		private void MoveGivenLabelToAnotherCatInProjectDialogData(LabelUpdatedEventArgs args)
		{
			// Returns early when there is no target category or label, or when OldCatId is zero,
			// meaning there is no old category id to match.
			if (args?.ParentCategory == null || args?.UpdatedLabel == null || args?.OldCatId == 0)
			{
				return;
			}

			var tabsList = Tabs?.ToList();
			foreach (var tab in tabsList)
			{
				var oldCat = tab?.Filter?.AllLabelCategories
				                ?.Where(x => x.Id == args.OldCatId)
				                .FirstOrDefault();

				// Remove label from old category
				if (oldCat?.Labels != null)
				{
					var oldLabel = oldCat?.Labels?
						                .Where(x => x.Guid == args?.UpdatedLabel?.Guid)
						                .FirstOrDefault();
					if (oldLabel != null)
					{
						oldCat?.Labels.Remove(oldLabel);
					}
				}

				// Add label to new category
				var newLabel = tab?.Filter?.AllLabelCategories
				                         ?.Where(x => x.Guid == args?.ParentCategory?.Guid).FirstOrDefault();

				if (newLabel != null)
				{
					var currentNewCatLabel = newLabel?.Labels?
					                                 .Where(x => x.Guid == args?.UpdatedLabel?.Guid)
					                                 .FirstOrDefault();

					// Adds only when the label's Guid is not already in the new category, so a
					// repeated event does not create a duplicate.
					if (currentNewCatLabel == null)
					{
						// The category receives a deep copy, and the copy is what gets recolored:
						// the label's own color, or the category's color when the label has none.
						var labelCopy = args?.UpdatedLabel?.DeepCopy();
						UpdateColorOfGivenLabel(labelCopy, args?.UpdatedLabel?.Color ?? args?.ParentCategory?.Color);

						if (newLabel.Labels == null)
						{
							newLabel.Labels = new List<Models.Label>();
						}

						newLabel.Labels.Add(labelCopy);

						if (newLabel.Labels != null)
						{
							newLabel.Labels = new List<Models.Label>(newLabel.Labels.OrderBy(x => x.Name).ToList());
						}
					}
				}

				// update current filter
				var allFilterLabel = tab?.Filter?.AllLabels?.Where(y => y.Guid == args?.UpdatedLabel?.Guid)?.FirstOrDefault();
				if (allFilterLabel != null)
				{
					// The filter keeps its existing label instance but points it at the new
					// category, so the re-sort below groups it under the new category's name.
					allFilterLabel.LabelCategory = args.ParentCategory;
				}
				if (tab?.Filter?.AllLabels != null && tab.Filter.AllLabels.Any())
				{
					// Orders by category name, then label name. For example, (B/x, A/z, A/y)
					// becomes A/y, A/z, B/x. A new collection is assigned rather than the existing
					// one being reordered.
					tab.Filter.AllLabels = new ObservableCollection<Models.Label>(tab?.Filter?.AllLabels?.OrderBy(x => x.LabelCategory?.Name).ThenBy(x => x.Name).ToList());
				}

			}
			// Update all project label categories for global use
			LabelManagerHelper lblmanager = LabelManagerHelper.Instance;
			var oldGlobalLabelCat = lblmanager?.AllProjectLabelCategoriesCopy?
				.Where(x => x.Id == args.OldCatId).FirstOrDefault();
			if (oldGlobalLabelCat != null)
			{
				if (oldGlobalLabelCat.Labels == null)
				{
					oldGlobalLabelCat.Labels = new List<Models.Label>();
				}

				var oldGlobalLabel = oldGlobalLabelCat?.Labels?.Where(x => x.Guid == args?.UpdatedLabel?.Guid).FirstOrDefault();
				if (oldGlobalLabel != null)
				{
					oldGlobalLabelCat?.Labels.Remove(oldGlobalLabel);
				}
			}

			// Labels is created if null before the lookup, so a category with no labels can still
			// receive the copy.
			var newGlobalLabelCat = LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy?.Where(x => x.Guid == args?.ParentCategory?.Guid).FirstOrDefault();
			if (newGlobalLabelCat != null)
			{
				if (newGlobalLabelCat.Labels == null)
				{
					newGlobalLabelCat.Labels = new List<Models.Label>();
				}

				var lbl = newGlobalLabelCat.Labels?.Where(x => x.Guid == args?.UpdatedLabel?.Guid).FirstOrDefault();

				if (lbl == null)
				{
					var labelCopy = args?.UpdatedLabel?.DeepCopy();

					UpdateColorOfGivenLabel(labelCopy, args?.UpdatedLabel?.Color ?? args?.ParentCategory?.Color);

					newGlobalLabelCat.Labels.Add(labelCopy);

					if (newGlobalLabelCat.Labels != null)
					{
						newGlobalLabelCat.Labels = new List<Models.Label>(newGlobalLabelCat.Labels.OrderBy(x => x.Name).ToList());
					}
				}
			}

			if (LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy != null)
			{
				LabelManagerHelper lblManager = LabelManagerHelper.Instance;
				// Default categories come first because the false key sorts before true, and a
				// null IsDefaultCategory counts as not default; ties are ordered by name.
				lblManager.AllProjectLabelCategoriesCopy = new List<Models.LabelCategory>(LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy
					.OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name));
			}
		}

		/// <summary>
		/// Tab filters receive the event's own label instance, while the global category receives a
		/// deep copy. In each case the label is added only when its Guid is absent.
		/// </summary>
		private void AddNewlyCreatedLabelInProjectDialogData(LabelUpdatedEventArgs args)
		{
			var tabsList = Tabs?.ToList();

			// add
			foreach (var tab in tabsList)
			{
				var currentLabel = tab?.Filter?.AllLabels?.Where(x => x.Guid == args?.UpdatedLabel?.Guid).FirstOrDefault();

				if (currentLabel == null)
				{
					if (args?.UpdatedLabel != null)
					{
						// The recolor is queued on the dispatcher, so the label is added and
						// sorted with its old color until the queued action runs.
						UpdateColorOfGivenLabel(args?.UpdatedLabel, args?.UpdatedLabel?.Color ?? args?.ParentCategory?.Color);
						tab?.Filter?.AllLabels?.Add(args?.UpdatedLabel);

						if (tab?.Filter?.AllLabels != null)
						{
							tab.Filter.AllLabels = new ObservableCollection<Models.Label>(tab?.Filter?.AllLabels?.OrderBy(x => x.LabelCategory?.Name).ThenBy(x => x.Name).ToList());
						}
					}
				}
			}

			// Update all project label categories for global use
			var cat = LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy?.Where(x => x.Guid == args?.ParentCategory?.Guid).FirstOrDefault();
			// When no global category has the parent's Guid, the label is not added to the global
			// list, and that list is not re-sorted.
			if (cat != null)
			{
				if (cat.Labels == null)
				{
					cat.Labels = new List<Models.Label>();
				}

				var label = cat?.Labels?.Where(x => x.Guid == args?.UpdatedLabel?.Guid).FirstOrDefault();

				if (label == null)
				{
					if (args?.UpdatedLabel != null)
					{

						var lbl = args?.UpdatedLabel?.DeepCopy();

						UpdateColorOfGivenLabel(lbl, args?.UpdatedLabel?.Color ?? args?.ParentCategory?.Color);

						cat?.Labels?.Add(lbl);

						if (LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy != null)
						{
							LabelManagerHelper lblManager = LabelManagerHelper.Instance;
							lblManager.AllProjectLabelCategoriesCopy = new List<Models.LabelCategory>(LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy
								.OrderBy(x => !x.IsDefaultCategory.GetValueOrDefault()).ThenBy(x => x.Name));
						}
					}
				}
			}
		}

		// Any profile/discipline/description label's color was changed and saved, need to update its ref value everywhere in the app
		private void UpdateColorOfGivenLabelUsedInProjectDialog(LabelUpdatedEventArgs args)
		{
			var tabsList = Tabs?.ToList();

			foreach (var tab in tabsList)
			{
				// update filter labels color
				var fromFilter = tab?.Filter?.AllLabels?.Where(y => y.Guid == args?.UpdatedLabel?.Guid)?.ToList();
				// Every filter label with the Guid is recolored. There is no category-color
				// fallback here, so a null color leaves them unchanged.
				if (fromFilter != null)
				{
					foreach (var filterLabel in fromFilter)
					{
						UpdateColorOfGivenLabel(filterLabel, args?.UpdatedLabel?.Color);
					}
				}

				// update project feed hierarchy labels in each tabs
				var projectItems = tab?.VisualRoot?.Dependencies?.Select(x => x.Payload).ToList()?.Select(x => (ProjectFeedHierarchyItem)x)?.ToList()?.Where(x => x.Labels != null && x.Labels.Any(y => y.Guid == args.UpdatedLabel.Guid))?.ToList();
				// Each dependency payload is cast to ProjectFeedHierarchyItem, so a payload of any
				// other type would throw here.
				if (projectItems != null)
				{
					foreach (var feedProject in projectItems)
					{
						// Only the first matching label on each item is recolored.
						var lbl = feedProject?.Labels?.Where(y => y.Guid == args.UpdatedLabel.Guid).FirstOrDefault();

						UpdateColorOfGivenLabel(lbl, args.UpdatedLabel.Color);
					}
				}
			}
		}

		// update given label colors stuff
		private void UpdateColorOfGivenLabel(Models.Label label, string updatedColor)
		{
			// The lambda captures the passed object, so whichever instance the caller gave, a copy
			// or a shared label, is changed later on the UI thread.
			UIUtils.UIDispatcher.BeginInvoke(new Action(() =>
			{
				if (label != null && updatedColor != null)
				{
					label.Color = updatedColor;
					// The color string must be parseable by ColorConverter, for example "#FF0000",
					// and LabelColorSet is derived from the parsed color.
					label.LabelColorSet = LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(label.Color));
				}
			}));
		}
	}
}
