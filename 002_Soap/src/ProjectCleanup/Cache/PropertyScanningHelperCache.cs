using System;
using System.Linq;
using System.Runtime.Caching;
using Soap.Utils;

namespace Soap.ProjectCleanup.Cache
{
    /// <summary>
    /// Static process-wide cache for property scans, live only between BeginScanning and
    /// StopScanning; there is one cache at a time, shared by all callers.
    /// </summary>
    public class PropertyScanningHelperCache
    {
        private static MemoryCache cache { get; set; }
        /// <summary>
        /// Starts the property scanning caching
        /// </summary>
        /// <param name="caseCaption">Provide a string that describes the case the caching is for</param>
        /// <param name="ot">Optional.</param>
        public static void BeginScanning(string caseCaption, OperationTracker ot = null)
        {
            try
            {
                ot = ot ?? OperationTracker.NewEntry();

                // A second BeginScanning replaces the current cache without disposing it, and
                // entries added before are no longer found.
                cache = new MemoryCache($"Cache for {caseCaption}");
                DiagnosticLogging.Instance.LogIfEnabled(() => $"PropertyScanningHelperCache.BeginScanning() - case: {caseCaption}", () => ot);
            }
            catch { }
        }

        /// <summary>
        /// True between BeginScanning and StopScanning; callers can use this to skip caching when
        /// no scan is running.
        /// </summary>
        public static bool IsPropertyScanCachingActive()
        {
            return (cache != null);

        }
        /// <summary>
        /// Gets the value from the property scanning cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool GetValue<T>(string key, out T value)
        {
            // When no scan is active cache is null, the Contains call throws, and the catch turns
            // that into a plain miss.
            try
            {
                if (cache.Contains(key))
                {
                    // A stored value of another type fails this cast, and the method then reports
                    // a miss rather than throwing.
                    value = (T)cache.Get(key);
                    return true;
                }
            }
            catch { }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Adds to the property scanning cache
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static bool AddValue<T>(string key, T value, TimeSpan expiration)
        {
            try
            {
                if (cache != null)
                {
                    // MemoryCache.Add keeps an existing entry and returns false for a duplicate
                    // key, so the first value stays until it expires.
                    return cache.Add(key, value, DateTimeOffset.Now.Add(expiration));
                }
            }
            catch { }

            return false;
        }

        public static void StopScanning(string caseCaption, OperationTracker ot = null)
        {
            try
            {
                ot = ot ?? OperationTracker.NewEntry();
                
                if (cache != null)
                {
                    cache.Dispose();
                    cache = null;

                }
            }
            catch { }

            // This runs outside the try, so the stop is logged even when Dispose throws.
            DiagnosticLogging.Instance.LogIfEnabled(() => $"PropertyScanningHelperCache.StopScanning() - case: {caseCaption}", () => ot);
        }

    }
}
