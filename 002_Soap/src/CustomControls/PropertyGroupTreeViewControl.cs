using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Soap.CustomControls
{
    /// <summary>
    /// Tree of property groups whose SelectionHandler the dialogs hand to their view model.
    /// </summary>
    public class PropertyGroupTreeViewControl : PropertyItemTreeView
    {
    }

    /// <summary>
    /// Tree of view types for the viewport selection tool; a viewport type picked in an item's
    /// combo box is reported with that combo box through ViewportValueChangedEvent.
    /// </summary>
    public class ViewportSelectionTreeViewControl : PropertyItemTreeView
    {
        public delegate void ViewportValueChangedEventHandler(ComboBox comboBox, ViewportTypeInfo typeInfo);

        public event ViewportValueChangedEventHandler ViewportValueChangedEvent;

        public ViewportSelectionTreeViewControl()
        {
            AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((sender, e) =>
            {
                if (e.OriginalSource is ComboBox comboBox)
                    ViewportValueChangedEvent?.Invoke(comboBox, comboBox.SelectedItem as ViewportTypeInfo);
            }));
        }
    }
}
