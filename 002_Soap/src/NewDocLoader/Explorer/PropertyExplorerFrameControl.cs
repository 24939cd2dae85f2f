using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Soap.Utils;

namespace Soap.NewDocLoader.Explorer
{
    /// <summary>
    /// Layout of a property explorer window: the content section between the side panels that
    /// list what uses a property and what a property uses, which expand and collapse.
    /// </summary>
    public static class PropertyExplorerFrameControl
    {
        /// <summary>
        /// The window may not get narrower than its sections' minimum widths plus its frame.
        /// </summary>
        public static void ContentSectionSizeChanged(Window window, Grid mainGrid, params ColumnDefinition[] columnDefinitions)
        {
            if (window == null || mainGrid == null)
            {
                return;
            }

            var frameWidth = window.ActualWidth - mainGrid.ActualWidth;
            var sectionsWidth = columnDefinitions.Where(x => x != null).Sum(x => x.Width.IsAbsolute ? x.Width.Value : x.MinWidth);
            window.MinWidth = System.Math.Max(frameWidth, 0) + sectionsWidth;
        }

        /// <summary>
        /// The stored width leaves out what the expanded side panels add over their collapsed
        /// width, and the family section when asked, so the window reopens at its content size.
        /// </summary>
        public static void StoreWindowsDimsConsideringRelatedElementListControls(Window window,
            double othersUsing_ExpandedWidth, double othersUsing_CollapsedWidth,
            double propertyUsing_ExpandedWidth, double propertyUsing_CollapsedWidth,
            bool isOthersUsingExpanded, bool isPropertyUsingExpanded,
            double familySectionWidth, bool excludeFamilySection, List<KeyValuePair<string, object>> extraSettings)
        {
            double widthToExclude = 0;
            if (isOthersUsingExpanded)
            {
                widthToExclude += othersUsing_ExpandedWidth - othersUsing_CollapsedWidth;
            }

            if (isPropertyUsingExpanded)
            {
                widthToExclude += propertyUsing_ExpandedWidth - propertyUsing_CollapsedWidth;
            }

            if (excludeFamilySection)
            {
                widthToExclude += familySectionWidth;
            }

            UIUtils.StoreWindowSizeAndLocation(window, widthToExclude, extraSettings);
        }

        public static void ExpandCollapseOtherThingsUsing(bool isExpanded, Window window, double expandedWidth, double collapsedWidth, ColumnDefinition columnDefinition)
            => ExpandCollapse(isExpanded, window, expandedWidth, collapsedWidth, columnDefinition);

        public static void ExpandCollapsePropertyUsingThings(bool isExpanded, Window window, double expandedWidth, double collapsedWidth, ColumnDefinition columnDefinition)
            => ExpandCollapse(isExpanded, window, expandedWidth, collapsedWidth, columnDefinition);

        /// <summary>
        /// The panel's column takes its expanded or collapsed width and the window grows or
        /// shrinks by the difference, so the content section keeps its size.
        /// </summary>
        private static void ExpandCollapse(bool isExpanded, Window window, double expandedWidth, double collapsedWidth, ColumnDefinition columnDefinition)
        {
            if (columnDefinition == null)
            {
                return;
            }

            var newWidth = isExpanded ? expandedWidth : collapsedWidth;
            var currentWidth = columnDefinition.ActualWidth > 0 ? columnDefinition.ActualWidth : columnDefinition.Width.Value;
            columnDefinition.Width = new GridLength(newWidth);
            if (window != null && window.WindowState == WindowState.Normal)
            {
                window.Width = System.Math.Max(window.Width + newWidth - currentWidth, window.MinWidth);
            }
        }
    }
}
