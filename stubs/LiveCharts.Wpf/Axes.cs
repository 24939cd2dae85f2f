// Stand-in for LiveCharts.Wpf 0.9: axes (with their labels and label formatter), the window axis with its range
// events, and axis sections.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using LiveCharts.Events;

namespace LiveCharts.Wpf
{
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN, OnRangePropertyChanged));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            nameof(MaxValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN, OnRangePropertyChanged));
        public static readonly DependencyProperty SectionsProperty = DependencyProperty.Register(
            nameof(Sections), typeof(SectionsCollection), typeof(Axis), new PropertyMetadata(null, (d, e) => ((Axis)d).Changed?.Invoke()));
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(
            nameof(Labels), typeof(IList<string>), typeof(Axis), new PropertyMetadata(null));
        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register(
            nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis), new PropertyMetadata(null));

        public Axis()
        {
            SetCurrentValue(SectionsProperty, new SectionsCollection());
        }

        /// <summary>The axis start; NaN takes it from the data.</summary>
        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        /// <summary>The axis end; NaN takes it from the data.</summary>
        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public SectionsCollection Sections
        {
            get => (SectionsCollection)GetValue(SectionsProperty);
            set => SetValue(SectionsProperty, value);
        }

        /// <summary>The text of each step of the axis, by index.</summary>
        public IList<string> Labels
        {
            get => (IList<string>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        /// <summary>Turns an axis value into its text.</summary>
        public Func<double, string> LabelFormatter
        {
            get => (Func<double, string>)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }

        /// <summary>Raised when the range or the sections change, so the chart redraws.</summary>
        internal event Action Changed;

        private bool _restoring;

        private static void OnRangePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axis = (Axis)d;
            if (axis._restoring) return;
            // Only a whole range (both ends set) is announced.
            if (double.IsNaN(axis.MinValue) || double.IsNaN(axis.MaxValue))
            {
                axis.Changed?.Invoke();
                return;
            }
            if (!axis.OnRangeChanging(axis.MinValue, axis.MaxValue))
            {
                axis._restoring = true;
                axis.SetCurrentValue(e.Property, e.OldValue);
                axis._restoring = false;
                return;
            }
            axis.OnRangeChanged();
            axis.Changed?.Invoke();
        }

        /// <summary>Returns false to keep the current range.</summary>
        internal virtual bool OnRangeChanging(double newMin, double newMax) => true;

        internal virtual void OnRangeChanged() { }
    }

    /// <summary>
    /// An axis that tells before (PreviewRangeChanged, which can cancel) and after (RangeChanged)
    /// its range changes.
    /// </summary>
    public class WindowAxis : Axis
    {
        public event PreviewRangeChangedHandler PreviewRangeChanged;
        public event RangeChangedHandler RangeChanged;

        internal override bool OnRangeChanging(double newMin, double newMax)
        {
            var args = new PreviewRangeChangedEventArgs
            {
                Axis = this,
                PreviewMinValue = newMin,
                PreviewMaxValue = newMax,
                Range = newMax - newMin
            };
            PreviewRangeChanged?.Invoke(args);
            return !args.Cancel;
        }

        internal override void OnRangeChanged() =>
            RangeChanged?.Invoke(new RangeChangedEventArgs { Axis = this, Range = MaxValue - MinValue });
    }

    public class AxesCollection : ObservableCollection<Axis> { }

    /// <summary>A shaded band on an axis, from Value to Value + SectionWidth.</summary>
    public class AxisSection : FrameworkElement
    {
        public double Value { get; set; }
        public double SectionWidth { get; set; }
        public bool DisableAnimations { get; set; }
        public Brush Fill { get; set; }
    }

    public class SectionsCollection : ObservableCollection<AxisSection> { }
}
