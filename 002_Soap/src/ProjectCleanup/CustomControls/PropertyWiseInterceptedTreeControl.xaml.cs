/*
 * Code-behind for a WPF user control that hosts a tree (commonBucketTreeControl) of
 * PropertyHierarchyItem nodes and relays actions on that tree to commands supplied from outside
 * through dependency properties. When the DataContext changes it builds a fresh context menu. Most
 * menu entries use relay commands created in the constructor, which forward CanExecute and Execute
 * to the bound ICommand properties at call time, while the two analyze entries hold their command
 * directly and are updated by change callbacks. Assigning VisualGroupItem makes the control
 * subscribe to expansion events across the whole node tree, arrange and expand the nodes, and
 * refresh the children view. Three boolean flags set the header and width of three columns of the
 * inner tree, and property setters also raise INotifyPropertyChanged alongside the
 * dependency-property system.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Soap.CustomControls;
using Soap.Utils;
using System.Runtime.CompilerServices;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.VisualHierarchy;
using MelreNix.Model;

namespace Soap.ProjectCleanup.CustomControls
{
    /// <summary>
    /// Interaction logic for PropertyWiseInterceptedTreeControl.xaml
    /// </summary>
    public partial class PropertyWiseInterceptedTreeControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// InitializeComponent runs first so that named parts such as commonBucketTreeControl
        /// exist. The relay commands are then created once and never replaced, because
        /// PrepareContextMenu reads them each time it rebuilds the menu.
        /// </summary>
        public PropertyWiseInterceptedTreeControl()
        {

            InitializeComponent();
            // Each later DataContext change replaces the tree's whole context menu, so the menu
            // items and the two stored analyze items are rebuilt from the current property values.
            this.DataContextChanged += PropertyWiseInterceptedTreeControl_DataContextChanged;

            // Initialize commands

            // For context menu rename item and content control double click
            ContextMenuRenameCommand = new ActionRelayCommand(ContextMenuRenameItem, CanRenameItem);

            // For context menu mapping item and content control double click
            ContextMenuMappingCommand = new ActionRelayCommand(ContextMenuMapping, CanMap);

            // For context menu remove mapping item
            ContextMenuRemoveMappingCommand = new ActionRelayCommand(ContextMenuRemoveMapping, CanRemoveMapping);

            // For context menu toggle one time mapping item
            ContextMenuToggleOneTimeMappingCommand = new ActionRelayCommand(ContextMenuToggleOneTimeMapping,
                CanToggleOneTimeMapping);

            // For context menu expand selected item
            ContextMenuExpandSelectedCommand = new ActionRelayCommand(
                ContextMenuExpandSelected,
                CanContextMenuExpandSelected);

            // For context menu expand all item
            ContextMenuExpandAllCommand = new ActionRelayCommand(
                this.ContextMenuExpandAll,
                this.CanContextMenuExpandAll);

            // For context menu collapse selected item
            ContextMenuCollapseSelectedCommand = new ActionRelayCommand(
                ContextMenuCollapseSelected,
                CanContextMenuCollapseSelected);

            // For context menu collapse all item
            ContextMenuCollapseAllCommand = new ActionRelayCommand(
                this.ContextMenuCollapseAll,
                this.CanContextMenuCollapseAll);

        }

        #region Commands for context menu

        /// <summary>
        /// These wrappers are bound into the context menu. Their delegates read the bindable
        /// ICommand properties on every call, so a command bound later, such as RenameCommand,
        /// takes effect without rebuilding the menu.
        /// </summary>
        public ActionRelayCommand ContextMenuRenameCommand { get; }

        public ActionRelayCommand ContextMenuMappingCommand { get; }

        public ActionRelayCommand ContextMenuRemoveMappingCommand { get; }

        public ActionRelayCommand ContextMenuToggleOneTimeMappingCommand { get; }

        public ActionRelayCommand ContextMenuExpandSelectedCommand { get; }

        public ActionRelayCommand ContextMenuExpandAllCommand { get; }

        public ActionRelayCommand ContextMenuCollapseSelectedCommand { get; }

        public ActionRelayCommand ContextMenuCollapseAllCommand { get; }

        /// <summary>
        /// A null or disabled ExpandSelectedCommand is skipped: null?.CanExecute yields null, and
        /// null != true, so the method returns early instead of throwing.
        /// </summary>
        private void ContextMenuExpandSelected()
        {
            if (this.ExpandSelectedCommand?.CanExecute(null) != true)
            {
                return;
            }

            this.ExpandSelectedCommand.Execute(null);
        }

        /// <summary>
        /// Unlike the selected-item variant, this acts on the whole tree from the root and does not
        /// depend on any bound command, so it only needs VisualGroupItem to be set.
        /// </summary>
        private void ContextMenuExpandAll()
        {
            if (this.VisualGroupItem == null)
            {
                return;
            }

            // Expand-all and collapse-all differ only in the third argument to OrganizeItems, true
            // here and false in ContextMenuCollapseAll; all other flags are false in both.
            PropertyHierarchyItem.OrganizeItems(this.VisualGroupItem, false, true, false, false);
        }

        private void ContextMenuCollapseSelected()
        {
            if (this.CollapseSelectedCommand?.CanExecute(null) != true)
            {
                return;
            }

            this.CollapseSelectedCommand.Execute(null);
        }

        private void ContextMenuCollapseAll()
        {
            if (this.VisualGroupItem == null)
            {
                return;
            }

            PropertyHierarchyItem.OrganizeItems(this.VisualGroupItem, false, false, false, false);
        }

        /// <summary>
        /// Equivalent to ExpandSelectedCommand?.CanExecute(null) == true, so the menu entry is
        /// disabled when no command is bound.
        /// </summary>
        private bool CanContextMenuExpandSelected()
        {
            if (this.ExpandSelectedCommand?.CanExecute(null) != true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expand-all and collapse-all share one enablement rule, so changing it changes both
        /// entries.
        /// </summary>
        private bool CanContextMenuExpandAll()
        {
            return this.CanExpanOrCollapseAllInPropertyNode();
        }

        private bool CanContextMenuCollapseSelected()
        {
            if (this.CollapseSelectedCommand?.CanExecute(null) != true)
            {
                return false;
            }

            return true;
        }

        private bool CanContextMenuCollapseAll()
        {
            return this.CanExpanOrCollapseAllInPropertyNode();
        }

        /// <summary>
        /// The entries are enabled only when a selection handler exists and its SelectedList holds
        /// at least one item, although the expand and collapse actions themselves work from the
        /// root and ignore which items are selected.
        /// </summary>
        private bool CanExpanOrCollapseAllInPropertyNode()
        {
            try
            {
                // The pattern `is null or 0` covers both a missing handler, where ?. yields null,
                // and an empty selection. If reading these members throws, the empty catch falls
                // through and the method returns true.
                if (this.SelectionHandler?.SelectedList == null || this.SelectionHandler?.SelectedListCount is null or 0)
                {
                    return false;
                }
            }
            catch (Exception)
            {

            }

            return true;
        }

        #endregion Commands for context menu

        #region Context menu

        /// <summary>
        /// A MenuItem built in PrepareContextMenu gets a copy of this value rather than a binding,
        /// so the metadata callback AnalyzeForUsageChanged pushes later values onto that item.
        /// Bindings set the value through SetValue and skip this wrapper, so the equality check and
        /// PropertyChanged run only for assignments made from code.
        /// </summary>
        public ICommand AnalyzeForUsageCommand
        {
            get => (ICommand)GetValue(AnalyzeForUsageCommandProperty);
            set
            {
                if (Equals(this.AnalyzeForUsageCommand, value))
                {
                    return;
                }

                SetValue(AnalyzeForUsageCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty AnalyzeForUsageCommandProperty = DependencyProperty.Register(
        "AnalyzeForUsageCommand",
        typeof(ICommand),
        typeof(PropertyWiseInterceptedTreeControl),
        new PropertyMetadata(null, AnalyzeForUsageChanged)
    );


        /// <summary>
        /// Works like AnalyzeForUsageCommand, but the callback updates the dependents menu item.
        /// </summary>
        public ICommand AnalyzeForDependencyCommand
        {
            get => (ICommand)GetValue(AnalyzeForDependencyCommandProperty);
            set
            {
                if (Equals(this.AnalyzeForDependencyCommand, value))
                {
                    return;
                }

                SetValue(AnalyzeForDependencyCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty AnalyzeForDependencyCommandProperty = DependencyProperty.Register(
       "AnalyzeForDependencyCommand",
       typeof(ICommand),
       typeof(PropertyWiseInterceptedTreeControl),
       new PropertyMetadata(null, AnalyzeForDependencyChanged)
   );

        /// <summary>
        /// Registered with default true and no change callback, so nothing in this code-behind
        /// reacts when the value changes, apart from PropertyChanged when it is set through this
        /// wrapper.
        /// </summary>
        public bool IsForCloudProperties
        {
            get => (bool)GetValue(IsForCloudPropertiesProperty);
            set
            {
                if (this.IsForCloudProperties == value)
                {
                    return;
                }

                SetValue(IsForCloudPropertiesProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty IsForCloudPropertiesProperty = DependencyProperty.Register(
            "IsForCloudProperties",
            typeof(bool),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(true));

        /// <summary>
        /// Before the menu has been built the stored item is null and nothing is updated, but the
        /// value is still read when PrepareContextMenu runs. A NewValue that is not an ICommand
        /// becomes null.
        /// </summary>
        private static void AnalyzeForUsageChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PropertyWiseInterceptedTreeControl control && control.menuScanForUsageMenuItem != null)
            {
                control.menuScanForUsageMenuItem.Command = e.NewValue as ICommand ?? (ICommand)null;
            }
        }

        private static void AnalyzeForDependencyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is PropertyWiseInterceptedTreeControl control && control.menuScanForDependentMenuItem != null)
            {
                control.menuScanForDependentMenuItem.Command = e.NewValue as ICommand ?? (ICommand)null;
            }
        }

        /// <summary>
        /// Backing fields for the two analyze menu items. Each rebuild of the menu replaces them,
        /// so the callbacks always target the items in the current menu.
        /// </summary>
        private MenuItem scanForUsageMenuItem;

        private MenuItem scanForDependentMenuItem;

        /// <summary>
        /// Wraps the field so that PropertyChanged is raised only when a different MenuItem
        /// instance is stored.
        /// </summary>
        private MenuItem menuScanForUsageMenuItem
        {
            get => this.scanForUsageMenuItem;
            set
            {
                if (Equals(this.scanForUsageMenuItem, value))
                {
                    return;
                }

                this.scanForUsageMenuItem = value;
                OnPropertyChanged();
            }
        }

        private MenuItem menuScanForDependentMenuItem
        {
            get => this.scanForDependentMenuItem;
            set
            {
                if (Equals(this.scanForDependentMenuItem, value))
                {
                    return;
                }

                this.scanForDependentMenuItem = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The new menu's ItemsSource is a fresh collection of new MenuItems, and Focusable false
        /// keeps the menu itself from taking keyboard focus.
        /// </summary>
        private void PropertyWiseInterceptedTreeControl_DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            this.commonBucketTreeControl.ContextMenu = new ContextMenu
            {
                ItemsSource = this.PrepareContextMenu(),
                Focusable = false
            };
        }

        /// <summary>
        /// Items are added in a fixed order: two analyze entries, a separator, four item actions
        /// (rename, edit mapping, remove mapping, toggle one-time mapping), a separator, then
        /// expand, collapse, expand all and collapse all. FindResource throws if
        /// ContextMenuItemStyle cannot be found, and `as Style` yields null if the resource is not
        /// a Style.
        /// </summary>
        private ObservableCollection<FrameworkElement> PrepareContextMenu()
        {
            var contextMenuItems = new ObservableCollection<FrameworkElement>();

            var itemStyle = this.FindResource("ContextMenuItemStyle") as Style;

            // Add analyzing usage here
            this.menuScanForUsageMenuItem = new MenuItem
            {
                Header = Soap.Properties.Resources.RelatedElementListControl_AnalyzeUsageCaption,
                Command = this.AnalyzeForUsageCommand,
                Style = itemStyle
            };
            contextMenuItems.Add(this.menuScanForUsageMenuItem);

            this.menuScanForDependentMenuItem = new MenuItem
            {
                Header = Soap.Properties.Resources.RelatedElementListControl_AnalyzeDependentsCaption,
                Command = this.AnalyzeForDependencyCommand,
                Style = itemStyle
            };
            contextMenuItems.Add(this.menuScanForDependentMenuItem);
            contextMenuItems.Add(new Separator());

            // The rename, mapping and one-time mapping entries use the fixed relay wrappers, so
            // they need no update when the outer commands change.
            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.ContentLoader_View_RenameButtonTooltip,
                Command = this.ContextMenuRenameCommand, // Set in control
                Style = itemStyle
            });

            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.ContentLoader_View_EditMappingTooltip,
                Command = this.ContextMenuMappingCommand, // Set in control
                Style = itemStyle
            });

            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.ContentLoader_View_RemoveMappingTooltip,
                Command = this.ContextMenuRemoveMappingCommand, // Set in control
                Style = itemStyle
            });


            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.ContentLoader_View_OneTimeMappingToggleButtonTooltip,
                Command = this.ContextMenuToggleOneTimeMappingCommand, // Set in control
                Style = itemStyle
            });

            // The separator splits the per-item actions from the tree layout actions.
            contextMenuItems.Add(new Separator());

            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.Common_Expand,
                Command = this.ContextMenuExpandSelectedCommand,  // Set in control
                Style = itemStyle
            });

            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.Common_Collapse,
                Command = this.ContextMenuCollapseSelectedCommand,  // Set in control
                Style = itemStyle
            });

            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.Common_ExpandAll,
                Command = this.ContextMenuExpandAllCommand,  // Set in control
                Style = itemStyle
            });

            contextMenuItems.Add(new MenuItem
            {
                Header = Soap.Properties.Resources.Common_CollapseAll,
                Command = this.ContextMenuCollapseAllCommand,  // Set in control
                Style = itemStyle
            });

            return contextMenuItems;
        }

        #endregion Context menu

        #region Visual Item dependency property

        /// <summary>
        /// SelectedItemChanged is re-raised from the inner multi-selector, and
        /// PropertyHierarchyItemExpanded from any node in the tree, each with the original sender.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        public delegate void SelectedKeyEventArgs(object sender, KeyEventArgs e);

        public event SelectedKeyEventArgs SelectedKeyUp;

        public event EventHandler PropertyHierarchyItemExpanded;

        /// <summary>
        /// The attribute targets the compiler-generated delegate field behind the event.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Lets callers raise PropertyChanged for any name, for example VisualGroupItemList after
        /// the children view has changed.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises one notification for every public property that reflection reports, inherited
        /// UserControl properties included, so listeners re-read all of them.
        /// </summary>
        public void RefreshAllProperties()
        {
            foreach (var info in this.GetType().GetProperties())
            {
                this.RefreshProperty(info.Name);
            }
        }

        /// <summary>
        /// The root node of the displayed tree. Assigning it here also announces
        /// VisualGroupItemList and PropertyGroupItem because both are derived from it. A binding
        /// bypasses this setter, and in that case VisualGroupItemChanged does the organizing and
        /// the VisualGroupItemList notification.
        /// </summary>
        public PropertyHierarchyItem VisualGroupItem
        {
            get => (PropertyHierarchyItem)this.GetValue(VisualGroupItemProperty);
            set
            {
                if (Equals(this.VisualGroupItem, value))
                {
                    return;
                }

                this.SetValue(VisualGroupItemProperty, value);
                this.OnPropertyChanged(nameof(this.VisualGroupItemList));
                this.OnPropertyChanged(nameof(this.PropertyGroupItem));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Registered without a callback and not read anywhere in this code-behind.
        /// </summary>
        public ICommand SyncActionCommand
        {
            get => (ICommand)GetValue(SyncActionCommandProperty);
            set
            {
                if (Equals(this.SyncActionCommand, value))
                {
                    return;
                }

                SetValue(SyncActionCommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The column callbacks handle visibility; this wrapper only guards against an unchanged
        /// value and raises PropertyChanged.
        /// </summary>
        public bool ShowUsageColumn
        {
            get => (bool)GetValue(ShowUsageColumnProperty);
            set
            {
                if (this.ShowUsageColumn == value)
                {
                    return;
                }

                this.SetValue(ShowUsageColumnProperty, value);
                OnPropertyChanged();
            }
        }

        public bool ShowDuplicatesColumn
        {
            get => (bool)GetValue(ShowDuplicatesColumnProperty);
            set
            {
                if (this.ShowDuplicatesColumn == value)
                {
                    return;
                }

                this.SetValue(ShowDuplicatesColumnProperty, value);
                OnPropertyChanged();
            }
        }

        public bool ShowSyncColumn
        {
            get => (bool)GetValue(ShowSyncColumnProperty);
            set
            {
                if (this.ShowSyncColumn == value)
                {
                    return;
                }

                SetValue(ShowSyncColumnProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The change callback runs for every new root, including null, and then OrganizeUsedItems
        /// does nothing.
        /// </summary>
        public static readonly DependencyProperty VisualGroupItemProperty = DependencyProperty.Register(
            "VisualGroupItem",
            typeof(PropertyHierarchyItem),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null, VisualGroupItemChanged));

        public static readonly DependencyProperty SyncActionCommandProperty = DependencyProperty.Register(
            "SyncActionCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Usage and duplicate columns default to true and the sync column to false. A
        /// PropertyChangedCallback runs only when the value differs from the previous one, so the
        /// inner tree's columns stay as they are until a value other than the default is set.
        /// </summary>
        public static readonly DependencyProperty ShowUsageColumnProperty = DependencyProperty.Register(
            "ShowUsageColumn",
            typeof(bool),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(true, ShowUsageColumnPropertyChanged));

        public static readonly DependencyProperty ShowDuplicatesColumnProperty = DependencyProperty.Register(
            "ShowDuplicatesColumn",
            typeof(bool),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(true, ShowDuplicatesColumnPropertyChanged));

        public static readonly DependencyProperty ShowSyncColumnProperty = DependencyProperty.Register(
            "ShowSyncColumn",
            typeof(bool),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(false, ShowSyncColumnPropertyChanged));

        /// <summary>
        /// Reads the current ShowUsageColumn, which equals e.NewValue once the callback runs.
        /// Visible gives the usage caption and width 84, and hidden gives an empty header and width
        /// 0, so the column collapses but is not removed.
        /// </summary>
        private static void ShowUsageColumnPropertyChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            if (source is PropertyWiseInterceptedTreeControl control)
            {
                if (control.ShowUsageColumn)
                {
                    control.commonBucketTreeControl.Column1Header =
                        Soap.Properties.Resources.Common_Usage_Caption;
                    control.commonBucketTreeControl.Column1Width = 84d;
                    return;
                }

                control.commonBucketTreeControl.Column1Header = string.Empty;
                control.commonBucketTreeControl.Column1Width = 0d;
            }
        }

        /// <summary>
        /// Same pattern as the usage column, applied to column 2 with the duplicate caption.
        /// </summary>
        private static void ShowDuplicatesColumnPropertyChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            if (source is PropertyWiseInterceptedTreeControl control)
            {
                if (control.ShowDuplicatesColumn)
                {
                    control.commonBucketTreeControl.Column2Header =
                        Soap.Properties.Resources.Common_Duplicate;
                    control.commonBucketTreeControl.Column2Width = 84d;
                    return;
                }

                control.commonBucketTreeControl.Column2Header = string.Empty;
                control.commonBucketTreeControl.Column2Width = 0d;
            }
        }

        /// <summary>
        /// Column 3 takes a literal header instead of a resource string, and width is set before
        /// header, in the reverse order of the other two callbacks.
        /// </summary>
        private static void ShowSyncColumnPropertyChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            if (source is PropertyWiseInterceptedTreeControl control)
            {
                if (control.ShowSyncColumn)
                {
                    control.commonBucketTreeControl.Column3Width = 84d;
                    control.commonBucketTreeControl.Column3Header = "Sync™";
                    return;
                }

                control.commonBucketTreeControl.Column3Width = 0d;
                control.commonBucketTreeControl.Column3Header = string.Empty;
            }
        }

        /// <summary>
        /// Null when there is no root, so bindings to it show nothing.
        /// </summary>
        public ICollectionView VisualGroupItemList => this.VisualGroupItem?.ChildrenCollectionView;

        /// <summary>
        /// Uses the ExpandContent and SmartExpand values current at the moment of the change. Those
        /// two properties have no callbacks, so changing them later does not reorganize the tree
        /// until the root changes or OrganizeUsedItems is called.
        /// </summary>
        private static void VisualGroupItemChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            if (source is PropertyWiseInterceptedTreeControl control)
            {
                control.OrganizeUsedItems(control.ExpandContent, control.SmartExpand);
            }
        }

        /// <summary>
        /// Order matters: expansion handlers are attached before OrganizeItems_smartExpand expands
        /// nodes, so expansions made during organizing can already be forwarded. The children view
        /// is then refreshed unless a deferral is active, and VisualGroupItemList is announced so
        /// bindings pick up the refreshed view. When there is no root, the whole method does
        /// nothing.
        /// </summary>
        public void OrganizeUsedItems(bool? expandContent, bool applySmartExpand = true)
        {
            if (this.VisualGroupItem != null)
            {
                this.AddPropertyHierarchyItemExpandedHandler(this.VisualGroupItem);
                PropertyHierarchyItem.OrganizeItems_smartExpand(this.VisualGroupItem, false, expandContent,
                    applySmartExpand);

                (this.VisualGroupItemList as CollectionView).RefreshIfNotDeferred();
                this.RefreshProperty(nameof(this.VisualGroupItemList));
            }
        }

        /// <summary>
        /// Walks depth-first through Dependencies. A node whose Dependencies is null or empty ends
        /// the recursion, and every node reached gets the forwarding handler.
        /// </summary>
        private void AddPropertyHierarchyItemExpandedHandler(PropertyHierarchyItem propertyHierarchyItem)
        {
            propertyHierarchyItem.PropertyHierarchyItemExpanded += this.HandlePropertyHierarchyItemExpanded;

            if (propertyHierarchyItem.Dependencies?.Any() == true)
            {
                foreach (var item in propertyHierarchyItem.Dependencies)
                {
                    this.AddPropertyHierarchyItemExpandedHandler(item);
                }
            }
        }

        /// <summary>
        /// Keeps the original sender, so listeners to this control's event can tell which node was
        /// expanded.
        /// </summary>
        private void HandlePropertyHierarchyItemExpanded(object sender, EventArgs e)
        {
            this.PropertyHierarchyItemExpanded?.Invoke(sender, e);
        }

        #endregion

        #region Visual child dependency property

        /// <summary>
        /// Does nothing when no root is set; otherwise the sorting is left to
        /// PropertyHierarchyItem.ReSortMappableItems over the whole tree.
        /// </summary>
        public void ResortItems()
        {
            if (this.VisualGroupItem != null)
            {
                PropertyHierarchyItem.ReSortMappableItems(this.VisualGroupItem);
            }
        }

        #endregion

        #region Property dependency property

        /// <summary>
        /// Read by CanMap and ContextMenuMapping, and by the double-click handler, where it has
        /// first priority.
        /// </summary>
        public ICommand MappingCommand
        {
            get => (ICommand)GetValue(MappingCommandProperty);
            set
            {
                if (Equals(this.MappingCommand, value))
                {
                    return;
                }

                SetValue(MappingCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand RenameCommand
        {
            get => (ICommand)GetValue(RenameCommandProperty);
            set
            {
                if (Equals(this.RenameCommand, value))
                {
                    return;
                }

                SetValue(RenameCommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true. It is read only when VisualGroupItem changes, where it is passed as
        /// the expandContent argument of OrganizeUsedItems.
        /// </summary>
        public bool ExpandContent
        {
            get => (bool)GetValue(ExpandContentProperty);
            set
            {
                if (this.ExpandContent == value)
                {
                    return;
                }

                SetValue(ExpandContentProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to true and is passed as applySmartExpand when the root changes.
        /// </summary>
        public bool SmartExpand
        {
            get => (bool)GetValue(SmartExpandProperty);
            set
            {
                if (this.SmartExpand == value)
                {
                    return;
                }

                SetValue(SmartExpandProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand RemoveMappingCommand
        {
            get => (ICommand)GetValue(RemoveMappingCommandProperty);
            set
            {
                if (Equals(this.RemoveMappingCommand, value))
                {
                    return;
                }

                SetValue(RemoveMappingCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand ToggleOneTimeMappingCommand
        {
            get => (ICommand)GetValue(ToggleOneTimeMappingCommandProperty);
            set
            {
                if (Equals(this.ToggleOneTimeMappingCommand, value))
                {
                    return;
                }

                SetValue(ToggleOneTimeMappingCommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Registered without a callback and not read anywhere in this code-behind.
        /// </summary>
        public ICommand ToggleCleanupCommand
        {
            get => (ICommand)GetValue(ToggleCleanupCommandProperty);
            set
            {
                if (Equals(this.ToggleCleanupCommand, value))
                {
                    return;
                }

                SetValue(ToggleCleanupCommandProperty, value);
                OnPropertyChanged();
            }
        }

        // Used to toggle to collapse on the property nodes.
        // Used to organize the tree view
        public ICommand CollapseSelectedCommand
        {
            get => (ICommand)GetValue(CollapseSelectedCommandProperty);
            set
            {
                if (Equals(this.CollapseSelectedCommand, value))
                {
                    return;
                }

                SetValue(CollapseSelectedCommandProperty, value);
                OnPropertyChanged();
            }
        }

        // Used to toggle to expand on the property nodes.
        // Used to organize the tree view
        public ICommand ExpandSelectedCommand
        {
            get => (ICommand)GetValue(ExpandSelectedCommandProperty);
            set
            {
                if (Equals(this.ExpandSelectedCommand, value))
                {
                    return;
                }

                SetValue(ExpandSelectedCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty MappingCommandProperty = DependencyProperty.Register(
            "MappingCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty RenameCommandProperty = DependencyProperty.Register(
            "RenameCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ExpandContentProperty = DependencyProperty.Register(
            "ExpandContent",
            typeof(bool),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(true));

        public static readonly DependencyProperty SmartExpandProperty = DependencyProperty.Register(
            "SmartExpand",
            typeof(bool),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(true));

        public static readonly DependencyProperty RemoveMappingCommandProperty = DependencyProperty.Register(
            "RemoveMappingCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ToggleOneTimeMappingCommandProperty = DependencyProperty.Register(
            "ToggleOneTimeMappingCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ToggleCleanupCommandProperty = DependencyProperty.Register(
            "ToggleCleanupCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CollapseSelectedCommandProperty = DependencyProperty.Register(
            "CollapseSelectedCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ExpandSelectedCommandProperty = DependencyProperty.Register(
            "ExpandSelectedCommand",
            typeof(ICommand),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        /// <summary>
        /// The CanExecute check is repeated because the menu click can arrive after the state has
        /// changed. A null command ends the method early.
        /// </summary>
        private void ContextMenuMapping()
        {
            if (this.MappingCommand?.CanExecute(null) != true) return;
            this.MappingCommand.Execute(null);
        }

        /// <summary>
        /// The wrapper is enabled exactly when a MappingCommand is bound and accepts a null
        /// parameter. Every forwarded call passes null, so no item is carried with it.
        /// </summary>
        private bool CanMap() => this.MappingCommand != null && this.MappingCommand.CanExecute(null) == true;

        private void ContextMenuRenameItem()
        {
            if (this.RenameCommand?.CanExecute(null) != true) return;
            this.RenameCommand.Execute(null);
        }

        private bool CanRenameItem() => this.RenameCommand != null && this.RenameCommand.CanExecute(null) == true;

        /// <summary>
        /// Same guard-then-execute pattern as ContextMenuMapping, forwarding to
        /// RemoveMappingCommand.
        /// </summary>
        private void ContextMenuRemoveMapping()
        {
            if (this.RemoveMappingCommand?.CanExecute(null) != true) return;
            this.RemoveMappingCommand.Execute(null);
        }

        private bool CanRemoveMapping() => this.RemoveMappingCommand != null &&
                                           this.RemoveMappingCommand.CanExecute(null) == true;

        /// <summary>
        /// Same guard-then-execute pattern, forwarding to ToggleOneTimeMappingCommand.
        /// </summary>
        private void ContextMenuToggleOneTimeMapping()
        {
            if (this.ToggleOneTimeMappingCommand?.CanExecute(null) != true) return;
            this.ToggleOneTimeMappingCommand.Execute(null);
        }

        private bool CanToggleOneTimeMapping() => this.ToggleOneTimeMappingCommand != null &&
                                                  this.ToggleOneTimeMappingCommand.CanExecute(null) == true;

        #endregion

        #region Visual UserControl methods

        /// <summary>
        /// string.Equals compares ordinally and treats two nulls as equal, so setting null again
        /// raises nothing.
        /// </summary>
        public string UsedHeaderText
        {
            get => (string)GetValue(UsedHeaderTextProperty);
            set
            {
                if (string.Equals(this.UsedHeaderText, value))
                {
                    return;
                }

                SetValue(UsedHeaderTextProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty UsedHeaderTextProperty = DependencyProperty.Register(
            "UsedHeaderText",
            typeof(string),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        /// <summary>
        /// The wheel delta is halved by integer division: one notch up gives Delta 120, and the
        /// offset drops by 60; one notch down gives -120, and the offset rises by 60. Marking the
        /// event handled stops the following MouseWheel events, so outer scroll viewers do not
        /// scroll as well.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ScrollViewer scrollViewer)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 2);
                e.Handled = true;
            }
        }

        /// <summary>
        /// We "re-expose" the property here so that the event will be wired up
        /// </summary>
        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler
        {
            // Not cached, so it always returns the inner control's current handler, which
            // CanExpanOrCollapseAllInPropertyNode uses for its checks.
            get { return this.commonBucketTreeControl.SelectionHandler; }
        }

        /// <summary>
        /// Events whose sender is not a TreeViewMultiSelector are dropped. The others are re-raised
        /// unchanged, with the original sender.
        /// </summary>
        private void TreeViewMultiSelector_SelectedItemChanged(object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            if (sender is TreeViewMultiSelector)
            {
                this.SelectedItemChanged?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// The null-conditional skips the call if the inner control is not available.
        /// </summary>
        public void ClearSelection()
        {
            this.commonBucketTreeControl?.ClearSelection();
        }

        /// <summary>
        /// The `as` cast yields null when the root's Payload has another type.
        /// </summary>
        public IConcretePropertyTypeGroupItem PropertyGroupItem => this.VisualGroupItem.Payload as IConcretePropertyTypeGroupItem;

        /// <summary>
        /// When one duplicate set is highlighted, the group item is told to unhighlight the others.
        /// Nothing happens when the payload is not an IConcretePropertyTypeGroupItem.
        /// </summary>
        private void DuplicatePropertyItemHighlighterControl_DuplicateSetHighlighted(
            GuardianPropertyContract.DuplicatePropertyItemSet set)
        {
            this.PropertyGroupItem?.UnhighlightOtherDuplicateSets(set);
        }

        /// <summary>
        /// A nullable enum whose default is null. Equals compares the boxed values, so the same
        /// enum value is treated as no change.
        /// </summary>
        public PropertyType? PropertyType
        {
            get => (PropertyType?)GetValue(PropertyTypeProperty);
            set
            {
                if (Equals(this.PropertyType, value))
                {
                    return;
                }

                SetValue(PropertyTypeProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly DependencyProperty PropertyTypeProperty = DependencyProperty.Register(
            "PropertyType",
            typeof(PropertyType?),
            typeof(PropertyWiseInterceptedTreeControl),
            new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// At most one command runs, in the order mapping, expand, collapse. For example, a node
        /// that can be both mapped and expanded gets mapped, and if none of the three can execute,
        /// the double-click does nothing.
        /// </summary>
        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Mapping needs to be ranked higher
            if (this.MappingCommand?.CanExecute(null) == true)
            {
                this.MappingCommand?.Execute(null);
                return;
            }

            // Expand
            if (this.ExpandSelectedCommand?.CanExecute(null) == true)
            {
                this.ExpandSelectedCommand?.Execute(null);
                return;
            }

            // Collapse
            if (this.CollapseSelectedCommand?.CanExecute(null) == true)
            {
                this.CollapseSelectedCommand?.Execute(null);
                return;
            }
        }

        private void commonBucketTreeControl_KeyUp(
            object sender,
            KeyEventArgs e)
        {
        }
    }
}
