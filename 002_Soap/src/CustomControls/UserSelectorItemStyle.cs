using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// The look of a selectable entry in a picker list: the card fills the row's width.
    /// </summary>
    public class UserSelectorItemStyle : Style
    {
        public UserSelectorItemStyle() : base(typeof(ListBoxItem))
        {
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            Setters.Add(new Setter(Control.PaddingProperty, new Thickness(2)));
        }
    }
}
