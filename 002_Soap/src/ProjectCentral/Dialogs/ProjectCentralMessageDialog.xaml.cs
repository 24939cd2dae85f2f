/*
 * Shows a text message in a modal dialog over a given parent window.
 */
namespace Soap.ProjectCentral.Dialogs
{
    using System.Windows;

    public partial class ProjectCentralMessageDialog : Soap.Windows.SoapWindow
    {
        public ProjectCentralMessageDialog(Window? parentWindow)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns only after the user closes the dialog, because ShowDialog is modal.
        /// </summary>
        public static void ShowMessage(string message, Window parentWindow)
        {
            ProjectCentralMessageDialog diag = new ProjectCentralMessageDialog(parentWindow);
            diag.MessageTextBlock.Text = message;
            diag.ShowDialog();
        }
    }
}
