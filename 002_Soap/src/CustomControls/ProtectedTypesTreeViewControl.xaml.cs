/*
 * Shows a PropertyHierarchyItem as a tree and raises its own property-change notifications for
 * bindings. When VisualGroupItem changes, its callback calls OrganizeUsedItems. That method
 * reorganizes the hierarchy, refreshes the children view unless refresh is deferred, and then
 * notifies VisualGroupItemList so the tree rebinds. The constructor fills InterventionTypes with
 * three intervention modes, keyed by integer. Selection changes from the inner multi-selector are
 * passed on through SelectedItemChanged, and a double-click on an item toggles its expansion.
 */
using Newtonsoft.Json;
using PropertyChanged;
using Soap.Properties;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for ProtectedTypesTreeViewControl.xaml
    /// </summary>
    public partial class ProtectedTypesTreeViewControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only through RefreshProperty. The NonSerialized attribute applies to the event's
        /// backing field.
        /// </summary>
        [field: NonSerialized] public new event PropertyChangedEventHandler? PropertyChanged;
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reflection returns every public property of the runtime type, including those inherited
        /// from UserControl. One call therefore makes every binding to this control re-read.
        /// </summary>
        public void RefreshAllProperties()
        {
            foreach (var p in GetType().GetProperties())
            {
                RefreshProperty(p.Name);
            }
        }

        private Dictionary<int, string> _interventionTypes;

        public ProtectedTypesTreeViewControl()
        {
            InitializeComponent();

            // The InterventionTypes setter raises a change notification, so bindings created by
            // InitializeComponent pick up the dictionary.
            PopulateInterventionTypes();
        }

        #region Dependency Properties
        // Dependency Property to bind the data context
        public static readonly DependencyProperty VisualGroupItemProperty =
            DependencyProperty.Register(nameof(VisualGroupItem), typeof(PropertyHierarchyItem), typeof(ProtectedTypesTreeViewControl),
                new PropertyMetadata(null, VisualGroupItemChanged));

        public PropertyHierarchyItem VisualGroupItem
        {
            get => (PropertyHierarchyItem)GetValue(VisualGroupItemProperty);
            set
            {
                // Bindings and styles call SetValue directly and skip this check, so
                // VisualGroupItemChanged is the path that runs on every change.
                if (!Equals(VisualGroupItem, value))
                {
                    SetValue(VisualGroupItemProperty, value);
                }
            }
        }

        /// <summary>
        /// Runs for any change of the dependency property, including null. OrganizeUsedItems then
        /// does nothing, and smart expansion stays at its default of on.
        /// </summary>
        private static void VisualGroupItemChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is ProtectedTypesTreeViewControl ctrl)
            {
                ctrl.OrganizeUsedItems(false);
            }
        }

        public static readonly DependencyProperty OpenMessageCommandProperty =
            DependencyProperty.Register(nameof(OpenMessageCommand), typeof(ICommand), typeof(ProtectedTypesTreeViewControl),
                new PropertyMetadata());

        public ICommand OpenMessageCommand
        {
            get => (ICommand)GetValue(OpenMessageCommandProperty);
            set
            {
                if (!Equals(OpenMessageCommand, value))
                {
                    SetValue(OpenMessageCommandProperty, value);
                }
            }
        }

        public static readonly DependencyProperty EditProtectionSettingCommandProperty =
            DependencyProperty.Register(nameof(EditProtectionSettingCommand), typeof(ICommand), typeof(ProtectedTypesTreeViewControl),
                new PropertyMetadata());

        public ICommand EditProtectionSettingCommand
        {
            get => (ICommand)GetValue(EditProtectionSettingCommandProperty);
            set
            {
                if (!Equals(EditProtectionSettingCommand, value))
                {
                    SetValue(EditProtectionSettingCommandProperty, value);
                }
            }
        }
        #endregion

        #region RoutedEvent
        /// <summary>
        /// A plain CLR event, not a registered routed event. It is raised from
        /// TreeViewMultiSelector_SelectedItemChanged.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;
        #endregion

        #region Properties
        public Dictionary<int, string> InterventionTypes
        {
            get => _interventionTypes;
            set
            {
                if (!Equals(_interventionTypes, value))
                {
                    _interventionTypes = value;
                    RefreshProperty(nameof(InterventionTypes));
                }
            }
        }

        /// <summary>
        /// Delegates to the inner tree control named in the XAML.
        /// </summary>
        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler => commonBucketTreeControl.SelectionHandler;
        #endregion

        #region Interface Members

        /// <summary>
        /// A computed value that is null when no VisualGroupItem is set. It has no change tracking
        /// of its own, so OrganizeUsedItems notifies it by hand.
        /// </summary>
        public ICollectionView VisualGroupItemList => VisualGroupItem?.ChildrenCollectionView;
        #endregion

        #region Private Helpers
        private void PopulateInterventionTypes()
        {
            // Keys are the integer values of the mode enum and values are the localized labels.
            Dictionary<int, string> items = new()
                {
                    { (int)Mapping.InterventionModeType.Monitor, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor },
                    { (int)Mapping.InterventionModeType.Guide, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide },
                    { (int)Mapping.InterventionModeType.Prevent, Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent }
                };
            InterventionTypes = items;
        }

        /// <summary>
        /// A null expandContent is passed through unchanged to the static organizer.
        /// </summary>
        public void OrganizeUsedItems(bool? expandContent, bool applySmartExpand = true)
        {
            if (VisualGroupItem != null)
            {
                PropertyHierarchyItem.OrganizeItems_smartExpand(VisualGroupItem, false, expandContent, applySmartExpand);
                // The as cast yields null if the view is not a CollectionView. The refresh comes
                // before the notification, so bindings read the updated view.
                SoapCommonUtils.RefreshIfNotDeferred(VisualGroupItemList as CollectionView);
                RefreshProperty(nameof(VisualGroupItemList));
            }
        }

        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only events from a TreeViewMultiSelector are forwarded, with the same sender and
            // arguments.
            if (sender is TreeViewMultiSelector)
            {
                SelectedItemChanged?.Invoke(sender, e);
            }
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is PropertyHierarchyItem item)
            {
                // A one-item list lets the list-based helpers handle a single item. Expansion is
                // checked first, so an item that could both expand and collapse is expanded.
                List<PropertyHierarchyItem> items = [item];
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
        #endregion
    }
}
