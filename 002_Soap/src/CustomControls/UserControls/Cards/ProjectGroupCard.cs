using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Soap.CustomControls.UserControls.Cards
{
    /// <summary>
    /// The card of one project group in a list: the group's name with its project count.
    /// </summary>
    public class ProjectGroupCard : UserControl
    {
        public ProjectGroupCard()
        {
            var caption = new TextBlock { Margin = new Thickness(4), TextTrimming = TextTrimming.CharacterEllipsis };
            caption.SetBinding(TextBlock.TextProperty, new Binding("GroupNameWithCount"));
            Content = caption;
        }
    }
}
