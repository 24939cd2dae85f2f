/*
 * Win32 helpers that tie WPF windows to the Revit main window. They choose an owner handle, remove
 * title-bar buttons by clearing style bits, bring Revit to the front and switch redraw off and on.
 * Owner selection falls back through candidate handles in turn, and a handle whose title is empty
 * counts as unusable. Revit's handle comes from SoapApplication.TryGettingRevitApplication, and
 * IntPtr.Zero stands for no valid application.
 */
using System;
using Soap.Windows;
using Soap.Windows.Win32;
using System.Diagnostics;
using Autodesk.Revit.UI;
using System.Windows.Interop;
using System.Text;
using System.Runtime.InteropServices;
using Soap.Utils;
using Soap.Revit.Applications;


namespace Soap.MVVM
{
    public static class RevitParentWindow
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowTextLength(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// GWL_STYLE selects the window-style word read by GetWindowLong and written by
        /// SetWindowLong, and the WS_ constants are single bits within that word.
        /// </summary>
        const int GWL_STYLE = -16;
        const int WS_MAXIMIZEBOX = 0x10000;
        const int WS_MINIMIZEBOX = 0x20000;
        const int WS_SYSMENU = 0x0008_0000;
        const int SW_RESTORE = 9;

        [DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
        /// <summary>
        /// WM_SETREDRAW stops repainting when wParam is 0 and resumes it when wParam is 1;
        /// SuspendUIUpdates and ResumeUIUpdates send these values.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        private const int WM_USER = 0x0400;
        private const int EM_GETEVENTMASK = (WM_USER + 59);
        private const int EM_SETEVENTMASK = (WM_USER + 69);

        /// <summary>
        /// If Revit is minimized it is restored before being made the foreground window; when no
        /// valid Revit handle exists, nothing happens.
        /// </summary>
        public static void BringRevitToFront()
        {
            var revitHWND = GetRevitMainWindowHandle();
            if (revitHWND != IntPtr.Zero)
            {
                if (IsIconic(revitHWND))
                {
                    ShowWindow(revitHWND, SW_RESTORE);
                }
                SetForegroundWindow(revitHWND);
            }
        }

        public static string GetWindowTitle(IntPtr hWnd)
        {
            // One is added for the terminating null that GetWindowText counts in its buffer size;
            // for example, a 5-character title needs a capacity of 6. A zero handle or an untitled
            // window yields an empty string, and the callers treat that as unusable.
            var length = GetWindowTextLength(hWnd) + 1;
            var title = new StringBuilder(length);
            GetWindowText(hWnd, title, length);

            return title.ToString();
        }

        /// <summary>
        /// The owner is Revit's main window, or the current process's main window when Revit's
        /// handle has no title, which includes IntPtr.Zero. parentHandle.Handle is the window's own
        /// HWND and stays IntPtr.Zero until the window's source is created.
        /// </summary>
        public static void SetRevitAsParent(this System.Windows.Window window)
        {
            var parentHandle = new WindowInteropHelper(window);
            parentHandle.Owner = GetRevitMainWindowHandle();

            if (string.IsNullOrEmpty(GetWindowTitle(parentHandle.Owner)))
                parentHandle.Owner = Process.GetCurrentProcess().MainWindowHandle;

            // Only the two box bits are cleared and every other style bit is kept; for example,
            // 0x16CF0000 & ~0x10000 & ~0x20000 gives 0x16CC0000.
            SetWindowLong(parentHandle.Handle,
                GWL_STYLE, GetWindowLong(parentHandle.Handle, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }
        /// <summary>
        /// The active window is the first choice of owner. If it has no title, the code tries the
        /// last active popup of Revit's main window, then Revit's main window itself, then the
        /// process's main window.
        /// </summary>
        public static void SetActiveWindowAsParent(this System.Windows.Window window)
        {
            var parentHandle = new WindowInteropHelper(window);

            parentHandle.Owner = UnsafeNativeMethods.GetActiveWindow();
            if (string.IsNullOrEmpty(GetWindowTitle(parentHandle.Owner)))
            {
                var parent = UnsafeNativeMethods.GetLastActivePopup(GetRevitMainWindowHandle());
                if (string.IsNullOrEmpty(GetWindowTitle(parent)))
                {
                    parentHandle.Owner = GetRevitMainWindowHandle();
                    if (string.IsNullOrEmpty(GetWindowTitle(parentHandle.Owner)))
                        parentHandle.Owner = Process.GetCurrentProcess().MainWindowHandle;
                }
                else
                {
                    parentHandle.Owner = parent;
                }
            }
            SetWindowLong(parentHandle.Handle,
                GWL_STYLE, GetWindowLong(parentHandle.Handle, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }
        public static IntPtr GetRevitMainWindowHandle()
        {
            var revit = SoapApplication.TryGettingRevitApplication();
            // A null revit and an invalidated object both return IntPtr.Zero.
            if (revit?.IsValidObject == true)
            {
                return new UIApplication(revit).MainWindowHandle;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// When hideCloseButton is set, the system-menu bit is cleared as well, which removes the
        /// close button together with the window menu.
        /// </summary>
        public static void HideMinimizeMaximizeButton(this System.Windows.Window window, bool hideCloseButton = false)
        {
            var parentHandle = new WindowInteropHelper(window);

            if (hideCloseButton)
            {
                SetWindowLong(parentHandle.Handle, GWL_STYLE, GetWindowLong(parentHandle.Handle, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX & ~WS_SYSMENU);

            }

            else
            {
                SetWindowLong(parentHandle.Handle, GWL_STYLE, GetWindowLong(parentHandle.Handle, GWL_STYLE) & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
            }
        }
        public static void HideCloseButton(this System.Windows.Window window)
        {
            var parentHandle = new WindowInteropHelper(window);

            SetWindowLong(parentHandle.Handle, GWL_STYLE, GetWindowLong(parentHandle.Handle, GWL_STYLE) & ~WS_SYSMENU);
        }
        /// <summary>
        /// The handle is read straight from the given UIControlledApplication, with no validity
        /// check and no fallback.
        /// </summary>
        public static IntPtr GetRevitMainWindowHandle(UIControlledApplication app)
        {
            return app.MainWindowHandle;
        }

        /// <summary>
        /// The window stops repainting until ResumeUIUpdates sends WM_SETREDRAW with 1, so calls to
        /// the two methods should be paired.
        /// </summary>
        public static void SuspendUIUpdates(this System.Windows.Window window)
        {
            var hWnd = new WindowInteropHelper(window);
            SendMessage(hWnd.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        }
        public static void ResumeUIUpdates(this System.Windows.Window window)
        {
            var hWnd = new WindowInteropHelper(window);
            SendMessage(hWnd.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        }
    }
}
