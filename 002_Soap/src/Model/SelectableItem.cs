/*
 * Three bindable wrappers pair an item with a selection flag: one untyped, one typed to a
 * reference type, and one whose flag is a nullable bool that may also be null. Every setter
 * returns early on an equal value; otherwise it stores the field, calls RefreshAllProperties and
 * then calls RefreshProperty with its own name. Constructors assign through the setters, so change
 * notifications can fire during construction.
 */
using Soap.MVVM;

namespace Soap.Model
{
    public class SelectableItem : NotifyPropertyBase
    {
        private bool _isSelected;
        private object _item;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                this.RefreshAllProperties();

                RefreshProperty(nameof(IsSelected));
            }
        }

        public object Item
        {
            get
            {
                return _item;
            }
            set
            {
                // The static object.Equals handles nulls, so passing a null item to a fresh
                // instance counts as unchanged and raises nothing.
                if (Equals(_item, value))
                {
                    return;
                }
                _item = value;
                this.RefreshAllProperties();

                RefreshProperty(nameof(Item));
            }
        }

        public SelectableItem(object item, bool isSelected = false)
        {
            // Item is assigned before IsSelected, and with the default false the IsSelected setter
            // returns early because the field already starts out false.
            Item = item;
            IsSelected = isSelected;
        }
    }

    public class SelectableItem<T> : NotifyPropertyBase where T : class
    {
        private bool _isSelected;
        private T _item;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                this.RefreshAllProperties();

                RefreshProperty(nameof(IsSelected));
            }
        }

        public T Item
        {
            get
            {
                return _item;
            }
            set
            {
                // The static Equals uses the item's own Equals override if it has one, not only
                // reference identity.
                if (Equals(_item, value))
                {
                    return;
                }
                _item = value;
                this.RefreshAllProperties();

                RefreshProperty(nameof(Item));
            }
        }

        public SelectableItem(T item, bool isSelected = false)
        {
            Item = item;
            IsSelected = isSelected;
        }
    }

    public class SelectableNullableItem<T> : NotifyPropertyBase where T : class
    {
        private bool? _isSelected;
        private T _item;

        public bool? IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // With lifted bool? equality, null equals only null, so a change from null to
                // false counts as a change.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                this.RefreshAllProperties();

                RefreshProperty(nameof(IsSelected));
            }
        }

        public T Item
        {
            get
            {
                return _item;
            }
            set
            {
                if (Equals(_item, value))
                {
                    return;
                }
                _item = value;
                this.RefreshAllProperties();

                RefreshProperty(nameof(Item));
            }
        }

        public SelectableNullableItem(T item, bool? isSelected = false)
        {
            // Here the default false differs from the field's initial null, so constructing with
            // false or true stores the flag and refreshes, while passing null returns early.
            Item = item;
            IsSelected = isSelected;
        }
    }
}
