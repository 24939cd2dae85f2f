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
            // Fixed 30-unit height kept for the part of the accordion item that does not scroll.
            NonScrollingContentHeight = 30;
        }
    }
}
