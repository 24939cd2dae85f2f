using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.Utils;
using Soap.VisualHierarchy;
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
            foreach (var item in propertiesTreeControl.Items.OfType<VisualHierarchy.PropertyHierarchyItem>()
                .Where(x => forSinglePropertyType == null || x.PayloadAsIPropertyItem?.PropertyType == forSinglePropertyType))
                item.VisualChildrenCollectionView?.Refresh();
        }

        public void FetchDataForActiveUnderThreasold() => RefreshPropertyNodes();

        public void RefreshPropertyNodes() => propertiesTreeControl.Items.Refresh();

        private void CloudPropertiesView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null) return;
            // The one history list shows the added changesets (ProjectHistory).
            ViewModel.HistoryBehavior.LastChangeType = ChangeType.Added;
            ViewModel.StartLoadingLoadHistory(this);
        }

        private void HistoryListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) => ViewModel?.HandleHistoryListBoxSelectionChanged();

        private void PropertiesTreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel == null) return;
            ViewModel.SelectionHandler_CurrentTab = propertiesTreeControl.SelectionHandler;
            OpenPropertyKind(e.NewValue as PropertyHierarchyItem);
            ViewModel.ContentSelectionChanged();
        }

        private void PropertiesTreeControl_Expanded(object sender, RoutedEventArgs e) => OpenPropertyKind((e.OriginalSource as FrameworkElement)?.DataContext as PropertyHierarchyItem);

        /// <summary>
        /// A kind the company has (its button shows while the view model's Has flag is set) is opened as
        /// its group node would be: it becomes the selected property type and is loaded the first time.
        /// </summary>
        private void PropertyKindButton_Click(object sender, RoutedEventArgs e)
        {
            var propertyType = (PropertyType)((FrameworkElement)sender).Tag;
            if (ViewModel == null) return;
            ViewModel.SelectedPropertyType = propertyType;
            if (ViewModel.PropertyTypesOpenedAlready.Contains(propertyType)) return;
            ViewModel.PropertyTypesOpenedAlready.Add(propertyType);
            ViewModel.InitPropertyTabOnOpen(this);
        }

        /// <summary>
        /// The kind of the node (its property type group) becomes the selected property type. A kind is
        /// loaded from the back end when it is first opened; fill patterns per target and system family
        /// types per kind, when their node is.
        /// </summary>
        private void OpenPropertyKind(PropertyHierarchyItem node)
        {
            var group = node;
            while (group != null && !(group.Payload is IPropertyTypeGroupItem))
                group = group.Parent;
            var propertyType = group?.Payload?.PropertyType;
            if (ViewModel == null || propertyType == null) return;
            ViewModel.SelectedPropertyType = propertyType;
            var systemFamilyKind = node.Caption.GetGuardianPropertyKindEnum();
            if (node == group && !ViewModel.PropertyTypesOpenedAlready.Contains(propertyType.Value))
            {
                ViewModel.PropertyTypesOpenedAlready.Add(propertyType.Value);
                ViewModel.InitPropertyTabOnOpen(this);
            }
            else if (propertyType == PropertyType.FillPattern && node.Parent == group && node != group)
            {
                ViewModel.SelectedFillPatternsType = node.Caption == Properties.Resources.ContentLoader_View_FillPatternType_Model ? FillPatternTarget.Model : FillPatternTarget.Drafting;
                if (!ViewModel.FillPatternTypesOpenedAlready.Contains(ViewModel.SelectedFillPatternsType.Value))
                    ViewModel.HandleTreeNodeExpanded(this);
            }
            else if (propertyType == PropertyType.SystemFamily && systemFamilyKind != GuardianPropertyKinds.None && !ViewModel.SystemFamiliesOpenedAlready.Contains(systemFamilyKind))
            {
                ViewModel.SelectedSystemFamilyKind = systemFamilyKind;
                ViewModel.HandleTreeNodeExpanded(this);
            }
        }
    }
}
