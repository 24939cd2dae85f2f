/*
 * A WPF chart legend for LiveCharts that binds its own XAML to itself. It does this by setting its
 * DataContext to this. Series is a plain field. Orientation, InternalOrientation and BulletSize
 * are dependency properties. Each setter ignores an unchanged value, stores the new one and raises
 * PropertyChanged for the XAML. MaxHeight and MaxWidth for IChartLegend go straight to the
 * control's own size limits.
 */
using LiveCharts.Wpf;
using System.Collections.Generic;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Soap.ProjectCentral.Timeline.ChartLegends
{
    /// <summary>
    /// Interaction logic for Common_Chart_Legend.xaml
    /// </summary>
    public partial class CommonChartLegend : IChartLegend, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nullable, with Vertical as the default. Changes made through SetValue or a binding skip
        /// the CLR setter below, so they raise no PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            nameof(Orientation), typeof(Orientation?), typeof(CommonChartLegend),
            new PropertyMetadata(System.Windows.Controls.Orientation.Vertical));

        public static readonly DependencyProperty InternalOrientationProperty = DependencyProperty.Register(
            nameof(InternalOrientation), typeof(Orientation), typeof(CommonChartLegend),
            new PropertyMetadata(System.Windows.Controls.Orientation.Horizontal));

        /// <summary>
        /// Bullet size defaults to 15 device-independent units.
        /// </summary>
        public static readonly DependencyProperty BulletSizeProperty =
            DependencyProperty.Register(nameof(BulletSize), typeof(double), typeof(CommonChartLegend),
                new PropertyMetadata(15d));

        /// <summary>
        /// Not a dependency property. Views see changes only through the PropertyChanged event
        /// raised in Series.
        /// </summary>
        private List<SeriesViewModel> _series;

        public CommonChartLegend()
        {
            InitializeComponent();
            // Must stay after InitializeComponent so the bindings in the XAML resolve against this
            // control's own properties.
            DataContext = this;
        }

        public List<SeriesViewModel> Series
        {
            get => _series;
            set
            {
                // Compares references, so assigning the same list object again raises no change.
                // Editing that list in place is not announced either.
                if (Equals(_series, value)) return;
                _series = value;
                OnPropertyChanged();
            }
        }

        public Orientation? Orientation
        {
            get => (Orientation?)GetValue(OrientationProperty);
            set
            {
                if (Orientation == value) return;
                SetValue(OrientationProperty, value);
                OnPropertyChanged();
            }
        }

        public Orientation InternalOrientation
        {
            get => (Orientation)GetValue(InternalOrientationProperty);
            set
            {
                if (InternalOrientation == value) return;
                SetValue(InternalOrientationProperty, value);
                OnPropertyChanged();
            }
        }

        public double BulletSize
        {
            get => (double)GetValue(BulletSizeProperty);
            set
            {
                if (BulletSize == value) return;
                SetValue(BulletSizeProperty, value);
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Explicit Interface Implementations

        /// <summary>
        /// Routes the interface's size limits to FrameworkElement.MaxHeight and MaxWidth, so limits
        /// set on the legend also apply to its layout.
        /// </summary>
        double IChartLegend.MaxHeight
        {
            get => MaxHeight;
            set => MaxHeight = value;
        }

        double IChartLegend.MaxWidth
        {
            get => MaxWidth;
            set => MaxWidth = value;
        }

        #endregion
    }
}
