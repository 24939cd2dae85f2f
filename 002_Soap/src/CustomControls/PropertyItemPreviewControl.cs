/*
 * A WPF content control that holds the bindable state for previewing one property item: the item,
 * whether it is selected, flags that show or hide its sync status and extra info, that info text,
 * and two commands. It has no logic of its own. Each CLR property only wraps GetValue and SetValue
 * on its registered dependency property, so values come from bindings, styles or templates through
 * the WPF property system.
 */
using Soap.GuardianPropertyContract;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CustomControls
{
    public class PropertyItemPreviewControl : ContentControl
    {
        /// <summary>
        /// Defaults to false, so an item shows as unselected until a binding or setter says
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty = DependencyProperty.Register(
            "IsItemSelected", typeof(bool), typeof(PropertyItemPreviewControl), new PropertyMetadata(false));

        public bool IsItemSelected
        {
            // Reads through the dependency property rather than a field, so bindings, styles and
            // triggers all see the same value.
            get => (bool)GetValue(IsItemSelectedProperty);
            set => SetValue(IsItemSelectedProperty, value);
        }

        /// <summary>
        /// Defaults to null, and no change callback is registered, so assigning a new item runs no
        /// code in this class.
        /// </summary>
        public static readonly DependencyProperty PropertyItemProperty = DependencyProperty.Register(
            "PropertyItem", typeof(IPropertyItem), typeof(PropertyItemPreviewControl), new PropertyMetadata(default(IPropertyItem)));
        /// <summary>
        /// Defaults to true, unlike the other flags, so the sync status is shown unless it is
        /// turned off.
        /// </summary>
        public static readonly DependencyProperty ShowSyncStatusControlProperty = DependencyProperty.Register(
            "ShowSyncStatusControl", typeof(bool), typeof(PropertyItemPreviewControl), new PropertyMetadata(true));
        public IPropertyItem PropertyItem
        {
            get => (IPropertyItem)GetValue(PropertyItemProperty);
            set => SetValue(PropertyItemProperty, value);
        }

        public bool ShowSyncStatusControl
        {
            get => (bool)GetValue(ShowSyncStatusControlProperty);
            set => SetValue(ShowSyncStatusControlProperty, value);
        }

        /// <summary>
        /// Defaults to null, and nothing in this class invokes it, so any consumer must handle the
        /// null case.
        /// </summary>
        public static readonly DependencyProperty SyncActionCommandProperty = DependencyProperty.Register(
            "SyncActionCommand", typeof(ICommand), typeof(PropertyItemPreviewControl), new PropertyMetadata(default(ICommand)));

        public ICommand SyncActionCommand
        {
            get => (ICommand)GetValue(SyncActionCommandProperty);
            set => SetValue(SyncActionCommandProperty, value);
        }

        /// <summary>
        /// Bindings look this property up by its registered name, so XAML must use
        /// "ShowAdditionlInfo" exactly as spelled here.
        /// </summary>
        public static readonly DependencyProperty ShowAdditionlInfoProperty = DependencyProperty.Register("ShowAdditionlInfo",
            typeof(bool), typeof(PropertyItemPreviewControl), new PropertyMetadata(false));

        public bool ShowAdditionlInfo
        {
            get => (bool)GetValue(ShowAdditionlInfoProperty);
            set => SetValue(ShowAdditionlInfoProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty AdditionalInfoTextProperty = DependencyProperty.Register("AdditionalInfoText",
            typeof(string), typeof(PropertyItemPreviewControl), new PropertyMetadata(string.Empty));

        public string AdditionalInfoText
        {
            get => (string)GetValue(AdditionalInfoTextProperty);
            set => SetValue(AdditionalInfoTextProperty, value);
        }

        public static readonly DependencyProperty UnitActionCommandProperty = DependencyProperty.Register("UnitActionCommand",
            typeof(ICommand), typeof(PropertyItemPreviewControl), new PropertyMetadata(default(ICommand)));

        public ICommand UnitActionCommand
        {
            get => (ICommand)GetValue(UnitActionCommandProperty);
            set => SetValue(UnitActionCommandProperty, value);
        }
    }
}
