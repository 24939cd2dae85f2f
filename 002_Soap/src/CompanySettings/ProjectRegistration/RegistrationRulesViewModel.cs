/*
 * Backs a dialog that lists file registration rules, lets the user add, edit, delete and reorder
 * them, and shows a caption chosen by ruleset type. The constructor copies Rules.RuleList into
 * ObservableRuleList sorted by OrderNumberValue, wires the commands and then renumbers the rules.
 * Add and delete update both lists, which hold the same rule objects. Edits and moves change those
 * objects in place, and a move refreshes View.ViewSource so the display sees the swap. Add and
 * edit open a modal RegistrationRuleDetailView owned by this view model's window, and only a true
 * dialog result commits the change.
 */
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.CompanySettings.ProjectRegistration
{

    public class RegistrationRulesViewModel : ViewModelBase
    {
        #region Commands
        private ActionRelayCommand _addRuleCommand;

        /// <summary>
        /// Each property setter here skips assignment and change notification when the new value
        /// equals the current one.
        /// </summary>
        public ActionRelayCommand AddRuleCommand
        {
            get => _addRuleCommand;
            set
            {
                if (Equals(_addRuleCommand, value)) return;
                _addRuleCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ActionRelayCommand _editRuleCommand;

        public ActionRelayCommand EditRuleCommand
        {
            get => _editRuleCommand;
            set
            {
                if (Equals(_editRuleCommand, value)) return;
                _editRuleCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ActionRelayCommand _deletedRuleCommand;

        public ActionRelayCommand DeletedRuleCommand
        {
            get => _deletedRuleCommand;
            set
            {
                if (Equals(_deletedRuleCommand, value)) return;
                _deletedRuleCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ActionRelayParameterCommand _moveUpCommand;

        /// <summary>
        /// The move commands take the rule to move as their command parameter instead of reading
        /// SelectedRule.
        /// </summary>
        public ActionRelayParameterCommand MoveUpCommand
        {
            get => _moveUpCommand;
            set
            {
                if (Equals(_moveUpCommand, value)) return;
                _moveUpCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ActionRelayParameterCommand _moveDownCommand;

        public ActionRelayParameterCommand MoveDownCommand
        {
            get => _moveDownCommand;
            set
            {
                if (Equals(_moveDownCommand, value)) return;
                _moveDownCommand = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Binding Properties

        private FileRegistrationRulesV2 _rules;

        public FileRegistrationRulesV2 Rules
        {
            get => _rules;
            set
            {
                if (Equals(_rules, value)) return;
                _rules = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// A separate collection from Rules.RuleList that holds the same rule objects, so add and
        /// delete must update both; moves leave its order unchanged.
        /// </summary>
        private ObservableCollection<FileRegistrationRuleV2> _observableRuleList;

        public ObservableCollection<FileRegistrationRuleV2> ObservableRuleList
        {
            get => _observableRuleList;
            set
            {
                if (Equals(_observableRuleList, value)) return;
                _observableRuleList = value;
                NotifyPropertyChanged();
            }
        }

        private bool _isForFamilyRegistration;

        /// <summary>
        /// Passed to every RegistrationRuleDetailViewModel that the add and edit dialogs create.
        /// </summary>
        public bool IsForFamilyRegistration
        {
            get => _isForFamilyRegistration;
            set
            {
                if (_isForFamilyRegistration == value) return;
                _isForFamilyRegistration = value;
                NotifyPropertyChanged();
            }
        }

        private FileRegistrationRuleV2 _selectedRule;

        public FileRegistrationRuleV2 SelectedRule
        {
            get => _selectedRule;
            set
            {
                if (Equals(_selectedRule, value)) return;
                _selectedRule = value;
                NotifyPropertyChanged();
                RefreshProperty(nameof(SelectedRule));
            }
        }

        private int _rulesetType;

        /// <summary>
        /// The values 0, 1 and 2 pick the Template, Non-Workshared and Workshared caption suffixes;
        /// any other value leaves the plain caption.
        /// </summary>
        public int RulesetType
        {
            get => _rulesetType;
            set
            {
                if (_rulesetType == value) return;
                _rulesetType = value;
                NotifyPropertyChanged();
            }
        }

        private string _dialogCaption;

        public string DialogCaption
        {
            get => _dialogCaption;
            set
            {
                if (string.Equals(_dialogCaption, value, StringComparison.Ordinal)) return;
                _dialogCaption = value;
                NotifyPropertyChanged();
            }
        }

        private RegistrationRulesView _view;
        /// <summary>
        /// Used only to refresh its ViewSource after a move; when it is null the move still happens
        /// but nothing is refreshed.
        /// </summary>
        public RegistrationRulesView View
        {
            get => _view;
            set
            {
                if (Equals(_view, value)) return;
                _view = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Constructors

        public RegistrationRulesViewModel(FileRegistrationRulesV2 rules, int rulesetType) : base()
        {
            Rules = rules;
            RulesetType = rulesetType;

            DialogCaption = "Registration Settings";
            if (RulesetType == 0)
            {
                DialogCaption += ": Template";
            }
            else if (RulesetType == 1)
            {
                DialogCaption += ": Non-Workshared";
            }
            else if (RulesetType == 2)
            {
                DialogCaption += ": Workshared";
            }

            // Null rules or a null RuleList give an empty collection; this list is built before
            // EnsureSequenceValidity renumbers the rules.
            if (rules?.RuleList != null)
            {
                ObservableRuleList = new ObservableCollection<FileRegistrationRuleV2>(rules.RuleList.OrderBy(x => x.OrderNumberValue));
            }
            else
            {
                ObservableRuleList = new ObservableCollection<FileRegistrationRuleV2>();
            }

            AddRuleCommand = new ActionRelayCommand(AddRule);
            // Edit and delete are enabled only while a rule is selected.
            EditRuleCommand = new ActionRelayCommand(EditRule, () => SelectedRule != null);
            DeletedRuleCommand = new ActionRelayCommand(DeletedRule, () => SelectedRule != null);
            MoveUpCommand = new ActionRelayParameterCommand(MoveUp, CanMoveUp);
            MoveDownCommand = new ActionRelayParameterCommand(MoveDown, CanMoveDown);

            EnsureSequenceValidity();
        }

        /// <summary>
        /// Gives the rules in RuleList new order numbers counting from 1, ordered by
        /// OrderNumberValue, with rules that share an OrderNumber first put in RuleName order.
        /// </summary>
        private void EnsureSequenceValidity()
        {
            var ruleList = Rules?.RuleList;
            if (ruleList != null && ruleList.Any())
            {
                // Null order numbers become 0 so those rules group together and the .Value call
                // below can't meet a null.
                ruleList.Where(x => !x.OrderNumber.HasValue).ToList().ForEach(x => x.OrderNumber = 0);
                // GroupBy returns a group for every distinct order number, not only repeated ones,
                // so this branch runs for any non-empty list.
                var duplicateOrders = ruleList.GroupBy(x => x.OrderNumber).ToList();
                if (duplicateOrders.Any())
                {
                    var tempRuleList = new List<FileRegistrationRuleV2>();
                    foreach (var rule in ruleList)
                    {
                        // A group is found for every rule, so each rule pulls in all members of
                        // its group in RuleName order, and later members of the same group repeat
                        // the call through AddSafeUnique.
                        if (duplicateOrders.Any(x => x.Key == rule.OrderNumber))
                        {
                            try
                            {
                                duplicateOrders.FirstOrDefault(x => x.Key == rule.OrderNumber.Value)
                                    .ToList()
                                    .OrderBy(x => x.RuleName)
                                    .ToList()
                                    .ForEach(x => tempRuleList.AddSafeUnique(x));
                                continue;
                            }
                            catch
                            {
                                // An exception while collecting the group skips this rule, so
                                // unless it was added earlier it isn't renumbered below.
                                continue;
                            }
                        }

                        tempRuleList.AddSafeUnique(rule);
                    }

                    var order = 0;
                    // OrderBy is stable, so rules with equal OrderNumberValue keep the name order
                    // from above; for example, three rules numbered 2, 2 and 5 come out as 1, 2
                    // and 3.
                    foreach (var rule in tempRuleList.OrderBy(x => x.OrderNumberValue).ToList())
                    {
                        rule.OrderNumber = ++order;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the view model and then sets IsForFamilyRegistration, which the constructor
        /// doesn't take.
        /// </summary>
        public static RegistrationRulesViewModel Create(FileRegistrationRulesV2 rules, bool isForFamilyRegistration, int rulesetType)
        {
            return new RegistrationRulesViewModel(rules, rulesetType)
            {
                IsForFamilyRegistration = isForFamilyRegistration
            };
        }

        #endregion

        #region Procedures

        private void AddRule()
        {
            var view = new RegistrationRuleDetailView(AssociatedWindow.GetWindow());
            var newRule = FileRegistrationRuleV2.CreateWithDefaultSettings();
            // One past the highest number, e.g. 4 when the rules hold 1 to 3; an empty list gives
            // 1 because Max returns null and GetValueOrDefault makes it 0, while a null Rules or
            // RuleList leaves the number null.
            newRule.OrderNumber = Rules?.RuleList?.Max(x => x.OrderNumber).GetValueOrDefault(0) + 1;
            // The dialog gets a copy of the existing rules, or an empty list, alongside the new
            // rule.
            var viewModel = new RegistrationRuleDetailViewModel(newRule, Rules?.RuleList?.ToList() ?? new List<FileRegistrationRuleV2>(), IsForFamilyRegistration);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            var result = view.ShowDialog();
            // ShowDialog returns bool?, so only an explicit true commits; a cancel discards the
            // new rule.
            if (result == true)
            {
                if (Rules.RuleList == null)
                {
                    Rules.RuleList = new List<FileRegistrationRuleV2>();
                }

                Rules.RuleList.Add(newRule);
                ObservableRuleList.Add(newRule);
                Rules.RefreshProperty(nameof(Rules.RuleList));
                RefreshProperty(nameof(ObservableRuleList));
            }

            // Clearing the binding and the window link after the modal dialog closes leaves the
            // view and view model with no reference to each other.
            view.DataContext = null;
            viewModel.AssociatedWindow = null;
        }

        private void EditRule()
        {
            var view = new RegistrationRuleDetailView(AssociatedWindow.GetWindow());
            // Editing a deep clone leaves SelectedRule untouched on cancel; on OK, AquiredValue
            // copies the clone's values into the original object, which both lists share.
            var editingRule = SoapCommonUtils.DeepClone(SelectedRule);
            // The dialog gets the other rules without the one being edited; a null RuleList passes
            // null.
            var viewModel = new RegistrationRuleDetailViewModel(editingRule, Rules.RuleList?.Where(x => x != SelectedRule)?.ToList(), IsForFamilyRegistration);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            var result = view.ShowDialog();
            if (result == true)
            {
                SelectedRule.AquiredValue(editingRule);
            }

            view.DataContext = null;
            viewModel.AssociatedWindow = null;
        }

        private void DeletedRule()
        {
            if (SelectedRule != null)
            {
                // Removal doesn't renumber the remaining rules, so gaps in OrderNumber stay; the
                // move commands compare numbers and don't need them to be consecutive.
                Rules.RuleList.Remove(SelectedRule);
                ObservableRuleList.Remove(SelectedRule);
            }
        }

        private bool CanMoveUp(object data)
        {
            if (data is FileRegistrationRuleV2 rule)
            {
                // True when any other rule's number is at or below this one; a null OrderNumber
                // never compares as such, and == true turns a null RuleList into false.
                return Rules.RuleList?.Where(x => x != rule)?.ToList()?.Any(x => x.OrderNumber <= rule.OrderNumber) == true;
            }

            return false;
        }

        private void MoveUp(object data)
        {
            if (data is FileRegistrationRuleV2 rule)
            {
                if (Rules?.RuleList == null)
                {
                    return;
                }

                // The previous rule is the other rule with the largest number not above this one;
                // with A=1, B=2 and C=3, moving C up picks B, and the swap gives C=2 and B=3.
                var filteredList = Rules.RuleList.Where(x => x != rule && x.OrderNumber <= rule.OrderNumber).ToList();
                // On an empty filtered list, Max over nullable ints returns null and no rule
                // matches it, so nothing moves.
                var max = filteredList.Max(x => x.OrderNumber);
                var previousRule = filteredList.FirstOrDefault(x => x.OrderNumber == max);
                if (previousRule != null)
                {
                    SwapOrderNumber(rule, previousRule);
                    // Reselecting the moved rule keeps it selected after the refresh.
                    SelectedRule = rule;
                    NudgeCollectionView(rule, previousRule);
                }
            }
        }

        private static void SwapOrderNumber(FileRegistrationRuleV2 rule1, FileRegistrationRuleV2 rule2)
        {
            var tempOrderNumber = rule1.OrderNumber;
            rule1.OrderNumber = rule2.OrderNumber;
            rule2.OrderNumber = tempOrderNumber;
        }

        private void NudgeCollectionView(FileRegistrationRuleV2 rule1, FileRegistrationRuleV2 rule2)
        {
            // This refresh is the only step that tells the display about a swap, because
            // ObservableRuleList isn't reordered; both parameters go unused.
            View?.ViewSource?.Refresh();
        }

        private bool CanMoveDown(object data)
        {
            if (data is FileRegistrationRuleV2 rule)
            {
                // Mirrors CanMoveUp and looks for another rule whose number is at or above this
                // one.
                return Rules.RuleList?.Where(x => x != rule)?.ToList()?.Any(x => x.OrderNumber >= rule.OrderNumber) == true;
            }

            return false;
        }

        private void MoveDown(object data)
        {
            if (data is FileRegistrationRuleV2 rule)
            {
                if (Rules.RuleList == null)
                {
                    return;
                }

                // The next rule is the other rule with the smallest number not below this one;
                // when both numbers are equal the swap exchanges identical values.
                var filteredList = Rules.RuleList.Where(x => x != rule && x.OrderNumber >= rule.OrderNumber).ToList();
                var min = filteredList.Min(x => x.OrderNumber);
                var nextRule = filteredList.FirstOrDefault(x => x.OrderNumber == min);
                if (nextRule != null)
                {
                    SwapOrderNumber(rule, nextRule);
                    SelectedRule = rule;
                    NudgeCollectionView(rule, nextRule);
                }
            }
        }

        #endregion
    }
}
