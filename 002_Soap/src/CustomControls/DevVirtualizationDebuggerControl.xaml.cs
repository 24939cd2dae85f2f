/*
 * Counts instances of this debugging control: each constructor numbers itself from a static total,
 * the finalizer counts collected instances, and a mouse-up sets the tooltip to "total / removed
 * (live)".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CustomControls;

public partial class DevVirtualizationDebuggerControl : UserControl
{
    public static int totalCount;
    public static int removedCount;
    public static int currentCount => totalCount - removedCount;
    public static string status => $"{totalCount} / {removedCount} ({currentCount})";
    private int instNumber;
    public DevVirtualizationDebuggerControl()
    {
        instNumber = totalCount++;
        InitializeComponent();
    }

    ~DevVirtualizationDebuggerControl() => removedCount++;
    public string SrNo => instNumber.ToString();

    private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e) => ToolTip = status;
}
