namespace Soap.Windows.Win32
{
    /// <summary>
    /// Win32 message numbers passed to Functions.PostMessage/SendMessage.
    /// </summary>
    public static class Constants
    {
        public const int WM_CLOSE = 0x0010;
    }
}
