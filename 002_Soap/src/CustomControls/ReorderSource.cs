/*
 * Names what started a reorder: a drag and drop, or a move up or move down command.
 */
using Soap;
using Soap.CustomControls.TreeListView.FilterControl;
using System.Windows;
using System.Windows.Controls;
using Soap.MVVM;
using Soap.MVVM.Converters;

namespace Soap.CustomControls
{
    public enum ReorderSource
    {
        DragDrop,
        MoveUpCommand,
        MoveDownCommand
    }
}
