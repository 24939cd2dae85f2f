namespace Soap.SignalR.Dev
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Newtonsoft.Json.Linq;
    using Soap.Models;

    /// <summary>
    /// Window of the activity monitor: the activities its listener receives (its DataContext's
    /// ActivityList, one a line) above the connection manager's log. Closing it drops the listener.
    /// </summary>
    public class SignalRMonitorView : Window
    {
        public SignalRMonitorView(SignalListener listener)
        {
            Title = "SignalR Monitor";
            Width = 600;
            Height = 400;
            var activities = new ListBox { DisplayMemberPath = nameof(ActivityFeed.DisplayText) };
            activities.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SignalRMonitorViewModel.ActivityList)));
            var panel = new UniformGrid { Rows = 2 };
            panel.Children.Add(activities);
            panel.Children.Add(new ListBox { ItemsSource = SignalRConnectionManager.Instance.LogList });
            Content = panel;
            if (listener == null)
                return;
            listener.SignalRDataReceived += (message, ot, isSimulated) =>
            {
                var activity = (message?.Data as JObject)?.ToObject<ActivityFeed>() ?? message?.Data as ActivityFeed;
                if (activity != null)
                    Dispatcher.Invoke(() => (DataContext as SignalRMonitorViewModel)?.ActivityList.Add(activity));
            };
            Closed += (sender, e) => listener.Dispose();
        }
    }
}
