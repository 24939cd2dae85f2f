using System;
using System.ComponentModel;
using System.Xml.Serialization;


namespace Soap.MVVM.ValueContainers
{
    /// <summary>
    /// Base class for value container view models.
    /// Upon any of the properties of an associated event changing, 
    /// this container is marked as modified. 
    /// Also includes validation.
    /// </summary>
    [Serializable()]
    public abstract class ValueContainerBase : NotifyPropertyBase
    {
        protected ValueContainerBase()
        {

        }

        /// <summary>
        /// Not serialized. A formatter that skips constructors leaves this false instead of the
        /// initializer's true.
        /// </summary>
        [NonSerialized]
        private bool _IsValid = true;

        public static readonly string IsChangedPropertyName = "IsChanged";
        /// <summary>
        /// If true, this container has changes
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // True if the stored flag is set or HasChanges reports changes.
                return isChanged || HasChanges();
            }
            set
            {
                if (isChanged == value) return;
                isChanged = value;

                this.RefreshProperty(IsChangedPropertyName);

            }
        }

        bool isChanged;
        /// <summary>
        /// Return true if any changes exist
        /// Updates always set IsChanged, so this can be used to optimize saving records
        /// </summary>
        /// <returns></returns>
        public abstract bool HasChanges();

        /// <summary>
        /// Manually call to refresh IsChanged, IsValid and ValidationMessage
        /// </summary>
        public void NotifyValueContainerChanged()
        {
            // Only raises notifications. Bindings that read IsChanged again call HasChanges.
            this.RefreshProperty(IsChangedPropertyName);
            this.RefreshProperty(IsValidPropertyName);
            this.RefreshProperty(nameof(ValidationMessage));
        }

        public static readonly string IsValidPropertyName = "IsValid";
        /// <summary>
        /// True if data in the container is valid.  False if validation has failed
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return _IsValid;
            }
            set
            {
                if (_IsValid == value) return;
                _IsValid = value;
                // A change in validity sets the changed flag and raises IsChanged, so a validation
                // result alone can mark the container for saving.
                this.IsChanged = true;
                RefreshProperty(nameof(IsValid));
            }
        }
        /// <summary>
        /// Message if validation does not pass, or null if validation passes
        /// </summary>
        [NonSerialized]
        string validationMessage;
        public string ValidationMessage
        {
            get { return validationMessage; }
            set
            {
                // Ordinal comparison, so a message that differs only in letter case still counts
                // as a change.
                if (string.Equals(validationMessage, value, StringComparison.Ordinal))
                    return;
                validationMessage = value;
                this.IsChanged = true;
                RefreshProperty(nameof(ValidationMessage));
            }
        }

        /// <summary>
        /// Call the validation engine to determine if the container is valid, and set IsValid and ValidationMessage appropriately
        /// </summary>
        public virtual void Validate()
        {

        }

        /// <summary>
        /// Triggers the ValueContainerBase to IsChanged to signal the event to be saved to even if no changes is made.
        /// </summary>
        public virtual void SetFlagToInvalid(string errorMessage)
        {
            // IsValid is set before the message, and each raises its own notification.
            IsValid = false;
            ValidationMessage = errorMessage;
        }

        public virtual void SetFlagToValid()
        {
            IsValid = true;
            // A null message means validation passed.
            ValidationMessage = null;
        }

        /// <summary>
        /// True if obj1 and obj2 have the same value, OR if they are both null.  This impl calls the instance method Match.  
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        public static bool MatchByOriginalValue(ValueContainerBase one, ValueContainerBase two)
        {

            // Two nulls match, and null never matches a non-null container. Otherwise the first
            // container's override decides, and the base version throws.
            if (one != null)
            {
                return one.MatchByOriginalValue(two);
            }
            //reached only if the first is null
            return (two == null);
        }

        /// <summary>
        /// Returns true if the values of the all properties of this VCB match another VCB.  Derived types should override this.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual bool MatchByOriginalValue(ValueContainerBase other)
        {
            // The static MatchByOriginalValue reaches this whenever its first argument is
            // non-null, so derived types compared that way must override it.
            throw new NotImplementedException("MatchByOriginalValue() not implemented by derived type");
        }
        /// <summary>
        /// True if obj1 and obj2 have the same new value, OR if they are both null.  This impl calls the instance method Match.  
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        public static bool MatchByNewValue(ValueContainerBase one, ValueContainerBase two)
        {

            // Same null rules as MatchByOriginalValue, applied to the new values.
            if (one != null)
            {
                return one.MatchByNewValue(two);
            }
            //reached only if the first is null
            return (two == null);
        }

        /// <summary>
        /// Returns true if the values of the all properties of this VCB match another VCB.  Derived types should override this.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual bool MatchByNewValue(ValueContainerBase other)
        {
            // The static MatchByNewValue reaches this whenever its first argument is non-null, so
            // derived types compared that way must override it.
            throw new NotImplementedException("MatchByNewValue() not implemented by derived type");
        }


        /// <summary>
        /// A null handler falls back to AnyProperty_PropertyChanged. Removal matches on target and
        /// method, so pass the same handler that was used to register.
        /// </summary>
        protected void UnregisterPropertyChanged(INotifyPropertyChanged obj, PropertyChangedEventHandler handler)
        {
            if (obj != null)
            {
                if (handler == null) handler = new PropertyChangedEventHandler(AnyProperty_PropertyChanged);

                obj.PropertyChanged -= handler;
            }
        }

        protected void RegisterPropertyChanged(INotifyPropertyChanged obj, PropertyChangedEventHandler handler)
        {
            if (obj != null)
            {
                if (handler == null) handler = new PropertyChangedEventHandler(AnyProperty_PropertyChanged);

                obj.PropertyChanged += handler;
            }
        }

        /// <summary>
        /// Called whenever a property changes.  Derived types should override this for business object validation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void AnyProperty_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Any property change on a registered object raises IsChanged, IsValid and
            // ValidationMessage on this container.
            this.NotifyValueContainerChanged();
        }
        /// <summary>
        /// Sets a VCB property value, registering and unregistering for property changes and updating bindings
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="field"></param>
        /// <param name="newValue"></param>
        /// <param name="handler"></param>
        /// <param name="registerForPropertyChanged"></param>
        /// <param name="refreshProperty"></param>
        protected void SetPropertyValue<T>(string propertyName, ref T field, T newValue, PropertyChangedEventHandler handler = null, bool registerForPropertyChanged = true, bool refreshProperty = true) where T : INotifyPropertyChanged
        {
            // The old value is unsubscribed before the field is replaced and the new one
            // subscribed after, so only the current value forwards changes. Null values are
            // skipped. There is no equality check, so the same value is subscribed again and
            // notified again.
            if (registerForPropertyChanged)
                UnregisterPropertyChanged(field, handler);
            field = newValue;
            if (registerForPropertyChanged)
                RegisterPropertyChanged(field, handler);
            if (refreshProperty)
                RefreshProperty(propertyName);
        }

    }
}
