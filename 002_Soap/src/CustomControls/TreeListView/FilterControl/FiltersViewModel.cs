/*
 * Wraps a filter description in a view model whose properties, apart from IsActive, read through
 * to that description and pass changed property names to RefreshProperty. A collection subclass
 * hooks each item's PropertyChanged as items are inserted, replaced, removed or cleared, and
 * re-raises those notifications through a single ItemChanged event. A listener can therefore watch
 * every filter in the list with one handler.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Soap.MVVM;

namespace Soap.CustomControls.TreeListView.FilterControl;

public class FilterDescriptionViewModel : ViewModelBase
{
    private IFilterDescription _filterDescription;
    private bool _isActive;

    /// <summary>
    /// Leaves _filterDescription null, so reading ComparisonOperator, Value, MemberPath or
    /// DisplayText before FilterDescription is assigned throws NullReferenceException.
    /// </summary>
    public FilterDescriptionViewModel()
    {
    }

    public FilterDescriptionViewModel(IFilterDescription filterDescription)
    {
        _filterDescription = filterDescription;
    }

    public static FilterDescriptionViewModel Create(IFilterDescription filterDescription)
    {
        return new FilterDescriptionViewModel(filterDescription);
    }

    public IFilterDescription FilterDescription
    {
        get => _filterDescription;
        // After the swap, each property that reads through the description is refreshed, because
        // all of them now return values from the new object.
        set
        {
            if (Equals(_filterDescription, value))
            {
                return;
            }

            _filterDescription = value;

            RefreshProperty(nameof(ComparisonOperator));
            RefreshProperty(nameof(Value));
            RefreshProperty(nameof(MemberPath));

            RefreshProperty(nameof(DisplayText));

            RefreshProperty(nameof(ImagePath));

            RefreshProperty(nameof(IsCheckable));

            RefreshProperty(nameof(FilterDescription));
        }
    }

    public ComparisonOperator ComparisonOperator
    {
        get => _filterDescription.ComparisonOperator;
        set
        {
            if (ComparisonOperator == value)
            {
                return;
            }

            // The operator is stored on the wrapped description, not in this view model, so the
            // view model keeps no copy of it.
            _filterDescription.ComparisonOperator = value;

            RefreshProperty("ComparisonOperator");
            RefreshProperty(nameof(ComparisonOperator));
        }
    }

    public object Value
    {
        get => _filterDescription.Value;
        set
        {
            // Uses object.Equals, so boxed values compare by value: two boxed 5s count as equal
            // and the write is skipped.
            if (Equals(Value, value))
            {
                return;
            }

            _filterDescription.Value = value;

            RefreshProperty(nameof(Value));
            RefreshProperty(nameof(Value));
        }
    }

    public string MemberPath => _filterDescription.MemberPath;

    public string DisplayText => _filterDescription.DisplayText;

    /// <summary>
    /// DisplayText has no setter, so this method is the only way to change the text through the
    /// view model.
    /// </summary>
    public void SetDisplayText(string val)
    {
        _filterDescription.DisplayText = val;
        RefreshProperty(nameof(DisplayText));
    }

    public bool IsActive
    {
        get => _isActive;
        set
        {
            if (_isActive == value)
            {
                return;
            }

            SetProperty(ref _isActive, value, null, nameof(IsActive));
        }
    }

    /// <summary>
    /// Both properties cast to the concrete FilterDescription type, so a wrapped object of another
    /// IFilterDescription implementation throws InvalidCastException here.
    /// </summary>
    public string ImagePath => ((FilterDescription)_filterDescription).ImagePath;

    public bool IsCheckable => ((FilterDescription)_filterDescription).IsCheckable;
}

public class FilterDescriptionViewModelCollection : ObservableCollection<FilterDescriptionViewModel>
{
    public event PropertyChangedEventHandler ItemChanged;

    /// <summary>
    /// Changed only by SupressPropertyChanged and AllowPropertyChanged.
    /// </summary>
    private bool _supressPropertyChangedEvent;

    public bool SupressPropertyChangedEvent
    {
        get => _supressPropertyChangedEvent;
        private set
        {
            if (_supressPropertyChangedEvent == value)
            {
                return;
            }

            _supressPropertyChangedEvent = value;
            // This two-argument call binds to the private handler below, so toggling the flag
            // raises ItemChanged with the collection as sender.
            OnPropertyChanged(this, new PropertyChangedEventArgs(nameof(SupressPropertyChangedEvent)));
        }
    }

    public virtual void SupressPropertyChanged()
    {
        SupressPropertyChangedEvent = true;
    }

    public virtual void AllowPropertyChanged()
    {
        SupressPropertyChangedEvent = false;
    }

    protected override void ClearItems()
    {
        // ClearItems does not go through RemoveItem, so each item's handler is detached here
        // before the items are dropped.
        foreach (FilterDescriptionViewModel item in Items)
        {
            item.PropertyChanged -= OnPropertyChanged;
        }

        base.ClearItems();
    }

    protected override void InsertItem(int index, FilterDescriptionViewModel item)
    {
        base.InsertItem(index, item);
        // Null items may be stored but are never hooked.
        if (item != null)
        {
            item.PropertyChanged += OnPropertyChanged;
        }
    }

    protected override void RemoveItem(int index)
    {
        // The item is read before the base removal, because after removal the index points at a
        // different element.
        var item = Items[index];
        if (item != null)
        {
            item.PropertyChanged -= OnPropertyChanged;
        }

        base.RemoveItem(index);
    }

    protected override void SetItem(int index, FilterDescriptionViewModel item)
    {
        // Unhooks the outgoing item first, so a replaced item stops forwarding its changes.
        var oldItem = Items[index];
        if (oldItem != null)
        {
            oldItem.PropertyChanged -= OnPropertyChanged;
        }

        base.SetItem(index, item);
        if (item != null)
        {
            item.PropertyChanged += OnPropertyChanged;
        }
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Passes the changed item as sender, so subscribers can tell which filter raised the
        // change.
        ItemChanged?.Invoke(sender, e);
    }
}
