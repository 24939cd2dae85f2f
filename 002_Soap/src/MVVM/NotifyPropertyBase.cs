/*
 * Implements change notification with a single path: every way of raising an event ends in
 * RefreshProperty, which drops the event while SupressPropertyChangedEvent is true. The many alias
 * methods exist only for their names. The expression overloads take the name from a member-access
 * lambda such as () => Name. SetProperty stores the value, runs onChanged and raises the event
 * itself. The storing RaiseAndSetIfChanged leaves raising to onChanged.
 * RefreshPropertiesOnUIThread moves raising to the dispatcher thread, and RefreshAllProperties
 * announces every public property found by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Reflection;

namespace Soap.MVVM
{
    /// <summary>
    /// Serializable, so derived models can be binary-serialized; the event and the flag are kept
    /// out of what gets written.
    /// </summary>
    [Serializable]
    [TelriLio.Fody.MethodCall(AttributeExclude = true)]
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        private bool _supressPropertyChangedEvent;
        /// <summary>
        /// field: NonSerialized keeps the event's subscribers out of binary serialization of the
        /// object.
        /// </summary>
        [field: NonSerialized] public event PropertyChangedEventHandler? PropertyChanged;
        
        /// <summary>
        /// JsonIgnore keeps the flag out of Json.NET output.
        /// </summary>
        [JsonIgnore]
        public bool SupressPropertyChangedEvent
        {
            get => _supressPropertyChangedEvent;
            set
            {
                if (_supressPropertyChangedEvent == value) return;
                _supressPropertyChangedEvent = value;
                // Turning suppression on makes this call silent, because RefreshProperty already
                // sees the new value. Turning it off raises the event for the flag itself.
                RefreshProperty(nameof(SupressPropertyChangedEvent));
            }
        }
       

        /// <summary>
        /// Manually trigger PropertyChange event
        /// </summary>
        /// <param name="propertyName"></param>
        public void RefreshProperty([CallerMemberName] string? propertyName = null)
        {            
            // When a setter calls this without an argument, CallerMemberName fills in the setter's
            // property name.
            if(!(this.SupressPropertyChangedEvent)) PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// The other names the view models and conditions use for RefreshProperty; all of them
        /// honour SupressPropertyChangedEvent.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        /// <summary>
        /// A null argument gives an event with a null name, which WPF bindings read as "all
        /// properties changed".
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e) => RefreshProperty(e?.PropertyName);
        public void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => RefreshProperty(GetName(property));
        public void RaisePropertyChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void Notify([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);

        /// <summary>Raises each named property in turn.</summary>
        public void OnPropertyChanged(string propertyName, string otherPropertyName, params string[] morePropertyNames) => RefreshProperties(propertyName, otherPropertyName, morePropertyNames);
        public void RaisePropertyChanged(string propertyName, string otherPropertyName, params string[] morePropertyNames) => RefreshProperties(propertyName, otherPropertyName, morePropertyNames);

        private void RefreshProperties(string propertyName, string otherPropertyName, string[] morePropertyNames)
        {
            RefreshProperty(propertyName);
            RefreshProperty(otherPropertyName);
            // A null params array is treated as empty, so only the first two names are raised.
            foreach (var name in morePropertyNames ?? Array.Empty<string>())
                RefreshProperty(name);
        }
        public void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => RefreshProperty(GetName(property));
        public void NotifyPropertyChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void NotifyPropertyChanged(PropertyChangedEventArgs e) => RefreshProperty(e?.PropertyName);
        public void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => RefreshProperty(GetName(property));
        public void NotifyPropChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void SendPropertyChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void DoNotify([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void NotifyChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void RaiseOnPropertyChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        /// <summary>
        /// Despite sharing its name with the storing overload below, this overload only raises the
        /// event and stores nothing.
        /// </summary>
        public void RaiseAndSetIfChanged([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void OnVisualTreeReceived([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void OnPropertyToTransitive([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void OnParameterChange([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void AddChangedState([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void OnPropertyChange([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void RefreshProperty<T>(System.Linq.Expressions.Expression<Func<T>> property) => RefreshProperty(GetName(property));
        public void PersistSettings([CallerMemberName] string? propertyName = null) => RefreshProperty(propertyName);
        public void NotifyOfPropertyChange<T>(System.Linq.Expressions.Expression<Func<T>> property) => RefreshProperty(GetName(property));
        public void RefreshCommandProperties<T>(System.Linq.Expressions.Expression<Func<T>> property) => RefreshProperty(GetName(property));

        /// <summary>
        /// Stores the value and runs onChanged, which raises the notifications itself; false and
        /// nothing run when the values are equal.
        /// </summary>
        protected bool RaiseAndSetIfChanged<T>(ref T storage, T value, Action onChanged)
        {
            // EqualityComparer.Default handles nulls and uses the type's own Equals. An equal
            // value returns false, and onChanged does not run.
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            onChanged?.Invoke();
            return true;
        }

        /// <summary>
        /// Raises the notifications on the UI thread, for models changed from a worker thread.
        /// </summary>
        public void RefreshPropertiesOnUIThread(params string[] propertyNames)
        {
            var dispatcher = Soap.Utils.UIUtils.UIDispatcher;
            // With no dispatcher, or when the caller is already on its thread, events are raised
            // synchronously. Otherwise they are queued with InvokeAsync, and this returns before
            // they fire.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                foreach (var propertyName in propertyNames) RefreshProperty(propertyName);
                return;
            }

            dispatcher.InvokeAsync(() =>
            {
                foreach (var propertyName in propertyNames) RefreshProperty(propertyName);
            });
        }

        /// <summary>
        /// () =&gt; Name gives "Name" and () =&gt; Name.Length gives "Length". A body that is not a
        /// member access, such as a method call, gives null.
        /// </summary>
        private static string? GetName<T>(System.Linq.Expressions.Expression<Func<T>> property) => (property?.Body as System.Linq.Expressions.MemberExpression)?.Member.Name;

        /// <summary>
        /// onChanged runs before the event, so anything it updates is already current when handlers
        /// read it. Overrides can change this order.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action? onChanged=null, [CallerMemberName]string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            if(onChanged != null) onChanged();
            this.RefreshProperty(propertyName);
            return true;
        }

        /// <summary>
        /// Refresh all properties
        /// </summary>
        public void RefreshAllProperties()
        {
            if (this.SupressPropertyChangedEvent) return;

            // GetType is the runtime type, so this includes the properties of derived types,
            // static public ones, and SupressPropertyChangedEvent itself.
            foreach (var prop in this.GetType().GetProperties())
            {
                RefreshProperty(prop.Name);
            }
        }
    }
}
