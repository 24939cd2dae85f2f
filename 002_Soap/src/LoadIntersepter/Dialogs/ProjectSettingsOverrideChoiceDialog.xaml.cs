using System.Windows;
using Soap.CompanySettings;
using Soap.MVVM;

namespace Soap.LoadIntersepter.Dialogs
{
    /// <summary>
    /// Asks where edited project settings go: an override on the project, the project's config,
    /// or a new config. Closing without a choice leaves the view model's choice null.
    /// </summary>
    public partial class ProjectSettingsOverrideChoiceDialog : Window, IAssociatedWindow
    {
        public ProjectSettingsOverrideChoiceDialog(Window parentWindow = null)
        {
            InitializeComponent();
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }
        }

        public ProjectSettingsOverrideChoiceDialogViewModel ViewModel => this.DataContext as ProjectSettingsOverrideChoiceDialogViewModel;

        private void Choose(ProjectSettingsOverrideChoice choice)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.SettingsOverrideChoice = choice;
            }
            this.Close();
        }

        private void OverrideSettingsButton_Click(object sender, RoutedEventArgs e) => Choose(ProjectSettingsOverrideChoice.OverrideSettings);

        private void UpdateConfigButton_Click(object sender, RoutedEventArgs e) => Choose(ProjectSettingsOverrideChoice.UpdateConfig);

        private void MakeNewConfigButton_Click(object sender, RoutedEventArgs e) => Choose(ProjectSettingsOverrideChoice.MakeNewConfig);

        public Window GetWindow()
        {
            return this;
        }
    }
}
