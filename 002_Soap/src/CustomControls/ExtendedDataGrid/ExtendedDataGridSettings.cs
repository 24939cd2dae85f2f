/*
 * Two serializable settings types: one pairs an Id string with a list of column settings, and each
 * column setting holds only a column name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls.ExtendedDataGrid
{
    [Serializable]
    public class ExtendedDataGridSettings
    {
        public string Id { get; set; }
        
        public List<ExtendedDataGridColumnSettings> ColumnSettings { get; set; }
    }

    [Serializable]
    public class ExtendedDataGridColumnSettings
    {
        public string ColumnName { get; set; }
    }
}
