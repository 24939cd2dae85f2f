/*
 * Light is 0 and so is the default; Dark is 1.
 */
namespace Soap.Revit.UI
{
    public enum AppUITheme
    {
        Light,
        Dark
    }
}
