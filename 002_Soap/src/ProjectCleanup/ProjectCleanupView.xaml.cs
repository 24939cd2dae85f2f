using Soap.GuardianPropertyContract;
using Soap.Windows;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Soap.ProjectCleanup
{
    /// <summary>
    /// The project cleanup window: the project's properties as a tree and the project's history.
    /// </summary>
    public partial class ProjectCleanupView : SoapWindow, IPropertyExplorerView, IRelatedElementHostWindow
    {
        private bool historyTabSelectionFinalized;

        public ProjectCleanupView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }

        public ProjectCleanupViewModel ViewModel => DataContext as ProjectCleanupViewModel;

        public double WindowMinWidth { get => MinWidth; set => MinWidth = value; }

        public Window GetWindow() => this;

        /// <summary>
        /// A preselected changeset fixes the history selection; later tab moves keep it.
        /// </summary>
        public void SetHistoryTabSelectionFinalized()
        {
            historyTabSelectionFinalized = true;
            mainTabControl.SelectedItem = historyTabItem;
        }

        public void EnsurePropertyTab() => mainTabControl.SelectedItem = propertiesTabItem;

        public void ClearHistoryTabSelection()
        {
            if (!historyTabSelectionFinalized)
                historyListBox.UnselectAll();
        }

        public void ClearMainTabSelection(TabItem tabItem_toPreserveSelection)
        {
            if (tabItem_toPreserveSelection != propertiesTabItem)
                usedTreeControl.SelectionHandler?.SelectedList?.Clear();
            if (tabItem_toPreserveSelection != historyTabItem)
                ClearHistoryTabSelection();
        }

        public void HandleHistoryListBoxItemChanged() => ViewModel?.ContentSelectionChanged();

        private void HistoryListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A pick narrows the tree to its changesets; false keeps the pick (clearing would undo it).
            ViewModel?.FilterContent(false);
            HandleHistoryListBoxItemChanged();
        }

        public void EnsureHistoryTab(bool forceRefresh)
        {
            if (forceRefresh || mainTabControl.SelectedItem == historyTabItem)
                historyListBox.Items.Refresh();
        }

        public void SetSelectedHistoryItems(IList selectedHistoryItems) => historyListBox.SetSelectedHistoryItems(selectedHistoryItems);

        public void SetFormHitVisibility(bool visible) => IsHitTestVisible = visible;

        public void OnCleanupProcessingFinished() => SetFormHitVisibility(true);

        public void SortTreeviewAfterProcess(MelreNix.Model.PropertyType? forSinglePropertyType)
        {
            foreach (var item in usedTreeControl.Items.OfType<VisualHierarchy.PropertyHierarchyItem>()
                .Where(x => forSinglePropertyType == null || x.PayloadAsIPropertyItem?.PropertyType == forSinglePropertyType))
                item.VisualChildrenCollectionView?.Refresh();
        }

        public void FetchDataForActiveUnderThreasold() => RefreshPropertyNodes();

        public void RefreshPropertyNodes() => usedTreeControl.Items.Refresh();

        private void UsedTreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel == null) return;
            ViewModel.SelectionHandler_CurrentTab = usedTreeControl.SelectionHandler;
            ViewModel.SelectedPropertyType = (e.NewValue as VisualHierarchy.PropertyHierarchyItem)?.PayloadAsIPropertyItem?.PropertyType;
            ViewModel.ContentSelectionChanged();
        }
    }
}
