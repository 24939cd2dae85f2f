/*
 * Asks the user, in a modal window, whether to rename the default workset or add a new one, and
 * reports the choice as a WorksetAction. The static Show method is the entry point: it builds the
 * dialog with three formatted strings for the caption and the two buttons, blocks on ShowDialog,
 * and then reads SelectionAction. One of the two button handlers sets that value just before
 * closing. If the window is closed any other way, SelectionAction keeps the enum's default value.
 */
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Properties;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Soap.WorksetManager
{
    public partial class AddOrRenameWorksetActionDialog : Window
    {
        private string _caption;
        public AddOrRenameWorksetActionDialog(Window parentWidnow, string revitDefaultWorksetName, string newWorksetName)
        {
            InitializeComponent();

            // Without a parent window the dialog is attached to the Revit window through
            // RevitParentWindow; otherwise the given window becomes its owner.
            if (null == parentWidnow) RevitParentWindow.SetRevitAsParent(this);
            else Owner = parentWidnow;

            Loaded += AddWorksetOrRename_Loaded;
            Closing += AddWorksetOrRename_Closing;

        }
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void RefreshProperty(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public void RefreshAllProperties()
        {
            // Raises one notification for each public property found by reflection, including
            // those inherited from Window.
            foreach (var property in this.GetType().GetProperties())
            {
                this.RefreshProperty(property.Name);
            }
        }
        /// <summary>
        /// Stays at its default until a button handler sets it; Show returns it after the dialog
        /// closes.
        /// </summary>
        private WorksetAction SelectionAction { get; set; }
        public string Caption
        {
            get { return this._caption; }
            set
            {
                this._caption = value;
                this.RefreshProperty(nameof(this.Caption));
            }
        }
        private string _renameContent;
        public string RenameContent
        {
            get { return this._renameContent; }
            set
            {
                this._renameContent = value;
                this.RefreshProperty(nameof(this.RenameContent));
            }
        }

        private string _addContent;
        public string AddContent
        {
            get { return this._addContent; }
            set
            {
                this._addContent = value;
                this.RefreshProperty(nameof(this.AddContent));
            }
        }
        private void AddWorksetOrRename_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this);

            // Puts keyboard focus on the first focusable element, so the buttons can be reached
            // from the keyboard straight away.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
        private void AddWorksetOrRename_Closing(object sender, CancelEventArgs e)
        {
            // Both handlers are detached on closing, so neither runs again for this instance.
            Loaded -= AddWorksetOrRename_Loaded;
            Closing -= AddWorksetOrRename_Closing;
        }
        private void RenameWorksetOptionButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so that the value is in place when ShowDialog returns in Show.
            this.SelectionAction = WorksetAction.Rename;
            Close();
        }
        private void AddNewWorksetOptionButton_Click(object sender, RoutedEventArgs e)
        {
            this.SelectionAction = WorksetAction.Add;
            Close();
        }
        public static WorksetAction Show(IAssociatedWindow associatedWindow, string revitDefaultWorksetName, string newWorksetName)
        {
            var dialog = new AddOrRenameWorksetActionDialog(associatedWindow.GetWindow(), revitDefaultWorksetName, newWorksetName)
            {
                Caption = string.Format(Soap.Properties.Resources.WorksetManager_AddOrRenameWorksetActionDialog_Caption_Textblock, revitDefaultWorksetName, newWorksetName),
                RenameContent = string.Format(Soap.Properties.Resources.WorksetManager_AddOrRenameWorksetActionDialog_RenameContent_Button, revitDefaultWorksetName, newWorksetName),
                AddContent = string.Format(Soap.Properties.Resources.WorksetManager_AddOrRenameWorksetActionDialog_AddContent_Button, newWorksetName)
            };

            // Returns only after a button handler or the window's own close button ends the
            // dialog.
            dialog.ShowDialog();

            return dialog.SelectionAction;
        }
    }

}
