/*
 * Extends Expander in two ways: it exposes NonToggleContent and NonToggleHeaderTemplate for a
 * header area declared as the NonToggleHeaderSite template part, and it docks the template's
 * toggle button left or right. OnApplyTemplate fetches the template parts and then calls
 * DockToggleHeader. The ToggleHorizontalContentAlignment change callback also calls
 * DockToggleHeader, so the alignment takes effect whether it is set before or after the template
 * loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Soap.CustomControls
{
    [TemplatePart(Name = NonToggleHeaderControlTemplateName, Type = typeof(ContentControl))]
    public class ExtendedExpander : Expander
    {
        private const string NonToggleHeaderControlTemplateName = "NonToggleHeaderSite";

        private ContentControl _nonToggleHeaderContentControl;
        private ToggleButton _expanderToggleButton;

        public static readonly DependencyProperty ToggleHorizontalContentAlignmentProperty =
            DependencyProperty.Register("ToggleHorizontalContentAlignment", typeof(HorizontalAlignment), typeof(ExtendedExpander), new PropertyMetadata(HorizontalAlignment.Stretch, OnToggleHorizontalContentAlignmentChanged));

        public HorizontalAlignment ToggleHorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(ToggleHorizontalContentAlignmentProperty); }
            set { SetValue(ToggleHorizontalContentAlignmentProperty, value); }
        }

        private static void OnToggleHorizontalContentAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ue = d as ExtendedExpander;
            // Before the template is applied the toggle button field is still null, so this call
            // does nothing and OnApplyTemplate does the docking later.
            ue?.DockToggleHeader();
        }

        public static readonly DependencyProperty NonToggleHeaderTemplateProperty =
            DependencyProperty.Register("NonToggleHeaderTemplate", typeof (DataTemplate), typeof (ExtendedExpander), new PropertyMetadata(null));

        public DataTemplate NonToggleHeaderTemplate
        {
            get { return (DataTemplate)GetValue(NonToggleHeaderTemplateProperty); }
            set { SetValue(NonToggleHeaderTemplateProperty, value); }
        }

        public static readonly DependencyProperty NonToggleContentProperty =
            DependencyProperty.Register("NonToggleContent", typeof (object), typeof (ExtendedExpander), new PropertyMetadata(null));

        public object NonToggleContent
        {
            get { return GetValue(NonToggleContentProperty); }
            set { SetValue(NonToggleContentProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _nonToggleHeaderContentControl = GetTemplateChild(NonToggleHeaderControlTemplateName) as ContentControl;
            // HeaderSite is looked up by name and cast with as, so a template without a
            // ToggleButton of that name leaves the field null and docking is skipped.
            _expanderToggleButton = GetTemplateChild("HeaderSite") as ToggleButton;
            DockToggleHeader();
        }
        private void DockToggleHeader()
        {
            if (_expanderToggleButton == null)
            {
                return;
            }
            // Only Left and Right change the dock. Center and Stretch leave whatever dock the
            // button already had, so switching from Left back to Stretch keeps it docked left.
            // SetDock only affects layout when the button's parent is a DockPanel.
            switch (ToggleHorizontalContentAlignment)
            {
                case HorizontalAlignment.Left:
                    DockPanel.SetDock(_expanderToggleButton, Dock.Left);
                    break;
                case HorizontalAlignment.Right:
                    DockPanel.SetDock(_expanderToggleButton, Dock.Right);
                    break;
                default:
                    break;
            }
        }
    }
}
