using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.VisualHierarchy;

namespace Soap.CustomControls.TreeListView
{
    /// <summary>
    /// A multi-select tree whose rows are laid out in the columns of Columns under one header row.
    /// The columns' sort and filter choices are gathered in SortDescriptions and
    /// FilterDescriptions, and SortOrFilterChanged hands them to whoever loads the rows.
    /// </summary>
    public class ExtendedTreeListView : TreeViewMultiSelector<GenericHierarchyItem>
    {
        private Dictionary<CustomGridViewColumn, double> _savedColumnWidths;

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(nameof(Columns), typeof(GridViewColumnCollection), typeof(ExtendedTreeListView), new PropertyMetadata(null));

        public static readonly RoutedEvent SortOrFilterChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(SortOrFilterChanged), RoutingStrategy.Bubble,
                typeof(System.EventHandler<SortOrFilterChangedEventArgs>), typeof(ExtendedTreeListView));

        static ExtendedTreeListView()
        {
            TemplateProperty.OverrideMetadata(typeof(ExtendedTreeListView), new FrameworkPropertyMetadata(CreateTemplate()));
            ItemTemplateProperty.OverrideMetadata(typeof(ExtendedTreeListView), new FrameworkPropertyMetadata(CreateRowTemplate()));
        }

        public ExtendedTreeListView()
        {
            Loaded += (s, e) =>
            {
                if (!IgnoreAutoWidthCalculationOnLoad)
                {
                    ApplySavedColumnWidths();
                }
            };
        }

        /// <summary>
        /// The shown columns; a column's Visibility adds it here or takes it out.
        /// </summary>
        public GridViewColumnCollection Columns
        {
            get => (GridViewColumnCollection)GetValue(ColumnsProperty);
            set => SetValue(ColumnsProperty, value);
        }

        public SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();

        public FilterDescriptionCollection FilterDescriptions { get; } = new FilterDescriptionCollection();

        /// <summary>
        /// While true, loading the control leaves the column widths as they are.
        /// </summary>
        public bool IgnoreAutoWidthCalculationOnLoad { get; set; }

        public event System.EventHandler<SortOrFilterChangedEventArgs> SortOrFilterChanged
        {
            add => AddHandler(SortOrFilterChangedEvent, value);
            remove => RemoveHandler(SortOrFilterChangedEvent, value);
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        public void RaiseSortOrFilterChangedEvent(SortDescriptionCollection sortDescriptions, FilterDescriptionCollection filterDescriptions)
        {
            RaiseEvent(new SortOrFilterChangedEventArgs(sortDescriptions, filterDescriptions, SortOrFilterChangedEvent));
        }

        /// <summary>
        /// Puts the column's sort first, or drops it when the column is no longer sorted.
        /// </summary>
        public void UpdateSortDescription(CustomGridViewColumn column)
        {
            foreach (var sort in SortDescriptions.Where(x => x.PropertyName == column.SortOrFilterMemberPath).ToList())
            {
                SortDescriptions.Remove(sort);
            }

            var direction = CustomSortDirectionMethods.GetListSortDirection(column.SortDirection);
            if (direction != null)
            {
                SortDescriptions.Insert(0, new SortDescription(column.SortOrFilterMemberPath, direction.Value));
            }
        }

        /// <summary>
        /// Replaces the filters held for the column's member path with the column's own.
        /// </summary>
        public void UpdateColumnFilters(CustomGridViewColumn column)
        {
            foreach (var filter in FilterDescriptions.Where(x => x.MemberPath == column.SortOrFilterMemberPath).ToList())
            {
                FilterDescriptions.Remove(filter);
            }

            foreach (var filter in column.FilterDescriptions ?? Enumerable.Empty<IFilterDescription>())
            {
                FilterDescriptions.Add(filter);
            }
        }

        /// <summary>
        /// Gives the columns these widths now and again each time the control loads.
        /// </summary>
        public void SetSavedColumnWidths(Dictionary<CustomGridViewColumn, double> columnWidths)
        {
            _savedColumnWidths = columnWidths;
            ApplySavedColumnWidths();
        }

        private void ApplySavedColumnWidths()
        {
            foreach (var columnWidth in _savedColumnWidths ?? new Dictionary<CustomGridViewColumn, double>())
            {
                columnWidth.Key.Width = columnWidth.Value;
            }
        }

        /// <summary>
        /// The header row above the scrolling rows; the scroll viewer is named tv_scrollviewer.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var header = new FrameworkElementFactory(typeof(GridViewHeaderRowPresenter));
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            header.SetValue(GridViewHeaderRowPresenter.ColumnsProperty, new TemplateBindingExtension(ColumnsProperty));

            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer), "tv_scrollviewer");
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));

            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(header);
            root.AppendChild(scrollViewer);

            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.AppendChild(root);

            return new ControlTemplate(typeof(ExtendedTreeListView)) { VisualTree = border };
        }

        /// <summary>
        /// Each row shows its item in the tree's columns; its children are the item's children.
        /// </summary>
        private static HierarchicalDataTemplate CreateRowTemplate()
        {
            var row = new FrameworkElementFactory(typeof(GridViewRowPresenter));
            row.SetBinding(GridViewRowPresenter.ContentProperty, new Binding());
            row.SetBinding(GridViewRowPresenter.ColumnsProperty, new Binding(nameof(Columns))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ExtendedTreeListView), 1)
            });

            return new HierarchicalDataTemplate
            {
                ItemsSource = new Binding(nameof(GenericHierarchyItem.ChildrenCollectionView)),
                VisualTree = row
            };
        }
    }
}
