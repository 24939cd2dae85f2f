/*
 * A content control that shows a panel sliding in over a dimming overlay, driven by the IsOpen
 * dependency property. OnApplyTemplate finds three template parts, makes overlay clicks close the
 * panel, and snaps to the current state without animation. Later IsOpen changes, whether from
 * code, an overlay click or Escape, go through UpdateVisualState with animation. That method fades
 * the overlay's opacity and slides the transform's X between the panel width and zero. If any
 * template part is missing, IsOpen changes have no visible effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Soap.CustomControls.Flyout
{
    public partial class FlyoutControl : ContentControl
    {
        public static readonly DependencyProperty ContentBackgroundProperty =
            DependencyProperty.Register(nameof(ContentBackground), typeof(Brush), typeof(FlyoutControl),
            new PropertyMetadata(new SolidColorBrush(Colors.White)));
        /// <summary>
        /// Each change calls OnIsOpenChanged, which runs the animated path; the default false value
        /// raises no callback.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(FlyoutControl),
            new PropertyMetadata(false, OnIsOpenChanged));

        /// <summary>
        /// Used only as the slide distance while the panel has not been measured yet and its
        /// ActualWidth is still 0.
        /// </summary>
        public static readonly DependencyProperty FlyoutWidthProperty =
            DependencyProperty.Register(nameof(FlyoutWidth), typeof(double), typeof(FlyoutControl),
            new PropertyMetadata(300.0));

        /// <summary>
        /// Half-transparent black (alpha 128 of 255); it is copied onto the overlay once, in
        /// OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty OverlayBrushProperty =
            DependencyProperty.Register(nameof(OverlayBrush), typeof(Brush), typeof(FlyoutControl),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0))));

        /// <summary>
        /// One duration drives both the overlay fade and the slide, so the two run in step.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.Register(nameof(AnimationDuration), typeof(Duration), typeof(FlyoutControl),
            new PropertyMetadata(new Duration(TimeSpan.FromMilliseconds(250))));

        private Border _overlay;
        private Grid _flyout;
        private TranslateTransform _transform;

        static FlyoutControl()
        {
            // Makes WPF look up a style keyed to FlyoutControl rather than to ContentControl,
            // which is where the PART_ template is expected to come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutControl),
                new FrameworkPropertyMetadata(typeof(FlyoutControl)));
        }

        public Brush ContentBackground
        {
            get => (Brush)GetValue(ContentBackgroundProperty);
            set => SetValue(ContentBackgroundProperty, value);
        }
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }
        public double FlyoutWidth
        {
            get => (double)GetValue(FlyoutWidthProperty);
            set => SetValue(FlyoutWidthProperty, value);
        }
        public Brush OverlayBrush
        {
            get => (Brush)GetValue(OverlayBrushProperty);
            set => SetValue(OverlayBrushProperty, value);
        }
        public Duration AnimationDuration
        {
            get => (Duration)GetValue(AnimationDurationProperty);
            set => SetValue(AnimationDurationProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // "as" yields null for a part that is absent or of another type; UpdateVisualState
            // then returns without doing anything.
            _overlay = GetTemplateChild("PART_Overlay") as Border;
            _flyout = GetTemplateChild("PART_Flyout") as Grid;
            _transform = GetTemplateChild("PART_Transform") as TranslateTransform;

            if (_overlay != null)
            {
                _overlay.MouseDown += (s, e) => IsOpen = false;
                _overlay.Background = OverlayBrush;
            }

            if (_flyout != null)
            {
                // Marks presses inside the panel handled so they stop bubbling to ancestors that
                // might react to them.
                _flyout.MouseDown += (s, e) => e.Handled = true;
            }

            // Sets the initial state without animation so the control does not slide on first
            // display.
            UpdateVisualState(false);
        }

        /// <summary>
        /// Opening or closing slides the panel, animated.
        /// </summary>
        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FlyoutControl)?.UpdateVisualState(true);
        }

        private void UpdateVisualState(bool animate)
        {
            if (_overlay == null || _flyout == null || _transform == null)
                return;
            // Before layout, ActualWidth is 0, so the default FlyoutWidth of 300 is used and the
            // closed panel sits 300 px to the right.
            var width = _flyout.ActualWidth > 0 ? _flyout.ActualWidth : FlyoutWidth;
            if (IsOpen)
            {
                // Both parts are made visible before the animation starts, so the slide-in can be
                // seen.
                _overlay.Visibility = Visibility.Visible;
                _flyout.Visibility = Visibility.Visible;
                if (animate)
                {
                    AnimateOverlay(0, 1);
                    AnimateSlide(width, 0, EasingMode.EaseOut);
                }
                else
                {
                    _overlay.Opacity = 1;
                    _transform.X = 0;
                }
            }
            else
            {
                if (animate)
                {
                    AnimateOverlay(1, 0, () =>
                    {
                        // Collapses only if the panel is still closed when the fade ends; a reopen
                        // during the fade would otherwise be hidden.
                        if (!IsOpen)
                        {
                            _overlay.Visibility = Visibility.Collapsed;
                            _flyout.Visibility = Visibility.Collapsed;
                        }
                    });
                    AnimateSlide(0, width, EasingMode.EaseIn);
                }
                else
                {
                    _overlay.Visibility = Visibility.Collapsed;
                    _flyout.Visibility = Visibility.Collapsed;
                    _overlay.Opacity = 0;
                    _transform.X = width;
                }
            }
        }

        private void AnimateOverlay(double from, double to, Action completed = null)
        {
            // BeginAnimation replaces any running animation on the property, so a quick toggle
            // restarts the fade from the given start value.
            var anim = new DoubleAnimation(from, to, AnimationDuration);
            if (completed != null)
                anim.Completed += (s, e) => completed();
            _overlay.BeginAnimation(OpacityProperty, anim);
        }

        private void AnimateSlide(double from, double to, EasingMode mode)
        {
            // With CubicEase, EaseOut on opening slows the panel as it arrives, and EaseIn on
            // closing speeds it up as it leaves.
            var anim = new DoubleAnimation(from, to, AnimationDuration)
            {
                EasingFunction = new CubicEase { EasingMode = mode }
            };
            _transform.BeginAnimation(TranslateTransform.XProperty, anim);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Handled in the preview (tunnelling) phase, so Escape closes the flyout before
            // focused child controls receive the key.
            if (e.Key == Key.Escape && IsOpen)
            {
                IsOpen = false;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
