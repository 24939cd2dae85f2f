/*
 * Lays out the tabs of an ExtendedTabControl in a single row without scrolling, plus an optional
 * add button placed after the last visible tab. Measure gives every child its full unconstrained
 * width. Arrange then decides visibility by offering the selected tab first and the others in
 * order, keeping tabs until one doesn't fit, after which every remaining tab overflows. Hidden
 * tabs stay in the tree at zero width, transparent and not hit-testable, and are handed to the
 * owner through SetOverflowItems. The panel re-measures when the owner's selection or items change
 * and when its own size changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Soap.CustomControls
{
    public class ExtendedTabPanel : Panel
    {
        // dependency property to access AddButton from code
        public static readonly DependencyProperty AddButtonProperty =
            DependencyProperty.Register(
                "AddButton",
                typeof(UIElement),
                typeof(ExtendedTabPanel),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                    OnAddButtonChanged));

        /// <summary>
        /// Resolved when the visual parent changes, and again in ArrangeOverride if still null;
        /// every call on the owner tolerates null.
        /// </summary>
        private ExtendedTabControl _owner;
        /// <summary>
        /// Mirror of AddButton, kept in sync by OnAddButtonChanged and read by the layout and
        /// visual-child overrides.
        /// </summary>
        private UIElement _addButton;

        public UIElement AddButton
        {
            get { return (UIElement) GetValue(AddButtonProperty); }
            set { SetValue(AddButtonProperty, value); }
        }

        /// <summary>
        /// The add button isn't in InternalChildren, so it is attached as a logical and visual
        /// child by hand. The old button is detached first so a replaced button doesn't stay
        /// parented to this panel.
        /// </summary>
        private static void OnAddButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tp = (ExtendedTabPanel) d;
            var oldChild = e.OldValue as UIElement;
            var newChild = e.NewValue as UIElement;

            if (oldChild != null)
            {
                tp.RemoveVisualChild(oldChild);
                tp.RemoveLogicalChild(oldChild);
            }

            tp._addButton = newChild;

            if (newChild != null)
            {
                tp.AddLogicalChild(newChild);
                tp.AddVisualChild(newChild);
            }

            tp.InvalidateMeasure();
            tp.InvalidateArrange();
        }

        /// <summary>
        /// The add button is counted after the tabs, so it is the last visual child and is drawn
        /// above them.
        /// </summary>
        protected override int VisualChildrenCount => InternalChildren.Count + (_addButton != null ? 1 : 0);

        protected override Visual GetVisualChild(int index)
        {
            var internalCount = InternalChildren.Count;
            // The bounds check uses VisualChildrenCount, so an index equal to
            // InternalChildren.Count is valid only when an add button exists.
            if (index < 0 || index >= VisualChildrenCount)
                throw new ArgumentOutOfRangeException(nameof(index));

            if (index < internalCount)
                return InternalChildren[index];

            return _addButton;
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            // Prefers the templated parent; when the panel isn't in an ExtendedTabControl
            // template, it walks the logical tree.
            _owner = TemplatedParent as ExtendedTabControl ?? FindOwner();
            // Runs on every parent change; HookOwner unsubscribes before subscribing, so handlers
            // aren't attached twice to the same owner.
            HookOwner();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_owner == null)
                _owner = TemplatedParent as ExtendedTabControl ?? FindOwner();

            // Collect tabs from internal children
            var tabs = new List<TabItem>(InternalChildren.Count);
            foreach (UIElement child in InternalChildren)
            {
                if (child is TabItem tab)
                    tabs.Add(tab);
            }

            // With no tabs, the owner's overflow is cleared and the add button goes at the left
            // edge.
            if (tabs.Count == 0)
            {
                _owner?.SetOverflowItems(System.Array.Empty<TabItem>());
                ArrangeAddButton(finalSize, 0);
                return finalSize;
            }

            // 1) Selected tab first (VSCode/chrome-like behavior)
            var selectedIndex = _owner != null ? _owner.SelectedIndex : -1;
            // A missing or out-of-range selection falls back to the first tab.
            if (selectedIndex < 0 || selectedIndex >= tabs.Count)
                selectedIndex = 0;

            var orderedTabs = new List<TabItem>(tabs.Count);
            // The selected tab is offered first, so it stays visible even when it sits far to the
            // right.
            var selectedTab = tabs[selectedIndex];
            orderedTabs.Add(selectedTab);

            for (int i = 0; i < tabs.Count; i++)
            {
                if (i != selectedIndex)
                    orderedTabs.Add(tabs[i]);
            }

            // 2) Compute how much width we can actually use for visible tabs
            //    (important when AddButton is present)
            var addWidth = _addButton?.DesiredSize.Width ?? 0.0;

            // HasOverflow comes from the previous SetOverflowItems call, so the overflow reserve
            // is held back only on passes after overflow first appeared.
            double reserve = (_owner != null && _owner.HasOverflow)
                ? _owner.OverflowReserveWidth
                : 0.0;

            // Reserve = overflow button width (if any) + add button width
            double reservedRightWidth = reserve + addWidth;

            // Example: finalSize.Width 400, reserve 30 and a 40-wide add button leave usableWidth
            // 330; a negative result is clamped to 0.
            double usableWidth = Math.Max(0, finalSize.Width - reservedRightWidth);

            var visibleTabs = new List<TabItem>(tabs.Count);
            var overflowTabs = new List<TabItem>();

            double used = 0;

            // No scrolling: cut at first tab that doesn't fit
            foreach (var tab in orderedTabs)
            {
                // Once one tab has overflowed, every later tab does too, even a narrower one that
                // would fit.
                if (overflowTabs.Count > 0)
                {
                    overflowTabs.Add(tab);
                    continue;
                }

                double w = tab.DesiredSize.Width;

                // Always render the FIRST visible tab, even if it's wider than usableWidth
                if (visibleTabs.Count == 0)
                {
                    visibleTabs.Add(tab);
                    // The first tab counts for at most usableWidth, so one very wide tab fills the
                    // budget and every other tab overflows.
                    used = Math.Min(usableWidth, w);
                    continue;
                }

                // If fits within usable area -> keep visible
                if (used + w <= usableWidth + 0.1)
                {
                    // Fitting allows 0.1 of slack for rounding. With usableWidth 300 and tabs 120,
                    // 100, 90, used goes 120 then 220, then 310 exceeds 300.1, so the third tab
                    // and all after it overflow.
                    visibleTabs.Add(tab);
                    used += w;
                }
                else
                {
                    // Don't fit -> overflow begins here
                    overflowTabs.Add(tab);
                }
            }

            // 3) Arrange visible tabs from left to right (first one visible)
            double x = 0;

            // Positions follow the original tab order, not the selected-first order, so visible
            // tabs keep their relative order and overflowed ones leave no gaps.
            foreach (var child in tabs)
            {
                bool visible = visibleTabs.Contains(child);

                double desiredW = child.DesiredSize.Width;

                // For the FIRST visible tab: allow it to be as wide as it wants (can exceed usableWidth)
                // This guarantees you never see a "blank" tab + ... overflow (the VS Code-like behavior you wanted)
                double w;
                // An overflowed tab gets zero width at the current x. A visible tab is clipped
                // only by the panel's remaining width, so a first tab wider than usableWidth can
                // run into the reserved area.
                if (!visible)
                {
                    w = 0;
                }
                else
                {
                    // If this is the first visible tab, use full desired width
                    // Otherwise (we wouldn't be here) it would have been cut earlier.
                    w = Math.Min(desiredW, Math.Max(0, finalSize.Width - x));
                }

                child.Arrange(new Rect(x, 0, w, finalSize.Height));

                // Written only on change, so repeated arranges don't set the same value again.
                if (child.IsHitTestVisible != visible)
                    child.IsHitTestVisible = visible;

                if (child.Opacity != (visible ? 1.0 : 0.0))
                    child.Opacity = visible ? 1.0 : 0.0;

                if (visible)
                    x += w;
            }

            // Hands the cut tabs to the owner, which refreshes OverflowItems, its key cache and
            // HasOverflow.
            _owner?.SetOverflowItems(overflowTabs);

            // 4) Put AddButton right after the last visible tab
            ArrangeAddButton(finalSize, x);

            return finalSize;
        }


        /// <summary>
        /// Shows the add button at xPos only when its whole desired width fits inside the panel,
        /// and otherwise hides it with a zero rect. Example: a 400-wide panel with tabs ending at
        /// 370 and a 40-wide button gives 410, which exceeds 400, so the button is hidden.
        /// </summary>
        private void ArrangeAddButton(Size finalSize, double xPos)
        {
            if (_addButton == null)
                return;

            var w = _addButton.DesiredSize.Width;

            // Keep it visible only if it fits (no clipping)
            if (xPos + w <= finalSize.Width)
            {
                _addButton.Visibility = Visibility.Visible;
                _addButton.Arrange(new Rect(xPos, 0, w, finalSize.Height));
                _addButton.IsHitTestVisible = true;
                _addButton.Opacity = 1.0;
            }
            else
            {
                _addButton.Visibility = Visibility.Hidden;
                _addButton.Arrange(new Rect(0, 0, 0, 0));
                _addButton.IsHitTestVisible = false;
                _addButton.Opacity = 0.0;
            }
        }


        /// <summary>
        /// Every tab and the add button are measured with unlimited width, so DesiredSize holds
        /// each one's full width for ArrangeOverride to fit. The panel asks for all available
        /// width, or the sum of widths when width is unbounded, and the tallest child's height.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Give each child infinite width so it can be fully measured by its desired size
            double maxHeight = 0;
            double totalWidth = 0;

            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
                totalWidth += child.DesiredSize.Width;
            }

            if (_addButton != null)
            {
                _addButton.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                maxHeight = Math.Max(maxHeight, _addButton.DesiredSize.Height);
                totalWidth += _addButton.DesiredSize.Width;
            }

            return new Size(double.IsInfinity(availableSize.Width) ? totalWidth : availableSize.Width, maxHeight);
        }

        /// <summary>
        /// Walks logical parents starting from the panel itself and returns null when no
        /// ExtendedTabControl is an ancestor.
        /// </summary>
        private ExtendedTabControl FindOwner()
        {
            DependencyObject current = this;
            while (current != null && !(current is ExtendedTabControl))
                current = LogicalTreeHelper.GetParent(current);

            return current as ExtendedTabControl;
        }

        /// <summary>
        /// Each subscription re-runs layout, so selection, item and size changes all recompute
        /// overflow.
        /// </summary>
        private void HookOwner()
        {
            if (_owner == null)
                return;

            _owner.SelectionChanged -= Owner_SelectionChanged;
            _owner.SelectionChanged += Owner_SelectionChanged;

            var gen = _owner.ItemContainerGenerator;
            if (gen != null)
            {
                gen.ItemsChanged -= ItemContainerGenerator_ItemsChanged;
                gen.ItemsChanged += ItemContainerGenerator_ItemsChanged;
            }

            this.SizeChanged -= VsTabPanel_SizeChanged;
            this.SizeChanged += VsTabPanel_SizeChanged;
        }

        private void VsTabPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InvalidateMeasure();
        }

        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            InvalidateMeasure();
        }

        private void Owner_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InvalidateMeasure();
        }

        private double GetDesiredWidthSum()
        {
            double sum = 0;
            foreach (UIElement child in InternalChildren)
                sum += child.DesiredSize.Width;
            return sum;
        }
    }
}
