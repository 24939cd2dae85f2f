using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Soap.GuardianPropertyContract;
using Soap.Windows;

namespace Soap.CloudProperties
{
    /// <summary>
    /// The company properties window: the company's properties as a tree and their history.
    /// </summary>
    public partial class CloudPropertiesView : SoapWindow, IPropertyExplorerView
    {
        public CloudPropertiesView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }

        public CloudPropertiesViewModel ViewModel => DataContext as CloudPropertiesViewModel;

        public void EnsurePropertyTab() => mainTabControl.SelectedItem = propertiesTabItem;

        public void ClearHistoryTabSelection()
        {
            historyListBox.UnselectAll();
        }

        public void ClearMainTabSelection(TabItem tabItem_toPreserveSelection)
        {
            if (tabItem_toPreserveSelection != propertiesTabItem)
                propertiesTreeControl.SelectionHandler?.SelectedList?.Clear();
            if (tabItem_toPreserveSelection != historyTabItem)
                ClearHistoryTabSelection();
        }

        public void HandleHistoryListBoxItemChanged() => ViewModel?.ContentSelectionChanged();

        public void EnsureHistoryTab(bool keepSameTabIfPossible)
        {
            if (!keepSameTabIfPossible || mainTabControl.SelectedItem == null)
                mainTabControl.SelectedItem = historyTabItem;
        }

        public void SetSelectedHistoryItems(IList selectedHistoryItems) => historyListBox.SetSelectedHistoryItems(selectedHistoryItems);

        public void SetFormHitVisibility(bool visible) => IsHitTestVisible = visible;

        public void OnCleanupProcessingFinished() => SetFormHitVisibility(true);

        public void SortTreeviewAfterProcess(MelreNix.Model.PropertyType? forSinglePropertyType)
        {
            foreach (var item in propertiesTreeControl.Items.OfType<VisualHierarchy.PropertyHierarchyItem>()
                .Where(x => forSinglePropertyType == null || x.PayloadAsIPropertyItem?.PropertyType == forSinglePropertyType))
                item.VisualChildrenCollectionView?.Refresh();
        }

        public void FetchDataForActiveUnderThreasold() => RefreshPropertyNodes();

        public void RefreshPropertyNodes() => propertiesTreeControl.Items.Refresh();

        private void PropertiesTreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel == null) return;
            ViewModel.SelectionHandler_CurrentTab = propertiesTreeControl.SelectionHandler;
            ViewModel.ContentSelectionChanged();
        }
    }
}
