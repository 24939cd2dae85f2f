using Soap.MVVM;

namespace Soap.CustomControls
{
    /// <summary>
    /// Pairs the company's value (Old) with the value being edited (New), so
    /// CompareHolderToBoolConverter can show what differs; CompareHolderForRules does the same for
    /// rules.
    /// </summary>
    public class CompareHolder<T> : NotifyPropertyBase
    {
        public CompareHolder(T oldObject, T newObject, bool isForCompanySettings = false, bool isForCommandOverride = false)
        {
            Old = oldObject;
            New = newObject;
            IsForCompanySettings = isForCompanySettings;
            // A pair with no old value but a new one counts as new.
            IsNewCommand = Old == null && New != null;
            IsForCommandOverride = isForCommandOverride;
        }

        public T Old { get; }

        public T New { get; }

        /// <summary>
        /// Set when the company's own settings are edited, so there is nothing to compare with.
        /// </summary>
        public bool IsForCompanySettings { get; }

        public bool IsNewCommand { get; }

        public bool IsForCommandOverride { get; }
    }
}
