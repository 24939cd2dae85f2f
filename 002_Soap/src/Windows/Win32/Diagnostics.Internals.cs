/*
 * Wraps Win32 window, hook and network-drive calls and forwards operating-system power and session
 * events to the application's event aggregator. Functions is a static set of P/Invoke declarations
 * plus two helpers: one puts a WPF window into keyboard resize mode, and the other compares the
 * processes that own two windows. SystemEventsMethods is a lazily created shared instance. Its
 * static handlers turn suspend, resume, lock, unlock, logon and logoff notifications into one
 * event type and publish it. Nothing is forwarded until SubscribeEvents is called, and Dispose
 * removes the handlers again.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using Soap.Events.General;

namespace Soap.Windows.Win32
{
    public static class Functions
    {
        /// <summary>
        /// WM_SYSCOMMAND and the SC_ values are window-menu command codes; of these, only SC_SIZE
        /// is used here, by SendSizeCommand.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_CLOSE = 0xF060;
        private const int SC_CONTEXTHELP = 0xF180;
        private const int SC_DEFAULT = 0xF160;
        private const int SC_HOTKEY = 0xF150;
        private const int SC_HSCROLL = 0xF080;
        private const int SCF_ISSECURE = 0x00000001;
        private const int SC_KEYMENU = 0xF100;
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_MINIMIZE = 0xF020;
        private const int SC_MONITORPOWER = 0xF170;
        private const int SC_MOUSEMENU = 0xF090;
        private const int SC_MOVE = 0xF010;
        private const int SC_NEXTWINDOW = 0xF040;
        private const int SC_PREVWINDOW = 0xF050;
        private const int SC_RESTORE = 0xF120;
        private const int SC_SCREENSAVE = 0xF140;
        private const int SC_SIZE = 0xF000;
        private const int SC_TASKLIST = 0xF130;
        private const int SC_VSCROLL = 0xF070;
        /// <summary>
        /// Values for GetWindow's flag argument, which choose the related window it returns: first,
        /// last, next or previous sibling, owner, or first child.
        /// </summary>
        public const int GW_HWNDFIRST = 0;
        public const int GW_HWNDLAST = 1;
        public const int GW_HWNDNEXT = 2;
        public const int GW_HWNDPREV = 3;
        public const int GW_OWNER = 4;
        public const int GW_CHILD = 5;
        public const int GW_MAX = 5;


        /// <summary>
        /// Callback signature for SetWindowsHookEx; the caller must keep the delegate referenced
        /// for as long as the hook is installed, or the garbage collector can free it while native
        /// code still calls it.
        /// </summary>
        public delegate nint HookProc(int nCode, nint wParam, nint lParam);

        [ DllImport("kernel32.dll", SetLastError = true) ]
        public static extern int GetLastError();

        [ DllImport("kernel32.dll") ]
        public static extern uint GetCurrentThreadId();

        [ DllImport("user32.dll") ]
        public static extern nint SetWindowsHookEx(HookType hook, HookProc callback, nint hMod, uint dwThreadId);

        [ DllImport("user32.dll") ]
        public static extern nint GetDlgItem(nint hDlg, int nIDDlgItem);

        [ DllImport("user32.dll") ]
        public static extern nint UnhookWindowsHookEx(nint hhk);

        [ DllImport("user32.dll") ]
        public static extern nint CallNextHookEx(nint hhk, int nCode, nint wParam, nint lParam);

        #region Window Functions

        [ DllImport("user32.dll") ]
        public static extern nint SetWindowLong(nint hWnd, int nIndex, nint dwNewLong);

        [ DllImport("user32.dll") ]
        public static extern nint DefDlgProc(nint hDlg, uint Msg, nint wParam, nint lParam);

        [ DllImport("user32.dll") ]
        public static extern nint GetWindowTextLength(nint hWnd);

        [ DllImport("user32.dll") ]
        public static extern int EndDialog(nint hDlg, nint nResult);

        [ DllImport("user32.Dll") ]
        public static extern nint GetLastActivePopup(nint hwnd);

        [ DllImport("user32.dll") ]
        public static extern int SetWindowText(nint hwnd, string str);

        /// <summary>
        /// maxLength counts characters including the terminator and must not exceed the
        /// StringBuilder's capacity; sizing it as GetWindowTextLength plus one reads the whole
        /// title.
        /// </summary>
        [ DllImport("user32.dll") ]
        public static extern int GetWindowText(nint hWnd, StringBuilder text, int maxLength);

        [ DllImport("user32.dll") ]
        public static extern int InternalGetWindowText(nint hwnd, StringBuilder s, int nMaxCount);

        [ DllImport("User32.Dll") ]
        public static extern void GetClassName(nint hwnd, StringBuilder s, int nMaxCount);

        [ DllImport("user32.dll") ]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [ DllImport("user32.dll") ]
        public static extern int FindWindowEx(nint parent_h, nint child_h, string lpClassName, string lpWindowName);

        [ DllImport("user32.dll") ]
        public static extern int GetWindow(nint hwnd, int flag);

        [ DllImport("User32.dll") ]
        public static extern int SendMessage(nint hwnd, uint Msg, int wParam, int lParam);

        [ DllImport("User32.dll") ]
        public static extern int PostMessage(nint hwnd, uint Msg, int wParam, int lParam);

        [ DllImport("User32.dll") ]
        public static extern int SetActiveWindow(nint hwnd);

        [ DllImport("user32") ]
        public static extern int EnumWindows(EnumProc cbf, int lParam);

        [ DllImport("user32") ]
        public static extern int EnumChildWindows(nint hwnd, EnumProc cbf, int lParam);

        [ DllImport("user32.dll") ]
        public static extern uint GetWindowThreadProcessId(nint hwnd, out uint lpdwProcessId);

        [ DllImport("User32.dll") ]
        public static extern bool EnumThreadWindows(uint dwThreadId, EnumProc cbf, int lParam);

        [ DllImport("user32.dll") ]
        public static extern nint GetForegroundWindow();

        //http://msdn.microsoft.com/en-us/library/aa385410.aspx
        [ DllImport("mpr.dll",
                    EntryPoint = "WNetGetConnection",
                    SetLastError = true,
                    CharSet = CharSet.Unicode) ]
        public static extern int WNetGetConnection(
            [ MarshalAs(UnmanagedType.LPTStr) ] string localName,
            [ MarshalAs(UnmanagedType.LPTStr) ]StringBuilder remoteName,
            ref int length);

        [ DllImport("User32.dll") ]
        public static extern bool PrintWindow(nint hwnd, nint hdcBlt, int nFlags);

        [ DllImport("User32.dll") ]
        public static extern bool GetWindowRect(nint hwnd, out Rect lpRect);


        /// <summary>
        /// Managed view of the message data that a call-window-procedure hook receives through
        /// lParam; the fields are laid out in declaration order, so reordering them changes which
        /// native bytes land in which field when the struct is read from a pointer.
        /// </summary>
        public struct CWPSTRUCT
        {
            public nint lparam;
            public nint wparam;
            public int message;
            public nint hwnd;
        }


        /// <summary>
        /// Callback for EnumWindows, EnumChildWindows and EnumThreadWindows, called once per window
        /// with the lParam passed to the enumeration; returning false stops the walk early.
        /// </summary>
        public delegate bool EnumProc(nint hwnd, int lParam);

        /// <summary>
        /// Extension on a WPF Window that sends the system size command to its native handle,
        /// entering the same sizing mode as choosing Size from the window menu. SendMessage blocks
        /// until the window has handled the message. WindowInteropHelper's handle is zero until the
        /// window's native source exists, so call this after the window is shown.
        /// </summary>
        public static void SendSizeCommand(this Window window)
        {
            SendMessage(new WindowInteropHelper(window).Handle, WM_SYSCOMMAND, SC_SIZE, 0);
        }

        #endregion

        /// <summary>
        /// Resolves the process behind the current foreground window and the process behind the
        /// given handle, then compares their ids; a different window of the same process in front
        /// still gives true.
        /// </summary>
        public static bool IsItActiveApplication(nint appWindowHandle)
        {
            var foregroundApp = GetProcessByWindowHandle(GetForegroundWindow());
            var thisApp = GetProcessByWindowHandle(appWindowHandle);
            return foregroundApp.Id == thisApp.Id;
        }

        /// <summary>
        /// Reads the window's owning process id through the native call, then loads the Process
        /// object for it; GetProcessById throws if no process with that id is running.
        /// </summary>
        private static System.Diagnostics.Process GetProcessByWindowHandle(nint handle)
        {
            GetWindowThreadProcessId(handle, out uint processId);
            return System.Diagnostics.Process.GetProcessById((int) processId);
        }
    }

    public class SystemEventsMethods : IDisposable
    {
        /// <summary>
        /// Created on the first read of Instance and reused for every later read.
        /// </summary>
        private static SystemEventsMethods _instance;

        public static SystemEventsMethods Instance => _instance ?? ( _instance = new SystemEventsMethods() );

        /// <summary>
        /// Attaches the two static handlers; calling this twice attaches them twice, so each
        /// notification is published twice until UnsubscribeEvents has run as often.
        /// </summary>
        public void SubscribeEvents()
        {
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch    += SystemEvents_SessionSwitch;
        }

        public void UnsubscribeEvents()
        {
            // Removing a handler that is not attached does nothing, so this can run before
            // SubscribeEvents or repeatedly.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;

        }

        /// <summary>
        /// Maps only Suspend to Sleep and Resume to Resume; any other mode, such as a battery
        /// status change, leaves the result at None and publishes nothing.
        /// </summary>
        private static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // The empty catch swallows any exception from the mapping or from publishing,
            // including one thrown by a subscriber, so it never propagates back into the
            // SystemEvents dispatch.
            try
            {
                var result = PowerModeOrSessionSwitchType.None;

                switch (e.Mode)
                {
                    case PowerModes.Suspend:
                        result = PowerModeOrSessionSwitchType.Sleep;
                        break;

                    case PowerModes.Resume:
                        result = PowerModeOrSessionSwitchType.Resume;
                        break;
                }

                if (result != PowerModeOrSessionSwitchType.None)
                {
                    Revit.Applications.SoapApplication.EventAggregator
                         .GetEvent<SystemPowerModeOrSessionSwitchEvent>()
                         .Publish(new SystemPowerModeOrSessionSwitchEventArgs
                                  {
                                      PowerModeOrSessionSwitchType = result
                                  });
                }
            }
            catch { }
        }

        /// <summary>
        /// Forwards lock, unlock, logon and logoff; other reasons, such as console or remote
        /// connect and disconnect, stay None and are dropped, and exceptions are swallowed as in
        /// the power handler.
        /// </summary>
        private static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            try
            {
                var result = PowerModeOrSessionSwitchType.None;

                switch (e.Reason)
                {
                    case SessionSwitchReason.SessionLock:
                        result = PowerModeOrSessionSwitchType.SessionLock;
                        break;

                    case SessionSwitchReason.SessionUnlock:
                        result = PowerModeOrSessionSwitchType.SessionUnlock;
                        break;

                    case SessionSwitchReason.SessionLogon:
                        result = PowerModeOrSessionSwitchType.SessionLogon;
                        break;

                    case SessionSwitchReason.SessionLogoff:
                        result = PowerModeOrSessionSwitchType.SessionLogoff;
                        break;
                }

                if (result != PowerModeOrSessionSwitchType.None)
                {
                    // Both handlers publish the same event type, so a subscriber can tell power
                    // changes from session changes only by PowerModeOrSessionSwitchType.
                    Revit.Applications.SoapApplication.EventAggregator
                         .GetEvent<SystemPowerModeOrSessionSwitchEvent>()
                         .Publish(new SystemPowerModeOrSessionSwitchEventArgs
                                  {
                                      PowerModeOrSessionSwitchType = result
                                  });
                }
            }
            catch { }
        }

        /// <summary>
        /// Only unsubscribes; _instance still holds this object, so a later SubscribeEvents call on
        /// Instance reattaches the handlers.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeEvents();
        }
    }
}
