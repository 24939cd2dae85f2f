/*
 * Code-behind that sizes the two accordions of the project view. On resize, or when accordion
 * selection changes, it recomputes how much height the dynamic accordion may use. When that value
 * changes, it asks the dynamic accordion to refresh its maximum content height. Newly selected
 * items load their data before the height is recomputed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Windows;
using System.Collections.Specialized;
using Soap.Model.Accordion;
using Soap.Utils;

namespace Soap.ProjectCentral
{
    /// <summary>
    /// Interaction logic for ProjectInsightView.xaml
    /// </summary>
    public partial class ProjectInsightView : SoapView
    {
        /// <summary>
        /// Zero means no dynamic item is open.
        /// </summary>
        private double _dynamicAccordionPermissibleHeight = 0;
        public ProjectInsightView()
        {
            InitializeComponent();

            this.SizeChanged += ProjectInsightView_SizeChanged;
        }

        public ProjectInsightViewModel ViewModel => (ProjectInsightViewModel)DataContext;

        private void ProjectInsightView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReviseDynamicAccorionPermissibleHeight();
        }
        public double DynamicAccordionPermissibleHeight
        {
            get => _dynamicAccordionPermissibleHeight;
            set
            {
                if (_dynamicAccordionPermissibleHeight == value)
                    return;

                _dynamicAccordionPermissibleHeight = value;
                this.RaisePropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(DynamicAccordionPermissibleHeight)));
                this.RefreshProperty(nameof(DynamicAccordionPermissibleHeight));
            }
        }

        /// <summary>
        /// Refreshes the dynamic accordion only when the computed height changes; the feed
        /// accordion is left as it is.
        /// </summary>
        public void ReviseDynamicAccorionPermissibleHeight()
        {
            var permissibleHeight = CalcDynamicAccorionPermissibleHeight();
            if (this.DynamicAccordionPermissibleHeight != permissibleHeight)
            {
                this.DynamicAccordionPermissibleHeight = permissibleHeight;

                refreshAccordionMaxHeight(refreshDynamic: true, refreshActivity: false);
            }
        }

        /// <summary>
        /// Returns 0 when nothing is open. Otherwise it returns the larger of the dynamic
        /// accordion's header-plus-open-item height and the grid height left after the feed
        /// accordion. Example: grid 600 with feed content 200 gives 400; against a dynamic height
        /// of 250 the result is 400. With an open, filtered feed the second term is 0.
        /// </summary>
        private double CalcDynamicAccorionPermissibleHeight()
        {
            if (!dynamicAccordion.IsAnyItemOpen)
                return 0;

            double allHeadersPlusOpenedDynamicItemHeight = dynamicAccordion.GetAllHeadersPlusOpenedItemDefaultHeight();

            var allHeadersPlusOpenedFixedFeedItemHeight = fixedFeedAccordion?.IsAnyItemOpen == true && ViewModel.DoesActivityFeedHaveFilterApplied ? 0 : accordionGrid.ActualHeight - fixedFeedAccordion.GetAllHeadersPlusOpenedItemScrollableContentHeight();

            return Math.Max(allHeadersPlusOpenedDynamicItemHeight, allHeadersPlusOpenedFixedFeedItemHeight);
        }
        private void refreshAccordionMaxHeight(bool refreshDynamic = true, bool refreshActivity = true)
        {
            if (refreshDynamic)
                dynamicAccordion.RefreshMaxContentHeight();

            if (refreshActivity)
                fixedFeedAccordion.RefreshMaxContentHeight();
        }

        /// <summary>
        /// Each added item is awaited in turn so the height reflects loaded content; removals only
        /// recompute. Errors are logged.
        /// </summary>
        private async void Accordion_SelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {    

                if (e.NewItems?.Count > 0)
                {
                    foreach (var item in e.NewItems)
                    {
                        if (item is IRevitAccordionItem addedRevitAccordionItem)
                            await addedRevitAccordionItem.LoadDataAsync();
                    }

                    ReviseDynamicAccorionPermissibleHeight();
                }
                else
                {
                    ReviseDynamicAccorionPermissibleHeight();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }
    }
}
