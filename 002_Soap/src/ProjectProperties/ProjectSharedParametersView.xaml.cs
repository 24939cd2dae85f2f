/*
 * Code-behind for a WPF window that lists shared parameters and passes the user's input to a
 * ProjectSharedParametersViewModel taken from the window's DataContext. The constructor picks the
 * owner window, subscribes to lifecycle and key events and applies stored size and location, using
 * a separate "Family" setting for family documents. Loaded and Closing each unsubscribe
 * themselves, reset the view model's dirty tracking and, outside family documents, restore or save
 * the window geometry. Each time the DataContext changes, the filter dropdown menu is rebuilt
 * against the new view model. Other handlers check for a view model and then call the matching
 * command or view-model method.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.CloudProperties;
using System.Windows.Forms;
using System.Drawing;
using System;
using MenuItemMetaData = Soap.CustomControls.MenuItemMetaData;

namespace Soap.ProjectProperties
{
    public partial class ProjectSharedParametersView : Window, IAssociatedWindow
    {
        #region variables
        private const double CategoryGroup_Width = 320;
        private const double FixedWindowExpandedMinWidth = 930;
        /// <summary>
        /// Passes reads and writes straight through to the window's own DataContext, so code that
        /// only sees IAssociatedWindow can set the view model.
        /// </summary>
        object IAssociatedWindow.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion

        #region constructors
        public ProjectSharedParametersView(Window parentWindow, bool isFamilyDocument)
        {
            InitializeComponent();

            // set the window width & Height
            if (isFamilyDocument)
            {
                // Width and MinWidth get the same value, so a family window opens at 610 and can't
                // be shrunk below it; saved geometry applied at the end of the constructor may
                // still change Width.
                Width = MinWidth = 610;
            }

            if (parentWindow == null)
            {
                // With no parent WPF window, ownership comes from
                // RevitParentWindow.SetRevitAsParent instead of Owner.
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                Owner = parentWindow;
            }

            // Registering to control events
            Loaded += ProjectSharedParametersView_Loaded;
            Closing += ProjectSharedParametersView_Closing;
            this.KeyUp += ProjectSharedParametersView_KeyUp;
            DataContextChanged += ProjectSharedParametersView_DataContextChanged;

            // Set the window size and position from the config file
            UIUtils.ApplyWindowSizeAndLocation(this, isFamilyDocument ? "Family" : null);
        }

        /// <summary>
        /// Sets only Left; Top is left unchanged. Example at 125% scaling, where M11 is 0.8: a
        /// 1920-pixel working area becomes 1536 units, and a WindowWidth of 800 gives Left = (1536
        /// - 800) / 2 = 368.
        /// </summary>
        private void PositionWindowToScreenCenter()
        {
            // Center the floating window on screen only for families window
            if (ViewModel?.IsFamilyDocument == true)
            {
                Screen screen = Screen.FromHandle(new WindowInteropHelper(this).Handle);
                if (screen != null)
                {
                    // Get DPI scale factor
                    var source = PresentationSource.FromVisual(this);
                    // TransformFromDevice.M11 turns physical pixels into device-independent units;
                    // 1.0 is used when the window has no presentation source yet.
                    double dpiScaleX = source?.CompositionTarget != null ?
                        source.CompositionTarget.TransformFromDevice.M11 : 1.0;

                    // Get working area in physical pixels
                    Rectangle workingArea = screen.WorkingArea;
                    // Screen.WorkingArea is in physical pixels, so it is scaled to match the units
                    // of WPF's Left and Width.
                    int workingScreenWidth = (int)Math.Floor(workingArea.Width * dpiScaleX);

                    Left = (workingScreenWidth - (ViewModel?.WindowWidth ?? (600 * dpiScaleX))) / 2;
                }
            }
        }

        /// <summary>
        /// A null DataContext yields null, which is why the handlers test ViewModel before use; a
        /// DataContext of another type makes this cast throw.
        /// </summary>
        private ProjectSharedParametersViewModel ViewModel => (ProjectSharedParametersViewModel)DataContext;
        #endregion

        #region event handlers
        /// <summary>
        /// Runs only once because it unsubscribes itself. Family windows keep the geometry set in
        /// the constructor; other windows apply the stored geometry again.
        /// </summary>
        private void ProjectSharedParametersView_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this);

            // remove event handlers 
            Loaded -= ProjectSharedParametersView_Loaded;

            // Position window on screen
            if (ViewModel?.IsFamilyDocument != true)
            {
                UIUtils.ApplyWindowSizeAndLocation(this, null);
            }

            // Clears the dirty flag so that changes made while the window was being filled don't
            // count as user edits.
            ViewModel?.ResetIsDirty();
        }

        private void ProjectSharedParametersView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Dirty state is cleared for every edited property whether or not the close goes
            // ahead; the handler never sets e.Cancel.
            ViewModel ?.ResetIsDirtyForAllEditedProperties();

            // A zero extra-column width is passed, so the saved size covers the window alone.
            var extraPanelColumnWidth = 0d;

            // Geometry is saved only for non-family windows.
            if (ViewModel?.IsFamilyDocument != true)
            {
                UIUtils.StoreWindowSizeAndLocation(this, extraPanelColumnWidth);
            }

            // Remove event handlers
            this.Closing -= ProjectSharedParametersView_Closing;
            Loaded -= ProjectSharedParametersView_Loaded;
        }

        /// <summary>
        /// Delete runs the delete command and F2 runs the rename command, each only when
        /// CanExecute(null) is true.
        /// </summary>
        private void ProjectSharedParametersView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (ViewModel != null)
            {
                // execute command Delete Shared parameter if DELETE key pressed
                if (e.Key == Key.Delete)
                {
                    if (ViewModel.DeleteSharedParameterCommand?.CanExecute(null) == true)
                    {

                        ViewModel.DeleteSharedParameterCommand.Execute(null);
                    }
                }
                // execute command Rename Shared parameter if F2 key pressed
                else if (e.Key == Key.F2)
                {
                    if (ViewModel.RenameSharedParameterCommand?.CanExecute(null) == true)
                    {

                        ViewModel.RenameSharedParameterCommand.Execute(null);
                    }
                }
                // Marks every key-up as handled once a view model exists, not only Delete and F2.
                e.Handled = true;
            }
        }

        /// <summary>
        /// A double-click on a property preview starts upload or sync, but only when that command
        /// exists and can run.
        /// </summary>
        private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // invoke the needed command on double click - upload or sync shared parameter
            if (ViewModel?.UploadOrSyncSharedParametersCommand?.CanExecute(null) == true)
            {
                ViewModel.UploadOrSyncSharedParametersCommand.Execute(null);
            }
        }

        /// <summary>
        /// Rebuilds the filter menu options when the data context changes
        /// </summary>
        private void ProjectSharedParametersView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AddSharedParameterMenuOptions();
        }

        #endregion

        #region private functions

        /// <summary>
        /// Adds options to the shared parameter dropdown menu button
        /// </summary>
        private void AddSharedParameterMenuOptions()
        {
            // Without a view model there is nothing to bind to, so the menu is left as it was.
            if (ViewModel != null)
            {
                // The three sort items share SetSortByOptionsCommand and differ only by their
                // SortPropertiesBy value, cast to int. Their DataBindingPath keeps each check mark
                // tied to the matching IsSortBy property.
                List<MenuItemMetaData> menuOptions = new List<MenuItemMetaData>();

                // sort by options
                menuOptions.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
                    Command = ViewModel.SetSortByOptionsCommand,
                    CommandParam = (int)SortPropertiesBy.Name,
                    IsCheckable = true,
                    IsChecked = true,
                    DataContext = ViewModel,
                    DataBindingPath = nameof(ViewModel.IsSortByName)
                });
                menuOptions.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
                    Command = ViewModel.SetSortByOptionsCommand,
                    CommandParam = (int)SortPropertiesBy.Author,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = nameof(ViewModel.IsSortByAuthor)
                });
                menuOptions.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
                    Command = ViewModel.SetSortByOptionsCommand,
                    CommandParam = (int)SortPropertiesBy.Date,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = nameof(ViewModel.IsSortByDate)
                });
                // A separator puts the sort group apart from the show filters below it.
                menuOptions.Add(new MenuItemMetaData() { IsSeparator = true });

                // show options
                menuOptions.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
                    Command = ViewModel.HideCloudPropertiesCommand,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = nameof(ViewModel.HideSharedParametersInCloud)
                });

                // Add ShowOnlyOutOfSyncProperties MenuItem Meta Data
                menuOptions.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.FilterMenu_ShowOnly_OutOfSync_Properties,
                    Command = ViewModel.ApplyShowOnlyOutOfSyncPropertiesFilterCommand,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = nameof(ViewModel.ShowOnlyOutOfSyncProperties)
                });

                // Assigning a whole new list replaces the old items, so repeated DataContext
                // changes don't add duplicate entries.
                sharedParameterFilterOptions.MenuItemMetaDataList = menuOptions;
            }
        }

        #endregion

        /// <summary>
        /// Implements the IAssociatedWindow.GetWindow() method.
        /// </summary>
        public Window GetWindow()
        {
            return this;
        }

        /// <summary>
        /// IsSelectionChanging is true only while HandleSharedParameterSelectionChanged runs, so
        /// view-model code called during that time can tell the change came from the list
        /// selection.
        /// </summary>
        private void sharedParametersListbox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.IsSelectionChanging = true;
                ViewModel.HandleSharedParameterSelectionChanged();
                ViewModel.IsSelectionChanging = false;
            }
        }

        /// <summary>
        /// Checking and unchecking both go to the same handler; the view model reads the new state
        /// itself.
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
            HandleCategorySelectionChange(sender, e);
        }

        private void Category_Checked(object sender, RoutedEventArgs e)
        {
            HandleCategorySelectionChange(sender, e);
        }

        /// <summary>
        /// e.Handled is set only when a view model exists, so a category check stops bubbling to
        /// the tree view's expand and collapse handling only when the view model has handled it.
        /// </summary>
        public void HandleCategorySelectionChange(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.HandleCategorySelectionChange(sender);
                e.Handled = true;   // Stop the tree view expand/collapse
            }
        }

        /// <summary>
        /// Any change of group marks the view model dirty; the selected value is never examined
        /// here.
        /// </summary>
        private void groupComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ViewModel?.SetIsDirty();
        }
    }
}
