/*
 * Models a condition whose right side is a set of numeric ids picked from a fixed option list.
 * Each option carries its own checked flag. LoadCondition copies the ids stored in Values onto
 * those flags, the UI and the select-all commands change the flags, and FinalizeCondition writes
 * the checked ids back into Values. Values is the only selection state kept when serialized, since
 * Options, the commands and the display strings are marked NonSerialized or JsonIgnore.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.GuardianLists.DisplayObject;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class MultiChoiceFixedListCondition : Soap.Models.SingleConditionBase
    {
        [NonSerialized] ActionRelayCommand selectAllCommand;
        [NonSerialized] ActionRelayCommand deSelectAllCommand;
        /// <summary>
        /// Placeholders shown by UpdateSelectedTextAndToolTip when more than one option, or none,
        /// is checked.
        /// </summary>
        [JsonIgnore] private const string MultipleSelection = "<Multiple>";
        [JsonIgnore] private const string NoSelection = "<No Selection>";
        [NonSerialized] string selectedItemsCsv;
        [NonSerialized][JsonIgnore] string _selectedText;
        [NonSerialized] ObservableCollection<MultiChoiceConditionData> options;

        [JsonIgnore]
        [ComparerIgnore]
        public ActionRelayCommand SelectAllCommand
        {
            get { return selectAllCommand; }
            set
            {
                if (object.Equals(selectAllCommand, value))
                    return;
                selectAllCommand = value;
                NotifyPropChanged(nameof(SelectAllCommand));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public ActionRelayCommand DeSelectAllCommand
        {
            get { return deSelectAllCommand; }
            set
            {
                if (object.Equals(deSelectAllCommand, value))
                    return;
                deSelectAllCommand = value;
                NotifyPropChanged(nameof(DeSelectAllCommand));
            }
        }

        public MultiChoiceFixedListCondition()
        {
            // Each command walks Options and sets or clears every item's HasChecked flag, and does
            // nothing while Options is null or empty.
            SelectAllCommand = new ActionRelayCommand(SelectAll);
            DeSelectAllCommand = new ActionRelayCommand(DeselectAll);
        }

        [JsonIgnore]
        [ComparerIgnore]
        public string SelectedItemsCSV
        {
            get { return selectedItemsCsv; }
            set
            {
                if (string.Equals(selectedItemsCsv, value, StringComparison.OrdinalIgnoreCase))
                    return;
                selectedItemsCsv = value;
                NotifyPropChanged(nameof(SelectedItemsCSV));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public object? SelectedCategoryItem
        {
            // The getter returns null every time, so a non-null assignment is not stored and only
            // raises the change notice.
            get { return null; }
            set
            {
                if (object.Equals(SelectedCategoryItem, value))
                    return;
                NotifyPropChanged(nameof(SelectedCategoryItem));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public string? SelectedText
        {
            get { return _selectedText; }
            set
            {
                if (string.Equals(_selectedText, value, StringComparison.OrdinalIgnoreCase))
                    return;
                _selectedText = value;
                NotifyPropChanged(nameof(SelectedText));
                RefreshProperty("SelectedText");
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public ObservableCollection<MultiChoiceConditionData>? Options
        {
            get { return options; }
            set
            {
                if (object.Equals(options, value))
                    return;
                options = value;
                NotifyPropChanged(nameof(Options));
            }
        }

        public static bool Evaluate(long lhs, List<long> rhs)
        {
            if (rhs == null)
                return false;

            // True when any stored id equals lhs under numeric equality; a null or empty list
            // gives false. Example: lhs 7 with rhs [3, 7] is true, and with rhs [3] it is false.
            return rhs.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x));
        }

        /// <summary>
        /// When user selects Options, automatically updates the combo box (no additional click needed)
        /// </summary>
        public void UpdateSelectedTextAndToolTip()
        {
            // Null items count as unchecked, and a null Options gives a count of zero and the
            // no-selection text.
            IEnumerable<MultiChoiceConditionData>? selectedIems = Options?.Where(x => x?.HasChecked ?? false);
            var selectedItemsCount = selectedIems?.Count() ?? 0;
            // With one checked option named Alpha, both strings become Alpha. With Alpha and Beta
            // checked, the text is the multiple placeholder and the CSV is "Alpha, Beta". With
            // none checked, both strings are the no-selection placeholder.
            if (selectedItemsCount == 1)
            {
                MultiChoiceConditionData firstItem = selectedIems.FirstOrDefault();
                SelectedText = firstItem.Name;
                SelectedItemsCSV = SelectedText;
            }
            else if (selectedItemsCount > 1)
            {
                SelectedText = MultipleSelection;
                SelectedItemsCSV = string.Join(", ", selectedIems.Select(x => x.Name));
            }
            else
            {
                SelectedText = NoSelection;
                SelectedItemsCSV = SelectedText;
            }
            RefreshProperty(nameof(SelectedText));
            RefreshProperty(nameof(SelectedItemsCSV));
        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            if (Values == null)
                Values = new List<long>();

            // Only sets flags to true, so options already checked but absent from Values stay
            // checked. Options is not serialized, so it must be filled before this runs or nothing
            // is restored.
            if (Options?.Any() == true)
            {
                foreach (var item in Options)
                {
                    if (Values.Any(x => x == item.Id))
                        item.HasChecked = true;
                }
            }
        }

        public override void FinalizeCondition()
        {
            base.FinalizeCondition();
            // Rebuilds Values from the checked options in Options order; a null Options yields an
            // empty list, not null.
            Values = Options?
                .Where(x => x.HasChecked)
                .Select(x => x.Id)
                .ToList() ?? new List<long>();
        }

        [ComparerIgnore]
        public override bool ValidateCondition() => Options?.Any(x => x.HasChecked) == true;

        void SelectAll()
        {
            if (Options?.Any() == true)
            {
                foreach (var item in Options)
                    item.HasChecked = true;
            }
        }

        void DeselectAll()
        {
            if (Options?.Any() == true)
            {
                foreach (var item in Options)
                    item.HasChecked = false;
            }
        }

        List<long> values = new List<long>();
        public List<long> Values
        {
            get { return values; }
            set
            {
                // Compares by reference, so assigning a new list with the same ids still raises
                // the notice.
                if (object.Equals(values, value))
                    return;
                values = value;
                NotifyPropChanged(nameof(Values));
            }
        }
    }
}
