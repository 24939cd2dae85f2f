/*
 * Code-behind for the new-category dialog: it focuses the name box once the window has loaded and
 * lets the Enter key run the view model's create command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.CustomControls;

namespace Soap.Labels.UI.CreateNewCategory
{
    public partial class CreateNewCategoryView : ExtendedWindow
    {
        public CreateNewCategoryView(System.Windows.Window parentWindow = null)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            Loaded += (s, e) => CategoryNameTextBox.Focus();
        }
        /// <summary>
        /// Enter calls Execute directly without asking CanExecute, so the CanCreateMethod check
        /// inside OnCreate is what stops an invalid name from closing the dialog.
        /// </summary>
        private void SoapWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Allowing user to select enter to create new category
            if (e.Key == Key.Enter )
            {
                (DataContext as CreateNewCategoryViewModel)?.CreateCommand.Execute(null);
            }
        }
    }
}
