// Stand-in for Autodesk.Revit.UI.ColorSelectionDialog of Revit's RevitAPIUI.dll. There is no screen to
// show it on: Show closes it at once, cancelled, and the selected colour stays the original one.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum ItemSelectionDialogResult { Canceled, Confirmed }

    public class ColorSelectionDialog
    {
        private Color selectedColor;

        public Color OriginalColor { get; set; } = new Color(0, 0, 0);
        public Color SelectedColor => selectedColor ?? OriginalColor;

        public ItemSelectionDialogResult Show()
        {
            selectedColor = OriginalColor;
            return ItemSelectionDialogResult.Canceled;
        }
    }
}
