using Soap;
using Soap.CustomControls.TreeListView.FilterControl;
using System.Windows;
using System.Windows.Controls;
using Soap.MVVM.Commands;
using Soap.MVVM;
using Soap.MVVM.UIControls;
using Soap.MVVM.Converters;
using Soap.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Records which gesture triggered a column reorder.
    /// </summary>
    public enum ReorderSource
    {
        DragDrop,
        MoveUpCommand,
        MoveDownCommand
    }
}
