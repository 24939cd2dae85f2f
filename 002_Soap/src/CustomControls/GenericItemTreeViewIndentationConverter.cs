using System;
using System.Globalization;
using System.Windows.Data;

namespace Soap.CustomControls
{
    /// <summary>
    /// Gives the indentation element that the provider holds for a tree item's level (1 for a
    /// root item).
    /// </summary>
    public class GenericItemTreeViewIndentationConverter : IValueConverter
    {
        public TreeClassificationIndentationProvider IndentationProvider { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var level = 0;
            for (var item = value as IVisualHierarchyItem; item != null; item = item.VisualParent)
            {
                level++;
            }

            return IndentationProvider?.GetIndentation(level);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Holds one indentation element per tree level; levels below the third take the third's.
    /// </summary>
    public class TreeClassificationIndentationProvider
    {
        public object LevelOneIndentation { get; set; }

        public object LevelTwoIndentation { get; set; }

        public object LevelThreeIndentation { get; set; }

        public object GetIndentation(int level)
        {
            switch (level)
            {
                case 0:
                    return null;
                case 1:
                    return LevelOneIndentation;
                case 2:
                    return LevelTwoIndentation;
                default:
                    return LevelThreeIndentation;
            }
        }
    }
}
