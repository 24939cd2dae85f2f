/*
 * MK_LBUTTON is 1, the Win32 key-state flag for the left mouse button.
 */
namespace Soap.Windows.Win32
{
    public enum KeyStates
    {
        MK_LBUTTON = 1,
    }
}
