/*
 * A LiveCharts tooltip for the timeline with users, bound to itself through its DataContext.
 * Unlike the file-size tooltip, both Data and SelectionMode are plain fields. So PropertyChanged,
 * raised by their setters when the value really changes, is the only way the XAML learns of new
 * values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using LiveCharts;
using LiveCharts.Wpf;

namespace Soap.ProjectCentral.Timeline.ChartToolTips
{
    // https://lvcharts.net/App/examples/v1/wpf/Tooltips%20with%20Mouse%20Position
    public partial class TimelineWithUsersTooltip : IChartTooltip, INotifyPropertyChanged
    {
        public TimelineWithUsersTooltip()
        {
            InitializeComponent();

            // Placed after InitializeComponent so the markup binds to Data and SelectionMode on
            // this instance.
            DataContext = this;
        }

        private TooltipData _data;

        public TooltipData Data
        {
            get => _data;
            set
            {
                if (Equals(_data, value)) return;
                _data = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A plain field rather than a dependency property, so it cannot be styled or bound as a
        /// target.
        /// </summary>
        private TooltipSelectionMode? _selectionMode;

        public TooltipSelectionMode? SelectionMode
        {
            get => _selectionMode;
            set
            {
                if (Equals(_selectionMode, value)) return;
                _selectionMode = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
