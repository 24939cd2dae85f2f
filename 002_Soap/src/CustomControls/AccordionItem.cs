using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Soap.ProjectCentral;

namespace Soap.CustomControls
{
    /// <summary>
    /// One pane of an Accordion: a header that opens and closes the content below it. A click on
    /// the header toggles IsSelected when the item is expandable and may be viewed (IsSelectable2).
    /// The header takes its background from AddInColorScheme.AccordionHeaderBackgroundColor and
    /// shows ValidationInfo as its tooltip.
    /// </summary>
    public class AccordionItem : HeaderedContentControl
    {
        private const string HeaderPartName = "PART_Header";
        private const string ContentPartName = "PART_Content";

        private FrameworkElement _headerPart;
        private FrameworkElement _contentPart;

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(AccordionItem),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));

        public static readonly DependencyProperty IsExpandableProperty =
            DependencyProperty.Register(nameof(IsExpandable), typeof(bool), typeof(AccordionItem), new PropertyMetadata(true));

        public static readonly DependencyProperty IsSelectable2Property =
            DependencyProperty.Register(nameof(IsSelectable2), typeof(bool), typeof(AccordionItem), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMaximizeVisibleProperty =
            DependencyProperty.Register(nameof(IsMaximizeVisible), typeof(bool), typeof(AccordionItem), new PropertyMetadata(false));

        public static readonly DependencyProperty ValidationInfoProperty =
            DependencyProperty.Register(nameof(ValidationInfo), typeof(object), typeof(AccordionItem), new PropertyMetadata(null));

        static AccordionItem()
        {
            AddInColorScheme.AccordionHeaderBackgroundColorProperty.OverrideMetadata(typeof(AccordionItem),
                new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.Inherits, OnHeaderBackgroundColorChanged));
            TemplateProperty.OverrideMetadata(typeof(AccordionItem), new FrameworkPropertyMetadata(CreateTemplate()));
            // A filled header takes clicks across its whole width, not only on its text.
            BackgroundProperty.OverrideMetadata(typeof(AccordionItem), new FrameworkPropertyMetadata(Brushes.Transparent));
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsExpandable
        {
            get => (bool)GetValue(IsExpandableProperty);
            set => SetValue(IsExpandableProperty, value);
        }

        public bool IsSelectable2
        {
            get => (bool)GetValue(IsSelectable2Property);
            set => SetValue(IsSelectable2Property, value);
        }

        /// <summary>
        /// Whether the item offers to take the accordion's whole height; the fixed activity feed
        /// sets it.
        /// </summary>
        public bool IsMaximizeVisible
        {
            get => (bool)GetValue(IsMaximizeVisibleProperty);
            set => SetValue(IsMaximizeVisibleProperty, value);
        }

        public object ValidationInfo
        {
            get => GetValue(ValidationInfoProperty);
            set => SetValue(ValidationInfoProperty, value);
        }

        internal double HeaderHeight => _headerPart?.ActualHeight ?? 0;

        /// <summary>
        /// The part of the open content that does not scroll: the offset and fixed height an
        /// accordion view reports.
        /// </summary>
        internal double DefaultContentHeight =>
            Content is IRevitAccordionView view ? view.ContentHeightOffset + view.NonScrollingContentHeight : 0;

        /// <summary>
        /// The whole open content: for an accordion view, its fixed part plus its scrolling
        /// content; otherwise the height the content asks for.
        /// </summary>
        internal double FullContentHeight =>
            Content is IRevitAccordionView view
                ? view.ContentHeightOffset + view.NonScrollingContentHeight + view.ScrollableContentHeight
                : _contentPart?.DesiredSize.Height ?? 0;

        internal double ContentMaxHeight
        {
            set
            {
                if (_contentPart != null)
                {
                    _contentPart.MaxHeight = value;
                }
            }
        }

        private Accordion ParentAccordion => ItemsControl.ItemsControlFromItemContainer(this) as Accordion;

        public override void OnApplyTemplate()
        {
            if (_headerPart != null)
            {
                _headerPart.MouseLeftButtonUp -= Header_MouseLeftButtonUp;
            }

            base.OnApplyTemplate();

            _headerPart = GetTemplateChild(HeaderPartName) as FrameworkElement;
            _contentPart = GetTemplateChild(ContentPartName) as FrameworkElement;
            if (_headerPart != null)
            {
                _headerPart.MouseLeftButtonUp += Header_MouseLeftButtonUp;
            }

            UpdateParts();
        }

        private void Header_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsExpandable && IsSelectable2)
            {
                SetCurrentValue(IsSelectedProperty, !IsSelected);
                e.Handled = true;
            }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AccordionItem item)
            {
                item.UpdateParts();
                item.ParentAccordion?.OnItemSelectionChanged(item, (bool)e.NewValue);
            }
        }

        private static void OnHeaderBackgroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AccordionItem item)
            {
                item.Background = new SolidColorBrush((Color)e.NewValue);
            }
        }

        private void UpdateParts()
        {
            if (_contentPart != null)
            {
                _contentPart.Visibility = IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            if (_headerPart != null)
            {
                _headerPart.Margin = new Thickness(0, 0, 0, IsSelected ? 0 : ParentAccordion?.HeaderVisibilityDividerY ?? 0);
            }
        }

        /// <summary>
        /// A header bar above the content, which stays collapsed while the item is closed.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var header = new FrameworkElementFactory(typeof(Border), HeaderPartName);
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            header.SetValue(Border.PaddingProperty, new Thickness(6, 4, 6, 4));
            header.SetValue(CursorProperty, Cursors.Hand);
            header.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            header.SetBinding(ToolTipProperty, new Binding(nameof(ValidationInfo)) { RelativeSource = RelativeSource.TemplatedParent });

            var headerPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            headerPresenter.SetValue(ContentPresenter.ContentSourceProperty, nameof(Header));
            header.AppendChild(headerPresenter);

            var content = new FrameworkElementFactory(typeof(ContentPresenter), ContentPartName);
            content.SetValue(VisibilityProperty, Visibility.Collapsed);

            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(header);
            root.AppendChild(content);

            return new ControlTemplate(typeof(AccordionItem)) { VisualTree = root };
        }
    }
}
