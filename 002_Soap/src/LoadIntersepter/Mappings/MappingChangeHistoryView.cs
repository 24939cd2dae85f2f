/*
 * A SoapWindow dialog whose code-behind reads its MappingChangeHistoryViewModel from the
 * DataContext. When OK is clicked, it runs the view model's proceed command if that command can
 * execute, then closes with a true dialog result.
 */
using System.Security.Principal;
using System.Windows;
using System.Windows.Media.Animation;
using Soap.MVVM;
using Soap.Windows;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.CustomControls;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for MappingChangeHistoryView.xaml
    /// </summary>
    public partial class MappingChangeHistoryView : SoapWindow
    {
        public MappingChangeHistoryView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This is null when the DataContext is unset or is of another type, which is why the OK
        /// handler checks it before use.
        /// </summary>
        public MappingChangeHistoryViewModel ViewModel => this.DataContext as MappingChangeHistoryViewModel;

        #region Event Handers

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                if (this.ViewModel?.ProceedWithActionCommand?.CanExecute(null) == true)
                {
                    this.ViewModel.ProceedWithActionCommand.Execute(null);
                }
            }

            // The dialog result is true even when the command did not run, so callers get OK
            // whether or not a restore was made.
            this.DialogResult = true;
            this.Close();

        }


        #endregion
    }
}
