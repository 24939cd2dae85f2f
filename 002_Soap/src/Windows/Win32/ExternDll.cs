namespace Soap.Windows.Win32
{
    //Provide the name of the Win32 DLL
    public static class ExternDll
    {
        /// <summary>
        /// The DLL name is shared so every DllImport refers to the same library.
        /// </summary>
        public const string User32 = "user32.dll";
    }
}
