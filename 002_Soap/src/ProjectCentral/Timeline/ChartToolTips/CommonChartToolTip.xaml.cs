/*
 * Serves as a LiveCharts tooltip control whose XAML binds to its own properties, because the
 * constructor makes the control its own DataContext. The chart hands the hovered points in through
 * Data. The remaining properties are dependency properties with defaults, and they let a chart or
 * style tune the title, series bullets, corner radius, wrapping and record ordering. Each CLR
 * setter also raises PropertyChanged, so bindings that go through the INotifyPropertyChanged path
 * refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Wpf;

namespace Soap.ProjectCentral.Timeline.ChartToolTips
{
    /// <summary>
    /// A custom tooltip designed for common use in WPF.
    /// </summary>
    public partial class CommonChartToolTip : UserControl, IChartTooltip, INotifyPropertyChanged
    {
        #region Constructors

        public CommonChartToolTip()
        {
            InitializeComponent();

            // Without this, bindings in the XAML would resolve against an inherited DataContext
            // instead of this control's properties and Data.
            DataContext = this;
        }

        #endregion

        #region Dependency Properties

        public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register(
            nameof(ShowTitle),
            typeof(bool),
            typeof(CommonChartToolTip),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowSeriesProperty = DependencyProperty.Register(
            nameof(ShowSeries),
            typeof(bool),
            typeof(CommonChartToolTip),
            new PropertyMetadata(true));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(CommonChartToolTip),
            new PropertyMetadata(new CornerRadius(4)));

        /// <summary>
        /// Has no PropertyMetadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            nameof(SelectionMode),
            typeof(TooltipSelectionMode?),
            typeof(CommonChartToolTip));

        public static readonly DependencyProperty BulletSizeProperty = DependencyProperty.Register(
            nameof(BulletSize),
            typeof(double),
            typeof(CommonChartToolTip),
            new PropertyMetadata(15d));

        public static readonly DependencyProperty IsWrappedProperty = DependencyProperty.Register(
            nameof(IsWrapped),
            typeof(bool),
            typeof(CommonChartToolTip),
            new PropertyMetadata(false));

        /// <summary>
        /// Uses the same enum that AggregateDetailRecordsLimitConverter switches on. The default
        /// Value sorts records by their value rather than by time.
        /// </summary>
        public static readonly DependencyProperty ToolTipDetailsOrderByProperty = DependencyProperty.Register(
            nameof(ToolTipDetailsOrderBy),
            typeof(Timeline.ToolTipDetailsOrderBy),
            typeof(CommonChartToolTip),
            new PropertyMetadata(ToolTipDetailsOrderBy.Value));

        /// <summary>
        /// OverrideMetadata must run once per type before any instance exists, which is why it sits
        /// in the static constructor. It changes the default background brush, padding and drop
        /// shadow only for this control type, while local values or styles can still replace them.
        /// </summary>
        static CommonChartToolTip()
        {
            BackgroundProperty.OverrideMetadata(
                typeof(CommonChartToolTip),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(230, 255, 255, 255))));
            PaddingProperty.OverrideMetadata(
                typeof(CommonChartToolTip),
                new FrameworkPropertyMetadata(new Thickness(10, 5, 10, 5)));
            EffectProperty.OverrideMetadata(
                typeof(CommonChartToolTip),
                new FrameworkPropertyMetadata(new System.Windows.Media.Effects.DropShadowEffect
                {
                    BlurRadius = 3,
                    Color = Color.FromRgb(50, 50, 50),
                    Opacity = .2
                }));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each wrapper property follows the same pattern: skip if unchanged, set the dependency
        /// property, then raise PropertyChanged. Styles, animations and XAML bindings set the
        /// dependency property directly and bypass this setter, so in those cases PropertyChanged
        /// is not raised.
        /// </summary>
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

        //Corner radius of the tooltip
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

        public TooltipSelectionMode? SelectionMode
        {
            get => (TooltipSelectionMode?)GetValue(SelectionModeProperty);
            set
            {
                if (SelectionMode == value) return;

                SetValue(SelectionModeProperty, value);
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

        public bool IsWrapped
        {
            get => (bool)GetValue(IsWrappedProperty);
            set
            {
                if (IsWrapped == value) return;

                SetValue(IsWrappedProperty, value);
                OnPropertyChanged();
            }
        }

        public Timeline.ToolTipDetailsOrderBy ToolTipDetailsOrderBy
        {
            get => (ToolTipDetailsOrderBy)GetValue(ToolTipDetailsOrderByProperty);
            set
            {
                if (ToolTipDetailsOrderBy == value) return;

                SetValue(ToolTipDetailsOrderByProperty, value);
                OnPropertyChanged();
            }
        }

        #endregion

        #region IChartItemTooltip

        /// <summary>
        /// A plain field rather than a dependency property: the chart assigns it through the
        /// IChartTooltip interface, and change notification goes only through PropertyChanged.
        /// </summary>
        TooltipData _data;

        public TooltipData Data
        {
            get => _data;
            set
            {
                // Uses object.Equals, so assigning the same TooltipData instance again raises no
                // notification.
                if (Equals(_data, value)) return;

                _data = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter can call this
        /// without arguments.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
