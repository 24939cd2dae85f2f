/*
 * View model for a dialog that either creates a project group or renames an existing one. The
 * constructor picks the title by mode, seeds the name from the given feed info, builds the
 * command, and can load the existing group names through ProjectFeedAdapter. Each change to
 * GroupName is checked against those names, ignoring case and surrounding spaces, and the result
 * is written to ValidationMessage. The command repeats the duplicate test before it may run.
 * GroupNames must be filled, either here or through its setter, before any duplicate can be found.
 */
using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Soap.Models;
using Soap.Properties;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup
{
    public class NewOrRenameProjectGroupViewModel : ViewModelBase
    {
        private ActionRelayCommand _newOrRenameGroupCommand;
        private bool _isEdit;
        private List<string> _groupNames;
        private ProjectFeedInfo _selectedProjectFeedInfo;
        private string _groupTitle;
        private string _groupName;
        /// <summary>
        /// Resource format string, filled with the matching existing name as its single argument.
        /// </summary>
        private readonly string ValidationMessageString = Resources.ProjectGroup_GroupAlreadyExists;
        public string _validationMessage;
        
        public NewOrRenameProjectGroupViewModel(bool isEdit = true, ProjectFeedInfo feedInfo = null, bool showArchived = false, List<ProjectFeedInfo> DeletedGroups = null, bool requiredInit = true)
        {
            IsEdit = isEdit;
            if (!isEdit)
            {
                GroupTitle = Resources.ProjectGroup_NewGroup_Title;
            }
            else
            {
                GroupTitle = Resources.ProjectGroup_RenameGroup_Title;
            }

            if (feedInfo != null)
            {
                SelectedProjectFeedInfo = feedInfo;
                // At this point GroupNames is still unloaded, so the validation triggered by this
                // setter finds no duplicate.
                GroupName = feedInfo?.Name;
            }
            NewOrRenameGroupCommand = new ActionRelayCommand(NewOrRenameGroup, CanExecuteNewOrRenameGroup);
            if(requiredInit)
            {
                // Skipping this leaves GroupNames null, so every non-blank name passes the checks
                // until a caller assigns GroupNames.
                InitializeAndPopulateGroups(showArchived, DeletedGroups);
            }
        }

        public ActionRelayCommand NewOrRenameGroupCommand
        {
            get { return _newOrRenameGroupCommand; }
            set
            {
                if (Equals(_newOrRenameGroupCommand, value)) return;
                _newOrRenameGroupCommand = value;
                OnPropertyChanged();
            }
        }

        private bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                if (_isEdit == value) return;
                _isEdit = value;
                OnPropertyChanged();
            }
        }
        public List<string> GroupNames
        {
            get { return _groupNames; }
            set
            {
                if (Equals(_groupNames, value)) return;
                _groupNames = value;
                OnPropertyChanged();
            }
        }
        public ProjectFeedInfo SelectedProjectFeedInfo
        {
            get { return _selectedProjectFeedInfo; }
            set
            {
                if (Equals(_selectedProjectFeedInfo, value)) return;
                _selectedProjectFeedInfo = value;
                OnPropertyChanged();
            }
        }

        public string GroupTitle
        {
            get { return _groupTitle; }
            set
            {
                if (string.Equals(_groupTitle, value, StringComparison.Ordinal)) return;
                _groupTitle = value;
                OnPropertyChanged();
                RefreshProperty("GroupTitle");
            }
        }
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                if (string.Equals(_groupName, value, StringComparison.Ordinal)) return;
                _groupName = value;
                OnPropertyChanged();
                RefreshProperty("GroupName");
                // Runs after the change notifications, so ValidationMessage always reflects the
                // newest name.
                ValidateGroupName();
            }
        }
        public string ValidationMessage
        {
            get { return _validationMessage; }
            set
            {
                if (string.Equals(_validationMessage, value, StringComparison.Ordinal)) return;
                _validationMessage = value;
                OnPropertyChanged();
                RefreshProperty("ValidationMessage");
            }
        }

        private void NewOrRenameGroup()
        {
            ConfirmDialog();
            // Closes the window only after ConfirmDialog returns.
            AssociatedWindow.GetWindow().Close();
        }
        private bool CanExecuteNewOrRenameGroup()
        {
            bool canExecute = false;
           
            if (!string.IsNullOrWhiteSpace(GroupName))
            {
                // This check ignores IsEdit. In rename mode the unchanged original name matches
                // itself when it is in GroupNames, so the command stays disabled until the name is
                // changed.
                canExecute = this.CheckIfGroupNameExists() == string.Empty;
            }
            return canExecute;
        }

        private string CheckIfGroupNameExists()
        {
            // Returns the stored name rather than the typed one, or an empty string when nothing
            // matches. For example, with GroupNames ["Alpha "] and GroupName " alpha", both sides
            // trim and lower to "alpha", so the result is "Alpha ".
            return GroupNames?.FirstOrDefault(x => x.Trim().ToLowerInvariant().Equals(GroupName.Trim().ToLowerInvariant())) ?? string.Empty;
        }

        private void InitializeAndPopulateGroups(bool showArchived = false, List<ProjectFeedInfo> DeletedGroups = null)
        {
            // Blocks until the async fetch finishes. ConfigureAwait(false) lets its continuation
            // run without the calling context.
            List<ProjectFeedInfo> projectFeedInfo = ProjectFeedAdapter.GetAllFeedGroup(showArchived).ConfigureAwait(false).GetAwaiter().GetResult();
            // A null or empty result leaves GroupNames unchanged.
            if (projectFeedInfo != null && projectFeedInfo.Any())
            {
                if(DeletedGroups != null && DeletedGroups.Any())
                {
                    // Names matching a deleted group, ignoring case, are dropped, so typing a
                    // deleted group's name is not reported as a duplicate.
                    GroupNames = projectFeedInfo.Where(x => x != null && !DeletedGroups.Any(y => string.Equals(y.Name, x.Name, StringComparison.OrdinalIgnoreCase))).Select(x => x.Name).ToList();
                }
                else
                {
                    GroupNames = projectFeedInfo.Where(x => x != null).Select(x => x.Name).ToList();
                }
            }
        }

        private void ValidateGroupName()
        {
            bool validate = true;
            // In rename mode the check runs only if the trimmed name differs from the original by
            // ordinal, case-sensitive comparison. For example, "Sales" renamed to "sales "
            // differs, and the case-insensitive lookup then reports "Sales" as a duplicate. When
            // the check is skipped, ValidationMessage keeps its previous value.
            if (IsEdit)
                validate = SelectedProjectFeedInfo != null && !String.Equals(SelectedProjectFeedInfo.Name.Trim(), this._groupName.Trim());
            
            if (validate)
            {
                var groupName = CheckIfGroupNameExists();
                if (!string.IsNullOrEmpty(groupName))
                {
                    ValidationMessage = string.Format(ValidationMessageString, groupName);
                }
                else
                    ValidationMessage = null;
            }
        }
    }
}
