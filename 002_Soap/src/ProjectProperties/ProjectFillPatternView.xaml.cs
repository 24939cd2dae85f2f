/*
 * Code-behind for the fill pattern list window. When the DataContext changes it builds the filter
 * menu from the view model's sort and filter commands, and it routes key presses and double-clicks
 * to view model commands. Each of these commands runs only when it exists and its CanExecute
 * returns true. The list selection mode follows the view model's upload-and-sync flag.
 */
using Soap.GuardianPropertyContract;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Soap.CustomControls;
using Soap.Windows;
using Soap.Properties;
using Soap.CloudProperties;
using System.Windows.Input;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// Interaction logic for ProjectFillPatternView.xaml
    /// </summary>
    public partial class ProjectFillPatternView : SoapWindow
    {
        public ProjectFillPatternView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            // The filter menu is rebuilt each time the DataContext is replaced, so its items bind
            // to the view model set at that moment. A DataContext that is not a
            // ProjectFillPatternViewModel leaves the menu as it was.
            DataContextChanged += ProjectFillPatternView_DataContextChanged;
        }

        private void ProjectFillPatternView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AddFillPatternMenuOptions();
        }
        public ProjectFillPatternViewModel ViewModel
        {
            get { return DataContext as ProjectFillPatternViewModel; }
        }

        /// <summary>
        /// The three sort entries share SortByFilterOptionCommand and differ only by CommandParam;
        /// only Name starts checked, and each item binds its check state to the view model flag
        /// named by DataBindingPath. A separator divides them from the cloud-hide and out-of-sync
        /// toggles.
        /// </summary>
        void AddFillPatternMenuOptions()
        {
            if (ViewModel != null)
            {
                List<MenuItemMetaData> menuItemsMetaData = new List<MenuItemMetaData>();
                menuItemsMetaData.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Name, IsCheckable = true, IsChecked = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByName) });
                menuItemsMetaData.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Author, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByAuthor) });
                menuItemsMetaData.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Date, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.IsSortByDate) });
                menuItemsMetaData.Add(new MenuItemMetaData() { IsSeparator = true });
                menuItemsMetaData.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option, Command = ViewModel.FilterForHideCloudPropertiesCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.HideFillPatternsInCloud) });
                menuItemsMetaData.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FilterMenu_ShowOnly_OutOfSync_Properties, Command = ViewModel.ApplyShowOnlyOutOfSyncPropertiesFilterCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(ViewModel.ShowOnlyOutOfSyncProperties) });

                fillPatternFilterOptions.MenuItemMetaDataList = menuItemsMetaData;
            }
        }
        /// <summary>
        /// Selection is Extended for upload-and-sync dialogs, and also when no view model is set,
        /// because a null flag falls back to true; otherwise it is Single.
        /// </summary>
        public SelectionMode FillPatternListSelectionMode
        {
            get
            {
                if (ViewModel?.IsDialogForUploadAndSync ?? true)
                {
                    return SelectionMode.Extended;
                }
                return SelectionMode.Single;
            }
        }
       
        /// <summary>
        /// An image that fails to load is shown as the window's PreviewPendingImage resource
        /// instead.
        /// </summary>
        private void ImgMain_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if (sender != null && sender is Image)
            {
                ((Image)sender).Source = (ImageSource)Resources["PreviewPendingImage"];
            }
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Delete maps to the delete command and F2 to the rename command. While a view model is
        /// present, e.Handled is set for every key, not only for these two.
        /// </summary>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (ViewModel != null)
            {
                if (e.Key == System.Windows.Input.Key.Delete)
                {
                    if (ViewModel.DeleteFillPatternFromProjectCommand?.CanExecute(null) ?? false)
                    {
                        ViewModel.DeleteFillPatternFromProjectCommand.Execute(null);
                    }
                }
                else if (e.Key == System.Windows.Input.Key.F2)
                {
                    if (ViewModel.RenameFillPatternCommand?.CanExecute(null) ?? false)
                    {
                        ViewModel.RenameFillPatternCommand.Execute(null);
                    }
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// A double-click on a preview runs the primary action only when that command exists and
        /// can execute.
        /// </summary>
        private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.ProceedWithPrimaryActionCommand?.CanExecute(null) ?? false)
            {
                ViewModel.ProceedWithPrimaryActionCommand.Execute(null);
            }
        }
    }
}
