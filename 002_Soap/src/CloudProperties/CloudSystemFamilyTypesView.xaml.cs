using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.CustomControls;
using Soap.Properties;
using Soap.Windows;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Interaction logic for CloudSystemFamilyTypesView.xaml
    /// </summary>
    public partial class CloudSystemFamilyTypesView : SoapWindow, ICloudFilterExplorerView
    {
        public CloudSystemFamilyTypesView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            Loaded += (s, e) => AddSystemFamilyTypeMenuOptions();
        }

        private CloudSystemFamilyTypesViewModel ViewModel => DataContext as CloudSystemFamilyTypesViewModel;

        private void systemFamilyTypesListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Paging only outside preview; with item scrolling the offset and viewport count items.
            if (ViewModel == null || ViewModel.IsPreview || !ViewModel.AsyncDataProvider.HasMoreData || e.ViewportHeight <= 0)
                return;
            int lastVisibleIndex = (int)e.VerticalOffset + (int)e.ViewportHeight;
            bool nearEnd = lastVisibleIndex > systemFamilyTypesListbox.Items.Count - ViewModel.AsyncDataProvider.Options.FetchThreashold;
            ViewModel.AsyncDataProvider.LastUsedIndex(lastVisibleIndex, nearEnd);
        }

        private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.DownloadSystemFamilyTypeInProjectCommand?.CanExecute(null) == true)
                ViewModel.DownloadSystemFamilyTypeInProjectCommand.Execute(null);
        }

        private List<MenuItemMetaData> AddSystemFamilyTypeMenuOptions()
        {
            var menuItems = new List<MenuItemMetaData>();
            if (ViewModel != null)
            {
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Name, IsCheckable = true, IsChecked = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByName) });
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Author, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByAuthor) });
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Date, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByCreatedDate) });
                menuItems.Add(new MenuItemMetaData { IsSeparator = true });
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option, Command = ViewModel.FilterForHideProjectPropertiesCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.HideSystemFamilyTypesInProject) });
                cloudSystemFamilyTypeFilterOptions.MenuItemMetaDataList = menuItems;
            }
            return menuItems;
        }

        public void AddUnitFilters(bool addGeneric, bool addMetric, bool addImperial)
        {
            if (ViewModel == null)
                return;
            var menuItems = AddSystemFamilyTypeMenuOptions();
            menuItems.Add(new MenuItemMetaData { IsSeparator = true });
            if (addGeneric)
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option, Command = ViewModel.FilterForGenericPatternCommand, IsChecked = ViewModel.IsIncludeGenericSystemFamilyTypes, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsIncludeGenericSystemFamilyTypes) });
            if (addMetric)
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option, Command = ViewModel.FilterForMetricPatternCommand, IsChecked = ViewModel.IsIncludeMetricSystemFamilyTypes, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsIncludeMetricSystemFamilyTypes) });
            if (addImperial)
                menuItems.Add(new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option, Command = ViewModel.FilterForImperialPatternCommand, IsChecked = ViewModel.IsIncludeImperialSystemFamilyTypes, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsIncludeImperialSystemFamilyTypes) });
            cloudSystemFamilyTypeFilterOptions.MenuItemMetaDataList = menuItems;
        }
    }
}
