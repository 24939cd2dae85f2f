/*
 * Values match the Win32 MONITOR_DPI_TYPE numbers: effective is 0, angular is 1 and raw is 2.
 */
namespace Soap.Utils
{
    public enum MonitorDpiType
    {
        Effective = 0,
        Angular = 1,
        Raw = 2
    }
}
