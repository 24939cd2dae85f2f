/*
 * Lets the user build a list of distinct text entries, shown as deletable tags, by typing into an
 * editable ComboBox or picking a suggestion from its drop-down. SelectedTextItemList is the bound
 * source of truth. The control watches it for additions and mirrors each added string into
 * SelectedTaggableItemList as a TaggbleItem. Typed text is committed on Enter or Tab, and a chosen
 * suggestion when the drop-down closes; both paths add to SelectedTextItemList so that the watcher
 * creates the tag. Deleting a tag removes it from both lists, and SuggestionValues_Filtered is
 * re-announced after changes so the suggestions hide entries that are already selected.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Soap.GuardianLists.DisplayObject;

namespace Soap.CustomControls
{
    public partial class MultiTextInputControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the tag objects shown for the selected strings; entries are added only through
        /// AddTaggableItem and cleared when a new SelectedTextItemList is assigned.
        /// </summary>
        private ObservableCollection<TaggbleItem> selectedTaggableItemList = [];

        public MultiTextInputControl()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses reflection over every public property of the runtime type, inherited ones included,
        /// and raises PropertyChanged for each name so that bindings on any of them read again.
        /// </summary>
        public void RefreshAllProperties()
        {
            var type = GetType();
            var properties = type.GetProperties();
            foreach (var property in properties)
            {
                RefreshProperty(property.Name);
            }
        }


        public ObservableCollection<string> SelectedTextItemList
        {
            get => (ObservableCollection<string>)GetValue(SelectedTextItemListProperty);
            // WPF bindings write through SetValue directly and skip this setter, so the change
            // callback keeps the tags in sync; this setter only adds notifications for assignments
            // made from code.
            set
            {
                if (Equals(SelectedTextItemList, value))
                {
                    return;
                }
                SetValue(SelectedTextItemListProperty, value);
                RefreshProperty(nameof(SuggestionValues_Filtered));
                RefreshProperty(nameof(SelectedTextItemList));
            }
        }

        public static readonly DependencyProperty SelectedTextItemListProperty =
            DependencyProperty.Register(nameof(SelectedTextItemList),
                typeof(ObservableCollection<string>),
                typeof(MultiTextInputControl),
                new PropertyMetadata(null, SelectedTextItemListChangedCallback));

        public ObservableCollection<StringDisplayObject> SuggestionValues
        {
            get => (ObservableCollection<StringDisplayObject>)GetValue(SuggestionValuesProperty);
            set
            {
                if (Equals(SuggestionValues, value))
                {
                    return;
                }
                SetValue(SuggestionValuesProperty, value);
                RefreshProperty(nameof(SuggestionValues_Filtered));
                RefreshProperty(nameof(SuggestionValues));
            }
        }

        public static readonly DependencyProperty SuggestionValuesProperty =
        DependencyProperty.Register(nameof(SuggestionValues),
            typeof(ObservableCollection<StringDisplayObject>),
            typeof(MultiTextInputControl),
            new PropertyMetadata(new ObservableCollection<StringDisplayObject>(), SuggestionValuesChangedCallback));

        /// <summary>
        /// Runs for binding-driven changes too, which bypass the CLR setter, so the filtered
        /// suggestions are recomputed either way.
        /// </summary>
        public static void SuggestionValuesChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MultiTextInputControl control)
            {
                control.RefreshProperty(nameof(SuggestionValues_Filtered));
            }
        }

        /// <summary>
        /// Moves the Add watcher from the old collection to the new one and rebuilds the tags from
        /// the new collection's current contents. Removing the handler before adding it leaves
        /// exactly one subscription, so each added string yields one tag.
        /// </summary>
        public static void SelectedTextItemListChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MultiTextInputControl control)
            {
                if (e.OldValue is ObservableCollection<string> oldCollection)
                {
                    oldCollection.CollectionChanged -= control.OldCollection_CollectionChanged;
                }

                if (e.NewValue is ObservableCollection<string> newCollection)
                {
                    newCollection.CollectionChanged -= control.OldCollection_CollectionChanged;
                    newCollection.CollectionChanged += control.OldCollection_CollectionChanged;
                    // Clearing first keeps the previous collection's tags from lingering beside
                    // the rebuilt ones.
                    control.SelectedTaggableItemList.Clear();

                    control.AddTaggableItemsFromTextList(newCollection);
                }
            }
        }

        public ObservableCollection<TaggbleItem> SelectedTaggableItemList
        {
            get => selectedTaggableItemList;
            set
            {
                if (Equals(selectedTaggableItemList, value))
                {
                    return;
                }
                selectedTaggableItemList = value;
                RefreshProperty(nameof(SelectedTaggableItemList));
            }
        }

        /// <summary>
        /// Reacts only to Add actions, turning each added non-null string into one new tag;
        /// removals are mirrored by RemoveText, which edits both lists itself.
        /// </summary>
        private void OldCollection_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                AddTaggableItemsFromTextList(e.NewItems.OfType<string>().ToList());
            }
        }

        private void AddTaggableItemsFromTextList(IEnumerable<string> newItems)
        {
            foreach (var item in newItems)
            {
                if (item is not null)
                {
                    var text = item;
                    AddTaggableItem(text);
                }
            }
        }

        public IEnumerable<StringDisplayObject>? SuggestionValues_Filtered
        {
            get
            {
                // Keeps suggestions whose DisplayText matches no selected entry, ignoring case:
                // with suggestions Apple and Pear and selection ["apple"] it returns only Pear. A
                // null SelectedTextItemList makes Any yield null, which is not true, so every
                // suggestion is kept; a null SuggestionValues returns null. ToList takes a
                // snapshot, so bindings see changes only after PropertyChanged is raised for this
                // name.
                return SuggestionValues?
                    .Where(x => SelectedTextItemList?.Any(y => string.Equals(y, x.DisplayText, StringComparison.OrdinalIgnoreCase)) != true)
                    .ToList();
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // If the control gets focus, forward it to the ComboBox
            editableCombobox.Focus();
    }
        /// <summary>
        /// Preview runs before the inner ComboBox handles the key, so Enter and Tab are taken here
        /// first.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Check if the Enter key (or Tab key) is pressed
            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                var text = editableCombobox.Text;
                if (!string.IsNullOrEmpty(text))
                {
                    // Add the text unless it is already selected
                    if (SelectedTextItemList?.Any(x => string.Equals(x, text, StringComparison.OrdinalIgnoreCase)) != true)
                    {
                        // Because the check ignores case, typing APPLE while apple is selected
                        // adds nothing, yet the input is still cleared and the key consumed.
                        AddSelectedTextItem(text);
                        RemoveSuggestionItem(text);
                    }

                    // Clear the input
                    editableCombobox.Text = string.Empty;

                    // Marking the key handled keeps Tab from moving focus away while text was
                    // pending; with an empty box, Tab and Enter fall through to normal handling.
                    e.Handled = true; // Prevent default key handling
                }
            }
        }

        private void AddSelectedTextItem(string text)
        {
            // When no list is bound yet, SetCurrentValue creates one without replacing a binding.
            // The change callback then subscribes to it, so the Add below raises CollectionChanged
            // and the tag is created in OldCollection_CollectionChanged.
            if (SelectedTextItemList is null)
            {
                SetCurrentValue(SelectedTextItemListProperty, new ObservableCollection<string>());
            }

            // Add the item to the list
            SelectedTextItemList.Add(text);
        }

        private void AddTaggableItem(string text)
        {
            var taggableItem = CreateTaggableItem(text);
            SelectedTaggableItemList.Add(taggableItem);
        }

        private TaggbleItem CreateTaggableItem(string text)
        {
            var taggableRemoverItem = new TaggbleItem()
            {
                Caption = text,
                ToolTipCaption = text,
                IsDeletable = true
            };

            // The closure captures the item itself, so deleting a tag removes that exact instance
            // from the tag list and its Caption from the text list.
            taggableRemoverItem.DeleteAction = () =>
            {
                RemoveText(taggableRemoverItem);
            };

            return taggableRemoverItem;
        }

        /// <summary>
        /// Re-announces SuggestionValues_Filtered so bindings recompute it; the filter then
        /// excludes the newly selected text.
        /// </summary>
        private void RemoveSuggestionItem(string text)
        {
            // Remove the item that was added from the suggestion list
            RefreshProperty(nameof(SuggestionValues_Filtered));
        }

        public void RemoveText(TaggbleItem taggbleItem)
        {
            SelectedTaggableItemList?.Remove(taggbleItem);
            // Drops the first string equal to the Caption, compared case-sensitively.
            SelectedTextItemList?.Remove(taggbleItem.Caption);
            RefreshProperty(nameof(SuggestionValues_Filtered));
        }

        private void editableCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { }

        private void editableCombobox_DropDownClosed(object sender, EventArgs e)
        {
            // DropDownClosed fires on every close, with or without a choice; resetting
            // SelectedItem afterwards stops a later close from adding the same suggestion again.
            if (editableCombobox.SelectedItem is StringDisplayObject selectedItem)
            {
                var itemText = selectedItem.DisplayText;
                AddSelectedTextItem(itemText);
                RemoveSuggestionItem(itemText);

                // Reset the selection and close the dropdown
                editableCombobox.SelectedItem = null;
                editableCombobox.IsDropDownOpen = false;
            }
        }
    }
}
