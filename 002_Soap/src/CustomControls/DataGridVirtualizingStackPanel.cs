/*
 * Makes the panel's protected BringIndexIntoView callable from outside, so a caller can scroll a
 * given item index into view.
 */
using System.Windows.Controls;

namespace Soap.CustomControls
{
    public class DataGridVirtualizingStackPanel : VirtualizingStackPanel
    {
        public void BringIntoView(int index)
        {
            BringIndexIntoView(index);
        }
    }
}
