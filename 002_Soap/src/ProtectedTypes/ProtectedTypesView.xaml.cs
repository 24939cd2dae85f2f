/*
 * Code-behind for a dialog that shows protected types on external-family and system-family tabs.
 * It passes the selected tab's tree selection handler to the view model's
 * SelectionHandler_CurrentTab and commits edits through AcceptChangesCommand when OK is pressed.
 * EnsurePropertyTab moves away from an empty tab and then records the handler of whichever tab
 * ends up shown. On closing, the view model's property-changed handlers are detached.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Soap.CustomControls;
using Soap.Windows;

namespace Soap.ProtectedTypes;

/// <summary>
///     Interaction logic for ProtectedTypesView.xaml
/// </summary>
public partial class ProtectedTypesView
{
    /// <summary>
    /// This is null until DataContext holds a ProtectedTypesViewModel.
    /// </summary>
    public ProtectedTypesViewModel ViewModel => DataContext as ProtectedTypesViewModel;


    public ProtectedTypesView(Window parentWindow)
        : base(parentWindow, false, true, true, false, false, false, false)
    {
        InitializeComponent();

        Closing += ProtectedTypesView_Closing;
    }

    private void ProtectedTypesView_Closing(object sender, CancelEventArgs e)
    {
        ViewModel?.UnregisterPropertyChangedEventForAllEntities();
        // The handler detaches itself so the cleanup runs only once per window.
        Closing -= ProtectedTypesView_Closing;
    }

    private void BtnOk_Click(object sender, RoutedEventArgs e)
    {
        // The dialog stays open when the command is missing or cannot execute, and DialogResult is
        // set only after Execute returns.
        if (ViewModel?.AcceptChangesCommand?.CanExecute(null) == true)
        {
            ViewModel?.AcceptChangesCommand?.Execute(null);
            this.DialogResult = true;
        }
    }

    /// <summary>
    ///     Set the currently selected items for the current Tab
    /// </summary>
    private void PropertyGroupTreeViewControl_SelectedItemChanged(object sender,
                                                                  RoutedPropertyChangedEventArgs<object> e)
    {
        ViewModel?.ContentSelectionChanged();
        // If the sender is not a PropertyItemTreeView, the current tab handler is set to null.
        SetSelectedElementsForCurrentTabItem(sender as PropertyItemTreeView);
    }


    private void SetSelectedElementsForCurrentTabItem(PropertyItemTreeView? treeViewControl)
    {
        ViewModel!.SelectionHandler_CurrentTab = treeViewControl?.SelectionHandler;
    }


    public void EnsurePropertyTab()
    {
        EnsureContentTab();
        // EnsureContentTab may change the selection first, so SelectedItem is read afterwards to
        // get the tab that is actually shown.
        SetSelectedElementsForCurrentTabItem(tabControl.SelectedItem as TabItem);
    }


    private void SetSelectedElementsForCurrentTabItem(TabItem? tabItem)
    {
        PropertyItemTreeView treeControl = GetTreeControlInTabItem(tabItem);
        // Unlike the tree-view overload, a missing tree keeps the previous handler.
        if (treeControl != null)
        {
            ViewModel!.SelectionHandler_CurrentTab = treeControl.SelectionHandler;
        }
    }


    private PropertyItemTreeView GetTreeControlInTabItem(TabItem? tabItem)
    {
        // This gives null when the panel's first child is not a ProtectedTypesTreeViewControl.
        return ((tabItem?.Content as DockPanel).Children[0] as ProtectedTypesTreeViewControl)?.commonBucketTreeControl;
    }


    /// <summary>
    ///     If the current tab is without content, select a tab with content
    /// </summary>
    private void EnsureContentTab()
    {
        var currentTabItem = tabControl?.SelectedItem as TabItem;
        // The external tab is tried before the system tab; for example, if the system tab is empty
        // and external types exist, the external tab is selected, and if neither has content the
        // selection is left alone.
        if (!DoesTabHaveContent(currentTabItem))
        {
            TabItem tabItemToSelect = externalFamilyTab;
            if (DoesTabHaveContent(tabItemToSelect))
            {
                tabItemToSelect.IsSelected = true;
                return;
            }

            tabItemToSelect = systemFamilyTab;
            if (DoesTabHaveContent(tabItemToSelect))
            {
                tabItemToSelect.IsSelected = true;
            }
        }
    }


    /// <summary>
    /// Only the two known tabs can have content; any other tab, including null, counts as empty.
    /// </summary>
    private bool DoesTabHaveContent(TabItem? tabItem)
    {
        if (tabItem == externalFamilyTab)
        {
            return ViewModel?.GPM?.HasExternalTypes == true;
        }

        if (tabItem == systemFamilyTab)
        {
            return ViewModel?.GPM?.HasSystemTypes == true;
        }

        return false;
    }
}
