/*
 * Code-behind for the label manager window, routing key, tree, hyperlink and popup events to the
 * LabelManagerViewModel set as its DataContext. Enter either dismisses the add-label popup or
 * closes the window. Tree selection keeps at most one of SelectedLabelCategory and SelectedLabel
 * set on the view model. Hyperlink clicks toggle a category's expanded values, and clicking an
 * uncategorized label in the popup moves it to the selected category through a view-model command.
 */
using Soap.CustomControls;
using Soap.Extensions;
using Soap.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Soap.Labels.UI
{
    /// <summary>
    /// Interaction logic for LabelManagerView.xaml
    /// </summary>
    public partial class LabelManagerView : ExtendedWindow
    {
        public LabelManagerView() : base(null, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handled in the preview phase, so this window sees Enter before its focused children do.
        /// </summary>
        private void SoapWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var viewModel = DataContext as LabelManagerViewModel;
                if (viewModel != null)
                {
                    // If the add-label popup is open, Enter only closes it and is marked handled,
                    // so the window stays open.
                    if (viewModel.AddNewLabelFromLabelListOfCategoryViewPopupOpen)
                    {
                        viewModel.AddNewLabelFromLabelListOfCategoryViewPopupOpen = false;
                        e.Handled = true;
                        return;
                    }
                }
                // This also runs when DataContext is not a LabelManagerViewModel.
                CloseWindow(true);
            }
        }

        /// <summary>
        /// Selecting a category clears the selected label, and selecting a label clears the
        /// category.
        /// </summary>
        private void ProjectLabelCatTreeview_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LabelManagerViewModel viewModel = (LabelManagerViewModel)DataContext;
            if (viewModel == null) return;

            var obj = e.NewValue;
            // A category's IsSharedParameter flag is copied before the category itself is
            // assigned.
            if (obj is Models.LabelCategory selectedLabelCategory)
            {
                Dispatcher.Invoke(() =>
                {
                    viewModel.SelectedLabelCategoryIsSharedParameter = selectedLabelCategory.IsSharedParameter;
                    viewModel.SelectedLabelCategoryIsSharedParameter = viewModel.SelectedLabelCategoryIsSharedParameter;
                    viewModel.SelectedLabelCategory = selectedLabelCategory;
                    viewModel.SelectedLabelCategory = viewModel.SelectedLabelCategory;
                    viewModel.SelectedLabel = null;
                });
            }
            else if (obj is Models.Label selectedLabel)
            {
                // A label with a null or empty Guid changes nothing, so the previous selection is
                // kept.
                if (!string.IsNullOrEmpty(selectedLabel?.Guid))
                {
                    Dispatcher.Invoke(() =>
                    {
                        viewModel.SelectedLabelCategory = null;
                        viewModel.SelectedLabel = selectedLabel;
                        viewModel.SelectedLabel = viewModel.SelectedLabel;
                    });
                }
            }
        }

        private void MoreLessHyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink hyperlink)
            {
                // Only MoreLabel items with a parent category toggle anything; the click flips
                // that category's IsExpandedForValues.
                if (hyperlink.DataContext is Models.MoreLabel moreLabel && moreLabel.ParentLabelCategory != null)
                {
                    moreLabel.ParentLabelCategory.IsExpandedForValues = !moreLabel.ParentLabelCategory.IsExpandedForValues;
                }
            }
        }

        /// <summary>
        /// Only fires for a StackPanel bound to a Label.
        /// </summary>
        private void uncategorizedLabelStackpanelForAddNewLabelPopup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var stackPanel = sender as StackPanel;
            if (stackPanel?.DataContext is Models.Label label)
            {
                LabelManagerViewModel viewModel = (LabelManagerViewModel)DataContext;
                if (viewModel != null)
                {
                    // The popup is closed before the move command runs, and the clicked label is
                    // passed as the command parameter.
                    viewModel.AddNewLabelFromLabelListOfCategoryViewPopupOpen = false;
                    viewModel.MoveSelectedUncategorizedLabelToSelectedCategoryCommand.Execute(label);
                }
            }
        }
    }
}
