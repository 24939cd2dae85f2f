using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Enumerable.DistinctBy of .NET 6, which the callers use through System.Linq and net48 lacks:
    /// the first element of each key, in order.
    /// </summary>
    internal static class DistinctByExtension
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item))) yield return item;
            }
        }
    }
}
