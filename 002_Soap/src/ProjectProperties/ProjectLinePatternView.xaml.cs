using System.Collections.Generic;
using System.Windows;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.Windows;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// Interaction logic for ProjectLinePatternView.xaml
    /// </summary>
    public partial class ProjectLinePatternView : SoapWindow
    {
        public ProjectLinePatternView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            DataContextChanged += (s, e) => AddLinePatternMenuOptions();
        }

        private ProjectLinePatternViewModel ViewModel => DataContext as ProjectLinePatternViewModel;

        private void AddLinePatternMenuOptions()
        {
            if (ViewModel == null) return;
            linePatternFilterOptions.MenuItemMetaDataList = new List<MenuItemMetaData>
            {
                new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Name, IsCheckable = true, IsChecked = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByName) },
                new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Author, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByAuthor) },
                new MenuItemMetaData { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Date, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByDate) },
                new MenuItemMetaData { IsSeparator = true },
                new MenuItemMetaData { Caption = Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option, Command = ViewModel.FilterForHideCloudPropertiesCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.HideLinePatternsInCloud) },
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
            if (e.Key == System.Windows.Input.Key.Delete && (ViewModel.DeleteLinePatternCommand?.CanExecute(null) ?? false))
                ViewModel.DeleteLinePatternCommand.Execute(null);
            else if (e.Key == System.Windows.Input.Key.F2 && (ViewModel.RenameLinePatternCommand?.CanExecute(null) ?? false))
                ViewModel.RenameLinePatternCommand.Execute(null);
            e.Handled = true;
        }
    }
}
