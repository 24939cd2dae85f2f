/*
 * Holds a condition that tests a discipline id against a set of discipline ids picked from a
 * checkbox list. LoadCondition rebuilds the seven-entry Options list and ticks the entries whose
 * Id is in Values. The select-all commands and direct edits change only the HasChecked flags, and
 * FinalizeCondition copies the ticked Ids back into Values. Evaluate reads one discipline value,
 * or a list of them for view filters, from the value provider registered for
 * MasterConditionTypeEnum and hands each value to the static Evaluate with Operator and Values.
 * Operator and Values carry no serialization exclusions, unlike the editing fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Soap;
using Soap.MVVM;
using Soap.Models;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class DisciplineCondition : SingleConditionBase
    {
        #region Fields

        /// <summary>
        /// Commands are excluded from serialization, so LoadCondition recreates them when they come
        /// back null.
        /// </summary>
        [NonSerialized]
        private ActionRelayCommand _selectAllCommand;

        [NonSerialized]
        private ActionRelayCommand _deSelectAllCommand;

        /// <summary>
        /// Placeholder texts that UpdateSelectedTextAndToolTip shows when several entries are
        /// ticked and when none are.
        /// </summary>
        [NonSerialized]
        [JsonIgnore]
        private const string MultipleSelection = "<Multiple>";

        [JsonIgnore]
        private const string NoSelection = "<No Selection>";

        /// <summary>
        /// Comma-separated names of the ticked options, filled by UpdateSelectedTextAndToolTip.
        /// </summary>
        [NonSerialized]
        private string _selectedItemsCSV;

        [NonSerialized]
        [JsonIgnore]
        private string _selectedText;

        /// <summary>
        /// Checkbox list built by GetDisciplines during LoadCondition; it is null until then, which
        /// the methods below guard against with null-conditional checks.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<MultiChoiceConditionData> _options;

        private ComparisonOperatorType _operator;

        /// <summary>
        /// Starts as the discipline operator set; LoadCondition assigns it again, since this field
        /// is excluded from serialization.
        /// </summary>
        [NonSerialized]
        private List<ComparisonOperatorType> _comparisonOperators = Soap.NestedCondition.Model.Comparison.ComparisonSets.DisciplineComparisonOperators;

        /// <summary>
        /// Selected discipline ids compared by Evaluate; FinalizeCondition rewrites it from the
        /// ticked Options.
        /// </summary>
        private List<long> _values = new List<long>();

        #endregion

        #region Properties

        public ComparisonOperatorType Operator
        {
            get => _operator; set
            {
                // Skips the change notification when the value is unchanged; the setters below
                // follow the same pattern.
                if (_operator == value)
                    return;

                _operator = value;

                RefreshProperty(nameof(Operator));
            }
        }

        public List<long> Values
        {
            get => _values; set
            {
                // Equals on lists compares references, so assigning a new list with the same ids
                // still raises a notification.
                if (Equals(_values, value))
                    return;

                _values = value;

                RefreshProperty(nameof(Values));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public ActionRelayCommand SelectAllCommand
        {
            get => _selectAllCommand; set
            {
                if (Equals(_selectAllCommand, value))
                    return;

                _selectAllCommand = value;

                RefreshProperty(nameof(SelectAllCommand));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public ActionRelayCommand DeSelectAllCommand
        {
            get => _deSelectAllCommand; set
            {
                if (Equals(_deSelectAllCommand, value))
                    return;

                _deSelectAllCommand = value;

                RefreshProperty(nameof(DeSelectAllCommand));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public string SelectedItemsCSV
        {
            get => _selectedItemsCSV; set
            {
                if (string.Equals(_selectedItemsCSV, value, StringComparison.Ordinal))
                    return;

                _selectedItemsCSV = value;

                RefreshProperty(nameof(SelectedItemsCSV));
            }
        }

        /// <summary>
        /// Overloaded string of the conditions, presented in a detailed description of the NestedCondition
        /// </summary>
        public override string ShortCaption
        {
            // View-filter conditions show the filter-list caption, and all other conditions show
            // the discipline caption.
            get
            {
                if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.ViewFilterDiscipline)
                    return Soap.Properties.Resources.Common_FilterList;

                return Soap.Properties.Resources.Condition_Discipline_Caption;
            }
        }


        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public object SelectedCategoryItem
        {
            // The getter returns null, so setting null does nothing and any other value only
            // raises a notification without storing anything.
            get => null; set
            {
                if (Equals(SelectedCategoryItem, value))
                    return;

                RefreshProperty(nameof(SelectedCategoryItem));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public string SelectedText
        {
            get => _selectedText; set
            {
                if (string.Equals(_selectedText, value, StringComparison.Ordinal))
                    return;

                _selectedText = value;

                RefreshProperty(nameof(SelectedText));
                RefreshProperty(nameof(SelectedText));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public List<ComparisonOperatorType> ComparisonOperators
        {
            get => _comparisonOperators; set
            {
                if (Equals(_comparisonOperators, value))
                    return;

                _comparisonOperators = value;

                RefreshProperty(nameof(ComparisonOperators));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public ObservableCollection<MultiChoiceConditionData> Options
        {
            get => _options; set
            {
                if (Equals(_options, value))
                    return;

                _options = value;

                RefreshProperty(nameof(Options));
            }
        }

        #endregion

        #region Constructors

        public DisciplineCondition()
        {
            // Creates the select and deselect commands so they exist before any LoadCondition
            // call.
            this.RegisterCommands();
        }

        #endregion

        #region Commands...

        private void RegisterCommands()
        {
            SelectAllCommand = new ActionRelayCommand(this.SelectAll);
            DeSelectAllCommand = new ActionRelayCommand(this.DeselectAll);
        }

        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            // Returns false when the context or the condition set is missing.
            if (context == null || featureConditionSet == null)
                return false;

            // View filters supply a list of discipline values, and every value must pass, so the
            // loop returns at the first failure. An empty or null list leaves result false.
            // Example: values [1, 4] with Category_AnySelected and Values [1] pass 1, then fail 4
            // and return false.
            if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.ViewFilterDiscipline)
            {
                // A null value provider along the null-conditional chain yields a null list here
                // instead of an exception.
                var x = featureConditionSet
                                        .ConditionConfigList[MasterConditionTypeEnum]
                                        ?.ValueProvider?.GetLongList(context);

                bool result = false;
                if (x != null && x.Any())
                {
                    foreach (var category in x)
                    {
                        result = DisciplineCondition.Evaluate(
                                                                category,
                                                                this.Operator,
                                                                this.Values);

                        if (!result)
                            return result;
                    }
                }

                return result;
            }
            else
            {
                // Other condition types compare a single long read from the value provider, with
                // no null-conditional checks on the way.
                return DisciplineCondition.Evaluate(
                                                    featureConditionSet
                                                        .ConditionConfigList[MasterConditionTypeEnum]
                                                        .ValueProvider
                                                        .GetLong(context),
                                                    this.Operator,
                                                    this.Values);
            }
        }

        /// <summary>
        /// Category_AnySelected is true when lhs equals some id in rhs, and false for a null list.
        /// Every other operator is treated as an exclusion: it is true when lhs equals none of rhs,
        /// and true for a null or empty list. Each test goes through FixedListCondition.Evaluate
        /// with Numeric_Equal. Example: lhs 3 with rhs [1, 3] gives true for Category_AnySelected
        /// and false otherwise, while rhs [] gives false and true respectively.
        /// </summary>
        public static bool Evaluate(
                                    long lhs
                                    , ComparisonOperatorType comparisonOperatorType
                                    , List<long> rhs)
        {
            if (comparisonOperatorType == ComparisonOperatorType.Category_AnySelected)
            {
                if (rhs == null)
                    return false;

                return rhs.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x));
            }
            else
            {
                if (rhs != null && rhs.Any())
                {
                    return !rhs.Any(x => FixedListCondition.Evaluate(lhs, ComparisonOperatorType.Numeric_Equal, x));
                }
                else
                {
                    return true;
                }
            }
        }

        #endregion

        #region Other Methods...

        /// <summary>
        /// Recomputes the display text from the ticked Options. One ticked entry puts its name in
        /// both properties. Several put the Multiple placeholder in SelectedText and a comma-joined
        /// list such as "Piping, Structure", in Options order, in SelectedItemsCSV. None, or a null
        /// Options, puts the No Selection placeholder in both.
        /// </summary>
        public void UpdateSelectedTextAndToolTip()
        {
            // The query is lazy, so each Count() below runs it again against the current flags.
            var choices = this.Options?.Where(x => x?.HasChecked ?? false);

            if ((choices?.Count() ?? 0) == 1)
            {
                this.SelectedText = choices.FirstOrDefault().Name;
                this.SelectedItemsCSV = this.SelectedText;
            }
            else if ((choices?.Count() ?? 0) > 1)
            {
                this.SelectedText = DisciplineCondition.MultipleSelection;
                this.SelectedItemsCSV = string.Join(", ", choices.Select(x => x.Name));
            }
            else
            {
                this.SelectedText = DisciplineCondition.NoSelection;
                this.SelectedItemsCSV = this.SelectedText;
            }

            // The setters skip notification when a value is unchanged, so these calls force the
            // bindings to refresh anyway.
            RefreshProperty(nameof(SelectedText));
            RefreshProperty(nameof(SelectedItemsCSV));
        }

        /// <summary>
        /// Runs before editing. It restores the commands, the operator default and the operator
        /// list, then rebuilds Options and ticks the entries whose Id is already in Values.
        /// </summary>
        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            if (this.SelectAllCommand == null)
                RegisterCommands();

            // An unset operator takes the first entry of CategoryComparisonOperators.
            if (this.Operator == ComparisonOperatorType.None)
                this.Operator = Soap.NestedCondition.Model.Comparison.ComparisonSets.CategoryComparisonOperators.FirstOrDefault();

            this.ComparisonOperators = Soap.NestedCondition.Model.Comparison.ComparisonSets.DisciplineComparisonOperators;

            if (this.Values == null)
                this.Values = new List<long>();

            // Options are rebuilt on every load, so earlier tick states are discarded and are
            // restored only from Values.
            this.Options = this.GetDisciplines();

            if (this.Options?.Any() ?? false)
            {
                foreach (var item in this.Options)
                {
                    if (this.Values.Any(x => x == item.Id))
                        item.HasChecked = true;
                }
            }
        }

        /// <summary>
        /// Builds the seven discipline choices, all unticked, and sorts them by their localized
        /// Name. Display order can therefore vary by language, while the Ids stay the keys stored
        /// in Values.
        /// </summary>
        private ObservableCollection<MultiChoiceConditionData> GetDisciplines()
        {
            return new ObservableCollection<MultiChoiceConditionData>(
                        new List<MultiChoiceConditionData>()
                        {
                            new MultiChoiceConditionData()
                            {
                                Id = 1L,
                                Name = Soap.Properties.Resources.Discipline_Architecture,
                                HasChecked = false
                            },
                            new MultiChoiceConditionData()
                            {
                                Id = 2L,
                                Name = Soap.Properties.Resources.Discipline_Structure,
                                HasChecked = false
                            },
                            new MultiChoiceConditionData()
                            {
                                Id = 3L,
                                Name = Soap.Properties.Resources.Discipline_Mechanical,
                                HasChecked = false
                            },
                            new MultiChoiceConditionData()
                            {
                                Id = 4L,
                                Name = Soap.Properties.Resources.Discipline_Electrical,
                                HasChecked = false
                            },
                            new MultiChoiceConditionData()
                            {
                                Id = 5L,
                                Name = Soap.Properties.Resources.Discipline_Piping,
                                HasChecked = false
                            },
                            new MultiChoiceConditionData()
                            {
                                Id = 6L,
                                Name = Soap.Properties.Resources.Discipline_Infrastructure,
                                HasChecked = false
                            },
                            new MultiChoiceConditionData()
                            {
                                Id = 4095L,
                                Name = Soap.Properties.Resources.Discipline_Coordination,
                                HasChecked = false
                            }
                        }.OrderBy(x => x.Name).ToList());
        }

        public override void FinalizeCondition()
        {
            base.FinalizeCondition();

            // Copies the Ids of the ticked Options into Values, in Options order. When Options is
            // null, Values becomes an empty list, so LoadCondition must have run first for a
            // selection to be kept.
            this.Values = this.Options?.Where(x => x.HasChecked).Select(x => x.Id).ToList() ?? new List<long>();
        }

        /// <summary>
        /// Category_AnyExcept is valid with nothing ticked, because an empty exclusion list lets
        /// every value pass. Other operators need at least one ticked option, and a null Options
        /// fails.
        /// </summary>
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public override bool ValidateCondition()
        {
            if (this.Operator == ComparisonOperatorType.Category_AnyExcept)
                return true;
            else
                return this.Options?.Any(x => x.HasChecked) ?? false;
        }

        /// <summary>
        /// Returns the view's discipline cast to int, or 0 when no view is given.
        /// </summary>
        protected static int GetDiscipline(Autodesk.Revit.DB.View view)
        {
            if (view != null)
                return (int)view.Discipline;
            else
                return 0;
        }

        /// <summary>
        /// Ticks every option. Values follows only when FinalizeCondition runs, and the display
        /// text only when UpdateSelectedTextAndToolTip is called.
        /// </summary>
        private void SelectAll()
        {
            if (this.Options?.Any() ?? false)
            {
                foreach (var itemOption in this.Options)
                {
                    itemOption.HasChecked = true;
                }
            }
        }

        /// <summary>
        /// Clears every tick; as with SelectAll, Values changes only when FinalizeCondition runs.
        /// </summary>
        private void DeselectAll()
        {
            if (this.Options?.Any() ?? false)
            {
                foreach (var itemOption in this.Options)
                {
                    itemOption.HasChecked = false;
                }
            }
        }

        #endregion
    }
}
