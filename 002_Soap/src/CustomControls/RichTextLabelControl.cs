/*
 * Displays a rich-text string through a RichTextBoxEditor subclass: each change of RichTextContent
 * is passed to SetRTFString by a change callback, and the static constructor makes WPF look up a
 * default style keyed by this type.
 */
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    public class RichTextLabelControl : RichTextBoxEditor
    {
        public static readonly DependencyProperty RichTextContentProperty =
           DependencyProperty.Register(nameof(RichTextContent), typeof(string), 
                typeof(RichTextLabelControl), new PropertyMetadata(null, RichTextContentChanged));

        static RichTextLabelControl()
        {
            // Without this override the control would use the base type's default style instead of
            // one keyed by RichTextLabelControl.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RichTextLabelControl), new FrameworkPropertyMetadata(typeof(RichTextLabelControl)));
        }

        public string RichTextContent
        {
            get { return (string)GetValue(RichTextContentProperty); }
            set { SetValue(RichTextContentProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, including changes made by bindings;
        /// the new value, null included, goes to SetRTFString as is.
        /// </summary>
        private static void RichTextContentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var ctrl = dependencyObject as RichTextLabelControl;
            ctrl?.SetRTFString(ctrl.RichTextContent);
        }
    }
}
