using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Soap.CustomControls
{
    /// <summary>
    /// A button for a long-running command. From the click until the command can execute again it
    /// shows IsWorkingMinString followed by a growing part of IsWorkingMaxString (one more
    /// character each PeriodInSeconds, then starting over), and its tooltip gives Prefix and the
    /// start time. Its own content comes back when the command is done.
    /// </summary>
    public class AsyncButton : Button
    {
        private DispatcherTimer _timer;
        private object _idleContent;
        private int _step;

        public static readonly DependencyProperty PrefixProperty =
            DependencyProperty.Register(nameof(Prefix), typeof(string), typeof(AsyncButton), new PropertyMetadata(null));

        public static readonly DependencyProperty PeriodInSecondsProperty =
            DependencyProperty.Register(nameof(PeriodInSeconds), typeof(double), typeof(AsyncButton), new PropertyMetadata(1d));

        public static readonly DependencyProperty IsWorkingMinStringProperty =
            DependencyProperty.Register(nameof(IsWorkingMinString), typeof(string), typeof(AsyncButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsWorkingMaxStringProperty =
            DependencyProperty.Register(nameof(IsWorkingMaxString), typeof(string), typeof(AsyncButton), new PropertyMetadata(null));

        public string Prefix
        {
            get => (string)GetValue(PrefixProperty);
            set => SetValue(PrefixProperty, value);
        }

        public double PeriodInSeconds
        {
            get => (double)GetValue(PeriodInSecondsProperty);
            set => SetValue(PeriodInSecondsProperty, value);
        }

        public string IsWorkingMinString
        {
            get => (string)GetValue(IsWorkingMinStringProperty);
            set => SetValue(IsWorkingMinStringProperty, value);
        }

        public string IsWorkingMaxString
        {
            get => (string)GetValue(IsWorkingMaxStringProperty);
            set => SetValue(IsWorkingMaxStringProperty, value);
        }

        public bool IsWorking => _timer?.IsEnabled == true;

        protected override void OnClick()
        {
            base.OnClick();

            // A command that still runs after Execute returned says so by refusing to execute.
            if (Command != null && !IsWorking && !Command.CanExecute(CommandParameter))
            {
                StartWorking();
            }
        }

        private void StartWorking()
        {
            _idleContent = Content;
            _step = 0;
            ToolTip = Prefix + DateTime.Now.ToLongTimeString();
            _timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher)
            {
                Interval = TimeSpan.FromSeconds(PeriodInSeconds > 0 ? PeriodInSeconds : 1)
            };
            _timer.Tick += Timer_Tick;
            Command.CanExecuteChanged += Command_CanExecuteChanged;
            ShowWorkingText();
            _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _step++;
            ShowWorkingText();
        }

        private void ShowWorkingText()
        {
            var max = IsWorkingMaxString ?? string.Empty;
            SetCurrentValue(ContentProperty, IsWorkingMinString + max.Substring(0, _step % (max.Length + 1)));
        }

        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            if (sender is System.Windows.Input.ICommand command && command.CanExecute(CommandParameter))
            {
                command.CanExecuteChanged -= Command_CanExecuteChanged;
                _timer.Stop();
                _timer.Tick -= Timer_Tick;
                SetCurrentValue(ContentProperty, _idleContent);
                // A bound content may have changed meanwhile; the binding gives the latest value.
                GetBindingExpression(ContentProperty)?.UpdateTarget();
            }
        }
    }
}
