// Stand-in for the UI theme classes of Revit's RevitAPIUI.dll (Autodesk.Revit.UI.UIThemeManager,
// UITheme, Events.ThemeChangedEventArgs, Events.ThemeType).
namespace Autodesk.Revit.UI
{
    public static class UIThemeManager
    {
        public static UITheme CurrentTheme { get; set; } = UITheme.Light;
    }

    public enum UITheme
    {
        Light = 0,
        Dark = 1,
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ThemeChangedEventArgs : System.EventArgs
    {
        public ThemeType ThemeChangedType { get; }
    }

    public enum ThemeType
    {
        Application = 0,
    }
}
