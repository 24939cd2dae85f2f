/*
 * Backs the dialog that names a new set or renames an existing one, and also shows that dialog.
 * The constructor fills in the title, the list of names to avoid and the starting name. It then
 * opens AddSetView modally with this object as its DataContext and finishes only after the dialog
 * closes. Each change to SetName reruns the duplicate check, which fills NameValidationMessage,
 * and CanExecuteOKCommand applies the same test to enable OK. AddEditSetCommand then checks the
 * name with RevitUtils.IsValidRevitName before confirming and closing.
 */
using System.Collections.Generic;
using System.Linq;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.WorksetManager
{
    public class AddSetViewModel : ViewModelBase
    {
        private static readonly string NewSetTitle = Resources.AddSetView_AddSet;
        private static readonly string EditSetTitle = Resources.AddSetView_EditSet;
        private ActionRelayCommand _addEditSetCommand;
        public AddSetViewModel(IAssociatedWindow associatedWindow, List<string> setNames, string setName = null, bool isEdit = false)
        {
            if (isEdit)
            {
                this.SetViewTitle = EditSetTitle;
                // In edit mode the set's own name is removed from the list, so keeping it
                // unchanged is not reported as a duplicate. The removal uses exact, case-sensitive
                // equality. For example, editing "Walls" with "walls" also in the list leaves
                // "walls", and the starting name is then flagged as a duplicate.
                this.SetNames = setNames?.Where(x => !string.Equals(x,setName)).ToList();
            }
            else
            {
                this.SetViewTitle = NewSetTitle;
                this.SetNames = setNames;
                if (!string.IsNullOrWhiteSpace(setName))
                {
                    this.SetName = setName;
                }
            }
            
            // CanExecuteOKCommand decides whether AddEditSet can run from the view.
            this.AddEditSetCommand = new ActionRelayCommand(this.AddEditSet, this.CanExecuteOKCommand);

            // In edit mode this is the first assignment, so the duplicate check runs against the
            // filtered list. In add mode the setter returns early, because the value is unchanged.
            if (!string.IsNullOrWhiteSpace(setName))
            {
                this.SetName = setName;
            }
            // ShowDialog blocks inside the constructor, so the caller's new expression returns
            // only after the dialog closes. A null associatedWindow leaves the dialog without a
            // parent window.
            var dialog = new AddSetView(associatedWindow?.GetWindow())
            {
                DataContext = this
            };
            // AddEditSet closes the dialog through this reference.
            this.AssociatedWindow = dialog;
            dialog.ShowDialog();
        }
        public ActionRelayCommand AddEditSetCommand
        {
            get { return this._addEditSetCommand; }
            set
            {
                if (Equals(this._addEditSetCommand, value)) { return; }
                this._addEditSetCommand = value;
                this.RefreshProperty(nameof(this.AddEditSetCommand));
            }
        }
        private List<string> _setNames;
        private List<string> SetNames
        {
            get { return this._setNames; }
            set
            {
                if (Equals(this._setNames, value)) { return; }
                this._setNames = value;
                this.RefreshProperty(nameof(this.SetNames));
            }
        }

        private string _setViewTitle;
        public string SetViewTitle
        {
            get { return this._setViewTitle; }
            set
            {
                if (string.Equals(this._setViewTitle, value)) { return; }
                this._setViewTitle = value;
                this.RefreshProperty(nameof(this.SetViewTitle));
            }
        }

        private string _setName;
        public string SetName
        {
            get { return this._setName; }
            set
            {
                if (string.Equals(this._setName, value)) { return; }
                this._setName = value;
                this.RefreshProperty(nameof(this.SetName));
                
                // Revalidates on every change, so the message follows the current name.
                this.IsValidSetSettingName();

            }
        }

        private string _nameValidationMessage;
        public string NameValidationMessage
        {
            get { return this._nameValidationMessage; }
            set
            {
                if (string.Equals(this._nameValidationMessage, value)) { return; }
                this._nameValidationMessage = value;
                this.RefreshProperty(nameof(this.NameValidationMessage));
            }
        }
        /// <summary>
        /// Compares trimmed names ignoring case. Example: " Walls" against existing "walls" shows
        /// the message. CanExecuteOKCommand compares the same way, so the OK button is disabled while
        /// this message is showing.
        /// </summary>
        private void IsValidSetSettingName()
        {
            if (this.SetNames?.Any(x => string.Equals(x.Trim(), this.SetName.Trim(), System.StringComparison.InvariantCultureIgnoreCase)) == true)
            {
                this.NameValidationMessage = string.Format(Resources.WorksetManager_NameValidationMessage_Textblock, this.SetName);
            }
            else
            {
                this.NameValidationMessage = null;
            }
        }
        private void AddEditSet()
        {
            // Passing the duplicate test does not ensure the name passes this check. A failing
            // name keeps the dialog open, sets DialogResult to false and shows a message for the
            // set type.
            if (RevitUtils.IsValidRevitName(this.SetName, null))
            {
                this.ConfirmDialog();
                this.AssociatedWindow.GetWindow().Close();
            }
            else
            {
                this.DialogResult = false;
                WorksetManagerHelper.ShowNameValidationMessage(this.AssociatedWindow, Resources.Common_Set);
            }
        }
        private bool CanExecuteOKCommand()
        {
            // OK is disabled for an empty or blank name, or for a trimmed case-insensitive match
            // with an existing name.
            return !string.IsNullOrWhiteSpace(this.SetName) && this.SetNames?.Any(x => string.Equals(x.Trim(), this.SetName.Trim(), System.StringComparison.InvariantCultureIgnoreCase)) != true;
        }
    }
}
