/*
 * Holds the shared, bindable state of a rule. This covers which parts of the editor are shown, the
 * chosen operator and parameter, and the document the rule is bound to. Derived classes supply the
 * condition code and the rule value. Each setter returns early when the new value equals the
 * current one, and otherwise raises a property change through NotifyPropertyBase, so bound views
 * refresh only on real changes. The four Show flags feed the computed IsSpecialRule and
 * IsParameterRule, which is why their setters also announce those two names. Every property
 * carries JsonIgnore, so a rule's JSON content comes only from members of derived classes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using static Soap.CustomControls.EditableComboBox;
using Soap.MVVM;
using Soap.WorksetManager;
using Soap.Mapping;

namespace Soap.Models
{
    [Serializable]
    public abstract class BaseRule : NotifyPropertyBase
    {
        #region Fields

        /// <summary>
        /// Typed as object and marked NonSerialized, so binary serialization leaves the document
        /// out; the setter compares with Equals before storing.
        /// </summary>
        [NonSerialized] private object _revitDocument;
        private bool _isHeaderVisible;
        private bool _showAddButton;

        /// <summary>
        /// Replacing the list raises ConditionOperators, but adding items to the same list does
        /// not, because the setter reacts only when Equals reports a different value, which for
        /// list types without their own Equals means a different instance.
        /// </summary>
        private IList<DropDownItem> _conditionOperators;
        private DropDownItem _selectedOperator;
        private bool _showParameterType;
        private bool _showParameterName;
        private bool _showOperator;
        private bool _showValue;
        private GuardianParameter _parameter;

        private bool _resetValues;
        #endregion

        #region Properties

        /// <summary>
        /// Supplied by each derived rule; null means no condition type, which RuleConditionTypeEnum
        /// turns into ConditionType.None.
        /// </summary>
        [JsonIgnore]
        public abstract int? ConditionTypeCode { get; }

        /// <summary>
        /// Returned as object so each derived rule can hold a value of its own type.
        /// </summary>
        [JsonIgnore]
        public abstract object RuleValue { get; }

        [JsonIgnore]
        public object RevitDocument
        {
            get => _revitDocument;
            set
            {
                if (Equals(_revitDocument, value))
                {
                    return;
                }
                _revitDocument = value;
                RaisePropertyChanged(nameof(RevitDocument));
            }
        }

        [JsonIgnore]
        public bool IsHeaderVisible
        {
            get => _isHeaderVisible;
            set
            {
                if (_isHeaderVisible == value)
                {
                    return;
                }
                _isHeaderVisible = value;
                RaisePropertyChanged(nameof(IsHeaderVisible));
            }
        }

        [JsonIgnore]
        public bool ShowAddButton
        {
            get => _showAddButton;
            set
            {
                if (_showAddButton == value)
                {
                    return;
                }
                _showAddButton = value;
                RaisePropertyChanged(nameof(ShowAddButton));
            }
        }

        [JsonIgnore]
        public IList<DropDownItem> ConditionOperators
        {
            get => _conditionOperators;
            set
            {
                if (Equals(_conditionOperators, value))
                {
                    return;
                }
                _conditionOperators = value;
                RaisePropertyChanged(nameof(ConditionOperators));
            }
        }

        /// <summary>
        /// Virtual so a derived rule can extend the setter; the base version stores the item and
        /// notifies only when it differs by Equals.
        /// </summary>
        [JsonIgnore]
        public virtual DropDownItem SelectedOperator
        {
            get => _selectedOperator;
            set
            {
                if (Equals(_selectedOperator, value))
                {
                    return;
                }
                _selectedOperator = value;
                RaisePropertyChanged(nameof(SelectedOperator));
            }
        }

        [JsonIgnore]
        public ConditionType RuleConditionTypeEnum
        {
            // Casts the nullable code to ConditionType, so null gives None; a number with no named
            // member still casts without error and yields an unnamed enum value.
            get
            {
                if (ConditionTypeCode is { } value)
                {
                    return (ConditionType)value;
                }
                return ConditionType.None;
            }
        }

        [JsonIgnore]
        public bool ShowParameterType
        {
            get => _showParameterType;
            set
            {
                if (_showParameterType == value)
                {
                    return;
                }
                _showParameterType = value;
                // Announces the two computed rule kinds before the flag itself, because both read
                // this flag and have no setter of their own to raise a change; the other three
                // Show setters do the same.
                RaisePropertyChanged(nameof(IsSpecialRule));
                RaisePropertyChanged(nameof(IsParameterRule));
                RaisePropertyChanged(nameof(ShowParameterType));
            }
        }

        [JsonIgnore]
        public bool ShowParameterName
        {
            get => _showParameterName;
            set
            {
                if (_showParameterName == value)
                {
                    return;
                }
                _showParameterName = value;
                RaisePropertyChanged(nameof(IsSpecialRule));
                RaisePropertyChanged(nameof(IsParameterRule));
                RaisePropertyChanged(nameof(ShowParameterName));
            }
        }

        [JsonIgnore]
        public bool ShowOperator
        {
            get => _showOperator;
            set
            {
                if (_showOperator == value)
                {
                    return;
                }
                _showOperator = value;
                RaisePropertyChanged(nameof(IsSpecialRule));
                RaisePropertyChanged(nameof(IsParameterRule));
                RaisePropertyChanged(nameof(ShowOperator));
            }
        }

        [JsonIgnore]
        public bool ShowValue
        {
            get => _showValue;
            set
            {
                if (_showValue == value)
                {
                    return;
                }
                _showValue = value;
                RaisePropertyChanged(nameof(IsSpecialRule));
                RaisePropertyChanged(nameof(IsParameterRule));
                RaisePropertyChanged(nameof(ShowValue));
            }
        }

        /// <summary>
        /// True only for the mix type hidden, name hidden, operator shown, value shown; it can
        /// never be true together with IsParameterRule, since the two need opposite
        /// ShowParameterType.
        /// </summary>
        [JsonIgnore]
        public bool IsSpecialRule => !ShowParameterType && !ShowParameterName && ShowOperator && ShowValue;

        /// <summary>
        /// True only when all four Show flags are set; any other mix, such as operator alone, makes
        /// both rule kinds false.
        /// </summary>
        [JsonIgnore]
        public bool IsParameterRule => ShowParameterType && ShowParameterName && ShowOperator && ShowValue;

        [JsonIgnore]
        public GuardianParameter Parameter
        {
            get => _parameter;
            set
            {
                if (Equals(_parameter, value))
                {
                    return;
                }
                _parameter = value;
                RaisePropertyChanged(nameof(Parameter));
            }
        }

        [JsonIgnore]
        public bool ResetValues
        {
            get => _resetValues;
            set
            {
                if (_resetValues == value)
                {
                    return;
                }
                _resetValues = value;
                RaisePropertyChanged(nameof(ResetValues));
            }
        }
        #endregion
    }
}
