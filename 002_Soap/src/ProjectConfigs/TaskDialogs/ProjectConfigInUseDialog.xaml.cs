/*
 * Shows a modal dialog owned by the given window, or set up through SetRevitAsParent when none is
 * given, with its minimize, maximize and close buttons hidden once loaded. The Loaded and Closing
 * handlers remove themselves, so the window keeps no handlers after use.
 */
using System.ComponentModel;
using System.Windows;
using Soap.MVVM;

namespace Soap.ProjectConfigs.TaskDialogs
{
    /// <summary>
    /// Interaction logic for ProjectConfigInUseDialog.xaml
    /// </summary>
    public partial class ProjectConfigInUseDialog : Window
    {
        public ProjectConfigInUseDialog(Window parentWindow = null)
        {
            InitializeComponent();

            // A null parent hands ownership setup to SetRevitAsParent instead of Owner.
            if (parentWindow is null)
            {
                this.SetRevitAsParent();
            }
            else
            {
                this.Owner = parentWindow;
            }

            // run these on load event
            Loaded += ProjectConfigInUseDialog_Loaded;
            Closing += ProjectConfigInUseDialog_Closing;
        }

        private void ProjectConfigInUseDialog_Closing(object sender, CancelEventArgs e)
        {
            // unhook events
            Closing -= ProjectConfigInUseDialog_Closing;
            Loaded -= ProjectConfigInUseDialog_Loaded;
        }

        private void ProjectConfigInUseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeMaximizeButton(hideCloseButton: true);

            // unhook events
            Loaded -= ProjectConfigInUseDialog_Loaded;
        }

        public static void ShowMessage(Window parentWindow)
        {
            var dialog = new ProjectConfigInUseDialog(parentWindow);
            // Blocks until the dialog closes; no result is passed back.
            dialog.ShowDialog();
        }
    }
}
