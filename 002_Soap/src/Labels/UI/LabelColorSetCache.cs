/*
 * Caches the label colour set built from each hex colour string, so one colour is converted only
 * once per key across all threads.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Media;

namespace Soap.Labels.UI
{
    internal static class LabelColorSetCache
    {
        /// <summary>
        /// Keys are case-insensitive, so "#FFAA00" and "#ffaa00" share one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, LabelColorSet> _cache
                          = new ConcurrentDictionary<string, LabelColorSet>(StringComparer.OrdinalIgnoreCase);

        public static LabelColorSet Get(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex))
                return null;

            // An unparseable string makes ConvertFromString throw, and nothing is cached for it.
            return _cache.GetOrAdd(hex, h => LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(h)));
        }
    }
}
