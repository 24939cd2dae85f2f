/*
 * Hosts the modal Project Central window around a ProjectCentralModalViewModel taken from
 * DataContext. Loading starts the insight data load, and closing saves user profile settings
 * unless another handler cancelled the close. The Closed event then unhooks itself and disposes
 * the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Soap.Utils;
using Soap.Windows;

namespace Soap.ProjectCentral
{
    /// <summary>
    /// Interaction logic for ProjectCentralModalView.xaml
    /// </summary>
    public partial class ProjectCentralModalView : SoapWindow
    {
        public ProjectCentralModalView(Window parentWindow)
            : base(parentWindow, false, true, true, false, false, false, true)
        {
            InitializeComponent();

            this.Closed += ProjectCentralModalView_Closed;
            this.Loaded += ProjectCentralModalView_Loaded;
        }

        /// <summary>
        /// This is async void because it is an event handler. When there is no view model or
        /// insight view model, the null task is skipped instead of awaited.
        /// </summary>
        private async void ProjectCentralModalView_Loaded(object sender, RoutedEventArgs e)
        {
            var loadTask = ViewModel?.ProjectInsightViewModel?.LoadDataAsync();
            if (loadTask != null)
                await loadTask;
        }

        public ProjectCentralModalViewModel ViewModel => DataContext as ProjectCentralModalViewModel;

        protected override void SoapWindow_Closing(object sender, CancelEventArgs e)
        {
            base.SoapWindow_Closing(sender, e);
            // Settings are saved only for a close that actually proceeds.
            if (e.Cancel)
                return;

            ViewModel?.SaveUserProfileSettings();
        }

        private void ProjectCentralModalView_Closed(object sender, EventArgs e)
        {
            this.Closed -= ProjectCentralModalView_Closed;

            ViewModel?.Dispose();
        }


        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
