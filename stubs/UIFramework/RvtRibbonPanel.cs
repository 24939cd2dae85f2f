// Stand-in for UIFramework.RvtRibbonPanel of Revit's UIFramework.dll: the kind of AdWindows ribbon
// panel that Revit itself puts on its tabs.
namespace UIFramework
{
    public class RvtRibbonPanel : Autodesk.Windows.RibbonPanel
    {
    }
}
