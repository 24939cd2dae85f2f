/*
 * A user control that shows a text message and can be shown, hidden or closed. ShowBanner can
 * replace Message before making the control visible, and HideBanner collapses it. The close click
 * handler only raises BannerClosed and does not change Visibility, so hiding is left to whoever
 * handles the event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for InfomationBanner.xaml
    /// </summary>
    public partial class InformationBanner : UserControl
    {

        /// <summary>
        /// Registered as a dependency property so XAML can bind to it; its default value is null.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(nameof(Message), typeof(string), typeof(InformationBanner), new PropertyMetadata(null));



        public InformationBanner()
        {
            InitializeComponent();
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }
        private static void OnMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is InformationBanner banner)
            {
                banner.Message = e.NewValue?.ToString() ?? string.Empty;
            }
        }

        public event RoutedEventHandler BannerClosed;
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            BannerClosed?.Invoke(this, e);
        }

        /// <summary>
        /// A null or empty message leaves Message unchanged, so ShowBanner() shows the previous
        /// text again.
        /// </summary>
        public void ShowBanner(string message = null)
        {
            if (!string.IsNullOrEmpty(message))
            {
                Message = message;
            }
            Visibility = Visibility.Visible;
        }

        public void HideBanner()
        {
            // Collapsed rather than Hidden, so the banner takes no layout space while it is not
            // shown.
            Visibility = Visibility.Collapsed;
        }
    }
}
