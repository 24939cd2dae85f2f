/*
 * A settings dialog and its view model for the project's activity feed access options. The window
 * reads its view model from DataContext, and Create builds one from custom interaction settings,
 * even when those are null. Unchecking the activity feed checkbox clears its four show flags on
 * the model. OK closes the dialog with a true result.
 */
using System.Windows.Controls;
using Autodesk.Revit.ApplicationServices;

namespace Soap.CompanySettings {
    public partial class ProjectCentralAccessSettingsView : Soap.Windows.SoapWindow {
        public ProjectCentralAccessSettingsView(System.Windows.Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false) {
            // Width is set after InitializeComponent so it overrides any width loaded from the
            // markup.
            InitializeComponent();
            // Get Revit language
            LanguageType language = Global.REVIT_LANGUAGE;
            // Check if it is German, Spanish or French and set a different width to better accommodate these languages
            if (language == LanguageType.German || language == LanguageType.Spanish || language == LanguageType.French) {
                Width = 380d;
            }
        }

        /// <summary>
        /// A DataContext of another type throws InvalidCastException here, while a null DataContext
        /// returns null, which the handler checks.
        /// </summary>
        private ProjectCentralAccessSettingsViewModel ViewModel {
            get {
                return (ProjectCentralAccessSettingsViewModel)DataContext;
            }
        }

        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The caller of ShowDialog receives true.
            DialogResult = new bool?(true);
            Close();
        }

        private void EnableActivityFeedAccessSettings_Unchecked(object sender, System.Windows.RoutedEventArgs e) {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null) {
                bool? isChecked = checkBox.IsChecked;
                bool unchecked_ = false;
                // This is true only for an explicit false, so a null (indeterminate) state leaves
                // the flags untouched.
                if (isChecked.GetValueOrDefault() == unchecked_ & isChecked.HasValue) {
                    if (ViewModel != null) {
                        // A missing settings object or activity feed object means nothing is
                        // cleared.
                        var activityFeedAccessSettings = ViewModel.ProjectCentralAccessSettings?.ActivityFeedAccessSettings;
                        if (activityFeedAccessSettings != null) {
                            // All four flags are turned off, and checking the box again does not
                            // restore them.
                            activityFeedAccessSettings.ShowCommands = false;
                            activityFeedAccessSettings.ShowWarnings = false;
                            activityFeedAccessSettings.ShowSyncs = false;
                            activityFeedAccessSettings.ShowTransactions = false;
                        }
                    }
                }
            }
        }
    }

    internal class ProjectCentralAccessSettingsViewModel : Soap.MVVM.ViewModelBase {
        private Soap.Models.ProjectCentralAccessSettings _projectCentralAccessSettings;
        public Soap.Models.ProjectCentralAccessSettings ProjectCentralAccessSettings {
            get {
                return _projectCentralAccessSettings;
            }
            set {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (Equals(_projectCentralAccessSettings, value)) {
                    return;
                }
                _projectCentralAccessSettings = value;
                OnPropertyChanged(nameof(ProjectCentralAccessSettings));
            }
        }
        public ProjectCentralAccessSettingsViewModel(Soap.Models.ProjectCentralAccessSettings projectCentralAccessSettings) {
            ProjectCentralAccessSettings = projectCentralAccessSettings;
        }

        /// <summary>
        /// A null customInteractionSettings gives a view model whose settings are null.
        /// </summary>
        public static Soap.CompanySettings.ProjectCentralAccessSettingsViewModel Create(Soap.Models.CustomInteractionSettings customInteractionSettings) {
            Soap.Models.ProjectCentralAccessSettings projectCentralAccessSettings = customInteractionSettings?.ProjectCentralAccessSettings;
            Soap.CompanySettings.ProjectCentralAccessSettingsViewModel viewModel = new Soap.CompanySettings.ProjectCentralAccessSettingsViewModel(projectCentralAccessSettings);
            return viewModel;
        }
    }
}
