/*
 * Code-behind for a dialog window that shows a tree of property items, some of them marked as
 * duplicates, and hands user actions to an IncomingDuplicateFamiliesViewModel held in DataContext.
 * Selection changes in the tree control are copied into the view model and announced through
 * ContentSelectionChanged. Whenever DataContext changes, the gear menu is rebuilt from that view
 * model: two filter toggles plus expand-all and collapse-all entries. A double-click runs the
 * first view-model command that can execute, and the close button ends the dialog.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Windows;
using Soap.MVVM;
using Soap.CustomControls;
using Soap.VisualHierarchy;
using Soap.ProjectCleanup;
using Soap.GuardianPropertyContract;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// Interaction logic for IncomingDuplicateFamiliesView.xaml
    /// </summary>
    public partial class IncomingDuplicateFamiliesView : SoapWindow, IRelatedElementHostWindow
    {
        public IncomingDuplicateFamiliesView(Window parentWindow = null)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            // The gear menu is only ever rebuilt from this handler, so it follows whichever view
            // model is current.
            this.DataContextChanged += IncomingDuplicateFamiliesView_DataContextChanged;
            ContextMenuGearExpanAllCommand = new ActionRelayCommand(ContextMenuGearExpandAll);
            ContextMenuGearCollapseAllCommand = new ActionRelayCommand(ContextMenuGearCollapseAll);
        }

        //# if we have our viewmodel as the datacontext, update the gear context menu available options
        private void IncomingDuplicateFamiliesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            populateGearContextMenuOptions();
        }

        /// <summary>
        /// Yields null for any other DataContext; the selection and key handlers allow for that,
        /// while the double-click and gear handlers expect it to be set.
        /// </summary>
        public IncomingDuplicateFamiliesViewModel ViewModel => DataContext as IncomingDuplicateFamiliesViewModel;


        public double WindowMinWidth { get; set; }

        #region callbacks

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false closes a window opened with ShowDialog and reports a
            // cancel to the caller.
            DialogResult = false;
        }
        #endregion


        #region gear context menu

        private ActionRelayCommand ContextMenuGearExpanAllCommand { get; }
        private ActionRelayCommand ContextMenuGearCollapseAllCommand { get; }

        private void ContextMenuGearExpandAll()
        {
            PropertyHierarchyItem.ExpandAll(ViewModel.VisualTree, false);
        }
        
        private void ContextMenuGearCollapseAll()
        {
            PropertyHierarchyItem.CollapseAll(ViewModel.VisualTree);
        }

        /// <summary>
        /// Runs at most one command, in priority order: mapping, then expand, then collapse. For
        /// example, if mapping cannot execute and the selected node can expand, the double-click
        /// expands it. A null command counts as not executable.
        /// </summary>
        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel.MappingCommand?.CanExecute(null) ?? false)
            {
                ViewModel.MappingCommand.Execute(null);
                return;
            }
            if (CanExpandSelected())
            {
                ViewModel.ExpandCommand.Execute(null);
                return;
            }
            if (CanCollapseSelected())
            {
                ViewModel.CollapseCommand.Execute(null);
            }
        }

        void DuplicatePropertyItemHighlighterControl_DuplicateSetHighlighted(DuplicatePropertyItemSet set)
        {
            // Passes the chosen set on so the other duplicate sets get unhighlighted; nothing
            // happens if the view model or GPM is null.
            ViewModel?.GPM?.UnhighlightOtherDuplicateSets(set);
        }
        #endregion

        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if(ViewModel != null)
            {
                // Falls back to an empty collection when the tree has no selection handler, so
                // SelectedElements is never null. LastSelectedEntity may still be null. Both are
                // set before ContentSelectionChanged so the view model sees them together.
                ViewModel.SelectedElements = usedTreeControl.SelectionHandler?.SelectedList ?? new RangeObservableCollection<PropertyHierarchyItem>();
                ViewModel.LastSelectedEntity = usedTreeControl.SelectionHandler?.LastSelection?.PayloadAsIPropertyItem;
                ViewModel.ContentSelectionChanged();
            }
        }

        #region IRelatedElementHostWindow
        public void ClearContentSelection()
        {
            usedTreeControl?.ClearSelection();
        }
        #endregion

        private void TreeViewMultiSelector_KeyUp(object sender, KeyEventArgs e)
        {
            // Also notifies on key release, so keyboard navigation updates the view model the same
            // way mouse selection does.
            ViewModel?.ContentSelectionChanged();
        }

        private void populateGearContextMenuOptions()
        {
            var metaData = new List<MenuItemMetaData>();
            // With no view model the list stays empty, so the gear menu is cleared instead of
            // keeping stale entries.
            if(ViewModel != null)
            {
                // The check state binds to view-model properties by path string, so renaming
                // FilterForMappedEntities or FilterForUnusedEntities silently breaks these
                // bindings.
                metaData.Add(new MenuItemMetaData { Caption = Properties.Resources.ContentLoader_Menu_ShowOnlyMapped, Command = ViewModel.FilterForMappedElementsCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = @"FilterForMappedEntities" });
                metaData.Add(new MenuItemMetaData { Caption = Properties.Resources.ContentLoader_Menu_ShowUnusedProperties, Command = ViewModel.FilterForUnusedElementsCommand, IsCheckable = true, DataContext = ViewModel, DataBindingPath = @"FilterForUnusedEntities" });
                metaData.Add(new MenuItemMetaData { IsSeparator = true });
                metaData.Add(new MenuItemMetaData { Caption = Properties.Resources.Common_ExpandAll, Command = ContextMenuGearExpanAllCommand, });
                metaData.Add(new MenuItemMetaData { Caption = Properties.Resources.Common_CollapseAll, Command = ContextMenuGearCollapseAllCommand, });
            }     
            contentOptionsControl.MenuItemMetaDataList = metaData;
        }
        
        private bool CanExpandSelected() => ViewModel.ExpandCommand?.CanExecute(null) ?? false;

        private bool CanCollapseSelected() => ViewModel.CollapseCommand?.CanExecute(null) ?? false;
    }
}
