using Soap.CompanySettings;
using Soap.MVVM;
using Soap.Revit.Applications;

namespace Soap.LoadIntersepter.Dialogs
{
    /// <summary>
    /// The choice made in the project settings override dialog; null when it was cancelled.
    /// </summary>
    public class ProjectSettingsOverrideChoiceDialogViewModel : ViewModelBase
    {
        private ProjectSettingsOverrideChoice? settingsOverrideChoice;

        public ProjectSettingsOverrideChoiceDialogViewModel(string configName, bool isConfigSettingLockForProjectAdmins)
        {
            ConfigName = configName;
            IsConfigSettingLockForProjectAdmins = isConfigSettingLockForProjectAdmins;
        }

        public string ConfigName { get; }

        public bool IsConfigSettingLockForProjectAdmins { get; }

        /// <summary>
        /// A config locked for project admins takes no per-project override from a project admin;
        /// a company admin may still override it.
        /// </summary>
        public bool CanOverrideSettings => !IsConfigSettingLockForProjectAdmins || (SoapApplication.LicenseInfo?.IsAdminLogged ?? false);

        public ProjectSettingsOverrideChoice? SettingsOverrideChoice
        {
            get => settingsOverrideChoice;
            set
            {
                if (settingsOverrideChoice == value) return;
                settingsOverrideChoice = value;
                RefreshProperty(nameof(SettingsOverrideChoice));
            }
        }
    }
}
