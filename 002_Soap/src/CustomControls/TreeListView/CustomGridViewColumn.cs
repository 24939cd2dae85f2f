/*
 * Extends a grid column with sorting, filtering, visibility, width and resize state for an
 * ExtendedTreeListView. Most options are dependency properties whose CLR wrappers also raise the
 * base class's PropertyChanged, and derived values such as IsFilterActive and SortOrFilterState
 * are re-announced whenever SortDirection or FilterDescriptions change through their setters.
 * Changing Visibility adds the column to, or removes it from, the parent tree list view's Columns,
 * placing it by FixColumnIndex or by Order. A relay command and a short dispatcher timer
 * coordinate the header's filter toggle button. A value-changed hook on Width turns width changes
 * into ColumnResize events that carry the old and new widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Soap.MVVM;
using Soap.CustomControls.TreeListView.FilterControl;
using System.ComponentModel;
using System.Windows;
using System.Reflection;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Soap.CustomControls.TreeListView
{
    /// <summary>
    /// Define columns displayed in ExtendedTreeListView.
    /// </summary>
    public class CustomGridViewColumn : GridViewColumn
    {
        #region Private Variables

        /// <summary>
        /// Held as a plain object; OnVisibilityChanged only acts when this is an
        /// ExtendedTreeListView whose Columns is not null.
        /// </summary>
        private object _parent;
        /// <summary>
        /// Looked up once per type through reflection on GridViewColumn's non-public DesiredWidth
        /// instance property, and shared by every instance; DesiredWidthValue reads it.
        /// </summary>
        private static PropertyInfo DesiredWidthProperty = typeof(GridViewColumn).GetProperty("DesiredWidth", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Opened by OnFilterToggleChecked when the toggle is unchecked, and stopped by its own
        /// Tick after the 200 ms interval set in the constructor.
        /// </summary>
        DispatcherTimer _secondClickTimer;
        /// <summary>
        /// True while header clicks may update IsFilterToggleChecked; false during the timer window
        /// after an uncheck, when FilterToggleClicked forces the button back to unchecked.
        /// </summary>
        bool _secondClickHandled = true;
        /// <summary>
        /// NaN until the first width change is observed, so the first change only records a
        /// baseline and raises no ColumnResize.
        /// </summary>
        double _previousWidth = double.NaN;
        /// <summary>
        /// Built lazily by DefaultFilterControl and reused on later reads.
        /// </summary>
        private IGridViewColumnFilterControl _defaultFilterControl;

        #endregion

        #region Events

        /// <summary>
        /// Raised from OnWidthChanged through OnColumnResize, only when a known previous width
        /// differs from the new one by more than 0.01.
        /// </summary>
        public event EventHandler<ColumnResizeEventArgs> ColumnResize;

        #endregion

        #region Public Properties

        /// <summary>
        /// Parent control of GridViewColumn.
        /// </summary>
        public object Parent
        {
            get { return _parent; }
            set
            {
                // The equality guard keeps repeated assignments of the same parent from raising
                // PropertyChanged.
                if (Equals(_parent, value)) return;
                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }
        
        /// <summary>
        /// A ToolTip to use with the ExtendedToggleButton in the GridViewColumnHeader.
        /// </summary>
        public string ToolTip
        {
            get { return (string)GetValue(ToolTipProperty);}
            set
            {
                // This wrapper and the ones like it only run when code assigns the property;
                // bindings and XAML set the dependency property directly, so the extra
                // OnPropertyChanged notifications come only from code paths that use the setter.
                if (string.Equals(ToolTip, value)) return;
                SetValue(ToolTipProperty, value);
                OnPropertyChanged(nameof(ToolTip));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="ToolTip"/>.
        /// </summary>
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.Register("ToolTip", typeof(string), typeof(CustomGridViewColumn),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Is column can be reordered.
        /// </summary>
        public bool CanUserReorder
        {
            get { return (bool)GetValue(CanUserReorderProperty);}
            set
            {
                if (CanUserReorder == value) return;
                SetValue(CanUserReorderProperty, value);
                OnPropertyChanged(nameof(CanUserReorder));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="CanUserReorder"/>.
        /// </summary>
        public static readonly DependencyProperty CanUserReorderProperty =
            DependencyProperty.Register("CanUserReorder", typeof(bool), typeof(ExtendedTreeListView),
            new PropertyMetadata(true));

        /// <summary>
        /// Is column can be sorted.
        /// </summary>
        public bool CanUserSort
        {
            get { return (bool)GetValue(CanUserSortProperty);}
            set
            {
                if (CanUserSort == value) return;
                SetValue(CanUserSortProperty, value);
                OnPropertyChanged(nameof(CanUserSort));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="CanUserSort"/>.
        /// </summary>
        public static readonly DependencyProperty CanUserSortProperty =
            DependencyProperty.Register("CanUserSort", typeof(bool), typeof(CustomGridViewColumn),
            new PropertyMetadata(true));

        /// <summary>
        /// Sort MemberPath of GridViewColumn.
        /// </summary>
        public string SortOrFilterMemberPath
        {
            get { return (string)GetValue(SortOrFilterMemberPathProperty);}
            set
            {
                if (string.Equals(SortOrFilterMemberPath, value)) return;
                SetValue(SortOrFilterMemberPathProperty, value);
                OnPropertyChanged(nameof(SortOrFilterMemberPath));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="SortOrFilterMemberPath"/>.
        /// </summary>
        public static readonly DependencyProperty SortOrFilterMemberPathProperty =
            DependencyProperty.Register("SortOrFilterMemberPath", typeof(string), typeof(CustomGridViewColumn), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// SortDirecion of GridViewColumn.
        /// </summary>
        public CustomSortDirection SortDirection
        {
            get { return (CustomSortDirection)GetValue(SortDirectionProperty);}
            set
            {
                // The state is derived from SortDirection, so it is announced together with the
                // direction itself.
                if (SortDirection == value) return;
                SetValue(SortDirectionProperty, value);
                OnPropertyChanged(nameof(SortOrFilterState));
                OnPropertyChanged(nameof(SortDirection));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="SortDirection"/>.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(CustomSortDirection), typeof(CustomGridViewColumn),
            new PropertyMetadata(CustomSortDirection.None, OnSortDirectionChnaged));

        private static void OnSortDirectionChnaged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Visibility of sort direction <see cref="GridViewColumn"/>.
        /// </summary>
        public Visibility SortDirectionVisibility
        {
            get { return (Visibility)GetValue(SortDirectionVisibilityProperty);}
            set
            {
                if (SortDirectionVisibility == value) return;
                SetValue(SortDirectionVisibilityProperty, value);
                OnPropertyChanged(nameof(SortDirectionVisibility));
            }    
        }

        /// <summary>
        /// DependencyProperty for <see cref="SortDirectionVisibility"/>.
        /// </summary>
        public static readonly DependencyProperty SortDirectionVisibilityProperty =
            DependencyProperty.Register("SortDirectionVisibility", typeof(Visibility), typeof(CustomGridViewColumn),
            new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// Is column can be filtered.
        /// </summary>
        public bool CanUserFilter
        {
            get { return (bool)GetValue(CanUserFilterProperty);}
            set
            {
                if (CanUserFilter == value) return;
                SetValue(CanUserFilterProperty, value);
                OnPropertyChanged(nameof(CanUserFilter));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="CanUserFilter"/>.
        /// </summary>
        public static readonly DependencyProperty CanUserFilterProperty =
            DependencyProperty.Register("CanUserFilter", typeof(bool), typeof(CustomGridViewColumn),
            new PropertyMetadata(true));

        /// <summary>
        /// Description of applied filter on column.
        /// </summary>
        public FilterDescriptionCollection FilterDescriptions
        {
            get { return (FilterDescriptionCollection) GetValue(FilterDescriptionsProperty);}
            set
            {
                // Only assigning a different collection reaches these notifications; after
                // changing the existing collection in place, a caller can use RefreshProperty to
                // re-announce IsFilterActive and SortOrFilterState.
                if (Equals(FilterDescriptions, value)) return;
                SetValue(FilterDescriptionsProperty, value);
                // IsFilterActive and SortOrFilterState are computed from FilterDescriptions, so
                // both are announced before the collection itself.
                OnPropertyChanged(nameof(IsFilterActive));
                OnPropertyChanged(nameof(SortOrFilterState));
                OnPropertyChanged(nameof(FilterDescriptions));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="FilterDescriptions"/>.
        /// </summary>
        public static readonly DependencyProperty FilterDescriptionsProperty =
            DependencyProperty.Register("FilterDescriptions", typeof(FilterDescriptionCollection), typeof(CustomGridViewColumn),
            new PropertyMetadata(null, OnFilterDescriptionsChanged));

        private static void OnFilterDescriptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// ImageSource of filter toggle button.
        /// </summary>
        public ImageSource FilterButtonImageSource
        {
            get { return (ImageSource)GetValue(FilterButtonImageSourceProperty);}
            set
            {
                if (Equals(FilterButtonImageSource, value)) return;
                SetValue(FilterButtonImageSourceProperty, value);
                OnPropertyChanged(nameof(FilterButtonImageSource));
            }                                             
        }


        /// <summary>
        /// DependencyProperty for <see cref="FilterButtonImageSource"/>.
        /// </summary>
        public static readonly DependencyProperty FilterButtonImageSourceProperty =
            DependencyProperty.Register("FilterButtonImageSource", typeof(ImageSource), typeof(CustomGridViewColumn),
            new PropertyMetadata(null)); 

        /// <summary>
        /// Style of SortOrFilter toggle button.
        /// </summary>
        public Style SortOrFilterToggleButtonStyle
        {
            get { return (Style)GetValue(SortOrFilterToggleButtonStyleProperty);}
            set
            {
                if (Equals(SortOrFilterToggleButtonStyle, value)) return;
                SetValue(SortOrFilterToggleButtonStyleProperty, value);
                OnPropertyChanged(nameof(SortOrFilterToggleButtonStyle));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="SortOrFilterToggleButtonStyle"/>.
        /// </summary>
        public static readonly DependencyProperty SortOrFilterToggleButtonStyleProperty =
            DependencyProperty.Register("SortOrFilterToggleButtonStyle", typeof(Style), typeof(CustomGridViewColumn),
            new PropertyMetadata(null));

        /// <summary>
        /// Visiblity of column.
        /// </summary>
        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty);}
            set
            {
                if (Visibility == value) return;
                SetValue(VisibilityProperty, value);
                OnPropertyChanged(nameof(Visibility));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="Visibility"/>.
        /// </summary>
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(CustomGridViewColumn),
            new PropertyMetadata(Visibility.Visible, OnVisibilityChanged));

        /// <summary>
        /// Runs only when Visibility actually changes value, so a column made visible while Parent
        /// is not yet an ExtendedTreeListView is not added later by assigning Parent.
        /// </summary>
        private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomGridViewColumn column && column.Parent is ExtendedTreeListView treeListView && treeListView.Columns != null)
            {
                switch (column.Visibility)
                {
                    case Visibility.Visible:
                        // Guards against inserting the same column twice when it is already shown.
                        if (treeListView.Columns.Contains(column)) return;
                        // A fixed index wins over Order; Insert throws when the index is greater
                        // than the current column count.
                        if (column.FixColumnIndex is int columnIndex) treeListView.Columns.Insert(columnIndex, column);
                        else
                        {
                            // Finds the slot by walking the shown columns from the left and
                            // counting past each one until a column with Order -1 or with an Order
                            // greater than this column's. Example: shown orders 0, 2, 5 and this
                            // column's Order 3 count past 0 and 2, stop at 5 and insert at index
                            // 2.
                            int insertIndex = 0;
                            var columns = treeListView.Columns.Select(x => x as CustomGridViewColumn).ToList();
                            if (columns != null && columns.Any())
                                foreach (var item in columns)
                                {
                                    // Under lifted int? comparison a null Order equals neither -1
                                    // nor anything greater, so shown columns without an Order are
                                    // counted past, and a column with a null Order is placed
                                    // before the first -1 column or at the end.
                                    if (item.Order == -1) break;
                                    else if (item.Order > column.Order) break;
                                    insertIndex++;
                                }
                            treeListView.Columns.Insert(insertIndex, column);
                        }
                        break;
                    case Visibility.Hidden:
                    // Hidden and Collapsed are treated alike: the column leaves the Columns
                    // collection entirely instead of keeping a slot.
                    case Visibility.Collapsed:
                        if (treeListView.Columns.Contains(column)) treeListView.Columns.Remove(column);
                        break;
                }
            }
        }

        /// <summary>
        /// Miniming width of column.
        /// </summary>
        public double MinWidth
        {
            // Defaults to NaN, like MaxWidth.
            get { return (double)GetValue(MinWidthProperty);}
            set 
            { 
                if (MinWidth == value) return;
                SetValue(MinWidthProperty, value);
                OnPropertyChanged(nameof(MinWidth));
            }
        }


        /// <summary>
        /// DependencyProperty for <see cref="MinWidth"/>.
        /// </summary>
        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.Register("MinWidth", typeof(double), typeof(CustomGridViewColumn),
            new PropertyMetadata(double.NaN));

        /// <summary>
        /// Maximum width of column.
        /// </summary>
        public double MaxWidth
        {
            get { return (double) GetValue(MaxWidthProperty);}
            set
            {
                if (MaxWidth == value) return;
                SetValue(MaxWidthProperty, value);
                OnPropertyChanged(nameof(MaxWidth));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="MaxWidth"/>.
        /// </summary>
        public static readonly DependencyProperty MaxWidthProperty =
            DependencyProperty.Register("MaxWidth", typeof(double), typeof(CustomGridViewColumn),
            new PropertyMetadata(double.NaN));

        /// <summary>
        /// Star length for <see cref="GridView"/>.
        /// </summary>
        public int StarLength
        {
            get { return (int)GetValue(StarLengthProperty); }
            set
            { 
                if (StarLength == value) return;
                SetValue(StarLengthProperty, value);
                OnPropertyChanged(nameof(StarLength));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="StarLength"/>.
        /// </summary>
        public static readonly DependencyProperty StarLengthProperty =
            DependencyProperty.Register("StarLength", typeof(int), typeof(CustomGridViewColumn),
            new PropertyMetadata(0));

        /// <summary>
        /// Is GridViewColumn with fixed width.
        /// </summary>
        public bool IsFixWidth
        {
            get { return (bool)GetValue(IsFixWidthProperty);}
            set
            { 
                if (IsFixWidth == value) return;
                SetValue(IsFixWidthProperty, value);
                OnPropertyChanged(nameof(IsFixWidth));
            }
        }

        /// <summary>
        /// DependencyProperty for <see cref="IsFixWidth"/>.
        /// </summary>
        public static readonly DependencyProperty IsFixWidthProperty =
            DependencyProperty.Register("IsFixWidth", typeof(bool), typeof(CustomGridViewColumn),
            new PropertyMetadata(false));

        /// <summary>
        /// Returns 0 when the reflected value is not a double.
        /// </summary>
        public double DesiredWidthValue => (DesiredWidthProperty.GetValue(this, null) as double?) ?? 0;

        /// <summary>
        /// ToggleButton visibility for column header.
        /// </summary>
        public Visibility SortOrFilterControlVisibility
        {
            get { return (Visibility)GetValue(SortOrFilterControlVisibilityProperty);}
            set
            {
                if (SortOrFilterControlVisibility == value) return;
                SetValue(SortOrFilterControlVisibilityProperty, value);
                OnPropertyChanged(nameof(SortOrFilterControlVisibility));
            }
        }

        /// <summary>
        /// Starts Hidden, like SortDirectionVisibility.
        /// </summary>
        public static readonly DependencyProperty SortOrFilterControlVisibilityProperty =
            DependencyProperty.Register("SortOrFilterControlVisibility", typeof(Visibility), typeof(CustomGridViewColumn),
            new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// IsChecked property of filter toggle button.
        /// </summary>
        public bool IsFilterToggleChecked
        {
            get { return (bool)GetValue(IsFilterToggleCheckedProperty); }
            set
            {
                if (IsFilterToggleChecked == value) return;
                SetValue(IsFilterToggleCheckedProperty, value);
                OnPropertyChanged(nameof(IsFilterToggleChecked));
            }
        }

        public static readonly DependencyProperty IsFilterToggleCheckedProperty =
            DependencyProperty.Register("IsFilterToggleChecked", typeof(bool), typeof(CustomGridViewColumn),
            new PropertyMetadata(false, OnFilterToggleChecked));

        /// <summary>
        /// Only the transition to false matters: it closes the click window and starts the timer,
        /// so for the next 200 ms FilterToggleClicked undoes clicks that would check the toggle
        /// again.
        /// </summary>
        private static void OnFilterToggleChecked(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CustomGridViewColumn col)
            {
                if (e.NewValue is bool val)
                    if (!val)
                    {
                        col._secondClickHandled = false;
                        col._secondClickTimer.Start();
                    }
            }
        }

        /// <summary>
        /// Once set by SetUserResizing(true) it stays true until code assigns false through
        /// UserResized.
        /// </summary>
        private bool userResized = false;
        public bool UserResized
        {
            get { return userResized; }
            set
            {
                if (userResized == value) return;
                userResized = value;
                OnPropertyChanged(nameof(UserResized));
            }
        }

        private bool isBeingResizedByUser = false;
        public bool IsBeingResizedByUser
        {
            get { return isBeingResizedByUser; }
            set
            {
                if (isBeingResizedByUser == value) return;
                isBeingResizedByUser = value;
                OnPropertyChanged(nameof(IsBeingResizedByUser));
            }
        }


        /// <summary>
        /// Ending a resize clears only IsBeingResizedByUser; UserResized stays set to record that a
        /// user resize happened.
        /// </summary>
        public void SetUserResizing(bool isResizing)
        {
            IsBeingResizedByUser = isResizing;
            if (isResizing)
            {
                UserResized = true;
            }
        }

        /// <summary>
        /// Set in the constructor to run FilterToggleClicked; replacing it disconnects the toggle
        /// logic.
        /// </summary>
        private ICommand _filterToggleClickedCommand;
        /// <summary>
        /// A command while the ExtendedToggleButton within the ColumnHeader is clicked.
        /// </summary>
        public ICommand FilterToggleClickedCommand
        {
            get { return _filterToggleClickedCommand; }
            set
            {
                if (Equals(_filterToggleClickedCommand, value)) return;
                _filterToggleClickedCommand = value;
                OnPropertyChanged(nameof(FilterToggleClickedCommand));
            }
        }


        /// <summary>
        /// When it has a value, OnVisibilityChanged inserts the column at exactly this index and
        /// ignores Order.
        /// </summary>
        private int? fixColumnIndex;
        /// <summary>
        /// Fix ColumnIndex of <see cref="ExtendedTreeListView"/>.
        /// </summary>
        public int? FixColumnIndex
        {
            get { return fixColumnIndex; }
            set
            {
                if (Equals(fixColumnIndex, value)) return;
                fixColumnIndex = value;
                OnPropertyChanged(nameof(FixColumnIndex));
            }
        }

        /// <summary>
        /// Compared against the Order of shown columns when the column becomes visible; a shown
        /// column with Order -1 stops the scan, so new columns go before it.
        /// </summary>
        private int? order;
        /// <summary>
        /// Order of column.
        /// </summary>
        public int? Order
        {
            get { return order; }
            set
            {
                if (Equals(order, value)) return;
                order = value;
                OnPropertyChanged(nameof(Order));
            }
        }   


        /// <summary>
        /// Default FilterControl for <see cref="GridViewColumn"/>.
        /// <para>User can set their own custom FilterControl in theis case.</para>
        /// </summary>
        public IGridViewColumnFilterControl DefaultFilterControl
        {
            // The default control is created on first read, set up for sorting and filtering, and
            // bound to this column through InitializeFilter(this), so this getter never returns
            // null.
            get
            {
                if (_defaultFilterControl == null)
                {
                    _defaultFilterControl = new GridViewColumnFilterControl
                    {
                        AscendingMenuItemHeader = "A to Z",
                        DescendingMenuItemHeader = "Z to A",
                        FilterDescription1Visibility = Visibility.Collapsed,
                        FilterOptionsVisibility = Visibility.Visible,
                        SortVisibility = Visibility.Visible
                    };
                    _defaultFilterControl.InitializeFilter(this);
                }
                return _defaultFilterControl;
            }
        }

        private IGridViewColumnFilterControl _filterControl;
        /// <summary>
        /// FilterControl for <see cref="GridViewColumn"/>.
        /// <para>Use custom FilterControl in this case.</para>
        /// <para>Default FilterControl is used when this is null.</para>
        /// </summary>
        public IGridViewColumnFilterControl FilterControl
        {
            get
            {
                // Because DefaultFilterControl always yields an instance, this getter also never
                // returns null; assigning null makes reads fall back to the default control.
                if (_filterControl == null && DefaultFilterControl != null) return DefaultFilterControl;
                return _filterControl;
            }
            set
            {
                if (Equals(_filterControl, value)) return;
                _filterControl = value;
                OnPropertyChanged(nameof(FilterControl));

                // A custom control is bound to this column as soon as it is assigned, just as the
                // default control is when it is created.
                if (_filterControl != null)
                    _filterControl.InitializeFilter(this);
            }
        }

        /// <summary>
        /// Indicates if filter is activated.
        /// </summary>
        public bool IsFilterActive
        {
            // True only when FilterDescriptions is not null and holds at least one entry; an empty
            // collection counts as no filter.
            get
            {
                var isFilterActive = false;
                if (FilterDescriptions != null && FilterDescriptions.Count > 0)
                    isFilterActive = true;
                return isFilterActive;
            }
        }

        /// <summary>
        /// Get the state of SortOrFilter from Sorting and Filtering properties.
        /// </summary>
        public SortOrFilterState SortOrFilterState
        {
            get
            {
                var state = SortOrFilterState.None;
                // Combines sort direction and filter presence into one state. Example: Descending
                // with one filter description gives SortDescendingAndFilter, and None with no filter
                // gives None.
                switch (SortDirection)
                {
                    case CustomSortDirection.Ascending:
                        state = IsFilterActive ? SortOrFilterState.SortAscendingAndFilter : SortOrFilterState.SortAscending;
                        break;
                    case CustomSortDirection.Descending:
                        state = IsFilterActive ? SortOrFilterState.SortDescendingAndFilter : SortOrFilterState.SortDescending;
                        break;
                    // Without a sort direction the state is FilterOnly when a filter exists;
                    // otherwise it keeps the initial None.
                    case CustomSortDirection.None:
                        if (IsFilterActive)
                            state = SortOrFilterState.FilterOnly;
                        break;
                }
                return state;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for <see cref="CustomGridViewColumn"/>.
        /// </summary>
        public CustomGridViewColumn()
        {
            // The command receives the header's ToggleButton as its parameter, so the click logic
            // runs inside the column rather than in the header template.
            FilterToggleClickedCommand = new ActionRelayParameterCommand(FilterToggleClicked);
            _secondClickTimer = new DispatcherTimer();
            _secondClickTimer.Interval = TimeSpan.FromMilliseconds(200);
            // Removing the handler before adding it ensures that Tick is subscribed exactly once.
            _secondClickTimer.Tick -= SecondClickTimer_Tick;
            _secondClickTimer.Tick += SecondClickTimer_Tick;

            // Width is watched through a property descriptor because GridViewColumn's Width change
            // is not exposed as an event; every change, including programmatic ones, reaches
            // OnWidthChanged.
            DependencyPropertyDescriptor.FromProperty(GridViewColumn.WidthProperty,
                   typeof(GridViewColumn)).AddValueChanged(this, OnWidthChanged);
        }

        /// <summary>
        /// Stopping the timer makes the click window a one-shot period of 200 ms after each
        /// uncheck.
        /// </summary>
        private void SecondClickTimer_Tick(object sender, EventArgs e)
        {
            _secondClickHandled = true;
            _secondClickTimer.Stop();
        }

        /// <summary>
        /// Parameters other than a ToggleButton are ignored. Example: unchecking at 0 ms sets
        /// IsFilterToggleChecked to false and opens the window; a click at 100 ms that checks the
        /// button is reverted here; after the tick at 200 ms, a click copies the button's state
        /// again.
        /// </summary>
        private void FilterToggleClicked(object param)
        {
            if (param is ToggleButton toggle)
                if (_secondClickHandled)
                {
                    // A null IsChecked from a three-state button is stored as false, which also
                    // counts as an uncheck in OnFilterToggleChecked.
                    IsFilterToggleChecked = toggle.IsChecked.GetValueOrDefault(false);
                }
                else
                    toggle.IsChecked = false;
        }
        
        /// <summary>
        /// Constructor for <see cref="CustomGridViewColumn"/> with parent instance.
        /// </summary>
        public CustomGridViewColumn(object parent) : this()
        {
            // Assigns the field directly, so no PropertyChanged is raised for Parent during
            // construction.
            _parent = parent;
        }
        #endregion

        #region public Method

        /// <summary>
        /// Lets callers announce any property name, such as IsFilterActive after the
        /// FilterDescriptions collection is changed in place.
        /// </summary>
        public void RefreshProperty(string propertyname)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyname));
        }

        #endregion

        /// <summary>
        /// Wraps a name in event arguments for the base class's OnPropertyChanged, which raises
        /// PropertyChanged.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Virtual so that derived columns can react to a resize or suppress the event; with no
        /// subscribers nothing is raised.
        /// </summary>
        protected virtual void OnColumnResize(double oldWidth, double newWidth)
        {
            var args = new ColumnResizeEventArgs(this, oldWidth, newWidth);
            ColumnResize?.Invoke(this, args);
        }

        /// <summary>
        /// Example: widths 100, 150, 150.005 give no event, then (100, 150), then none, because
        /// 0.005 is within the tolerance; the baseline still moves to 150.005, so many tiny steps
        /// never raise an event.
        /// </summary>
        private void OnWidthChanged(object sender, EventArgs e)
        {
            double currentWidth = this.Width;
            // A NaN current width, as with auto width, fails the comparison, raises nothing and
            // resets the baseline to NaN, so the next change again only sets a baseline.
            if (!double.IsNaN(_previousWidth) && Math.Abs(_previousWidth - currentWidth) > 0.01)
            {
                OnColumnResize(_previousWidth, currentWidth);
            }
            _previousWidth = currentWidth;
        }
    }
}
