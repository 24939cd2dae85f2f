/*
 * Dialog that asks whether a message goes to the project, the project group or the company. Each
 * of the three buttons stores its choice in SelectedMessageType and closes the window. If the
 * window is closed any other way, the property keeps its prior value. The owner is the given
 * window, or Revit's main window when none is given. Loaded and Closing handlers are attached in
 * Init and detached on Closing.
 */
using Soap.License;
using Soap.MVVM;
using Soap.Revit.Applications;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.Messaging
{
    /// <summary>
    /// Interaction logic for TargetTypeActionDialog.xaml
    /// </summary>
    public partial class TargetTypeActionDialog : Window
    {
        public TargetTypeActionDialog(Window parentWindow)
        {
            InitializeComponent();
            Init(parentWindow);
        }

        private void Init(Window parentWindow)
        {
            // With no parent window, Revit's main window is set as the parent instead.
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }
            this.SubscribeEvents();
        }

        public bool ShowCompanyOption { get; set; }
        public bool ShowGroupOption { get; set; }
        public bool ShowProjectoption { get; set; }
        public MessageDialogType SelectedMessageType { get; set; }

        #region Internal Methods

        private void SubscribeEvents()
        {
            this.Loaded += TargetTypeActionDialog_Loaded;
            this.Closing += TargetTypeActionDialog_Closing;
        }

        private void UnsubscribeEvents()
        {
            this.Loaded -= TargetTypeActionDialog_Loaded;
            this.Closing -= TargetTypeActionDialog_Closing;
        }

        #endregion

        #region Local Events

        private void TargetTypeActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this);

            // Moves keyboard focus to the next focusable element so the buttons can be reached
            // from the keyboard right away.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // Detaching here makes this handler run once. The later removal in UnsubscribeEvents
            // is then a harmless no-op.
            this.Loaded -= TargetTypeActionDialog_Loaded;
        }

        private void TargetTypeActionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaching on Closing drops the handlers even if the window was closed before Loaded
            // ran.
            this.UnsubscribeEvents();
        }

        private void SendToProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // The choice is stored before Close so that it is already set when the window is
            // closed.
            this.SelectedMessageType = MessageDialogType.Project;
            this.Close();
        }

        private void SendToGroupButton_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedMessageType = MessageDialogType.ProjectGroup;
            this.Close();
        }

        private void SendToCompanyButton_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedMessageType = MessageDialogType.Company;
            this.Close();
        }

        #endregion


    }
}
