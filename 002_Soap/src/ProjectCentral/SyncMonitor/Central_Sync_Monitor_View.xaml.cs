/*
 * Code-behind for the sync monitor accordion item. It fixes the non-scrolling content height at 30
 * and passes the list's selected items to the view model each time the selection changes.
 */
using System.Windows;

namespace Soap.ProjectCentral.SyncMonitor
{
    /// <summary>
    /// Interaction logic for Sync_Monitor.xaml
    /// </summary>
    public partial class CentralSyncMonitorView : AccordionItemView
    {
        public CentralSyncMonitorView()
        {
            InitializeComponent();
            NonScrollingContentHeight = 30;
        }

        private void syncMonitorRecordsList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skipped when the DataContext is not a CentralSyncMonitorViewModel, so selection is
            // lost until one is set.
            if (DataContext is CentralSyncMonitorViewModel viewModel)
                viewModel.SelectedSyncMonitorRecords = syncMonitorRecordsList.SelectedItems;
        }
    }
}
