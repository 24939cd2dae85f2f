/*
 * A window for browsing cloud view filters. It gives itself an owner (either the window passed in
 * or Revit), restores its saved size and location, and passes list, checkbox, menu and
 * double-click events to the view model read from DataContext. When the filter list scrolls, it
 * reports the last visible item index to the view model's async data provider, so the provider can
 * fetch more items as the user nears the end. The options menu is built once on Loaded.
 * AddUnitFilters rebuilds that menu with unit entries added. Closing clears the view model's dirty
 * flags, saves the window size and location, and detaches both window handlers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Interaction logic for CloudViewFiltersView.xaml
    /// </summary>
    public partial class CloudViewFiltersView : Window, IAssociatedWindow, ICloudFilterExplorerView
    {
        private const double DETAIL_GRID_WIDTH = 550.4;
        private double? item_height;
        /// <summary>
        /// Row height used to turn pixel scroll offsets into item counts. For each of the first ten
        /// reads, the getter measures the list box again and bumps the counter. After that, it
        /// returns the cached value. The measurement is set on the first read, so Value is never
        /// read while null.
        /// </summary>
        private double ITEM_HEIGHT
        {
            get
            {
                if (item_height == null || itemHeightQueryCount < 10)
                {
                    itemHeightQueryCount++;
                    item_height = UIUtils.GetListboxItemHeight(this.viewFiltersListbox, 81);
                }
                return item_height.Value;
            }          
        }
        int itemHeightQueryCount = 0;
        private CloudViewFiltersViewModel ViewModel
        {
            get
            {
                return (CloudViewFiltersViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// With a null parentWindow the window is parented to Revit instead of an owner window.
        /// Size and location are applied here and applied again on Loaded.
        /// </summary>
        public CloudViewFiltersView(Window parentWindow)
        {
            this.InitializeComponent();
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }
            this.Loaded += CloudViewFilterView_Loaded;
            this.Closing += CloudViewFilterView_Closing;
            UIUtils.ApplyWindowSizeAndLocation(this);
        }

        /// <summary>
        /// Always Extended, so the cloud list allows multi-selection with modifier keys.
        /// </summary>
        public System.Windows.Controls.SelectionMode CloudListSelectionMode { get => SelectionMode.Extended; }
        /// <summary>
        /// This handler removes itself, so the menu is built only on the first Loaded event. If
        /// DataContext has no view model by then, the menu stays empty.
        /// </summary>
        private void CloudViewFilterView_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            this.Loaded -= CloudViewFilterView_Loaded;
            UIUtils.ApplyWindowSizeAndLocation(this);
            AddCloudViewFilterMenuOptions();

        }


        /// <summary>
        /// Dirty flags are reset before the window closes, so edits left pending are not carried
        /// over. Both handlers are detached here.
        /// </summary>
        private void CloudViewFilterView_Closing(object sender, CancelEventArgs e)
        {
            this.ViewModel?.ResetIsDirtyForAllEditedProperties();
            UIUtils.StoreWindowSizeAndLocation(this, 0);
            this.Closing -= CloudViewFilterView_Closing;
            this.Loaded -= CloudViewFilterView_Loaded;
        }


        /// <summary>
        /// Skipped in preview mode, before the list has loaded, and when the list has no items.
        /// </summary>
        private void viewFiltersListbox_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            if (ViewModel.IsPreview || !this.viewFiltersListbox.IsLoaded) return;
            if (!(this.viewFiltersListbox.Items?.Count > 0)) return;

            double viewport;
            double offset;

            bool isItemScroll = (ScrollUnit)this.viewFiltersListbox.GetValue(VirtualizingPanel.ScrollUnitProperty) == ScrollUnit.Item;

            // With item scrolling, ScrollViewer already reports viewport and offset as item
            // counts. With pixel scrolling, both are divided by ITEM_HEIGHT. Note that the offset
            // is truncated to an integer before the division.
            if (isItemScroll)
            {
                viewport = e.ViewportHeight;
                offset = (int)e.VerticalOffset;
            }
            else
            {
                // Example with pixel scrolling: ViewportHeight 400, VerticalOffset 1620 and
                // ITEM_HEIGHT 81 give viewport 4.94 and offset 20. That makes endIndex 20 + 4 =
                // 24.
                viewport = e.ViewportHeight / ITEM_HEIGHT;
                offset = (int)e.VerticalOffset / ITEM_HEIGHT;
            }

            // LastUsedIndex is called on every scroll while more data remains, whether or not a
            // fetch is triggered. The triggerAsync flag only tells the provider to start fetching.
            if (ViewModel?.AsyncDataProvider.HasMoreData == true && viewport > 0)
            {
                int endIndex = (int)offset + (int)viewport;
                // Continuing the example, with 30 items and a FetchThreashold of 10: 24 > 30 - 10,
                // so triggerAsync is true.
                bool triggerAsync = endIndex > ((e.Source as ListBox).Items.Count - this.ViewModel.AsyncDataProvider.Options.FetchThreashold);
                this.ViewModel.AsyncDataProvider.LastUsedIndex(endIndex, triggerAsync);
            }

        }

        /// <summary>
        /// A double-click downloads the selected filter into the project, but only when the command
        /// reports that it can execute.
        /// </summary>
        private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            if (ViewModel?.DownloadViewFilterInProjectCommand?.CanExecute(null)==true)
            {
                ViewModel.DownloadViewFilterInProjectCommand.Execute(null);
            }
        }

        public Window GetWindow()
        {
            return this;
        }

        /// <summary>
        /// Builds three sort entries (Name starts checked), a separator, and the hide-in-project
        /// toggle. Each entry is bound to a view model property. The list is assigned to the menu
        /// control only when a view model exists; otherwise an empty list is returned.
        /// </summary>
        private List<MenuItemMetaData> AddCloudViewFilterMenuOptions()
        {
            List<MenuItemMetaData> menuItems = new List<MenuItemMetaData>();
            if (ViewModel != null)
            {
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Name, IsCheckable = true, IsChecked = true, DataContext = ViewModel, DataBindingPath = "IsSortByName" });
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Author, IsCheckable = true, DataContext = ViewModel, DataBindingPath = "IsSortByAuthor" });
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Date, IsCheckable = true, DataContext = ViewModel, DataBindingPath = "IsSortByCreatedDate" });
                menuItems.Add(new MenuItemMetaData() { IsSeparator = true });
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option, Command = ViewModel.FilterForHideProjectPropertiesCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = "HideViewFiltersInProject" });

                this.cloudViewFilterFilterOptions.MenuItemMetaDataList = menuItems;
            }         
            return menuItems;
        }
        /// <summary>
        /// The base menu is rebuilt first, which also resets the control's list to the base
        /// entries. A separator follows. Each requested unit entry is then added only if its
        /// caption is not already in the control's current list.
        /// </summary>
        public void AddUnitFilters(bool addGenetic, bool addMetric, bool addImperial)
        {
            if (ViewModel == null) return;
            var menuItems = new List<MenuItemMetaData>();
            menuItems.AddRange(AddCloudViewFilterMenuOptions());
            menuItems.Add(new MenuItemMetaData() { IsSeparator = true });

            if (addGenetic && cloudViewFilterFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option))!=true)
            {
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option, Command = this.ViewModel.FilterForGenericPatternCommand, IsChecked = this.ViewModel.IsIncludeGenericViewFilters, IsCheckable = true, DataContext = ViewModel, DataBindingPath = "IsIncludeGenericViewFilters" });
            }
            if (addMetric && cloudViewFilterFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option)) != true)
            {
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option, Command = ViewModel.FilterForMetricPatternCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = "IsIncludeMetricViewFilters" });
            }
            if (addImperial && cloudViewFilterFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option)) != true)
            {
                menuItems.Add(new MenuItemMetaData() { Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option, Command = this.ViewModel.FilterForImperialPatternCommand, IsChecked = this.ViewModel.IsIncludeImperialViewFilters, IsCheckable = true, DataContext = ViewModel, DataBindingPath = "IsIncludeImperialViewFilters" });
            }
            this.cloudViewFilterFilterOptions.MenuItemMetaDataList = menuItems;
        }

        /// <summary>
        /// Only the items removed from the selection are passed to the view model.
        /// </summary>
        private void viewFiltersListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.HandleViewFilterSelectionChanged(e.RemovedItems);
            }
        }

        /// <summary>
        /// Checking and unchecking a discipline both go to the same view model handler.
        /// </summary>
        private void DisciplineCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            HandleDisciplineChanged();
        }

        private void DisciplineCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            HandleDisciplineChanged();
        }

        private void HandleDisciplineChanged()
        {
            if (ViewModel != null)
            {
                ViewModel.HandleDisciplineChanged();
            }
        }

        private void Category_Unchecked(object sender, RoutedEventArgs e)
        {
            this.HandleCategorySelectionChange(sender, e);
        }

        private void Category_Checked(object sender, RoutedEventArgs e)
        {
            this.HandleCategorySelectionChange(sender, e);
        }

        /// <summary>
        /// Marks the routed event handled only when a view model handled the change, so the event
        /// stops bubbling in that case only.
        /// </summary>
        public void HandleCategorySelectionChange(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.HandleCategorySelectionChange(sender);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any change to a filter rule marks the view model dirty. Closing clears that state.
        /// </summary>
        private void FilterRuleChangedEventHandler(object sender, System.EventArgs args)
        {
            ViewModel?.SetIsDirty();
        }
    }

}
