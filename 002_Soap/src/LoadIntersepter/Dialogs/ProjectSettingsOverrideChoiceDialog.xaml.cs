using Soap.MVVM;
using System.Windows;

namespace Soap.LoadIntersepter.Dialogs
{
    /// <summary>
    /// Interaction logic for ProjectSettingsOverrideChoiceDialog.xaml
    /// </summary>
    public partial class ProjectSettingsOverrideChoiceDialog : Window, IAssociatedWindow
    {
        public ProjectSettingsOverrideChoiceDialog(Window parentWindow = null)
        {
            InitializeComponent();
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                Owner = parentWindow;
            }
        }

        public Window GetWindow() => this;
    }
}
