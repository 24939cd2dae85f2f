namespace Soap.Windows {
    using System;
    using System.Threading;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Two ways of sending keys are used here. keybd_event feeds the system input stream, so the
    /// focused window receives the key. PostMessage queues WM_KEYDOWN/WM_KEYUP to one window and
    /// leaves the real modifier state untouched.
    /// </summary>
    public class LLKeyPress {
        // here: http://msdn.microsoft.com/en-us/library/windows/desktop/dd375731%28v=VS.85%29.aspx
        public const int VK_A = 65;
        public const int VK_SHIFT = 16;
        public const int VK_CONTROL = 17;
        public const int VK_ALT = 18;
        public const int VK_TAB = 9;
        public const int VK_ENTER = 13;
        public const int VK_ESCAPE = 27;
        public const int VK_SPACE = 0x20;
        public const int VK_DELETE = 0x2E;
        public const int VK_BACK = 0x08;
        
        [System.Runtime.InteropServices.DllImport("USER32.DLL")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

        #region P/Invoke
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern uint MapVirtualKey(uint uCode, MVK_MAP_TYPE uMapType);

        // for virtual keypresses; required for low level handling
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, UInt32 dwFlags, UIntPtr dwExtraInfo);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(int vKey);
        #endregion
        
        #region low_level_CapsLock
        /// <summary>
        /// 0x14 is VK_CAPITAL and flag 2 is KEYEVENTF_KEYUP, so this pair is one full press that
        /// flips Caps Lock.
        /// </summary>
        internal static void ToggleCapsLock() {
            LLKeyPress.keybd_event(((byte)(0x14)), ((byte)(0x45)), 0, UIntPtr.Zero);
            LLKeyPress.keybd_event(((byte)(0x14)), ((byte)(0x45)), 2, UIntPtr.Zero);
        }
        
        /// <summary>
        /// The char is cast straight to a byte and used as the virtual-key code, so a char above
        /// 255 loses its high byte.
        /// </summary>
        internal static void PostCharKey(char ch) {
            LLKeyPress.keybd_event(((byte)(ch)), ((byte)(0x45)), 0, UIntPtr.Zero);
            LLKeyPress.keybd_event(((byte)(ch)), ((byte)(0x45)), 2, UIntPtr.Zero);
        }
        
        /// <summary>
        /// Flag 1 is KEYEVENTF_EXTENDEDKEY and 3 adds KEYUP. Every down call needs a matching up
        /// call, or the key stays held.
        /// </summary>
        internal static void PostCharKeyExtended(char ch, bool up) {
            if (up) {
                LLKeyPress.keybd_event(((byte)(ch)), ((byte)(0x45)), 3, UIntPtr.Zero);
            }
            else {
                LLKeyPress.keybd_event(((byte)(ch)), ((byte)(0x45)), 1, UIntPtr.Zero);
            }
        }
        #endregion
        
        private enum KEYBOARD_MSG : uint {
            
            WM_KEYDOWN = 0x00000100,
            
            WM_KEYUP = 0x00000101,
        }
        
        private enum MVK_MAP_TYPE : uint {
            
            VKEY_TO_SCANCODE = 0,
            
            SCANCODE_TO_VKEY = 1,
            
            VKEY_TO_CHAR = 2,
            
            SCANCODE_TO_LR_VKEY = 3,
        }
        
        private enum WH_KEYBOARD_LPARAM : uint {
            
            KEYDOWN = 0x00000001,
            
            KEYUP = 0xC0000001,
        }

        private enum VK_CODES : uint {

            VK_MENU = 18,
        }
        
        private static void OneKey(IntPtr handle, char letter) {
            uint characterCode = LLKeyPress.MapVirtualKey(letter, MVK_MAP_TYPE.VKEY_TO_SCANCODE);
            // The scan code goes into bits 16–23 of lParam above a repeat count of 1. For example,
            // scan code 0x1E gives 0x001E0001 down and 0xC01E0001 up.
            uint lParamKeyDown = ((uint)WH_KEYBOARD_LPARAM.KEYDOWN | characterCode << 16);
            uint lParamKeyUp = ((uint)WH_KEYBOARD_LPARAM.KEYUP | characterCode << 16);
            
            PostMessage(handle, ((uint)KEYBOARD_MSG.WM_KEYDOWN), letter, lParamKeyDown);
            PostMessage(handle, ((uint)KEYBOARD_MSG.WM_KEYUP), letter, lParamKeyUp);
        }
        
        /// <summary>
        /// Each char is posted as its own key to this process's main window. An empty string posts
        /// nothing.
        /// </summary>
        public static void Keys(string command) {
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
            foreach (char letter in command) {
                LLKeyPress.OneKey(handle, letter);
            }
        }
        
        public static void Key(char command) {
            Key(command, IntPtr.Zero);
        }
        
        /// <summary>
        /// A zero handle means the current process's main window.
        /// </summary>
        public static void Key(char command, IntPtr handle) {
            if (handle.Equals(IntPtr.Zero)) {
                handle = Process.GetCurrentProcess().MainWindowHandle;
            }
            
            OneKey(handle, command);
        }

        /// <summary>
        /// Alt goes down before the key and up after it, so the target sees a chord. Changing this
        /// order sends a plain key.
        /// </summary>
        public static void Key_WithAlt2(uint key) {

            keybd_event((byte)(VK_CODES.VK_MENU), (byte)0xB8, 0, UIntPtr.Zero);
            keybd_event((byte)key, (byte)0x8F, 0, UIntPtr.Zero);
            keybd_event((byte)key, (byte)0x8F, 2, UIntPtr.Zero);
            keybd_event((byte)(VK_CODES.VK_MENU), (byte)0xB8, 2, UIntPtr.Zero);
        }
        
        public static void Key_WithCtrl(uint key) {
            keybd_event((byte)(VK_CONTROL), 0, 0, UIntPtr.Zero);
            keybd_event((byte)key, 0, 0, UIntPtr.Zero);
            keybd_event((byte)key, 0, 2, UIntPtr.Zero);
            keybd_event((byte)(VK_CONTROL), 0, 2, UIntPtr.Zero);
        }

        /// <summary>
        /// Sleep blocks the calling thread for 100 ms between key down and key up.
        /// </summary>
        public static void Key_WithAlt(uint key) {
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

            uint characterCode = LLKeyPress.MapVirtualKey(key, MVK_MAP_TYPE.VKEY_TO_SCANCODE);
            uint lParamKeyDown = ((uint)WH_KEYBOARD_LPARAM.KEYDOWN | characterCode << 16);
            uint lParamKeyUp = ((uint)WH_KEYBOARD_LPARAM.KEYUP | characterCode << 16);

            PostMessage(handle, ((uint)KEYBOARD_MSG.WM_KEYDOWN), (uint)VK_CODES.VK_MENU, 0x21380001);//alt key down
            PostMessage(handle, ((uint)KEYBOARD_MSG.WM_KEYDOWN), key, lParamKeyDown);//key down
            System.Threading.Thread.Sleep(100);
            PostMessage(handle, ((uint)KEYBOARD_MSG.WM_KEYUP), key, lParamKeyUp);
            PostMessage(handle, ((uint)KEYBOARD_MSG.WM_KEYUP), (uint)VK_CODES.VK_MENU, 0xC1380001);//alt key up
        }

        internal static bool IsKeyPressed(int vKeyCode) {
            // Bit 15 of the result is set while the key is down at the time of the call.
            return ((GetAsyncKeyState(vKeyCode) >> 15) & 1) != 0;
        }
    }
}
