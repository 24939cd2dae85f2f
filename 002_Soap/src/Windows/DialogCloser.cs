using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Soap.Windows
{
    /// <summary>
    /// Answers a dialog of Revit by pressing its button with the given caption. Only a dialog
    /// owned by Revit's main window, or titled with Revit's version name, is touched; a dialog
    /// without such a button is left open.
    /// </summary>
    public class DialogCloser
    {
        private const uint GW_OWNER = 4;
        private const uint BM_CLICK = 0x00F5;

        public DialogCloser(string revitVersionName, string buttonCaption, IntPtr revitHandle, IntPtr dialogHandle)
        {
            if (dialogHandle == IntPtr.Zero || string.IsNullOrEmpty(buttonCaption))
                return;

            var isOwnedByRevit = revitHandle != IntPtr.Zero && GetWindow(dialogHandle, GW_OWNER) == revitHandle;
            var title = new StringBuilder(256);
            GetWindowText(dialogHandle, title, title.Capacity);
            var isTitledByRevit = !string.IsNullOrEmpty(revitVersionName) && title.ToString().IndexOf(revitVersionName, StringComparison.OrdinalIgnoreCase) >= 0;
            if (!isOwnedByRevit && !isTitledByRevit)
                return;

            var button = FindWindowEx(dialogHandle, IntPtr.Zero, "Button", buttonCaption);
            if (button != IntPtr.Zero)
            {
                SendMessage(button, BM_CLICK, IntPtr.Zero, IntPtr.Zero);
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
