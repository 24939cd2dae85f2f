/*
 * Builds and maintains the column set, gear menu and tab settings behind a projects tree-list tab.
 * PrepareColumns creates every grid column into _allColumns and derives _relevantColumns without
 * the three-dots button column. PopulateAllColumns adds columns to Columns only after
 * PrepareColumns has filled _allColumns. ManageColumnProfile applies stored orders and widths to
 * the relevant columns. When the user drags a column, the Move on Columns rewrites every Order,
 * reorders _relevantColumns and the setting's ColumnConfigs, and marks the setting dirty. Two
 * settings objects are kept: an edited working copy and an original that can be re-cloned over it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Revit.ApplicationServices;
using Soap.CustomControls;
using Soap.CustomControls.TreeListView;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.CompanySettings.ProjectsFeed
{
    /// <summary>
    /// Other tab view models build on this base. Their code and the view read the shared column
    /// lists, commands and settings exposed here.
    /// </summary>
    public class ProjectsTabViewModelBase : ViewModelBase
    {
        public const string ShowArchivedProjectsMenuId = "ShowArchivedProjects";
        public const string ShowOnlyMyProjectsMenuId = "ShowOnlyMyProjects";
        
        // VARIABLES
        protected bool _currentTabLoading;
        /// <summary>
        /// Set by the constructor to loading and not yet loaded. Nothing else in this class changes
        /// the two flags.
        /// </summary>
        protected bool _currentTabLoaded;
        
        /// <summary>
        /// The grid's live column collection, in display order. UpdateColumnsOrderAfterMove reads
        /// this order after a drag, and GetVisibleColumnNames filters it by Visibility.
        /// </summary>
        private GridViewColumnCollection _columns = new GridViewColumnCollection();
        private GenericHierarchyRoot _visualRoot;
        /// <summary>
        /// Held for the tab's column profile. The TabProfile property replaces it through
        /// SetProperty so bindings are notified.
        /// </summary>
        protected TabProfile _tabProfile;
        /// <summary>
        /// Every column PrepareColumns creates, in creation order, including the three-dots button
        /// column. PopulateAllColumns looks columns up here by member path.
        /// </summary>
        protected List<CustomGridViewColumn> _allColumns = new List<CustomGridViewColumn>();
        /// <summary>
        /// _allColumns minus the three-dots column. Ordering, profile and lookup code works on this
        /// list. PrepareColumns replaces the list instance, while UpdateColumnsOrderAfterMove
        /// clears and refills the same instance.
        /// </summary>
        protected List<CustomGridViewColumn> _relevantColumns = new List<CustomGridViewColumn>();
        /// <summary>
        /// The clone is what CustomSetting exposes and what filter, sort and column-order changes
        /// are written into. The original is only read when SetCloneCustomTabSetting re-clones it.
        /// </summary>
        private CustomTabSettings _clonedCustomTabSetting;
        private CustomTabSettings _originalCustomTabSetting;

        private ActionRelayCommand _showArchivedProjectsFilterCommand;
        private ActionRelayCommand _showOnlyMyProjectsFilterCommand;
        private ActionRelayParameterCommand _projectsColumnSelectionCommand;
        private ActionRelayCommand _expandAllProjectFeedsCommand;
        private ActionRelayCommand _expandSelectedProjectFeedsCommand;
        private ActionRelayCommand _collapseAllProjectFeedsCommand;
        private ActionRelayCommand _collapseSelectedProjectFeedsCommand;
        /// <summary>
        /// Nullable so a binding can hold three states. The setters notify only when the stored
        /// value actually differs.
        /// </summary>
        private bool? _expandAllGroups;
        private bool? _collapseAllGroups;
        /// <summary>
        /// Starts empty. PopulateGearContextMenuOptions appends to this same instance, so each call
        /// adds another full set of entries.
        /// </summary>
        private List<MenuItemMetaData> _gearContextMenuOptions = new List<MenuItemMetaData>();
        private AsyncDataProvider<ProjectFeedInfo> _asyncDataProvider;
        private RequestOptionProjectFeedPagedWithCustomTab _requestOption;

        // CONSTRUCTOR
        public ProjectsTabViewModelBase(CustomTabSettings customTabSetting, TabProfile tabProfile)
        {
            // A new tab starts in the loading state. Derived code reads these flags to know
            // whether content has arrived.
            _currentTabLoading = true;
            _currentTabLoaded = false;
            // CustomSetting exposes the result of Clone() rather than the passed object. It stays
            // in use until SetCloneCustomTabSetting replaces it from OriginalSetting.
            _clonedCustomTabSetting = customTabSetting.Clone();
            _tabProfile = tabProfile;

            // Attached to the collection created by the field initializer. The handler reacts only
            // to Move actions, so the Add calls from PopulateAllColumns do not trigger reordering.
            _columns.CollectionChanged += Columns_CollectionChanged;
            
            // Creates a default paged request option when none is set yet. Assigning through the
            // property raises PropertyChanged for RequestOption.
            if (RequestOption == null)
            {
                RequestOption = new RequestOptionProjectFeedPagedWithCustomTab();
            }
        }

        #region PUBLIC PROPERTIES 
        /// <summary>
        /// The command properties below share one pattern. Reassigning the same instance returns
        /// early, and a different instance is stored and announced with OnPropertyChanged so the
        /// bound menu or button picks it up.
        /// </summary>
        public ActionRelayCommand ShowArchivedProjectsFilterCommand
        {
            get => _showArchivedProjectsFilterCommand;
            set
            {
                if (Equals(_showArchivedProjectsFilterCommand, value)) return;
                _showArchivedProjectsFilterCommand = value;
                OnPropertyChanged();
            }
        }
        
        public ActionRelayCommand ShowOnlyMyProjectsFilterCommand
        {
            get => _showOnlyMyProjectsFilterCommand;
            set
            {
                if (Equals(_showOnlyMyProjectsFilterCommand, value)) return;
                _showOnlyMyProjectsFilterCommand = value;
                OnPropertyChanged();
            }
        }

        public ActionRelayParameterCommand ProjectsColumnSelectionCommand
        {
            get => _projectsColumnSelectionCommand;
            set
            {
                if (Equals(_projectsColumnSelectionCommand, value))
                {
                    return;
                }

                _projectsColumnSelectionCommand = value;
                OnPropertyChanged();
            }
        }

        public ActionRelayCommand ExpandAllProjectFeedsCommand
        {
            get => _expandAllProjectFeedsCommand;
            set
            {
                if (Equals(_expandAllProjectFeedsCommand, value))
                {
                    return;
                }

                _expandAllProjectFeedsCommand = value;
                OnPropertyChanged();
            }
        }

        public ActionRelayCommand ExpandSelectedProjectFeedsCommand
        {
            get => _expandSelectedProjectFeedsCommand;
            set
            {
                if (Equals(_expandSelectedProjectFeedsCommand, value))
                {
                    return;
                }

                _expandSelectedProjectFeedsCommand = value;
                OnPropertyChanged();
            }
        }

        public ActionRelayCommand CollapseAllProjectFeedsCommand
        {
            get => _collapseAllProjectFeedsCommand;
            set
            {
                if (Equals(_collapseAllProjectFeedsCommand, value))
                {
                    return;
                }

                _collapseAllProjectFeedsCommand = value;
                OnPropertyChanged();
            }
        }
        
        public ActionRelayCommand CollapseSelectedProjectFeedsCommand
        {
            get => _collapseSelectedProjectFeedsCommand;
            set
            {
                if (Equals(_collapseSelectedProjectFeedsCommand, value))
                {
                    return;
                }

                _collapseSelectedProjectFeedsCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Equals on two nullable bools treats null and null as equal, so setting null twice raises
        /// no notification. Any change among true, false and null notifies.
        /// </summary>
        public bool? ExpandAllGroups
        {
            get => _expandAllGroups;
            set
            {
                if (Equals(_expandAllGroups, value))
                {
                    return;
                }

                _expandAllGroups = value;
                OnPropertyChanged();
            }
        }

        public bool? CollapseAllGroups
        {
            get => _collapseAllGroups;
            set
            {
                if (Equals(_collapseAllGroups, value))
                {
                    return;
                }

                _collapseAllGroups = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replacing the list notifies the view. Adding items to the existing list, as
        /// PopulateGearContextMenuOptions does, does not raise PropertyChanged for this property.
        /// </summary>
        public List<MenuItemMetaData> GearContextMenuOptions
        {
            get => _gearContextMenuOptions;
            set
            {
                if (Equals(_gearContextMenuOptions, value))
                {
                    return;
                }

                _gearContextMenuOptions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read-only. It changes only through SetCloneCustomTabSetting, which calls RefreshProperty
        /// so bindings re-read the new clone.
        /// </summary>
        public CustomTabSettings CustomSetting
        {
            get => _clonedCustomTabSetting;
        }

        /// <summary>
        /// Null until SetOriginalCustomTabSetting has been called.
        /// </summary>
        public CustomTabSettings OriginalSetting
        {
            get => _originalCustomTabSetting;
        }

        /// <summary>
        /// Returns the live list rather than a snapshot. Callers see later reorders, and after
        /// PrepareColumns they see a different list instance.
        /// </summary>
        public List<CustomGridViewColumn> RelevantColumns => _relevantColumns;

        /// <summary>
        /// The Equals guard returns before SetProperty, so assigning an equal profile neither
        /// stores nor notifies.
        /// </summary>
        public TabProfile TabProfile
        {
            get => _tabProfile;
            set
            {
                if (Equals(_tabProfile, value))
                {
                    return;
                }

                SetProperty(ref _tabProfile, value);
            }
        }

        /// <summary>
        /// Replacing the collection stores and notifies. The Move handler stays attached to the
        /// instance the constructor subscribed to.
        /// </summary>
        public GridViewColumnCollection Columns
        {
            get => _columns;
            set
            {
                if (Equals(_columns, value))
                {
                    return;
                }

                SetProperty(ref _columns, value);
            }
        }

        public GenericHierarchyRoot VisualRoot
        {
            get => _visualRoot;
            set
            {
                if (Equals(_visualRoot, value))
                {
                    return;
                }

                SetProperty(ref _visualRoot, value);
            }
        }

        /// <summary>
        /// Plain notify-on-change property for the provider that pages ProjectFeedInfo items into
        /// the tab.
        /// </summary>
        public AsyncDataProvider<ProjectFeedInfo> AsyncDataProvider
        {
            get => _asyncDataProvider; 
            set
            {
                if (Equals(_asyncDataProvider, value))
                {
                    return;
                }

                _asyncDataProvider = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The constructor fills this, so it is non-null right after construction unless later set
        /// to null.
        /// </summary>
        public RequestOptionProjectFeedPagedWithCustomTab RequestOption
        {
            get => _requestOption; 
            set
            {
                if (Equals(_requestOption, value))
                {
                    return;
                }

                _requestOption = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Meant as a preview handler so it runs before the tree list's own click processing. It
        /// leaves the event unhandled, so normal selection logic still follows.
        /// </summary>
        public void TreeListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Non-visual senders cannot be walked up the visual tree, so the handler does nothing
            // for them.
            if (sender is not DependencyObject clickedItem) return;

            // The click usually lands on a child element inside the row template. Walking up to
            // the nearest TreeListViewItem finds the row itself.
            TreeListViewItem parentListBoxItem = UIUtils.FindParentOfType<TreeListViewItem>(clickedItem);

            // Clicks outside any row, such as on a header or empty space, have no TreeListViewItem
            // ancestor and are ignored.
            if (parentListBoxItem == null) return;

            // Select the clicked item if it is not selected yet
            if (parentListBoxItem.DataContext is GenericHierarchyItem { IsSelected: false })
            {
                // Only runs when the row's data item is a GenericHierarchyItem whose IsSelected is
                // false. Already-selected rows and other data types are left as they are. Focus
                // follows selection so keyboard input goes to the clicked row.
                parentListBoxItem.IsSelected = true;
                parentListBoxItem.Focus();
            }
        }

        /// <summary>
        /// Normalizes CustomSetting so filter and sort collections can be enumerated without null
        /// checks. It does nothing when there is no setting.
        /// </summary>
        protected void InitializeCustomSettingFilter()
        {
            if (CustomSetting == null)
            {
                return;
            }
            
            // Setup filter
            if (CustomSetting.Filter == null)
            {
                // A missing filter is replaced wholesale by ProjectFilter.GetDefault(). The
                // per-member checks below apply only to an existing filter.
                CustomSetting.Filter = ProjectFilter.GetDefault();
            }
            else
            {
                // Each missing member of an existing filter is filled on its own, so a filter with
                // Filters set but RangeFilters null keeps its Filters and gains an empty range
                // list.
                if (CustomSetting.Filter.Filters == null)
                {
                    CustomSetting.Filter.Filters = new List<CustomFilter>();
                }
                if (CustomSetting.Filter.RangeFilters == null)
                {
                    CustomSetting.Filter.RangeFilters = new List<CustomRangeFilter>();
                }
                if (CustomSetting.Filter.TagFilter == null)
                {
                    // Uses a plain new CustomTagFilter, whereas SetOriginalCustomTabSetting fills
                    // the same gap with CustomTagFilter.GetDefault(). The two paths can produce
                    // different tag filters.
                    CustomSetting.Filter.TagFilter = new CustomTagFilter();
                }
            }
            
            // Setup sort
            if (CustomSetting.Sorts == null)
            {
                // An empty sort list means no ordering is applied, and it avoids a null sort
                // collection downstream.
                CustomSetting.Sorts = new List<OrderDirection>();
            }
        }
        
        /// <summary>
        /// Returns null when AssociatedView is not a ProjectsTabContentView, for example before the
        /// view is attached. Columns built from that result then get a null Parent.
        /// </summary>
        public ExtendedTreeListView GetExtendedTreeView()
        {
            ExtendedTreeListView extendedTreeView = null;
            
            ProjectsTabContentView projectsTabContent = AssociatedView as ProjectsTabContentView;
            if (projectsTabContent != null)
            {
                // Searches the logical tree, not the visual tree. The tree list must be a logical
                // descendant of the content view to be found.
                extendedTreeView = UIUtils.FindLogicalChild<ExtendedTreeListView>(projectsTabContent);
            }

            return extendedTreeView;
        }

        /// <summary>
        /// Appends one group header and then twelve checkable column entries to
        /// GearContextMenuOptions. ProjectName and Location have no entry, so they cannot be hidden
        /// from this menu.
        /// </summary>
        protected void PopulateGearContextMenuOptions()
        {
            // The header entry is added first, so it stays above the sorted column entries
            // appended at the end.
            GearContextMenuOptions.Add(new MenuItemMetaData()
            {
                Caption = Resources.Common_HeaderCapital_Columns,
                IsMenuGroupHeader = true
            });
            
            List<MenuItemMetaData> listOfMembers = new List<MenuItemMetaData>();
            
            // Command is read from ProjectsColumnSelectionCommand now, so that command must be
            // assigned before this method runs or the entries get whatever value it holds,
            // possibly null. ExtraParameter uses the same string as the column's
            // SortOrFilterMemberPath.
            MenuItemMetaData administratorMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_Administrator,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "Administrator",
                IsRequiredTwoWayBinding = true 
            };
            // Each entry is its own DataContext so the two-way IsChecked binding writes into the
            // entry. It is also the CommandParam, so the command receives the entry and can read
            // its ExtraParameter and IsChecked.
            administratorMenu.DataContext = administratorMenu;
            administratorMenu.CommandParam = administratorMenu;
            listOfMembers.Add(administratorMenu);

            MenuItemMetaData projectConfigMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_ProjectConfig,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "ProjectConfig",
                IsRequiredTwoWayBinding = true 
            };
            projectConfigMenu.DataContext = projectConfigMenu;
            projectConfigMenu.CommandParam = projectConfigMenu;
            listOfMembers.Add(projectConfigMenu);

            MenuItemMetaData mappingConfigMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_MappingConfig,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "MappingConfig",
                IsRequiredTwoWayBinding = true 
            };
            mappingConfigMenu.DataContext = mappingConfigMenu;
            mappingConfigMenu.CommandParam = mappingConfigMenu;
            listOfMembers.Add(mappingConfigMenu);
            
            MenuItemMetaData fileSizeMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_FileSize,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "FileSize",
                IsRequiredTwoWayBinding = true 
            };
            fileSizeMenu.DataContext = fileSizeMenu;
            fileSizeMenu.CommandParam = fileSizeMenu;
            listOfMembers.Add(fileSizeMenu);
            
            MenuItemMetaData isWorksharedMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_IsWorkshared,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "IsWorkshared",
                IsRequiredTwoWayBinding = true 
            };
            isWorksharedMenu.DataContext = isWorksharedMenu;
            isWorksharedMenu.CommandParam = isWorksharedMenu;
            listOfMembers.Add(isWorksharedMenu);
            
            MenuItemMetaData lastSavedByMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_LastSavedBy,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "LastSavedBy",
                IsRequiredTwoWayBinding = true 
            };
            lastSavedByMenu.DataContext = lastSavedByMenu;
            lastSavedByMenu.CommandParam = lastSavedByMenu;
            listOfMembers.Add(lastSavedByMenu);
            
            MenuItemMetaData lastSavedDateMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_LastSavedDate,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "LastSavedDate",
                IsRequiredTwoWayBinding = true 
            };
            lastSavedDateMenu.DataContext = lastSavedDateMenu;
            lastSavedDateMenu.CommandParam = lastSavedDateMenu;
            listOfMembers.Add(lastSavedDateMenu);
            
            MenuItemMetaData registeredByMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_RegisteredBy,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "RegisteredBy",
                IsRequiredTwoWayBinding = true 
            };
            registeredByMenu.DataContext = registeredByMenu;
            registeredByMenu.CommandParam = registeredByMenu;
            listOfMembers.Add(registeredByMenu);
            
            MenuItemMetaData registeredDateMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_RegisteredDate,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "RegisteredDate",
                IsRequiredTwoWayBinding = true 
            };
            registeredDateMenu.DataContext = registeredDateMenu;
            registeredDateMenu.CommandParam = registeredDateMenu;
            listOfMembers.Add(registeredDateMenu);

            MenuItemMetaData revitVersionMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_RevitVersion,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "RevitVersion",
                IsRequiredTwoWayBinding = true 
            };
            revitVersionMenu.DataContext = revitVersionMenu;
            revitVersionMenu.CommandParam = revitVersionMenu;
            listOfMembers.Add(revitVersionMenu);

            MenuItemMetaData tagsMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_Tags,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "Tags",
                IsRequiredTwoWayBinding = true 
            };
            tagsMenu.DataContext = tagsMenu;
            tagsMenu.CommandParam = tagsMenu;
            listOfMembers.Add(tagsMenu);
            
            MenuItemMetaData statusMenu = new MenuItemMetaData()
            {
                Caption = Resources.ProjectsView_TreeListView_ColumnHeader_Status,
                Command = ProjectsColumnSelectionCommand,
                IsCheckable = true,
                DataBindingPath = "IsChecked",
                ExtraParameter = "Status",
                IsRequiredTwoWayBinding = true 
            };
            statusMenu.DataContext = statusMenu;
            statusMenu.CommandParam = statusMenu;
            listOfMembers.Add(statusMenu);
            
            // Twelve entries are always added above, so this branch always runs.
            if (listOfMembers != null && listOfMembers.Any())
            {
                // Sorted by localized Caption, so the menu order changes with the UI language,
                // e.g. Administrator before Tags in English but possibly not in another language.
                List<MenuItemMetaData> orderedList = listOfMembers.OrderBy(x => x.Caption).ToList();
                                
                GearContextMenuOptions.AddRange(orderedList);
            }
        }

        /// <summary>
        /// Discards the current working clone and starts a fresh one from OriginalSetting. It
        /// throws NullReferenceException if SetOriginalCustomTabSetting has not yet stored a
        /// non-null original.
        /// </summary>
        public void SetCloneCustomTabSetting()
        {
            _clonedCustomTabSetting = _originalCustomTabSetting.Clone();
            // The backing field was written directly, bypassing any setter, so CustomSetting
            // bindings must be refreshed by name.
            RefreshProperty(nameof(CustomSetting));
        }
        #endregion

        #region CUSTOM METHODS
        /// <summary>
        /// Normalizes and stores the baseline settings. A null argument is stored as null without
        /// normalization.
        /// </summary>
        protected void SetOriginalCustomTabSetting(CustomTabSettings originalCustomSetting)
        {
            // The null-conditional gives null both when the setting is null and when its Filter is
            // null. The else-if below tells those two cases apart.
            ProjectFilter projectFilter = originalCustomSetting?.Filter;

            if (projectFilter != null)
            {
                if (projectFilter.Filters == null)
                {
                    projectFilter.Filters = new List<CustomFilter>();
                }
                if (projectFilter.RangeFilters == null)
                {
                    projectFilter.RangeFilters = new List<CustomRangeFilter>();
                }
                if (projectFilter.TagFilter == null)
                {
                    // Fills the tag filter with CustomTagFilter.GetDefault(), unlike
                    // InitializeCustomSettingFilter, which uses a plain constructor for the same
                    // gap.
                    projectFilter.TagFilter = CustomTagFilter.GetDefault();
                }
            }
            else if (originalCustomSetting != null)
            {
                // Reached only when the setting exists but has no filter. The whole filter is
                // replaced by the default, like InitializeCustomSettingFilter does for the clone.
                originalCustomSetting.Filter = ProjectFilter.GetDefault();
            }

            // Stores the reference it was given, after the in-place fixes above, so the caller's
            // object and OriginalSetting are the same instance.
            _originalCustomTabSetting = originalCustomSetting;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive string equality on member paths, e.g. "FileSize" matches
        /// and "filesize" does not. It returns null when no relevant column matches, and never the
        /// three-dots column.
        /// </summary>
        public CustomGridViewColumn GetCustomGridColumn(string memberPath)
        {
            CustomGridViewColumn customColumn = _relevantColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == memberPath);
            return customColumn;
        }

        /// <summary>
        /// Adds, removes and resets are ignored. Only a Move, raised when the user drags a header,
        /// triggers reordering.
        /// </summary>
        protected void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                UpdateColumnsOrderAfterMove();
            }
        }

        /// <summary>
        /// Rebuilds the stored order from what the grid now shows. Every relevant column ends with
        /// Order equal to its new index, and _relevantColumns and ColumnConfigs follow that order.
        /// </summary>
        private void UpdateColumnsOrderAfterMove()
        {
            // With no displayed columns or no relevant columns there is nothing to order, and the
            // Order values stay untouched.
            if (Columns == null || Columns.Count == 0 || _relevantColumns == null || _relevantColumns.Count == 0)
            {
                return;
            }

            // Snapshot the visible columns in display order.
            List<CustomGridViewColumn> visibleDisplayOrder = Columns.OfType<CustomGridViewColumn>()
                .Where(x => x.SortOrFilterMemberPath != "ThreeDotsButton")
                .ToList();

            // Reached if Columns held only the three-dots column or non-CustomGridViewColumn
            // entries.
            if (visibleDisplayOrder.Count == 0)
            {
                return;
            }

            // Capture the original fixed order snapshot so a column's position can be looked up by identity.
            var originalIndexMap = new Dictionary<CustomGridViewColumn, int>(_relevantColumns.Count);
            // Maps each column instance to its index in the current _relevantColumns, e.g. a
            // column at index 3 maps to 3. That index breaks ties between hidden columns with
            // equal Order.
            for (int i = 0; i < _relevantColumns.Count; i++)
            {
                originalIndexMap[_relevantColumns[i]] = i;
            }

            // Identity set of every column in Columns, whatever its Visibility. A collapsed column
            // still in Columns counts as displayed here and keeps its display position.
            var visibleSet = new HashSet<CustomGridViewColumn>(visibleDisplayOrder);

            // Columns that are not displayed or not visible.
            List<CustomGridViewColumn> hiddenColumns = _relevantColumns
                .Where(c => !visibleSet.Contains(c) || c.Visibility != Visibility.Visible)
                .ToList();

            // Keep hidden columns that have a stored Order, ordered by Order value,
            // then by their original fixed-array position.
            hiddenColumns = hiddenColumns
                .Where(x => x.Order.HasValue)
                .OrderBy(c => c.Order)
                .ThenBy(c => originalIndexMap[c])
                .ToList();

            // Compose the new ordering: move-result columns first (in display order),
            // followed by the ordered hidden columns.
            var newOrdering = new List<CustomGridViewColumn>(visibleDisplayOrder.Count + hiddenColumns.Count);
            // Columns present in the grid come first, in their post-move display order.
            newOrdering.AddRange(visibleDisplayOrder);
            // hiddenColumns may also hold collapsed columns that are still in Columns. The check
            // below skips them so no column is added twice.
            foreach (var column in hiddenColumns)
            {
                // Only relevant columns absent from Columns and carrying an Order reach
                // newOrdering. E.g. Columns [A, C, B] plus D absent with Order 5 gives [A, C, B,
                // D].
                if (!visibleSet.Contains(column))
                {
                    newOrdering.Add(column);
                }
            }

            // Reassign every column's Order deterministically from its index.
            for (int i = 0; i < newOrdering.Count; i++)
            {
                // Renumbers from zero, e.g. [A, C, B, D] gets Orders 0, 1, 2, 3. Earlier gaps or
                // duplicate Order values disappear.
                newOrdering[i].Order = i;
            }

            // Sync _relevantColumns with the new order.
            _relevantColumns.Clear();
            // Refills the same list instance, so holders of RelevantColumns see the new order
            // without re-reading the property.
            _relevantColumns.AddRange(newOrdering);

            // Apply the same ordering to CustomSetting.ColumnConfigs.
            SynchronizeColumnConfigs(newOrdering, CustomSetting?.ColumnConfigs);

            if (!ReferenceEquals(CustomSetting?.ColumnConfigs, CustomSetting?.ColumnConfigs))
            {
                SynchronizeColumnConfigs(newOrdering, CustomSetting?.ColumnConfigs);
            }

            // Flags the working setting as changed so the new column order can be detected and
            // saved. It is skipped when CustomSetting is null.
            CustomSetting?.MarkAsDirty(true);
        }

        /// <summary>
        /// Reorders the ColumnConfig list in place to follow the given columns. A null or empty
        /// list is left as is and missing configs are not created for it.
        /// </summary>
        private static void SynchronizeColumnConfigs(IEnumerable<CustomGridViewColumn> orderedColumns, IList<ColumnConfig> existing)
        {
            if (existing == null || existing.Count == 0)
            {
                return;
            }

            // Index the existing column configs by column name.
            var byName = existing
                .Where(c => !string.IsNullOrWhiteSpace(c.ColumnName))
                .GroupBy(c => c.ColumnName, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            // Configs with a blank ColumnName never enter byName. For duplicate names only the
            // first is kept, case-insensitively, so existing.Clear() below drops blank-named and
            // later duplicate configs.
            var reordered = new List<ColumnConfig>(existing.Count);

            // 1. Configs of the ordered columns, in their new order.
            foreach (CustomGridViewColumn column in orderedColumns)
            {
                // Config names and member paths match case-insensitively here, e.g. a config named
                // "location" pairs with the "Location" column.
                string columnName = column.SortOrFilterMemberPath;
                if (string.IsNullOrWhiteSpace(columnName))
                {
                    continue;
                }

                if (byName.TryGetValue(columnName, out ColumnConfig config))
                {
                    reordered.Add(config);
                    // Removing the match means whatever is left in byName afterwards is configs
                    // with no corresponding column.
                    byName.Remove(columnName);
                }
                else
                {
                    // A column with no stored config gets a new config holding only its name, so
                    // every ordered column is represented after synchronization.
                    reordered.Add(new ColumnConfig { ColumnName = columnName });
                }
            }

            // 2. Remaining configs
            if (byName.Count > 0)
            {
                // Configs for columns not in the ordering, such as names no longer in use, are
                // appended after the ordered ones. They follow dictionary enumeration order.
                reordered.AddRange(byName.Values);
            }

            // Write everything back into the same collection
            existing.Clear();
            // Writing back into the passed collection, rather than assigning a new list, keeps the
            // caller's ColumnConfigs reference valid. E.g. existing [Tags, location, Status] with
            // columns [Location, Status, Tags, FileSize] becomes [location, Status, Tags, new
            // FileSize].
            foreach (ColumnConfig config in reordered)
            {
                existing.Add(config);
            }
        }

        /// <summary>
        /// Applies stored profile data to relevant columns by member path. Either list may be null
        /// or empty. Profiles for unknown member paths, and the three-dots column, are ignored.
        /// </summary>
        protected void ManageColumnProfile(List<ColumnProfile> visibleColumns, List<ColumnProfile> hiddenColumns)
        {
            List<ColumnProfile> columns = new List<ColumnProfile>(); 
            if (visibleColumns != null && visibleColumns.Any())
            {
                columns.AddRange(visibleColumns);
            }

            if (hiddenColumns != null && hiddenColumns.Any())
            {
                columns.AddRange(hiddenColumns);
            }
            
            // Visible profiles are processed first, then hidden ones. If a member path appears in
            // both lists, the hidden entry's values are applied last and win.
            foreach (ColumnProfile columnProfile in columns)     
            {
                CustomGridViewColumn foundColumn = _relevantColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == columnProfile.MemberPath);                
                if (foundColumn != null)
                {
                    if (columnProfile.ColumnOrder.HasValue)
                    {
                        // A profile without ColumnOrder leaves the column's creation-time Order in
                        // place.
                        if (foundColumn.Order != columnProfile.ColumnOrder)
                        {
                            foundColumn.Order = columnProfile.ColumnOrder;
                        }
                    }

                    // Width is copied unconditionally when different, including a profile width
                    // that differs only because it was never set.
                    if (foundColumn.Width != columnProfile.Width)
                    {
                        foundColumn.Width = columnProfile.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Lists member paths of columns in Columns whose Visibility is Visible, in display order.
        /// Collapsed columns and non-custom columns are skipped, and the three-dots column is not
        /// in Columns.
        /// </summary>
        protected List<string> GetVisibleColumnNames()
        {
            return Columns
                .Select(x => x as CustomGridViewColumn)
                .Where(x => x != null && x.Visibility == Visibility.Visible)
                ?.Select(x => x.SortOrFilterMemberPath)
                ?.ToList();
        }

        /// <summary>
        /// Requires the "ToggleButton.Style.SortOrFilterState" key and each cell template key in
        /// the dictionary. A missing or mistyped entry becomes null through the as-casts rather
        /// than throwing. Calling it again appends a second set of columns to _allColumns.
        /// </summary>
        protected void PrepareColumns(ResourceDictionary resourceDictionary)
        {
            Style sortOrFilterToggleButtonStyle = resourceDictionary["ToggleButton.Style.SortOrFilterState"] as Style;
            ExtendedTreeListView extendedTreeListView = GetExtendedTreeView();

            // This flag is passed as isFixedWidth to the IsWorkshared and LastSavedDate builders.
            // For German, Spanish and French it is false, so those two columns get no MaxWidth and
            // can widen for longer localized headers.
            bool isWorksharedLargeWidth = true;
            LanguageType revitLanguageType = Global.REVIT_LANGUAGE;
            if (revitLanguageType is LanguageType.German or LanguageType.Spanish or LanguageType.French)
            {
                isWorksharedLargeWidth = false;
            }

            #region COLUMN #0: Project Name
            // Creation order here differs from display order. PopulateAllColumns adds columns by
            // its own member-path list, e.g. Status is created thirteenth but displayed second.
            var ProjectNameColumn = CreateProjectNameColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(ProjectNameColumn);
            #endregion
            
            #region COLUMN #1: Location
            var LocationColumn = CreateLocationColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(LocationColumn);
            #endregion
            
            #region COLUMN #2: Registered By
            var RegisteredByColumn = CreateRegisteredByColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(RegisteredByColumn);
            #endregion
            
            #region COLUMN #3: Registered Date
            var RegisteredDateColumn = CreateRegisteredColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(RegisteredDateColumn);
            #endregion
            
            #region COLUMN #4: Administrator
            var administratorColumn = CreateAdministratorColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(administratorColumn);
            #endregion

            #region COLUMN #5: Project Config Name
            var projectConfigNameColumn = CreateProjectConfigColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(projectConfigNameColumn);
            #endregion

            #region COLUMN #6: Mapping Config Name
            var mappingConfigNameColumn = CreateMappingConfigColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(mappingConfigNameColumn);
            #endregion

            #region COLUMN #7: File Size
            var FileSizeColumn = CreateFileSizeColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(FileSizeColumn);
            #endregion
            
            #region COLUMN #8: Is Workshared
            var IsWorksharedColumn = CreateIsWorksharedColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary, isWorksharedLargeWidth);
            _allColumns.Add(IsWorksharedColumn);
            #endregion
            
            #region COLUMN #9: Last Saved By
            var LastSavedByColumn = CreateLastSavedByColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(LastSavedByColumn);
            #endregion
            
            #region COLUMN #10: Last Saved Date
            var LastSavedDateColumn = CreateLastSavedColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary, isWorksharedLargeWidth);
            _allColumns.Add(LastSavedDateColumn);
            #endregion
            
            #region COLUMN #11: Revit Version
            var revitVersionColumn = CreateRevitVersionColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(revitVersionColumn);
            #endregion
            
            #region COLUMN #12: Tags
            var TagsColumn = CreateTagsColumn(extendedTreeListView, sortOrFilterToggleButtonStyle, resourceDictionary);
            _allColumns.Add(TagsColumn);
            #endregion
            
            #region COLUMN #13: Status
            // Status and the three-dots columns are built without the sort/filter toggle style,
            // and the Status builder's signature does not take one.
            var statusColumn = CreateStatusColumn(extendedTreeListView, resourceDictionary);
            _allColumns.Add(statusColumn);
            #endregion
            
            #region COLUMN #14: Three Dots Button
            var threeDotsButtonColumn = CreateThreeDotsButtonColumn(extendedTreeListView, resourceDictionary);
            _allColumns.Add(threeDotsButtonColumn);
            #endregion

            // Excludes the three-dots button by member path, so it never takes part in reordering,
            // profiles or column-name lookups.
            _relevantColumns = _allColumns.Where(x => x.SortOrFilterMemberPath != "ThreeDotsButton").ToList();
        }

        /// <summary>
        /// Requires PrepareColumns to have run, since it looks each name up in _allColumns. Names
        /// with no built column are skipped. ThreeDotsButton is not in the list, so it is never
        /// added to Columns here.
        /// </summary>
        protected void PopulateAllColumns()
        {
            // Columns are added to the view in this order.
            string[] columnOrder = new[]
            {
                "ProjectName",
                "Status",
                "Location",
                "RegisteredBy",
                "RegisteredDate",
                "Administrator",
                "ProjectConfig",
                "MappingConfig",
                "FileSize",
                "IsWorkshared",
                "LastSavedBy",
                "LastSavedDate",
                "RevitVersion",
                "Tags"
            };
            
            for (int i = 0; i < columnOrder.Length; i++)
            {
                string memberPath = columnOrder[i];
                // Ordinal member-path match. A name built twice by repeated PrepareColumns calls
                // resolves to the first instance.
                CustomGridViewColumn customGridViewColumn = _allColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == memberPath);
                if (customGridViewColumn != null)
                {
                    Columns.Add(customGridViewColumn);
                }
            }
        }

        /// <summary>
        /// The first displayed column: CanUserReorder is false so it cannot be dragged away, and
        /// StarLength 1 lets it share remaining width instead of having a fixed Width.
        /// </summary>
        protected CustomGridViewColumn CreateProjectNameColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = false,
                CanUserSort = true,
                CellTemplate = resourceDictionary["ProjectNameCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_ProjectName,
                MinWidth = 122,
                Order = 0,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "ProjectName",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                StarLength = 1,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_ProjectName,
            };
        }

        /// <summary>
        /// Visible by default. Width comes from StarLength with a 78 minimum, and Header and
        /// ToolTip use the SavedPath resource.
        /// </summary>
        protected CustomGridViewColumn CreateLocationColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["LocationCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_SavedPath,
                MinWidth = 78,
                Order = 1,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "Location",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                StarLength = 1,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_SavedPath
            };
        }

        /// <summary>
        /// Min, max and width are all 65 with IsFixWidth, so it cannot be resized. CanUserReorder
        /// is false, so its display slot stays where PopulateAllColumns puts it.
        /// </summary>
        protected CustomGridViewColumn CreateStatusColumn(ExtendedTreeListView extendedTreeListView, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = false,
                CanUserSort = true,
                CellTemplate = resourceDictionary["StatusCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_Status,
                IsFixWidth = true,
                MaxWidth = 65,
                MinWidth = 65,
                Order = 2,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "Status",
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_Status,
                Width = 65
            };
        }

        /// <summary>
        /// Hidden by default until toggled on from the gear menu's "FileSize" entry. It is locked
        /// to 72 wide by equal min, max and width.
        /// </summary>
        protected CustomGridViewColumn CreateFileSizeColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["FileSizeCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_FileSize,
                IsFixWidth = true,
                MaxWidth = 72,
                MinWidth = 72,
                Order = 3,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "FileSize",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_FileSize,
                Visibility = Visibility.Collapsed,
                Width = 72
            };
        }

        /// <summary>
        /// Starts collapsed at 90 wide. It is fixed and capped at 90 only when isFixedWidth is
        /// true, otherwise it keeps MinWidth 90 with no maximum.
        /// </summary>
        protected CustomGridViewColumn CreateLastSavedColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary, bool isFixedWidth)
        {
            var column = new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["LastSavedDateCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_LastSavedDate,
                IsFixWidth = isFixedWidth,
                MinWidth = 90,
                Order = 4,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "LastSavedDate",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_LastSavedDate,
                Visibility = Visibility.Collapsed,
                Width = 90
            };

            // MaxWidth is set only here, so a non-fixed column leaves MaxWidth at the control's
            // default.
            if (isFixedWidth)
            {
                column.MaxWidth = 90;
            }

            return column;
        }

        /// <summary>
        /// Hidden by default and locked to 72 wide like the file-size column.
        /// </summary>
        protected CustomGridViewColumn CreateRevitVersionColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["RevitVersionCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_RevitVersion,
                IsFixWidth = true,
                MaxWidth = 72,
                MinWidth = 72,
                Order = 5,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "RevitVersion",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_RevitVersion,
                Visibility = Visibility.Collapsed,
                Width = 72
            };
        }

        /// <summary>
        /// CanUserSort is false, and no sort-direction or filter visibility is set, so those stay
        /// at the control's defaults.
        /// </summary>
        protected CustomGridViewColumn CreateAdministratorColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = false,
                CellTemplate = resourceDictionary["AdministratorCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_Administrator,
                MinWidth = 84,
                Order = 6,
                Parent = extendedTreeListView,
                SortOrFilterMemberPath = "Administrator",
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_Administrator,
                Width = 120
            };
        }

        protected CustomGridViewColumn CreateProjectConfigColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["ProjectConfigCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_ProjectConfig,
                MinWidth = 108,
                Order = 7,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "ProjectConfig",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_ProjectConfig,
                Width = 120
            };
        }

        /// <summary>
        /// Not sortable and its sort-direction indicator is collapsed. It starts hidden and sizes
        /// by StarLength with a 70 minimum.
        /// </summary>
        protected CustomGridViewColumn CreateTagsColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = false,
                CellTemplate = resourceDictionary["TagsCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_Tags,
                MinWidth = 70,
                Order = 8,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Collapsed,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "Tags",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                StarLength = 1,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_Tags,
                Visibility = Visibility.Collapsed
            };
        }

        protected CustomGridViewColumn CreateRegisteredByColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["RegisteredByCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_RegisteredBy,
                MinWidth = 105,
                Order = 9,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "RegisteredBy",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                StarLength = 1,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_RegisteredBy
            };
        }

        /// <summary>
        /// Visible by default and locked at 90 wide, so it cannot be resized.
        /// </summary>
        protected CustomGridViewColumn CreateRegisteredColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["RegisteredDateCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_RegisteredDate,
                IsFixWidth = true,
                MaxWidth = 90,
                MinWidth = 90,
                Order = 10,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "RegisteredDate",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_RegisteredDate,
                Width = 90,
            };
        }

        protected CustomGridViewColumn CreateMappingConfigColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["MappingConfigCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_MappingConfig,
                MinWidth = 119,
                Order = 11,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "MappingConfig",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_MappingConfig,
                Width = 120
            };
        }

        /// <summary>
        /// Same width pattern as the last-saved-date column: 96 wide, fixed and capped only when
        /// isFixedWidth is true.
        /// </summary>
        protected CustomGridViewColumn CreateIsWorksharedColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary, bool isFixedWidth)
        {
            var column = new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["IsWorksharedCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_IsWorkshared,
                IsFixWidth = isFixedWidth,
                MinWidth = 96,
                Order = 12,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "IsWorkshared",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_IsWorkshared,
                Visibility = Visibility.Collapsed,
                Width = 96
            };

            if (isFixedWidth)
            {
                column.MaxWidth = 96;
            }

            return column;
        }

        protected CustomGridViewColumn CreateLastSavedByColumn(ExtendedTreeListView extendedTreeListView, Style sortOrFilterToggleButtonStyle, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = true,
                CanUserSort = true,
                CellTemplate = resourceDictionary["LastSavedByCellTemplate"] as DataTemplate,
                Header = Resources.ProjectsView_TreeListView_ColumnHeader_LastSavedBy,
                MinWidth = 105,
                Order = 13,
                Parent = extendedTreeListView,
                SortDirectionVisibility = Visibility.Visible,
                SortOrFilterControlVisibility = Visibility.Collapsed,
                SortOrFilterMemberPath = "LastSavedBy",
                SortOrFilterToggleButtonStyle = sortOrFilterToggleButtonStyle,
                StarLength = 1,
                ToolTip = Resources.ProjectsView_TreeListView_ColumnHeader_LastSavedBy,
                Visibility = Visibility.Collapsed
            };
        }

        /// <summary>
        /// Order -1 and FixColumnIndex -1 keep it outside the 0 to 13 range the other builders use.
        /// Its "ThreeDotsButton" member path is what every filter in this class uses to exclude it
        /// from ordering, profiles and the displayed list.
        /// </summary>
        protected CustomGridViewColumn CreateThreeDotsButtonColumn(ExtendedTreeListView extendedTreeListView, ResourceDictionary resourceDictionary)
        {
            return new CustomGridViewColumn()
            {
                CanUserReorder = false,
                CanUserSort = false,
                CellTemplate = resourceDictionary["ThreeDotsButtonCellTemplate"] as DataTemplate,
                FixColumnIndex = -1,
                Header = string.Empty,
                IsFixWidth = true,
                MaxWidth = 38,
                MinWidth = 38,
                Order = -1,
                Parent = extendedTreeListView,
                SortOrFilterMemberPath = "ThreeDotsButton",
                ToolTip = string.Empty,
                Width = 38
            };
        }
        #endregion
    }
}
