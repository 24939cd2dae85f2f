/*
 * Finds the Windows Forms Screen (monitor) holding a WPF window, a native window handle or a
 * point, and lists all screens. The combined lookup prefers the monitor of Revit's main window and
 * falls back to the given window's monitor when no valid Revit application is available.
 */
using Soap.Revit.Applications;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Soap.Utils
{
    public static class ScreenUtils
    {
        public static Screen GetScreenFrom(this Window window)
        {
            var windowHandle = new WindowInteropHelper(window).Handle;
            return Screen.FromHandle(windowHandle);
        }

        public static Screen GetScreenFromHandle(this IntPtr handle)
        {
            return Screen.FromHandle(handle);
        }

        public static Screen GetScreenFrom(Point point)
        {
            // Rounds WPF's double coordinates to the integer point Screen.FromPoint takes;
            // Math.Round rounds halves to even, so (10.5, 3.2) becomes (10, 3).
            int x = (int)Math.Round(point.X);
            int y = (int)Math.Round(point.Y);
            return Screen.FromPoint(new System.Drawing.Point(x, y));
        }

        public static IEnumerable<Screen> AllScreens()
        {
            return Screen.AllScreens;
        }

        /// <summary>
        /// Try obtaining the screen from Revit main window, if it isn't possible, then it defaults to use
        /// the Screen of the given Window.
        /// </summary>
        public static Screen GetScreenFromRevitOrWindow(Window window)
        {
            Screen screen = null;
            var app = SoapApplication.TryGettingRevitApplication();
            // A null application makes the comparison false, so Revit's window handle is read only
            // from an application object that exists and is still valid.
            if (app?.IsValidObject == true)
            {
                screen = GetScreenFromHandle(new Autodesk.Revit.UI.UIApplication(app).MainWindowHandle);
            }

            // Uses the window's own screen when the Revit branch was skipped.
            screen ??= GetScreenFrom(window);

            return screen;
        }
    }
}
