// Stand-in for LiveCharts 0.9 (core): the value collections of a series and the chart's series
// collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using LiveCharts.Configurations;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public interface IChartValues : IList
    {
        /// <summary>Maps every value to its point through the series' configuration or the one
        /// registered for the value type. A point keeps its identity (and view) while its value
        /// stays in the collection. Null values have no point.</summary>
        IEnumerable<ChartPoint> GetPoints(ISeriesView series);

        /// <summary>Raised when values are added or removed or a value reports a change.</summary>
        event Action Changed;
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
        private readonly ConditionalWeakTable<object, ChartPoint> _points = new ConditionalWeakTable<object, ChartPoint>();

        public event Action Changed;

        public IEnumerable<ChartPoint> GetPoints(ISeriesView series)
        {
            var config = (series.Configuration ?? Charting.GetConfig(typeof(T))) as IPointEvaluator<T>
                ?? throw new InvalidOperationException($"No mapper is registered for {typeof(T).Name}; use Charting.For or set the series Configuration.");
            var points = new List<ChartPoint>();
            for (int i = 0; i < Count; i++)
            {
                var value = this[i];
                if (value == null) continue;
                var point = typeof(T).IsValueType ? new ChartPoint() : _points.GetValue(value, _ => new ChartPoint());
                point.Key = i;
                point.Instance = value;
                point.SeriesView = series;
                config.Evaluate(i, value, point);
                points.Add(point);
            }
            return points;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (var item in e.OldItems)
                    if (item is IObservableChartPoint observable) observable.PointChanged -= OnPointChanged;
            if (e.NewItems != null)
                foreach (var item in e.NewItems)
                    if (item is IObservableChartPoint observable) observable.PointChanged += OnPointChanged;
            base.OnCollectionChanged(e);
            Changed?.Invoke();
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                if (item is IObservableChartPoint observable) observable.PointChanged -= OnPointChanged;
            base.ClearItems();
        }

        private void OnPointChanged() => Changed?.Invoke();
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
        public void AddRange(IEnumerable<ISeriesView> series)
        {
            foreach (var s in series) Add(s);
        }
    }
}
