using System;

namespace Soap.Utils
{
    /// <summary>
    /// A date as the views show it; DateTimeUtilsLocale does the formatting.
    /// </summary>
    public static class DateTimeUtils
    {
        public static string GetUserFriendlyDate(DateTime date, bool includeTime = false, bool isUTC = false)
        {
            return includeTime
                ? DateTimeUtilsLocale.GetUserFriendlyDateAndTime(date, isUTC)
                : DateTimeUtilsLocale.GetUserFriendlyDate(date, isUTC);
        }
    }
}
