/*
 * Code-behind for a WPF window that browses cloud fill patterns, with its view model taken from
 * the DataContext. On first load it builds a filter menu of three sort choices and a
 * hide-in-project toggle, and AddUnitFilters later rebuilds that menu with optional unit filters
 * appended. Scroll events work out the last visible row and report it to the view model's async
 * data provider, which fetches further pages. Search keys, the clear button, Delete, F2 and
 * double-click each call into the view model, mostly through commands checked with CanExecute
 * first.
 */
using Soap.CustomControls;
using Soap.Properties;
using Soap.Utils;
using Soap.Windows;
using Soap.Revit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CloudProperties
{
   /// <summary>
   /// Interaction logic for CloudFillPatternsView.xaml
   /// </summary>
   public partial class CloudFillPatternsView : SoapWindow, ICloudFilterExplorerView
   {
      /// <summary>
      /// Cached row height for the scroll math, refreshed by ITEM_HEIGHT on each of its first ten
      /// reads.
      /// </summary>
      double? item_height = null;
      int itemHeightQueryCount = 0;
      public CloudFillPatternsView(Window parentWindow) : base(parentWindow, false, true, true)
      {
         InitializeComponent();
         Loaded += CloudFillPatternsView_Loaded;
      }

      void CloudFillPatternsView_Loaded(object sender, RoutedEventArgs e)
      {
         // Built once; a preview has built it already, with the unit filters of its patterns.
         Loaded -= CloudFillPatternsView_Loaded;
         // A DataContext that is not yet a CloudFillPatternsViewModel makes this comparison false,
         // so no menu is built in that case either.
         if (ViewModel?.IsPreview == false)
            AddFillPatternMenuOption();
      }

      /// <summary>
      /// Assigns the list to the filter control and also returns it so AddUnitFilters can extend
      /// it; with no view model the list stays empty and the control is left as it was.
      /// </summary>
      List<MenuItemMetaData> AddFillPatternMenuOption()
      {
         //add the filter menu
         var _filtermenu = new List<MenuItemMetaData>();
         if (ViewModel != null)
         {
            // All three sort items share one command and differ only by their SortPropertiesBy
            // value passed as an int; Name is the only one created already checked.
            _filtermenu.Add(new MenuItemMetaData
            {
               Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
               Command = ViewModel.SortByFilterOptionCommand,
               CommandParam = (int)SortPropertiesBy.Name,
               IsCheckable = true,
               IsChecked = true,
               DataContext = ViewModel,
               DataBindingPath = nameof(ViewModel.IsSortByName)
            });
            _filtermenu.Add(new MenuItemMetaData
            {
               Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
               Command = ViewModel.SortByFilterOptionCommand,
               CommandParam = (int)SortPropertiesBy.Author,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = nameof(ViewModel.IsSortByAuthor)
            });
            _filtermenu.Add(new MenuItemMetaData
            {
               Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
               Command = ViewModel.SortByFilterOptionCommand,
               CommandParam = (int)SortPropertiesBy.Date,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = nameof(ViewModel.IsSortByCreatedDate)
            });
            // Separates the sort choices from the hide-in-project toggle.
            _filtermenu.Add(new MenuItemMetaData
            {
               IsSeparator = true
            });
            _filtermenu.Add(new MenuItemMetaData
            {
               Caption = Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option,
               Command = ViewModel.FilterForHideProjectPropertiesCommand,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = nameof(ViewModel.HideFillPatternsInProject)
            });
            cloudFillPatternFilterOptions.MenuItemMetaDataList = _filtermenu;
         }

         return _filtermenu;
      }

      /// <summary>
      /// Rebuilds the whole menu as base items, a separator, then the requested unit items; with
      /// all three flags false the menu ends in that separator.
      /// </summary>
      public void AddUnitFilters(bool addGenetic, bool addMetric, bool addImperial)
      {
         if (ViewModel == null)
            return;

         //add the filter menu
         var _filtermenu = new List<MenuItemMetaData>();
         _filtermenu.AddRange(AddFillPatternMenuOption());
         _filtermenu.Add(new MenuItemMetaData { IsSeparator = true });

         // An item is added only if the control's list holds no item with the same caption; a null
         // control or list passes, since null != true.
         if (addGenetic)
            if (cloudFillPatternFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option)) != true)
            {
               _filtermenu.Add(new MenuItemMetaData
               {
                  Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option,
                  Command = ViewModel.FilterForGenericPatternCommand,
                  IsChecked = ViewModel.IsIncludeGenericFillPatterns,
                  IsCheckable = true,
                  DataContext = ViewModel,
                  DataBindingPath = nameof(ViewModel.IsIncludeGenericFillPatterns)
               });
            }

         if (addMetric)
            if (cloudFillPatternFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option)) != true)
            {
               // Unlike the generic and imperial items, this one sets no initial IsChecked from
               // the view model.
               _filtermenu.Add(new MenuItemMetaData
               {
                  Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option,
                  Command = ViewModel.FilterForMetricPatternCommand,
                  IsCheckable = true,
                  DataContext = ViewModel,
                  DataBindingPath = nameof(ViewModel.IsIncludeMetricFillPatterns)
               });
            }

         if (addImperial)
            if (cloudFillPatternFilterOptions?.MenuItemMetaDataList?.Any(x => string.Equals(x.Caption, Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option)) != true)
            {
               _filtermenu.Add(new MenuItemMetaData
               {
                  Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option,
                  Command = ViewModel.FilterForImperialPatternCommand,
                  IsChecked = ViewModel.IsIncludeImperialFillPatterns,
                  IsCheckable = true,
                  DataContext = ViewModel,
                  DataBindingPath = nameof(ViewModel.IsIncludeImperialFillPatterns)
               });
            }

         // Replaces the menu set by the call above with the extended list.
         cloudFillPatternFilterOptions.MenuItemMetaDataList = _filtermenu;
      }

      #region Properties

      /// <summary>
      /// Extended selection applies when the dialog is for download and sync or when there is no
      /// view model yet; otherwise a single row can be selected.
      /// </summary>
      public SelectionMode CloudListSelectionMode
      {
         get
         {
            return (ViewModel?.IsDialogForDownloadAndSync ?? true) ? SelectionMode.Extended : SelectionMode.Single;
         }
      }

      /// <summary>
      /// Null whenever DataContext is missing or of another type, which is why most callers use
      /// null-conditional access.
      /// </summary>
      public CloudFillPatternsViewModel ViewModel
      {
         get
         {
            return DataContext as CloudFillPatternsViewModel;
         }
      }
      #endregion Properties

      /// <summary>
      /// A preview image that fails to load is swapped for the window's PreviewPendingImage
      /// resource.
      /// </summary>
      void ImgMain_ImageFailed(object sender, ExceptionRoutedEventArgs e)
      {
         if (sender != null && sender is Image)
         {
            ((Image)sender).Source = (System.Windows.Media.ImageSource)Resources["PreviewPendingImage"];
         }
      }

      /// <summary>
      /// Runs only outside preview and once the list is loaded and holds rows, so the offsets below
      /// describe real items.
      /// </summary>
      void FillPatternsListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
      {
         if (!ViewModel.IsPreview && fillPatternsListbox.IsLoaded && fillPatternsListbox.Items?.Count > 0)
         {
            double containerViewport;
            double currentTopIndex;

            // if the listbox is virtualized per item
            if ((ScrollUnit)fillPatternsListbox.GetValue(VirtualizingPanel.ScrollUnitProperty) == ScrollUnit.Item)
            {
               containerViewport = e.ViewportHeight;
               currentTopIndex = (int)e.VerticalOffset;
            }
            else
            {
               containerViewport = e.ViewportHeight / ITEM_HEIGHT;
               // Only the offset is cast before the division, so the result can be fractional:
               // offset 850 over height 81 gives 10.49, later cut to 10 on the line that adds the
               // viewport.
               currentTopIndex = (int)e.VerticalOffset / ITEM_HEIGHT;
            }

            // A zero viewport would report a meaningless index, so paging is skipped until the
            // list has visible height.
            if (ViewModel?.AsyncDataProvider.HasMoreData == true && containerViewport > 0)
            {
               // Example in pixel mode: viewport 405 / 81 = 5 rows, top index 10, so the last
               // index is 15; with 20 items and a FetchThreashold of 6, 15 > 14 and the threshold
               // is reached.
               var currentLastIndex = (int)currentTopIndex + (int)containerViewport;
               var reachedThreashold = currentLastIndex > ((e.Source as ListBox).Items.Count - ViewModel.AsyncDataProvider.Options.FetchThreashold);
               ViewModel.AsyncDataProvider.LastUsedIndex(currentLastIndex, reachedThreashold);
            }
         }
      }

      /// <summary>
      /// Each of the first ten reads calls GetListboxItemHeight with 81 as its second argument;
      /// after that the tenth result is kept for good.
      /// </summary>
      double ITEM_HEIGHT
      {
         get
         {
            if (item_height == null || itemHeightQueryCount < 10)
            {
               itemHeightQueryCount++;
               item_height = UIUtils.GetListboxItemHeight(fillPatternsListbox, 81d);
            }
            return item_height.Value;
         }
      }


      /// <summary>
      /// Enter is always marked handled, but a blank search does not reload, so the current results
      /// stay; errors are shown in a dialog rather than thrown.
      /// </summary>
      void SearchControl_KeyDown(object sender, KeyEventArgs e)
      {
         try
         {
            if (e.Key == Key.Enter)
            {
               e.Handled = true;
               if (!string.IsNullOrWhiteSpace(ViewModel?.SearchText))
                  ViewModel?.GetAsyncPagedFillPatternData();
            }
         }
         catch (Exception ex)
         {
            StringUtils.ShowGuardianExceptionDialog(ex);
         }
      }

      void Search_ClearButton_MouseDown(object sender, MouseButtonEventArgs e)
      {
         try
         {
            if (ViewModel != null)
            {
               // Clearing the text before the fetch makes the reload run with an empty search.
               ViewModel.SearchText = string.Empty;
               ViewModel?.GetAsyncPagedFillPatternData();
            }
         }
         catch (Exception ex)
         {
            StringUtils.ShowGuardianExceptionDialog(ex);
         }
      }

      /// <summary>
      /// Delete and F2 run the delete and rename commands with a null parameter only when
      /// CanExecute allows it.
      /// </summary>
      void Window_KeyUp(object sender, KeyEventArgs e)
      {
         if (ViewModel != null)
         {
            if (e.Key == Key.Delete)
            {
               if (ViewModel.DeleteFillPatternCommand?.CanExecute(null) == true)
                  ViewModel.DeleteFillPatternCommand.Execute(null);
            }
            else if (e.Key == Key.F2)
            {
               if (ViewModel.RenameFillPatternCommand?.CanExecute(null) == true)
                  ViewModel.RenameFillPatternCommand.Execute(null);
            }
            // Every key release is marked handled while a view model exists, not only Delete and
            // F2.
            e.Handled = true;
         }
      }

      /// <summary>
      /// Double-clicking a preview item downloads it into the project when the command allows it,
      /// the same guard used for the key commands.
      /// </summary>
      void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         if (ViewModel?.DownloadFillPatternInToProjectCommand?.CanExecute(null) == true)
            ViewModel.DownloadFillPatternInToProjectCommand.Execute(null);
      }
   }
}
