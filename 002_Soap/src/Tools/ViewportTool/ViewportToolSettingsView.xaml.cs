/*
 * Code-behind for a settings window whose tree control lists elements and offers a viewport type
 * choice for each. When the tree selection changes, the handlers notify the view model and give it
 * the tree's SelectionHandler. OK runs AcceptChangesCommand and closes the window with
 * DialogResult true, but only when the command can execute. When a viewport combo box value
 * changes, the handler stamps the user and time on the edited item. It then copies the chosen
 * ViewportTypeInfo onto the other selected items, so one choice applies across a multi-selection.
 */
using System.Linq;
using System.Windows;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.Revit.Applications;
using Soap.VisualHierarchy;
using Soap.Windows;
using MessageBox = System.Windows.MessageBox;

namespace Soap.Tools.ViewportTool
{
    /// <summary>
    /// Interaction logic for ViewportToolSettingsView.xaml
    /// </summary>
    public partial class ViewportToolSettingsView : SoapWindow
    {
        /// <summary>
        /// Null when DataContext is not this view model. SetSelectedElementsForCurrentTabItem
        /// dereferences it directly, so that handler expects DataContext to be set.
        /// </summary>
        public ViewportToolSettingsViewModel ViewModel => DataContext as ViewportToolSettingsViewModel;

        public ViewportToolSettingsView(System.Windows.Window parentWindow) : base(parentWindow, false, true, true, false, false)
        {
            InitializeComponent();
        }

        private void PropertyGroupTreeViewControl_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel?.ContentSelectionChanged();

            SetSelectedElementsForCurrentTabItem();
        }

        private void SetSelectedElementsForCurrentTabItem()
        {
            // Reassigned on every selection change, so the view model always holds the tree's
            // current handler.
            ViewModel.SelectionHandler_CurrentTab = treeControl.SelectionHandler;
        }

        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no view model, or when CanExecute is false, the window stays open.
            if (ViewModel?.AcceptChangesCommand?.CanExecute(null) ?? false)
            {
                ViewModel?.AcceptChangesCommand?.Execute(null);
                DialogResult = true;
            }
        }

        private void treeControl_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel?.ContentSelectionChanged();
            SetSelectedElementsForCurrentTabItem();
        }

        private void treeControl_ViewportValueChangedEvent(System.Windows.Controls.ComboBox comboBox, ViewportTypeInfo typeInfo)
        {
            // Stamps UTC time and user, then refreshes Username and FriendlyLastModifiedDate on
            // the setting.
            void setDateAndUsername(ElementUtilityExtensibleData a)
            {
                a.ViewportSelectionSetting.LastModifiedDateUTC = System.DateTime.UtcNow;
                a.ViewportSelectionSetting.Username = SoapApplication.LicenseInfo.UserName;

                a.ViewportSelectionSetting.RefreshProperty(nameof(a.ViewportSelectionSetting.Username));
                a.ViewportSelectionSetting.RefreshProperty(nameof(a.ViewportSelectionSetting.FriendlyLastModifiedDate));
            }
            // Changes raised before the combo box has loaded are ignored, so only later changes
            // stamp data.
            if (!comboBox.IsLoaded) { return; }

            // Proceeds only if ItemsSource is exactly a List of ViewportTypeInfo and the combo box
            // sits on a PropertyHierarchyItem.
            var comboboxItemsSource = comboBox?.ItemsSource as System.Collections.Generic.List<ViewportTypeInfo>;
            var selectedItemInTreeView = (comboBox?.DataContext as PropertyHierarchyItem)?.PayloadAsIPropertyItem;
            if (comboboxItemsSource != null && selectedItemInTreeView != null)
            {
                // The edited item only gets user and time stamped here; this handler does not
                // assign its ViewportTypeInfo.
                var selectedExtensibleData = (selectedItemInTreeView as IUtilityElement)?.ElementUtilityExtensibleData;
                if (selectedExtensibleData != null)
                {
                    selectedExtensibleData.ViewportSelectionSetting.Username = SoapApplication.LicenseInfo.UserName;
                    setDateAndUsername(selectedExtensibleData);
                }

                System.Collections.Generic.List<PropertyHierarchyItem> matchingPropertyItems;
                // Values are copied only when the edited item's caption matches a selected
                // element. For example, with A, B and C selected and B edited, A and C receive
                // typeInfo. An item outside the selection copies nothing.
                if (ViewModel.SelectedElements?.Any(x => System.String.Equals(x.Caption, selectedItemInTreeView.Caption)) == true)
                {
                    matchingPropertyItems = ViewModel.SelectedElements?.Where(x => x != selectedItemInTreeView)?.ToList();
                }
                else
                {
                    matchingPropertyItems = null;
                }

                if (matchingPropertyItems != null && matchingPropertyItems.Any())
                {
                    foreach (var otherPropertyHierarchyItem in matchingPropertyItems)
                    {
                        var otherExtensibleData = otherPropertyHierarchyItem?.PayloadAsIPropertyItem?.ElementUtilityExtensibleData;
                        // Selected items without a viewport setting are skipped.
                        if (otherExtensibleData?.ViewportSelectionSetting != null)
                        {
                            otherExtensibleData.ViewportSelectionSetting.ViewportTypeInfo = typeInfo;
                            otherExtensibleData.ViewportSelectionSetting.RefreshProperty(nameof(
                                otherExtensibleData.ViewportSelectionSetting.ViewportTypeInfo));

                            setDateAndUsername(otherExtensibleData);
                        }
                    }
                }
            }
        }
    }
}
