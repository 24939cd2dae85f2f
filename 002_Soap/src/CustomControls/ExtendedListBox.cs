/*
 * A ListBox that lets the user reorder items by dragging them or through Move Up and Move Down
 * commands, and writes the new order back into the list behind ItemsSource. A left-button press
 * records the item under the pointer, and a mouse move past the system drag distance starts a
 * blocking DoDragDrop. While it runs, DragOver draws an insertion line and auto-scrolls, and Drop
 * turns the line's position into a gap index and moves the item. Drops and both commands follow
 * the same steps: find a writable list, move the item in place or rebuild the list from the view's
 * order, optionally renumber a sort property, then select the item and raise ItemReordered. Drag
 * progress lives in one shared DragState that is cleared when DoDragDrop returns, and auto-scroll
 * needs OnApplyTemplate to have found the ScrollViewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Soap.CustomControls;

namespace Soap.CustomControls {
    /// <summary>
    /// Enhanced ListBox with optional drag-to-reorder using a left-side GripButton handle (PART_DragHandle).
    /// When drag handle is missing, falls back (optionally) to whole item (HandyListControl style).
    /// </summary>
    public class ExtendedListBox : EnhancedListBox {
        // NEW: Event raised after a successful item reorder occurs (drag or command)
        public event EventHandler<ItemReorderedEventArgs>? ItemReordered;

        /// <summary>
        /// Name a template element must carry to count as the drag handle. IsWithinHandle looks for
        /// it among the ancestors of the pressed element, and HandleNotPresentForContainer looks
        /// for it among a row's descendants.
        /// </summary>
        private const string HandleElementName = "PART_DragHandle";

        /// <summary>
        /// The insertion line currently shown, or null. It is replaced only when the target row or
        /// side changes, and CalculateDropIndex reads it to get the drop gap.
        /// </summary>
        private InsertionAdorner? _insertionAdorner;
        /// <summary>
        /// First ScrollViewer found in the template by OnApplyTemplate; while it is null,
        /// PerformAutoScroll does nothing.
        /// </summary>
        private ScrollViewer? _scrollViewer;
        /// <summary>
        /// Set once the two move commands are bound, so a reapplied template does not add duplicate
        /// CommandBindings.
        /// </summary>
        private bool _commandsAttached;

        /// <summary>
        /// Master switch, default true. Changing it attaches or detaches the mouse and drag
        /// handlers, and both commands report CanExecute false while it is off.
        /// </summary>
        public static readonly DependencyProperty IsReorderEnabledProperty =
            DependencyProperty.Register(nameof(IsReorderEnabled), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true, OnReorderEnabledChanged));

        /// <summary>
        /// Default true. When it is true and AllowFullRowDrag is false, a press must land inside
        /// PART_DragHandle, or in a row without one when fallback is on, to arm a drag.
        /// </summary>
        public static readonly DependencyProperty IsDragHandleRequiredProperty =
            DependencyProperty.Register(nameof(IsDragHandleRequired), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true, OnIsDragHandleRequiredChanged));

        /// <summary>
        /// When true, a row whose visual tree has no PART_DragHandle can be dragged from anywhere
        /// even though a handle is required.
        /// </summary>
        public static readonly DependencyProperty FallbackToItemIfHandleMissingProperty =
            DependencyProperty.Register(nameof(FallbackToItemIfHandleMissing), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true));

        /// <summary>
        /// When true, the dragged row is drawn at opacity 0.4 until the drag ends, then restored to
        /// its earlier opacity.
        /// </summary>
        public static readonly DependencyProperty FadeDraggedItemProperty =
            DependencyProperty.Register(nameof(FadeDraggedItem), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true));

        /// <summary>
        /// When false, no insertion line is drawn, and CalculateDropIndex then falls back to the
        /// pointer position within the row under it.
        /// </summary>
        public static readonly DependencyProperty ShowInsertionAdornerProperty =
            DependencyProperty.Register(nameof(ShowInsertionAdorner), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true));

        /// <summary>
        /// Default gray. It is read once when each insertion line is created, so a change shows on
        /// the next line drawn.
        /// </summary>
        public static readonly DependencyProperty InsertionLineBrushProperty =
            DependencyProperty.Register(nameof(InsertionLineBrush), typeof(Brush), typeof(ExtendedListBox),
                new PropertyMetadata(Brushes.Gray));

        /// <summary>
        /// Pen thickness in pixels for the insertion line, default 1, also read only when a line is
        /// created.
        /// </summary>
        public static readonly DependencyProperty InsertionLineThicknessProperty =
            DependencyProperty.Register(nameof(InsertionLineThickness), typeof(double), typeof(ExtendedListBox),
                new PropertyMetadata(1.0));

        // New: auto-scroll support
        public static readonly DependencyProperty AutoScrollOnDragProperty =
            DependencyProperty.Register(nameof(AutoScrollOnDrag), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true));

        /// <summary>
        /// Height in pixels of the top and bottom bands inside which a drag scrolls the list;
        /// default 32.
        /// </summary>
        public static readonly DependencyProperty AutoScrollEdgeThresholdProperty =
            DependencyProperty.Register(nameof(AutoScrollEdgeThreshold), typeof(double), typeof(ExtendedListBox),
                new PropertyMetadata(32.0));

        /// <summary>
        /// Largest vertical scroll step per DragOver event, reached when the pointer is at the very
        /// edge; default 24.
        /// </summary>
        public static readonly DependencyProperty AutoScrollMaxIncrementProperty =
            DependencyProperty.Register(nameof(AutoScrollMaxIncrement), typeof(double), typeof(ExtendedListBox),
                new PropertyMetadata(24.0));

        // NEW: Sorting integration
        public static readonly DependencyProperty UpdateSortPropertyOnReorderProperty =
            DependencyProperty.Register(nameof(UpdateSortPropertyOnReorder), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true));

        /// <summary>
        /// Name of the item property renumbered after a move. When it is empty or whitespace, the
        /// property of the view's first sort description is used.
        /// </summary>
        public static readonly DependencyProperty SortOrderPropertyNameProperty =
            DependencyProperty.Register(nameof(SortOrderPropertyName), typeof(string), typeof(ExtendedListBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Step between integral sort values, default 1. Values below 1 are treated as 1, and
        /// floating-point, decimal and string values ignore it.
        /// </summary>
        public static readonly DependencyProperty SortOrderSpacingProperty =
            DependencyProperty.Register(nameof(SortOrderSpacing), typeof(int), typeof(ExtendedListBox),
                new PropertyMetadata(1));

        // NEW: Restrict updates even if multiple sorts exist
        public static readonly DependencyProperty OnlyUpdateWhenSingleSortDescriptionProperty =
            DependencyProperty.Register(nameof(OnlyUpdateWhenSingleSortDescription), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true));

        // NEW: allow dragging anywhere in item row (no handle needed)
        public static readonly DependencyProperty AllowFullRowDragProperty =
            DependencyProperty.Register(nameof(AllowFullRowDrag), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(true, OnAllowFullRowDragChanged));

        // NEW: allow reorder when a filter/groups are active (experimental)
        public static readonly DependencyProperty AllowReorderWithFilteredViewProperty =
            DependencyProperty.Register(nameof(AllowReorderWithFilteredView), typeof(bool), typeof(ExtendedListBox),
                new PropertyMetadata(false));

        // NEW: Reordering commands (attach tracked buttons referencing these via Command & CommandParameter)
        public static readonly RoutedUICommand MoveItemUpCommand = new RoutedUICommand("Move Up", "MoveItemUpCommand", typeof(ExtendedListBox));
        /// <summary>
        /// Both commands take the item to move as CommandParameter, falling back to SelectedItem.
        /// They are handled by bindings added to this control, so the routed command must reach
        /// this control.
        /// </summary>
        public static readonly RoutedUICommand MoveItemDownCommand = new RoutedUICommand("Move Down", "MoveItemDownCommand", typeof(ExtendedListBox));

        static ExtendedListBox() {
            // Makes the control look up a default style keyed to ExtendedListBox instead of the
            // style of its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedListBox), new FrameworkPropertyMetadata(typeof(ExtendedListBox)));
        }

        public bool IsReorderEnabled { get => (bool)GetValue(IsReorderEnabledProperty); set => SetValue(IsReorderEnabledProperty, value); }
        public bool IsDragHandleRequired { get => (bool)GetValue(IsDragHandleRequiredProperty); set => SetValue(IsDragHandleRequiredProperty, value); }
        public bool FallbackToItemIfHandleMissing { get => (bool)GetValue(FallbackToItemIfHandleMissingProperty); set => SetValue(FallbackToItemIfHandleMissingProperty, value); }
        public bool FadeDraggedItem { get => (bool)GetValue(FadeDraggedItemProperty); set => SetValue(FadeDraggedItemProperty, value); }
        public bool ShowInsertionAdorner { get => (bool)GetValue(ShowInsertionAdornerProperty); set => SetValue(ShowInsertionAdornerProperty, value); }
        public Brush? InsertionLineBrush { get => (Brush?)GetValue(InsertionLineBrushProperty); set => SetValue(InsertionLineBrushProperty, value); }
        public double InsertionLineThickness { get => (double)GetValue(InsertionLineThicknessProperty); set => SetValue(InsertionLineThicknessProperty, value); }

        // New auto-scroll properties
        public bool AutoScrollOnDrag { get => (bool)GetValue(AutoScrollOnDragProperty); set => SetValue(AutoScrollOnDragProperty, value); }
        public double AutoScrollEdgeThreshold { get => (double)GetValue(AutoScrollEdgeThresholdProperty); set => SetValue(AutoScrollEdgeThresholdProperty, value); }
        public double AutoScrollMaxIncrement { get => (double)GetValue(AutoScrollMaxIncrementProperty); set => SetValue(AutoScrollMaxIncrementProperty, value); }

        // NEW accessors
        public bool UpdateSortPropertyOnReorder { get => (bool)GetValue(UpdateSortPropertyOnReorderProperty); set => SetValue(UpdateSortPropertyOnReorderProperty, value); }
        public string? SortOrderPropertyName { get => (string?)GetValue(SortOrderPropertyNameProperty); set => SetValue(SortOrderPropertyNameProperty, value); }
        public int SortOrderSpacing { get => (int)GetValue(SortOrderSpacingProperty); set => SetValue(SortOrderSpacingProperty, value); }
        public bool OnlyUpdateWhenSingleSortDescription { get => (bool)GetValue(OnlyUpdateWhenSingleSortDescriptionProperty); set => SetValue(OnlyUpdateWhenSingleSortDescriptionProperty, value); }
        public bool AllowFullRowDrag { get => (bool)GetValue(AllowFullRowDragProperty); set => SetValue(AllowFullRowDragProperty, value); }
        public bool AllowReorderWithFilteredView { get => (bool)GetValue(AllowReorderWithFilteredViewProperty); set => SetValue(AllowReorderWithFilteredViewProperty, value); }

        /// <summary>
        /// Enabling also turns on AllowDrop. Disabling leaves AllowDrop as it is but removes any
        /// insertion line still shown. The cursors of realized rows are refreshed either way.
        /// </summary>
        private static void OnReorderEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = (ExtendedListBox)d;
            c.UpdateEventSubscriptions();
            if ((bool)e.NewValue)
                c.AllowDrop = true;
            else
                c.RemoveInsertionAdorner();
            c.UpdateContainersCursor();
        }

        /// <summary>
        /// Both this setting and AllowFullRowDrag feed the Hand-cursor rule, so realized rows are
        /// refreshed when either one changes.
        /// </summary>
        private static void OnIsDragHandleRequiredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((ExtendedListBox)d).UpdateContainersCursor();

        private static void OnAllowFullRowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            => ((ExtendedListBox)d).UpdateContainersCursor();

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // AllowDrop is only ever switched on here and in OnReorderEnabledChanged, never
            // switched off.
            if (IsReorderEnabled)
                AllowDrop = true;
            // Runs after base.OnApplyTemplate so that the template's ScrollViewer is already in
            // the visual tree.
            AcquireScrollViewer();
            UpdateEventSubscriptions();
            UpdateContainersCursor();
            AttachCommandBindingsOnce();
        }

        // NEW: ensure containers get Hand cursor when full-row drag is enabled and generation occurs after subscriptions
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);
            // Rows realized after UpdateContainersCursor ran, such as new or virtualized items,
            // get the same cursor rule here. Example: reorder on, AllowFullRowDrag false and a
            // handle required gives no Hand cursor, so the row keeps its default.
            if (element is ListBoxItem li) {
                if (IsReorderEnabled && (AllowFullRowDrag || !IsDragHandleRequired)) {
                    li.Cursor = Cursors.Hand;
                } else {
                    li.ClearValue(CursorProperty);
                }
            }
        }

        private void AttachCommandBindingsOnce() {
            // Guard so that repeated template application binds each command only once.
            if (_commandsAttached)
                return;
            CommandBindings.Add(new CommandBinding(MoveItemUpCommand, ExecuteMoveItemUp, CanExecuteMoveItemUp));
            CommandBindings.Add(new CommandBinding(MoveItemDownCommand, ExecuteMoveItemDown, CanExecuteMoveItemDown));
            _commandsAttached = true;
        }

        private void CanExecuteMoveItemUp(object sender, CanExecuteRoutedEventArgs e) {
            // A CommandParameter takes priority over the selection. An item not in Items gives
            // index -1, so it cannot move up.
            var item = e.Parameter ?? SelectedItem;
            if (item == null || !IsReorderEnabled) {
                e.CanExecute = false;
                return;
            }
            var index = Items.IndexOf(item);
            e.CanExecute = index > 0;
        }

        private void CanExecuteMoveItemDown(object sender, CanExecuteRoutedEventArgs e) {
            var item = e.Parameter ?? SelectedItem;
            if (item == null || !IsReorderEnabled) {
                e.CanExecute = false;
                return;
            }
            var index = Items.IndexOf(item);
            // Example: with 4 items, only indices 0 to 2 can move down, and index -1 fails the
            // first test.
            e.CanExecute = index >= 0 && index < Items.Count - 1;
        }

        private void ExecuteMoveItemUp(object sender, ExecutedRoutedEventArgs e) {
            var item = e.Parameter ?? SelectedItem;
            // Same guards as CanExecuteMoveItemUp, except that IsReorderEnabled is checked later
            // inside PerformViewIndexMove.
            if (item == null) return;
            var fromIndex = Items.IndexOf(item);
            if (fromIndex <= 0) return;
            PerformViewIndexMove(fromIndex, fromIndex - 1, item);
        }

        private void ExecuteMoveItemDown(object sender, ExecutedRoutedEventArgs e) {
            var item = e.Parameter ?? SelectedItem;
            if (item == null) return;
            var fromIndex = Items.IndexOf(item);
            // Example: with 4 items, an item at index 3 or one not found (-1) stays where it is.
            if (fromIndex < 0 || fromIndex >= Items.Count - 1) return;
            PerformViewIndexMove(fromIndex, fromIndex + 1, item);
        }

        // Core move logic reused by drag/drop and commands
        private void PerformViewIndexMove(int oldViewIndex, int newViewIndex, object? dragged) {
            // newViewIndex is the final position of the item, not a gap as in OnDrop, so no
            // adjustment is needed after removal. Example: moving index 3 up removes at 3 and
            // inserts at 2, leaving the item at index 2.
            if (dragged == null)
                return;
            if (!IsReorderEnabled)
                return;
            if (newViewIndex < 0 || newViewIndex >= Items.Count)
                return;
            // Returns without any change when no writable list can be found behind ItemsSource.
            if (!TryGetModifiableList(out var list, out var view))
                return;
            if (oldViewIndex == newViewIndex)
                return;

            // The list can be edited in place only if it holds the same objects in the same order
            // as the view. A sort, filter or grouping breaks this, and the rebuild branch below is
            // used instead.
            var directListMatchesView = list.Count == Items.Count;
            if (directListMatchesView)
                // quick parity check
                for (var i = 0; i < list.Count; i++)
                    if (!ReferenceEquals(list[i], Items[i])) {
                        directListMatchesView = false;
                        break;
                    }

            // A filter or any group description blocks the move unless
            // AllowReorderWithFilteredView is set.
            var filtered = view?.Filter != null;
            var grouped = view is ListCollectionView lcv2 && lcv2.GroupDescriptions != null && lcv2.GroupDescriptions.Count > 0;
            if (!AllowReorderWithFilteredView && (filtered || grouped))
                return;

            if (directListMatchesView) {
                var insertIndex = newViewIndex;
                // The orders match here, so the view index is also the list index of the item.
                list.RemoveAt(oldViewIndex);
                if (insertIndex < 0)
                    insertIndex = 0;
                if (insertIndex > list.Count)
                    insertIndex = list.Count;
                list.Insert(insertIndex, dragged);
            } else {
                // Rebuilds the source list from the view's current order with the item moved.
                // Example: a view showing C,A,B over a list A,B,C; moving index 0 to 1 gives
                // A,C,B, which is written back to the list in that order.
                var ordered = Items.Cast<object>().ToList();
                var item = ordered[oldViewIndex];
                ordered.RemoveAt(oldViewIndex);
                // Defensive: clamp to current ordered list size
                if (newViewIndex > ordered.Count)
                    newViewIndex = ordered.Count;
                ordered.Insert(newViewIndex, item);
                // If the list raises change notifications, it raises one for the clear and one for
                // each add.
                list.Clear();
                foreach (var o in ordered)
                    list.Add(o);
            }

            // Update sort property if configured (internal, not dependent on command)
            if (UpdateSortPropertyOnReorder && view != null && view.SortDescriptions.Count > 0) {
                // Under a sort the view orders items by the sort key, not by list position, so
                // each item's sort property is rewritten to match the new list order. By default
                // this happens only with a single sort description.
                if (!OnlyUpdateWhenSingleSortDescription || view.SortDescriptions.Count == 1) {
                    // An explicit SortOrderPropertyName wins over the sort description's property.
                    var propName = !string.IsNullOrWhiteSpace(SortOrderPropertyName)
                        ? SortOrderPropertyName
                        : view.SortDescriptions[0].PropertyName;
                    if (!string.IsNullOrWhiteSpace(propName))
                        ApplyNewSortOrderValues(propName!, view, list);
                }
            }

            SelectedItem = dragged;
            // Selecting and scrolling to the moved item keeps it visible after the move.
            ScrollIntoView(dragged);
            // Asks WPF to re-query CanExecute, so Move Up and Move Down buttons reflect the item's
            // new position.
            CommandManager.InvalidateRequerySuggested();
            // NEW: raise external notification
            var newIndex = Items.IndexOf(dragged);
            // The reported source depends only on direction: a move to a lower index is reported
            // as MoveItemUpCommand and a move to a higher index as MoveItemDownCommand.
            RaiseItemReordered(dragged, oldViewIndex, newIndex, newViewIndex < oldViewIndex ? ReorderSource.MoveUpCommand : ReorderSource.MoveDownCommand);
        }

        private void UpdateEventSubscriptions() {
            // Each handler is removed before it is added, so repeated calls from a reapplied
            // template or a toggled setting leave exactly one subscription. Removing a handler
            // that is not attached does nothing.
            if (IsReorderEnabled) {
                PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
                PreviewMouseMove -= OnPreviewMouseMove;
                Drop -= OnDrop;
                DragOver -= OnDragOver;
                QueryContinueDrag -= OnQueryContinueDrag;
                DragLeave -= OnDragLeave;

                PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                PreviewMouseMove += OnPreviewMouseMove;
                Drop += OnDrop;
                DragOver += OnDragOver;
                QueryContinueDrag += OnQueryContinueDrag;
                DragLeave += OnDragLeave;
            } else {
                PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
                PreviewMouseMove -= OnPreviewMouseMove;
                Drop -= OnDrop;
                DragOver -= OnDragOver;
                QueryContinueDrag -= OnQueryContinueDrag;
                DragLeave -= OnDragLeave;
            }
        }

        private void UpdateContainersCursor() {
            // Only realized containers are reached, because ContainerFromItem returns null for
            // virtualized items. Those items get their cursor later in
            // PrepareContainerForItemOverride.
            foreach (var item in Items) {
                if (ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem container) {
                    if (IsReorderEnabled && (AllowFullRowDrag || !IsDragHandleRequired)) {
                        container.Cursor = Cursors.Hand;
                    } else {
                        container.ClearValue(CursorProperty);
                    }
                }
            }
        }

        // Dragging / drop
        private readonly DragState _drag = new();

        /// <summary>
        /// Per-drag state shared by the mouse and drag handlers. A non-null DragItem means a press
        /// armed a possible drag, and IsDragging is true only while DoDragDrop runs.
        /// </summary>
        private class DragState {
            /// <summary>
            /// Position of the last left-button press relative to this control, compared with later
            /// moves to decide when a drag starts.
            /// </summary>
            public Point StartPoint;
            public object? DragItem;
            public bool IsDragging;
            public ListBoxItem? DragContainer;
            /// <summary>
            /// Opacity before fading. It is saved only once per drag and restored when DoDragDrop
            /// returns.
            /// </summary>
            public double? OriginalOpacity;
        }

        // NEW: helper to raise event safely and only if index changed
        private void RaiseItemReordered(object item, int oldIndex, int newIndex, ReorderSource source) {
            // No event is raised when the item ends up at its original index.
            if (item == null || oldIndex == newIndex)
                return;
            ItemReordered?.Invoke(this, new ItemReorderedEventArgs(item, oldIndex, newIndex, source));
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Preview handler, so it sees presses on child elements before they handle them. It
            // never marks the event handled, so normal selection still happens.
            _drag.StartPoint = e.GetPosition(this);
            var origin = e.OriginalSource as DependencyObject;
            // Skip if click starts outside the handle
            if (IsReorderEnabled)
                if (_drag.IsDragging || origin != null)
                    if (!AllowFullRowDrag && IsDragHandleRequired && !IsWithinHandle(origin))
                        if (!FallbackToItemIfHandleMissing || !HandleNotPresentForContainer(origin)) {
                            // The press is rejected, and any armed drag cleared, only when all of
                            // these hold: reorder is on, the origin is known, full-row drag is
                            // off, a handle is required, the press is outside the handle, and
                            // either fallback is off or the row has a handle.
                            _drag.DragItem = null;
                            _drag.DragContainer = null;
                            return;
                        }

            // Otherwise the row under the press becomes the drag candidate, with its DataContext
            // as the dragged item. A press outside any row leaves the candidate null.
            var container = GetItemContainerAt(origin);
            _drag.DragItem = container?.DataContext;
            _drag.DragContainer = container;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e) {
            // Nothing happens until a candidate exists and the left button is held down.
            if (e.LeftButton != MouseButtonState.Pressed || _drag.DragItem == null)
                return;
            // Moves that arrive while DoDragDrop is already running are ignored.
            if (_drag.IsDragging)
                return;
            var pos = e.GetPosition(this);
            // A drag starts once the pointer has moved beyond the system minimum drag distance on
            // either axis. Smaller moves leave it a normal click.
            if (!(Math.Abs(pos.X - _drag.StartPoint.X) > SystemParameters.MinimumHorizontalDragDistance) &&
                !(Math.Abs(pos.Y - _drag.StartPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
                return;

            _drag.IsDragging = true;
            // The original opacity is captured only if it has not been saved yet, so the restore
            // value is never the faded 0.4.
            if (FadeDraggedItem && _drag.DragContainer != null && !_drag.OriginalOpacity.HasValue) {
                _drag.OriginalOpacity = _drag.DragContainer.Opacity;
                _drag.DragContainer.Opacity = 0.4;
            }

            try {
                // DoDragDrop blocks until the drag completes or is cancelled, and DragOver and
                // Drop run in the meantime. The finally block restores the row and clears every
                // drag field whatever the outcome.
                DragDrop.DoDragDrop(this, _drag.DragItem, DragDropEffects.Move);
            } finally {
                RestoreDraggedItem();
                RemoveInsertionAdorner();
                _drag.IsDragging = false;
                _drag.DragItem = null;
                _drag.DragContainer = null;
                _drag.OriginalOpacity = null;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e) {
            // Effects start as None so that rejected data shows a no-drop cursor.
            e.Effects = DragDropEffects.None;
            if (_drag.DragItem == null)
                return;
            // Only the object this control is dragging is accepted. Data fetched by the item's
            // runtime type must be that same reference, so other drags are refused.
            if (e.Data.GetData(_drag.DragItem.GetType()) != _drag.DragItem)
                return;
            if (AutoScrollOnDrag)
                PerformAutoScroll(e);
            // Handling the event keeps the Move effect set here.
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
            if (ShowInsertionAdorner)
                UpdateInsertionAdorner(e);
        }

        private void OnDrop(object sender, DragEventArgs e) {
            if (_drag.DragItem == null)
                return;
            // If the items cannot be written back, the drop is ignored and only the line is
            // removed.
            if (!TryGetModifiableList(out var list, out var view)) {
                RemoveInsertionAdorner();
                return;
            }
            var dragged = _drag.DragItem;
            var oldViewIndex = Items.IndexOf(dragged);
            if (oldViewIndex < 0) {
                RemoveInsertionAdorner();
                return;
            }
            // The drop target is a gap index from 0 to Items.Count: gap k lies just before item k,
            // and Count means after the last item.
            var newViewIndex = CalculateDropIndex(e);
            if (newViewIndex > Items.Count)
                newViewIndex = Items.Count;
            // The gaps on either side of the dragged item leave it in place. Example: an item at
            // index 2 dropped at gap 2 or gap 3 does not move.
            if (newViewIndex == oldViewIndex || newViewIndex == oldViewIndex + 1) {
                RemoveInsertionAdorner();
                return;
            }

            // Same choice between an in-place move and a rebuild as in PerformViewIndexMove.
            var directListMatchesView = list.Count == Items.Count;
            if (directListMatchesView)
                for (var i = 0; i < list.Count; i++)
                    if (!ReferenceEquals(list[i], Items[i])) {
                        directListMatchesView = false;
                        break;
                    }

            var filtered = view?.Filter != null;
            var grouped = view is ListCollectionView lcv && lcv.GroupDescriptions != null && lcv.GroupDescriptions.Count > 0;
            if (!AllowReorderWithFilteredView && (filtered || grouped)) {
                RemoveInsertionAdorner();
                return;
            }
            if (directListMatchesView) {
                // Removing the item first shifts later positions down by one, so a gap after it is
                // reduced by one. Example: an item at 2 dropped at gap 5 is removed and then
                // inserted at 4, after the item that was at index 4.
                var adjustedInsert = newViewIndex;
                if (newViewIndex > oldViewIndex)
                    adjustedInsert--;
                list.RemoveAt(oldViewIndex);
                if (adjustedInsert < 0)
                    adjustedInsert = 0;
                if (adjustedInsert > list.Count)
                    adjustedInsert = list.Count;
                list.Insert(adjustedInsert, dragged);
            } else {
                // Rebuild path with the same gap adjustment, writing the view's order back into
                // the list.
                var ordered = Items.Cast<object>().ToList();
                var item = ordered[oldViewIndex];
                ordered.RemoveAt(oldViewIndex);
                if (newViewIndex > oldViewIndex)
                    newViewIndex--;
                if (newViewIndex > ordered.Count)
                    newViewIndex = ordered.Count;
                ordered.Insert(newViewIndex, item);
                list.Clear();
                foreach (var o in ordered)
                    list.Add(o);
            }
            // Same sort-property renumbering as in PerformViewIndexMove.
            if (UpdateSortPropertyOnReorder && view != null && view.SortDescriptions.Count > 0) {
                if (!OnlyUpdateWhenSingleSortDescription || view.SortDescriptions.Count == 1) {
                    var propName = !string.IsNullOrWhiteSpace(SortOrderPropertyName)
                        ? SortOrderPropertyName
                        : view.SortDescriptions[0].PropertyName;
                    if (!string.IsNullOrWhiteSpace(propName))
                        ApplyNewSortOrderValues(propName!, view, list);
                }
            }

            SelectedItem = dragged;
            ScrollIntoView(dragged);
            e.Handled = true;
            RemoveInsertionAdorner();
            var newIndex = Items.IndexOf(dragged);
            // The source is always DragDrop here, whatever the direction of the move.
            RaiseItemReordered(dragged, oldViewIndex, newIndex, ReorderSource.DragDrop);
        }

        private void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e) {
            // Escape cancels the drag. DoDragDrop then returns, and the finally block in
            // OnPreviewMouseMove resets the remaining state.
            if (e.EscapePressed) {
                e.Action = DragAction.Cancel;
                RemoveInsertionAdorner();
            }
        }

        private void OnDragLeave(object sender, DragEventArgs e) {
            // DragLeave also fires when the pointer moves between child elements, so the line is
            // removed only when the point lies outside the control's bounds.
            var pos = e.GetPosition(this);
            if (pos.X < 0 || pos.Y < 0 || pos.X > ActualWidth || pos.Y > ActualHeight)
                RemoveInsertionAdorner();
        }

        private void AcquireScrollViewer() { _scrollViewer = FindDescendant<ScrollViewer>(this); }

        /// <summary>
        /// Scroll speed grows linearly with the depth of the pointer inside an edge band. Example
        /// with defaults 32 and 24: at Y=8 the factor is (32-8)/32=0.75, a step of -18; in a list
        /// 300 high, Y=296 gives (32-4)/32=0.875, a step of +21.
        /// </summary>
        private void PerformAutoScroll(DragEventArgs e) {
            if (_scrollViewer == null)
                return;
            if (Items.Count == 0)
                return;
            var pos = e.GetPosition(this);
            var threshold = AutoScrollEdgeThreshold;
            var maxIncrement = AutoScrollMaxIncrement;
            double delta = 0;
            if (pos.Y < threshold) {
                var distance = (threshold - pos.Y) / threshold;
                delta = -maxIncrement * distance;
            } else if (pos.Y > ActualHeight - threshold) {
                var distance = (threshold - (ActualHeight - pos.Y)) / threshold;
                delta = maxIncrement * distance;
            }
            // Steps of 0.1 or less are ignored, and the target offset is clamped between 0 and
            // ScrollableHeight before scrolling.
            if (Math.Abs(delta) > 0.1) {
                var current = _scrollViewer.VerticalOffset + delta;
                if (current < 0) current = 0;
                var max = _scrollViewer.ScrollableHeight;
                if (current > max) current = max;
                if (!double.IsNaN(current)) _scrollViewer.ScrollToVerticalOffset(current);
            }
        }

        /// <summary>
        /// Finds the writable list behind the items, trying in order: ItemsSource as a list, the
        /// source of a supplied view, then the source of the default view. The view reported is
        /// the supplied view or the default view.
        /// </summary>
        private bool TryGetModifiableList(out IList? list, out ICollectionView? view) {
            view = null;
            list = ItemsSource as IList;
            if (list != null) {
                // For a plain list, the default view is returned so that the caller can check its
                // filter, grouping and sort state.
                view = CollectionViewSource.GetDefaultView(ItemsSource);
                return true;
            }
            if (ItemsSource is ICollectionView cv) {
                view = cv;
                if (cv.SourceCollection is IList blist) {
                    list = blist;
                    return true;
                }
            }
            // Reached only when ItemsSource is neither an IList nor a view.
            if (ItemsSource != null && view == null) {
                // Attempt to create a new view (this is generally safe and catches on-the-fly
                // collection view creation when the underlying IEnumerable is an IList).
                view = CollectionViewSource.GetDefaultView(ItemsSource);
                if (view != null) {
                    if (view.SourceCollection is IList vlist) {
                        list = vlist;
                        return true;
                    }
                }
            }
            list = null;
            return false;
        }

        private void RestoreDraggedItem() {
            if (_drag.DragContainer != null && _drag.OriginalOpacity.HasValue)
                _drag.DragContainer.Opacity = _drag.OriginalOpacity.Value;
        }

        /// <summary>
        /// Walks up the visual tree from the pressed or hovered element, stopping at this control,
        /// and returns the nearest ListBoxItem that has a DataContext.
        /// </summary>
        private ListBoxItem? GetItemContainerAt(DependencyObject? origin) {
            for (var current = origin; current != null && current != this; current = VisualTreeHelper.GetParent(current))
                if (current is ListBoxItem lbi && lbi.DataContext != null)
                    return lbi;
            return null;
        }

        /// <summary>
        /// Returns true at once when full-row drag is on or no handle is required. Otherwise an
        /// ancestor of the origin below this control must be named PART_DragHandle.
        /// </summary>
        private bool IsWithinHandle(DependencyObject? origin) {
            if (origin == null)
                return false;
            if (AllowFullRowDrag)
                return true; // treat entire row as valid
            if (!IsDragHandleRequired)
                return true;
            for (var current = origin; current != null && current != this; current = VisualTreeHelper.GetParent(current))
                if (current is FrameworkElement fe && fe.Name == HandleElementName)
                    return true;
            return false;
        }

        /// <summary>
        /// True only when full-row drag is off, the origin lies in a row, a handle is required, and
        /// no element in that row's visual tree is named PART_DragHandle.
        /// </summary>
        private bool HandleNotPresentForContainer(DependencyObject? origin) {
            if (AllowFullRowDrag)
                return false; // explicit false to convey not missing
            var container = GetItemContainerAt(origin);
            if (container == null)
                return false;
            if (!IsDragHandleRequired)
                return false;
            return FindDescendantByName(container, HandleElementName) == null;
        }

        /// <summary>
        /// Depth-first search that returns the first match, covering each child's whole subtree
        /// before its next sibling.
        /// </summary>
        private FrameworkElement? FindDescendantByName(DependencyObject root, string name) {
            var count = VisualTreeHelper.GetChildrenCount(root);
            for (var i = 0; i < count; i++) {
                var child = VisualTreeHelper.GetChild(root, i);
                if (child is FrameworkElement fe && fe.Name == name)
                    return fe;
                var found = FindDescendantByName(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Depth-first as well, so the ScrollViewer returned is the first one met in tree order.
        /// </summary>
        private T? FindDescendant<T>(DependencyObject root) where T : DependencyObject {
            if (root == null)
                return null;
            var count = VisualTreeHelper.GetChildrenCount(root);
            for (var i = 0; i < count; i++) {
                var child = VisualTreeHelper.GetChild(root, i);
                if (child is T t)
                    return t;
                var found = FindDescendant<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private int CalculateDropIndex(DragEventArgs e) {
            // If adorner present we already computed insertion adjacency
            if (_insertionAdorner != null) {
                // An existing line already fixes the gap: above row i means gap i and below it
                // means gap i+1. An index of -1 from IndexFromContainer maps to the end of the
                // list.
                var adornedContainer = _insertionAdorner.AdornedElement as ListBoxItem;
                var index = adornedContainer != null ? ItemContainerGenerator.IndexFromContainer(adornedContainer) : -1;
                if (index == -1)
                    return Items.Count;
                return _insertionAdorner.IsAbove ? index : index + 1;
            }
            // Without a line, the half of the row under the pointer picks the gap, and a point
            // outside any row means the end. Example: in row 5, 20 high, Y=12 gives gap 6.
            var container = GetItemContainerAt(e.OriginalSource as DependencyObject);
            if (container == null)
                return Items.Count;
            var idx = ItemContainerGenerator.IndexFromContainer(container);
            var p = e.GetPosition(container);
            return p.Y < container.ActualHeight / 2 ? idx : idx + 1;
        }

        private void ApplyNewSortOrderValues(string propertyName, ICollectionView view, IList sourceList) {
            if (string.IsNullOrWhiteSpace(propertyName) || sourceList == null)
                return;

            // Use first sort description only (simplest interpretation of "sort order").
            var primarySort = view.SortDescriptions.Count > 0 ? view.SortDescriptions[0] : default;
            // A descending sort reverses the rank, so the first list item gets the highest value.
            // Example: with 5 items sorted descending, list position 0 gets rank 4.
            var descending = primarySort.Direction == ListSortDirection.Descending;

            // Cache property info to avoid repeated reflection lookups while iterating.
            var propCache = new Dictionary<Type, System.Reflection.PropertyInfo?>();

            // Example: spacing 0 or -3 becomes 1.
            var spacing = Math.Max(1, SortOrderSpacing);
            var count = sourceList.Count;
            var positionIndex = 0; // position relative to sorted ordering (0..count-1)
            var wroteAny = false;

            // Iterate in CURRENT list order (user drop order). This gives us fresh desired slot values.
            foreach (var item in sourceList) {
                // Null items and items without a writable property still use up a position, so
                // later ranks stay aligned with list positions.
                if (item == null) {
                    positionIndex++;
                    continue;
                }

                var type = item.GetType();
                if (!propCache.TryGetValue(type, out var prop)) {
                    // The lookup includes non-public instance properties. Results, misses
                    // included, are cached per runtime type.
                    prop = type.GetProperty(propertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    propCache[type] = prop;
                }

                if (prop == null || !prop.CanWrite) {
                    positionIndex++;
                    continue;
                }

                var rawPropType = prop.PropertyType;
                // Nullable properties are handled through their underlying type.
                var underlying = Nullable.GetUnderlyingType(rawPropType);
                var isNullable = underlying != null;
                var targetType = underlying ?? rawPropType;

                // Determine rank (0 .. count-1) where 0 corresponds to first in sort.
                var rank = descending ? (count - 1 - positionIndex) : positionIndex;
                object? newValue = null;
                var assigned = true;

                try {
                    // Strings are zero-padded to a width set by the item count. Example: 12 items
                    // give width 2, so rank 3 becomes "03" and sorts before "10".
                    if (targetType == typeof(string)) {
                        // Fixed width so that lexicographic order matches semantic order.
                        var width = count < 10 ? 1 : count < 100 ? 2 : count < 1000 ? 3 : 4;
                        newValue = rank.ToString("D" + width);
                    } else if (targetType == typeof(int) || targetType == typeof(short) || targetType == typeof(long) || targetType == typeof(uint) || targetType == typeof(ushort) || targetType == typeof(ulong) || targetType == typeof(byte)
                               || targetType == typeof(sbyte)) {
                        // Multiply rank by spacing.
                        var valueLong = (long)rank * spacing;
                        // Clamp for small integral types to avoid overflow exceptions.
                        if (targetType == typeof(byte))
                            valueLong = Math.Min(valueLong, 255);
                        else if (targetType == typeof(sbyte))
                            valueLong = Math.Min(valueLong, 127);
                        else if (targetType == typeof(short))
                            valueLong = Math.Min(valueLong, 32767);
                        else if (targetType == typeof(ushort))
                            valueLong = Math.Min(valueLong, 65535);
                        // Example: rank 3 with spacing 10 gives 30. For a byte property, rank 30
                        // with spacing 10 would give 300, which is clamped to 255.
                        newValue = Convert.ChangeType(valueLong, targetType);
                    } else if (targetType == typeof(double) || targetType == typeof(float) || targetType == typeof(decimal)) {
                        // Floating-point and decimal values use the bare rank, without spacing.
                        double d = rank;
                        if (targetType == typeof(double))
                            newValue = d;
                        else if (targetType == typeof(float))
                            newValue = (float)d;
                        else
                            newValue = (decimal)rank; // decimal has no fractional spacing
                    } else {
                        // Any other property type is left untouched, but its position still
                        // counts.
                        assigned = false; // Unsupported type; skip silently.
                    }
                } catch {
                    assigned = false; // Conversion failure
                }

                if (!assigned) {
                    positionIndex++;
                    continue;
                }

                try {
                    // Writes only when the value differs, so unchanged items are not set again,
                    // and the refresh below runs only if something changed.
                    var current = prop.GetValue(item);
                    if (!Equals(current, newValue)) {
                        prop.SetValue(item, newValue);
                        wroteAny = true;
                    }
                } catch {
                    /* ignore per-item errors */
                }
                positionIndex++;
            }

            if (wroteAny) {
                // The refresh makes the sorted view reorder itself by the new values.
                view.Refresh();
            }
        }

        private void UpdateInsertionAdorner(DragEventArgs e) {
            // Picks the row and side for the line: the row under the pointer, or below the last
            // row when the pointer is over no row.
            var container = GetItemContainerAt(e.OriginalSource as DependencyObject);
            bool isAbove;
            if (container == null) {
                if (Items.Count == 0) {
                    RemoveInsertionAdorner();
                    return;
                }
                // Pointer below the last row: place indicator under the last item
                container = ItemContainerGenerator.ContainerFromIndex(Items.Count - 1) as ListBoxItem;
                // The last row may not be realized, in which case no line is shown.
                if (container == null) {
                    RemoveInsertionAdorner();
                    return;
                }
                isAbove = false;
            } else {
                isAbove = e.GetPosition(container).Y < container.ActualHeight / 2;
            }
            // DragOver fires repeatedly, so the adorner is rebuilt only when the row or side
            // changes.
            if (_insertionAdorner != null && _insertionAdorner.AdornedElement == container && _insertionAdorner.IsAbove == isAbove)
                return;
            RemoveInsertionAdorner();
            _insertionAdorner = new InsertionAdorner(container, isAbove, this);
        }

        private void RemoveInsertionAdorner() {
            // Does nothing when no line is shown, so every exit path can call it.
            if (_insertionAdorner != null) {
                _insertionAdorner.Remove();
                _insertionAdorner = null;
            }
        }

        // Adorner for insertion indicator
        private sealed class InsertionAdorner : Adorner {
            private static readonly double Triangle = 6.0;
            /// <summary>
            /// Layer the line was added to, kept so that Remove can take it out. When the row has
            /// no adorner layer this is null and nothing is drawn.
            /// </summary>
            private readonly AdornerLayer? _layer;
            private readonly ExtendedListBox _owner;
            private readonly Pen _pen;

            public bool IsAbove { get; }

            public InsertionAdorner(UIElement adornedElement, bool isAbove, ExtendedListBox owner) : base(adornedElement) {
                IsAbove = isAbove;
                _owner = owner;
                // Brush and thickness are copied at creation, then the brush and pen are frozen
                // where they allow it.
                _pen = new Pen(_owner.InsertionLineBrush, _owner.InsertionLineThickness);
                if (_pen.Brush.CanFreeze)
                    _pen.Brush.Freeze();
                if (_pen.CanFreeze)
                    _pen.Freeze();
                // Not hit-testable, so the line never becomes the element under the pointer during
                // a drag.
                IsHitTestVisible = false;
                _layer = AdornerLayer.GetAdornerLayer(adornedElement);
                _layer?.Add(this);
            }

            public void Remove() => _layer?.Remove(this);

            /// <summary>
            /// Draws a horizontal line across the row's full width, at its top edge when IsAbove is
            /// true and at its bottom edge otherwise.
            /// </summary>
            protected override void OnRender(DrawingContext dc) {
                if (AdornedElement is not FrameworkElement fe)
                    return;
                var width = fe.ActualWidth;
                var y = IsAbove ? 0.0 : fe.ActualHeight;
                dc.DrawLine(_pen, new Point(0, y), new Point(width, y));
            }

            private void DrawTriangle(DrawingContext dc, Point origin) {
                var sign = IsAbove ? -1 : 1;
                var p1 = new Point(origin.X, origin.Y);
                var p2 = new Point(origin.X + Triangle, origin.Y + sign * Triangle);
                var p3 = new Point(origin.X - Triangle, origin.Y + sign * Triangle);
                var geo = new StreamGeometry();
                using (var ctx = geo.Open()) {
                    ctx.BeginFigure(p1, true, true);
                    ctx.LineTo(p2, true, false);
                    ctx.LineTo(p3, true, false);
                }
                geo.Freeze();
                dc.DrawGeometry(_owner.InsertionLineBrush, null, geo);
            }
        }
    }
}
