/*
 * A ProgressBar that, instead of jumping, animates Value from the old number to the new one over
 * AnimationDuration, 100 ms by default. OnApplyTemplate attaches the ValueChanged handler. A flag
 * shared with the animation's Completed callback keeps the animation's own value updates from
 * starting nested animations.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Soap.CustomControls {
    public class SmoothProgressBar : ProgressBar {
        private bool isAnimating = false;

        static SmoothProgressBar() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmoothProgressBar),
                new FrameworkPropertyMetadata(typeof(SmoothProgressBar)));
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // Removing before adding keeps a reapplied template from attaching the handler twice.
            ValueChanged -= SmoothProgressBar_ValueChanged;
            ValueChanged += SmoothProgressBar_ValueChanged;
        }

        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.Register("AnimationDuration", typeof(TimeSpan), typeof(SmoothProgressBar), new PropertyMetadata(TimeSpan.FromMilliseconds(100)));

        public TimeSpan AnimationDuration {
            get => (TimeSpan)GetValue(AnimationDurationProperty);
            set {
                SetValue(AnimationDurationProperty, value);
            }
        }

        private void SmoothProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // stop anymone from telling us to stop

            if (isAnimating)
                return;

            isAnimating = true;

            SmoothProgressBar smoothProgressBar = sender as SmoothProgressBar;

            if (smoothProgressBar != null) {
                // FillBehavior.Stop drops the animation when it ends, so Value then shows its
                // latest set value. Changes made while an animation runs get no animation of their
                // own.
                DoubleAnimation doubleAnimation = new DoubleAnimation(e.OldValue, e.NewValue, new Duration(AnimationDuration), FillBehavior.Stop);
                doubleAnimation.Completed += (object s, EventArgs eArgs) => { isAnimating = false; };

                smoothProgressBar.BeginAnimation(RangeBase.ValueProperty, doubleAnimation);
            }

            e.Handled = true;
        }
    }
}
