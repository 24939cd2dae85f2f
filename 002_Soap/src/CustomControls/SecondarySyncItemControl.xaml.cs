/*
 * A user control holds an item, a sync data provider and a command as dependency properties, so
 * they can be bound from XAML. It also implements INotifyPropertyChanged by hand, so callers can
 * raise change notices for one named property or for every public property. Clicking its hyperlink
 * runs the command with a null parameter, and only when CanExecute allows it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.GuardianPropertyContract;
using PropertyChanged;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for SecondarySyncItemControl.xaml
    /// </summary>
    public partial class SecondarySyncItemControl : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty PrimaryPropertyItemProperty = DependencyProperty.Register("PrimaryPropertyItem", typeof(IPropertyItem), typeof(SecondarySyncItemControl), new PropertyMetadata(null));
        public static readonly DependencyProperty SyncDataProviderProperty = DependencyProperty.Register("SyncDataProvider", typeof(ISyncDataProvider), typeof(SecondarySyncItemControl), new PropertyMetadata(null));
        public static readonly DependencyProperty LinkUnlinkedCommadProperty = DependencyProperty.Register(nameof(LinkUnlinkedCommad), typeof(ICommand), typeof(SecondarySyncItemControl), new PropertyMetadata(null));

        public SecondarySyncItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The attribute targets the event's backing field and keeps it out of serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshAllProperties()
        {
            // Reflection returns every public property, including those inherited from
            // UserControl, so this raises one notification for each of them.
            foreach (var property in GetType().GetProperties())
            {
                RefreshProperty(property.Name);
            }
        }

        public IPropertyItem PrimaryPropertyItem
        {
            get => (IPropertyItem)GetValue(PrimaryPropertyItemProperty);
            set
            {
                // The equality check skips SetValue for an unchanged value, but bindings and
                // direct SetValue calls go around this wrapper.
                if (Equals(PrimaryPropertyItem, value))
                    return;
                SetValue(PrimaryPropertyItemProperty, value);
            }
        }

        public ISyncDataProvider SyncDataProvider
        {
            get => (ISyncDataProvider)GetValue(SyncDataProviderProperty);
            set
            {
                if (Equals(SyncDataProvider, value))
                    return;
                SetValue(SyncDataProviderProperty, value);
            }
        }

        public ICommand LinkUnlinkedCommad
        {
            get => (ICommand)GetValue(LinkUnlinkedCommadProperty);
            set
            {
                if (Equals(LinkUnlinkedCommad, value))
                    return;
                SetValue(LinkUnlinkedCommadProperty, value);
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Passing null to both calls means a missing command or a false CanExecute does
            // nothing.
            if (LinkUnlinkedCommad?.CanExecute(null) ?? false)
                LinkUnlinkedCommad.Execute(null);
        }
    }
}
