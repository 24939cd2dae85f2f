/*
 * Code-behind for a window that lists cloud line patterns and binds to a
 * CloudLinePatternsViewModel held in DataContext. It drives incremental loading and the filter
 * menu. Scrolling converts the list's scroll offsets into item indices and reports the last
 * visible index to the view model's async data provider, which is told when the user nears the
 * end. Once loaded, the window builds the sort and hide-in-project menu. AddUnitFilters rebuilds
 * that base menu and appends unit options, replacing whatever list the filter control held.
 * Double-clicking an item runs the download command when it can execute.
 */
using Soap.Properties;
using Soap.Utils;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Interaction logic for CloudLinePatternsView.xaml
    /// </summary>
    public partial class CloudLinePatternsView : SoapWindow, ICloudFilterExplorerView
    {
        /// <summary>
        /// Cached pixel height of one list item, used to turn pixel scroll offsets into item
        /// counts.
        /// </summary>
        private double? item_height;
        private int itemHeightQueryCount;
        /// <summary>
        /// Reads one to ten each re-measure and overwrite the cached height; from the eleventh read
        /// on, the stored value is returned without measuring.
        /// </summary>
        private double ITEM_HEIGHT
        {
            get
            {
                if (!item_height.HasValue || itemHeightQueryCount < 10) //Take it in 10 tries, as sometime SOAP window updated after loading
                {
                    itemHeightQueryCount++;
                    item_height = UIUtils.GetListboxItemHeight(linePatternsListbox, 81);
                }

                return item_height.Value;
            }
        }

        private CloudLinePatternsViewModel ViewModel
        {
            get
            {
                // Direct cast: a DataContext of another type throws, while a null DataContext
                // yields null.
                return (CloudLinePatternsViewModel)DataContext;
            }

        }

        public CloudLinePatternsView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();

            Loaded += CloudLinePatternView_Loaded;
        }

        private void CloudLinePatternView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first means the menu is built only on the first Loaded event, even if
            // the window is loaded again.
            Loaded -= CloudLinePatternView_Loaded;
            AddCloudLinePatternMenuOptions();
        }

        private void linePatternsListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ViewModel.IsPreview == false && linePatternsListbox.IsLoaded == true)
            {
                if (linePatternsListbox.Items?.Count > 0)
                {
                    double viewPortItems;
                    double firstVisibleItemIndex;

                    // With item scrolling the event's offset and viewport are already counted in
                    // items; with pixel scrolling they are divided by the item height. Example:
                    // ViewportHeight 405 and VerticalOffset 810 with an item height of 81 give 5
                    // visible items starting at index 10.
                    if ((ScrollUnit)linePatternsListbox.GetValue(VirtualizingPanel.ScrollUnitProperty) == ScrollUnit.Item)
                    {
                        viewPortItems = e.ViewportHeight;
                        firstVisibleItemIndex = (int)e.VerticalOffset;
                    }
                    else //Pixel
                    {
                        viewPortItems = e.ViewportHeight / ITEM_HEIGHT;
                        firstVisibleItemIndex = (int)e.VerticalOffset / ITEM_HEIGHT;
                    }

                    // Nothing is reported when the provider has no more data or the viewport has
                    // no height.
                    if (ViewModel != null && ViewModel.AsyncDataProvider.HasMoreData && viewPortItems > 0)
                    {
                        // Continuing the example, 10 + 5 gives last index 15. With 20 items and a
                        // FetchThreashold of 6, 15 > 14, so the flag passed to the provider is
                        // true.
                        int lastVisibleItemIndex = (int)firstVisibleItemIndex + (int)viewPortItems;

                        bool scrolledToLast2Pages = lastVisibleItemIndex > (e.Source as ListBox).Items.Count - ViewModel.AsyncDataProvider.Options.FetchThreashold;
                        ViewModel.AsyncDataProvider.LastUsedIndex(lastVisibleItemIndex, scrolledToLast2Pages);
                    }
                }
            }
        }

        private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.DownloadLinePatternInProjectCommand?.CanExecute(null) == true)
            {
                ViewModel.DownloadLinePatternInProjectCommand.Execute(null);
            }
        }

        /// <summary>
        /// Extended selection unless the view model says the dialog is not for download and sync; a
        /// null view model or a null flag also gives Extended.
        /// </summary>
        public SelectionMode CloudListSelectionMode => ViewModel?.IsDialogForDownloadAndSync != false? SelectionMode.Extended:SelectionMode.Single; 

        /// <summary>
        /// Builds the base menu of three sort options, a separator and the hide-in-project toggle,
        /// and installs it on the filter control. With no view model it installs nothing and
        /// returns an empty list.
        /// </summary>
        private List<CustomControls.MenuItemMetaData> AddCloudLinePatternMenuOptions()
        {
            List<CustomControls.MenuItemMetaData> customMenuItems = new List<CustomControls.MenuItemMetaData>();

            if (ViewModel != null)
            {
                // Name sort starts checked; the other items start with no explicit checked state
                // and rely on their DataBindingPath to the view model.
                customMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Name, IsCheckable = true, IsChecked = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.IsSortByName) });
                customMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Author, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.IsSortByAuthor) });
                customMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option, Command = ViewModel.SortByFilterOptionCommand, CommandParam = SortPropertiesBy.Date, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.IsSortByCreatedDate) });
                customMenuItems.Add(new CustomControls.MenuItemMetaData() { IsSeparator = true });
                customMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option, Command = ViewModel.FilterForHideProjectPropertiesCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.HideLinePatternsInProject) });

                cloudLinePatternFilterOptions.MenuItemMetaDataList = customMenuItems;
            }

            return customMenuItems;
        }

        public void AddUnitFilters(bool addGenetic, bool addMetric, bool addImperial)
        {
            if (ViewModel == null)
                return;

            List<CustomControls.MenuItemMetaData> unitMenuItems = new();

            // Calling the base builder also resets the filter control's list to the base menu, so
            // the caption checks below compare against those base items.
            unitMenuItems.AddRange(AddCloudLinePatternMenuOptions());
            // This separator is added even when no unit option follows it.
            unitMenuItems.Add(new CustomControls.MenuItemMetaData() { IsSeparator = true });

            if (addGenetic && cloudLinePatternFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option)) != true)
            {
                unitMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option, Command = ViewModel.FilterForGenericPatternCommand, IsChecked = ViewModel.IsIncludeGenericLinePatterns, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.IsIncludeGenericLinePatterns) });
            }

            if (addMetric && cloudLinePatternFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option)) != true)
            {
                // Unlike the generic and imperial options, the metric option sets no initial
                // IsChecked.
                unitMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option, Command = ViewModel.FilterForMetricPatternCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.IsIncludeMetricLinePatterns) });
            }

            if (addImperial && cloudLinePatternFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option)) != true)
            {
                unitMenuItems.Add(new CustomControls.MenuItemMetaData() { Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option, Command = ViewModel.FilterForImperialPatternCommand, IsChecked = ViewModel.IsIncludeImperialLinePatterns, IsCheckable = true, DataContext = ViewModel, DataBindingPath = nameof(CloudLinePatternsViewModel.IsIncludeImperialLinePatterns) });
            }

            // Replaces the control's list with the base items, the separator and any unit options
            // that passed their checks.
            cloudLinePatternFilterOptions.MenuItemMetaDataList = unitMenuItems;
        }
    }
}
