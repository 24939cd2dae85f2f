/*
 * Hosts a WPF grid of family mappings and exposes its actions (edit, history, delete, copy, paste,
 * undo) as bindable command properties that the host supplies and the control invokes from mouse
 * and keyboard input. Selection flows in through SelectedValues, which pushes the bound list into
 * the grid. Sorting is always two-level: CompositeDescription ascending first, then one column the
 * user picked. The grid's Sorting event and RefreshSort both rebuild the default collection view's
 * sort descriptions in that shape. RefreshSort runs when the data context becomes a
 * PropertyTypeMappingCollection and whenever the grid's item source changes, so a new view gets
 * the same ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PropertyChanged;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Soap.Mapping;

namespace Soap.CustomControls;

/// <summary>
///     Interaction logic for PropertyMapsetExternalFamilyMappingsEditControl.xaml
/// </summary>
public partial class PropertyMapsetExternalFamilyMappingsEditControl : UserControl, INotifyPropertyChanged
{
    #region Data (dependency) Properties

    // commands
    public static readonly DependencyProperty EditMappingCommandProperty =
        DependencyProperty.Register("EditMappingCommand", typeof(ICommand),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl));

    public static readonly DependencyProperty ShowMappingHistoryCommandProperty =
        DependencyProperty.Register("ShowMappingHistoryCommand", typeof(ICommand),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl));

    public static readonly DependencyProperty DeleteMappingCommandProperty =
        DependencyProperty.Register("DeleteMappingCommand", typeof(ICommand),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl));

    /// <summary>
    /// Only this property has a change callback, so its new value reaches the grid whenever it
    /// changes, including through bindings.
    /// </summary>
    public static readonly DependencyProperty SelectedValuesProperty =
        DependencyProperty.Register("SelectedValues", typeof(IList),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl),
            new PropertyMetadata(null, selectedValuesPropertyChanged));

    public static readonly DependencyProperty CopyMappingsCommandProperty =
        DependencyProperty.Register("CopyMappingsCommand", typeof(ICommand),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl));

    public static readonly DependencyProperty PasteMappingsCommandProperty =
        DependencyProperty.Register("PasteMappingsCommand", typeof(ICommand),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl));

    public static readonly DependencyProperty UndoMappingsCommandProperty =
        DependencyProperty.Register("UndoMappingsCommand", typeof(ICommand),
            typeof(PropertyMapsetExternalFamilyMappingsEditControl));

    #endregion

    #region Constructors

    public PropertyMapsetExternalFamilyMappingsEditControl()
    {
        InitializeComponent();

        DataContextChanged += PropertyMapsetExternalFamilyMappingsEditControl_DataContextChanged;
        Unloaded += PropertyMapsetExternalFamilyMappingsEditControl_Unloaded;
    }

    private void PropertyMapsetExternalFamilyMappingsEditControl_Unloaded(object sender, RoutedEventArgs e) { }
    /// <summary>
    /// Subscribes to the new collection before detaching from the old one. A data context of any
    /// other type neither subscribes nor refreshes, but an old collection is still detached.
    /// </summary>
    private void PropertyMapsetExternalFamilyMappingsEditControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is PropertyTypeMappingCollection newPropertyTypeMappingCollection)
        {
            newPropertyTypeMappingCollection.PropertyChanged += Vm_PropertyChanged;
            // Raises PropertyChanged for every public property so bindings against this control
            // re-read, then re-applies the two-level sort to the current view.
            RefreshAllProperties();
            RefreshSort();
        }

        if (e.OldValue is PropertyTypeMappingCollection oldPropertyTypeMappingCollection)
        {
            oldPropertyTypeMappingCollection.PropertyChanged -= Vm_PropertyChanged;
        }
    }

    #endregion

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    public void RefreshProperty(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Walks the public properties found by reflection and raises one PropertyChanged per name, so
    /// new public properties are covered without edits here.
    /// </summary>
    public void RefreshAllProperties()
    {
        var type = GetType();
        var properties = type.GetProperties();
        foreach (PropertyInfo property in properties)
        {
            RefreshProperty(property.Name);
        }
    }

    /// <summary>
    /// Attached to the data context collection in DataContextChanged; with an empty body,
    /// notifications from the collection do not reach the grid.
    /// </summary>
    private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Only changes the arrows drawn in the column headers; the view's SortDescriptions are
    /// untouched. Every column except originalColumn loses its arrow, and originalColumn is marked
    /// ascending.
    /// </summary>
    public void ResetSorting()
    {
        famMappingDataGrid.Columns
            .Where(x => x != originalColumn).ToList()
            .ForEach(x => x.SortDirection = null);
        originalColumn.SortDirection = ListSortDirection.Ascending;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each command setter skips equal values and raises PropertyChanged after storing. WPF
    /// bindings and SetValue write the dependency property directly and bypass these setters, so no
    /// PropertyChanged is raised on those paths.
    /// </summary>
    public ICommand EditMappingCommand
    {
        get => (ICommand) GetValue(EditMappingCommandProperty);
        set
        {
            if (Equals(EditMappingCommand, value)) return;
            SetValue(EditMappingCommandProperty, value);
            RefreshProperty(nameof(EditMappingCommand));
        }
    }

    public ICommand ShowMappingHistoryCommand
    {
        get => (ICommand) GetValue(ShowMappingHistoryCommandProperty);
        set
        {
            if (Equals(ShowMappingHistoryCommand, value)) return;
            SetValue(ShowMappingHistoryCommandProperty, value);
            RefreshProperty(nameof(ShowMappingHistoryCommand));
        }
    }

    public ICommand DeleteMappingCommand
    {
        get => (ICommand) GetValue(DeleteMappingCommandProperty);
        set
        {
            if (Equals(DeleteMappingCommand, value)) return;
            SetValue(DeleteMappingCommandProperty, value);
            RefreshProperty(nameof(DeleteMappingCommand));
        }
    }

    public IList SelectedValues
    {
        get => (IList) GetValue(SelectedValuesProperty);
        set
        {
            if (Equals(SelectedValues, value)) return;
            SetValue(SelectedValuesProperty, value);
            RefreshProperty(nameof(SelectedValues));
        }
    }

    /// <summary>
    /// Passes the new list, or null when the value is not an IList, to the grid's SetSelectedItems.
    /// </summary>
    private static void selectedValuesPropertyChanged(DependencyObject source,
        DependencyPropertyChangedEventArgs e)
    {
        if (source is PropertyMapsetExternalFamilyMappingsEditControl me)
            me.famMappingDataGrid.SetSelectedItems(e.NewValue as IList, false);
    }

    public ICommand CopyMappingsCommand
    {
        get => (ICommand) GetValue(CopyMappingsCommandProperty);
        set
        {
            if (Equals(CopyMappingsCommand, value)) return;
            SetValue(CopyMappingsCommandProperty, value);
            RefreshProperty(nameof(CopyMappingsCommand));
        }
    }

    public ICommand PasteMappingsCommand
    {
        get => (ICommand) GetValue(PasteMappingsCommandProperty);
        set
        {
            if (Equals(PasteMappingsCommand, value)) return;
            SetValue(PasteMappingsCommandProperty, value);
            RefreshProperty(nameof(PasteMappingsCommand));
        }
    }

    public ICommand UndoMappingsCommand
    {
        get => (ICommand) GetValue(UndoMappingsCommandProperty);
        set
        {
            if (Equals(UndoMappingsCommand, value)) return;
            SetValue(UndoMappingsCommandProperty, value);
            RefreshProperty(nameof(UndoMappingsCommand));
        }
    }

    /// <summary>
    /// Null when the data context is not an ObservableCollection&lt;GroupedFlatMappingInfo&gt;.
    /// </summary>
    private ObservableCollection<GroupedFlatMappingInfo> ViewModel
    {
        get => DataContext as ObservableCollection<GroupedFlatMappingInfo>;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Runs EditMappingCommand with a null parameter, and only when one is bound and CanExecute
    /// allows it.
    /// </summary>
    private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (EditMappingCommand != null && EditMappingCommand.CanExecute(null))
            EditMappingCommand.Execute(null);
    }

    #endregion

    /// <summary>
    /// Space, not Delete, triggers DeleteMappingCommand, on key release and with a null parameter.
    /// </summary>
    private void EnhancedDataGrid_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Space)
        {
            if (DeleteMappingCommand?.CanExecute(null) == true)
                DeleteMappingCommand.Execute(null);
        }
    }

    /// <summary>
    /// Replaces the grid's built-in sorting: CompositeDescription stays the primary ascending key
    /// and the clicked column becomes the secondary key. Marking the event handled stops the grid
    /// from applying its own single-column sort on top.
    /// </summary>
    private void mappingDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
    {
        var dataView = CollectionViewSource.GetDefaultView(famMappingDataGrid.ItemsSource);

        // determines what is the last column the user sorted by.
        var lastSortedColumnDescription = dataView?.SortDescriptions.Skip(1).FirstOrDefault();

        // default sort order is asc

        var newDir = ListSortDirection.Ascending;
        // Skip(1) reads the secondary key, since index 0 is always CompositeDescription. Example:
        // with descriptions [CompositeDescription asc, SourceName asc], a click on the column
        // whose SortMemberPath is SourceName gives Descending, and a second click gives Ascending.
        // A click on any other column starts at Ascending.
        if (lastSortedColumnDescription?.PropertyName
            == e.Column.SortMemberPath)
        {
            newDir = lastSortedColumnDescription?.Direction
                      == ListSortDirection.Descending
                         ? ListSortDirection.Ascending
                         : ListSortDirection.Descending;
        }

        // Clearing and re-adding leaves exactly two descriptions, which the Skip(1) lookup above
        // relies on.
        dataView.SortDescriptions.Clear();
        AddSortColumn(dataView, "CompositeDescription", ListSortDirection.Ascending);
        // Passing true also sets the arrow on the clicked column, which AddSortColumn finds by
        // SortMemberPath.
        AddSortColumn(dataView, e.Column.SortMemberPath, newDir, true);

        e.Handled = true;
    }

    /// <summary>
    /// Keeps the last description in the view whose name is neither empty nor CompositeDescription,
    /// with its direction, and rebuilds the two-level sort around it. SourceName ascending is used
    /// when none exists, as on a fresh view. Returns early before the grid exists or while it has
    /// no item source view.
    /// </summary>
    public void RefreshSort()
    {
        if (famMappingDataGrid == null) return;
        var dataView = CollectionViewSource.GetDefaultView(famMappingDataGrid.ItemsSource);
        if (dataView == null) return;
        string lastSortedColumn = null;
        var lastSortedDirection = ListSortDirection.Ascending;
        foreach (SortDescription sortDescription in dataView.SortDescriptions)
        {
            if (String.IsNullOrEmpty(sortDescription.PropertyName)) continue;
            if (String.Equals(sortDescription.PropertyName, "CompositeDescription")) continue;
            lastSortedColumn = sortDescription.PropertyName;
            lastSortedDirection = sortDescription.Direction;
        }

        dataView.SortDescriptions.Clear();
        AddSortColumn(dataView, "CompositeDescription", ListSortDirection.Ascending);
        if (String.IsNullOrEmpty(lastSortedColumn))
            lastSortedColumn = "SourceName";
        AddSortColumn(dataView, lastSortedColumn, lastSortedDirection, true);

        // Runs after AddSortColumn, so the header arrows end up as ResetSorting leaves them rather
        // than as set for the secondary column.
        ResetSorting();
    }

    /// <summary>
    /// Appends a sort key to the view. With isColumnSortable it also sets the header arrow of the
    /// first column whose SortMemberPath equals sortColumn, and it expects such a column to exist,
    /// since a missing one makes the null-forgiving access throw.
    /// </summary>
    private void AddSortColumn(ICollectionView collectionView, string sortColumn,
        ListSortDirection direction,
        bool isColumnSortable = false)
    {
        collectionView.SortDescriptions.Add(new SortDescription(sortColumn, direction));
        if (isColumnSortable)
            famMappingDataGrid.Columns
                .FirstOrDefault(x => x.SortMemberPath == sortColumn)!.SortDirection =
                direction;
    }

    private void mappingDataGrid_TargetUpdated(object sender, DataTransferEventArgs e)
    {
    }

    /// <summary>
    /// A new item source gets its own default view without these sort descriptions, so the
    /// two-level sort is applied again.
    /// </summary>
    private void mappingDataGrid_ItemSourceChanged(object sender, EnhancedDataGrid.ItemSourceChangedEventArgs e)
    {
        RefreshSort();
    }
}
