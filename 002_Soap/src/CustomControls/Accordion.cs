using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Soap.ProjectCentral;

namespace Soap.CustomControls
{
    /// <summary>
    /// A stack of AccordionItems whose headers open and close their content. Items may be placed
    /// directly or come from ItemsSource; an item from ItemsSource gets its header, open state,
    /// visibility and view from its Header, IsAccordionItemSelected, Visibility and AssociatedView.
    /// SelectedItems holds the open items (for a placed AccordionItem, its DataContext), and
    /// SelectedItemsChanged tells of every item that opens or closes.
    /// </summary>
    public class Accordion : ItemsControl
    {
        public static readonly DependencyProperty VisibleHeaderCountProperty =
            DependencyProperty.Register(nameof(VisibleHeaderCount), typeof(int), typeof(Accordion), new PropertyMetadata(int.MaxValue));

        public static readonly DependencyProperty HeaderVisibilityDividerYProperty =
            DependencyProperty.Register(nameof(HeaderVisibilityDividerY), typeof(double), typeof(Accordion), new PropertyMetadata(0d));

        public static readonly DependencyProperty AutoResizeWhenExpandedProperty =
            DependencyProperty.Register(nameof(AutoResizeWhenExpanded), typeof(bool), typeof(Accordion), new PropertyMetadata(false));

        public static readonly DependencyProperty AutoUpdateHeightProperty =
            DependencyProperty.Register(nameof(AutoUpdateHeight), typeof(bool), typeof(Accordion), new PropertyMetadata(false));

        public static readonly DependencyProperty CloseOtherItemsOnOpenProperty =
            DependencyProperty.Register(nameof(CloseOtherItemsOnOpen), typeof(bool), typeof(Accordion), new PropertyMetadata(false));

        /// <summary>
        /// How many visible headers count toward the heights this accordion reports.
        /// </summary>
        public int VisibleHeaderCount
        {
            get => (int)GetValue(VisibleHeaderCountProperty);
            set => SetValue(VisibleHeaderCountProperty, value);
        }

        /// <summary>
        /// Space kept below each header of a closed item, counted in the reported heights.
        /// </summary>
        public double HeaderVisibilityDividerY
        {
            get => (double)GetValue(HeaderVisibilityDividerYProperty);
            set => SetValue(HeaderVisibilityDividerYProperty, value);
        }

        /// <summary>
        /// Whether opening an item refits the open content into the accordion's height.
        /// </summary>
        public bool AutoResizeWhenExpanded
        {
            get => (bool)GetValue(AutoResizeWhenExpandedProperty);
            set => SetValue(AutoResizeWhenExpandedProperty, value);
        }

        /// <summary>
        /// Whether a change of the accordion's own size refits the open content.
        /// </summary>
        public bool AutoUpdateHeight
        {
            get => (bool)GetValue(AutoUpdateHeightProperty);
            set => SetValue(AutoUpdateHeightProperty, value);
        }

        /// <summary>
        /// Whether opening an item closes the others.
        /// </summary>
        public bool CloseOtherItemsOnOpen
        {
            get => (bool)GetValue(CloseOtherItemsOnOpenProperty);
            set => SetValue(CloseOtherItemsOnOpenProperty, value);
        }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public event NotifyCollectionChangedEventHandler SelectedItemsChanged;

        public Accordion()
        {
            SelectedItems.CollectionChanged += (s, e) => SelectedItemsChanged?.Invoke(this, e);
            SizeChanged += (s, e) =>
            {
                if (AutoUpdateHeight)
                {
                    RefreshMaxContentHeight();
                }
            };
        }

        public bool IsAnyItemOpen => VisibleContainers().Any(x => x.IsSelected);

        /// <summary>
        /// The height the accordion needs to show its headers and the open items' fixed part.
        /// </summary>
        public double GetAllHeadersPlusOpenedItemDefaultHeight()
        {
            return VisibleContainers().Sum(x => x.IsSelected ? x.HeaderHeight + x.DefaultContentHeight : HeaderSpace(x));
        }

        /// <summary>
        /// The height the accordion needs to show its headers and the open items' whole content
        /// without scrolling.
        /// </summary>
        public double GetAllHeadersPlusOpenedItemScrollableContentHeight()
        {
            return VisibleContainers().Sum(x => x.IsSelected ? x.HeaderHeight + x.FullContentHeight : HeaderSpace(x));
        }

        /// <summary>
        /// Fits the open items' content into the accordion's height (its MaxHeight when set) less
        /// the headers; the open items share what is left.
        /// </summary>
        public void RefreshMaxContentHeight()
        {
            var containers = VisibleContainers().ToList();
            var openItems = containers.Where(x => x.IsSelected).ToList();
            if (!openItems.Any())
            {
                return;
            }

            var height = double.IsInfinity(MaxHeight) ? ActualHeight : MaxHeight;
            var headers = containers.Sum(x => x.IsSelected ? x.HeaderHeight : HeaderSpace(x));
            var contentHeight = (height - headers) / openItems.Count;
            foreach (var item in openItems)
            {
                item.ContentMaxHeight = contentHeight > 0 ? contentHeight : double.PositiveInfinity;
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AccordionItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AccordionItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (element is AccordionItem container && !ReferenceEquals(element, item))
            {
                container.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Header") { Source = item });
                container.SetBinding(ContentControl.ContentProperty, new Binding("AssociatedView") { Source = item });
                container.SetBinding(VisibilityProperty, new Binding("Visibility") { Source = item });
                container.SetBinding(AccordionItem.IsSelectedProperty, new Binding("IsAccordionItemSelected") { Source = item, Mode = BindingMode.TwoWay });
            }

            if (element is AccordionItem prepared && prepared.IsSelected)
            {
                OnItemSelectionChanged(prepared, true);
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is AccordionItem container)
            {
                SelectedItems.Remove(SelectionItemOf(container));
            }

            base.ClearContainerForItemOverride(element, item);
        }

        internal void OnItemSelectionChanged(AccordionItem container, bool isSelected)
        {
            var item = SelectionItemOf(container);
            if (!isSelected)
            {
                SelectedItems.Remove(item);
                return;
            }

            if (CloseOtherItemsOnOpen)
            {
                foreach (var other in Containers().Where(x => x != container && x.IsSelected))
                {
                    other.SetCurrentValue(AccordionItem.IsSelectedProperty, false);
                }
            }

            if (!SelectedItems.Contains(item))
            {
                SelectedItems.Add(item);
            }

            if (AutoResizeWhenExpanded)
            {
                RefreshMaxContentHeight();
            }
        }

        private object SelectionItemOf(AccordionItem container)
        {
            var item = ItemContainerGenerator.ItemFromContainer(container);
            return ReferenceEquals(item, container) || item == DependencyProperty.UnsetValue ? container.DataContext : item;
        }

        private double HeaderSpace(AccordionItem container)
        {
            return container.HeaderHeight + HeaderVisibilityDividerY;
        }

        private System.Collections.Generic.IEnumerable<AccordionItem> Containers()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is AccordionItem container)
                {
                    yield return container;
                }
            }
        }

        private System.Collections.Generic.IEnumerable<AccordionItem> VisibleContainers()
        {
            return Containers().Where(x => x.Visibility == Visibility.Visible).Take(VisibleHeaderCount);
        }
    }
}
