using Newtonsoft.Json;
using static Soap.CustomControls.EditableComboBox;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using System;

namespace MelreNix.NestedCondition.Condition
{
    /// <summary>
    /// One checkable choice in a fixed list. Id is the stored key, and Name is what the user sees.
    /// </summary>
    [Serializable]
    public class MultiChoiceConditionData : NotifyPropertyBase, IDisplayObject
    {
        bool hasChecked;
        long id;
        string name;

        public long Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                NotifyPropChanged(nameof(Id));
            }
        }

        public bool HasChecked
        {
            get { return hasChecked; }
            set
            {
                if (hasChecked == value)
                    return;
                hasChecked = value;
                NotifyPropChanged(nameof(HasChecked));
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // Renaming that differs only in letter case is ignored, so the display properties
                // are not refreshed.
                if (string.Equals(name, value, StringComparison.OrdinalIgnoreCase))
                    return;
                name = value;
                // DisplayText and DisplayTextOrderValue both derive from Name, so both are
                // re-notified when Name changes.
                NotifyPropChanged(nameof(DisplayText));
                NotifyPropChanged(nameof(DisplayTextOrderValue));
                NotifyPropChanged(nameof(Name));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public string DisplayText => Name;

        /// <summary>
        /// This string must return something that always has a fixed sort order value. In this case, it is direct name of the object. For future usage in case there is local/ central things to consider.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public string DisplayTextOrderValue => Name;

        /// <summary>
        /// Matches only a string that parses as an int and equals Id, e.g. "42" matches Id 42.
        /// Non-string values and non-numeric text never match.
        /// </summary>
        public bool MatchByValue(object value) => value is string text && int.TryParse(text, out int intValue) && intValue == Id;
    }
}
