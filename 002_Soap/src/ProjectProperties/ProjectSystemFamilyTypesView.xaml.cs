using System.Collections.Generic;
using System.Windows;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.Windows;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// Interaction logic for ProjectSystemFamilyTypesView.xaml
    /// </summary>
    public partial class ProjectSystemFamilyTypesView : SoapWindow
    {
        public ProjectSystemFamilyTypesView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            DataContextChanged += (s, e) => AddSystemFamilyTypeMenuOptions();
        }

        private ProjectSystemFamilyTypeViewModel ViewModel => DataContext as ProjectSystemFamilyTypeViewModel;

        private void AddSystemFamilyTypeMenuOptions()
        {
            if (ViewModel == null) return;
            systemFamilyTypeFilterOptions.MenuItemMetaDataList = new List<MenuItemMetaData>
            {
                new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Name, IsCheckable = true, IsChecked = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByName) },
                new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Author, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByAuthor) },
                new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Date, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByDate) },
                new MenuItemMetaData { IsSeparator = true },
                new MenuItemMetaData { Caption = Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option, Command = ViewModel.HideCloudPropertiesCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.HideSystemFamilyTypesInCloud) },
                new MenuItemMetaData { Caption = Properties.Resources.FilterMenu_ShowOnly_OutOfSync_Properties, Command = ViewModel.ApplyShowOnlyOutOfSyncPropertiesFilterCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.ShowOnlyOutOfSyncProperties) }
            };
        }

        /// <summary>
        /// Delete and F2 run the view model's delete and rename when they may run, as in the fill
        /// pattern view.
        /// </summary>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (ViewModel == null) return;
            if (e.Key == System.Windows.Input.Key.Delete && (ViewModel.DeleteSystemFamilyTypeCommand?.CanExecute(null) ?? false))
                ViewModel.DeleteSystemFamilyTypeCommand.Execute(null);
            else if (e.Key == System.Windows.Input.Key.F2 && (ViewModel.RenameSystemFamilyTypeCommand?.CanExecute(null) ?? false))
                ViewModel.RenameSystemFamilyTypeCommand.Execute(null);
            e.Handled = true;
        }
    }
}
