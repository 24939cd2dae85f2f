using System;
using System.Runtime.InteropServices;

namespace Soap.Windows.Win32
{
    /// <summary>
    /// The user32 calls RevitParentWindow uses to find an owner for a window.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetLastActivePopup(IntPtr hWnd);
    }
}
