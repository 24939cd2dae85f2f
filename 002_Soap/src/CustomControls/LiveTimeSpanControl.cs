using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Soap.CustomControls
{
    /// <summary>
    /// Shows the time left until ToValue as m:ss and counts it down each second, stopping at 0:00.
    /// </summary>
    public class LiveTimeSpanControl : TextBlock
    {
        private readonly DispatcherTimer _timer;

        public static readonly DependencyProperty ToValueProperty =
            DependencyProperty.Register(nameof(ToValue), typeof(DateTime?), typeof(LiveTimeSpanControl), new PropertyMetadata(null, OnToValueChanged));

        public DateTime? ToValue
        {
            get => (DateTime?)GetValue(ToValueProperty);
            set => SetValue(ToValueProperty, value);
        }

        public LiveTimeSpanControl()
        {
            _timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += (s, e) => UpdateText();
            Unloaded += (s, e) => _timer.Stop();
        }

        private static void OnToValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LiveTimeSpanControl control)
            {
                control.UpdateText();
            }
        }

        private void UpdateText()
        {
            if (ToValue == null)
            {
                _timer.Stop();
                Text = string.Empty;
                return;
            }

            var left = ToValue.Value - DateTime.Now;
            if (left <= TimeSpan.Zero)
            {
                _timer.Stop();
                left = TimeSpan.Zero;
            }
            else if (!_timer.IsEnabled)
            {
                _timer.Start();
            }

            // Rounded up, so 59.4 s left shows 1:00 until a full second has passed.
            var seconds = (int)Math.Ceiling(left.TotalSeconds);
            Text = $"{seconds / 60}:{seconds % 60:00}";
        }
    }
}
