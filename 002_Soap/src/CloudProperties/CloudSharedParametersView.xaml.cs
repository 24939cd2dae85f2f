/*
 * Code-behind for a WPF window that lists cloud shared parameters and hands user actions to the
 * CloudSharedParametersViewModel held in DataContext. The constructor sizes the window, narrower
 * for family documents, sets its owner and hooks Loaded and Closing. Loaded builds the sort and
 * filter menu and clears the dirty flag. Closing clears per-property dirty flags and, for
 * non-family documents, stores the window size and location. Scrolling reports the last visible
 * row to the view model's async data provider, and AddUnitFilters appends unit options to the same
 * menu that Loaded builds.
 */
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WinForms = System.Windows.Forms;
using Application = System.Windows.Application;
using RoutedEventArgs = System.Windows.RoutedEventArgs;

namespace Soap.CloudProperties;

public partial class CloudSharedParametersView : Window, IAssociatedWindow, ICloudFilterExplorerView
{
    /// <summary>
    /// Cached list item height in pixels; null until ITEM_HEIGHT is first read.
    /// </summary>
    private double? item_height;
    /// <summary>
    /// Counts how many times ITEM_HEIGHT has re-measured; once it reaches ten, the cached height is
    /// returned without measuring.
    /// </summary>
    private int itemHeightQueryCount;
    private const double DETAIL_GRID_WIDTH = 550.4;
    private const double CategoryGroup_Width = 320.0;
    private const double FixedWindowExpandedMinWidth = 930.0;
    private double ITEM_HEIGHT
    {
        get
        {
            // Re-measures on each of the first ten reads, and on any read where no value is cached
            // yet. From the eleventh read on, the stored height is returned unchanged.
            if (item_height == null || itemHeightQueryCount < 10)
            {
                itemHeightQueryCount++;
                item_height = UIUtils.GetListboxItemHeight(sharedParametersListbox, 81);
            }

            return item_height.Value;
        }
    }
    /// <summary>
    /// Explicit interface member that passes straight through to the Window's own DataContext
    /// property.
    /// </summary>
    object IAssociatedWindow.DataContext
    {
        get => DataContext;
        set => DataContext = value;
    }
    /// <summary>
    /// Direct cast, so it yields null when DataContext is null and throws InvalidCastException if
    /// DataContext holds any other type.
    /// </summary>
    private CloudSharedParametersViewModel ViewModel => (CloudSharedParametersViewModel)DataContext;

    public CloudSharedParametersView(Window parentWindow, bool isFamilyDocument)
    {
        InitializeComponent();

        // Family documents get a fixed 610 width that is also the minimum, so the user cannot
        // shrink the window below it.
        if (isFamilyDocument)
        {
            this.Width = this.MinWidth = 610;
        }

        // Without a parent window, the helper attaches the window to Revit instead.
        if (parentWindow == null)
        {
            RevitParentWindow.SetRevitAsParent(this);
        }
        else
        {
            this.Owner = parentWindow;
        }

        this.Loaded += CloudSharedParameterView_Loaded;
        this.Closing += CloudSharedParameterView_Closing;

        // Placement is restored under the "Family" key for family documents and under the default
        // key otherwise.
        UIUtils.ApplyWindowSizeAndLocation(this, isFamilyDocument ? "Family" : null);
    }

    /// <summary>
    /// Centers the window horizontally on the screen that holds it, in family documents only. M11
    /// converts device pixels to DIPs: at 150% scaling M11 ≈ 0.667, so a 2880-pixel working area
    /// becomes 1920. With WindowWidth 610, Left = (1920 − 610) / 2 = 655. Only the 600 fallback is
    /// scaled; the view model's width is used as is.
    /// </summary>
    private void PositionWindowToScreenCenter()
    {
        if (ViewModel?.IsFamilyDocument == true)
        {
            var targetScreen = WinForms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle);

            if (targetScreen != null)
            {
                var source = PresentationSource.FromVisual(this);
                // Without a composition target the scale factor is 1, so widths are taken as
                // pixels.
                double? dpiScaleFactor = source?.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice.M11 : 1;
                var screenBounds = targetScreen.WorkingArea;
                int fullScreenWidth = (int)Math.Floor(screenBounds.Width * dpiScaleFactor.Value);
                this.Left = (fullScreenWidth - (ViewModel?.WindowWidth ?? 600 * dpiScaleFactor.Value)) / 2;
            }
        }
    }

    public SelectionMode CloudListSelectionMode => SelectionMode.Extended;

    private void CloudSharedParameterView_Loaded(object sender, RoutedEventArgs e)
    {
        RevitParentWindow.HideMinimizeMaximizeButton(this, false);
        // Unsubscribes at once so the setup below runs only on the first load.
        this.Loaded -= CloudSharedParameterView_Loaded;

        // Non-family windows re-apply their stored placement after load; family windows keep the
        // placement set in the constructor.
        if (ViewModel?.IsFamilyDocument != true)
        {
            UIUtils.ApplyWindowSizeAndLocation(this);
        }

        AddCloudSharedParameterMenuOptions();
        // Clears the dirty flag after the menu is built, so setup does not count as a user edit.
        ViewModel?.ResetIsDirty();
    }

    private void CloudSharedParameterView_Closing(object sender, CancelEventArgs e)
    {
        ViewModel?.ResetIsDirtyForAllEditedProperties();

        double windowWidthToStore = 0;

        // Don't store window size and location for Family document
        if (ViewModel?.IsFamilyDocument != true)
            UIUtils.StoreWindowSizeAndLocation(this, windowWidthToStore);

        // Detaches both handlers so a closed window does not run them again.
        Closing -= CloudSharedParameterView_Closing;
        this.Loaded -= CloudSharedParameterView_Loaded;
    }

    /// <summary>
    /// Converts the scroll position into item indexes and tells the async data provider how far the
    /// user has scrolled. Nothing happens in preview mode, before the list is loaded, or when the
    /// list is empty.
    /// </summary>
    private void sharedParametersListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        if (ViewModel.IsPreview || !sharedParametersListbox.IsLoaded)
            return;

        if (!(sharedParametersListbox.Items?.Count > 0))
            return;

        double visibleRowCount;
        double firstVisibleIndex;

        // With item scrolling, the viewport and offset are already counted in items. With pixel
        // scrolling they are divided by the measured item height.
        if ((ScrollUnit)sharedParametersListbox.GetValue(VirtualizingPanel.ScrollUnitProperty) == ScrollUnit.Item)
        {
            visibleRowCount = e.ViewportHeight;
            firstVisibleIndex = (int)e.VerticalOffset;
        }
        else
        {
            visibleRowCount = e.ViewportHeight / ITEM_HEIGHT;
            // The int cast applies to VerticalOffset before the division, so the index can be
            // fractional. With ViewportHeight 405, VerticalOffset 270 and ITEM_HEIGHT 27, this
            // gives 15 visible rows starting at index 10.
            firstVisibleIndex = (int)e.VerticalOffset / ITEM_HEIGHT;
        }

        // set last used index to reset batch filter index.
        // As the view is scrolled the startBatchIndex is reduced and / or increased in the async data provider
        // By setting last used index here we avoid unnecessary api calls
        if (ViewModel != null && ViewModel.AsyncDataProvider.HasMoreData && visibleRowCount > 0)
        {
            // Both parts are truncated before adding, so the example above gives 10 + 15 = 25.
            int lastVisibleIndex = (int)firstVisibleIndex + (int)visibleRowCount;
            // The threshold is crossed when the last visible row passes Count minus
            // FetchThreashold. With 30 items and a threshold of 10, 25 > 20 is true.
            bool isThresholdCrossed = lastVisibleIndex > ((e.Source as ListBox).Items.Count) - ViewModel.AsyncDataProvider.Options.FetchThreashold;
            ViewModel.AsyncDataProvider.LastUsedIndex(lastVisibleIndex, isThresholdCrossed);
        }
    }

    /// <summary>
    /// Double-clicking a preview item runs the download command only when it can execute.
    /// </summary>
    private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (ViewModel?.DownloadSharedParameterInProjectCommand?.CanExecute(null) == true)
        {
            ViewModel.DownloadSharedParameterInProjectCommand.Execute(null);
        }
    }

    public Window GetWindow() => this;

    /// <summary>
    /// Builds three sort entries that share one command and differ by CommandParam 0, 1 and 2, then
    /// a separator and the hide-in-project toggle. Checked states bind to view model properties,
    /// with name sort checked initially. The list replaces the filter control's menu and is also
    /// returned. With no view model, an empty list is returned and the control is left untouched.
    /// </summary>
    private List<MenuItemMetaData> AddCloudSharedParameterMenuOptions()
    {
        List<MenuItemMetaData> result = new();

        if (ViewModel != null)
        {
            result.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
                Command = ViewModel.SortByFilterOptionCommand,
                CommandParam = 0,
                IsCheckable = true,
                IsChecked = true,
                DataContext = ViewModel,
                DataBindingPath = nameof(ViewModel.IsSortByName),
            });

            result.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
                Command = ViewModel.SortByFilterOptionCommand,
                CommandParam = 1,
                IsCheckable = true,
                DataContext = ViewModel,
                DataBindingPath = nameof(ViewModel.IsSortByAuthor),
            });

            result.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
                Command = ViewModel.SortByFilterOptionCommand,
                CommandParam = 2,
                IsCheckable = true,
                DataContext = ViewModel,
                DataBindingPath= nameof(ViewModel.IsSortByCreatedDate),
            });

            result.Add(new MenuItemMetaData() { IsSeparator = true });

            result.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option,
                Command = ViewModel.FilterForHideProjectPropertiesCommand,
                IsCheckable = true,
                DataContext = ViewModel,
                DataBindingPath = nameof(ViewModel.HideSharedParametersInProject),
            });

            cloudSharedParameterFilterOptions.MenuItemMetaDataList = result;
        }

        return result;
    }

    /// <summary>
    /// Rebuilds the whole menu: the base sort options, a separator, then each unit option whose
    /// flag is true and whose caption is not already in the control's list. The separator is added
    /// even if no unit option follows.
    /// </summary>
    public void AddUnitFilters(bool addGenetic, bool addMetric, bool addImperial)
    {
        if (ViewModel == null)
            return;

        var menuOptions = new List<MenuItemMetaData>();
        // This call also reassigns the control's menu to the fresh base list, so the caption
        // checks below look at that list.
        menuOptions.AddRange(AddCloudSharedParameterMenuOptions());
        menuOptions.Add(new MenuItemMetaData() { IsSeparator = true });

        if (addGenetic && cloudSharedParameterFilterOptions?.MenuItemMetaDataList?.
                Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option)) != true)
        {
            menuOptions.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option,
                Command = ViewModel.FilterForGenericPatternCommand,
                IsChecked = ViewModel.IsIncludeGenericSharedParameters,
                IsCheckable = true,
                DataContext = ViewModel,
                DataBindingPath = nameof(ViewModel.IsIncludeGenericSharedParameters)
            });
        }

        if (addMetric && cloudSharedParameterFilterOptions?.MenuItemMetaDataList?.
                Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option)) != true)
        {
            menuOptions.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option,
                Command = ViewModel.FilterForMetricPatternCommand,
                IsCheckable = true,
                DataContext = ViewModel,
                DataBindingPath = nameof(ViewModel.IsIncludeMetricSharedParameters)
            });
        }

        if (addImperial && cloudSharedParameterFilterOptions?.MenuItemMetaDataList?.
                Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option)) != true)
        {
            menuOptions.Add(new MenuItemMetaData()
            {
                Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option,
                Command = ViewModel.FilterForImperialPatternCommand,
                IsChecked = ViewModel.IsIncludeImperialSharedParameters,
                IsCheckable = true,
                DataContext = ViewModel,
                DataBindingPath = nameof(ViewModel.IsIncludeImperialSharedParameters)
            });
        }

        // Replaces the control's menu outright; earlier entries are not merged.
        cloudSharedParameterFilterOptions.MenuItemMetaDataList = menuOptions;
    }

    private void sharedParametersListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ViewModel != null)
        {
            // IsSelectionChanging is true only while the view model handles the new selection, and
            // is reset to false afterwards.
            ViewModel.IsSelectionChanging = true;
            ViewModel.HandleSharedParameterSelectionChanged();
            ViewModel.IsSelectionChanging = false;
        }
    }

    /// <summary>
    /// Check / uncheck event handler for discipline checkbox
    /// </summary>
    private void DisciplineCheckBox_Checked(object sender, RoutedEventArgs e)
    {
        HandleDisciplineChanged();
    }

    /// <summary>
    /// Check / uncheck event handler for discipline checkbox
    /// </summary>
    private void DisciplineCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        HandleDisciplineChanged();
    }

    /// <summary>
    /// Shared by both discipline checkbox events; nothing happens without a view model.
    /// </summary>
    private void HandleDisciplineChanged()
    {
        if (ViewModel != null)
        {
            ViewModel.HandleDisciplineChanged();
        }
    }    

    /// <summary>
    /// Check / uncheck event handler for category checkbox
    /// </summary>
    private void Category_Unchecked(object sender, RoutedEventArgs e)
    {
        HandleCategorySelectionChange(sender, e);
    }

    /// <summary>
    /// Check / uncheck event handler for category checkbox
    /// </summary>
    private void Category_Checked(object sender, RoutedEventArgs e)
    {
        HandleCategorySelectionChange(sender, e);
    }

    /// <summary>
    /// Check / uncheck event handler for category checkbox
    /// </summary>
    public void HandleCategorySelectionChange(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            ViewModel.HandleCategorySelectionChange(sender);
            // Marks the routed event handled only when a view model processed it, which stops it
            // from bubbling to parent elements.
            e.Handled = true;
        }
    }

    private void groupComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Changing the group selection only flags the view model as dirty.
        ViewModel?.SetIsDirty();
    }
}
