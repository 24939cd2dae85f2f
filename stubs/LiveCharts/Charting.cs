// Stand-in for LiveCharts 0.9 (core): the global registry of mapper configurations by value type.
using System;
using System.Collections.Generic;
using LiveCharts.Configurations;
using LiveCharts.Defaults;

namespace LiveCharts
{
    public static class Charting
    {
        private static readonly Dictionary<Type, object> Configurations = new Dictionary<Type, object>
        {
            [typeof(ObservablePoint)] = Mappers.Xy<ObservablePoint>().X((p, i) => p.X).Y(p => p.Y)
        };

        /// <summary>Registers (or replaces) the mapper used for values of type T.</summary>
        public static void For<T>(object config, SeriesOrientation orientation = SeriesOrientation.All)
        {
            lock (Configurations) Configurations[typeof(T)] = config;
        }

        internal static object GetConfig(Type type)
        {
            lock (Configurations) return Configurations.TryGetValue(type, out var config) ? config : null;
        }
    }
}
