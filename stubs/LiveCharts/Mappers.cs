// Stand-in for LiveCharts 0.9 (core): mapper configurations (LiveCharts.Configurations), the
// cartesian one and the session one that maps a session's start, end, slots, events and tooltips.
using System;
using System.Collections.Generic;

namespace LiveCharts.Configurations
{
    public interface IPointEvaluator<in T>
    {
        void Evaluate(int key, T value, ChartPoint point);
    }

    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>() => new CartesianMapper<T>();

        public static SessionMapper<T> Session<T>() => new SessionMapper<T>();
    }

    public class CartesianMapper<T> : IPointEvaluator<T>
    {
        private Func<T, int, double> _x = (v, i) => i;
        private Func<T, int, double> _y = (v, i) => i;

        public CartesianMapper<T> X(Func<T, int, double> predicate) { _x = predicate; return this; }
        public CartesianMapper<T> Y(Func<T, double> predicate) { _y = (v, i) => predicate(v); return this; }

        public void Evaluate(int key, T value, ChartPoint point)
        {
            point.X = _x(value, key);
            point.Y = _y(value, key);
        }
    }

    /// <summary>
    /// Maps a value to a session row: XStart/YStart is where the session starts, X/Y where it
    /// ends (or is last known alive), HasEnd whether it has ended.
    /// </summary>
    public class SessionMapper<T> : IPointEvaluator<T>
    {
        private Func<T, double> _x = v => double.NaN;
        private Func<T, int, double> _y = (v, i) => i;
        private Func<T, double> _xStart = v => double.NaN;
        private Func<T, int, double> _yStart = (v, i) => i;
        private Func<T, bool> _hasEnd = v => false;
        private Func<T, List<Tuple<double, string>>> _sessionEvents = v => null;
        private Func<T, List<Tuple<double, double, string>>> _activeSlots = v => null;
        private Func<T, List<Tuple<double, double, string>>> _inactiveSlots = v => null;
        private Func<T, string> _startXTooltip = v => null;
        private Func<T, string> _xTooltip = v => null;
        private Func<T, string> _lengthTooltip = v => null;

        public SessionMapper<T> X(Func<T, double> predicate) { _x = predicate; return this; }
        public SessionMapper<T> Y(Func<T, int, double> predicate) { _y = predicate; return this; }
        public SessionMapper<T> XStart(Func<T, double> predicate) { _xStart = predicate; return this; }
        public SessionMapper<T> YStart(Func<T, int, double> predicate) { _yStart = predicate; return this; }
        public SessionMapper<T> HasEnd(Func<T, bool> predicate) { _hasEnd = predicate; return this; }
        public SessionMapper<T> XSessionEventPoints(Func<T, List<Tuple<double, string>>> predicate) { _sessionEvents = predicate; return this; }
        public SessionMapper<T> ActiveSlotPoints(Func<T, List<Tuple<double, double, string>>> predicate) { _activeSlots = predicate; return this; }
        public SessionMapper<T> InActiveSlotPoints(Func<T, List<Tuple<double, double, string>>> predicate) { _inactiveSlots = predicate; return this; }
        public SessionMapper<T> StartXTooltip(Func<T, string> predicate) { _startXTooltip = predicate; return this; }
        public SessionMapper<T> XTooltip(Func<T, string> predicate) { _xTooltip = predicate; return this; }
        public SessionMapper<T> LengthTooltip(Func<T, string> predicate) { _lengthTooltip = predicate; return this; }

        public void Evaluate(int key, T value, ChartPoint point)
        {
            point.X = _x(value);
            point.Y = _y(value, key);
            point.XStart = _xStart(value);
            point.YStart = _yStart(value, key);
            point.HasEnd = _hasEnd(value);
            point.XSessionEvents = _sessionEvents(value);
            point.ActiveSlots = _activeSlots(value);
            point.InactiveSlots = _inactiveSlots(value);
            point.XStartTooltip = _startXTooltip(value);
            point.XTooltip = _xTooltip(value);
            point.LengthTooltip = _lengthTooltip(value);
        }
    }
}
