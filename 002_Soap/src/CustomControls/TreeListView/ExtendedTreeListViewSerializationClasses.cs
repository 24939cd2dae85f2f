/*
 * Serializable containers that hold a tree list view's saved column layout. Each settings object
 * is identified by an Id and holds one entry per column, giving the column's name, its sort or
 * filter member path, its order and its width.
 */
using System.Collections.Generic;

namespace Soap.CustomControls.TreeListView
{
    [System.Serializable]
    public class ExtendedTreeListViewSettings
    {
        public string Id { get; set; }
        public List<ExtendedTreeListViewColumnSettings> ColumnSettings { get; set; }

        public ExtendedTreeListViewSettings()
        {
        }
    }

    [System.Serializable]
    public class ExtendedTreeListViewColumnSettings
    {
        public string ColumnName { get; set; }
        public string SortOrFilterMemberPath { get; set; }
        public int ColumnOrder { get; set; }
        public double Width { get; set; }

        public ExtendedTreeListViewColumnSettings()
        {
        }
    }
}
