/*
 * Lists the comparison operators that filter descriptions use; Equal is zero and so the default.
 */
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Mapping.ClientModel;
using Soap.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Soap.CustomControls.TreeListView
{
    public enum ComparisonOperator
    {
        Equal,
        LessThan,
        GreaterThan,
        Between,
    }
}
