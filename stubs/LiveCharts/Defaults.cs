// Stand-in for LiveCharts 0.9 (core): ObservablePoint of LiveCharts.Defaults, an (x, y) value that
// tells its series when it changes, mapped by default through its X and Y.
using System;

namespace LiveCharts.Defaults
{
    public class ObservablePoint : IObservableChartPoint
    {
        private double _x;
        private double _y;

        public ObservablePoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public event Action PointChanged;

        public double X
        {
            get => _x;
            set { _x = value; PointChanged?.Invoke(); }
        }

        public double Y
        {
            get => _y;
            set { _y = value; PointChanged?.Invoke(); }
        }
    }
}
