/*
 * Resolves a known-folder id to its path string through the shell32 SHGetKnownFolderPath call,
 * passing default flags and no user token. Two ids are kept as public static fields for callers to
 * hand to GetPath.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Soap.Utils
{
    public static class KnownFolders
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetKnownFolderPath(ref Guid id, int flags, IntPtr token, out IntPtr path);

        public static string GetPath(Guid guid)
        {
            string path = string.Empty;
            IntPtr intPtr = IntPtr.Zero;
            try
            {
                SHGetKnownFolderPath(ref guid, default(Int32), IntPtr.Zero, out intPtr);
                path = Marshal.PtrToStringUni(intPtr);
            }
            finally
            {
                // The shell allocates the returned string with the COM task allocator, so it is
                // freed here even if reading it throws; a zero pointer is accepted and does
                // nothing.
                Marshal.FreeCoTaskMem(intPtr);
            }
            return path;
        }

        public static Guid DownloadsGuid = Guid.Parse("374DE290-123F-4565-9164-39C4925E467B");
        public static Guid DocumentsGuid = Guid.Parse("FDD39AD0-238F-46AF-ADB4-6C85480369C7");
        
        #region get current windows username
        static WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
         
        #endregion
        

    }
}
