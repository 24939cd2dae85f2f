using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.CompanySettings.FileOpeningProtectionSettings
{
    /// <summary>
    /// View model of the dialog that adds or edits one file type rule. It works on a copy, so the
    /// caller's rule is unchanged unless the dialog is accepted and the caller takes <see cref="Rule"/>.
    /// </summary>
    public class FileTypeRuleViewModel : ViewModelBase
    {
        private readonly List<string> _otherRuleNames;

        private FileTypeRuleViewModel(FileTypeRule rule, List<string> otherRuleNames)
        {
            // The conditions are copied too, as the dialog edits their values.
            Conditions = new ObservableCollection<PathBasedCondition>((rule?.Conditions ?? new List<PathBasedCondition>())
                .Select(x => new PathBasedCondition { CompOpt = x.CompOpt, Val = x.Val }));
            Rule = new FileTypeRule
            {
                RuleName = rule?.RuleName,
                Conditions = Conditions.ToList()
            };
            _otherRuleNames = otherRuleNames ?? new List<string>();
            AcceptCommand = new ActionRelayCommand(Accept, () => IsRuleNameValid && Rule.IsInValidState());
            AddConditionCommand = new ActionRelayParameterCommand(AddCondition);
            DeleteConditionCommand = new ActionRelayParameterCommand(DeleteCondition);
        }

        public static FileTypeRuleViewModel CreateOrEdit(FileTypeRule rule, List<string> otherRuleNames)
        {
            return new FileTypeRuleViewModel(rule, otherRuleNames);
        }

        public FileTypeRule Rule { get; }

        public string RuleName
        {
            get => Rule.RuleName;
            set
            {
                if (string.Equals(Rule.RuleName, value)) return;
                Rule.RuleName = value;
                OnPropertyChanged(nameof(RuleName));
                OnPropertyChanged(nameof(IsRuleNameValid));
            }
        }

        /// <summary>
        /// A rule needs a name that no other rule of the set has (ignoring case).
        /// </summary>
        public bool IsRuleNameValid => !string.IsNullOrWhiteSpace(RuleName)
            && !_otherRuleNames.Any(x => string.Equals(x?.Trim(), RuleName.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>The rule's conditions as the dialog lists them; kept in step with Rule.Conditions.</summary>
        public ObservableCollection<PathBasedCondition> Conditions { get; }

        /// <summary>The comparisons a condition can make with the file's path.</summary>
        public List<ConditionType> ConditionTypes { get; } = new List<ConditionType>
        {
            ConditionType.Contains, ConditionType.DoesNotContain, ConditionType.BeginsWith,
            ConditionType.DoesNotBeginWith, ConditionType.EndsWith, ConditionType.DoesNotEndWith
        };

        public ActionRelayCommand AcceptCommand { get; }

        public ActionRelayParameterCommand AddConditionCommand { get; }

        public ActionRelayParameterCommand DeleteConditionCommand { get; }

        private void AddCondition(object conditionType)
        {
            if (!(conditionType is ConditionType type)) return;
            var condition = new PathBasedCondition { CompareOptionsEnum = type };
            Conditions.Add(condition);
            Rule.Conditions.Add(condition);
        }

        private void DeleteCondition(object condition)
        {
            if (!(condition is PathBasedCondition pathCondition)) return;
            Conditions.Remove(pathCondition);
            Rule.Conditions.Remove(pathCondition);
        }

        private void Accept()
        {
            var window = AssociatedWindow?.GetWindow();
            if (window != null)
            {
                window.DialogResult = true;
                window.Close();
            }
        }
    }
}
