namespace Soap.CustomControls
{
    /// <summary>
    /// Tree of property groups whose SelectionHandler the dialogs hand to their view model.
    /// </summary>
    public class PropertyGroupTreeViewControl : PropertyItemTreeView
    {
    }

    /// <summary>
    /// Tree of view types for the viewport selection tool.
    /// </summary>
    public class ViewportSelectionTreeViewControl : PropertyItemTreeView
    {
    }
}
