/*
 * Extends the WPF DataGrid with four behaviours. It copies the current selection into a bindable
 * property. It remembers the last column sort and reapplies it when a new unsorted CollectionView
 * becomes the items source. It adds an optional "extended editing" mode, in which selection
 * changes, cell selection changes and mouse clicks pick one data item, and only that item's
 * selected cells are switched into edit mode. It also forwards clicks to buttons and checkboxes in
 * cells and handles Tab itself. The sort memory lives in LastSortMemberPath and LastSortDirection,
 * written by OnSorting and OnItemsSourceChanged. The edited item lives in CurrentItemBeingEdited,
 * read and written through dataObjectBeingEdited by the selection, cell and mouse overrides, with
 * cell lookups going through SetCellEditMode and TryToFindGridCell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Soap.Utils;

namespace Soap.CustomControls
{
	public class EnhancedDataGrid : DataGrid
	{
		/// <summary>
		/// Payload for ItemSourceChanged, carrying both sources and the
		/// PreserveSortingOnDataSourceChange value at the moment of the change.
		/// </summary>
		public class ItemSourceChangedEventArgs
		{
			public IEnumerable OldValue { get; set; }

			public IEnumerable NewValue { get; set; }

			public bool PreserveSortingOnDataSourceChange { get; set; }
		}
		public delegate void ItemSourceChangedEventHandler(object sender, ItemSourceChangedEventArgs args);

		/// <summary>
		/// Receives the grid's SelectedItems collection on every selection change so a binding can
		/// observe the selection; it stays null until the first change, and while null
		/// OnPreviewMouseDown skips its click-to-edit branch.
		/// </summary>
		public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register("SelectedItemsList",
		                                                                                                  typeof(IList),
		                                                                                                  typeof(EnhancedDataGrid),
		                                                                                                  new PropertyMetadata(null));

		/// <summary>
		/// Gate for every extended editing override below; with the default false the grid keeps
		/// the stock DataGrid editing, Tab and selection behaviour.
		/// </summary>
		public static readonly DependencyProperty EnableExtendedEditingProperty = DependencyProperty.Register("EnableExtendedEditing",
		                                                                                                      typeof(bool),
		                                                                                                      typeof(EnhancedDataGrid),
		                                                                                                      new PropertyMetadata(false));

		/// <summary>
		/// Defaults to true, so sort memory and reapplication are on unless turned off.
		/// </summary>
		public static readonly DependencyProperty PreserveSortingOnDataSourceChangeProperty = DependencyProperty.Register("PreserveSortingOnDataSourceChange",
		                                                                                                                 typeof(bool),
		                                                                                                                 typeof(EnhancedDataGrid),
		                                                                                                                 new PropertyMetadata(true));

		/// <summary>
		/// Holds the data item whose selected cells are kept in edit mode; BindsTwoWayByDefault is
		/// false, so a binding must ask for TwoWay to push changes back.
		/// </summary>
		public static readonly DependencyProperty CurrentItemBeingEditedProperty =
			DependencyProperty.Register("CurrentItemBeingEdited", typeof(object), typeof(EnhancedDataGrid),
			                            new FrameworkPropertyMetadata() { BindsTwoWayByDefault = false });

		public static readonly DependencyProperty LoadIndicatorVisibilityProperty = DependencyProperty.Register("LoadIndicatorVisibility",
		                                                                                                        typeof(Visibility),
		                                                                                                        typeof(EnhancedDataGrid),
		                                                                                                        new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty ShowLoadIndicatorProperty = DependencyProperty.Register("ShowLoadIndicator",
		                                                                                                  typeof(bool),
		                                                                                                  typeof(EnhancedDataGrid),
		                                                                                                  new PropertyMetadata(false));

		public static readonly DependencyProperty LoadIndicatorBackgroundProperty = DependencyProperty.Register("LoadIndicatorBackground",
		                                                                                                        typeof(Brush),
		                                                                                                        typeof(EnhancedDataGrid),
		                                                                                                        new PropertyMetadata(Brushes.White));

		/// <summary>
		/// Remembered sort column path; it is reapplied only when both this and LastSortDirection
		/// are set.
		/// </summary>
		private string LastSortMemberPath;

		private ListSortDirection? LastSortDirection;

		/// <summary>
		/// Item recorded on a shift-click over an unselected cell; OnSelectionChanged prefers it
		/// when it is among the newly added items.
		/// </summary>
		private object preferredNextDataObjectForEditing;

		public EnhancedDataGrid()
		{
			// Runs alongside the OnSelectionChanged override, so both the SelectedItemsList update
			// and the extended editing logic see each change.
			SelectionChanged += CustomDataGrid_SelectionChanged;
		}

		public event ItemSourceChangedEventHandler ItemSourceChanged;

		public object LastSelectedItem { get; set; }

		private void CustomDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SetCurrentValue changes the value without replacing a binding set on the property,
			// which SetValue would do.
			SetCurrentValue(SelectedItemsListProperty, SelectedItems);
		}

		public IList SelectedItemsList
		{
			get => (IList)GetValue(SelectedItemsListProperty);

			set => SetValue(SelectedItemsListProperty, value);
		}

		/// <summary>
		/// Does nothing for a null or empty list, even when clearPreviousSelection is true. Items
		/// not found in Items are skipped. A row is selected only if its container can be obtained,
		/// so selecting [a, x] where x is absent selects just a's row.
		/// </summary>
		public void SetSelectedItems(IList newSelection, bool clearPreviousSelection = false)
		{
			if (newSelection?.Count > 0)
			{
				if (clearPreviousSelection)
				{
					UnselectAll();
				}

				foreach (var o in newSelection)
				{
					var itemIndex = Items.IndexOf(o);
					if (itemIndex >= 0)
					{
						var item = Items[itemIndex];
						// The row is scrolled into view before its container is looked up;
						// ContainerFromItem gives null for a row without a generated container,
						// and that item is then left unselected.
						ScrollIntoView(item);
						if (ItemContainerGenerator.ContainerFromItem(item) is DataGridRow dgr)
						{
							dgr.Focusable = true;
							dgr.Focus();
							dgr.IsSelected = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only CollectionView sources take part. An already sorted view updates the memory from
		/// its first sort description; an unsorted one gets the remembered sort added. Example: the
		/// user last sorted "Name" descending and an unsorted view arrives, so Name descending is
		/// added and the Name column shows a descending arrow.
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);

			if (newValue is CollectionView cl)
			{
				if (PreserveSortingOnDataSourceChange)
				{
					if (cl.SortDescriptions?.Count > 0)
					{
						LastSortMemberPath = cl.SortDescriptions.First().PropertyName;
						LastSortDirection = cl.SortDescriptions.First().Direction;
					}
					else
					{
						if (!string.IsNullOrEmpty(LastSortMemberPath) && LastSortDirection.HasValue)
						{
							cl.SortDescriptions.Add(new SortDescription(LastSortMemberPath,
							                                            LastSortDirection.Value));
						}
					}

					// Only the first sort description drives the header arrow; further
					// descriptions are ignored here.
					var firstSortDesc = cl.SortDescriptions.FirstOrDefault();
					var firstCol = Columns.Where(x => x.SortMemberPath == firstSortDesc.PropertyName).FirstOrDefault();
					if (firstCol != null)
					{
						firstCol.SortDirection = firstSortDesc.Direction;
					}
				}
			}

			// Raised after base handling and any sort restoration, whether or not the new source
			// is a CollectionView.
			ItemSourceChanged?.Invoke(this, new ItemSourceChangedEventArgs { OldValue = oldValue, NewValue = newValue, PreserveSortingOnDataSourceChange = PreserveSortingOnDataSourceChange });
		}

		protected override void OnSorting(DataGridSortingEventArgs eventArgs)
		{
			// The column is read after base.OnSorting, so its SortDirection reflects the sort the
			// base just applied, if any.
			base.OnSorting(eventArgs);
			if (eventArgs.Column.SortDirection.HasValue && !string.IsNullOrEmpty(eventArgs.Column.SortMemberPath))
			{
				LastSortMemberPath = eventArgs.Column.SortMemberPath;
				LastSortDirection = eventArgs.Column.SortDirection.Value;
			}
		}

		/// <summary>
		/// Clears the memory and every column arrow, but leaves the sort descriptions of the
		/// current view untouched; it does nothing when sort preservation is off.
		/// </summary>
		public void ResetSorting()
		{
			if (PreserveSortingOnDataSourceChange)
			{
				LastSortMemberPath = null;
				LastSortDirection = null;
				Columns.ToList()
				       .ForEach(x => x.SortDirection = null);
			}
		}

		public bool EnableExtendedEditing
		{
			get => (bool)GetValue(EnableExtendedEditingProperty);

			set => SetValue(EnableExtendedEditingProperty, value);
		}

		public bool PreserveSortingOnDataSourceChange
		{
			get => (bool)GetValue(PreserveSortingOnDataSourceChangeProperty);

			set => SetValue(PreserveSortingOnDataSourceChangeProperty, value);
		}

		public object CurrentItemBeingEdited
		{
			get => GetValue(CurrentItemBeingEditedProperty);

			set => SetValue(CurrentItemBeingEditedProperty, value);
		}

		public Visibility LoadIndicatorVisibility
		{
			get => (Visibility)GetValue(LoadIndicatorVisibilityProperty);

			set => SetValue(LoadIndicatorVisibilityProperty, value);
		}

		public bool ShowLoadIndicator
		{
			get => (bool)GetValue(ShowLoadIndicatorProperty);

			set => SetValue(ShowLoadIndicatorProperty, value);
		}

		public Brush LoadIndicatorBackground
		{
			get => (Brush)GetValue(LoadIndicatorBackgroundProperty);

			set => SetValue(LoadIndicatorBackgroundProperty, value);
		}

		/// <summary>
		/// Alias for CurrentItemBeingEdited, so every internal change also reaches anything bound
		/// to that property.
		/// </summary>
		private object dataObjectBeingEdited
		{
			get => CurrentItemBeingEdited;
			set => CurrentItemBeingEdited = value;
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			if (!EnableExtendedEditing)
			{
				return;
			}

			// AddedItems holds data items; when several arrive, the shift-click preference wins,
			// otherwise the last one is used.
			if (e.AddedItems.Count > 0)
			{
				// We can only have a single DataGridRow be our "Last Opened Item".
				// Sometimes AddedItems contains multiple items. AddedItems[0] may be a result of how we create one of our
				// multi-select grids.  So, the Item we are really interested in is the last in the list.
				object itemToUse = null;

				if (e.AddedItems.Contains(preferredNextDataObjectForEditing))
				{
					itemToUse = preferredNextDataObjectForEditing;
				}
				else
				{
					// By default, edit the last item in the collection.
					itemToUse = e.AddedItems[e.AddedItems.Count - 1];
				}

				// A null container means the item has no generated row, and the edited item is
				// then left as it was.
				var firstRow = ItemContainerGenerator.ContainerFromItem(itemToUse) as DataGridRow;

				// Item may already be filtered out.  Not visible.  No sense in trying to force it visible.                
				if (firstRow != null)
				{
					dataObjectBeingEdited = firstRow.DataContext;
				}
			}
		}

		/// <summary>
		/// Cells leaving the selection exit edit mode first; if one belonged to the edited item,
		/// that item is cleared, so the refresh then takes every still selected cell out of edit
		/// mode.
		/// </summary>
		protected override void OnSelectedCellsChanged(SelectedCellsChangedEventArgs e)
		{
			base.OnSelectedCellsChanged(e);

			if (!EnableExtendedEditing)
			{
				return;
			}

			foreach (var removedItem in e.RemovedCells)
			{
				SetCellEditMode(removedItem, false);

				if (removedItem.Item == dataObjectBeingEdited)
				{
					dataObjectBeingEdited = null;
				}
			}

			RefreshEditModeForSelectedCells();
		}

		/// <summary>
		/// Puts the selected cells of the edited item into edit mode and takes every other selected
		/// cell out; read-only cells and cells without a container are left alone by
		/// SetCellEditMode.
		/// </summary>
		private void RefreshEditModeForSelectedCells()
		{
			foreach (var dataGridCellInfo in SelectedCells)
			{
				SetCellEditMode(dataGridCellInfo, dataGridCellInfo.Item == dataObjectBeingEdited);
			}
		}

		// Opening an item for editing is sort of weird, because we only show 3-4 columns that are editable.
		// If Row Selection opened the row for editing, you might only see the editing Action Icons and not a big enough UI area to click on.
		// Instead, this opens the Row for editing when a User opens a "Selected Cell"
		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);

			// Records the DataContext under the pointer for any mouse button, even with extended
			// editing off; a source without a DataContext sets LastSelectedItem to null, and a
			// non-FrameworkElement source leaves it unchanged.
			if (e.OriginalSource != null && e.OriginalSource is FrameworkElement)
			{
				var element = (e.OriginalSource as FrameworkElement);

				// Gets the view model associated with the clicked element
				var dataContext = element.DataContext;
				if (dataContext != null)
				{
					LastSelectedItem = dataContext;
				}
				else
				{
					LastSelectedItem = null;
				}
			}

			if (EnableExtendedEditing)
			{
				var originalCellElement = e.OriginalSource as FrameworkElement;

				// Gets the view model associated with the clicked element
				var originalCellDataContext = originalCellElement.DataContext;

				// When handling "Action Icon Clicks", we say only do it if we are in single-select.
				// We don't know what would happen in multi-select (Which Action Icon would we click? The Selected one? that doesn't make sense)
				if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift) && SelectedItems.Count < 2)
				{
					// We are not clicking a multi-hot-key combo.  We can assume this is a General Mouse Click.
					// For selected cells that are either Checkbox / Button / Action Icon. Intercept the mouse click to propogate the action
					var parentGrid = originalCellElement.FindParentOfType<DataGridCell>();
					// Forwarding runs only for a cell that is not already editing. It checks for
					// an ImageButton, then a Button, then a CheckBox. A command is executed with
					// its parameter, otherwise Click is raised. The event is not marked handled
					// here, so routing continues.
					if (parentGrid != null)
					{
						if (!parentGrid.IsEditing)
						{
							var ai = originalCellElement.FindParentOfType<ImageButton>();
							if (ai != null)
							{
								if (ai.Command != null)
								{
									ai.Command.Execute(ai.CommandParameter);
								}
								else
								{
									ai.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, ai));
								}
							}
							else
							{
								var button = originalCellElement.FindParentOfType<System.Windows.Controls.Button>();
								if (button != null)
								{
									if (button.Command != null)
									{
										button.Command.Execute(button.CommandParameter);
									}
									else
									{
										button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, button));
									}
								}
								else
								{
									var checkbox = originalCellElement.FindParentOfType<CheckBox>();
									if (checkbox != null)
									{
										// Toggles the checkbox: null becomes true, true becomes
										// false, false becomes true.
										checkbox.IsChecked = checkbox.IsChecked.HasValue ? !checkbox.IsChecked : true;
									}
								}
							}
						}
					}
				}

				// A click on a selected, writable cell of a selected item makes that item the
				// edited one and marks the event handled, which stops the DataGrid's own mouse
				// handling for this click.
				var clickedOnAGridCell = originalCellElement.FindParentOfType<DataGridCell>();
				var selectedItemsList = SelectedItemsList;

				if (clickedOnAGridCell != null && selectedItemsList != null)
				{
					// There might be a more appropriate "OnSelected" though, this does the job
					if (clickedOnAGridCell.IsSelected && !clickedOnAGridCell.IsReadOnly)
					{
						if (!clickedOnAGridCell.IsEditing || originalCellElement is Panel) // Happens when your clicking the actionicons / opening a checkbox, for the first time (some unique behavior for having a checkbox)
						{
							if (selectedItemsList.Contains(originalCellDataContext))
							{
								e.Handled = true;
								// Turns off the previous item's cells before the new item is
								// stored, so only one item's cells are in edit mode.
								CommitEditingIfMovingToDifferentItem(originalCellDataContext);
								dataObjectBeingEdited = originalCellDataContext;
								RefreshEditModeForSelectedCells(); //Minimize editing editor renders
								clickedOnAGridCell.Focus();
								return;
							}
						}
					}
				}

				// A shift-click on an unselected cell may only extend the selection, so the
				// clicked item is stored as the preferred one for the selection change that
				// follows.
				if (clickedOnAGridCell != null && !clickedOnAGridCell.IsSelected)
				{
					if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
					{
						// If the End User is holding the shift key they might be extending the selection and not selecting the content of the desired cell
						// "preferredNextDataObjectForEditing" is used to bias opening editing pieces for the desired cell
						preferredNextDataObjectForEditing = originalCellDataContext;
					}
				}
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// With extended editing, the DataGrid's own Tab handling is bypassed and focus moves
			// to the next element, or to the previous one while Shift is held.
			if (EnableExtendedEditing && e.Key == Key.Tab)
			{
				// Subvert through our control flow
				e.Handled = true;

				var moveDir = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next;

				this.MoveFocus(new TraversalRequest(moveDir));
			}
			else
			{
				base.OnKeyDown(e);
			}
		}

		/// <summary>
		/// Compares by reference; only selected cells of the old item leave edit mode.
		/// </summary>
		private void CommitEditingIfMovingToDifferentItem(object newItem)
		{
			if (dataObjectBeingEdited != null && dataObjectBeingEdited != newItem)
			{
				foreach (var dataGridCellInfo in SelectedCells)
				{
					if (dataGridCellInfo.Item == dataObjectBeingEdited)
					{
						SetCellEditMode(dataGridCellInfo, false);
					}
				}
			}
		}

		/// <summary>
		/// Read-only cells are never switched, and a cell that cannot be found is ignored.
		/// </summary>
		private void SetCellEditMode(DataGridCellInfo cellInfo, bool isEditing)
		{
			var gridCell = TryToFindGridCell(this, cellInfo);
			if (gridCell != null && !gridCell.IsReadOnly)
			{
				gridCell.IsEditing = isEditing;
			}
		}

		/// <summary>
		/// Resolves a cell in steps: the row container for the item, the column's index in Columns,
		/// the cells presenter found in the row's visual tree, then the presenter's container at
		/// that index. Any missing step returns null.
		/// </summary>
		private static DataGridCell TryToFindGridCell(DataGrid grid, DataGridCellInfo cellInfo)
		{
			DataGridCell cell = null;
			if (grid != null)
			{
				var itemContainerGenerator = (DataGridRow)grid.ItemContainerGenerator.ContainerFromItem(cellInfo.Item);
				if (itemContainerGenerator != null)
				{
					var columnOrderIndex = grid.Columns.IndexOf(cellInfo.Column);
					if (columnOrderIndex > -1)
					{
						var presenter = GetVisualChild<DataGridCellsPresenter>(itemContainerGenerator);

						if (presenter != null)
						{
							cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnOrderIndex) as DataGridCell;
						}
					}
				}
			}

			return cell;
		}

		/// <summary>
		/// Depth-first search that checks each child and then its subtree before moving to the next
		/// sibling, returning the first match or null when none exists.
		/// </summary>
		private static T GetVisualChild<T>(Visual parent) where T : Visual
		{
			T child = default;

			var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
			for (var i = 0; i < numVisuals; i++)
			{
				var v = (Visual)VisualTreeHelper.GetChild(parent, i);
				child = v as T;
				if (child == null)
				{
					child = GetVisualChild<T>(v);
				}

				if (child != null)
				{
					break;
				}
			}

			return child;
		}
	}
}
