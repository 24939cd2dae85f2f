/*
 * Window that shows one broadcast message together with the company logo. When it loads, unless
 * the view model is in preview mode, it starts marking the message as seen without awaiting and
 * publishes a MessageSeenEvent with the message content. When closing, a modal window gets
 * DialogResult true. Once closed, the view model is disposed. Dragging the header moves the
 * window, and Cancel closes it through CloseWindow(false).
 */
using Soap.Events.BroadcastMessage;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Revit.Applications;

namespace Soap.Messaging
{
    /// <summary>
    /// Interaction logic for BroadcastMessageView.xaml
    /// </summary>
    public partial class BroadcastMessageView : SoapWindow
    {
        public BroadcastMessageView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        public BroadcastMessageViewModel ViewModel
        {
            get
            {
                return this.DataContext as BroadcastMessageViewModel;
            }
        }

        protected override void SoapWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.SoapWindow_Loaded(sender, e);
            if (ViewModel != null && !ViewModel.IsForPreview)
            {
                var messageExt = ViewModel.BroadcastMessageExtended;
                if (messageExt != null)
                {
                    // The returned task is not awaited, so the seen event below is published
                    // before the update may have finished.
                    MessageManager.UpdateMessageSeenAsync(messageExt).ConfigureAwait(false);
                    
                    var messageseen = new MessageSeenEventArgs()
                    {
                        MessageWithContent = ViewModel.GetMessageWithContent()
                    };
                    SoapApplication.EventAggregator.GetEvent<MessageSeenEvent>().Publish(messageseen);
                    
                }
            }
            GetCompanyLogo();
        }

        #region overridden methods
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Set only when modal, because WPF throws if DialogResult is set on a window that was
            // not opened with ShowDialog.
            if (this.IsModal) { this.DialogResult = true; }
        }



        protected override void SoapWindow_Closed(object sender, System.EventArgs e)
        {
            base.SoapWindow_Closed(sender, e);
            // The view model is disposed only after the window has closed, and nothing happens if
            // there is no view model.
            this.ViewModel?.Dispose();
        }

        #endregion overridden methods

        #region control events
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Restricted to the left button because WPF's DragMove throws unless the left mouse
            // button is pressed.
            if (e.ChangedButton == MouseButton.Left) { DragMove(); }
        }
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow(false);
        }

        #endregion control events

        #region UI Utility
        /// <summary>
        /// The image is replaced only when the cached square logo stream yields an image. Otherwise
        /// the source set in the markup stays.
        /// </summary>
        private void GetCompanyLogo()
        {
            var imgscq = UIUtils.GetImageSourceFromStream(SessionLightCache.Instance.GetSquareCompanyLogoStream());
            if (imgscq != null)
            {
                this.imgMain.Source = imgscq;
            }
        }
        #endregion UI Utility
    }
}
