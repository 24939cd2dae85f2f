/*
 * Shows the projects view model in a window. Loading takes the window's height and width from the
 * view model's dialog profile and then loads the tabs. Closing is cancelled while an opened
 * project is being unregistered, and the session mapset cache is cleared whenever the dialog
 * result is not true.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings
{
    public partial class ProjectsView : SoapWindow
    {
        public ProjectsViewModel ViewModel => this.DataContext as ProjectsViewModel;

        public ProjectsView(Window parentWindow = null)
            : base(parentWindow, hideMinMaxButton: false, useSizeAndLocation: false)
        {
            InitializeComponent();
        }

        protected override void SoapWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.SoapWindow_Loaded(sender, e);
            // With no view model bound, the window keeps its XAML size and no tabs are loaded.
            if (this.ViewModel != null)
            {
                if (this.ViewModel.DialogProfile != null)
                {
                    this.Height = this.ViewModel.DialogProfile.Height;
                    this.Width = this.ViewModel.DialogProfile.Width;
                }
                this.ViewModel.LoadTabs();
            }
        }

        protected override void SoapWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.ViewModel != null && this.ViewModel.UnregisterOpenedProjectInProcess == true)
            {
                e.Cancel = true;//prevent window from closing		        
            }
            // A null result counts as a cancel here, just as false does.
            if (this.DialogResult != true) //only clear when user cancels the window
            {
                Soap.SessionCaching.SessionLightCache.Instance.ClearMapsetIfNotUsedByProjectsAndNotADefault();
            }
            base.SoapWindow_Closing(sender, e);
        }
    }
}
