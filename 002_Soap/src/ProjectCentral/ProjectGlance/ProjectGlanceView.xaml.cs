using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Soap.Models;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.ProjectCentral.ProjectGlance
{
    /// <summary>
    /// Interaction logic for ProjectGlanceView.xaml
    /// </summary>
    public partial class ProjectGlanceView : AccordionItemView
    {
        public ProjectGlanceView()
        {
            InitializeComponent();
        }
        private ProjectGlanceViewModel ViewModel => DataContext as ProjectGlanceViewModel;

        public void RefreshCollectionView()
        {
            try
            {
                // Any failure is logged and swallowed, so a bad refresh never reaches the caller.
                SoapCommonUtils.RefreshIfNotDeferred(CollectionViewSource.GetDefaultView(projectGlanceTreeControl.ItemsSource) as CollectionView);
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, "Ex while refreshing list");
            }
        }

        [Obsolete]
        private void HandleSizeChanged()
        {
            // could be an expanded state
            var firstLevelItems = ViewModel?.VisualRoot?.Dependencies?.Where(x => x?.Dependencies?.Any() == true)
                    .SelectMany(x => x?.Dependencies);

            // Counts third-level entries, that is the children of first-level children that have
            // children of their own; a null root gives 0.
            var cardItemCount = firstLevelItems
                ?.Where(x => x?.Dependencies?.Any() == true).SelectMany(x => x?.Dependencies).Count() ?? 0;

            var worksetCardItemCount = firstLevelItems?.Where(x =>
                ((ProjectGlanceData)x?.Payload)?.GlanceDataType == ProjectGlanceDataType.NonStandardWorkset)
                .Count() ?? 0;

            // Non-standard workset entries add one row each on top of the grandchildren counted
            // above.
            cardItemCount += worksetCardItemCount;

            // Clamped to at least 60 and at most the tree's current height, with 18 per card row.
            // Example: 10 cards give 180, shown as 180 in a 300-high tree and as 120 in a 120-high
            // tree.
            ScrollableContentHeight = Math.Max(60, Math.Min(projectGlanceTreeControl.ActualHeight, cardItemCount * 18));
        }
        private void projectGlanceTreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel != null)
            {
                ViewModel.SelectedElement = projectGlanceTreeControl?.SelectionHandler.SelectedList;
                // The property is raised again by name after the assignment, so the string has to
                // match the property name.
                ViewModel.RefreshProperty("SelectedElement");
            }
        }
        private void projectGlanceTreeControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps NonScrollingContentHeight in step with the header and footer area, and falls back
        /// to 0 when the container is null.
        /// </summary>
        private void nonScrollingPortionContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // this is the non-scrolling portion of this control... encompasses header and/or footer text display
            NonScrollingContentHeight = nonScrollingPortionContainer?.ActualHeight ?? 0;
        }

        private void containerContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only entries whose data is a GenericHierarchyItem react; other double-clicks fall
            // through untouched.
            if ((sender as FrameworkElement).DataContext is GenericHierarchyItem evtClickedItem)
            {
                // doing this since it seems that the only way to give focus to the things in list is to rely on the mouse down event
                // it would be much better to hook into the various commands / events via proper XAML binding, but i prefer to hook into those things rather than renaming here
                var pickedList = ListUtils.New<GenericHierarchyItem>(evtClickedItem);
                // Expanding takes priority, and a double-click collapses only when the entry can't
                // expand.
                if (GenericHierarchyItem.CanExpandItems(pickedList))
                    GenericHierarchyItem.ExpandItems(pickedList);
                else if (GenericHierarchyItem.CanCollapseItems(pickedList))
                    GenericHierarchyItem.CollapseItems(pickedList);
                return;

            }
        }
    }
}
