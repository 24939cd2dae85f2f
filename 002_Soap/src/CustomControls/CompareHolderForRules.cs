/*
 * Pairs an old and a new IOrderableRule for side-by-side comparison, with flags for company
 * settings, a command override, and a newly added rule. When the new rule raises PropertyChanged,
 * the holder clears and restores its self-reference NewOldPair, so anything bound to that property
 * re-reads the whole pair. Each property setter skips equal values and raises change notification
 * only on a real change.
 */
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;
using System.ComponentModel;

namespace Soap.CustomControls
{
    public class CompareHolderForRules : NotifyPropertyBase
    {
        public CompareHolderForRules(IOrderableRule oldObject, IOrderableRule newOject, bool isForCompanySettings, bool isForCommandOverride = false)
        {
            Old = oldObject; New = newOject; IsForCompanySettings = isForCompanySettings;
            // A pair is new when there is no old rule but there is a new one; this is computed
            // only here, so later changes to Old or New do not update it.
            IsNewCommand = Old == null && New != null;
            IsForCommandOverride = isForCommandOverride;

            // Only a new rule deriving from NotifyPropertyBase is watched; changes on the old rule
            // are not observed.
            if (New as NotifyPropertyBase is NotifyPropertyBase notifyPropertyBase)
                notifyPropertyBase.PropertyChanged += NewOldPair_PropertyChanged;

            // Set last, so the pair is complete when bindings first read this self-reference.
            NewOldPair = this;
        }

        void NewOldPair_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Assigning this directly would be skipped by the setter's equality check, so going
            // through null forces two real changes; each step raises notification both from the
            // setter and from the explicit call.
            NewOldPair = null;
            RefreshProperty("NewOldPair");
            NewOldPair = this;
            RefreshProperty("NewOldPair");
        }

        CompareHolderForRules _newOldPair;
        public CompareHolderForRules NewOldPair
        {
            get => _newOldPair;
            set
            {
                if (Equals(_newOldPair, value))
                    return;
                _newOldPair = value;
                RefreshProperty(nameof(NewOldPair));
            }
        }

        bool _isForCompanySettings;
        public bool IsForCompanySettings
        {
            get => _isForCompanySettings;
            set
            {
                if (_isForCompanySettings == value)
                    return;
                _isForCompanySettings = value;
                RefreshProperty(nameof(IsForCompanySettings));
            }
        }

        bool _isNewCommand;
        public bool IsNewCommand
        {
            get => _isNewCommand;
            set
            {
                if (_isNewCommand == value)
                    return;
                _isNewCommand = value;
                RefreshProperty(nameof(IsNewCommand));
            }
        }

        bool _isForCommandOverride;
        public bool IsForCommandOverride
        {
            get => _isForCommandOverride;
            set
            {
                if (_isForCommandOverride == value)
                    return;
                _isForCommandOverride = value;
                RefreshProperty(nameof(IsForCommandOverride));
            }
        }

        IOrderableRule _old;
        public IOrderableRule Old
        {
            get => _old;
            set
            {
                if (Equals(_old, value))
                    return;
                _old = value;
                RefreshProperty(nameof(Old));
            }
        }


        IOrderableRule _new;
        public IOrderableRule New
        {
            get => _new;
            set
            {
                if (Equals(_new, value))
                    return;
                _new = value;
                RefreshProperty(nameof(New));
            }
        }
    }
}
