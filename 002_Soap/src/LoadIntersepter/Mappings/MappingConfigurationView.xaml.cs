using System.Collections.Generic;
using System.Windows;
using Soap.Models;
using Soap.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for MappingConfigurationView.xaml: the mapping configurations (mapsets)
    /// and the mappings of the selected one.
    /// </summary>
    public partial class MappingConfigurationView : SoapWindow
    {
        public MappingConfigurationView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
        }

        private MappingConfigurationViewModel ViewModel => DataContext as MappingConfigurationViewModel;

        public void SetSelectedMappings(List<MappingInfo> mappingList)
        {
            mapsetEditControl?.SetSelectedMappings(mappingList);
        }

        public void RefreshSort()
        {
            mapsetEditControl?.RefreshSort();
        }

        /// <summary>
        /// Asks whether the project takes the selected configuration (cancel keeps the dialog
        /// open), saves, and closes with a true result; the caller reads the saved summary.
        /// </summary>
        private async void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            if (viewModel == null)
            {
                return;
            }

            var userChoice = viewModel.GetUserChoiceForChangingMappingConfigToCurrentSelection();
            if (userChoice == null)
            {
                return;
            }

            await viewModel.perform_ConfirmAllChangesAsync(userChoice.Value);
            viewModel.DialogResult = true;
            Close();
        }
    }
}
