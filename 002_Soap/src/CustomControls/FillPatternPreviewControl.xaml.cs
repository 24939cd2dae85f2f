/*
 * Holds a VirtualizingStackPanel and an IPropertyItem as dependency properties for a fill pattern
 * preview. It implements INotifyPropertyChanged so bound views can be told to re-read values on
 * demand. RefreshProperty raises one change notification. RefreshAllProperties walks every public
 * property of the runtime type and raises one notification for each.
 */
using Soap.GuardianPropertyContract;
using Soap.Models;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for FillPatternPreviewControl.xaml
    /// </summary>
    public partial class FillPatternPreviewControl : UserControl, INotifyPropertyChanged
    {
        public FillPatternPreviewControl()
        {
            InitializeComponent();
            Unloaded += FillPatternPreviewControl_Unloaded;

            DataContextChanged += FillPatternPreviewControl_DataContextChanged;

        }

        private void FillPatternPreviewControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void FillPatternPreviewControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        public static readonly DependencyProperty VirtualizingPanelProperty =
                   DependencyProperty.Register(
                   nameof(VirtualizingPanel),
                   typeof(VirtualizingStackPanel),
                   typeof(FillPatternPreviewControl),
                   new PropertyMetadata());
        public VirtualizingStackPanel VirtualizingPanel
        {
            get { return (VirtualizingStackPanel)GetValue(VirtualizingPanelProperty); }
            set
            {
                // The equality check only guards calls made through this wrapper. Bindings, styles
                // and XAML set the property through SetValue directly, so they skip it.
                if (object.Equals(VirtualizingPanel, value))
                {
                    // No change so just return
                    return;
                }

                // Set value for this dependency property
                SetValue(VirtualizingPanelProperty, value);
            }
        }




        /// <summary>
        /// Registered with empty metadata, so the default value is null and no change callback
        /// runs.
        /// </summary>
        public static readonly DependencyProperty PropertyItemProperty =
                  DependencyProperty.Register(
                  nameof(PropertyItem),
                  typeof(IPropertyItem),
                  typeof(FillPatternPreviewControl),
                  new PropertyMetadata());
        public IPropertyItem PropertyItem
        {
            get { return (IPropertyItem)GetValue(PropertyItemProperty); }
            set
            {
                if (object.Equals(PropertyItem, value))
                {
                    // No change so just return
                    return;
                }

                // Set value for this dependency property
                SetValue(PropertyItemProperty, value);
            }
        }


        /// <summary>
        /// Event to indicate when a property changes
        /// </summary>
        #region PropertyChanged and Refresh
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. With no subscribers, the null-conditional
        /// call does nothing.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// GetProperties returns public instance properties, including those inherited from
        /// UserControl and its bases. So one call raises a notification for each of them, not only
        /// for VirtualizingPanel and PropertyItem.
        /// </summary>
        public void RefreshAllProperties()
        {
            PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                RefreshProperty(property.Name);
            }
        }

        #endregion

    }
}
