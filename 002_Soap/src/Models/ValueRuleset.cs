/*
 * Holds a named list of string rules that a value must all satisfy, plus the validation used while
 * editing it. Name reads and writes the serialized Nm, and the Nm and Rules setters also notify
 * the properties derived from them. IsInValidState combines IsNameValid, which rejects a clashing
 * name and sets ErrorMessage, with checks on the name and rules.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.Models
{
    [Serializable]
    public class ValueRuleset : NotifyPropertyBase
    {

        public string Name
        {
            get => Nm;
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal)) return;
                Nm = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Each read copies Rules into a new collection, so adding to it leaves Rules unchanged.
        /// </summary>
        public ObservableCollection<StringRule> ObservableRules => new(Rules);

        private string _errorMessage;
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal)) return;
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public static ValueRuleset Create()
        {
            return new ValueRuleset
            {
                Rules = new List<StringRule>{StringRule.CreateRule()}
            };
        }

        /// <summary>
        /// Null Rules fails, but an empty list passes because All over no items is true.
        /// </summary>
        public bool EvaluateRuleset(string inputValue)
        {
            var rules = Rules;
            if (rules is null) return false;
            return rules.All(x => x.EvaluateRule(inputValue));
        }
        public bool IsNameValid(FamilyLibrarySettings librarySettings, string originalNameForEditing)
        {
            // The ruleset's own name before editing is left out so it cannot clash with itself;
            // null settings or PathRuleset count as no clash. Matching is ordinal and
            // case-sensitive.
            var namesList = librarySettings?.PathRuleset?.Where(x => !string.Equals(x.Name, originalNameForEditing)).Select(x => x.Name).ToList();
            if (namesList?.Any(x => string.Equals(x, Name)) ?? false)
            {
                ErrorMessage = "The rule name already exists";
                return false;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        public bool IsInValidState(FamilyLibrarySettings librarySettings, string originalNameForEditing)
        {
            bool basicValidation = !string.IsNullOrEmpty(Name) && (Rules?.Any() ?? false) && (Rules?.All(x => x.IsInValidState) ?? false);

            // IsNameValid runs first on every call, so ErrorMessage is refreshed even when the
            // basic checks fail.
            return IsNameValid(librarySettings, originalNameForEditing) && basicValidation;
        }

        internal void AcquireValues(ValueRuleset copyOfSelectedRuleset)
        {
            if (copyOfSelectedRuleset is not null)
            {
                Name = copyOfSelectedRuleset.Name;
                // Takes the other ruleset's list object itself, so edits to that list show in
                // both.
                Rules = copyOfSelectedRuleset.Rules;
            }
        }

        public ValueRuleset()
        {
        }

        public ValueRuleset(string nm = null, IList<StringRule> rules = null)
        {
            Nm = nm;
            Rules = rules;
        }

        private string _nm;
        /// <summary>
        /// Serialized under the key Nm; setting it also notifies Name, which reads this value.
        /// </summary>
        [JsonProperty(PropertyName = "Nm")]
        public string Nm
        {
            get => _nm;
            set
            {
                if (string.Equals(_nm, value, StringComparison.Ordinal)) return;
                _nm = value;
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Nm));
            }
        }

        private IList<StringRule> _rules;
        [JsonProperty(PropertyName = "Rules")]
        public IList<StringRule> Rules
        {
            get => _rules;
            set
            {
                if (Equals(_rules, value)) return;
                _rules = value;
                OnPropertyChanged(nameof(ObservableRules));
                OnPropertyChanged(nameof(Rules));
            }
        }
    }
}
