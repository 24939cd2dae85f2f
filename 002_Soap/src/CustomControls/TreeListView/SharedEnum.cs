using Soap.CustomControls.TreeListView.FilterControl;
using System.ComponentModel;

namespace Soap.CustomControls.TreeListView
{
    /// <summary>
    /// Declare sort direction of GridViewColumn.
    /// </summary>
    public enum CustomSortDirection
    {
        /// <summary>
        /// Indicates unsorted column.
        /// </summary>
        None,
        /// <summary>
        /// Indicates sort column in ascendint order.
        /// </summary>
        Ascending,
        /// <summary>
        /// Indicates sort column in descendint order.
        /// </summary>
        Descending
    }

    /// <summary>
    /// Maps CustomSortDirection onto ListSortDirection.
    /// </summary>
    public static class CustomSortDirectionMethods
    {
        /// <summary>
        /// Translate the value of the CustomSortDirection to the ListSortDirection.
        /// </summary>
        /// <param name="customSortDirection"></param>
        /// <returns></returns>
        public static ListSortDirection? GetListSortDirection(this CustomSortDirection customSortDirection)
        {
            // None has no ListSortDirection counterpart, so it maps to null and means unsorted.
            ListSortDirection? listSortDirection = null;
            switch (customSortDirection)
            {
                case CustomSortDirection.Ascending:
                    listSortDirection = ListSortDirection.Ascending;
                    break;
                case CustomSortDirection.Descending:
                    listSortDirection = ListSortDirection.Descending;
                    break;
            }
            return listSortDirection;
        }
    }
}
