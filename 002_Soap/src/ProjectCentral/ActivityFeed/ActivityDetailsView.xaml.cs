/*
 * Code-behind for the activity details window. It closes on Escape. About half a second after
 * loading, if neither screenshot is shown, it locks MinHeight to the height the window settled at.
 * When the window closes it unhooks its Closed handler, sets IsClosed and disposes the view model
 * it finds in DataContext.
 */
using Soap.Windows;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Soap.ProjectCentral.ActivityFeed
{
    /// <summary>
    /// Interaction logic for ActivityDetailsView.xaml
    /// </summary>
    public partial class ActivityDetailsView : SoapWindow
    {
        public ActivityDetailsView(Window parentWindow) : base(parentWindow, false, true, true)
        {
            InitializeComponent();
            Closed += ActivityDetailsView_Closed;
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                    e.Handled = true;
                }
            };
        }

        public ActivityDetailsViewModel ViewModel => DataContext as ActivityDetailsViewModel;

        protected override async void SoapWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.SoapWindow_Loaded(sender, e);
            // The half-second wait, resumed on the UI thread by ConfigureAwait(true), lets layout
            // settle before ActualHeight is read.
            await Task.Delay(500).ConfigureAwait(true);
            // When a screenshot is visible, sizing is left to the view model's
            // AssignInitialWindowHeight, which runs once the screenshot area reports its height.
            if (ViewModel != null && ViewModel.ScreenshotsViewModel != null && !ViewModel.ScreenshotsViewModel.IsAfterScreenshotVisible && !ViewModel.ScreenshotsViewModel.IsBeforeScreenshotVisible)
            {
                // Queued on the dispatcher so ActualHeight is read after the work already queued
                // ahead of it has run.
                await Dispatcher.BeginInvoke(new Action(() => { MinHeight = ActualHeight; })).Task.ConfigureAwait(true);
            }
        }

        private void ActivityDetailsView_Closed(object sender, EventArgs e)
        {
            // The handler removes itself first, so a second Closed notification cannot dispose the
            // view model twice through this path.
            Closed -= ActivityDetailsView_Closed;
            IsClosed = true;
            ViewModel.Dispose();
        }
    }
}
