/*
 * Holds a category filter condition whose persisted state is a list of category id values, edited
 * through a list of checkable options. LoadCondition ticks options from the stored ids; the select
 * and deselect commands change ticks; FinalizeCondition writes the ticked ids back. The static
 * Evaluate tests one category id against that list for the chosen operator. Command, operator-list
 * and option state is not serialized, so LoadCondition restores it on each load.
 */
using Autodesk.Revit.DB;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Extensions;
using Soap.Models;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class CategoryCondition : SingleConditionBase
    {
        [field: NonSerialized] private ActionRelayCommand _selectAllCommand;
        [field: NonSerialized] private ActionRelayCommand _deSelectAllCommand;

        /// <summary>
        /// Placeholder captions that UpdateSelectedTextAndToolTip puts in SelectedText when several
        /// or no options are ticked.
        /// </summary>
        [JsonIgnore] private const string MultipleSelection = "<Multiple>";
        [JsonIgnore] private const string NoSelection = "<No Selection>";

        [JsonIgnore]
        [ComparerIgnore]
        public ActionRelayCommand SelectAllCommand {
            get => _selectAllCommand;
            set {
                if (Equals(_selectAllCommand, value)) return;
                _selectAllCommand = value;
                OnPropertyChanged(nameof(SelectAllCommand));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public ActionRelayCommand DeSelectAllCommand {
            get => _deSelectAllCommand;
            set {
                if (Equals(_deSelectAllCommand, value)) return;
                _deSelectAllCommand = value;
                OnPropertyChanged(nameof(DeSelectAllCommand));
            }
        }

        [field: NonSerialized]
        private List<ComparisonOperatorType> _comparisonOperators = ComparisonSets.CategoryComparisonOperators;

        /// <summary>
        /// The only state of this class that serialization keeps. It holds the category id values
        /// that the static Evaluate receives as its right-hand list.
        /// </summary>
        private List<long> _value = [];

        public CategoryCondition()
        {
            RegisterCommands();
        }

        private void RegisterCommands()
        {
            SelectAllCommand = new ActionRelayCommand(SelectAll);
            DeSelectAllCommand = new ActionRelayCommand(DeselectAll);
        }

        [field: NonSerialized] private string _selectedItemsCsv;

        [JsonIgnore]
        [ComparerIgnore]
        public string SelectedItemsCSV {
            get => _selectedItemsCsv;
            set {
                if (string.Equals(_selectedItemsCsv, value, StringComparison.Ordinal)) return;
                _selectedItemsCsv = value;
                OnPropertyChanged(nameof(SelectedItemsCSV));
            }
        }

        /// <summary>
        /// The getter always returns null. Setting a non-null value only raises a change
        /// notification and stores nothing; setting null does nothing.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public object SelectedCategoryItem {
            get => null;
            set {
                if (Equals(SelectedCategoryItem, value)) return;
                OnPropertyChanged(nameof(SelectedCategoryItem));
            }
        }

        [NonSerialized][JsonIgnore] private string _selectedText;

        [JsonIgnore]
        [ComparerIgnore]
        public string SelectedText {
            get => _selectedText;
            set {
                if (string.Equals(_selectedText, value, StringComparison.Ordinal)) return;
                _selectedText = value;
                OnPropertyChanged(nameof(SelectedText));
                RefreshProperty(nameof(SelectedText));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public List<ComparisonOperatorType> ComparisonOperators {
            get => _comparisonOperators;
            set {
                if (Equals(_comparisonOperators, value)) return;
                _comparisonOperators = value;
                OnPropertyChanged(nameof(ComparisonOperators));
            }
        }

        [NonSerialized] private ObservableCollection<MultiChoiceConditionData> _options;

        [JsonIgnore]
        [ComparerIgnore]
        public ObservableCollection<MultiChoiceConditionData> Options {
            get => _options;
            set {
                if (Equals(_options, value)) return;
                _options = value;
                OnPropertyChanged(nameof(Options));
            }
        }

        /// <summary>
        /// With Category_AnySelected, the result is true when some list entry matches lhs under a
        /// numeric-equal test, and false for a null list. Any other operator gives the inverse:
        /// true when no entry matches, and also true for a null or empty list. Example: lhs 5 and
        /// rhs [3, 5] give true for AnySelected and false otherwise; rhs [] gives false and true.
        /// </summary>
        public static bool Evaluate(long lhs, ComparisonOperatorType comparisonOperatorType, List<long> rhs)
        {
            if (comparisonOperatorType == ComparisonOperatorType.Category_AnySelected)
            {
                return rhs?.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x)) ?? false;
            }

            return !(rhs?.Any() ?? false) || !rhs.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x));
        }
        
        public void UpdateSelectedTextAndToolTip()
        {
            // A null Options leaves this null, so both Count comparisons below are false and the
            // no-selection branch runs.
            var checkedCategories = Options?.Where(x => x?.HasChecked ?? false);

            if (checkedCategories?.Count() == 1)
            {
                SelectedText = checkedCategories?.FirstOrDefault()?.Name;
                SelectedItemsCSV = SelectedText;
            }
            else if (checkedCategories?.Count() > 1)
            {
                SelectedText = MultipleSelection;
                // For example, ticking Walls and Doors gives the text "<Multiple>" and the CSV
                // "Walls, Doors".
                SelectedItemsCSV = string.Join(", ", checkedCategories.Select(x => x.Name));
            }
            else
            {
                SelectedText = NoSelection;
                SelectedItemsCSV = SelectedText;
            }

            RefreshProperty(nameof(SelectedText));
            RefreshProperty(nameof(SelectedItemsCSV));
        }

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            // Base loading runs first; the steps below rebuild state that serialization does not
            // keep.
            base.LoadCondition(designTimeContext);

            // The command fields are non-serialized. An instance restored without running its
            // constructor has null commands here.
            if (SelectAllCommand == null)
            {
                RegisterCommands();
            }

            if (Operator == ComparisonOperatorType.None)
            {
                Operator = ComparisonSets.CategoryComparisonOperators.FirstOrDefault();
            }
            
            // The operator list is reset on each load because its field is non-serialized.
            ComparisonOperators = ComparisonSets.CategoryComparisonOperators;

            if (Values == null)
            {
                Values = [];
            }

            // This only sets ticks for ids found in Values. Options whose ids are absent keep
            // whatever tick they already had.
            if (Options?.Any() ?? false)
            {
                foreach (var option in Options)
                {
                    if (Values.Any(x => x == option.Id))
                    {
                        option.HasChecked = true;
                    }
                }
            }
        }

        public override void FinalizeCondition()
        {
            base.FinalizeCondition();
            // Options is the editing surface and Values the stored result. Null Options gives an
            // empty list rather than null.
            Values = Options?.Where(x => x.HasChecked)?.Select(x => x.Id)?.ToList() ?? [];
        }

        [ComparerIgnore]
        public override bool ValidateCondition()
        {
            // Except with Category_AnyExcept, at least one option must be ticked. An empty list
            // under AnyExcept is valid because Evaluate then returns true for every id.
            if (Operator != ComparisonOperatorType.Category_AnyExcept)
            {
                return Options?.Any(x => x.HasChecked) ?? false;
            }

            return true;
        }

        /// <summary>
        /// SelectAll and DeselectAll only change ticks. They do not refresh SelectedText or
        /// SelectedItemsCSV.
        /// </summary>
        private void SelectAll()
        {
            if (Options?.Any() ?? false)
            {
                foreach (var item in Options)
                {
                    item.HasChecked = true;
                }
            }
        }

        private void DeselectAll()
        {
            if (Options?.Any() ?? false)
            {
                foreach (var item in Options)
                {
                    item.HasChecked = false;
                }
            }
        }

        /// <summary>
        /// A given family takes precedence over the element. A missing category or id yields 0.
        /// </summary>
        protected static long GetCategoryId(Element element, Family family = null)
        {
            if (family != null)
            {
                return family.FamilyCategoryId?.GetIdValue() ?? 0;
            }
            
            return element?.Category?.Id?.GetIdValue() ?? 0;
        }
        
        private ComparisonOperatorType _operator;
        public ComparisonOperatorType Operator { get => _operator;
            set {
                if (_operator == value) return;
                _operator = value;
                OnPropertyChanged(nameof(Operator));
            }
        }

        public List<long> Values {
            get => _value;
            set {
                if (Equals(_value, value)) return;
                _value = value;
                OnPropertyChanged(nameof(Values));
            }
        }
    }
}
