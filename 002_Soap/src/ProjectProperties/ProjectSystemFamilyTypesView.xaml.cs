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
    }
}
