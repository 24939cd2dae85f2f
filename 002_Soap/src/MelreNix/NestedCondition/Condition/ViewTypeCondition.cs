/*
 * A serializable view-type filter condition with a check-list editor. LoadCondition rebuilds six
 * fixed view-type options and checks those whose Id is in the persisted Values. The user toggles
 * them directly or through the select-all and deselect-all commands. FinalizeCondition then writes
 * the checked Ids back into Values. Evaluate compares a long from the context's value provider
 * against Values using Operator. Only Values and Operator hold the saved choice; every other field
 * is editor state rebuilt on load.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using Soap.Properties;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ViewTypeCondition : SingleConditionBase
    {
        [NonSerialized]
        private ActionRelayCommand selectAllCommand;

        [NonSerialized]
        private ActionRelayCommand deSelectAllCommand;

        [ComparerIgnore]
        [JsonIgnore]
        public ActionRelayCommand SelectAllCommand
        {
            get => selectAllCommand;
            set
            {
                if (Equals(selectAllCommand, value)) return;
                selectAllCommand = value;
                NotifyPropertyChanged(nameof(SelectAllCommand));
            }
        }

        [ComparerIgnore]
        [JsonIgnore]
        public ActionRelayCommand DeSelectAllCommand
        {
            get => deSelectAllCommand;
            set
            {
                if (Equals(deSelectAllCommand, value)) return;
                deSelectAllCommand = value;
                NotifyPropertyChanged(nameof(DeSelectAllCommand));
            }
        }

        public override string ShortCaption => Resources.Condition_ViewType_Caption;

        [NonSerialized]
        private List<ComparisonOperatorType> comparisonOperators = ComparisonSets.ViewTypeComparisonOperators;

        /// <summary>
        /// Persisted list of selected option Ids. It starts empty, so a new condition with no
        /// selection has an empty list rather than null.
        /// </summary>
        private List<long> values = new List<long>();

        // constants to work with view types
        private const string MultipleSelection = "<Multiple>";
        private const string NoSelection = "<No Selection>";

        [NonSerialized]
        private string selectedItemsCSV;

        [NonSerialized]
        [JsonIgnore]
        private string _selectedText;

        [NonSerialized]
        private ObservableCollection<MultiChoiceConditionData> options;

        /// <summary>
        /// Commands are created here so a freshly built condition is usable at once. LoadCondition
        /// creates them again if they are missing.
        /// </summary>
        public ViewTypeCondition()
        {
            RegisterCommands();
        }

        private void RegisterCommands()
        {
            SelectAllCommand = new ActionRelayCommand(SelectAll);
            DeSelectAllCommand = new ActionRelayCommand(DeselectAll);
        }

        [ComparerIgnore]
        [JsonIgnore]
        public string SelectedItemsCSV
        {
            get => selectedItemsCSV;
            set
            {
                if (string.Equals(selectedItemsCSV, value, StringComparison.Ordinal))
                {
                    return;
                }

                selectedItemsCSV = value;
                NotifyPropertyChanged(nameof(SelectedItemsCSV));
            }
        }

        [ComparerIgnore]
        [JsonIgnore]
        public object SelectedCategoryItem
        {
            get
            {
                return null;
            }

            set
            {
                if (Equals(SelectedCategoryItem, value))
                {
                    return;
                }

                NotifyPropertyChanged(nameof(SelectedCategoryItem));
            }
        }

        [ComparerIgnore]
        [JsonIgnore]
        public string SelectedText
        {
            get { return _selectedText; }
            set
            {
                if (string.Equals(_selectedText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectedText = value;
                NotifyPropertyChanged(nameof(SelectedText));
                RefreshProperty(nameof(SelectedText));
            }
        }

        [ComparerIgnore]
        [JsonIgnore]
        public List<ComparisonOperatorType> ComparisonOperators
        {
            get => comparisonOperators;

            set
            {
                if (Equals(comparisonOperators, value))
                {
                    return;
                }

                comparisonOperators = value;
                NotifyPropertyChanged(nameof(ComparisonOperators));
            }
        }

        private ComparisonOperatorType comparisonOperator;

        public ComparisonOperatorType Operator
        {
            get => comparisonOperator;

            set
            {
                if (comparisonOperator == value)
                {
                    return;
                }

                comparisonOperator = value;
                NotifyPropertyChanged(nameof(Operator));
            }
        }

        public List<long> Values
        {
            get => values;

            set
            {
                if (Equals(values, value))
                {
                    return;
                }

                values = value;
                NotifyPropertyChanged(nameof(Values));
            }
        }

        [ComparerIgnore]
        [JsonIgnore]
        public ObservableCollection<MultiChoiceConditionData> Options
        {
            get => options;

            set
            {
                if (Equals(options, value))
                {
                    return;
                }

                options = value;
                NotifyPropertyChanged(nameof(Options));
            }
        }

        /// <summary>
        /// Returns false when the context or the condition set is null. Otherwise it reads the
        /// value as a long from the set's entry for this condition type and compares it against
        /// Values.
        /// </summary>
        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            if (context == null || featureConditionSet == null) return false;

            return Evaluate(featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLong(context), Operator, Values);
        }

        /// <summary>
        /// With Category_AnySelected, the result is true only if some entry in rhs matches lhs
        /// under a numeric-equal check, and a null rhs gives false. With any other operator, the
        /// result is true when no entry matches, and an empty or null rhs gives true. Example: with
        /// lhs 1002 and rhs [1000, 1002], AnySelected gives true and any other operator gives
        /// false. With rhs [1000], those results swap.
        /// </summary>
        public static bool Evaluate(long lhs, ComparisonOperatorType comparisonOperatorType, List<long> rhs)
        {
            if (comparisonOperatorType == ComparisonOperatorType.Category_AnySelected)
            {
                if (rhs == null)
                {
                    return false;
                }

                return rhs.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x));
            }

            if (rhs?.Any() == true)
            {
                if (rhs == null)
                {
                    return true;
                }

                return rhs.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x)) == false;
            }

            return true;
        }

        /// <summary>
        /// Sets the SelectedText field based on the checked types in Options collection
        /// This is just adding a nicety to the condition readme so the list fits better
        /// when it is bound.
        /// </summary>
        public void UpdateSelectedTextAndToolTip()
        {
            // This is a lazy query, so it is run again by Count, FirstOrDefault and Select below.
            // If Options is null, the count falls back to 0 and the no-selection branch is taken.
            var checkedItems = Options?.Where(x => x?.HasChecked == true);

            var selCount = checkedItems?.Count() ?? 0;
            // Example: with two checked options named A and B, SelectedText becomes "<Multiple>"
            // and SelectedItemsCSV becomes "A, B". With one checked option, both hold its name.
            if (selCount == 1)
            {
                SelectedText = checkedItems.FirstOrDefault().Name;
                SelectedItemsCSV = SelectedText;
            }
            else if (selCount > 1)
            {
                SelectedText = MultipleSelection;
                SelectedItemsCSV = string.Join(", ", checkedItems.Select(x => x.Name));
            }
            else
            {
                SelectedText = NoSelection;
                SelectedItemsCSV = SelectedText;
            }

            // The setters raise no notification when the value is unchanged, so the refresh is
            // requested here even when nothing changed.
            RefreshProperty(nameof(SelectedText));
            RefreshProperty(nameof(SelectedItemsCSV));
        }

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            // The command fields are [NonSerialized], so they can come back null when the object
            // is restored by a serializer that skips the constructor.
            if (SelectAllCommand == null)
            {
                RegisterCommands();
            }

            // An Operator of 0 is treated as never set and gets a default from the category
            // operator set.
            if (Operator == 0)
            {
                Operator = ComparisonSets.CategoryComparisonOperators.FirstOrDefault();
            }

            // The operator list is [NonSerialized], so it is assigned again on every load.
            ComparisonOperators = ComparisonSets.ViewTypeComparisonOperators;

            // Guards against a restored or assigned null list, so the option marking below can
            // call Values.Any safely.
            if (Values == null)
            {
                Values = new List<long>();
            }

            // The option list is rebuilt on every load and replaces any existing one, so earlier
            // checks made in the editor and not yet written to Values by FinalizeCondition are
            // lost.
            Options = GetViewTypes();

            // The rebuilt list starts with every HasChecked false; the saved Values are marked
            // on it here.
            if (Options?.Any() == true)
            {
                foreach (var option in Options)
                {
                    if (Values.Any(x => x == option.Id))
                        option.HasChecked = true;
                }
            }
        }

        /// <summary>
        /// Builds six fixed options, each with an Id and a label taken from RevitUtils, all
        /// unchecked. They are sorted by label, so the display order and the order of Values
        /// written by FinalizeCondition follow the labels, not the Ids.
        /// </summary>
        private ObservableCollection<MultiChoiceConditionData> GetViewTypes()
        {
            return new ObservableCollection<MultiChoiceConditionData>(new List<MultiChoiceConditionData>()
            {
                /* There are several different ViewType values that we are combining
                * together here in a way that will be more intuitive to users. */

                new MultiChoiceConditionData() { Id = 1000, Name = RevitUtils.GetViewTypeGroupLabel(RevitUtils.ViewTypeGroup.ThreeDAndWalkThroughs), HasChecked = false },
                new MultiChoiceConditionData() { Id = 1005, Name = RevitUtils.GetViewTypeGroupLabel(RevitUtils.ViewTypeGroup.RenderingDraftingView), HasChecked = false },
                new MultiChoiceConditionData() { Id = 1002, Name = RevitUtils.GetViewTypeGroupLabel(RevitUtils.ViewTypeGroup.ElevationSectionDetailViews), HasChecked = false },
                new MultiChoiceConditionData() { Id = 1003, Name = RevitUtils.GetViewTypeGroupLabel(RevitUtils.ViewTypeGroup.FloorStructuralAreaPlan), HasChecked = false },
                new MultiChoiceConditionData() { Id = 1001, Name = RevitUtils.GetViewTypeGroupLabel(RevitUtils.ViewTypeGroup.CeilingPlans), HasChecked = false },
                new MultiChoiceConditionData() { Id = 1004, Name = RevitUtils.GetViewTypeGroupLabel(RevitUtils.ViewTypeGroup.Schedule), HasChecked = false }
            }.OrderBy(x => x.Name).ToList());
        }

        /// <summary>
        /// Writes the checked Ids back as a new list, replacing Values. If Options is null, Values
        /// becomes an empty list, so saving before LoadCondition clears the selection.
        /// </summary>
        public override void FinalizeCondition()
        {
            base.FinalizeCondition();
            // Assigning a new list matters here, because the Values setter compares by reference
            // and would not report changes made to the same list in place.
            Values = Options?.Where(x => x.HasChecked).Select(x => x.Id).ToList() ?? new List<long>();
        }

        [ComparerIgnore]
        public override bool ValidateCondition()
        {
            if (Operator == ComparisonOperatorType.Category_AnyExcept)
            {
                return true;
            }

            return Options?.Any(x => x.HasChecked) == true;
        }

        /// <summary>
        /// Sets HasChecked on every option. It does not update SelectedText, SelectedItemsCSV or
        /// Values; those change only through UpdateSelectedTextAndToolTip and FinalizeCondition.
        /// </summary>
        private void SelectAll()
        {
            if (Options?.Any() == true)
            {
                foreach (MultiChoiceConditionData oViewTypeButton in Options)
                {
                    oViewTypeButton.HasChecked = true;
                }
            }
        }

        private void DeselectAll()
        {
            if (Options?.Any() == true)
            {
                foreach (MultiChoiceConditionData oViewTypeButton in Options)
                {
                    oViewTypeButton.HasChecked = false;
                }
            }
        }

        /// <summary>
        /// Returns the Revit view's ViewType as an int, or 0 when the view is null.
        /// </summary>
        protected static int GetViewType(Autodesk.Revit.DB.View view)
        {
            if (view is not null)
            {
                return (int)view.ViewType;
            }

            return 0;
        }
    }
}
