namespace Soap.SignalR.Dev
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Window of the activity monitor: the activities of its DataContext's ActivityList, one a
    /// line.
    /// </summary>
    public class SignalRMonitorView : Window
    {
        public SignalRMonitorView(SignalListener listener)
        {
            Title = "SignalR Monitor";
            Width = 600;
            Height = 400;
            var activities = new ListBox();
            activities.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SignalRMonitorViewModel.ActivityList)));
            Content = activities;
        }
    }
}
