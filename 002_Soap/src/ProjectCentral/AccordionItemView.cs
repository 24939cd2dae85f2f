/*
 * Tracks the heights of an accordion item's scrolling and non-scrolling content and tells the
 * enclosing window when either height changes. Both height dependency properties share one change
 * callback. That callback looks up the visual tree for a ProjectInsightView first, then a
 * ViewMessagesView, and asks it to revise its accordion height. The scrolling content's
 * SizeChanged handler writes its measured height into ScrollableContentHeight, which starts that
 * chain.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.MVVM;
using Soap.Utils;
using Soap.Windows;

namespace Soap.ProjectCentral
{
    public class AccordionItemView : SoapView, IRevitAccordionView, IAssociatedView
    {
        /// <summary>
        /// This is needed to subtrack the height of parts of the view that are not part of the scrolling 
        /// content of the view. This is needed to calculate size of the scrolling content viewer.
        /// </summary>
        private double _contentHeightOffset;
        /// <summary>
        /// RefreshProperty runs only when the offset actually changes, so setting the same value
        /// twice is silent.
        /// </summary>
        public virtual double ContentHeightOffset
        {
            get { return _contentHeightOffset; }
            set {
                if (_contentHeightOffset == value)
                    return;

                _contentHeightOffset = value;
                RefreshProperty(nameof(ContentHeightOffset));

            }
        }



        /// <summary>
        /// Both height properties default to 0.0 and register the same callback. WPF calls it only
        /// when the stored value differs, including when bindings set the value through SetValue
        /// and skip the CLR setter below.
        /// </summary>
        public static readonly DependencyProperty NonScrollingContentHeightProperty = DependencyProperty.Register(
           "NonScrollingContentHeight", typeof(double), typeof(AccordionItemView), new PropertyMetadata(0.0, handleScrollableContentHeightChanged));

        public double NonScrollingContentHeight
        {
            get { return (double)GetValue(NonScrollingContentHeightProperty); }
            set { 
                if (NonScrollingContentHeight == value)
                    return;

                SetValue(NonScrollingContentHeightProperty, value);
                RefreshProperty(nameof(NonScrollingContentHeight));
            }
        }

        public static readonly DependencyProperty ScrollableContentHeightProperty = DependencyProperty.Register(
            "ScrollableContentHeight", typeof(double), typeof(AccordionItemView), new PropertyMetadata(0.0, handleScrollableContentHeightChanged));

        public double ScrollableContentHeight
        {
            get { return (double)GetValue(ScrollableContentHeightProperty); }
            set
            {
                if (ScrollableContentHeight == value)
                    return;
                
                SetValue(ScrollableContentHeightProperty, value);
                RefreshProperty(nameof(ScrollableContentHeight));
            }
        }

        /// <summary>
        /// Must be static because the static property registrations reference it. A sender that is
        /// not an AccordionItemView is ignored.
        /// </summary>
        public static void handleScrollableContentHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dependencyObject = d as AccordionItemView;
            dependencyObject?.NotifyParentWindowOfContentHeightChanges();
        }


        private void NotifyParentWindowOfContentHeightChanges()
        {
            var projectInsightView = UIUtils.FindParentOfType<ProjectInsightView>(this);
            if (projectInsightView != null)
            {
                projectInsightView.ReviseDynamicAccorionPermissibleHeight();
                return;
            }


            var viewMessagesView = UIUtils.FindParentOfType<Messaging.ViewMessagesView>(this);
            viewMessagesView?.ReviseDynamicAccorionPermissibleHeight();
        }

        /// <summary>
        /// For example, a content element measured at 240 sets ScrollableContentHeight to 240, the
        /// callback fires, and the parent window recomputes its permissible height. A sender that
        /// is not a FrameworkElement leaves the height unchanged.
        /// </summary>
        public virtual void scrollingContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
                this.ScrollableContentHeight = element?.ActualHeight ?? 0;
        }
    }
}
