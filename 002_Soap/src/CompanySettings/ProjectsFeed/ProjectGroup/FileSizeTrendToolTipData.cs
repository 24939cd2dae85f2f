using System;
using System.Windows;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Soap.MVVM;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup
{
    /// <summary>
    /// Tooltip view model for a file-size trend chart: two status lines, a flag for the chart
    /// panel, and the chart series. Each setter returns early on an unchanged value, so bindings
    /// are only notified on a real change.
    /// </summary>
    public class FileSizeTrendToolTipData : NotifyPropertyBase
    {
        /// <summary>
        /// Stores line 1 text.
        /// </summary>
        private string _line1Status;

        /// <summary>
        /// Stores line 2 text.
        /// </summary>
        private string _line2Status;

        /// <summary>
        /// Stores whether chart panel should be shown.
        /// </summary>
        private bool _showChartPanel;

        /// <summary>
        /// Stores chart series collection.
        /// </summary>
        private SeriesCollection _fileSizeTrendSeriesCollection;

        /// <summary>
        /// Represents line 1 status text.
        /// </summary>
        public string Line1Status
        {
            get => _line1Status;
            set
            {
                // Ordinal comparison: strings that differ only by case or culture still count as a
                // change and raise a notification.
                if (string.Equals(_line1Status, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _line1Status, value);
            }
        }

        /// <summary>
        /// Represents line 2 status text.
        /// </summary>
        public string Line2Status
        {
            get => _line2Status;
            set
            {
                if (string.Equals(_line2Status, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _line2Status, value);
            }
        }

        /// <summary>
        /// Represents whether tooltip chart should be displayed.
        /// </summary>
        public bool ShowChartPanel
        {
            get => _showChartPanel;
            set
            {
                if (_showChartPanel == value)
                {
                    return;
                }
                SetProperty(ref _showChartPanel, value);
            }
        }

        /// <summary>
        /// Represents chart series collection.
        /// </summary>
        public SeriesCollection FileSizeTrendSeriesCollection
        {
            get => _fileSizeTrendSeriesCollection;
            set
            {
                // Object.Equals falls back to reference equality unless SeriesCollection overrides
                // it, so assigning the same collection instance raises no notification while a new
                // collection always does.
                if (Equals(_fileSizeTrendSeriesCollection, value))
                {
                    return;
                }
                SetProperty(ref _fileSizeTrendSeriesCollection, value);
            }
        }
    }
}
