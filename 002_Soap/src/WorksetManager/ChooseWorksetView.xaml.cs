/*
 * Window for picking a workset; it cannot be closed until a workset is chosen, and it drives its
 * view model from the keyboard. Closing is cancelled with a warning while the view model has no
 * SelectedWorkset. Enter runs ProcessActionCommand when a workset is selected and the command can
 * execute. Escape requests a normal close, so it goes through the same check.
 */
using Soap.MessageDialogs;
using Soap.Properties;
using Soap.Windows;
using System.ComponentModel;

namespace Soap.WorksetManager
{
    public partial class ChooseWorksetView
    {
        public ChooseWorksetView(System.Windows.Window parentWindow) : base(parentWindow, false, true, true, false,false,false,false)
        {
            InitializeComponent();
            this.Closing += this.ChooseWorksetView_Closing;
            this.PreviewKeyDown += this.ChooseWorksetView_PreviewKeyDown;
        }
        private ChooseWorksetViewModel ViewModel => this.DataContext as ChooseWorksetViewModel;
        private void ChooseWorksetView_Closing(object sender, CancelEventArgs e)
        {
            if (this.ViewModel?.SelectedWorkset == null)
            {
                MessageDialog.ShowOKDialog(Properties.Resources.WorksetManager_ChooseWorksetView_Closing_Message, MessageDialogStyle.Warning);
                e.Cancel = true;
            }
            else
            {
                // Once a close is allowed, the handler detaches itself, so later close requests
                // are not checked again.
                this.Closing -=ChooseWorksetView_Closing;
            }
        }
        private void ChooseWorksetView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Enter:
                    if (this.ViewModel?.SelectedWorkset != null && this.ViewModel?.ProcessActionCommand?.CanExecute(null) == true)
                    {
                        this.ViewModel?.ProcessActionCommand?.Execute(null);
                    }
                    break;
                case System.Windows.Input.Key.Escape:
                    this.Close();
                    break;
            }
        }
    }
}
