/*
 * A second LiveCharts legend with the same members and behaviour as the common legend, tied to its
 * own XAML. The constructor makes the control its own DataContext, so the markup binds to Series,
 * Orientation, InternalOrientation and BulletSize. Setters skip unchanged values and raise
 * PropertyChanged after storing. The explicit IChartLegend size members pass through to the
 * control's MaxHeight and MaxWidth.
 */
using System.Collections.Generic;
using LiveCharts.Wpf;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows;

namespace Soap.ProjectCentral.Timeline.ChartLegends
{
    /// <summary>
    /// Interaction logic for DefaultLegend.xaml
    /// </summary>
    public partial class DefaultLegend : IChartLegend, INotifyPropertyChanged
    {
        /// <summary>
        /// The default is Vertical, even though the property type allows null.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            nameof(Orientation), typeof(Orientation?), typeof(DefaultLegend),
            new PropertyMetadata(System.Windows.Controls.Orientation.Vertical));

        /// <summary>
        /// Registered on DefaultLegend, separate from the common legend's property of the same
        /// name. Its default is Horizontal.
        /// </summary>
        public static readonly DependencyProperty InternalOrientationProperty = DependencyProperty.Register(
            nameof(InternalOrientation), typeof(Orientation), typeof(DefaultLegend),
            new PropertyMetadata(System.Windows.Controls.Orientation.Horizontal));

        public static readonly DependencyProperty BulletSizeProperty =
            DependencyProperty.Register(nameof(BulletSize), typeof(double), typeof(DefaultLegend),
                new PropertyMetadata(15d));

        /// <summary>
        /// A plain backing field. Only Series raises a notification for it.
        /// </summary>
        private List<SeriesViewModel> _series;

        public DefaultLegend()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML's bindings find this control's properties.
            DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<SeriesViewModel> Series
        {
            get => _series;
            set
            {
                // A reference check. Handing over the same list instance again does not refresh
                // the bindings.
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
                // Nullable comparison, so switching between null and a value counts as a change.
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
        /// Forwards to the control's own MaxHeight, which layout then honours.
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
