/*
 * Shows cloud line styles in a window, asks the view model for more data as the user scrolls near
 * the end of the list, passes line weight and line pattern combobox picks on to the view model,
 * and builds the filter menu. The view model is read from DataContext on every access, so handlers
 * that use it check it for null. AddCloudLineStyleMenuOptions runs once on Loaded and fills the
 * menu with sort and hide options. AddUnitFilters later rebuilds the whole menu list from those
 * base options plus any unit options it is asked for.
 */
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IDisplayObject = Soap.CustomControls.EditableComboBox.IDisplayObject;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Interaction logic for CloudLineStylesView.xaml
    /// </summary>
    public partial class CloudLineStylesView : Window, IAssociatedWindow, ICloudFilterExplorerView
    {
        private const double DETAIL_GRID_WIDTH = 530.4;

        /// <summary>
        /// When no parent is given, the window is attached through
        /// RevitParentWindow.SetRevitAsParent; otherwise the given window becomes its Owner. Size
        /// and location are applied here and again in the Loaded handler.
        /// </summary>
        public CloudLineStylesView(Window parentWindow)
        {
            InitializeComponent();


            if (parentWindow == null)
                RevitParentWindow.SetRevitAsParent(this);
            else
                Owner = parentWindow;

            Loaded += CloudLineStyleView_Loaded;
            Closing += CloudLineStyleView_Closing;
            UIUtils.ApplyWindowSizeAndLocation(this);
        }

        /// <summary>
        /// Extended lets the cloud list hold several selected line styles at once; this is the
        /// value the view interface asks for.
        /// </summary>
        public SelectionMode CloudListSelectionMode => SelectionMode.Extended;

        /// <summary>
        /// Unsubscribes itself, so this setup and the filter menu build run only on the first
        /// Loaded event.
        /// </summary>
        private void CloudLineStyleView_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this);
            Loaded -= CloudLineStyleView_Loaded;
            UIUtils.ApplyWindowSizeAndLocation(this);
            AddCloudLineStyleMenuOptions();
        }

        /// <summary>
        /// Saves the window size and location with a width argument of zero, then removes both
        /// handlers so a reused instance does not run them again.
        /// </summary>
        private void CloudLineStyleView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double size = 0.0d;
            UIUtils.StoreWindowSizeAndLocation(this, width: size);
            Closing -= CloudLineStyleView_Closing;
            Loaded -= CloudLineStyleView_Loaded;
        }

        /// <summary>
        /// Cached row height for pixel scrolling, read through ITEM_HEIGHT.
        /// </summary>
        private double? item_height = null;
        private int itemHeightQueryCount = 0;
        /// <summary>
        /// The first ten reads each measure the listbox again, passing 81 as the second argument.
        /// After that the cached value is returned without measuring, so a height that settles
        /// after layout is still picked up early on.
        /// </summary>
        private double ITEM_HEIGHT 
        { 
            get
            {
                if(item_height == null || itemHeightQueryCount < 10)
                {
                    itemHeightQueryCount++;
                    item_height = UIUtils.GetListboxItemHeight(lineStylesListbox, 81d);
                }
                return item_height.Value;
            }
        }

        /// <summary>
        /// Turns the scroll position into an item index and reports it to the async data provider,
        /// which decides whether to fetch more. Nothing is reported in preview mode, before the
        /// listbox is loaded, or while it is empty.
        /// </summary>
        private void lineStylesListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!ViewModel.IsPreview &&
                this.lineStylesListbox.IsLoaded &&
                this.lineStylesListbox.Items?.Count > 0)
            {
                double viewportHeight = 0;
                double verticalOffset = 0;
                // In item scrolling the offset and viewport are already in items; in pixel
                // scrolling both are divided by the row height. Example: a 400 px viewport with 80
                // px rows gives 5 items, and an offset of 1000.7 truncates to 1000 and gives 12.5.
                if (VirtualizingPanel.GetScrollUnit(lineStylesListbox) == ScrollUnit.Item)
                {
                    viewportHeight = e.ViewportHeight;
                    verticalOffset = (int)e.VerticalOffset;
                }
                else if (VirtualizingPanel.GetScrollUnit(lineStylesListbox) == ScrollUnit.Pixel)
                {
                    viewportHeight = e.ViewportHeight / ITEM_HEIGHT;
                    verticalOffset = (int)e.VerticalOffset / ITEM_HEIGHT;
                }

                // Reporting stops once the provider says no more data exists, or when the viewport
                // height is zero.
                if (ViewModel != null && ViewModel.AsyncDataProvider.HasMoreData && viewportHeight > 0)
                {
                    // Continuing the example, index is 12 + 5 = 17. With 20 items and a fetch
                    // threshold of 5, 17 > 15, so the provider is told the user is moving down
                    // near the end.
                    int index = (int)(verticalOffset) + (int)viewportHeight;
                    bool isdown = index > (e.Source as ListBox).Items.Count - ViewModel.AsyncDataProvider.Options.FetchThreashold;
                    ViewModel.AsyncDataProvider.LastUsedIndex(index, isdown);
                }
            }
        }

        /// <summary>
        /// A double-click on a preview item runs the download-into-project command, but only when
        /// the command exists and reports that it can run.
        /// </summary>
        private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.DownloadLineStyleInProjectCommand?.CanExecute(null) == true)
                ViewModel.DownloadLineStyleInProjectCommand.Execute(null);
        }

        /// <summary>
        /// Ignored while the view model is editing or when nothing is selected. The picked
        /// DisplayText is always sent to the view model, but the dirty flag is set only when the
        /// value really changed.
        /// </summary>
        private void LineWeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null && ViewModel.IsEditing == false && sender is ComboBox && (sender as ComboBox).SelectedItem != null)
            {
                var combobox = sender as ComboBox;
                if (IsComboxValueChanged(combobox, e))
                {
                    ViewModel.SetIsDirty();
                }

                ViewModel.EditLineWeight((combobox.SelectedItem as IDisplayObject).DisplayText);
            }
        }

        private void LinePattern_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null && ViewModel.IsEditing == false && sender is ComboBox && (sender as ComboBox).SelectedItem != null)
            {
                var combobox = sender as ComboBox;
                if (IsComboxValueChanged(combobox, e))
                {
                    ViewModel.SetIsDirty();
                }

                ViewModel.EditLinePattern((combobox.SelectedItem as IDisplayObject).DisplayText);
            }
        }

        /// <summary>
        /// True only when an item was deselected and its DisplayText differs from the new
        /// selection. The first selection, which has no removed items, gives false, so it does not
        /// mark the view model dirty.
        /// </summary>
        private static bool IsComboxValueChanged(ComboBox combobox, SelectionChangedEventArgs e)
        {
            return e.RemovedItems?.Count > 0 ? (e.RemovedItems[0] as IDisplayObject)?.DisplayText != (combobox.SelectedItem as IDisplayObject).DisplayText : false;
        }

        private void LineStylesListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel?.HandleLineStyleSelectionChanged();
        }

        public Window GetWindow()
        {
            return this;
        }

        /// <summary>
        /// Sort options use CommandParam 0 for name, 1 for author and 2 for date, and each checked
        /// state is bound to a view model flag. Name starts checked. The list goes to the menu
        /// control only when a view model exists; when there is none, an empty list is returned.
        /// </summary>
        System.Collections.Generic.List<CustomControls.MenuItemMetaData> AddCloudLineStyleMenuOptions()
        {
            var menuMetaData = new System.Collections.Generic.List<CustomControls.MenuItemMetaData>();
            if (ViewModel != null)
            {


                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
                    Command = ViewModel.SortByFilterOptionCommand,
                    CommandParam = 0,
                    IsCheckable = true,
                    IsChecked = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsSortByName"
                });
                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
                    Command = ViewModel.SortByFilterOptionCommand,
                    CommandParam = 1,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsSortByAuthor"
                });
                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
                    Command = ViewModel.SortByFilterOptionCommand,
                    CommandParam = 2,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsSortByCreatedDate"
                });
                menuMetaData.Add(new MenuItemMetaData { IsSeparator = true });
                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option,
                    Command = ViewModel.FilterForHideProjectPropertiesCommand,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "HideLineStylesInProject"
                });
                cloudLineStyleFilterOptions.MenuItemMetaDataList = menuMetaData;
            }
            return menuMetaData;
        }

        /// <summary>
        /// Rebuilds the menu from the base options, a separator, then each unit option that was
        /// asked for and whose caption is not already in the control's list. The base call has just
        /// replaced that list, so the check looks at the base options only.
        /// </summary>
        public void AddUnitFilters(bool addGenetic, bool addMetric, bool addImperial)
        {
            if (ViewModel == null)
                return;

            var menuMetaData = new System.Collections.Generic.List<CustomControls.MenuItemMetaData>();
            menuMetaData.AddRange(AddCloudLineStyleMenuOptions());
            menuMetaData.Add(new MenuItemMetaData { IsSeparator = true });

            if (addGenetic && !(cloudLineStyleFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option)) == true))
            {
                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option,
                    Command = ViewModel.FilterForGenericPatternCommand,
                    IsChecked = ViewModel.IsIncludeGenericLineStyles,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsIncludeGenericLineStyles"
                });
            }

            if (addMetric && !(cloudLineStyleFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option)) == true))
            {
                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option,
                    Command = ViewModel.FilterForMetricPatternCommand,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsIncludeMetricLineStyles"
                });
            }

            if (addImperial && !(cloudLineStyleFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option)) == true))
            {
                menuMetaData.Add(new MenuItemMetaData
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option,
                    Command = ViewModel.FilterForImperialPatternCommand,
                    IsChecked = ViewModel.IsIncludeImperialLineStyles,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsIncludeImperialLineStyles"
                });
            }

            // Replaces the whole list, so unit options added by an earlier call are kept only when
            // they are asked for again.
            cloudLineStyleFilterOptions.MenuItemMetaDataList = menuMetaData;
        }

        /// <summary>
        /// Direct cast: a DataContext of another non-null type throws here, and a null DataContext
        /// gives null.
        /// </summary>
        private CloudLineStylesViewModel ViewModel => (CloudLineStylesViewModel)base.DataContext;

        /// <summary>
        /// Explicit interface member that reads and writes the window's own DataContext, so callers
        /// that hold the interface set the same context the ViewModel property reads.
        /// </summary>
        object IAssociatedWindow.DataContext { get => base.DataContext; set => base.DataContext = value; }
    }
}
