/*
 * Backs a dialog that collects a project configuration name for adding, renaming or duplicating a
 * configuration. The constructor stores the existing configurations, picks a title from the dialog
 * type, and seeds both the current and the original name when a name is passed in. The accept
 * command's can-execute check compares the typed name against every existing name, trimmed and
 * case-insensitive, and sets ProjectConfigNameValidityStatus as a side effect. Executing the
 * command trims the name and sets DialogResult to true.
 */
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using System.Collections.Generic;
using System.Linq;

namespace Soap.ProjectConfigs
{
    public class AddEditDuplicateProjectConfigViewModel : ViewModelBase
    {
        private string _title;
        private ProjectConfigDialogType _dialogType;
        /// <summary>
        /// Name the dialog opened with; the rename branch compares against it so that an unchanged
        /// name shows no duplicate message.
        /// </summary>
        private string _oldProjectConfigName;
        private string _projectConfigName;
        private string _projectConfigNameValidityStatus;
        public bool _isLocked;
        /// <summary>
        /// Existing configurations checked for name clashes; when null or empty, any non-blank name
        /// is accepted.
        /// </summary>
        private IList<ProjectConfig> AllProjectConfigs;

        public ActionRelayCommand AcceptProjectConfigAsyncCommand { get; }
        public string Title { get => _title; set { if (string.Equals(_title, value)) return; _title = value; OnPropertyChanged(nameof(Title)); } }
        public ProjectConfigDialogType DialogType
        {
            get => _dialogType;
            set { if (_dialogType == value) return; _dialogType = value; OnPropertyChanged(nameof(DialogType)); }
        }
        public string OldProjectConfigName { get => _oldProjectConfigName; set { if (string.Equals(_oldProjectConfigName, value)) return; _oldProjectConfigName = value; OnPropertyChanged(nameof(OldProjectConfigName)); } }
        public string ProjectConfigName { get => _projectConfigName; set { if (string.Equals(_projectConfigName, value)) return; _projectConfigName = value; OnPropertyChanged(nameof(ProjectConfigName)); } }
        public string ProjectConfigNameValidityStatus { get => _projectConfigNameValidityStatus; set { if (string.Equals(_projectConfigNameValidityStatus, value)) return; _projectConfigNameValidityStatus = value; OnPropertyChanged(nameof(ProjectConfigNameValidityStatus)); } }
        /// <summary>
        /// False when no license info is available.
        /// </summary>
        public bool HasProjectAdminLogged => SoapApplication.LicenseInfo?.IsProjectAdminLogged ?? false;
        
        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                if (_isLocked == value) return;
                _isLocked = value;
                OnPropertyChanged(nameof(IsLocked));

                RefreshProperty(nameof(IsLocked));
            }
        }

        public AddEditDuplicateProjectConfigViewModel(ProjectConfigDialogType dialogType, IList<ProjectConfig> allProjectConfigs, string projectConfigName = null, bool isLocked =  false)
        {
            // The can-execute delegate also updates ProjectConfigNameValidityStatus, so the
            // message follows the name each time the command is re-evaluated.
            AcceptProjectConfigAsyncCommand = new ActionRelayCommand(AcceptProjectConfigAsync, () => CanAcceptNewMapset());
            AllProjectConfigs = allProjectConfigs;

            DialogType = dialogType;
            // Must come after DialogType is set, because the title is chosen from it.
            GetTitle();

            // Only a non-empty name is copied; otherwise OldProjectConfigName stays null.
            if (!string.IsNullOrEmpty(projectConfigName))
            {
                ProjectConfigName = projectConfigName;
                OldProjectConfigName = ProjectConfigName;
            }

            IsLocked = isLocked;
        }

        private bool CanAcceptNewMapset()
        {
            // Duplicate checks run only when the trimmed name is non-blank and there is at least
            // one existing configuration.
            if (!string.IsNullOrEmpty(ProjectConfigName?.Trim()) && AllProjectConfigs != null && AllProjectConfigs.Count > 0)
            {
                // Both sides are trimmed and lowercased, so " Alpha" typed by the user clashes
                // with an existing "alpha".
                var isNameAlreadyExist = AllProjectConfigs.Any(x => string.Equals(x.Name.Trim().ToLowerInvariant(), ProjectConfigName?.Trim().ToLowerInvariant()));

                // For New and Duplicate, any clash disables acceptance and shows the duplicate
                // message.
                if (isNameAlreadyExist && DialogType != ProjectConfigDialogType.Rename)
                {
                    ProjectConfigNameValidityStatus = Resources.AddEditDuplicateProjectConfigView_ConfigNameAlreadyExists;
                    return false;
                }
                else if (isNameAlreadyExist)
                {
                    // A rename onto a clashing name is not accepted either way: an unchanged name
                    // only clears the message. This comparison is exact, so renaming "Alpha" to
                    // "alpha" matches itself above but differs here, and the message is shown.
                    if (OldProjectConfigName != ProjectConfigName)
                    {
                        ProjectConfigNameValidityStatus = Resources.AddEditDuplicateProjectConfigView_ConfigNameAlreadyExists;
                    }
                    else
                    {
                        ProjectConfigNameValidityStatus = string.Empty;
                    }
                    return false;
                }
                else
                {
                    ProjectConfigNameValidityStatus = string.Empty;
                    // The trimmed name is non-blank on this path, so this returns true.
                    if (string.IsNullOrEmpty(ProjectConfigName))
                        return false;
                    else
                        return true;
                }
            }
            else
            {
                // With no configurations to compare against, only blank or whitespace-only input
                // is rejected.
                ProjectConfigNameValidityStatus = string.Empty;
                if(string.IsNullOrEmpty(ProjectConfigName?.Trim()))
                    return false;
                else
                    return true;
            }
        }

        private void AcceptProjectConfigAsync()
        {
            // Trimming before closing gives the caller the name without surrounding spaces, the
            // same form used in the duplicate check.
            ProjectConfigName = ProjectConfigName.Trim();
            DialogResult = true;
        }

        private void GetTitle()
        {
            // A dialog type not listed here leaves Title unset.
            switch (DialogType)
            {
                case ProjectConfigDialogType.New:
                    Title = Resources.Add_New_Project_Configuration;
                    break;
                case ProjectConfigDialogType.Rename:
                    Title = Resources.Rename_Project_Configuration;
                    break;
                case ProjectConfigDialogType.Duplicate:
                    Title = Resources.Duplicate_Project_Configuration;
                    break;
                default:
                    break;
            }
        }

    }
}
