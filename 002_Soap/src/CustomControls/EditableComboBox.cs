/*
 * Turns the WPF ComboBox into an editable picker whose list narrows as the user types. A list
 * given through ItemSourceList is wrapped in its default ListCollectionView, and FilterItem keeps
 * the IDisplayObject items whose DisplayText contains the typed text, ignoring case. Edits in the
 * template's PART_EditableTextBox refresh that view and open the drop-down. When the text box
 * loses focus with nothing selected, the text is matched against the items; failing that, the
 * view's current item or the item held when focus arrived is restored, unless unlisted input is
 * allowed. The text-box handlers exist only after OnApplyTemplate has found that part.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Soap.CustomControls
{
	public class EditableComboBox : ComboBox
	{
		public EditableComboBox()
		{
			IsEditable = true;
			StaysOpenOnEdit = true;

			IsSynchronizedWithCurrentItem = false;
			IsTextSearchEnabled = true;

			// Both commands only toggle HideUncheckedItemsVisible; marking them handled stops the
			// routed command from travelling further up the tree.
			CommandBindings.Add(new CommandBinding(HideUncheckedItemsCommand, (s, e) => {
					HideUncheckedItemsVisible = false;
					e.Handled = true;
				})
			);
			CommandBindings.Add(new CommandBinding(ShowUncheckedItemsCommand, (s, e) => {
				HideUncheckedItemsVisible = true;
				e.Handled = true;
			})
			);
		}

		#region Custom Dependency Properties
		public static readonly DependencyProperty HideUncheckedItemsTextProperty = DependencyProperty.Register("HideUncheckedItemsText", typeof(string), typeof(EditableComboBox), new PropertyMetadata(""));

		public string HideUncheckedItemsText
		{
			get { return (string)GetValue(HideUncheckedItemsTextProperty); }
			set { SetValue(HideUncheckedItemsTextProperty, value); }
		}

		public static readonly DependencyProperty ShowUncheckedItemsTextProperty = DependencyProperty.Register("ShowUncheckedItemsText", typeof(string), typeof(EditableComboBox), new PropertyMetadata(""));

		public string ShowUncheckedItemsText
		{
			get { return (string)GetValue(ShowUncheckedItemsTextProperty); }
			set { SetValue(ShowUncheckedItemsTextProperty, value); }
		}

		/// <summary>
		/// Defaults to true; the Hide command sets it false and the Show command sets it true
		/// again.
		/// </summary>
		public static readonly DependencyProperty HideUncheckedItemsVisibleProperty = DependencyProperty.Register("HideUncheckedItemsVisible", typeof(bool), typeof(EditableComboBox), new PropertyMetadata(true));

		public bool HideUncheckedItemsVisible
		{
			get { return (bool)GetValue(HideUncheckedItemsVisibleProperty); }
			set { SetValue(HideUncheckedItemsVisibleProperty, value); }
		}

		public static readonly RoutedUICommand HideUncheckedItemsCommand = new RoutedUICommand("HideUncheckedItems", "HideUncheckedItemsCommand", typeof(EditableComboBox));

		public static readonly RoutedUICommand ShowUncheckedItemsCommand = new RoutedUICommand("ShowUncheckedItems", "ShowUncheckedItemsCommand", typeof(EditableComboBox));

		/// <summary>
		/// Holds the last non-null selection, taken when the text box gains focus and on every
		/// selection change; TryToResetToPrevSelected falls back to it when typed text matches
		/// nothing.
		/// </summary>
		private object SelectedItemOnReceivingFocus { get; set; }

		public static readonly DependencyProperty OpenDropDownOnFocusProperty = DependencyProperty.Register("OpenDropDownOnFocus", typeof(bool), typeof(EditableComboBox), new PropertyMetadata(false));
		
		public static readonly DependencyProperty ItemSourceListProperty = DependencyProperty.Register("ItemSourceList", typeof(IList), typeof(EditableComboBox), new PropertyMetadata(null, ItemSourceListPropertyChanged));

		public static readonly DependencyProperty SelectedItemCustomTextProperty = DependencyProperty.Register("SelectedItemCustomText", typeof(string), typeof(EditableComboBox), new PropertyMetadata(null));

		public static readonly DependencyProperty AllowUnlistedInputProperty = DependencyProperty.Register("AllowUnlistedInput", typeof(bool), typeof(EditableComboBox), new PropertyMetadata(false));

		public static readonly DependencyProperty ClearFilterOnLossTextboxFocusProperty = DependencyProperty.Register("ClearFilterOnLossTextboxFocus", typeof(bool), typeof(EditableComboBox), new PropertyMetadata(true));

		public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register("ShowBorder", typeof(bool), typeof(EditableComboBox), new PropertyMetadata(false));

		/// <summary>
		/// Looked up in the template on every access, so it is null before the template is applied
		/// or if the template lacks the part.
		/// </summary>
		protected TextBox EditableTextBox
		{
			get
			{
				return GetTemplateChild("PART_EditableTextBox") as TextBox;
			}
		}
		#endregion

		/// <summary>
		/// DisplayText is what FilterItem searches and what GetMatchingByDisplayText compares on
		/// lost focus.
		/// </summary>
		public interface IDisplayObject
		{
			string DisplayText { get; }

			string DisplayTextOrderValue { get; }

			bool MatchByValue(object value);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (EditableTextBox is not null)
			{
				EditableTextBox.LostFocus += EditableTextBox_LostFocus;
				EditableTextBox.GotFocus += EditableTextBox_GotFocus;
				EditableTextBox.TextChanged += EditableTextBox_TextChanged;
			}
		}
		
		public delegate void EditableComboBoxTextChangedEventHandler(object sender, EventArgs args);
		public event EditableComboBoxTextChangedEventHandler EditableComboBoxTextChanged;

		/// <summary>
		/// Called at the end of every text-box LostFocus; it is public, so other code can raise it
		/// too.
		/// </summary>
		public void RaiseEditableComboBoxTextChangedEvent()
		{
			EditableComboBoxTextChanged?.Invoke(this, new EventArgs());
		}

		private void EditableTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// to support pasting fully practically
			if (Text != (SelectedItem as IDisplayObject)?.DisplayText
				|| !string.IsNullOrEmpty(EditableTextBox.SelectedText) && EditableTextBox.SelectedText != EditableTextBox.Text)
			{
				// Runs when the text no longer equals the selected item's DisplayText, or when
				// only part of the text is selected; the refresh runs FilterItem again over every
				// item with the new text.
				if (ItemsSource is CollectionView view)
				{
					view.Refresh();
					ItemsSource = view;
				}
			}

			if (EditableTextBox.IsFocused || IsFocused)
			{
				if (!this.IsDropDownOpen)
				{
					try
					{
						// Any exception from opening the drop-down is swallowed, so typing goes on
						// even if the popup cannot open.
						this.IsDropDownOpen = true;
					}
					catch
					{
					}

					// Collapses the selection to its end so the next keystroke appends; with
					// SelectionStart 3 and SelectionLength 4, the caret lands at 7 with nothing
					// selected.
					int caretIndex = EditableTextBox.SelectionStart + EditableTextBox.SelectionLength;
					EditableTextBox.Select(caretIndex, 0);
				}
			}
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// With OpenDropDownOnFocus set, Up and Down are consumed before the base ComboBox sees
			// them, so arrow keys cannot change the selection.
			if (OpenDropDownOnFocus)
			{
				if (e.Key == Key.Up || e.Key == Key.Down)
				{
					e.Handled = true;
					return;
				}
			}
			base.OnPreviewKeyDown(e);
		}

		public bool OpenDropDownOnFocus
		{
			get { return (bool)GetValue(OpenDropDownOnFocusProperty); }
			set { SetValue(OpenDropDownOnFocusProperty, value); ; }
		}

		private void EditableTextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			SelectedItemOnReceivingFocus = SelectedItem;

			// Clearing the text and selection makes FilterItem pass every item, so the drop-down
			// opens on the full list.
			if (OpenDropDownOnFocus)
			{
				IsDropDownOpen = true;
				Text = string.Empty;
				SelectedItem = null;
				if (EditableTextBox is not null && !string.IsNullOrWhiteSpace(EditableTextBox.Text))
				{
					EditableTextBox.Text = string.Empty;
				}
			}
		}

		public IList ItemSourceList
		{
			get { return (IList)GetValue(ItemSourceListProperty); }
			set { SetValue(ItemSourceListProperty, value); }
		}

		/// <summary>
		/// A null new list leaves ItemsSource unchanged; otherwise assigning the filtered view as
		/// ItemsSource also triggers OnItemsSourceChanged.
		/// </summary>
		public static void ItemSourceListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is EditableComboBox comboBox && e.NewValue is not null)
			{
				// set filter
				var view = CollectionViewSource.GetDefaultView(e.NewValue) as ListCollectionView;
				view.Filter = comboBox.FilterItem;

				comboBox.ItemsSource = view;
			}
		}

		public string SelectedItemCustomText
		{
			get { return (string)GetValue(SelectedItemCustomTextProperty); }
			set { SetValue(SelectedItemCustomTextProperty, value); }
		}

		public bool AllowUnlistedInput
		{
			get { return (bool)GetValue(AllowUnlistedInputProperty); }
			set { SetValue(AllowUnlistedInputProperty, value); }
		}

		public bool ClearFilterOnLossTextboxFocus
		{
			get { return (bool)GetValue(ClearFilterOnLossTextboxFocusProperty); }
			set { SetValue(ClearFilterOnLossTextboxFocusProperty, value); }
		}

		public bool ShowBorder
		{
			get { return (bool)GetValue(ShowBorderProperty); }
			set { SetValue(ShowBorderProperty, value); }
		}

		private void EditableTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			if (SelectedItem == null)
			{
				// nothing selected, so validate the typed text when leaving the textbox
				if (CollectionViewSource.GetDefaultView(ItemsSource) is ListCollectionView view)
				{
					// A view positioned before its first item is moved onto the first one, so
					// CurrentItem can serve as a fallback below.
					if (view.IsCurrentBeforeFirst)
					{
					view.MoveCurrentToNext();
					}

					// if displaytext matches
					var displayedObject = GetMatchingByDisplayText(view, EditableTextBox.Text);
					if (displayedObject != null)
					{
						SetSelectedItem(displayedObject);
					}
					else
					{
						// With AllowUnlistedInput set, the typed text stays as it is and no item
						// is selected.
						if (AllowUnlistedInput is false)
						{
							if (view.CurrentItem != null)
							{
								SetSelectedItem(view.CurrentItem);
							}
							else
							{
								TryToResetToPrevSelected();
							}
						}
					}
				}
			}

			// Passes every item again only when FilterItem does, that is when the text is empty or
			// the drop-down is closed.
			if (ClearFilterOnLossTextboxFocus)
			{
				ClearFilter();
			}
			RaiseEditableComboBoxTextChangedEvent();
		}

		/// <summary>
		/// Returns the first IDisplayObject whose DisplayText equals the text exactly and
		/// case-sensitively, so "abc" does not match "ABC"; null when nothing matches.
		/// </summary>
		private IDisplayObject GetMatchingByDisplayText(ListCollectionView view, string textToMatch)
		{
			if (view.SourceCollection is IEnumerable enumerable)
			{
				foreach (var item in enumerable)
				{
					if (item is IDisplayObject displayObject && string.Equals(textToMatch, displayObject.DisplayText))
					{
						return displayObject;
					}
				}
			}
			return null;
		}

		private void TryToResetToPrevSelected()
		{
			// Does nothing if no item was ever selected, which leaves the selection null.
			if (SelectedItemOnReceivingFocus != null)
			{
				SetSelectedItem(SelectedItemOnReceivingFocus);
			}
		}

		/// <summary>
		/// Sets the dependency property directly; the item's DisplayText goes into Text only when
		/// DisplayMemberPath is set and the item implements IDisplayObject.
		/// </summary>
		private void SetSelectedItem(object item)
		{
			SetValue(SelectedItemProperty, item);
			// ensure the display text associated with the match is set
			if (!string.IsNullOrEmpty(DisplayMemberPath))
			{
				if (item is IDisplayObject displayObject)
				{
					SetValue(TextProperty, displayObject.DisplayText);
				}
			}
		}


		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			// Null selections are skipped so that clearing the box does not erase the fallback
			// item.
			if (SelectedItem is not null)
			{
				SelectedItemOnReceivingFocus = SelectedItem;
			}
		}

		protected override void OnDropDownOpened(EventArgs e)
		{
			base.OnDropDownOpened(e);
		}

		/// <summary>
		/// Moves FilterItem from the old source's default view to the new one, so a view filters
		/// only while it is this control's ItemsSource.
		/// </summary>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (oldValue != null)
			{
				var oldView = CollectionViewSource.GetDefaultView(oldValue);
				if (oldView != null)
				{
					oldView.Filter -= FilterItem;
				}
			}

			if (newValue != null)
			{
				var newView = CollectionViewSource.GetDefaultView(newValue);
				if (newView != null)
				{
					newView.Filter += FilterItem;
				}
			}

			base.OnItemsSourceChanged(oldValue, newValue);
		}

		/// <summary>
		/// Returns true for Shift, Ctrl, Alt, Caps Lock, Insert and Scroll Lock, left or right, and
		/// false for any other key.
		/// </summary>
		public bool IsModififerKey(Key key)
		{
			if (key == Key.LeftShift
				|| key == Key.RightShift
				|| key == Key.LeftCtrl
				|| key == Key.RightCtrl
				|| key == Key.LeftAlt
				|| key == Key.RightAlt
				|| key == Key.CapsLock
				|| key == Key.CapsLock
				|| key == Key.Insert
				|| key == Key.Scroll)
			{
				return true;
			}
			return false;
		}
		
		private void RefreshFilter()
		{
			(ItemsSource as CollectionView)?.Refresh();
		}

		/// <summary>
		/// Only refreshes the view; whether items reappear depends on FilterItem passing them under
		/// the current text and drop-down state.
		/// </summary>
		public void ClearFilter()
		{
			RefreshFilter();
		}

		private bool FilterItem(object value)
		{
			// Items that do not implement IDisplayObject always pass the filter.
			if (value is IDisplayObject displayObject)
			{
				if (Text is null)
				{
					return true;
				}

				if (Text?.Length == 0)
				{
					return true;
				}

				// A closed drop-down shows the whole list regardless of the text.
				if (IsDropDownOpen is false)
				{
					return true;
				}

				string searchText = null;
				// When part of the text is selected, only the text before the selection is
				// searched; with "London" and "don" selected (start 3, length 3) the search text
				// is "Lon".
				if (EditableTextBox?.SelectionStart >= 0 && IsDropDownOpen)
				{
					// user has selected a part of the text, most likely a whole, and is typing so num characters selected needs to be excluded
					if (EditableTextBox?.SelectionLength > 0)
					{
						searchText = EditableTextBox?.Text.Substring(0, EditableTextBox.SelectionStart);
					}
				}
				// An empty prefix, as when the whole text is selected from position 0, falls back
				// to searching the full text.
				if (string.IsNullOrEmpty(searchText))
				{
					searchText = EditableTextBox?.Text;
				}
				searchText ??= string.Empty;

				// Case-insensitive substring test, so "lon" matches "London"; an item with a null
				// DisplayText is filtered out.
				return displayObject.DisplayText?.ToLower()?.Contains(searchText?.ToLower()) == true;
			}

			return true;
		}
	}

}
