/*
 * Code-behind for the filter panel, passing changes from its two date range controls into the
 * current tab's filter on the ProjectsViewModel taken from DataContext. A handler pushes a
 * control's range only when the tab's items are loaded, the control is loaded and the filter's
 * suppress flag for that range is off. It also skips the push when the range equals what the
 * filter already holds. That check compares the control's dates, formatted as round-trip "O"
 * strings, with the filter's stored strings, so it matches only when the filter stores dates in
 * that same form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Soap.CustomControls;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// Interaction logic for FilterPanelView.xaml
    /// </summary>
    public partial class FilterPanelView : UserControl
    {
        public FilterPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is not a ProjectsViewModel, which is why each handler tests it
        /// first.
        /// </summary>
        public ProjectsViewModel ViewModel => this.DataContext as ProjectsViewModel;

        private void OnRegisteredDateChanged(object sender, EventArgs e)
        {
            if (ViewModel == null || sender == null)
            {
                return;
            }
            // Events that arrive before the current tab's items are loaded are dropped.
            if (!ViewModel.CurrentTab.IsItemsLoaded)
            {
                return;
            }
            // While the filter's suppress flag is set, changes from the control are ignored, and
            // nothing is written back.
            if (ViewModel.CurrentTabFilter.SuppressRegisterDateQuickRangeChanges)
            {
                return;
            }
            var dateRangeControl = sender as DateRangeControl;
            if (dateRangeControl != null)
            {
                // Ignores events raised while the control is not yet loaded.
                if (!dateRangeControl.IsLoaded)
                {
                    return;
                }
                var currentFrom = ViewModel.CurrentTabFilter.RegisteredFromDate;
                var currentTo = ViewModel.CurrentTabFilter.RegisteredToDate;
                // A cleared date gives a null string, so a control with no date and a filter
                // holding null count as unchanged.
                string originalFrom = dateRangeControl.FromDate?.ToString("O");
                string originalTo = dateRangeControl.ToDate?.ToString("O");
                // Both bounds already match the filter, so the call below is skipped.
                if (currentFrom == originalFrom && currentTo == originalTo)
                {
                    return;
                }
                // Passes the control's nullable dates as they are, not the formatted strings.
                ViewModel.CurrentTabFilter.EnsureRegisteredDate(dateRangeControl.FromDate, dateRangeControl.ToDate);
            }
        }

        /// <summary>
        /// Follows the same steps as OnRegisteredDateChanged, but for the last-saved range and its
        /// own suppress flag.
        /// </summary>
        private void OnLastSavedDateChanged(object sender, EventArgs e)
        {
            if (ViewModel == null || sender == null)
            {
                return;
            }
            if (!ViewModel.CurrentTab.IsItemsLoaded)
            {
                return;
            }
            if (ViewModel.CurrentTabFilter.SuppressLastSavedDateQuickRangeChanges)
            {
                return;
            }
            var dateRangeControl = sender as DateRangeControl;
            if (dateRangeControl != null)
            {
                if (!dateRangeControl.IsLoaded)
                {
                    return;
                }
                var currentFrom = ViewModel.CurrentTabFilter.LastSavedFromDate;
                var currentTo = ViewModel.CurrentTabFilter.LastSavedToDate;
                string originalFrom = dateRangeControl.FromDate?.ToString("O");
                string originalTo = dateRangeControl.ToDate?.ToString("O");
                if (currentFrom == originalFrom && currentTo == originalTo)
                {
                    return;
                }
                ViewModel.CurrentTabFilter.EnsureLastSavedDate(dateRangeControl.FromDate, dateRangeControl.ToDate);
            }
        }
    }
}
