/*
 * Window code-behind that shows the custom tab settings in a list box and hands its events to the
 * view model taken from DataContext. Loading is deferred to the Loaded event, a drag reorder asks
 * the view model to renumber its tabs, and the selection is passed on only when exactly one item
 * is selected.
 */
using Soap.CustomControls;
using Soap.Models;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Soap.CompanySettings.ProjectsFeed.ManageCustomTab
{
    public partial class CustomTabSettingManagerView : SoapWindow
    {
        public CustomTabSettingManagerView(Window parent) : base(parent, false, true, true, false, false, false, false)
        {
            InitializeComponent();

            // Data loads only once the window is shown; with no view model nothing is
            // loaded.
            Loaded += async (s, e) =>
            {
                var viewModel = ViewModel;
                if (viewModel != null)
                {
                    await viewModel.LoadDataAsync();
                }
            };
        }
        /// <summary>
        /// Null whenever DataContext is missing or of another type, so every caller checks it
        /// first.
        /// </summary>
        public CustomTabSettingManagerViewModel ViewModel => DataContext as CustomTabSettingManagerViewModel;
        public ListCollectionView ViewSource => manageFilterListBox.ItemsSource as ListCollectionView;

        private void ManageFilterListBox_ItemReordered(object sender, ItemReorderedEventArgs e)
        {
            // Runs after a drag reorder so the order numbers follow the list's new order.
            ViewModel?.UpdateOrderNumbersInMasterList();
        }

        private void CustomTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire before the list box has loaded; those are ignored.
            if (manageFilterListBox != null && manageFilterListBox.IsLoaded && ViewModel != null)
            {
                // An empty or multiple selection clears the selected setting, so at most one tab
                // is edited at a time.
                if (manageFilterListBox.SelectedItems.Count == 1)
                {
                    ViewModel.SelectedCustomTabSetting = manageFilterListBox.SelectedItems[0] as CustomTabSettings;
                }
                else
                {
                    ViewModel.SelectedCustomTabSetting = null;
                }
            }
        }
    }
}
