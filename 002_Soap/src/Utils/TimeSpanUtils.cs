/*
 * Custom TimeSpan format strings, where backslashes escape the colons.
 */
namespace Soap.Utils
{
    public class TimeSpanUtils
    {
        public const string TimeSpanStringFormat1 = @"hh\:mm\:ss";

        public const string TimeSpanStringFormat2 = @"mm\:ss";
    }
}
