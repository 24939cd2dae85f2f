/*
 * Defines a column filter control that can be turned on or off and set up for a column.
 */
namespace Soap.CustomControls.TreeListView.FilterControl
{
    public interface IGridViewColumnFilterControl
    {
        bool IsActive { get; set; }

        void InitializeFilter(CustomGridViewColumn column);
    }
}
