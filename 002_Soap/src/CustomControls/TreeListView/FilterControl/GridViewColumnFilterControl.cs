/*
 * Provides the popup panel for sorting and filtering one column of an ExtendedTreeListView.
 * InitializeFilter binds the control to a column, seeds the column's filters from the parent tree,
 * and gives the view model a callback. That callback merges the sort and filter changes it is
 * handed into the column, then pushes them to the tree. OnApplyTemplate finds the named template
 * parts, hooks their events, locates the enclosing Popup and moves keyboard focus into it. Popup
 * open and close then sync the view model with the column, and the OK path (also used by the sort
 * menu items) applies the filters and closes the popup.
 */
using FastCloner.Code;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Soap.CustomControls.TreeListView.FilterControl
{
    /// <summary>
    /// Each part is looked up by name in the Template during OnApplyTemplate; a missing part yields
    /// null and its feature is skipped, but the direct casts in InitOkButton, InitCancelButton,
    /// InitSortMenuItems and InitFilterOptionsListBox throw if a part with that name has a
    /// different type.
    /// </summary>
    [TemplatePart(Name = AscendingMenuItemName, Type = typeof(MenuItem))]
    [TemplatePart(Name = DescendingMenuItemName, Type = typeof(MenuItem))]
    [TemplatePart(Name = OkButtonName, Type = typeof(Button))]
    [TemplatePart(Name = CancelButtonName, Type = typeof(Button))]
    [TemplatePart(Name = SearchControlName, Type = typeof(SearchControl))]
    [TemplatePart(Name = DateRangeControlName, Type = typeof(DateRangeControl))]
    [TemplatePart(Name = FocusableBorderName, Type = typeof(Border))]
    [TemplatePart(Name = FilterOptionsListBoxName, Type = typeof(ListBox))]
    public class GridViewColumnFilterControl : Control, IGridViewColumnFilterControl, IAssociatedView
    {
        /// <summary>
        /// These names must match the x:Name values in the control template; Sort_MenuItem_Click
        /// also compares a clicked MenuItem's Name against the two sort names.
        /// </summary>
        private const string AscendingMenuItemName = "PART_AscendingMenuItem";
        private const string DescendingMenuItemName = "PART_DescendingMenuItem";
        private const string OkButtonName = "PART_OkButton";
        private const string CancelButtonName = "PART_CancelButton";
        private const string SearchControlName = "PART_SearchTextControl";
        private const string DateRangeControlName = "PART_DateRangeControl";
        private const string FocusableBorderName = "PART_FocusableBorder";
        private const string FilterOptionsListBoxName = "PART_FilterOptionsListBox";

        /// <summary>
        /// Set only by InitializeFilter; stays null until then, so the popup handlers and the event
        /// helpers check for null before using it.
        /// </summary>
        private CustomGridViewColumn _column;
        /// <summary>
        /// The popup's PlacementTarget when that is a ToggleButton; Popup_Closed unchecks it so the
        /// button's state matches the closed popup.
        /// </summary>
        private ToggleButton _filterToggleButton;
        private Popup _popup;
        private MenuItem ascendingMenuItem;
        private MenuItem descendingMenuItem;
        private Button okButton;
        private Button cancelButton;
        private SearchControl _searchControl;
        private DateRangeControl _dateRangeControl;
        private Border _focusableBorder;
        /// <summary>
        /// Set to true while Sort_MenuItem_Click runs, so a click raised again during that work
        /// returns at once instead of applying twice.
        /// </summary>
        private bool sortDirectionUpdating;
        private ListBox filterOptionsListBox;

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), 
                typeof(GridViewColumnFilterControl), new PropertyMetadata(false));

        public static readonly DependencyProperty FilterOptionsItemsSourceProperty =
            DependencyProperty.Register("FilterOptionsItemsSource", typeof(FilterDescriptionViewModelCollection), 
                typeof(GridViewColumnFilterControl), new PropertyMetadata(null,
                new PropertyChangedCallback(OnFilterOptionsItemsSourceChanged)));

        /// <summary>
        /// Defaults to Collapsed; the filter options list box is only configured when this is
        /// Visible at the time the template is applied.
        /// </summary>
        public static readonly DependencyProperty FilterOptionsVisibilityProperty =
            DependencyProperty.Register("FilterOptionsVisibility", typeof(Visibility),
                typeof(GridViewColumnFilterControl), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// When null, InitFilterOptionsListBox falls back to the resource keyed
        /// CheckableListBoxItemStyle.
        /// </summary>
        public static readonly DependencyProperty FilterOptionsItemContainerStyleProperty =
            DependencyProperty.Register("FilterOptionsItemContainerStyle", typeof(Style), 
                typeof(GridViewColumnFilterControl), new PropertyMetadata((object)null));

        /// <summary>
        /// When null, InitFilterOptionsListBox falls back to the resource keyed
        /// DefaultFilterOptionsItemTemplate.
        /// </summary>
        public static readonly DependencyProperty FilterOptionsItemTemplateProperty =
            DependencyProperty.Register("FilterOptionsItemTemplate", typeof(DataTemplate), 
                typeof(GridViewColumnFilterControl), new PropertyMetadata((object)null));

        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(CustomSortDirection), 
                typeof(GridViewColumnFilterControl), new PropertyMetadata(CustomSortDirection.None,
                new PropertyChangedCallback(OnSortDirectionChanged)));

        /// <summary>
        /// Default header texts for the two sort menu items; they can be replaced through the
        /// properties, for example to localize them.
        /// </summary>
        public static readonly DependencyProperty AscendingMenuItemHeaderProperty =
            DependencyProperty.Register("AscendingMenuItemHeader",
                typeof(string), typeof(GridViewColumnFilterControl), new PropertyMetadata("Sort A to Z"));

        public static readonly DependencyProperty DescendingMenuItemHeaderProperty =
            DependencyProperty.Register("DescendingMenuItemHeader",
                typeof(string), typeof(GridViewColumnFilterControl), new PropertyMetadata("Sort Z to A"));

        public static readonly DependencyProperty FilterDescription1Property =
            DependencyProperty.Register("FilterDescription1", typeof(FilterDescriptionViewModel),
                typeof(GridViewColumnFilterControl), new PropertyMetadata((object)null));

        public static readonly DependencyProperty FilterDescription1VisibilityProperty =
            DependencyProperty.Register("FilterDescription1Visibility", typeof(Visibility),
                typeof(GridViewColumnFilterControl), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Nullable type, so null is a valid value, but the default is FilterDescriptionType.String
        /// rather than null.
        /// </summary>
        public static readonly DependencyProperty FilterDescription1TypeProperty =
            DependencyProperty.Register("FilterDescription1Type", typeof(FilterDescriptionType?),
                typeof(GridViewColumnFilterControl), new PropertyMetadata(FilterDescriptionType.String));

        /// <summary>
        /// Both Visible and Hidden cause the sort menu items to be wired in OnApplyTemplate; only
        /// Collapsed skips them.
        /// </summary>
        public static readonly DependencyProperty SortVisibilityProperty =
            DependencyProperty.Register("SortVisibility", typeof(Visibility),
                typeof(GridViewColumnFilterControl), new PropertyMetadata(Visibility.Visible));
        
        public bool IsActive
        {
            get
            {
                return (bool)GetValue(IsActiveProperty);
            }
            set
            {
                SetValue(IsActiveProperty, value);
            }
        }

        public FilterDescriptionViewModelCollection FilterOptionsItemsSource
        {
            get
            {
                return (FilterDescriptionViewModelCollection)GetValue(FilterOptionsItemsSourceProperty);
            }
            set
            {
                SetValue(FilterOptionsItemsSourceProperty, value);
            }
        }

        public Visibility FilterOptionsVisibility
        {
            get
            {
                return (Visibility)GetValue(FilterOptionsVisibilityProperty);
            }
            set
            {
                SetValue(FilterOptionsVisibilityProperty, value);
            }
        }

        public Style FilterOptionsItemContainerStyle
        {
            get
            {
                return (Style)GetValue(FilterOptionsItemContainerStyleProperty);
            }
            set
            {
                SetValue(FilterOptionsItemContainerStyleProperty, value);
            }
        }

        public DataTemplate FilterOptionsItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(FilterOptionsItemTemplateProperty);
            }
            set
            {
                SetValue(FilterOptionsItemTemplateProperty, value);
            }
        }

        public CustomSortDirection SortDirection
        {
            get
            {
                return (CustomSortDirection)GetValue(SortDirectionProperty);
            }
            set
            {
                SetValue(SortDirectionProperty, value);
            }
        }

        public string AscendingMenuItemHeader
        {
            get
            {
                return (string)GetValue(AscendingMenuItemHeaderProperty);
            }
            set
            {
                SetValue(AscendingMenuItemHeaderProperty, value);
            }
        }

        public string DescendingMenuItemHeader
        {
            get
            {
                return (string)GetValue(DescendingMenuItemHeaderProperty);
            }
            set
            {
                SetValue(DescendingMenuItemHeaderProperty, value);
            }
        }

        public FilterDescriptionViewModel FilterDescription1
        {
            get
            {
                return (FilterDescriptionViewModel)GetValue(FilterDescription1Property);
            }
            set
            {
                SetValue(FilterDescription1Property, value);
            }
        }

        public Visibility FilterDescription1Visibility
        {
            get
            {
                return (Visibility)GetValue(FilterDescription1VisibilityProperty);
            }
            set
            {
                SetValue(FilterDescription1VisibilityProperty, value);
            }
        }

        public FilterDescriptionType? FilterDescription1Type
        {
            get
            {
                return (FilterDescriptionType?)GetValue(FilterDescription1TypeProperty);
            }
            set
            {
                SetValue(FilterDescription1TypeProperty, value);
            }
        }

        public Visibility SortVisibility
        {
            get
            {
                return (Visibility)GetValue(SortVisibilityProperty);
            }
            set
            {
                SetValue(SortVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Points the default style key at this type so the style defined for
        /// GridViewColumnFilterControl supplies the template and its PART_ elements.
        /// </summary>
        static GridViewColumnFilterControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GridViewColumnFilterControl), 
                new FrameworkPropertyMetadata(typeof(GridViewColumnFilterControl)));
        }

        private static void OnFilterOptionsItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returns null whenever DataContext is not a GridViewColumnFilterViewModel, so every use
        /// must tolerate a null result.
        /// </summary>
        public GridViewColumnFilterViewModel GridViewColumnFilterViewModel
        {
            get
            {
                return this.DataContext as GridViewColumnFilterViewModel;
            }
        }

        /// <summary>
        /// Connects the control to a column; it must run before the popup is used, since the popup
        /// handlers and the apply callback all work through _column and the view model created or
        /// reused here.
        /// </summary>
        public virtual void InitializeFilter(CustomGridViewColumn column)
        {
            // A null column leaves any earlier column, DataContext and callback in place.
            if (column == null)
                return;

            _column = column;

            // if FilterDescriptions not present in column, initialize new collection
            if (_column.FilterDescriptions == null)
            {
                // Guarantees a non-null collection, so the AddRange and Add calls below and in the
                // callback can run without a null check.
                _column.FilterDescriptions = new FilterDescriptionCollection();
            }

            // if data context not set, assign new GridViewColumnFilterViewModel
            if (DataContext == null)
            {
                // Only created when nothing is set, so a DataContext supplied by the caller is
                // kept; the view model gets the column's member path and this control as its view.
                this.DataContext = new GridViewColumnFilterViewModel()
                {
                    SortOrFilterMemberPath = _column.SortOrFilterMemberPath,
                    AssociatedView = this
                };
            }
            

            // if column doesn't have filterDescriptions, but tree view has, copy the matching filters from the tree list view to the column
            if (_column.FilterDescriptions == null || _column.FilterDescriptions.Count == 0)
            {
                // Seeds an empty column from the tree. For example, if the tree holds filters on
                // Name and Date and the column's SortOrFilterMemberPath is Name, only the Name
                // filters are added to the column.
                var filter = _column.Parent as ExtendedTreeListView;
                if (filter != null && filter.FilterDescriptions != null && filter.FilterDescriptions.Count > 0)
                {
                    var filterDescriptions = filter.FilterDescriptions.Where(x => x.MemberPath.Equals(column.SortOrFilterMemberPath));
                    if (filterDescriptions != null)
                    {
                        _column.FilterDescriptions.AddRange(filterDescriptions);
                    }
                }
            }

            // Hands the view model the column's current sort direction, its filter collection and
            // a callback; the callback receives args carrying SortDirection, RemovedFilters and
            // AddedFilters and applies them to the column and the tree.
            GridViewColumnFilterViewModel.Prepare(_column.SortDirection, _column.FilterDescriptions, args =>
            {
                // bool variables for notifying update to TreeListView
                bool isSortDirectionUpdated = false;
                bool isFilterUpdated = false;

                // Handle sort, if new sort direction is assigned
                if (args.SortDirection != CustomSortDirection.None && _column.SortDirection != args.SortDirection)
                {
                    _column.SortDirection = args.SortDirection;

                    UpdateTreeListViewSortDescription(_column);
                    isSortDirectionUpdated = true;
                }

                // Marks a filter change whenever the args list any removals or additions, even if
                // none of them match an existing column filter.
                if ((args.RemovedFilters != null && args.RemovedFilters.Count > 0) || 
                    (args.AddedFilters != null && args.AddedFilters.Count > 0))
                {
                    isFilterUpdated = true;
                }

                // remove filter descriptions, if exist in filter description collection
                if (args.RemovedFilters != null && args.RemovedFilters.Count > 0 && _column.FilterDescriptions != null)
                {
                    // Tags filters are removed value by value. Example: the column holds a Tags
                    // filter with DisplayText Color and values Red and Blue; removing Red leaves
                    // the filter with Blue, and a later removal of Blue empties the list and drops
                    // the whole filter.
                    foreach (IFilterDescription removedItem in args.RemovedFilters)
                    {
                        // For tag filtration only tag values are considered and not tag object itself
                        if (removedItem.MemberPath == "Tags")
                        {
                            IFilterDescription filter = 
                                _column.FilterDescriptions.FirstOrDefault(x => x.MemberPath == removedItem.MemberPath && x.DisplayText == removedItem.DisplayText);

                            if (filter != null)
                            {
                                if (removedItem.Value is Tag removedTagObject && removedTagObject.TagValues != null && removedTagObject.TagValues.Count > 0)
                                {
                                    if (filter.Value is Tag filterTagObject && filterTagObject.TagValues != null && filterTagObject.TagValues.Count > 0)
                                    {
                                        foreach (TagValue removedTagValueItem in removedTagObject.TagValues)
                                        {
                                            // Tag values match on their Value alone, so two
                                            // different TagValue objects with the same Value count
                                            // as the same entry.
                                            TagValue tagValue = filterTagObject.TagValues.FirstOrDefault(x => x.Value == removedTagValueItem.Value);
                                            if (tagValue != null)
                                            {
                                                filterTagObject.TagValues.Remove(tagValue);
                                            }
                                        }

                                        // The whole filter is removed from the column only when
                                        // no tag values remain after the removal. While values
                                        // remain, the filter object stays on the column with the
                                        // rest of its TagValues list.
                                        if (filterTagObject.TagValues?.Any() != true)
                                        {
                                            _column.FilterDescriptions.Remove(filter);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other filters match on DisplayText alone, whatever their MemberPath;
                            // only the first match is removed for each removed item.
                            IFilterDescription filter =
                                _column.FilterDescriptions.FirstOrDefault(x => x.DisplayText == removedItem.DisplayText);

                            if (filter != null)
                            {
                                _column.FilterDescriptions.Remove(filter);
                            }
                        }
                    }
                }

                // Add new filter descriptions, if new filter is added
                if (args.AddedFilters != null && args.AddedFilters.Count > 0)
                {
                    foreach (IFilterDescription addedItem in args.AddedFilters)
                    {
                        // An added Tags filter is merged into an existing one with the same
                        // MemberPath and DisplayText; only when no such filter exists is the added
                        // object itself stored on the column.
                        if (addedItem.MemberPath == "Tags")
                        {
                            IFilterDescription filter =
                               _column.FilterDescriptions.FirstOrDefault(x => x.MemberPath == addedItem.MemberPath && x.DisplayText == addedItem.DisplayText);

                            if (filter != null)
                            {
                                if (addedItem.Value is Tag addedTagObject && addedTagObject.TagValues != null && addedTagObject.TagValues.Count > 0)
                                {
                                    // The filter's TagValues list is created when null, so the
                                    // merge loop below can always add to it.
                                    if (filter.Value is Tag filterTagObject && filterTagObject != null)
                                    {
                                        if (filterTagObject.TagValues == null)
                                        {
                                            filterTagObject.TagValues = new List<TagValue>();
                                        }

                                        foreach (TagValue addedTagValueItem in addedTagObject.TagValues)
                                        {
                                            TagValue tagValue = 
                                                filterTagObject.TagValues.FirstOrDefault(x => x.Value == addedTagValueItem.Value);

                                            // Skips values already present by Value. Example: the
                                            // existing values are Red and Blue, and the added
                                            // values are Blue and Green; only Green is appended.
                                            if (tagValue == null)
                                            {
                                                filterTagObject.TagValues.Add(addedTagValueItem);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _column.FilterDescriptions.Add(addedItem);
                            }
                        }
                        else
                        { 
                            // Non-tag filters are appended without a duplicate check.
                            _column.FilterDescriptions.Add(addedItem);
                        }
                    }
                }

                // Asks the column to refresh these two named properties after its sort or filter
                // collection may have changed.
                _column.RefreshProperty("IsFilterActive");
                _column.RefreshProperty("SortOrFilterState");

                // update tree list view
                UpdateTreeListViewColumnFilters(_column);


                // The tree's column filters are updated on every callback, but the change event is
                // raised only when the sort or the filters actually changed.
                if (isSortDirectionUpdated || isFilterUpdated)
                {

                    // raise sort, filter changed event over tree list view
                    RaiseSortOrFilterChangedEvent();
                }

            });
        }

        /// <summary>
        /// Reports the tree's full SortDescriptions and FilterDescriptions, not only this column's,
        /// and does nothing when the column's Parent is not an ExtendedTreeListView.
        /// </summary>
        private void RaiseSortOrFilterChangedEvent()
        {
            if (this._column != null)
            {
                var tree = _column.Parent as ExtendedTreeListView;
                if (tree != null)
                {
                    tree.RaiseSortOrFilterChangedEvent(tree.SortDescriptions, tree.FilterDescriptions);
                }
            }
        }

        /// <summary>
        /// Does nothing when the column is null or its Parent is not an ExtendedTreeListView; the
        /// tree then rebuilds its sort from this column.
        /// </summary>
        private void UpdateTreeListViewSortDescription(CustomGridViewColumn column)
        {
            if (column != null)
            {
                var tree = column.Parent as ExtendedTreeListView;
                if (tree != null)
                {
                    tree.UpdateSortDescription(column);
                }
            }
        }


        /// <summary>
        /// Does nothing when the column is null or its Parent is not an ExtendedTreeListView;
        /// otherwise the tree reads this column's filters.
        /// </summary>
        private void UpdateTreeListViewColumnFilters(CustomGridViewColumn column)
        {
            if (column != null)
            {
                var tree = column.Parent as ExtendedTreeListView;
                if (tree != null)
                {
                    tree.UpdateColumnFilters(column);
                }
            }
        }
        
        /// <summary>
        /// Runs whenever the template is applied; it looks up the parts, wires events, finds the
        /// enclosing Popup and picks the element that receives keyboard focus.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            InitOkButton();
            InitCancelButton();

            _focusableBorder = (this.Template.FindName(FocusableBorderName, this) as Border);

            _searchControl = (this.Template.FindName(SearchControlName, this) as SearchControl);
            if (_searchControl != null)
            {
                // Removing before adding keeps a single subscription when the template is applied
                // more than once; the same pattern is used for every handler wired here.
                _searchControl.TextChanged -= SearchControl_TextChanged;
                _searchControl.TextChanged += SearchControl_TextChanged;
            }

            _dateRangeControl = (this.Template.FindName(DateRangeControlName, this) as DateRangeControl);
            if (_dateRangeControl != null)
            {
                _dateRangeControl.DateRangeChanged -= DateRangeControl_DateRangeChanged;
                _dateRangeControl.DateRangeChanged += DateRangeControl_DateRangeChanged;
            }

            if (SortVisibility == Visibility.Visible || SortVisibility == Visibility.Hidden )
            {
                InitSortMenuItems();
            }

            if (FilterOptionsVisibility == Visibility.Visible)
            {
                InitFilterOptionsListBox();
            }

            // Walks this control's ancestors and takes the first Popup. Without one, the popup
            // events, the toggle button and focus handling are all skipped, and
            // OnCancelButtonClick cannot close anything.
            _popup = Utils.UIUtils.GetParents(this).OfType<Popup>().FirstOrDefault();

            if (_popup == null)
            {
                return;
            }

            if (_popup.PlacementTarget is ToggleButton button)
            {
                _filterToggleButton = button;
            }

            _popup.Opened -= Popup_Opened;
            _popup.Opened += Popup_Opened;

            _popup.Closed -= Popup_Closed;
            _popup.Closed += Popup_Closed;

            _popup.MouseDown -= Popup_MouseDown;
            _popup.MouseDown += Popup_MouseDown;


            // Focus goes to the first visible candidate in this order: focusable border, search
            // box, date range, enabled OK button, then cancel button.
            if (_popup != null && _popup.Child != null)
            {
                FrameworkElement popupChild = null;
                if (_focusableBorder != null && _focusableBorder.Visibility == Visibility.Visible)
                {
                    popupChild = _focusableBorder;
                }
                else if (_searchControl != null && _searchControl.Visibility == Visibility.Visible)
                {
                    popupChild = _searchControl;
                }
                else if (_dateRangeControl != null && _dateRangeControl.Visibility == Visibility.Visible)
                {
                    popupChild = _dateRangeControl;
                }
                else if (okButton != null && okButton.Visibility == Visibility.Visible && okButton.IsEnabled)
                {
                    popupChild = okButton;
                }
                else if (cancelButton != null && cancelButton.Visibility == Visibility.Visible)
                {
                    popupChild = cancelButton;
                }

                if (popupChild != null)
                {
                    // Set focusable attribute to true to make child element focusable
                    popupChild.Focusable = true;

                    // if child is visible then set keyboard focus to child element
                    if (popupChild.IsVisible)
                    {
                        Keyboard.Focus(popupChild);
                    }

                    // Keeps focus correct on later openings: when the chosen element becomes
                    // visible again, Child_IsVisibleChanged focuses it.
                    popupChild.IsVisibleChanged -= Child_IsVisibleChanged;
                    popupChild.IsVisibleChanged += Child_IsVisibleChanged;
                }
            }
        }
        
        private void SearchControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (GridViewColumnFilterViewModel != null)
                GridViewColumnFilterViewModel.OkCommand.CanExecute(null);
        }

        private void DateRangeControl_DateRangeChanged(object sender, EventArgs e)
        {
            if (GridViewColumnFilterViewModel != null)
                GridViewColumnFilterViewModel.OkCommand.CanExecute(null);
        }

        /// <summary>
        /// Focuses the element only when it turns visible; becoming hidden does nothing.
        /// </summary>
        private void Child_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var child = sender as FrameworkElement;
            // If child element is visible then set keyboard focus to the child element
            if (child != null && child.IsVisible)
            {
                Keyboard.Focus(child);
            }            
        }

        /// <summary>
        /// Clears the view model's sort and filter state through ResetSortAndFilters, then unchecks
        /// the toggle button so that the button and the closed popup agree.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            if (GridViewColumnFilterViewModel != null)
            {
                GridViewColumnFilterViewModel.ResetSortAndFilters();
            }

            if (_filterToggleButton != null)
            {
                if (_filterToggleButton.IsChecked.GetValueOrDefault(false))
                {
                    _filterToggleButton.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Copies the column's current sort direction into the view model before preparing the
        /// filter options, so each opening starts from the column's real state.
        /// </summary>
        private void Popup_Opened(object sender, EventArgs e)
        {
            if (GridViewColumnFilterViewModel != null)
            {
                if (_column != null)
                {
                    GridViewColumnFilterViewModel.SortDirection = _column.SortDirection;
                }

                GridViewColumnFilterViewModel.PrepareFilterOptions();
            }
        }

        /// <summary>
        /// Marks mouse-down inside the popup as handled so it does not continue routing past the
        /// popup.
        /// </summary>
        private void Popup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private static void OnSortDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GridViewColumnFilterControl control)
            {
                if (control.sortDirectionUpdating)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A null lookup leaves okButton null, which only removes it from the focus candidates.
        /// </summary>
        private void InitOkButton()
        {
            this.okButton = (Button)this.Template.FindName(OkButtonName, this);
        }

        private void InitCancelButton()
        {
            this.cancelButton = (Button)this.Template.FindName(CancelButtonName, this);
        }

        private void InitSortMenuItems()
        {
            this.ascendingMenuItem = (MenuItem)this.Template.FindName(AscendingMenuItemName, this);
            this.descendingMenuItem = (MenuItem)this.Template.FindName(DescendingMenuItemName, this);

            if (ascendingMenuItem != null)
            {
                ascendingMenuItem.Click -= Sort_MenuItem_Click;
                ascendingMenuItem.Click += Sort_MenuItem_Click;
            }

            if (descendingMenuItem != null)
            {
                descendingMenuItem.Click -= Sort_MenuItem_Click;
                descendingMenuItem.Click += Sort_MenuItem_Click;
            }
        }

        /// <summary>
        /// An explicit style or template set on this control wins; otherwise a resource is looked
        /// up by key, and if none is found TryFindResource gives null and the list box keeps no
        /// custom style or template.
        /// </summary>
        private void InitFilterOptionsListBox()
        {
            filterOptionsListBox = (ListBox)this.Template.FindName(FilterOptionsListBoxName, this);
            
            if (filterOptionsListBox != null)
            {
                if (FilterOptionsItemContainerStyle != null)
                {
                    filterOptionsListBox.ItemContainerStyle = FilterOptionsItemContainerStyle;
                }
                else
                {
                    filterOptionsListBox.ItemContainerStyle = TryFindResource("CheckableListBoxItemStyle") as System.Windows.Style;
                }
                
                if (FilterOptionsItemTemplate != null)
                {
                    filterOptionsListBox.ItemTemplate = FilterOptionsItemTemplate;
                }
                else
                {
                    filterOptionsListBox.ItemTemplate = TryFindResource("DefaultFilterOptionsItemTemplate") as DataTemplate;
                }
            }
        }

        /// <summary>
        /// Mirrors SortDirection onto the two menu items' check marks; with None, both items keep
        /// their current state.
        /// </summary>
        private void UpdateSortDirection()
        {
            if (SortDirection == CustomSortDirection.Ascending)
            {
                if (ascendingMenuItem != null)
                {
                    ascendingMenuItem.IsChecked = true;
                }

                if (descendingMenuItem != null)
                {
                    descendingMenuItem.IsChecked = false;
                }
            }
            else if (SortDirection == CustomSortDirection.Descending)
            {
                if (ascendingMenuItem != null)
                {
                    ascendingMenuItem.IsChecked = false;
                }

                if (descendingMenuItem != null)
                {
                    descendingMenuItem.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// ApplyFilters must run before closing, because closing raises Popup_Closed, which resets
        /// the view model's sort and filters.
        /// </summary>
        public void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            this.GridViewColumnFilterViewModel.ApplyFilters(true);
            OnCancelButtonClick(sender, e);
        }

        /// <summary>
        /// Closes the popup when one was found, which in turn runs Popup_Closed; with no popup, the
        /// click has no effect.
        /// </summary>
        public void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            if (_popup != null)
            {
                _popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Treats a checkable sort item like an OK click: it checks the item, applies through
        /// OnOkButtonClick and closes the popup. The sortDirectionUpdating flag blocks nested runs
        /// and is cleared again once the work is done.
        /// </summary>
        private void Sort_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sortDirectionUpdating)
            {
                return;
            }

            // Uses OriginalSource rather than sender so that the clicked item itself is read,
            // whose Name is then compared with the part names.
            MenuItem sortingMenuItem = e.OriginalSource as MenuItem;

            if (sortingMenuItem != null)
            {
                // Non-checkable items apply nothing; the flag is still reset below.
                if (sortingMenuItem.IsCheckable)
                {
                    sortDirectionUpdating = true;

                    if (sortingMenuItem.Name == AscendingMenuItemName)
                    {
                        sortingMenuItem.IsChecked = true;
                    }

                    if (sortingMenuItem.Name == DescendingMenuItemName)
                    {
                        sortingMenuItem.IsChecked = true;
                    }

                    OnOkButtonClick(sender, e);
                }

                sortDirectionUpdating = false;
            }
        }

        /// <summary>
        /// Returns the control itself as the view object.
        /// </summary>
        public object GetView()
        {
            return this;
        }

        #region IAssociatedView Implementation

        /// <summary>
        /// Forwards the interface's DataContext to the control's own DataContext, so the view model
        /// can read or replace it through IAssociatedView.
        /// </summary>
        object IAssociatedView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion IAssociatedView Implementation
    }
}
