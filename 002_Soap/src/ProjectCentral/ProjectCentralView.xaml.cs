/*
 * Code-behind of the Project Central window, which is modal or not depending on the isModal flag
 * passed to its base window. Closing saves user profile settings unless another handler cancelled
 * the close. Closed then disposes the view model and clears the static
 * ProjectCentralViewModel.Instance, so it no longer refers to the disposed object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Soap.Messaging;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Windows;

namespace Soap.ProjectCentral
{
    /// <summary>
    /// Interaction logic for ProjectCentralView.xaml
    /// </summary>
    public partial class ProjectCentralView
    {
        public ProjectCentralView(Window parentWindow, bool isModal)
            : base(parentWindow, false, true, true, false, false, false, isModal)
        {
            InitializeComponent();

            this.Closed += ProjectCentralView_Closed;
        }

        public ProjectCentralViewModel ViewModel => DataContext as ProjectCentralViewModel;

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void SoapWindow_Closing(object sender, CancelEventArgs e)
        {
            base.SoapWindow_Closing(sender, e);
            if (e.Cancel)
                return;

            ViewModel?.SaveUserProfileSettings();
        }

        private void ProjectCentralView_Closed(object sender, EventArgs e)
        {
            this.Closed -= ProjectCentralView_Closed;

            ViewModel?.Dispose();
            ProjectCentralViewModel.Instance = null;
        }
    }
}
