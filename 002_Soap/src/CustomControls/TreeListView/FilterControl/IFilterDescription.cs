/*
 * Describes one column filter: the member path it reads, its display text, the value and type it
 * compares, the comparison operator, and whether it is a value filter.
 */
using Soap;
using Soap.NewDocLoader.Explorer;
using System;
using Soap.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Net.Http;

namespace Soap.CustomControls.TreeListView.FilterControl
{
    public enum FilterDescriptionType
    {
        String, DateTime
    }

    public interface IFilterDescription
    {
        bool IsValueFilter { get; set; }
        string MemberPath { get; set; }
        string DisplayText { get; set; }
        object Value { get; set; }
        ComparisonOperator ComparisonOperator { get; set; }
        Type Type { get; set; }

        /// <summary>
        /// Returns a new IFilterDescription, so a caller can edit a copy without changing the
        /// original; how deep the copy goes is left to the implementer.
        /// </summary>
        IFilterDescription Clone();
    }
}
