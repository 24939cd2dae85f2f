/*
 * Holds one project tag's identifier, name and value, plus two WPF brushes for its background and
 * highlight colours.
 */
using System.Windows.Media;

namespace Soap.Mapping.ClientModel.Tags
{
    public class ProjectTagWrapper
    {
        public string TagGuid { get; set; }
        public string TagName { get; set; }
        public string TagValue { get; set; }
        public SolidColorBrush BackgroundColor { get; set; }
        public SolidColorBrush HighlightColor { get; set; }
    }
}
