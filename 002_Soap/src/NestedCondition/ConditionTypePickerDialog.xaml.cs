/*
 * Lets the user pick a condition type from buttons whose DataContext is a
 * MasterConditionTypesData. A click hands that item's MasterConditionType to the view model and
 * closes the dialog with a true result, while cancel closes it without setting one.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.NestedCondition
{
    /// <summary>
    /// Interaction logic for ConditionTypePickerDialog.xaml
    /// </summary>
    public partial class ConditionTypePickerDialog : SoapWindow
    {
        public ConditionTypePickerDialog(Window parentWindow)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        public ConditionTypePickerDialogViewModel ViewModel
        {
            get
            {
                // This is null when DataContext is unset or holds another type, so callers use
                // null-conditional access.
                return this.DataContext as ConditionTypePickerDialogViewModel;
            }
        }

        private void ButtonText_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            var triggeringData = button?.DataContext as MasterConditionTypesData;
            if (triggeringData != null)
            {
                ViewModel?.SetConditionPickerResult(triggeringData.MasterConditionType);
            }
            // The dialog returns true here even if no result was passed to the view model.
            this.DialogResult = true;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }
    }
}
