/*
 * Holds the company's file-open protection setup for a settings screen and lets the user edit the
 * rule set for one file type in a modal dialog. The command passes a file type to
 * EditFileTypeRuleSet, which picks that type's protection setup, deep-clones it and shows the
 * dialog on the clone. Only when the dialog is accepted does the edited clone replace the matching
 * slot on CurrentFileOpenProtectionSetup, so cancelling leaves the live setup untouched.
 */
using System.Windows.Controls;
using Soap.MVVM;
using Soap.Models;
using Soap.Utils;

namespace Soap.CompanySettings.FileOpeningProtectionSettings
{
    public class FileOpeningProtectionSettingViewModel : ViewModelBase
    {
        private ActionRelayParameterCommand _editFileTypeRuleSetCommand;
        private CustomInteractionSettings _customInteractionSettings;

        private FileOpenProtectionSetup _currentFileOpenProtectionSetup;

        /// <summary>
        /// If the settings object or its setup is null, a new empty setup is used. That new object
        /// is held only by this view model and is not stored back into the settings.
        /// </summary>
        public FileOpeningProtectionSettingViewModel(CustomInteractionSettings customInteractionSettings)
        {
            CustomInteractionSettings = customInteractionSettings;

            if (customInteractionSettings?.FileOpeningProtectionSetup == null)
            {
                CurrentFileOpenProtectionSetup = new FileOpenProtectionSetup();
            }
            else
            {
                CurrentFileOpenProtectionSetup =
                customInteractionSettings.FileOpeningProtectionSetup;
            }
            
            EditFileTypeRuleSetCommand = new ActionRelayParameterCommand(EditFileTypeRuleSet);
        }

        public static FileOpeningProtectionSettingViewModel Create(CustomInteractionSettings customInteractionSettings) =>
            new FileOpeningProtectionSettingViewModel(customInteractionSettings);

        public ActionRelayParameterCommand EditFileTypeRuleSetCommand
        {
            get => _editFileTypeRuleSetCommand;
            set
            {
                // The equality guard skips the change notification when the same command is
                // assigned again.
                if (Equals(_editFileTypeRuleSetCommand, value))
                    return;

                _editFileTypeRuleSetCommand = value;
                OnPropertyChanged(nameof(EditFileTypeRuleSetCommand));
            }
        }

        public CustomInteractionSettings CustomInteractionSettings
        {
            get => _customInteractionSettings;
            set
            {
                if (Equals(_customInteractionSettings, value))
                    return;

                _customInteractionSettings = value;
                OnPropertyChanged(nameof(CustomInteractionSettings));
            }
        }


        public FileOpenProtectionSetup CurrentFileOpenProtectionSetup
        {
            get => _currentFileOpenProtectionSetup;
            set
            {
                if (Equals(_currentFileOpenProtectionSetup, value))
                    return;

                _currentFileOpenProtectionSetup = value;
                OnPropertyChanged(nameof(CurrentFileOpenProtectionSetup));
            }
        }

        /// <summary>
        /// The parameter must be a boxed FileType, or the cast throws. Only Family, Template,
        /// NonWorkshared and Workshared are mapped; any other value leaves the setup null and skips
        /// write-back.
        /// </summary>
        private void EditFileTypeRuleSet(object fileType)
        {
            var type = (FileType)fileType;
            FileTypeProtectionSetup currentProtectionSetup = null;

            switch (type)
            {
                case FileType.Family:
                    currentProtectionSetup = CurrentFileOpenProtectionSetup.FamilyProtectionSetup;
                    break;
                case FileType.Template:
                    currentProtectionSetup = CurrentFileOpenProtectionSetup.TemplateProtectionSetup;
                    break;
                case FileType.NonWorkshared:
                    currentProtectionSetup = CurrentFileOpenProtectionSetup.NonWorksharedProtectionSetup;
                    break;
                case FileType.Workshared:
                    currentProtectionSetup = CurrentFileOpenProtectionSetup.WorksharedProtectionSetup;
                    break;
            }

            // The dialog's owner comes from this view model's AssociatedWindow, and the owner is
            // null when no window is associated.
            var ruleSetView = new FileTypeRuleSetView(AssociatedWindow?.GetWindow());
            // The dialog edits a deep copy, so changes made and then cancelled never reach the
            // live setup.
            var cloneObject = SoapCommonUtils.DeepClone(currentProtectionSetup);
            var ruleSetVm = FileTypeRuleSetViewModel.Create(type, cloneObject);

            ruleSetView.DataContext = ruleSetVm;
            // This gives the dialog's view model its own window, in the same way this class gets
            // one.
            ruleSetVm.AssociatedWindow = ruleSetView;
            var accept = ruleSetView.ShowDialog();

            // ShowDialog returns bool?, and both null and false count as cancel.
            if (!accept.GetValueOrDefault())
            {
                return;
            }

            // The whole slot is replaced by the dialog's object. For example, accepting a Template
            // edit swaps TemplateProtectionSetup for the edited clone. No notification fires for
            // CurrentFileOpenProtectionSetup, because that object itself is unchanged.
            switch (type)
            {
                case FileType.Family:
                    CurrentFileOpenProtectionSetup.FamilyProtectionSetup = ruleSetVm.FileTypeProtectionSetup;
                    break;
                case FileType.Template:
                    CurrentFileOpenProtectionSetup.TemplateProtectionSetup = ruleSetVm.FileTypeProtectionSetup;
                    break;
                case FileType.NonWorkshared:
                    CurrentFileOpenProtectionSetup.NonWorksharedProtectionSetup = ruleSetVm.FileTypeProtectionSetup;
                    break;
                case FileType.Workshared:  
                    CurrentFileOpenProtectionSetup.WorksharedProtectionSetup = ruleSetVm.FileTypeProtectionSetup;
                    break;
            }
        }
    }
}
