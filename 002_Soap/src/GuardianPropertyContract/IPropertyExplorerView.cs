namespace Soap.GuardianPropertyContract
{
    using System.Windows;
    using System.Windows.Markup;

    /// <summary>
    /// View-side operations that the view model calls to steer tabs, selection and tree refresh.
    /// </summary>
    public interface IPropertyExplorerView
    {
        void EnsurePropertyTab();

        void ClearHistoryTabSelection();

        /// <summary>
        /// The tab passed in keeps its selection; selection is cleared on all other main tabs.
        /// </summary>
        void ClearMainTabSelection(System.Windows.Controls.TabItem tabItem_toPreserveSelection = null);

        void HandleHistoryListBoxItemChanged();

        /// <summary>
        /// Makes sure that the Status Filter is applied correctly always.
        /// 
        /// As soon as we attempt to filter History tab elements, 
        /// or when we reset the History filter mode,
        /// we need to be sure that if -that- tab is selected, then
        /// the history item should be created
        /// </summary>
        void EnsureHistoryTab(bool forceRefresh = false);

        void SetSelectedHistoryItems(System.Collections.IList selectedHistoryItems);

        /// <summary>
        /// Turns hit testing of the form on or off, so input can be blocked while processing runs.
        /// </summary>
        void SetFormHitVisibility(bool visible);

        void OnCleanupProcessingFinished();

        /// <summary>
        /// When the argument is null, sorting is not limited to one property type.
        /// </summary>
        void SortTreeviewAfterProcess(MelreNix.Model.PropertyType? forSinglePropertyType);

        void FetchDataForActiveUnderThreasold();

        // because the tree view gets built concurrently,
        // its sometimes necessary to manually call this method
        // from the tab selection change event handler
        void RefreshPropertyNodes();
    }
}
