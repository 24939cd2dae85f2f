/*
 * Extension that treats two doubles as equal when their absolute difference is at most the
 * tolerance, boundary included.
 */
using System;

namespace Soap
{
    public static class Doubles
    {
        #region Public Methods
        public static bool IsAlmostEqual(this double firstNumber, double secondNumber, double tolerance = 0.0328084)
        {
            if (Math.Abs(firstNumber - secondNumber) <= tolerance) return true;
            return false;
        }
        #endregion
    }
}
