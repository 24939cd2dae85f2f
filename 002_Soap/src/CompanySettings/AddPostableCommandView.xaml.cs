/*
 * Code-behind for a dialog that picks postable commands. The grid's selection handler keeps the
 * view model's IsAnyCommandSelected flag in step with whether SelectedMasterPostableCommandList
 * has any items. OK closes the dialog with DialogResult set to true.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.Windows;

namespace Soap.CompanySettings
{
	public partial class AddPostableCommandView : SoapWindow
	{
        public AddPostableCommandView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
		{
			InitializeComponent();
		}

		void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

        public AddPostableCommandViewModel ViewModel
        {
            get { return DataContext as AddPostableCommandViewModel; }
        }

        private void EnhancedDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If DataContext is not an AddPostableCommandViewModel, ViewModel is null, neither
            // branch runs and the flag keeps its value.
            if (null != ViewModel && ViewModel.SelectedMasterPostableCommandList.Count == 0)
            {
                ViewModel.IsAnyCommandSelected = false;
            }
            else if (null != ViewModel)
            {
                ViewModel.IsAnyCommandSelected = true;
            }
        }
	}
}
