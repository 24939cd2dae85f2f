/*
 * A custom LiveCharts tooltip for the file-size timeline that binds its XAML to itself through its
 * DataContext. The static constructor sets, for this type only, a mostly opaque white background,
 * padding and a soft drop shadow. Data and the dependency properties notify through
 * PropertyChanged from their setters. These include CornerRadius, ShowTitle, ShowSeries and
 * SelectionMode. That lets the markup refresh when the chart supplies new tooltip data.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using LiveCharts;
using LiveCharts.Wpf;

namespace Soap.ProjectCentral.Timeline.ChartToolTips
{
    // https://lvcharts.net/App/examples/v1/wpf/Tooltips%20with%20Mouse%20Position
    public partial class FileSizeTimelineWithoutLegendsToolTip : IChartTooltip, INotifyPropertyChanged
    {
        #region private Properties
        /// <summary>
        /// Holds the points the tooltip shows. It is not a dependency property, so views learn of
        /// changes only through the Data setter's PropertyChanged.
        /// </summary>
        private TooltipData _data;
        #endregion private Properties

        #region public Properties
        /// <summary>
        /// Defaults to a radius of 4 on each corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register
            (
                nameof(CornerRadius),
                typeof(CornerRadius),
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new PropertyMetadata(new CornerRadius(4))
            );

        /// <summary>
        /// True by default, so the title shows unless turned off.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register
            (
                nameof(ShowTitle),
                typeof(bool),
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new PropertyMetadata(true)
            );

        /// <summary>
        /// True by default, so series rows show unless turned off.
        /// </summary>
        public static readonly DependencyProperty ShowSeriesProperty =
            DependencyProperty.Register
            (
                nameof(ShowSeries),
                typeof(bool),
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new PropertyMetadata(true)
            );

        /// <summary>
        /// Null by default, which leaves the mode unset until something assigns one.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register
            (
                nameof(SelectionMode),
                typeof(TooltipSelectionMode?),
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new PropertyMetadata(null)
            );
        #endregion public Properties
        
        #region Constructor
        public FileSizeTimelineWithoutLegendsToolTip()
        {
            InitializeComponent();

            // Must follow InitializeComponent so the XAML's bindings resolve against this
            // tooltip's own properties.
            DataContext = this;
        }

        /// <summary>
        /// Metadata overrides must be in place before any instance exists, which a static
        /// constructor guarantees. They change the defaults only for this class, not for other
        /// controls.
        /// </summary>
        static FileSizeTimelineWithoutLegendsToolTip()
        {
            // Alpha 230 of 255 makes the white background about 90 percent opaque.
            BackgroundProperty.OverrideMetadata(
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(230, 255, 255, 255))));

            PaddingProperty.OverrideMetadata(
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new FrameworkPropertyMetadata(new Thickness(10, 5, 10, 5)));

            // A blur radius of 3 in dark grey at 0.2 opacity gives a faint shadow under the
            // tooltip.
            EffectProperty.OverrideMetadata(
                typeof(FileSizeTimelineWithoutLegendsToolTip),
                new FrameworkPropertyMetadata(new DropShadowEffect
                {
                    BlurRadius = 3,
                    Color = Color.FromRgb(50, 50, 50),
                    Opacity = .2
                }));
        }
        #endregion Constructor

        #region public Methods
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set
            {
                if (CornerRadius == value) return;
                SetValue(CornerRadiusProperty, value);
                OnPropertyChanged();
            }
        }

        public TooltipData Data
        {
            get => _data;
            set
            {
                // Reference or value equality via object.Equals. Assigning the same TooltipData
                // object again does not refresh the view.
                if (Equals(_data, value)) return;
                _data = value;
                OnPropertyChanged();
            }
        }

        public bool ShowTitle
        {
            get => (bool)GetValue(ShowTitleProperty);
            set
            {
                if (ShowTitle == value) return;
                SetValue(ShowTitleProperty, value);
                OnPropertyChanged();
            }
        }

        public bool ShowSeries
        {
            get => (bool)GetValue(ShowSeriesProperty);
            set
            {
                if (ShowSeries == value) return;
                SetValue(ShowSeriesProperty, value);
                OnPropertyChanged();
            }
        }

        public TooltipSelectionMode? SelectionMode
        {
            get => (TooltipSelectionMode?)GetValue(SelectionModeProperty);
            set
            {
                // Uses Equals so null and non-null nullable values compare without extra checks.
                if (Equals(SelectionMode, value)) return;
                SetValue(SelectionModeProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion public Methods

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
