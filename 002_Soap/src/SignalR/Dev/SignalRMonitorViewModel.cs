namespace Soap.SignalR.Dev
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using Soap.Models;

    /// <summary>
    /// View model for the activity monitor window; the window binds to ActivityList through its
    /// DataContext.
    /// </summary>
    public class SignalRMonitorViewModel
    {

        /// <summary>
        /// Gets or sets the activity list.
        /// </summary>
        public ObservableCollection<ActivityFeed> ActivityList { get; set; } = new ObservableCollection<ActivityFeed>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalRMonitorViewModel"/> class.
        /// </summary>
        public SignalRMonitorViewModel()
        {
            ActivityList = new ObservableCollection<ActivityFeed>();
        }

        /// <summary>
        /// Gets or sets the demo listener.
        /// </summary>
        /// <value>The demo listener.</value>
        public SignalListener DemoListener { get; set; }

        /// <summary>
        /// Shows the monitor.
        /// </summary>
        public static void ShowMonitor()
        {
            var vm = new SignalRMonitorViewModel { DemoListener = SignalListener.Create("SignalRMonitor", Soap.Utils.OperationTracker.NewEntry()) };
            // The view shows what the listener receives and gets this view model as DataContext.
            var currentWindow = new SignalRMonitorView(vm.DemoListener)
            {
                DataContext = vm
            };
            currentWindow.Show();
        }
    }
}
