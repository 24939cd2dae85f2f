/*
 * Runs a modal dialog for renaming a mapping set. The constructor seeds the new name with the
 * previous one, builds the rename command, creates the view, binds itself as the view's data
 * context and blocks in ShowDialog until the window closes. The command is enabled only while the
 * new name is non-empty and does not clash with an existing set name after trimming and
 * lowercasing. The same check keeps NewNameValidationMessage up to date. Confirming sets
 * DialogResult on both this object and the window, so a caller reads the outcome once the
 * constructor returns.
 */
using Soap.MVVM;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Soap.LoadIntersepter.Rename
{
    // Technically this is not the ViewModel... but we need the ViewModelBase class
    public class RenameMapsetViewModel : ViewModelBase
    {
        public string PreviousName { get; }

        private string _newName;
        public string NewName
        {
            get => _newName;
            set
            {
                // The comparison ignores case, so a change that only alters letter case is
                // dropped: with "abc" stored, setting "ABC" keeps "abc" and raises no
                // notification.
                if (String.Equals(_newName, value, StringComparison.InvariantCultureIgnoreCase)) return;
                _newName = value;
                OnPropertyChanged(nameof(NewName));
            }
        }

        private RenameMapsetView _renameView;
        private RenameMapsetView RenameView
        {
            get => _renameView;
            set
            {
                if (Equals(_renameView, value)) return;
                _renameView = value;
                OnPropertyChanged(nameof(RenameView));
            }
        }

        private bool _createOneTimeMapping;
        public bool CreateOneTimeMapping
        {
            get => _createOneTimeMapping;
            set
            {
                if (_createOneTimeMapping == value) return;
                _createOneTimeMapping = value;
                OnPropertyChanged(nameof(CreateOneTimeMapping));
            }
        }

        private string _newNameValidationMessage;
        public string NewNameValidationMessage
        {
            get => _newNameValidationMessage;
            set
            {
                if (String.Equals(_newNameValidationMessage, value, StringComparison.InvariantCultureIgnoreCase)) return;
                _newNameValidationMessage = value;
                OnPropertyChanged(nameof(NewNameValidationMessage));
            }
        }

        #region "Temporary Variables"

        /// <summary>
        /// Existing sets to check for name clashes; when it is null or empty, any non-empty name is
        /// accepted.
        /// </summary>
        private IList<Soap.Models.MappingSet> AllMapSetList;

        #endregion

        #region "Commands"
        public ActionRelayCommand RenameCommand { get; }
        #endregion


        public RenameMapsetViewModel(IList<Soap.Models.MappingSet> allMapSetList, string previousName, Window parentWindow)
        {
            this.PreviousName = previousName;
            this.NewName = previousName;
            this.AllMapSetList = allMapSetList;
            // The command calls CanRenameItem each time it re-evaluates, and each call also
            // rewrites the validation message.
            RenameCommand = new ActionRelayCommand(RenameItem, canExecute: () => this.CanRenameItem());

            // AssociatedWindow is set before ShowDialog, which blocks, so RenameItem can close the
            // view while the constructor is still waiting.
            RenameView = new RenameMapsetView(parentWindow);
            RenameView.DataContext = this;
            AssociatedWindow = RenameView;
            RenameView.ShowDialog();
        }

        private void RenameItem()
        {
            // With no view, nothing happens and DialogResult stays unset.
            if (RenameView != null)
            {
                this.DialogResult = true;
                RenameView.DialogResult = true;
                RenameView.Close();
            }
        }

        private bool CanRenameItem()
        {
            if (!string.IsNullOrEmpty(NewName))
            {
                if (AllMapSetList != null && AllMapSetList.Count > 0)
                {
                    // Example: an existing " Alpha " and a new "alpha" both become "alpha" and
                    // match. If the match is the unchanged previous name, no message is shown, but
                    // the command still stays disabled.
                    if (AllMapSetList.Any(x => x.Name.Trim().ToLowerInvariant() == NewName.Trim().ToLowerInvariant()))
                    {
                        if (PreviousName != NewName)
                            NewNameValidationMessage = Resources.AddNewMapsetView_MapsetNameAlreadyExists;
                        else
                            NewNameValidationMessage = string.Empty;
                        return false;
                    }
                    else
                        NewNameValidationMessage = string.Empty;
                    return true;
                }
                else
                    NewNameValidationMessage = string.Empty;
                return true;
            }

            // A null or empty name disables the command and leaves the last message as it was.
            return false;
        }
    }
}
