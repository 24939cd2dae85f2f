using Soap.CompanySettings;
using Soap.MVVM;

namespace Soap.LoadIntersepter.Dialogs
{
    /// <summary>
    /// The project's settings differ from its config's: keep them for the project only, write them
    /// into the config (not when the config is locked for project admins) or save them as a new
    /// config. No choice when the dialog is closed otherwise.
    /// </summary>
    public class ProjectSettingsOverrideChoiceDialogViewModel : ViewModelBase
    {
        private ProjectSettingsOverrideChoice? _settingsOverrideChoice;

        public string ConfigName { get; }
        public bool CanUpdateConfig { get; }

        public ProjectSettingsOverrideChoice? SettingsOverrideChoice
        {
            get => _settingsOverrideChoice;
            set => SetProperty(ref _settingsOverrideChoice, value);
        }

        public ActionRelayCommand OverrideSettingsCommand { get; }
        public ActionRelayCommand UpdateConfigCommand { get; }
        public ActionRelayCommand MakeNewConfigCommand { get; }

        public ProjectSettingsOverrideChoiceDialogViewModel(string configName, bool isConfigSettingLockForProjectAdmins)
        {
            ConfigName = configName;
            CanUpdateConfig = !isConfigSettingLockForProjectAdmins;
            OverrideSettingsCommand = new ActionRelayCommand(() => Choose(ProjectSettingsOverrideChoice.OverrideSettings));
            UpdateConfigCommand = new ActionRelayCommand(() => Choose(ProjectSettingsOverrideChoice.UpdateConfig), () => CanUpdateConfig);
            MakeNewConfigCommand = new ActionRelayCommand(() => Choose(ProjectSettingsOverrideChoice.MakeNewConfig));
        }

        private void Choose(ProjectSettingsOverrideChoice choice)
        {
            SettingsOverrideChoice = choice;
            AttemptCloseAssociatedWindow(true);
        }
    }
}
