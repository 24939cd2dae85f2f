/*
 * Hosts the projects view model in an extended window and connects keyboard shortcuts, row buttons
 * and closing to it. Loading sizes the window from the view model's dialog profile and then loads
 * the tabs. Enter first closes an open edit-labels or filter-labels popup; only when neither is
 * open does it clean up the label event aggregator and close the window. Ctrl+R stretches the
 * window to the current screen's working area and reloads the current tab. Closing is refused
 * while an opened project is being unregistered; otherwise it clears the mapset cache on cancel,
 * saves the size, unsubscribes the open-project feed and disposes the view model.
 */
using Soap.CustomControls;
using Soap.CustomControls.TreeListView;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CompanySettings
{
    public partial class ProjectsView1 : ExtendedWindow
    {
        public ProjectsViewModel ViewModel => this.DataContext as ProjectsViewModel;

        public ProjectsView1(Window parentWindow = null)
            : base(parentWindow, hideMinMaxButton: false, useSizeAndLocation: false)
        {
            InitializeComponent();
            // PreviewKeyDown tunnels from the window down, so the window sees Enter and Ctrl+R
            // before the focused control can handle them.
            this.PreviewKeyDown += ProjectsView_PreviewKeyDown;
        }

        protected override void SoapWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.SoapWindow_Loaded(sender, e);
            // Without a view model there is no profile to size from and no tabs to load.
            if (this.ViewModel == null) return;

            if (this.ViewModel.DialogProfile != null)
            {
                this.Height = this.ViewModel.DialogProfile.Height;
                this.Width = this.ViewModel.DialogProfile.Width;
            }
            this.ViewModel.LoadTabs();
        }

        private void ProjectsView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // An open popup takes priority, so Enter only closes it and leaves the window
                // open; edit-labels is checked first, so at most one popup closes per press.
                if (ViewModel != null && ViewModel.EditLabelsPopupViewModel != null && ViewModel.EditLabelsPopupViewModel.IsEditLabelsPopupOpen)
                {
                    ViewModel.EditLabelsPopupViewModel.PlacementTargetForEditLabelsPopup = null;
                    ViewModel.EditLabelsPopupViewModel.IsEditLabelsPopupOpen = false;
                }
                else if (ViewModel != null && ViewModel.FilterLabelsPopupViewModel != null && ViewModel.FilterLabelsPopupViewModel.IsFilterLabelsPopupOpen)
                {
                    ViewModel.FilterLabelsPopupViewModel.PlacementTargetForFilterLabelsPopup = null;
                    ViewModel.FilterLabelsPopupViewModel.IsFilterLabelsPopupOpen = false;
                }
                else
                {
                    if (this.DataContext is ProjectsViewModel viewmodel)
                    {
                        viewmodel.CleanupForLabelEventAggregrator();
                    }
                    // Reached only when neither label popup is open.
                    CloseWindow(true);
                }
            }

            // The modifier check is exact, so Ctrl+Shift+R or Ctrl+Alt+R does not trigger it.
            if (e.Key == Key.R && Keyboard.Modifiers == ModifierKeys.Control)
            {
                AutofitWindow();

                if (ViewModel != null && ViewModel.CurrentTab != null)
                {
                    ViewModel.CurrentTab.LoadItemsAsync(true, true);
                }
            }

        }

        private void AutofitWindow()
        {
            var source = PresentationSource.FromVisual(this);
            // TransformFromDevice.M11 is the horizontal device-to-independent scale, and it falls
            // back to 1 when no composition target is available. For example, a factor of 0.8 and
            // a working-area width of 1920 give a width of round((1920 - 8) * 0.8) = 1530.
            double pixelScalingFactor = source?.CompositionTarget != null ? source.CompositionTarget.TransformFromDevice.M11 : 1;

            // The gap is subtracted before scaling, so the window comes out slightly smaller than
            // the working area.
            double _closeGap = 8;
            var currentScreen = Soap.Utils.ScreenUtils.GetScreenFrom(this);
            if (currentScreen == null)
            {
                currentScreen = Soap.Utils.ScreenUtils.GetScreenFrom(this);
            }

            double maxHeight = Math.Round((currentScreen.WorkingArea.Height - _closeGap) * pixelScalingFactor);
            double maxWidth = Math.Round((currentScreen.WorkingArea.Width - _closeGap) * pixelScalingFactor);

            this.Height = maxHeight;
            this.Width = maxWidth;
            if (currentScreen != null)
            {
                // Centres the window on the scaled working area, offset by the screen's X and Y.
                // The top is raised further by topOffset.
                this.Left = (currentScreen.WorkingArea.Width * pixelScalingFactor) / 2 + currentScreen.WorkingArea.X * pixelScalingFactor - this.ActualWidth / 2;
                this.Top = (currentScreen.WorkingArea.Height * pixelScalingFactor) / 2 + currentScreen.WorkingArea.Y * pixelScalingFactor - this.Height / 2 - topOffset;
            }
        }

        protected override void SoapWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.ViewModel != null && this.ViewModel.UnregisterOpenedProjectInProcess == true)
            {
                e.Cancel = true;//prevent window from closing		        
                // Returning here skips the cache clearing, the size saving, the disposal and the
                // base closing logic, so everything stays intact while the close is refused.
                return;
            }
            if (this.DialogResult != true) //only clear when user cancels the window
            {
                Soap.SessionCaching.SessionLightCache.Instance.ClearMapsetIfNotUsedByProjectsAndNotADefault();
            }
            // Saved before the view model is disposed, because it is the view model that records
            // the profile.
            this.ViewModel?.SaveDialogProfile(this.Height, this.Width);
            Soap.CompanySettings.ProjectsFeed.ProjectFeedSignalR.Instance.UnsubscribeOpenProject(new Soap.Utils.OperationTracker());

            if (this.ViewModel != null)
            {
                this.ViewModel?.Dispose();
            }

            base.SoapWindow_Closing(sender, e);
        }

        private void notSavedInfoBanner_BannerClosed(object sender, RoutedEventArgs e)
        {
            notSavedInfoBanner.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A row's three dots open the dots menu for that row: the row is selected and becomes the
        /// menu's owner, each entry's visibility follows it, and entries that ask for it get
        /// themselves and the button as their command parameter.
        /// </summary>
        private void ThreeDotsButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button || button.ContextMenu == null || ViewModel?.CurrentTab == null) return;
            SelectRowOf(button);
            ViewModel.CurrentTab.ContextMenuOwnerItem = button.FindParentOfType<TreeListViewItem>();
            foreach (var option in ViewModel.DotsMenuOptions)
            {
                option.EvaluateVisibility();
                if (option.RequiredMenuItemMetaDataInCommandParameter) option.CommandParam = new List<object> { option, button };
            }
            // A context menu does not inherit the window's DataContext, so it is set explicitly;
            // this lets its entries bind to the view model's DotsMenuOptions.
            button.ContextMenu.DataContext = ViewModel;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// A row's "+" and its admin, config and mapping links act on the tab's selection; the
        /// click runs before their command, so it selects the row first.
        /// </summary>
        private void RowAction_Click(object sender, RoutedEventArgs e)
        {
            SelectRowOf(sender as DependencyObject);
        }

        /// <summary>
        /// Selects the row holding the element as a click on the row would, unless the row is
        /// already part of the selection (then a multi-selection stays as it is).
        /// </summary>
        private static void SelectRowOf(DependencyObject element)
        {
            var row = element?.FindParentOfType<TreeListViewItem>();
            // Rows whose data is not a GenericHierarchyItem, and items that are already selected,
            // are left alone.
            if (row?.DataContext is not GenericHierarchyItem item || item.IsSelected) return;
            // Clearing the flag first makes setting it to true a real change, so the selection is
            // raised even if the container was still marked selected while its item was not.
            row.IsSelected = false;
            row.IsSelected = true;
        }
    }
}
