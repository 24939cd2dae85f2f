using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Soap.Utils
{
    /// <summary>
    /// Helpers for the views: the UI thread's dispatcher, and finding elements in the visual and
    /// logical trees.
    /// </summary>
    public static partial class UIUtils
    {
        /// <summary>
        /// The dispatcher of Revit's UI thread, taken at startup by SetUIDispatch.
        /// </summary>
        public static Dispatcher UIDispatcher { get; private set; }

        /// <summary>
        /// Must run on the UI thread.
        /// </summary>
        public static void SetUIDispatch()
        {
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The first element of type T below parent, depth first, with the given name when one is
        /// given.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent, string name = null) where T : DependencyObject
        {
            if (parent == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match && (name == null || (child as FrameworkElement)?.Name == name))
                {
                    return match;
                }

                var descendant = FindVisualChild<T>(child, name);
                if (descendant != null) return descendant;
            }

            return null;
        }

        /// <summary>
        /// Like FindVisualChild, through the logical tree, so it also finds elements not yet shown.
        /// </summary>
        public static T FindLogicalChild<T>(DependencyObject parent, string name = null) where T : DependencyObject
        {
            if (parent == null) return null;

            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                if (!(child is DependencyObject childObject)) continue;

                if (childObject is T match && (name == null || (childObject as FrameworkElement)?.Name == name))
                {
                    return match;
                }

                var descendant = FindLogicalChild<T>(childObject, name);
                if (descendant != null) return descendant;
            }

            return null;
        }

        /// <summary>
        /// The nearest ancestor of type T.
        /// </summary>
        public static T FindParentOfType<T>(this DependencyObject child) where T : DependencyObject
        {
            foreach (var parent in GetParents(child))
            {
                if (parent is T match) return match;
            }

            return null;
        }

        /// <summary>
        /// The ancestors from the nearest up; where the visual tree ends (a popup's content), the
        /// logical parent carries on.
        /// </summary>
        public static IEnumerable<DependencyObject> GetParents(DependencyObject child)
        {
            var current = child;
            while (current != null)
            {
                current = (current is Visual ? VisualTreeHelper.GetParent(current) : null) ?? LogicalTreeHelper.GetParent(current);
                if (current != null) yield return current;
            }
        }

        /// <summary>
        /// The container of a data item anywhere in a tree view, looking into the realized
        /// containers of each level.
        /// </summary>
        public static TreeViewItem TreeViewItemContainerFromDataObject(ItemContainerGenerator itemContainerGenerator, object dataObject)
        {
            if (itemContainerGenerator == null || dataObject == null) return null;

            if (itemContainerGenerator.ContainerFromItem(dataObject) is TreeViewItem container)
            {
                return container;
            }

            foreach (var item in itemContainerGenerator.Items)
            {
                if (itemContainerGenerator.ContainerFromItem(item) is TreeViewItem parentContainer)
                {
                    var childContainer = TreeViewItemContainerFromDataObject(parentContainer.ItemContainerGenerator, dataObject);
                    if (childContainer != null) return childContainer;
                }
            }

            return null;
        }

        /// <summary>
        /// The height of the list's first shown item; the given default while none is shown.
        /// </summary>
        public static double GetListboxItemHeight(ListBox listBox, double defaultHeight)
        {
            if (listBox == null || listBox.Items.Count == 0) return defaultHeight;

            var container = listBox.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
            return container != null && container.ActualHeight > 0 ? container.ActualHeight : defaultHeight;
        }

        /// <summary>
        /// An image read fully from the stream, frozen so any thread can use it; none without a
        /// stream.
        /// </summary>
        public static ImageSource GetImageSourceFromStream(Stream stream)
        {
            if (stream == null) return null;

            if (stream.CanSeek) stream.Position = 0;

            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = stream;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
