/*
 * Shows property type mappings in a data grid, using a PropertyTypeMappingCollection taken from
 * the DataContext. The control attaches to that collection's PropertyChanged when the context
 * changes and on Loaded, and detaches on Unloaded and when the context is replaced. It re-raises
 * changes of the two mapping collections under their Flat names on its own event. Commands for
 * edit, history, delete, copy, paste and undo are supplied from outside through dependency
 * properties. Sorting is handled here: DestName then SourceName by default, or the clicked column
 * then SourceName after a header click.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using Soap.Mapping;
using System.Linq;
using System.Windows.Media.Effects;

namespace Soap.CustomControls;

public partial class PropertyMapsetEditControl : UserControl, INotifyPropertyChanged
{
    public PropertyMapsetEditControl()
    {
        InitializeComponent();
        // DataContextChanged swaps the subscription between collections, while Loaded and Unloaded
        // cover the control leaving and re-entering the visual tree with the same context.
        DataContextChanged += PropertyMapsetEditControl_DataContextChanged;
        Unloaded += PropertyMapsetEditControl_Unloaded;
        Loaded += PropertyMapsetEditControl_Loaded;
    }

    /// <summary>
    /// Attaches to the collection again after the control has been unloaded and loaded.
    /// </summary>
    private void PropertyMapsetEditControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            // Removing before adding keeps a single subscription, since DataContextChanged may
            // already have attached the handler before Loaded fires.
            ViewModel.PropertyChanged -= Vm_PropertyChanged;
            ViewModel.PropertyChanged += Vm_PropertyChanged;
        }
    }

    private void PropertyMapsetEditControl_Unloaded(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
            ViewModel.PropertyChanged -= Vm_PropertyChanged;
    }

    private void PropertyMapsetEditControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Only a PropertyTypeMappingCollection is hooked; any other context, including null, just
        // leads to detaching the old collection below.
        if (e.NewValue is PropertyTypeMappingCollection newSource)
        {
            newSource.PropertyChanged += Vm_PropertyChanged;
            // After a context swap every public property is re-announced, so bindings to this
            // control read their values again.
            RefreshAllProperties();
            RefreshSort();
        }

        if (e.OldValue is PropertyTypeMappingCollection oldSource)
            oldSource.PropertyChanged -= Vm_PropertyChanged;
    }

    /// <summary>
    /// Sorts MappingDataGrid by DestName ascending and, if applicable, SourceName ascending.
    /// </summary>
    public void RefreshSort()
    {
        if (mappingDataGrid is not null)
        {
            // The default view is the one the grid displays, so sort descriptions added to it
            // reorder the grid rows.
            var view = CollectionViewSource.GetDefaultView(mappingDataGrid.ItemsSource);
            if (view is not null)
            {
                string sortColumn = null;
                ListSortDirection sortDirection = default;

                // Clearing first stops descriptions from earlier header clicks from piling up
                // ahead of the default order.
                view.SortDescriptions.Clear();
                AddSortColumn(view, "DestName", ListSortDirection.Ascending);
                if (string.IsNullOrEmpty(sortColumn)) sortColumn = "SourceName";
                AddSortColumn(view, sortColumn, sortDirection, true);

                // Both descriptions stay in effect, but only the DestName header keeps its arrow
                // after ResetSorting.
                ResetSorting();
            }
        }
    }

    public void ResetSorting()
    {
        // This changes header arrows only; the view's sort descriptions are left as they are.
        mappingDataGrid.Columns.Where(x => x != destColumn).ToList()
            .ForEach(x => x.SortDirection = null);
        destColumn.SortDirection = ListSortDirection.Ascending;
    }

    [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

    public void RefreshProperty(string propertyName)
        => PropertyChanged?.Invoke(this, new(propertyName));

    public void RefreshAllProperties()
    {
        // GetProperties returns every public property of the runtime type, including those
        // inherited from UserControl, so this raises one event per property.
        foreach (var prop in GetType().GetProperties())
            RefreshProperty(prop.Name);
    }

    /// <summary>
    /// Events on the source are propagated to the control here.
    /// PropertyChanged events are bubbled when the source property is a reference type,
    /// as the reference itself is not changed when Items is -- only the underlying
    /// collection state is.
    /// </summary>
    private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The source announces the collection name, and the control raises the matching Flat name
        // on its own event, so bindings listening to the control re-evaluate.
        if (e.PropertyName == "TransitiveMappingCollection")
            RefreshProperty("TransitiveMappingCollectionFlat");
        
        if (e.PropertyName == "CleanupMappingCollection")
            RefreshProperty("CleanupMappingCollectionFlat");
    }

    public ICommand EditMappingCommand
    {
        get => (ICommand)GetValue(EditMappingCommandProperty);
        set
        {
            // WPF bindings and XAML call SetValue directly and bypass this setter, so this check
            // and the notification run only for assignments made in code.
            if (Equals(EditMappingCommand, value)) return;
            SetValue(EditMappingCommandProperty, value);
            RefreshProperty(nameof(EditMappingCommand));
        }
    }

    /// <summary>
    /// Registered without metadata, so the default is null and there is no change callback.
    /// </summary>
    public static readonly DependencyProperty EditMappingCommandProperty =
        DependencyProperty.Register("EditMappingCommand", typeof(ICommand), typeof(PropertyMapsetEditControl));

    public ICommand ShowMappingHistoryCommand
    {
        get => (ICommand)GetValue(ShowMappingHistoryCommandProperty);
        set
        {
            if (Equals(ShowMappingHistoryCommand, value)) return;
            SetValue(ShowMappingHistoryCommandProperty, value);
            RefreshProperty(nameof(ShowMappingHistoryCommand));
        }
    }

    public static readonly DependencyProperty ShowMappingHistoryCommandProperty =
        DependencyProperty.Register("ShowMappingHistoryCommand", typeof(ICommand), typeof(PropertyMapsetEditControl));

    public ICommand DeleteMappingCommand
    {
        get => (ICommand)GetValue(DeleteMappingCommandProperty);
        set
        {
            if (Equals(DeleteMappingCommand, value)) return;
            SetValue(DeleteMappingCommandProperty, value);
            RefreshProperty(nameof(DeleteMappingCommand));
        }
    }

    public static readonly DependencyProperty DeleteMappingCommandProperty =
        DependencyProperty.Register("DeleteMappingCommand", typeof(ICommand), typeof(PropertyMapsetEditControl));

    public System.Collections.IList SelectedValues
    {
        get => (System.Collections.IList)GetValue(SelectedValuesProperty);
        set
        {
            if (Equals(SelectedValues, value)) return;
            SetValue(SelectedValuesProperty, value);
            RefreshProperty(nameof(SelectedValues));
        }
    }

    /// <summary>
    /// SelectedValues is the only property here with a change callback; it pushes each newly
    /// assigned list into the grid's selection.
    /// </summary>
    public static readonly DependencyProperty SelectedValuesProperty =
        DependencyProperty.Register("SelectedValues", typeof(System.Collections.IList), typeof(PropertyMapsetEditControl),
            new PropertyMetadata(null, selectedValuesPropertyChanged));

    private static void selectedValuesPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        // A value that is not an IList arrives at the grid as null through the as cast.
        if (source is PropertyMapsetEditControl control)
            control.mappingDataGrid.SetSelectedItems(e.NewValue as System.Collections.IList, false);
    }

    public ICommand CopyMappingsCommand
    {
        get => (ICommand)GetValue(CopyMappingsCommandProperty);
        set
        {
            if (Equals(CopyMappingsCommand, value)) return;
            SetValue(CopyMappingsCommandProperty, value);
            RefreshProperty(nameof(CopyMappingsCommand));
        }
    }

    public static readonly DependencyProperty CopyMappingsCommandProperty =
        DependencyProperty.Register("CopyMappingsCommand", typeof(ICommand), typeof(PropertyMapsetEditControl));

    public ICommand PasteMappingsCommand
    {
        get => (ICommand)GetValue(PasteMappingsCommandProperty);
        set
        {
            if (Equals(PasteMappingsCommand, value)) return;
            SetValue(PasteMappingsCommandProperty, value);
            RefreshProperty(nameof(PasteMappingsCommand));
        }
    }

    public static readonly DependencyProperty PasteMappingsCommandProperty =
        DependencyProperty.Register("PasteMappingsCommand", typeof(ICommand), typeof(PropertyMapsetEditControl));

    public ICommand UndoMappingsCommand
    {
        get => (ICommand)GetValue(UndoMappingsCommandProperty);
        set
        {
            if (Equals(UndoMappingsCommand, value)) return;
            SetValue(UndoMappingsCommandProperty, value);
            RefreshProperty(nameof(UndoMappingsCommand));
        }
    }

    public static readonly DependencyProperty UndoMappingsCommandProperty =
        DependencyProperty.Register("UndoMappingsCommand", typeof(ICommand), typeof(PropertyMapsetEditControl));

    /// <summary>
    /// Null whenever DataContext is not a PropertyTypeMappingCollection, which is why Loaded and
    /// Unloaded check for it.
    /// </summary>
    private PropertyTypeMappingCollection ViewModel
        => DataContext as PropertyTypeMappingCollection;

    private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Commands get a null parameter, so they must act on state such as the selected values
        // rather than on an argument.
        if (EditMappingCommand is not null && EditMappingCommand.CanExecute(null))
            EditMappingCommand.Execute(null);
    }

    private void EnhancedDataGrid_KeyUp(object sender, KeyEventArgs e)
    {
        // KeyUp fires once per release, even when a held key repeats.
        if (e.Key is Key.Delete)
        {
            if (DeleteMappingCommand?.CanExecute(null) ?? false)
                DeleteMappingCommand.Execute(null);
        }
    }

    private void mappingDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
    {
        var view = CollectionViewSource.GetDefaultView(mappingDataGrid.ItemsSource);
        // With no sort description, the lifted default has a null PropertyName, so the test below
        // fails and the direction stays Ascending.
        var currentSortColumn = view?.SortDescriptions?.FirstOrDefault();
        var direction = ListSortDirection.Ascending;
        // Example: if the view is sorted by DestName ascending and DestName is clicked, the
        // direction becomes Descending; clicking any other column starts at Ascending.
        if (currentSortColumn?.PropertyName == e.Column.SortMemberPath)
            direction = currentSortColumn?.Direction == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
        view.SortDescriptions.Clear();
        AddSortColumn(view, e.Column.SortMemberPath, direction, true);

        var secondarySortColumn = "SourceName";
        // SourceName breaks ties in the same direction as the primary column, but its header gets
        // no arrow.
        AddSortColumn(view, secondarySortColumn, direction);

        // Marking the event handled keeps the grid's built-in sorting from replacing the
        // descriptions set here.
        e.Handled = true;
    }

    private void AddSortColumn(ICollectionView collectionView, string sortColumn, ListSortDirection direction,
        bool isColumnSortable = false)
    {
        // The view sorts by property path, so sortColumn must name a property of the row items.
        collectionView.SortDescriptions.Add(new(sortColumn, direction));
        if (isColumnSortable)
            mappingDataGrid.Columns.FirstOrDefault(x => x.SortMemberPath == sortColumn).SortDirection = direction;
    }

    private void mappingDataGrid_TargetUpdated(object sender, DataTransferEventArgs e)
    {
    }

    /// <summary>
    /// A new items source has its own default view, so the default DestName and SourceName order is
    /// applied again.
    /// </summary>
    private void mappingDataGrid_ItemSourceChanged(object sender, EnhancedDataGrid.ItemSourceChangedEventArgs e)
        => RefreshSort();
}
