/*
 * Combines sort direction and filter presence into one state; None is zero and the default.
 */
namespace Soap.CustomControls.TreeListView.FilterControl
{
    public enum SortOrFilterState
    {
        None = 0,
        SortAscending,
        SortDescending,
        FilterOnly,
        SortAscendingAndFilter,
        SortDescendingAndFilter
    }
}
