/*
 * Code-behind for a dialog window that syncs to an existing property. Once the window loads, it
 * reads its view model from DataContext, widens the width cap for pattern-field properties, and
 * builds the filter menu. The menu entries are created as metadata bound to that view model and
 * handed to the syncToExistingPropertyFilterOptions control in one list.
 */
using System.Collections.Generic;
using System.Windows;
using MelreNix.Model;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    public partial class SyncToExistingPropertyDialogView : SoapWindow
    {
        public SyncToExistingPropertyDialogView(Window parentWindow)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            // The setup waits for Loaded, so it reads DataContext as it stands when the window
            // loads, not as it stood in the constructor.
            Loaded += SyncToExistingPropertyDialogView_Loaded;
        }

        private void SyncToExistingPropertyDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the setup run only once, so a later Loaded event won't
            // build a second menu list.
            Loaded -= SyncToExistingPropertyDialogView_Loaded;

            // PropertyType is read through the IPropertyBaseItem cast of the view model's primary
            // item.
            var propertyType = ((IPropertyBaseItem)ViewModel.PrimaryPropertyItem).PropertyType;
            // Only these two pattern-field types raise MaxWidth to 900; for any other type this
            // handler leaves MaxWidth as it is.
            if (propertyType == PropertyType.PatternField ||
                propertyType == PropertyType.PatternFieldUnitlessMeasure)
                MaxWidth = 900;

            AddFilterMenuOptions();
        }

        /// <summary>
        /// The as-cast is done again on each access and gives null when DataContext is unset or of
        /// another type.
        /// </summary>
        private SyncToExistingPropertyDialogViewModel ViewModel => DataContext as SyncToExistingPropertyDialogViewModel;

        private void AddFilterMenuOptions()
        {
            // When the view model is null, no menu metadata is assigned and the filter control
            // keeps what it had.
            if (ViewModel != null)
            {
                var menuItemMetaDataList = new List<MenuItemMetaData>();

                // All three sort entries share one command, and CommandParam tells the sort keys
                // apart: 0 for name, 1 for author, 2 for date. Name is the only entry marked
                // checked at the start.
                menuItemMetaDataList.Add(new MenuItemMetaData
                {
                    Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
                    Command = ViewModel.SortByFilterOptionCommand, 
                    CommandParam = 0,
                    IsCheckable = true,
                    IsChecked = true, 
                    DataContext = ViewModel, 
                    DataBindingPath = "IsSortByName"}
                );

                // The author and date sort options appear only for cloud properties. A project
                // property therefore gets three entries in all (name, separator, hide option),
                // while a cloud property gets nine.
                if (ViewModel.IsCloudProperty)
                {
                    menuItemMetaDataList.Add(new MenuItemMetaData
                    {
                        Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
                        Command = ViewModel.SortByFilterOptionCommand,
                        CommandParam = 1,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "IsSortByAuthor"
                    });
                }

                if (ViewModel.IsCloudProperty)
                {
                    menuItemMetaDataList.Add(new MenuItemMetaData
                    {
                        Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
                        Command = ViewModel.SortByFilterOptionCommand,
                        CommandParam = 2,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "IsSortByDate"
                    });
                }

                //Filter separator
                menuItemMetaDataList.Add(new MenuItemMetaData
                {
                    IsSeparator = true
                });

                // This entry has no CommandParam. Its caption depends on IsCloudProperty, and it
                // binds to HidePatterns either way.
                menuItemMetaDataList.Add(new MenuItemMetaData()
                {
                    Caption = ViewModel.IsCloudProperty ? Properties.Resources.CloudFillPatternsView_FilterMenu_HidePropertiesInProject_Option : Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
                    Command = ViewModel.FilterForHideProjectPropertiesCommand,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "HidePatterns"
                });

                //Unit filter options
                if (ViewModel.IsCloudProperty)
                {
                    //Unit filter separator
                    menuItemMetaDataList.Add(new MenuItemMetaData
                    {
                        IsSeparator = true
                    });

                    // Each unit option seeds IsChecked from the view model's current flag and also
                    // binds to that same flag by path.
                    menuItemMetaDataList.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_General_Option,
                        Command = ViewModel.FilterForGenericPatternCommand,
                        IsChecked = ViewModel.IsIncludeGeneralPatterns,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "IsIncludeGeneralPatterns"
                    });

                    menuItemMetaDataList.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Metric_Option,
                        Command = ViewModel.FilterForMetricPatternCommand,
                        IsChecked = ViewModel.IsIncludeMetricPatterns,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "IsIncludeMetricPatterns"
                    });

                    menuItemMetaDataList.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.FillPatternsView_FilterMenu_Unit_Imperial_Option,
                        Command = ViewModel.FilterForImperialPatternCommand,
                        IsChecked = ViewModel.IsIncludeImperialPatterns,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "IsIncludeImperialPatterns"
                    });
                }
                // The finished list is handed over in one assignment, after every entry has been
                // added.
                syncToExistingPropertyFilterOptions.MenuItemMetaDataList = menuItemMetaDataList;
            }
        }
    }
}
