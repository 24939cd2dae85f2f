/*
 * Holds three enums for the projects feed filters: how a filter is staged, which multiselect
 * category it belongs to, and which preset date range it uses.
 */
namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    public enum FilterOperationType
    {
        None, // a filter not currently staged
        New,
        Modify,
        Delete,
        All
    };

    public enum MultiselectFilterType
    {
        None,
        Group,
        Workshared,
        RevitVersion,
        FileSize,
        FileSizeTrend,
        Administrator,
        ProjectConfig,
        MappingConfig,
        /// <summary>
        /// Other is pinned at 99, apart from the 0 to 8 run before it, so adding members ahead of
        /// it never changes its value.
        /// </summary>
        Other = 99
    }

    public enum DateRangeType
    {
        Custom,
        Today,
        Yesterday,
        Last7Days,
        Last30Days,
        LastMonth,
        Last3Months,
        /// <summary>
        /// The values are implicit, so Last2Days is 7 and Last90Days is 8; declaration order does
        /// not follow span length.
        /// </summary>
        Last2Days,
        Last90Days
    }
}
