using System;

namespace Soap.Windows.Win32
{
    /// <summary>
    /// WPARAM and LPARAM refer to WndProc
    /// https://learn.microsoft.com/en-us/windows/win32/winmsg/about-messages-and-message-queues
    /// </summary>
    public struct CWPRETSTRUCT
    {
        /// <summary>
        /// Field order and types must match the native layout of the Win32 message-return structure
        /// exactly, because it is read straight from unmanaged memory.
        /// </summary>
        public IntPtr lResult;
        public IntPtr lParam;
        public IntPtr wParam;
        public uint message;
        public IntPtr hwnd;
    }
}
