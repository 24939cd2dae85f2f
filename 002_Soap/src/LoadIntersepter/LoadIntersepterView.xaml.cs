/*
 * Hosts a property explorer window whose behaviour comes from a ProcessableElementHostViewModel
 * read from DataContext. The constructor sizes and positions the window from saved dimensions,
 * widening or shrinking it for the optional incoming-family column. Each time a non-null
 * DataContext arrives, the tree context menu and the gear options menu are rebuilt from the view
 * model's review and incoming flags. The Loaded handler runs once, hooks SizeChanged so the column
 * layout is recomputed on resize, and turns on the duplicate and sync columns outside review mode.
 * Closing may prompt about unsaved mappings or set sync relationships, then saves the dimensions
 * (including the family column width) and clears DataContext unless the close was cancelled.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Soap.Properties;
using Soap.NewDocLoader.Explorer;
using Soap.VisualHierarchy;
using Soap.MVVM;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Soap.CustomControls;
using Soap.Utils;
using Soap.Models;
using Soap.GuardianProperties.TaskDialogs;
using Soap.ProjectCleanup;
using Soap.ProjectCleanup.CustomControls;
using Soap.GuardianPropertyContract;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// Interaction logic for LoadIntersepterView.xaml
    /// </summary>
    public partial class LoadIntersepterView : Window, IAssociatedWindow, INotifyPropertyChanged, IRelatedElementHostWindow
    {
        /// <summary>
        /// Set true by the Closed handler; BtnOk_Click reads it and does not set DialogResult once
        /// the window has closed.
        /// </summary>
        public bool IsClosed { get => _isClosed; set => SetProperty(ref _isClosed, value); }
        private bool _isClosed;

        /// <summary>
        /// Used when the family section is shown without a saved width: both the window width and
        /// WindowMinWidth grow by this amount.
        /// </summary>
        private const double INCOMING_FAMILY_SECTION_WIDTH = 225;

        // Properties for storing width before expanded OtherUsing and/or PropertyUsing panels.
        double othersUsing_ExpandedWidth = 213;
        /// <summary>
        /// These widths go to PropertyExplorerFrameControl for expanding, collapsing and storing
        /// dims; the expanded values are overwritten with actual column widths by
        /// UpdateRelatedElementControlWidths while a panel is expanded.
        /// </summary>
        double othersUsing_CollapsedWidth = 23;
        double propertyUsing_ExpandedWidth = 213;
        double propertyUsing_CollapsedWidth = 23;

        /// <summary>
        /// Starts at 690 and becomes 915 (690 + 225) when the constructor shows the family section.
        /// </summary>
        public double WindowMinWidth { get => _windowMinWidth; set => SetProperty(ref _windowMinWidth, value); }
        const double INIT_WINDOW_MINWIDTH = 690;
        private double _windowMinWidth = INIT_WINDOW_MINWIDTH;

        /// <summary>
        /// Key under which Closing stores the family column's ActualWidth in the extra settings,
        /// and under which the constructor looks it up again.
        /// </summary>
        private string FAMILY_SECTION_VISIBLE_IN_SAVED_DIMS = "familysectonopen";

        /// <summary>
        /// Gear menu commands that call PropertyHierarchyItem.ExpandAll or CollapseAll on
        /// ViewModel.VisualTree; ViewModel must be non-null when they execute.
        /// </summary>
        private ActionRelayCommand ContextMenuGearExpanAllCommand { get; }
        private ActionRelayCommand ContextMenuGearCollapseAllCommand { get; }
        private void ContextMenuGearExpandAll()
        {
            PropertyHierarchyItem.ExpandAll(ViewModel.VisualTree);
        }
        private void ContextMenuGearCollapseAll()
        {
            PropertyHierarchyItem.CollapseAll(ViewModel.VisualTree);
        }

        /// <summary>
        /// With no parent window the window is parented to Revit; otherwise the given window
        /// becomes its Owner.
        /// </summary>
        public LoadIntersepterView(Window parentWindow = null, bool showFamilySection = false)
        {
            InitializeComponent();
            Closed += (s, e) =>
            {
                IsClosed = true;
            };

            if (parentWindow is null)
                this.SetRevitAsParent();
            else
                this.Owner = parentWindow;

            // Loaded unsubscribes itself on first run; Closing and DataContextChanged are removed
            // inside the Closing handler once a close goes ahead.
            Loaded += LoadIntersepterView_Loaded;
            Closing += LoadIntersepterView_Closing;
            DataContextChanged += LoadIntersepterView_DataContextChanged;
            ContextMenuGearExpanAllCommand = new ActionRelayCommand(ContextMenuGearExpandAll);
            ContextMenuGearCollapseAllCommand = new ActionRelayCommand(ContextMenuGearCollapseAll);

            bool sizeSetFromRegistry = false;
            // Returns whether saved size and location were applied; if not, the window is centred
            // at the end of the constructor.
            sizeSetFromRegistry = UIUtils.ApplyWindowSizeAndLocation(this);

            // Get width of incoming family section from dims set to registry.
            var familySectionWidthInRegistry = UIUtils.GetWindowSizeAndLocation(this, null)?.ExtraParameters?.FirstOrDefault(x => string.Equals(x.Key, FAMILY_SECTION_VISIBLE_IN_SAVED_DIMS)).Value as Nullable<double>;
            // A missing value and a saved width of 0 (the column was collapsed when last closed)
            // both count as not saved.
            bool familySectionSavedInRegistry = familySectionWidthInRegistry.GetValueOrDefault() > 0;

            // Saved window widths already include the family column. Example: a saved 900-wide
            // window with a 250 family column keeps 900 and the column gets 250; without a saved
            // width the window becomes 900 + 225 = 1125 and the column 225.
            if (showFamilySection)
            {
                var familySectionWidth = familySectionSavedInRegistry ? familySectionWidthInRegistry.GetValueOrDefault() : INCOMING_FAMILY_SECTION_WIDTH;
                if (!familySectionSavedInRegistry)
                {
                    // If section wasn't saved, then that mean the width of this section was not added to effective visible width of window. So add now.
                    this.Width += INCOMING_FAMILY_SECTION_WIDTH;
                }
                // Expand Family section for its full width.
                this.incomingfamilyColumnDef.Width = new GridLength(familySectionWidth);

                // Update the windows's min width to accommodate this visible width.
                WindowMinWidth += INCOMING_FAMILY_SECTION_WIDTH;
            }
            else
            {
                // Align the global minimum window width to the UNexpanded width of the family section.
                incomingfamilyColumnDef.MinWidth = 0;
                // Collapsing the column to zero also drops its MinWidth so it cannot force any
                // width on the grid.
                incomingfamilyColumnDef.Width = new GridLength(0);

                if (familySectionSavedInRegistry)
                {
                    // Removes the saved family width from the restored window width, e.g. 900 -
                    // 250 = 650, since that column is now hidden.
                    this.Width -= familySectionWidthInRegistry.GetValueOrDefault();
                }
            }

            // Centring happens only after all width changes above, so it uses the final width.
            if (!sizeSetFromRegistry)
                Soap.Windows.SoapWindow.PositionWindowToScreenCenter(this);
        }

        /// <summary>
        /// Runs on each DataContext change; a null DataContext, as set at the end of Closing,
        /// builds nothing.
        /// </summary>
        private void LoadIntersepterView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is not null)
            {
                // The tree's menu is rebuilt rather than reused because its items depend on the
                // new view model's IsForReviewChanges.
                this.usedTreeControl.ContextMenu = new System.Windows.Controls.ContextMenu()
                {
                    ItemsSource = PrepareContextMenu(),
                    Focusable = false
                };

                populateGearContextMenuOptions();
            }
        }

        /// <summary>
        /// Returns an empty collection when DataContext is not a ProcessableElementHostViewModel.
        /// In review mode the Rename and Edit mapping items are left out, giving six items and one
        /// separator instead of eight and one.
        /// </summary>
        private ObservableCollection<FrameworkElement> PrepareContextMenu()
        {
            var ret = new ObservableCollection<FrameworkElement>();
            if (ViewModel is not null)
            {
                // The `as Style` cast yields null if the resource exists but is not a Style, and
                // the menu items then get no style.
                var itemStyle = FindResource("ContextMenuItemStyle") as Style;
                if (!ViewModel.IsForReviewChanges)
                {
                    ret.Add(new MenuItem() { Header = Properties.Resources.ContentLoader_View_RenameButtonTooltip, Command = ViewModel.RenameCommand, Style = itemStyle });
                    ret.Add(new MenuItem() { Header = Properties.Resources.ContentLoader_View_EditMappingTooltip, Command = ViewModel.MappingCommand, Style = itemStyle });
                }
                ret.Add(new MenuItem() { Header = Properties.Resources.ContentLoader_View_RemoveMappingTooltip, Command = ViewModel.RemoveMappingCommand, Style = itemStyle });
                ret.Add(new MenuItem() { Header = Properties.Resources.ContentLoader_View_OneTimeMappingToggleButtonTooltip, Command = ViewModel.ToggleOneTimeMappingCommand, Style = itemStyle });
                ret.Add(new Separator());
                ret.Add(new MenuItem() { Header = Properties.Resources.Common_Expand, Command = ViewModel.ExpandCommand, Style = itemStyle });
                ret.Add(new MenuItem() { Header = Properties.Resources.Common_Collapse, Command = ViewModel.CollapseCommand, Style = itemStyle });
                ret.Add(new MenuItem() { Header = Properties.Resources.Common_ExpandAll, Command = ViewModel.ExpandAllCommand, Style = itemStyle });
                ret.Add(new MenuItem() { Header = Properties.Resources.Common_CollapseAll, Command = ViewModel.CollapseAllCommand, Style = itemStyle });
            }
            return ret;
        }
       
        /// <summary>
        /// Builds the ordered metadata for the gear options control; checkable entries bind their
        /// checked state to the named view model property through DataBindingPath. Review mode
        /// drops the system-property and mapped-only filters, and incoming mode adds the duplicates
        /// filter plus the reset and remove-saved-mappings items.
        /// </summary>
        private void populateGearContextMenuOptions()
        {
            var menuItemMetas = new List<MenuItemMetaData>();
            if(ViewModel is not null)
            {
                if (!this.ViewModel.IsForReviewChanges)
                {
                    menuItemMetas.Add(new MenuItemMetaData()
                       {
                          Caption = Properties.Resources.ContentLoader_Filter_HideSystemProperties,
                          Command = ViewModel.FilteroutNonDeletableElementsCommand,
                          IsCheckable = true,
                          DataContext = ViewModel,
                          DataBindingPath = "FilterNonDeletableElements"
                });

                    menuItemMetas.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.ContentLoader_Menu_ShowOnlyMapped,
                        Command = ViewModel.FilterForMappedElementsCommand,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "FilterForMappedEntities"
                    });
                } 

                menuItemMetas.Add(new MenuItemMetaData()
                  {
                      Caption = Soap.Properties.Resources.ContentLoader_Menu_ShowUnusedProperties,
                      Command = ViewModel.FilterForUnusedElementsCommand,
                      IsCheckable = true,
                      DataContext = ViewModel,
                      DataBindingPath = "FilterForUnusedEntities"
                });

                if(ViewModel.IsForIncoming)
                {
                    menuItemMetas.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.ContentLoader_Menu_ShowDuplicateProperties,
                        Command = ViewModel.FilterForDuplicateElementsCommand,
                        IsCheckable = true,
                        DataContext = ViewModel,
                        DataBindingPath = "FilterForDuplicateEntities"
                    });
                }

                // separator
                menuItemMetas.Add(new MenuItemMetaData()
                {
                    IsSeparator = true
                });
                menuItemMetas.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.Common_ExpandAll,
                    Command = this.ContextMenuGearExpanAllCommand
                });
                menuItemMetas.Add(new MenuItemMetaData()
                {
                    Caption = Soap.Properties.Resources.Common_CollapseAll,
                    Command = this.ContextMenuGearCollapseAllCommand
                });

                // separator
                menuItemMetas.Add(new MenuItemMetaData()
                {
                    IsSeparator = true
                });

                menuItemMetas.Add(new MenuItemMetaData()
                {
                    Caption = Properties.Resources.ContentLoader_Menu_ShowAdditionalMappingInsight,
                    Command = ViewModel.ToggleShowMoreLessCommand,
                    IsCheckable = true,
                    DataContext = ViewModel,
                    DataBindingPath = "IsAdvancedModeOn"
                });
                if(ViewModel.IsForIncoming)
                {
                    
                    menuItemMetas.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.ContentLoader_Menu_ResetMapping,
                        Command = ViewModel.ResetMappingsCommand
                    });
                    menuItemMetas.Add(new MenuItemMetaData()
                    {
                        Caption = Properties.Resources.ContentLoader_Menu_RemoveSavedMappingsThisTimeOnly,
                        Command = ViewModel.RemoveSavedMappingsCommand
                    });
                }
               
            }
            // Assigned even when ViewModel is null, in which case the gear menu gets an empty
            // list.
            this.contentOptionsControl.MenuItemMetaDataList = menuItemMetas;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for one name; SetProperty and RefreshAllProperties both go
        /// through here.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public void RefreshAllProperties()
        {
            // GetProperties returns every public property, including those inherited from Window,
            // so one event is raised per public property name.
            foreach(var item in this.GetType().GetProperties())
            {
                this.RefreshProperty(item.Name);
            }
        }
        /// <summary>
        /// Skips storing and notifying when the value is equal by the type's default comparer;
        /// CallerMemberName supplies the calling property's name.
        /// </summary>
        private void SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return;
            storage = value;
            RefreshProperty(propertyName);
        }
        /// <summary>
        /// Null whenever DataContext is null or of another type; the Loaded handler, BtnOk_Click,
        /// IsInteractionReadOnly and the incoming close prompt dereference it directly and need it
        /// set.
        /// </summary>
        public ProcessableElementHostViewModel ViewModel => DataContext as ProcessableElementHostViewModel;

        public bool IsInteractionReadOnly => ViewModel.IsForReviewChanges;

        private bool ShowFamiliesSection()
        {
            // A null ViewModel counts as not showing the family section.
            return ViewModel?.AreDistinctiveNumberFamilies ?? false;
        }

        private void LoadIntersepterView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is removed before SizeChanged is added, so UpdateExplorerFrame runs on
            // resizes only after the first load.
            this.HideMinimizeMaximizeButton();
            this.Loaded -= LoadIntersepterView_Loaded;
            this.SizeChanged += LoadIntersepterView_SizeChanged;

            if (!ViewModel.IsForReviewChanges)
            {
                // Outside review mode the duplicates column is always shown, while the sync column
                // depends on the mapping interaction mode below.
                ShowDuplicatesColumnData = true;

                // The sync column is shown only when the mapping interaction mode is Normal, and
                // never in review mode.
                if (ViewModel.Context.GuardianPropertyManager.InteractionMode_Mapping == MelreNix.Model.GuardianInteractionMode.Normal)
                    ShowSynColumnData = true;
            }
            else
            {
                // In review mode neither column flag is set; only the empty-tree message changes.
                usedTreeControl.NoItemMessage = "There are no properties to process.";
            }
        }

        public bool ShowDuplicatesColumnData { get => _showDuplicatesColumnData; set => SetProperty(ref _showDuplicatesColumnData, value); }
        private bool _showDuplicatesColumnData;

        /// <summary>
        /// mainly for incoming object
        /// </summary>
        public bool ShowSynColumnData { get => _showSynColumnData; set => SetProperty(ref _showSynColumnData, value); }
        private bool _showSynColumnData;
        /// <summary>
        /// Passes false, so an ordinary resize never subtracts the family column width from the
        /// window.
        /// </summary>
        private void LoadIntersepterView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // update Related Element Control Widths first
            UpdateExplorerFrame(hidingVisibleFamilySection: false);
        }
        /// <summary>
        /// First records the current widths of expanded side panels, then collapses the family
        /// column when the view model does not report distinctive families, then hands the grid and
        /// its four column definitions to PropertyExplorerFrameControl for layout.
        /// </summary>
        public void UpdateExplorerFrame(bool hidingVisibleFamilySection)
        {
            this.UpdateRelatedElementControlWidths();
            if (ShowFamiliesSection() == false)
            {
                // Hide family section
                double theWidthRemoved = 0;
                if (hidingVisibleFamilySection)
                {
                    // Grab width of currently visible family section so it can be subtracted from the window width.
                    theWidthRemoved = incomingfamilyColumnDef.ActualWidth;
                }

                // Align the global minimum window width to the Unexpanded width of the family section.
                incomingfamilyColumnDef.MinWidth = 0;
                incomingfamilyColumnDef.Width = new GridLength(0);

                if (hidingVisibleFamilySection)
                {
                    this.Width -= theWidthRemoved;
                }
            }
            PropertyExplorerFrameControl.ContentSectionSizeChanged(this, mainGrid, incomingfamilyColumnDef, otherThingUsingPropertyColumnDef, contentColumnDef, propertyUsingOtherThingsColumnDef);
        }
        /// <summary>
        /// A close without DialogResult true goes through the prompt or sync path and may be
        /// cancelled; an OK close only unhooks handlers. Both paths then save window dimensions,
        /// and DataContext is cleared only when the close proceeds.
        /// </summary>
        private void LoadIntersepterView_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (DialogResult != true)
                {
                    // The lifted comparison is false when any link in the chain is null, so the
                    // prompt appears only for incoming mode with at least one mapped item.
                    if (ViewModel?.IsForIncoming == true && ViewModel?.Context?.GuardianPropertyManager?.PropertySummaries?.MappedItemsCount > 0)
                    {
                        // CloseIncoming sets MappingPromptResult; a Cancel choice cancels the
                        // close and the window stays open.
                        CloseIncoming();
                        if (MappingPromptResult == MappingPromptAction.Cancel)
                            e.Cancel = true;
                    }
                    else
                    {
                        // Reset so a result from an earlier prompt is not left behind for this
                        // close.
                        MappingPromptResult = MappingPromptAction.None;

                        if (ViewModel is not null && ViewModel.IsForReviewChanges == false)
                        {
                            // Check if we are supposed to automatically set the sync relationships - if so, set all sync etnties now!
                            var ws =  Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo();
                            foreach (PropertyExplorerContext context in ViewModel.MultiContext_WithItems)
                            {
                                if (context.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument() is not null)
                                {
                                    // Sync settings are looked up per document, so only contexts
                                    // whose settings enable automatic sync relationships are
                                    // processed.
                                    var settingRecord = SoapCommonUtils.GetApplicableSyncSettings(context.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument(), ws);
                                    if (settingRecord?.IsAutomaticallySetSyncRelationships == true)
                                    {
                                        // Passes only fill pattern entities that are valid and
                                        // have no sync cookie for the workspace GUID; ws may be
                                        // null, in which case a null GUID is passed to
                                        // EnsureSyncCookieGuid.
                                        CloudProperties.CloudPropertyHelper
                                            .AutomaticallySetSyncRelationForIdenticals_withTran
                                            (
                                                  context.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument()
                                                , ws
                                                , context.GuardianPropertyManager
                                                    .GetFillPatternEntities()
                                                    .Where(x => x.EnsureIsValidItem() && string.IsNullOrEmpty(((ISyncable)x).EnsureSyncCookieGuid(ws?.WorkspaceGuid))).ToList()
                                                , context.GuardianPropertyManager
                                            );
                                    }
                                }
                            }
                        }
                    }

                    // Handlers are unhooked only when the close goes ahead, so a cancelled close
                    // leaves the window working for a later close.
                    if (e.Cancel == false)
                    {
#pragma warning disable CA1507 // Use nameof to express symbol names
                        Closing -= LoadIntersepterView_Closing;
                        Loaded -= LoadIntersepterView_Loaded;
#pragma warning restore CA1507 // Use nameof to express symbol names
                        DataContextChanged -= LoadIntersepterView_DataContextChanged;
                        // Only this non-OK path calls HandleViewClosing; the OK branch below does
                        // not.
                        ViewModel?.HandleViewClosing();
                    }
                }
                else // IsOk
                {
#pragma warning disable CA1507 // Use nameof to express symbol names
                    Closing -= LoadIntersepterView_Closing;
                    Loaded -= LoadIntersepterView_Loaded;
#pragma warning restore CA1507 // Use nameof to express symbol names
                    DataContextChanged -= LoadIntersepterView_DataContextChanged;
                };

                // Removed in every path, cancelled or not, so after a cancelled close resizing no
                // longer triggers UpdateExplorerFrame.
                SizeChanged -= LoadIntersepterView_SizeChanged;

                // save window size and others
                var extraSettings = new List<KeyValuePair<string, object>>();
                // A collapsed column stores 0 here, which the constructor treats as not saved next
                // time.
                extraSettings.Add(new KeyValuePair<string, object>(FAMILY_SECTION_VISIBLE_IN_SAVED_DIMS, this.incomingfamilyColumnDef.ActualWidth));
                // The expanded and collapsed widths and expansion states let the stored window
                // width reflect which side panels were open.
                PropertyExplorerFrameControl.StoreWindowsDimsConsideringRelatedElementListControls
                (
                      this
                    , othersUsing_ExpandedWidth
                    , othersUsing_CollapsedWidth
                    , propertyUsing_ExpandedWidth
                    , propertyUsing_CollapsedWidth
                    , otherUsingPropElementListControl.IsExpanded
                    , propertyUsingElementListControl.IsExpanded
                    , incomingfamilyColumnDef.ActualWidth
                    , false
                    , extraSettings
                );

                // cleanup essential
                if (e.Cancel == false)
                    DataContext = null;
            }
            catch
            {
            }
        }

        #region RelatedElementList Controls

        // Description: Save the width for expanded Panels since nested expanders and collapse as panel collapse will get created and later update orig panel width if panel was expanded.
        private void UpdateRelatedElementControlWidths()
        {
            // Only expanded panels record their width, so a collapsed panel's narrow width never
            // replaces the width restored on re-expansion.
            if (otherUsingPropElementListControl.IsExpanded)
            {
                othersUsing_ExpandedWidth = otherThingUsingPropertyColumnDef.ActualWidth;
            }

            if (propertyUsingElementListControl.IsExpanded)
            {
                propertyUsing_ExpandedWidth = propertyUsingOtherThingsColumnDef.ActualWidth;
            }
        }        

        private void TreeViewMultiSelector_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled keeps a right click from changing the tree selection
            // before the context menu opens.
            e.Handled = true; // prevent select event to trigger when using right click
        }

        private void Grid_KeyUp(object sender, KeyEventArgs e)
        {
            // F2 runs the view model's rename command, but only when CanExecute allows it.
            if (e.Key == Key.F2)
            {
                if (ViewModel?.RenameCommand.CanExecute(null) ?? false)
                {
                    ViewModel?.RenameCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Returns this window for callers using the IAssociatedWindow and host interfaces, such as
        /// the mapping prompt's owner lookup.
        /// </summary>
        public Window GetWindow()
        {
            return this;
        }

        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // multicontext and other context
            if (ViewModel != null)
            {
                // Without a selection handler the view model gets an empty collection and a null
                // last selection instead of stale values.
                ViewModel.SelectedElements = this.usedTreeControl.SelectionHandler?.SelectedList ?? new RangeObservableCollection<PropertyHierarchyItem>();
                ViewModel.LastSelectedEntity = this.usedTreeControl.SelectionHandler?.LastSelection?.PayloadAsIPropertyItem;
                // Called after both selection properties are assigned so the view model sees a
                // consistent pair.
                ViewModel.ContentSelectionChanged();
            }
        }

        private void otherUsingPropElementListControl_ExpandCollapseStateChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The pattern match ignores state changes whose new value is not a bool.
            if (e.NewValue is bool isExpanded)
            {
                ExpandCollapseOtherThingsUsing(isExpanded);
            }
        }

        private void ExpandCollapseOtherThingsUsing(bool isExpanded)
        {
            // The remembered expanded and collapsed widths decide the column width applied for the
            // new state.
            PropertyExplorerFrameControl.ExpandCollapseOtherThingsUsing(isExpanded, this, othersUsing_ExpandedWidth, othersUsing_CollapsedWidth, otherThingUsingPropertyColumnDef);
        }

        private void propertyUsingElementListControl_ExpandCollapseStateChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is bool isExpanded)
            {
                // Same handling as the other panel, using the property-using widths and column
                // definition.
                PropertyExplorerFrameControl.ExpandCollapsePropertyUsingThings(isExpanded, this, propertyUsing_ExpandedWidth, propertyUsing_CollapsedWidth, propertyUsingOtherThingsColumnDef);
            }
        }
        #endregion

        #region Toolbar

        private void familyListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Filters only when at least one family is selected; an empty selection does not
            // refilter here.
            if (ViewModel?.SelectedFamilies?.Count > 0)
            {
                ViewModel?.FilterContent();
            }
        }

        private void familyListbox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a subfamily row returns early; any other double-click in the list
            // clears the family selection.
            if ((e.OriginalSource as FrameworkElement)?.DataContext is SubFamilyChangeRecord)
            {
                // Subfamily/Child items that are double-clicked do not clear family selection.
                return;
            }
            {
                ClearFamilySelection();
            }
        }

        public void ClearFamilySelection()
        {
            // Runs the clear command only when it exists and CanExecute returns true.
            if (ViewModel?.ClearFamilySelectionCommand?.CanExecute(null) == true)
            {
                ViewModel?.ClearFamilySelectionCommand?.Execute(null);
            }
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes through Close, so the Closing handler runs its non-OK path with
                // the prompt and sync steps.
                this.Close();
            }
        }

        private void ClearPropertiesSelectionLink_Click(object sender, RoutedEventArgs e)
        {
            ClearContentSelection();
        }

        public void ClearContentSelection()
        {
            // Null-conditional, so nothing happens if the tree control is absent.
            usedTreeControl?.ClearSelection();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and Closing then takes
            // the non-OK path.
            DialogResult = false;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK acts only in review mode and only while loaded and not yet closed; DialogResult
            // true makes Closing skip the prompt and sync steps.
            if (IsLoaded && !IsClosed && ViewModel.IsForReviewChanges)
            {
                this.DialogResult = true;
            }
        }

        #endregion End Toolbar

        private void DuplicatePropertyItemHighlighterControl_DuplicateSetHighlighted(DuplicatePropertyItemSet set)
        {
            // Tells the manager to unhighlight every duplicate set other than the one just
            // highlighted.
            ViewModel?.GPM?.UnhighlightOtherDuplicateSets(set);
        }

        #region Incoming Close Prompt

        private bool CanExpandSelected()
        {
            // A null command counts as unable to expand.
            return ViewModel.ExpandCommand?.CanExecute(null) ?? false;
        }
        private bool CanCollapseSelected()
        {
            return ViewModel.CollapseCommand?.CanExecute(null) ?? false;
        }

        /// <summary>
        /// Set from the mapping dialog by CloseIncoming and reset to None on other non-OK closes;
        /// Closing reads it to decide whether to cancel.
        /// </summary>
        public MappingPromptAction MappingPromptResult { get => _mappingPromptResult; set => SetProperty(ref _mappingPromptResult, value); }
        private MappingPromptAction _mappingPromptResult;

        // Incoming Only
        private void CloseIncoming()
        {
            // Counts permanent, non-one-time, dirty mappings that have a positive id or are not
            // deleted. A new mapping with no id and IsDeleted false counts; a deleted one with id
            // 5 counts; a deleted one with no id does not.
            bool hasNewMappingToPrompt = ViewModel.Context?.GuardianPropertyManager?.SessionMappingSet?.GetPermanentMappingList()?.Any(x => !x.IsOneTimeMapping && x.IsModelDirty && (x.MappingId.GetValueOrDefault() > 0 || x.IsDeleted != true)) == true;

            // The dialog's owner comes from the view model's associated window.
            MappingPromptResult = MappingPromptActionDialog.ShowMappingPromptActionDialog(ViewModel.AssociatedWindow.GetWindow(), true, hasNewMappingToPrompt);
            switch (MappingPromptResult)
            {
                // Choosing to process mappings runs the load command before the close completes.
                case MappingPromptAction.ProcessMapping:
                    // Do mapping
                    ViewModel.LoadFamiliesCommand.Execute(null);
                    break;
                case MappingPromptAction.CloseAndSaveRules:
                    // The save is started and not awaited, so the close continues while it runs;
                    // other results, including Cancel, do nothing here.
                    _ = ViewModel.Context.GuardianPropertyManager.SaveMappingAsync();
                    break;
            }
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click tries mapping first, then expand, then collapse, and runs only the
            // first command that can execute.
            if (ViewModel.MappingCommand?.CanExecute(null) == true)
            {
                ViewModel.MappingCommand.Execute(null);
            }
            else if (CanExpandSelected())
            {
                ViewModel.ExpandCommand.Execute(null);
            }
            else if (CanCollapseSelected())
            {
                ViewModel.CollapseCommand.Execute(null);
            }
        }
        #endregion

        private void TreeViewMultiSelector_KeyUp(object sender, KeyEventArgs e)
        {
        }
    }

}
