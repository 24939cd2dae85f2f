using Soap.Windows.Win32;

namespace Soap.Windows
{
    /// <summary>
    /// Holds the Windows hook set on Revit's windows; Stop removes it.
    /// </summary>
    public class WindowInterceptor
    {
        private nint hookHandle;

        public void Stop()
        {
            if (hookHandle != 0)
            {
                Functions.UnhookWindowsHookEx(hookHandle);
                hookHandle = 0;
            }
        }
    }
}
