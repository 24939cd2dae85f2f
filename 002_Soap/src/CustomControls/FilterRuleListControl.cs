using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// The list of a view filter's rules beside its category tree.
    /// </summary>
    public class FilterRuleListControl : ListBox
    {
    }
}
