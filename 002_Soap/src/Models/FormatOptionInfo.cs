/*
 * Carries the number-formatting choices for a value: plain switches and a rounding method, three
 * identifier strings, and nullable settings for rounding, accuracy and several tri-state flags.
 * Every setter returns early when the new value matches the stored one; otherwise it stores the
 * value and calls RaisePropertyChanged with that property's name, so bindings see only real
 * changes. The three string setters compare ignoring case under the current culture, while the
 * numeric and flag setters compare exactly. The parameterized constructor fills only the nullable
 * and string members, leaving RoundingMethod and every Enable flag at 0 or false.
 */
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.MVVM;
using Soap.Utils;
using System;

namespace Soap.Models
{
    /// <summary>
    /// This class contains actual fields
    /// </summary>
    [Serializable]
    public class FormatOptionInfo : NotifyPropertyBase
    {
        /// <summary>
        /// A plain int, unlike Rounding, so it cannot express "no value" and starts at 0.
        /// </summary>
        private int roundingMethod;
        /// <summary>
        /// The Enable fields are non-nullable bools that start false, and neither constructor sets
        /// any of them.
        /// </summary>
        private bool enableUnit;
        private bool enableRounding;
        private bool enableRoundingIncrement;
        private bool enableSymbol;
        private bool enableSuppressTrailingZero;
        private bool enableSuppressLeadingZero;
        private bool enableUsePlusPrefix;
        private bool enableUseDigitGrouping;
        private bool enableSuppressSpace;
        /// <summary>
        /// The three string fields keep the casing that was stored first, because their setters
        /// ignore changes that differ only in case.
        /// </summary>
        private string specTypeIdStringValue;
        private string unitTypeIdString;
        private string symbolTypeIdString;
        /// <summary>
        /// The nullable fields hold null until assigned, so their setters can tell null apart from
        /// 0 or false.
        /// </summary>
        private int? rounding;
        private double? accuracy;
        private bool? useDefault;
        private bool? suppressTrailingZero;
        private bool? suppressLeadingZero;
        private bool? usePlusPrefix;
        private bool? useDigitGrouping;
        private bool? suppressSpace;

        /// <summary>
        /// Set only through this setter; neither constructor touches it, so a new instance reports
        /// 0.
        /// </summary>
        public int RoundingMethod
        {
            get { return roundingMethod; }
            set
            {
                if (roundingMethod == value)
                    return;
                roundingMethod = value;
                RaisePropertyChanged(nameof(RoundingMethod));
            }
        }

        /// <summary>
        /// Like every Enable setter, it follows compare, store, notify; assigning true when the
        /// flag is already true does nothing.
        /// </summary>
        public bool EnableUnit
        {
            get { return enableUnit; }
            set
            {
                if (enableUnit == value)
                    return;
                enableUnit = value;
                RaisePropertyChanged(nameof(EnableUnit));
            }
        }

        public bool EnableRounding
        {
            get { return enableRounding; }
            set
            {
                if (enableRounding == value)
                    return;
                enableRounding = value;
                RaisePropertyChanged(nameof(EnableRounding));
            }
        }

        /// <summary>
        /// Independent of EnableRounding: the shown code keeps no link between the two flags, so
        /// either can be true while the other is false.
        /// </summary>
        public bool EnableRoundingIncrement
        {
            get { return enableRoundingIncrement; }
            set
            {
                if (enableRoundingIncrement == value)
                    return;
                enableRoundingIncrement = value;
                RaisePropertyChanged(nameof(EnableRoundingIncrement));
            }
        }

        public bool EnableSymbol
        {
            get { return enableSymbol; }
            set
            {
                if (enableSymbol == value)
                    return;
                enableSymbol = value;
                RaisePropertyChanged(nameof(EnableSymbol));
            }
        }

        public bool EnableSuppressTrailingZero
        {
            get { return enableSuppressTrailingZero; }
            set
            {
                if (enableSuppressTrailingZero == value)
                    return;
                enableSuppressTrailingZero = value;
                RaisePropertyChanged(nameof(EnableSuppressTrailingZero));
            }
        }

        public bool EnableSuppressLeadingZero
        {
            get { return enableSuppressLeadingZero; }
            set
            {
                if (enableSuppressLeadingZero == value)
                    return;
                enableSuppressLeadingZero = value;
                RaisePropertyChanged(nameof(EnableSuppressLeadingZero));
            }
        }

        public bool EnableUsePlusPrefix
        {
            get { return enableUsePlusPrefix; }
            set
            {
                if (enableUsePlusPrefix == value)
                    return;
                enableUsePlusPrefix = value;
                RaisePropertyChanged(nameof(EnableUsePlusPrefix));
            }
        }

        public bool EnableUseDigitGrouping
        {
            get { return enableUseDigitGrouping; }
            set
            {
                if (enableUseDigitGrouping == value)
                    return;
                enableUseDigitGrouping = value;
                RaisePropertyChanged(nameof(EnableUseDigitGrouping));
            }
        }

        public bool EnableSuppressSpace
        {
            get { return enableSuppressSpace; }
            set
            {
                if (enableSuppressSpace == value)
                    return;
                enableSuppressSpace = value;
                RaisePropertyChanged(nameof(EnableSuppressSpace));
            }
        }

        #region .ctor

        /// <summary>
        /// new FormatOptionInfo() binds here rather than to the all-optional constructor, because
        /// C# prefers the overload that needs no default values.
        /// </summary>
        public FormatOptionInfo() { }

        /// <summary>
        /// Assigns through the property setters, so the equality rules apply. On a fresh instance,
        /// every null argument matches the null field and raises no notification.
        /// </summary>
        public FormatOptionInfo(string specTypeIdStringValue = null,
            string unitTypeIdString = null,
            string symbolTypeIdString = null,
            int? rounding = null,
            double? accuracy = null,
            bool? useDefault = null,
            bool? suppressTrailingZero = null,
            bool? suppressLeadingZero = null,
            bool? usePlusPrefix = null,
            bool? useDigitGrouping = null,
            bool? suppressSpace = null)
        {
            SpecTypeIdStringValue = specTypeIdStringValue;
            UnitTypeIdString = unitTypeIdString;
            SymbolTypeIdString = symbolTypeIdString;
            Rounding = rounding;
            Accuracy = accuracy;
            UseDefault = useDefault;
            SuppressTrailingZero = suppressTrailingZero;
            SuppressLeadingZero = suppressLeadingZero;
            UsePlusPrefix = usePlusPrefix;
            UseDigitGrouping = useDigitGrouping;
            SuppressSpace = suppressSpace;
        }

        #endregion

        #region ItemSource related

        /// <summary>
        /// spec type string value
        ///
        /// </summary>
        [JsonProperty(PropertyName = "SpecTypeIdStringValue")]
        public string SpecTypeIdStringValue
        {
            get { return specTypeIdStringValue; }
            set
            {
                // CurrentCultureIgnoreCase: with "abc" stored, assigning "ABC" returns here, the
                // field keeps "abc" and no notification is raised. Null and the empty string
                // differ, so swapping one for the other is stored.
                if (string.Equals(specTypeIdStringValue, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                specTypeIdStringValue = value;
                RaisePropertyChanged(nameof(SpecTypeIdStringValue));
            }
        }

        /// <summary>
        /// unit type id string
        ///
        /// </summary>
        [JsonProperty(PropertyName = "UnitTypeIdString")]
        public string UnitTypeIdString
        {
            get { return unitTypeIdString; }
            set
            {
                // Same case-insensitive rule. The outcome can depend on the thread's current
                // culture, because that culture's casing rules drive the comparison.
                if (string.Equals(unitTypeIdString, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                unitTypeIdString = value;
                RaisePropertyChanged(nameof(UnitTypeIdString));
            }
        }

        /// <summary>
        /// symbol type id string
        ///
        /// </summary>
        [JsonProperty(PropertyName = "SymbolTypeIdString")]
        public string SymbolTypeIdString
        {
            get { return symbolTypeIdString; }
            set
            {
                // As with the other identifier strings, null to null returns early, while null to
                // any text is stored and notified.
                if (string.Equals(symbolTypeIdString, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                symbolTypeIdString = value;
                RaisePropertyChanged(nameof(SymbolTypeIdString));
            }
        }

        /// <summary>
        /// Rounding
        ///
        /// </summary>
        [JsonProperty(PropertyName = "Rounding")]
        public int? Rounding
        {
            get { return rounding; }
            set
            {
                // Equals compares boxed int? values, so null versus 0 counts as a change and
                // raises a notification.
                if (Equals(rounding, value))
                    return;
                rounding = value;
                RaisePropertyChanged(nameof(Rounding));
            }
        }

        /// <summary>
        /// Accuracy
        ///
        /// </summary>
        [JsonProperty(PropertyName = "Accuracy")]
        public double? Accuracy
        {
            get { return accuracy; }
            set
            {
                // Exact comparison of doubles: 0.1 + 0.2 differs from 0.3 in binary, so assigning
                // one after the other is a change. Two NaN values compare equal, so the second NaN
                // is ignored.
                if (Equals(accuracy, value))
                    return;
                accuracy = value;
                RaisePropertyChanged(nameof(Accuracy));
            }
        }

        /// <summary>
        /// Use Default
        ///
        /// </summary>
        [JsonProperty(PropertyName = "UseDefault")]
        public bool? UseDefault
        {
            get { return useDefault; }
            set
            {
                // bool.Equals with two arguments is the static object.Equals. Null, true and false
                // are three distinct states, and moving between any two of them notifies.
                if (bool.Equals(useDefault, value))
                    return;
                useDefault = value;
                RaisePropertyChanged(nameof(UseDefault));
            }
        }

        /// <summary>
        /// Supress Trailing Zero
        ///
        /// </summary>
        [JsonProperty(PropertyName = "SuppressTrailingZero")]
        public bool? SuppressTrailingZero
        {
            get { return suppressTrailingZero; }
            set
            {
                // Same three-state rule as UseDefault: clearing the value back to null counts as a
                // change.
                if (bool.Equals(suppressTrailingZero, value))
                    return;
                suppressTrailingZero = value;
                RaisePropertyChanged(nameof(SuppressTrailingZero));
            }
        }

        /// <summary>
        /// Suppress Leading Zero
        ///
        /// </summary>
        [JsonProperty(PropertyName = "SuppressLeadingZero")]
        public bool? SuppressLeadingZero
        {
            get { return suppressLeadingZero; }
            set
            {
                // Setting false over null notifies even though both may read as "off" to a caller
                // that treats null as false.
                if (bool.Equals(suppressLeadingZero, value))
                    return;
                suppressLeadingZero = value;
                RaisePropertyChanged(nameof(SuppressLeadingZero));
            }
        }

        /// <summary>
        /// Use Plus Prefix
        ///
        /// </summary>
        [JsonProperty(PropertyName = "UsePlusPrefix")]
        public bool? UsePlusPrefix
        {
            get { return usePlusPrefix; }
            set
            {
                if (bool.Equals(usePlusPrefix, value))
                    return;
                usePlusPrefix = value;
                RaisePropertyChanged(nameof(UsePlusPrefix));
            }
        }

        /// <summary>
        /// Use Digit Groupping
        ///
        /// </summary>
        [JsonProperty(PropertyName = "UseDigitGrouping")]
        public bool? UseDigitGrouping
        {
            get { return useDigitGrouping; }
            set
            {
                // Null here and false in EnableUseDigitGrouping are separate members; changing one
                // never updates the other.
                if (bool.Equals(useDigitGrouping, value))
                    return;
                useDigitGrouping = value;
                RaisePropertyChanged(nameof(UseDigitGrouping));
            }
        }

        /// <summary>
        /// Suppress Space
        ///
        /// </summary>
        [JsonProperty(PropertyName = "SuppressSpace")]
        public bool? SuppressSpace
        {
            get { return suppressSpace; }
            set
            {
                if (bool.Equals(suppressSpace, value))
                    return;
                suppressSpace = value;
                // Notification happens after the field is stored, so a handler that reads
                // SuppressSpace sees the new value.
                RaisePropertyChanged(nameof(SuppressSpace));

            }
        }
        #endregion
    }
}
