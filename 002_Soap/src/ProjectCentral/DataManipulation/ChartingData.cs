/*
 * Holds the output of chart preparation: a series list with matching axis labels, and a per-bucket
 * point that keeps its raw records and computes the displayed number on every read.
 */
namespace Soap.ProjectCentral.DataManipulation
{
    using System.Collections.Generic;
    using System.Linq;

    public class ChartingData<TSeriesType>
    {
        public List<TSeriesType> SeriesList { get; set; }

        public List<string> XAxisLabels { get; set; }
    }

    public class ChartSeriesInfo<T>
    {
        private double defaultValueForDataNotAvailable;

        public string Caption { get; set; }

        public System.DateTime DateTimeUtc { get; set; }

        public System.DateTime DateTimeLocal { get; set; }

        public string StringFormat { get; set; }

        public string ToolTipAggregateDetailDateFormat { get; set; }

        public string ToolTipAggregateDetailValueFormat { get; set; }

        /// <summary>
        /// Recomputed on each read: when T is ITimelineSourceData and Values has items, the
        /// aggregate is divided by ValueAggregationRounding; otherwise the constructor's default is
        /// returned. Example: Sum over 1500 and 2500 with rounding 1000 gives 4.
        /// </summary>
        public double Value
        {
            get
            {
                double val = defaultValueForDataNotAvailable;
                if (typeof(T) == typeof(ITimelineSourceData))
                {
                    var aggFunc = ChartDataHelper.GetDataAggregationFunc(ValueAggregationOption);
                    if (Values?.Any() == true)
                    {
                        val = aggFunc(Values.OfType<ITimelineSourceData>().ToList()) / ValueAggregationRounding;
                    }
                }

                return val;
            }
        }

        public string FormattedValue
        {
            get
            {
                var formatted = string.Empty;
                if (!string.IsNullOrWhiteSpace(StringFormat))
                {
                    // StringFormat is a composite format such as {0:N1}, which renders 4 as 4.0 in
                    // an English culture.
                    formatted = string.Format(StringFormat, this.Value);
                }
                else
                {
                    formatted = Value.ToString();
                }

                return formatted;
            }
        }

        public List<T> Values { get; set; }
        public ValueAggregationOptions ValueAggregationOption { get; set; }
        public double ValueAggregationRounding { get; set; }

        public ChartSeriesInfo(double defaultValueForDataNotAvailable)
        {
            this.defaultValueForDataNotAvailable = defaultValueForDataNotAvailable;
        }
    }
}
