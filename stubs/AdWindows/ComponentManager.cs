// Stand-in for Autodesk.Windows.ComponentManager of Revit's AdWindows.dll: the host's ribbon and its
// click event. The ribbon starts with Revit's "Add-Ins" and "Modify" tabs.
using System;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl("Add-Ins", "Modify");

        public static event EventHandler<UIElementActivatedEventArgs> UIElementActivated;

        /// <summary>The host calls this when a ribbon item is clicked.</summary>
        public static void RaiseUIElementActivated(RibbonItem item) =>
            UIElementActivated?.Invoke(Ribbon, new UIElementActivatedEventArgs(item));
    }

    public class UIElementActivatedEventArgs : EventArgs
    {
        public UIElementActivatedEventArgs(RibbonItem item) { Item = item; }

        public RibbonItem Item { get; }
    }
}
