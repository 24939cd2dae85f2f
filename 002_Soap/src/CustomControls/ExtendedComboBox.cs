using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// The combo box that the add-in's own combo boxes build on.
    /// </summary>
    public class ExtendedComboBox : ComboBox
    {
    }
}
