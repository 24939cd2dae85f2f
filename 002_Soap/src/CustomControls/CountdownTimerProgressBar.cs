/*
 * Counts a WPF progress bar down to a target time. When the target is set or the template is
 * applied, a dispatcher timer is created and the bar's Maximum and Value are set to the remaining
 * milliseconds. Each tick then lowers Value until the target passes, which tears the timer down
 * and raises Finished. Unloaded pauses the timer and Loaded resumes it, while a null target
 * disposes it. The timer field and totalDelta are always set and cleared together.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Soap.CustomControls
{
    public class CountdownTimerProgressBar : SmoothProgressBar
    {
        private DispatcherTimer _countdownDispatcherTimer;

        public DateTime? CountdownDateTime
        {
            get => (DateTime?)GetValue(CountdownDateTimeProperty);
            set => SetValue(CountdownDateTimeProperty, value);
        }

        public bool StartCountdownOnLoad
        {
            get => (bool)GetValue(StartCountdownOnLoadProperty);
            set => SetValue(StartCountdownOnLoadProperty, value);
        }

        public TimeSpan Interval
        {
            get => (TimeSpan)GetValue(IntervalProperty);
            set => SetValue(IntervalProperty, value);
        }

        /// <summary>
        /// Span the bar was scaled to; while it is non-null, creating a timer leaves Maximum and
        /// Value untouched.
        /// </summary>
        TimeSpan? totalDelta = null;

        public static readonly DependencyProperty CountdownDateTimeProperty = DependencyProperty.Register(
            "CountdownDateTime", typeof(DateTime?), typeof(CountdownTimerProgressBar), new PropertyMetadata(null, OnCountdownDateTimeChanged));

        public static readonly DependencyProperty StartCountdownOnLoadProperty = DependencyProperty.Register(
            "StartCountdownOnLoad", typeof(bool), typeof(CountdownTimerProgressBar), new PropertyMetadata(true));

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            "Interval", typeof(TimeSpan), typeof(CountdownTimerProgressBar),
            new PropertyMetadata(TimeSpan.FromMilliseconds(10)));

        #region Event

        /// <summary>
        /// Direct routing means the event is raised on this control only and does not bubble to
        /// ancestors.
        /// </summary>
        public static readonly RoutedEvent FinishedEvent = EventManager.RegisterRoutedEvent(
            "Finished", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(CountdownTimerProgressBar));

        public event RoutedEventHandler Finished
        {
            add => AddHandler(FinishedEvent, value);
            remove => RemoveHandler(FinishedEvent, value);
        }

        #endregion

        static CountdownTimerProgressBar()
        {
            // Makes the control look up a default style keyed by its own type instead of the base
            // progress bar's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CountdownTimerProgressBar),
                new FrameworkPropertyMetadata(typeof(CountdownTimerProgressBar)));
        }

        /// <summary>
        /// Creates a timer only when none exists, so a paused timer is resumed rather than replaced
        /// and rescaled.
        /// </summary>
        private void StartCountdownTimer()
        {
            if (_countdownDispatcherTimer == null)
            {
                InitCountdownDispatcherTimer();
            }

            _countdownDispatcherTimer?.Start();
        }

        public void StopTimer()
        {
            DisposeCountdownTimer();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Every template application discards any existing timer and rescales the bar from the
            // current time.
            InitAndStartTimer();
            // Removing before adding keeps a single Loaded and Unloaded handler when the template
            // is applied more than once.
            Unloaded -= CountdownTimer_Unloaded;
            Unloaded += CountdownTimer_Unloaded;
            Loaded -= CountdownTimer_Loaded;
            Loaded += CountdownTimer_Loaded;
        }

        private void CountdownTimer_Loaded(object sender, RoutedEventArgs e)
        {
            // Only resumes an existing timer; after the countdown finished or the target was
            // cleared the timer is null and nothing starts.
            if (_countdownDispatcherTimer != null && StartCountdownOnLoad)
            {
                _countdownDispatcherTimer.Start();
            }
        }

        private void InitAndStartTimer()
        {
            DisposeCountdownTimer();
            InitCountdownDispatcherTimer();
            if (StartCountdownOnLoad)
            {
                StartCountdownTimer();
            }
        }

        private void CountdownTimer_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer is only paused here; Loaded starts it again.
            _countdownDispatcherTimer?.Stop();
        }

        private void InitCountdownDispatcherTimer()
        {
            // At ApplicationIdle priority, ticks wait until the dispatcher has no higher-priority
            // work, so updates may come less often than Interval.
            _countdownDispatcherTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle)
            {
                Interval = Interval
            };
            _countdownDispatcherTimer.Tick += CountdownDispatcherTimer_Tick;

            if (totalDelta == null)
            {
                if (CountdownDateTime != null)
                {
                    // With a target five seconds ahead, Maximum and Value both become 5000, so the
                    // bar starts full.
                    totalDelta = CountdownDateTime.Value - DateTime.Now;
                    Maximum = Value = totalDelta.Value.TotalMilliseconds;
                }
            }
        }

        private void DisposeCountdownTimer()
        {
            if (_countdownDispatcherTimer != null)
            {
                _countdownDispatcherTimer.Stop();
                _countdownDispatcherTimer.Tick -= CountdownDispatcherTimer_Tick;
                _countdownDispatcherTimer = null;
                totalDelta = null;
            }
        }

        private static void OnCountdownDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CountdownTimerProgressBar timer)
            {
                // Clearing the target stops the countdown without raising Finished.
                if (e.NewValue == null)
                {
                    timer.DisposeCountdownTimer();
                }
                else
                {
                    timer.InitAndStartTimer();
                }
            }
        }

        private void CountdownDispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (CountdownDateTime != null)
            {
                var totalTimeSpanToFinish = CountdownDateTime.Value - DateTime.Now;
                if (totalTimeSpanToFinish <= TimeSpan.Zero)
                {
                    // The timer is disposed before Finished is raised, so a handler that sets a
                    // new CountdownDateTime starts a fresh timer that keeps running.
                    DisposeCountdownTimer();
                    RaiseEvent(new RoutedEventArgs(FinishedEvent)); 
                }
                else
                {
                    // Value trails the real remaining time by one second: with 3500 ms left it
                    // becomes 2500. In the final second newValue is zero or less, so Value keeps
                    // its last setting until the target passes.
                    var newValue = totalTimeSpanToFinish.TotalMilliseconds - 1000;

                    if (newValue > 0)
                    {
                        Value = newValue;
                    }
                }
            }
        }
    }
}
