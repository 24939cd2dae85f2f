using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Helpers
{
    public static class MathUtils
    {
        /// <summary>
        /// How far the values spread around their mean (population standard deviation); 0 for
        /// no values.
        /// </summary>
        public static double StandardDeviation(IEnumerable<double> values)
        {
            var list = values?.ToList() ?? new List<double>();
            if (list.Count == 0)
            {
                return 0;
            }

            var mean = list.Average();
            return Math.Sqrt(list.Sum(v => (v - mean) * (v - mean)) / list.Count);
        }
    }
}
