/*
 * Date range choices whose values are not in declaration order. AllTime is int.MaxValue, the
 * largest value an int can hold.
 */
namespace Soap.ProjectCentral.Timeline
{
    public enum DateRangeType
    {
        FourHours = 24,
        Past1Day =  1,
        Past3Day = 3,
        Past7Day = 7,
        Past1Month = 30,
        Past3Month = 90,
        Past6Month = 180,
        OneDay = 11,
        ThreeDays = 33,
        SevenDays = 77,
        AllTime = 2147483647
    }
}
