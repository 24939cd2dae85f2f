/*
 * Base for view models that expose a wrapped model's properties through reflection. A derived
 * property's accessors call GetValue and SetValue, and the caller's member name selects the public
 * model property with the same name.
 */
using System.Runtime.CompilerServices;


namespace Soap.MVVM
{
    public class ModelWrapper<T> : NotifyPropertyBase
    {
        protected readonly T _model;
        public ModelWrapper(T model)
        {
            _model = model;
        }
        public T Model => _model;

        protected TValue? GetValue<TValue>([CallerMemberName] string? propertyName = null)
        {
            return (TValue)_model.GetType().GetProperty(propertyName).GetValue(_model);
        }
        protected void SetValue<TValue>(TValue value, [CallerMemberName] string? propertyName = null)
        {
            var propertyInfo = _model.GetType().GetProperty(propertyName);
            // An unchanged value returns early, so RefreshProperty fires only when the model value
            // really changes.
            if (object.Equals((TValue)propertyInfo.GetValue(_model), value)) return;
            {
                propertyInfo.SetValue(_model, value);
            }
            RefreshProperty(propertyName);
        }
    }
}
