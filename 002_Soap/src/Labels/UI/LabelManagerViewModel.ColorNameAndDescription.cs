/*
 * Lets the user edit label and label category colors, names and descriptions, and filters and
 * sorts the category list. Each name or description change handler stops and restarts a debounce
 * timer. The matching Update…Async method stops that same timer, compares a local copy of the
 * typed text with the model, and saves through MelreNixAppHelper only when they differ. When the
 * save returns a nonzero count, the new value is written through the view's dispatcher onto the
 * selected item and onto its copies in AllProjectLabelCategoryList and
 * LabelManagerHelper.Instance.AllProjectLabelCategories. Color changes are saved by blocking on
 * the helper's task.
 */
using Soap.Events.Labels;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Soap.Labels.UI
{
	public partial class LabelManagerViewModel : MVVM.NotifyPropertyBase
	{
		/// <summary>
		/// Acts only when the command parameter is a LabelCategory with a non-blank Color, and
		/// saves that color under the Project label type. The helper returns a nullable count, and
		/// both null and 0 count as nothing saved.
		/// </summary>
		private void UpdateLabelCategoryColor(object obj)
		{
			if (obj is LabelCategory labelCategory)
			{
				var selectedColor = labelCategory.Color;
				if (!string.IsNullOrWhiteSpace(selectedColor) && !string.IsNullOrEmpty(selectedColor))
				{
					labelCategory.Color = selectedColor;
					// Blocks the calling thread until the helper's task completes, so the count is
					// available before the method returns.
					var result = MelreNixAppHelper.Instance.UpdateCategoryColorAsync(LabelType.Project.ToString(), selectedColor, labelCategory.Guid).ConfigureAwait(false).GetAwaiter().GetResult();
					if (result is not null and not 0)
					{
                        _view.Dispatcher.Invoke(() =>
                        {
                        });
                    }
				}
			}
		}

		/// <summary>
		/// Works like the category version, but for a Label. A missing LabelCategoryId is sent as 0
		/// through GetValueOrDefault.
		/// </summary>
		private void UpdateLabelColor(object obj)
		{
			if (obj is Label label)
			{
				var selectedColor = label.Color;
				if (!string.IsNullOrWhiteSpace(selectedColor) && !string.IsNullOrEmpty(selectedColor))
				{
					label.Color = selectedColor;

					var result = MelreNixAppHelper.Instance.UpdateLabelColorAsync(selectedColor, label.Guid, label.LabelCategoryId.GetValueOrDefault()).ConfigureAwait(false).GetAwaiter().GetResult();
					if (result is not null and not 0)
					{
						_view.Dispatcher.Invoke(() =>
						{
						});
					}
				}
			}
		}

		/// <summary>
		/// Saves the selected category's edited description once the debounce period ends.
		/// </summary>
		private async Task UpdateSelectedLabelCategoryDescriptionAsync()
		{
			// Stops the debounce timer so it does not fire again for the edit that is being saved
			// now.
			_debounceTimerForSelectedLabelCategoryDescription.Stop();
			try
			{
				// Copies both texts into new strings, and a null text becomes an empty string. So
				// a null Description and an empty box compare as equal below.
				string categoryDescription = new string(SelectedLabelCategory?.Description?.ToCharArray() ?? []);
				string categoryDescriptionLocal = new string(SelectedLabelCategoryDescription?.ToCharArray() ?? []);
				if (SelectedLabelCategory is not null)
				{
					// Ignores edits that differ only in surrounding whitespace. For example,
					// "Notes " against "Notes" returns without saving. This check is skipped when
					// no category is selected.
					if (string.Equals(categoryDescription?.Trim(), categoryDescriptionLocal?.Trim(), StringComparison.Ordinal))
					{
						return;
					}
				}
				// This comparison is untrimmed. With no category selected the right side is null,
				// so the empty-or-text local copy always differs and the helper receives a null
				// Guid.
				if (categoryDescriptionLocal != SelectedLabelCategory?.Description)
				{
					// ConfigureAwait(false) lets the code after the await run off the UI thread,
					// which is why the model updates below go through Dispatcher.Invoke.
					var ss = await MelreNixAppHelper.Instance.UpdateCategoryDescriptionAsync(LabelType.Project.ToString(), SelectedLabelCategory?.Guid, categoryDescriptionLocal).ConfigureAwait(false);
					if (ss is not null and not 0)
					{
                        // Keeps all three copies of the category in step: the selected item, the
                        // entry with the same Id in the view's list, and the entry in the helper's
                        // shared list.
                        _view.Dispatcher.Invoke(() =>
                        {
                            if (SelectedLabelCategory is not null)
                            {
                                SelectedLabelCategory.Description = categoryDescriptionLocal;
                            }

                            var allProjectLabelCategory = AllProjectLabelCategoryList?
                                .Where(x => x.Id == SelectedLabelCategory?.Id)
                                .FirstOrDefault();
                            if (allProjectLabelCategory is not null)
                            {
                                allProjectLabelCategory.Description = categoryDescriptionLocal;
                            }

                            var allProjectLabelCategories = LabelManagerHelper.Instance.AllProjectLabelCategories?
                                .Where(x => x.Id == SelectedLabelCategory?.Id)
                                .FirstOrDefault();
                            if (allProjectLabelCategories is not null)
                            {
                                allProjectLabelCategories.Description = categoryDescriptionLocal;
                            }
                        });
                    }
				}
			}
			catch (Exception)
			{
				// The bare throw rethrows the exception with its original stack trace.
				throw;
			}
		}

		/// <summary>
		/// Every keystroke restarts the timer, so a save happens only after a quiet period with no
		/// further changes.
		/// </summary>
		private void SelectedLabelCategoryDescriptionChanged()
		{
			_debounceTimerForSelectedLabelCategoryDescription.Stop();
			// restart the timer
			_debounceTimerForSelectedLabelCategoryDescription.Start();
		}

		private void SelectedLabelDescriptionChanged()
		{
			_debounceTimerForSelectedLabelDescription.Stop();
			// restart the timer
			_debounceTimerForSelectedLabelDescription.Start();
		}

		/// <summary>
		/// Saves the selected label's edited description. Unlike the category version, it has no
		/// trimmed comparison, so a change in whitespace alone is still saved.
		/// </summary>
		private async Task UpdateSelectedLabelDescriptionAsync()
		{
			_debounceTimerForSelectedLabelDescription.Stop();
			try
			{
				var labelDescriptionLocal = new string(SelectedLabelDescription?.ToCharArray() ?? []);
				if (labelDescriptionLocal != SelectedLabel?.Description)
				{
					// A null LabelCategoryId is sent as 0.
					var count = await MelreNixAppHelper.Instance.UpdateLabelDescriptionAsync(labelDescriptionLocal, SelectedLabel?.LabelCategoryId ?? 0, SelectedLabel?.Guid).ConfigureAwait(false);
					if (count is not null and not 0)
					{
                        _view.Dispatcher.Invoke(() =>
                        {
                            if (SelectedLabel is not null)
                            {
                                SelectedLabel.Description = labelDescriptionLocal;
                            }

                            // Finds the label's copy in the view's list in two steps: first the
                            // category by the label's LabelCategoryId, then the label by its Id.
                            var labelCategoryData = AllProjectLabelCategoryList?
                                .Where(x => x.Id == SelectedLabel?.LabelCategoryId)
                                .FirstOrDefault();
                            if (labelCategoryData is not null &&
                                labelCategoryData.Labels is not null &&
                                labelCategoryData.Labels.Any())
                            {
                                var labelData = labelCategoryData
                                    .Labels
                                    .Where(x => x.Id == SelectedLabel?.Id)
                                    .FirstOrDefault();
                                if (labelData is not null)
                                {
                                    // This runs inside an outer Dispatcher.Invoke, already on the
                                    // dispatcher thread. There, Invoke runs the delegate at once.
                                    _view.Dispatcher.Invoke(() =>
                                    {
                                        labelData.Description = labelDescriptionLocal;
                                    });
                                }
                            }

                            // Applies the same two-step lookup and update to the helper's shared
                            // category list.
                            var allProjectLabelCategoryList = LabelManagerHelper.Instance.AllProjectLabelCategories?
                                .Where(x => x.Id == SelectedLabel?.LabelCategoryId)
                                .FirstOrDefault();
                            if (allProjectLabelCategoryList is not null &&
                                allProjectLabelCategoryList.Labels is not null &&
                                allProjectLabelCategoryList.Labels.Any())
                            {
                                var labelData = allProjectLabelCategoryList
                                    .Labels
                                    .Where(x => x.Id == SelectedLabel?.Id)
                                    .FirstOrDefault();
                                if (labelData is not null)
                                {
                                    _view.Dispatcher.Invoke(() =>
                                    {
                                        labelData.Description = labelDescriptionLocal;
                                    });
                                }
                            }
                        });
                    }
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Checks the edited label name, then saves it or sets ValidationMessageForLabelName. The
		/// message stays empty when the name is accepted or unchanged.
		/// </summary>
		private async Task UpdateSelectedLabelNameAsync()
		{
			_debounceTimerForSelectedLabelName.Stop();
			try
			{
				// With no label selected, the message is cleared but processing still continues.
				if (SelectedLabel is null)
				{
					_view.Dispatcher.Invoke(() =>
					{
						this.ValidationMessageForLabelName = "";
					});
				}

				var allProjectLabelCategory = AllProjectLabelCategoryList?
					.Where(x => x.Id == SelectedLabel?.LabelCategoryId)
					.FirstOrDefault();
				if (allProjectLabelCategory is not null)
				{
					// Names of labels in categories with a non-empty SharedParameterGuid are
					// neither checked nor saved here. The message is cleared and the method
					// returns.
					if (!string.IsNullOrEmpty(allProjectLabelCategory.SharedParameterGuid))
					{
						_view.Dispatcher.Invoke(() =>
						{
							this.ValidationMessageForLabelName = "";
						});
						return;
					}
				}

				var labelNameLocal = new string(SelectedLabelName?.ToCharArray() ?? []);
				// An empty or whitespace-only name is rejected with the NameValidation resource
				// text, as handled in the final else branch.
				if (!string.IsNullOrEmpty(labelNameLocal) && !string.IsNullOrWhiteSpace(labelNameLocal))
				{
					// The duplicate check scans every category and skips the selected label's own
					// Id. It compares trimmed names case-sensitively, so " Wall" clashes with
					// "Wall" but "wall" does not.
					if (AllProjectLabelCategoryList.Any(t => t.Labels != null && t.Labels.Any(l => !string.IsNullOrWhiteSpace(l.Name) && l.Name.Trim().Equals(labelNameLocal.Trim(), StringComparison.Ordinal) && l.Id != SelectedLabel?.Id)))
					{
						_view.Dispatcher.Invoke(() =>
						{
							// Builds the error as the trimmed name followed by the resource text.
							this.ValidationMessageForLabelName = labelNameLocal.Trim() + Resources.LabelManager_CategoryView_ErrorTextForCategoryName;
						});
						return;
					}
					else
					{
						// An untrimmed name equal to the current one is not saved, and only the
						// message is cleared.
						if (labelNameLocal != SelectedLabel?.Name)
						{
							// The untrimmed text is what gets saved, while the models receive the
							// trimmed text. For example, "Door " is sent as typed and stored
							// locally as "Door".
							var companyUpdateCountForName = await MelreNixAppHelper.Instance.UpdateLabelNameAsync(labelNameLocal, SelectedLabel?.Guid, SelectedLabel?.LabelCategoryId ?? 0).ConfigureAwait(false);
							if (companyUpdateCountForName is not null and not 0)
							{
								_view.Dispatcher.Invoke(() =>
								{
									this.ValidationMessageForLabelName = "";
									if (SelectedLabel is not null)
									{
										SelectedLabel.Name = labelNameLocal.Trim();
									}
								});

								var labelCategoryData = AllProjectLabelCategoryList?
									.Where(x => x.Id == SelectedLabel?.LabelCategoryId)
									.FirstOrDefault();

								if (labelCategoryData is not null)
								{
									if (labelCategoryData.Labels is not null && labelCategoryData.Labels.Any())
									{
										var labelData = labelCategoryData
											.Labels
											.Where(x => x.Id == SelectedLabel?.Id)
											.FirstOrDefault();
										if (labelData is not null)
										{
											_view.Dispatcher.Invoke(() =>
											{
												labelData.Name = labelNameLocal.Trim();
											});

											// The Renamed event is published only when the label's
											// copy was found in the view's list, and it carries
											// that copy and its category.
											LabelManagerHelper.Instance.PublishLabelUpdated(labelData, labelCategoryData, LabelUpdateType.Renamed, null);
										}
									}
								}
								else
								{
									// If the category is missing from the view's list, the saved
									// name is kept and the message is cleared.
									_view.Dispatcher.Invoke(() =>
									{
										this.ValidationMessageForLabelName = "";
									});
								}
							}
						}
						else
						{
							_view.Dispatcher.Invoke(() =>
							{
								this.ValidationMessageForLabelName = "";
							});
						}
					}
				}
				else
				{
					_view.Dispatcher.Invoke(() =>
					{
						this.ValidationMessageForLabelName = Resources.LabelManager_CategoryView_NameValidation;
					});
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		private void SelectedLabelNameChanged()
		{
			_debounceTimerForSelectedLabelName.Stop();
			// restart the timer
			_debounceTimerForSelectedLabelName.Start();
		}

		/// <summary>
		/// Does nothing unless a label is selected.
		/// </summary>
		private void DeleteSelectedLabel(object obj)
		{
			if (SelectedLabel is not null)
			{
				DeleteLabelFromCategory(SelectedLabel, true);
			}
		}

		/// <summary>
		/// Resets individual label color equals to its parent label category.
		/// </summary>
		/// <param name="obj"></param>
		private void ResetLabelColor(object obj)
		{
			// Sends a null color so the label stops overriding its category's color. The local
			// reset happens only when the helper reports a nonzero count.
			if (this.SelectedLabel is not null)
			{
				var result = MelreNixAppHelper.Instance.UpdateLabelColorAsync(null, SelectedLabel.Guid, SelectedLabel.LabelCategoryId.GetValueOrDefault()).ConfigureAwait(false).GetAwaiter().GetResult();
				if (result is not null and not 0)
				{
					// The selected label loses its own color here, while the list copies below
					// take on the category's color instead.
					SelectedLabel!.Color = null;
					SelectedLabel.IsColorOverridden = false;

					/* Update it on UI for project label category*/
					var labelCategoryData = AllProjectLabelCategoryList?
					.Where(x => x.Id == SelectedLabel?.LabelCategoryId)
					.FirstOrDefault();
					if (labelCategoryData is not null)
					{
						if (labelCategoryData.Labels is not null && labelCategoryData.Labels.Any())
						{
							var labelData = labelCategoryData
								.Labels
								.Where(x => x.Id == SelectedLabel?.Id)
								.FirstOrDefault();
							if (labelData is not null)
							{
                                _view.Dispatcher.Invoke(() =>
                                {
                                    // The copy shows its category's color from now on.
                                    // LabelColorSet is recomputed only when that color is
                                    // non-blank; otherwise the previous set is left in place.
                                    labelData.Color = labelCategoryData?.Color;
                                    if (!string.IsNullOrEmpty(labelData.Color) && !string.IsNullOrWhiteSpace(labelData.Color))
                                    {
                                        // ColorConverter parses the stored string, such as
                                        // "#FF336699" or a named color, into a WPF Color from
                                        // which the color set is derived.
                                        labelData.LabelColorSet = LabelManagerHelper.GetLabelColorSet((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(labelData.Color.ToString()));
                                    }
                                    labelData.IsColorOverridden = false;
                                });
								// An Updated event is published only for the view-list copy. The
								// shared-list copy below is changed without publishing an event.
								LabelManagerHelper.Instance.PublishLabelUpdated(labelData, labelCategoryData, LabelUpdateType.Updated, null);
							}
						}
					}

					/* Update it on UI for latest label catogeries*/
					var allProjectLabelCategory = LabelManagerHelper.Instance.AllProjectLabelCategories?
						.Where(x => x.Id == SelectedLabel?.LabelCategoryId)
						.FirstOrDefault();
					if (allProjectLabelCategory is not null)
					{
						if (allProjectLabelCategory.Labels is not null && allProjectLabelCategory.Labels.Any())
						{
							var labelData = allProjectLabelCategory
								.Labels
								.Where(x => x.Id == SelectedLabel?.Id)
								.FirstOrDefault();
							if (labelData is not null)
							{
                                _view.Dispatcher.Invoke(() =>
                                {
                                    // Repeats the reset on the helper's shared list, using the
                                    // color of that list's category.
                                    labelData.Color = allProjectLabelCategory?.Color;
                                    if (!string.IsNullOrEmpty(labelData.Color) && !string.IsNullOrWhiteSpace(labelData.Color))
                                    {
                                        labelData.LabelColorSet = LabelManagerHelper.GetLabelColorSet((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(labelData.Color.ToString()));
                                    }
                                    labelData.IsColorOverridden = false;
                                });
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing until the collection view exists. Otherwise it installs the search filter
		/// and the sort order.
		/// </summary>
		private void ConfigureCollectionView()
		{
			if (_projectLabelCategoryCollectionView == null)
				return;

			_projectLabelCategoryCollectionView.Filter = item =>
			{
				// An empty SearchText shows every item.
				if (string.IsNullOrEmpty(SearchText))
					return true;

				// While a search is active, items that are not LabelCategory objects are hidden.
				if (item is not LabelCategory category)
					return false;

				// Check if LabelCategory name matches
				bool labelCategoryMatch = !string.IsNullOrEmpty(category.Name) &&
										  category.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0;

				// Check if any Label inside the category matches
				bool labelMatch = category.Labels != null &&
								  category.Labels.Any(label => !string.IsNullOrEmpty(label.Name) &&
															   label.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);

				// An item matches on a case-insensitive substring of either the category name or
				// any of its label names. For example, "doo" keeps the category "Doors" and also a
				// category that holds the label "Door A".
				return labelCategoryMatch || labelMatch;
			};

			// Apply sorting to the CollectionView
			_projectLabelCategoryCollectionView.SortDescriptions.Clear(); // Clear existing sorting
			// Clearing first keeps repeated calls from stacking duplicate sort keys. Sorting
			// IsDefaultCategory in descending order puts true before false, so default categories
			// come first.
			_projectLabelCategoryCollectionView.SortDescriptions.Add(new SortDescription("IsDefaultCategory", ListSortDirection.Descending));
			// Within each group, categories are then ordered by Name in ascending order.
			_projectLabelCategoryCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
		}
	}
}
