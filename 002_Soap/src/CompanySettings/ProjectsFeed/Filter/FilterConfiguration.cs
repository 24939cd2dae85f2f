/*
 * Data holder grouping a filter column's member path, its filter description entries and an action
 * that clears that column's selected property.
 */
using System;
using System.Collections.Generic;
using Soap.CustomControls.TreeListView.FilterControl;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    public class FilterConfiguration
    {
        public string MemberPath { get; set; }
        public IEnumerable<FilterDescriptionViewModel> FilterDescriptions { get; set; }
        public Action ClearSelectedProperty { get; set; }
    }
}
