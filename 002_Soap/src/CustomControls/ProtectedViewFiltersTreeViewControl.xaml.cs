/*
 * Hosts a WPF tree view whose content is the children of one PropertyHierarchyItem root, with the
 * root and two commands exposed as dependency properties and PropertyChanged raised for listeners
 * of the control itself. Whenever VisualGroupItem changes, VisualGroupItemChanged calls
 * OrganizeUsedItems(false), which hands the root to
 * PropertyHierarchyItem.OrganizeItems_smartExpand, refreshes the children view and re-announces
 * VisualGroupItemList. Selection changes from the tree's multi-selector are relayed through
 * SelectedItemChanged, and a double click expands or collapses the clicked item. The constructor
 * fills InterventionTypes with display strings keyed by intervention mode numbers.
 */
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using Soap.Properties;
using Soap.Utils;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for ProtectedViewFiltersTreeViewControl.xaml
    /// </summary>
    public partial class ProtectedViewFiltersTreeViewControl : UserControl, INotifyPropertyChanged
    {
        public ProtectedViewFiltersTreeViewControl()
        {
            InitializeComponent();
            PopulateInterventionTypes();
        }

        /// <summary>
        /// Registered with VisualGroupItemChanged so that every change of the root, whether made by
        /// a binding, a style or the CLR setter, reorganizes the tree; the default value is null.
        /// </summary>
        public static readonly DependencyProperty VisualGroupItemProperty = DependencyProperty.Register(
           "VisualGroupItem", typeof(PropertyHierarchyItem), typeof(ProtectedViewFiltersTreeViewControl),
           new PropertyMetadata(default(PropertyHierarchyItem), new PropertyChangedCallback(VisualGroupItemChanged)
           ));

        public PropertyHierarchyItem VisualGroupItem
        {
            get { return (PropertyHierarchyItem)GetValue(VisualGroupItemProperty); }
            // Bindings and XAML call SetValue directly and skip this setter, so the two
            // PropertyChanged notifications below run only for assignments made in code; the
            // Equals guard keeps an unchanged value from raising them.
            set
            {
                if (Equals(VisualGroupItem, value))
                {
                    return;
                }

                SetValue(VisualGroupItemProperty, value);
                RefreshProperty("VisualGroupItemList");
                RefreshProperty("VisualGroupItem");
            }
        }

        /// <summary>
        /// Runs after WPF stores a new value; OrganizeUsedItems(false) then works on the new root,
        /// and does nothing when the new value is null.
        /// </summary>
        private static void VisualGroupItemChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            (source as ProtectedViewFiltersTreeViewControl)?.OrganizeUsedItems(false);
        }

        public static readonly DependencyProperty OpenMessageCommandProperty = DependencyProperty.Register(
            "OpenMessageCommand", typeof(ICommand), typeof(ProtectedViewFiltersTreeViewControl), new PropertyMetadata(default(PropertyChangedCallback)));

        public ICommand OpenMessageCommand
        {
            get { return (ICommand)GetValue(OpenMessageCommandProperty); }
            set
            {
                if (Equals(OpenMessageCommand, value))
                {
                    return;
                }

                SetValue(OpenMessageCommandProperty, value);
                RefreshProperty("OpenMessageCommand");
            }
        }
        
        public static readonly DependencyProperty EditProtectionSettingCommandProperty = DependencyProperty.Register(
            "EditProtectionSettingCommand", typeof(ICommand), typeof(ProtectedViewFiltersTreeViewControl), new PropertyMetadata(default(PropertyChangedCallback)));

        public ICommand EditProtectionSettingCommand
        {
            get { return (ICommand)GetValue(EditProtectionSettingCommandProperty); }
            set
            {
                if (Equals(EditProtectionSettingCommand, value))
                {
                    return;
                }

                SetValue(EditProtectionSettingCommandProperty, value);
                RefreshProperty("EditProtectionSettingCommand");
            }
        }

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        private Dictionary<int, string> _interventionTypes;

        /// <summary>
        /// Bindings read this as a lookup from intervention mode numbers to display text;
        /// Dictionary compares by reference, so only a different instance raises PropertyChanged.
        /// </summary>
        public Dictionary<int, string> InterventionTypes
        {
            get => _interventionTypes;
            set
            {
                if (Equals(_interventionTypes, value))
                {
                    return;
                }

                _interventionTypes = value;
                RefreshProperty("InterventionTypes");
            }
        }

        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler => commonBucketTreeControl.SelectionHandler;

        /// <summary>
        /// Null until VisualGroupItem is set; being computed, it has no notification of its own, so
        /// the VisualGroupItem setter and OrganizeUsedItems raise one for it.
        /// </summary>
        public ICollectionView VisualGroupItemList => VisualGroupItem?.ChildrenCollectionView;

        /// <summary>
        /// The field target puts NonSerialized on the event's backing delegate field, keeping
        /// subscribers out of any serialization of the control.
        /// </summary>
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// GetProperties returns every public property of the runtime type, including those
        /// inherited from UserControl, so this raises one PropertyChanged per property and bindings
        /// on the control re-read all of them.
        /// </summary>
        public void RefreshAllProperties()
        {
            foreach (var property in GetType().GetProperties())
            {
                RefreshProperty(property.Name);
            }
        }

        /// <summary>
        /// A new dictionary is built on each call and assigned through the property, so the
        /// reference differs and InterventionTypes listeners are notified; the keys are the integer
        /// values of Monitor, Guide and Prevent in Mapping.InterventionModeType.
        /// </summary>
        private void PopulateInterventionTypes()
        {
            var _interventionTypes = new Dictionary<int, string>
            {
                {(int) Mapping.InterventionModeType.Monitor, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor},
                {(int) Mapping.InterventionModeType.Guide, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide},
                {(int) Mapping.InterventionModeType.Prevent, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent}
            };
            InterventionTypes = _interventionTypes;
        }

        /// <summary>
        /// expandContent and applySmartExpand go straight to
        /// PropertyHierarchyItem.OrganizeItems_smartExpand along with the root; the children view
        /// is then refreshed and VisualGroupItemList re-announced so bindings pick up the result.
        /// With no root set, nothing happens.
        /// </summary>
        public void OrganizeUsedItems(bool? expandContent, bool applySmartExpand = true)
        {
            if (VisualGroupItem != null)
            {
                PropertyHierarchyItem.OrganizeItems_smartExpand(VisualGroupItem, false, expandContent, applySmartExpand);
                SoapCommonUtils.RefreshIfNotDeferred(VisualGroupItemList as CollectionView);
                RefreshProperty("VisualGroupItemList");
            }
        }

        /// <summary>
        /// Forwards the change only when it comes from a TreeViewMultiSelector, passing on the
        /// original sender and arguments rather than this control.
        /// </summary>
        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (sender is TreeViewMultiSelector)
            {
                SelectedItemChanged?.Invoke(sender, e);
            }
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only elements whose DataContext is a PropertyHierarchyItem act on a double click;
            // anything else is ignored.
            PropertyHierarchyItem item = (sender as FrameworkElement).DataContext as PropertyHierarchyItem;
            if (item != null)
            {
                List<PropertyHierarchyItem> items = ListUtils.New(new[] { item });

                // Expansion is tried first and collapsing only when expansion isn't possible; an
                // item allowing neither is left unchanged. The single item goes in a list because
                // these helpers take lists.
                if (PropertyHierarchyItem.CanExpandItems(items))
                {
                    PropertyHierarchyItem.ExpandItems(items);
                }
                else if (PropertyHierarchyItem.CanCollapseItems(items))
                {
                    PropertyHierarchyItem.CollapseItems(items);
                }
            }
        }
    }
}
