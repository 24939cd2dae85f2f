/*
 * Draws a rounded outline over an adorned element around a given rectangle, pushed outward by a
 * margin on each side. The adorner owns one Border as its only visual child. Measuring passes the
 * constraint straight to that border, and arranging places it at the widened bounds. Both the
 * adorner and the border turn hit testing off, so mouse input goes through to the elements
 * underneath.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Soap.CustomControls.TreeListView
{
    public class ExtendedTreeListViewSelectionGroupAdorner : Adorner
    {
        private readonly Border _border;
        private readonly Rect _bounds;
        private readonly Thickness _margin;

        public ExtendedTreeListViewSelectionGroupAdorner(
            UIElement adornedElement,
            Rect bounds,
            Brush borderBrush,
            Thickness borderThickness,
            Thickness margin
        ) : base(adornedElement)
        {
            _bounds = bounds;
            _margin = margin;

            var b = new Border
            {
                BorderBrush = borderBrush ?? Brushes.DodgerBlue,
                BorderThickness = borderThickness,
                CornerRadius = new CornerRadius(2),
                Background = Brushes.Transparent,
                IsHitTestVisible = false
            };

            _border = b;
            AddVisualChild(_border);
            IsHitTestVisible = false;
        }

        /// <summary>
        /// These two overrides must match the single AddVisualChild call in the constructor.
        /// GetVisualChild ignores the index because index 0 is the only valid one.
        /// </summary>
        protected override int VisualChildrenCount => 1;
        protected override Visual GetVisualChild(int index) => _border;

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Grows the rectangle by the margin on each side. For example, bounds (10,20,100,30)
            // with a margin of 2 on all sides give a border rectangle of (8,18,104,34).
            _border.Arrange(new Rect(
                _bounds.Left - _margin.Left,
                _bounds.Top - _margin.Top,
                _bounds.Width + _margin.Left + _margin.Right,
                _bounds.Height + _margin.Top + _margin.Bottom
            ));
            // The border's position does not depend on finalSize, so the adorner reports the size
            // it was given.
            return finalSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _border.Measure(constraint);
            return _border.DesiredSize;
        }
    }
}
