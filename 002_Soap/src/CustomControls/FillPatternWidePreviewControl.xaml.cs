/*
 * Exposes one IPropertyItem dependency property for a wide fill pattern preview. It implements
 * INotifyPropertyChanged with the same single-name and all-properties refresh pair as
 * FillPatternPreviewControl.
 */
using Soap.GuardianPropertyContract;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for FillPatternWidePreviewControl.xaml
    /// </summary>
    public partial class FillPatternWidePreviewControl : UserControl, INotifyPropertyChanged
    {
        public FillPatternWidePreviewControl()
        {
            InitializeComponent();
        }


        #region PropertyChanged and Refresh
        /// <summary>
        /// Event to indicate when a property changes
        /// </summary>
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;



        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reflection over the runtime type means a subclass's public properties are refreshed too,
        /// along with every inherited public property of UserControl.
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





        /// <summary>
        /// Default value is null and no change callback is registered, so listeners learn of
        /// changes only through the property system's own notifications.
        /// </summary>
        public static readonly DependencyProperty PropertyItemProperty =
                  DependencyProperty.Register(
                  nameof(PropertyItem),
                  typeof(IPropertyItem),
                  typeof(FillPatternWidePreviewControl),
                  new PropertyMetadata());
        public IPropertyItem PropertyItem
        {
            get { return (IPropertyItem)GetValue(PropertyItemProperty); }
            set
            {
                // Skips SetValue when the new item equals the current one. It uses object.Equals,
                // so two null values also count as equal.
                if (object.Equals(PropertyItem, value))
                {
                    // No change so just return
                    return;
                }

                // Set value for this dependency property
                SetValue(PropertyItemProperty, value);
            }
        }
    }
}
