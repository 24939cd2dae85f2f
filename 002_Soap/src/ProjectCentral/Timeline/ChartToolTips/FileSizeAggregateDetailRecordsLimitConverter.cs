using LiveCharts.Wpf;
using Soap.ProjectCentral.DataManipulation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Soap.ProjectCentral.Timeline.ChartToolTips
{
    /// <summary>
    /// By default, LvC chart toolip (default toolip) would sort the records based on the values, regardless an 'OrderBy' (in linq) has been applied to the ChartValues<> or not ...
    /// To ensure the chart to display the most recent record based on 'date' we'll have to override this default behavior by binding both the 'ItemSource' & 'Children' to an array of 'TimelineSourceData' so data is sorted
    /// </summary>
    public class FileSizeAggregateDetailRecordsLimitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a string holding an integer, such as "5"; a non-string
            // parameter makes the cast throw, and any other value returns the input unchanged.
            if (int.TryParse((string)parameter, out int limit))
            {
                // Only an exact List<ITimelineSourceData> is limited; other collection types pass
                // through unsorted.
                List<ITimelineSourceData> timelineSourceData = value as List<ITimelineSourceData>;
                if (timelineSourceData != null)
                    return timelineSourceData.OrderByDescending(x => x.DateTimeLocal).Take(limit);
            }
                
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
