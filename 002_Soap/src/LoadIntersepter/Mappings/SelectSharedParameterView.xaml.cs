/*
 * Code-behind for a dialog window opened over a parent window. Its OK button runs the view model's
 * select command, if the command can execute, then closes with a true dialog result.
 */
using System.Windows;
using Soap.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SelectSharedParameterView.xaml
    /// </summary>
    public partial class SelectSharedParameterView : SoapWindow
    {
        #region | Constructor

        public SelectSharedParameterView(Window parentWindow) : base(parentWindow)
        {
            this.InitializeComponent();
        }

        #endregion

        #region | Properties

        /// <summary>
        /// Null when the DataContext is not a SelectSharedParameterViewModel.
        /// </summary>
        public SelectSharedParameterViewModel ViewModel => DataContext as SelectSharedParameterViewModel;

        #endregion
        #region | Events

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel?.SelectSharedParameterCommand?.CanExecute(false) == true)
            {
                this.ViewModel?.SelectSharedParameterCommand?.Execute(false);
            }
            // The dialog result is true even when the command did not run.
            this.DialogResult = true;
            this.Close();
        }
		#endregion
    }
}
