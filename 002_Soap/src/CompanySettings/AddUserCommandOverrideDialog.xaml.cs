/*
 * View model for a dialog that collects one or more usernames, a command code and a snooze value.
 * The constructor fills the existing-username list, sorts the commands by name, takes the snooze
 * options as given and preselects the first sorted command's code. The view fills
 * SelectedUsernameItems. AcceptCommand is enabled only while that collection holds an item. On
 * accept, it copies the items into SelectedUsernames and sets the associated window's DialogResult
 * to true, leaving the choices on this view model.
 */
using Soap.GuardianLists.DisplayObject;
using Soap.MVVM;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.CompanySettings
{
    /// <summary>
    /// View Model For the Add User Command Override Dialog
    /// </summary>
    public class AddUserCommandOverrideViewModel : ViewModelBase
    {
        ObservableCollection<StringDisplayObject> _existingUsernames;

        /// <summary>
        /// List of Usernames that have overrides
        /// </summary>
        public ObservableCollection<StringDisplayObject> ExistingUsernames
        {
            get { return _existingUsernames; }
            set
            {
                // Neither collection type overrides Equals, so this compares references. Assigning
                // the same instance does nothing, and adding or removing items never reaches this
                // setter.
                if (Equals(_existingUsernames, value)) return;
                _existingUsernames = value;
                NotifyPropertyChanged(() => ExistingUsernames);
            }
        }

        ObservableCollection<string> _usernameItems;

        /// <summary>
        /// Username List
        /// </summary>
        public ObservableCollection<string> SelectedUsernameItems
        {
            get { return _usernameItems; }
            set
            {
                if (Equals(_usernameItems, value)) return;
                _usernameItems = value;
                // IsInValidState is computed from this collection, so it is re-announced only when
                // a new collection instance is assigned here.
                NotifyPropertyChanged(() => IsInValidState);
                NotifyPropertyChanged(() => SelectedUsernameItems);
            }
        }

        /// <summary>
        /// Stays an empty list until Accept replaces it with a snapshot of SelectedUsernameItems.
        /// </summary>
        List<string> _usernames;

        /// <summary>
        /// Username List
        /// </summary>
        public List<string> SelectedUsernames
        {
            get { return _usernames; }
            set
            {
                if (Equals(_usernames, value)) return;
                _usernames = value;
                NotifyPropertyChanged(() => SelectedUsernames);
            }
        }

        List<MasterPostableCommandInfo> _commandList;

        /// <summary>
        /// List of Available Commands
        /// </summary>
        public List<MasterPostableCommandInfo> CommandList
        {
            get { return _commandList; }
            set
            {
                if (Equals(_commandList, value)) return;
                _commandList = value;
                NotifyPropertyChanged(() => CommandList);
            }
        }

        Dictionary<int, string> _snoozeList;

        /// <summary>
        /// List of Available Snooze Options
        /// </summary>
        public Dictionary<int, string> SnoozeOptionsList
        {
            get { return _snoozeList; }
            set
            {
                if (Equals(_snoozeList, value)) return;
                _snoozeList = value;
                NotifyPropertyChanged(() => SnoozeOptionsList);
            }
        }

        /// <summary>
        /// SelectedCommandCode
        /// </summary>
        private string _selectedCommandCode;

        /// <summary>
        /// SelectedCommandCode
        /// </summary>
        public string SelectedCommandCode
        {
            get { return _selectedCommandCode; }
            set
            {
                // This is an ordinal comparison in which two nulls count as equal, so re-selecting
                // the current code raises no notifications.
                if (string.Equals(_selectedCommandCode, value)) return;
                _selectedCommandCode = value;
                NotifyPropertyChanged(() => SelectedCommandCode);
                RefreshProperty("SelectedCommandCode");
            }
        }

        /// <summary>
        /// SelectedSnoozeValue
        /// </summary>
        private int _selectedSnoonzeValue;

        /// <summary>
        /// SelectedSnoozeValue
        /// </summary>
        public int SelectedSnoozeValue
        {
            get { return _selectedSnoonzeValue; }
            set
            {
                // Defaults to 0, because the constructor never sets this value.
                if (_selectedSnoonzeValue == value) return;
                _selectedSnoonzeValue = value;
                NotifyPropertyChanged(() => SelectedSnoozeValue);
                RefreshProperty("SelectedSnoozeValue");
            }
        }

        /// <summary>
        /// UserCanEdit
        /// </summary>
        private bool _userCanEdit;

        /// <summary>
        /// UserCanEdit
        /// </summary>
        public bool UserCanEdit
        {
            get { return _userCanEdit; }
            set
            {
                if (_userCanEdit == value) return;
                _userCanEdit = value;
                NotifyPropertyChanged(() => UserCanEdit);
                RefreshProperty("UserCanEdit");
            }
        }

        /// <summary>
        /// Add Button command
        /// </summary>
        public ActionRelayCommand AcceptCommand { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AddUserCommandOverrideViewModel(List<string> existingUsernames, List<MasterPostableCommandInfo> commandList, Dictionary<int, string> snoozePreferenceList)
        {
            ExistingUsernames = new ObservableCollection<StringDisplayObject>();

            // If existingUsernames is null, the null-conditional chain skips everything and the
            // collection stays empty. Otherwise each name is wrapped and added in the input order.
            existingUsernames?.Select(x => StringDisplayObject.Create(x))?
                .ToList()?.ForEach(x => ExistingUsernames.Add(x));

            SelectedUsernames = new List<string>();
            SelectedUsernameItems = new ObservableCollection<string>();

            // The can-execute delegate runs IsValid every time the command is queried, so it
            // tracks the current contents of SelectedUsernameItems.
            AcceptCommand = new ActionRelayCommand(Accept, () => IsValid());
            // commandList must not be null, because OrderBy throws on a null source. Sorting gives
            // a new list, so the caller's list order is not changed.
            CommandList = commandList.OrderBy(x => x.Name).ToList();
            SnoozeOptionsList = snoozePreferenceList;
            // The command list must hold at least one entry. FirstOrDefault on an empty list
            // returns null, and reading CommandCode from it then throws. For example, with
            // commands named "Zeta" and "Alpha", the code preselected is the one for "Alpha".
            SelectedCommandCode = CommandList.FirstOrDefault().CommandCode;
        }

        /// <summary>
        /// Determines if current settings are in a valid state
        /// </summary>
        public bool IsInValidState => IsValid();

        /// <summary>
        /// Check for Valid settings
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // Require at least one selected username
            if (SelectedUsernameItems?.Any() == true)
            {
                // A null collection makes `?.Any()` yield null, which fails the `== true` test and
                // falls through to false.
                return true;
            }

            return false;
        }

        private void Accept()
        {
            // Validity is checked again here, so running the command without first consulting its
            // can-execute check cannot close the dialog with no usernames.
            if (!IsValid()) return;
            // ToList copies the selection into a new list, so later edits to SelectedUsernameItems
            // do not change the accepted result.
            SelectedUsernames = SelectedUsernameItems?.ToList();

            // Close the Dialog
            AssociatedWindow.GetWindow().DialogResult = true;
        }
    }
}
