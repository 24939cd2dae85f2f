using Soap.Models;
using Soap.MVVM;
using System;
using System.Collections.Generic;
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
            Rule = new FileTypeRule
            {
                RuleName = rule?.RuleName,
                Conditions = new List<PathBasedCondition>(rule?.Conditions ?? new List<PathBasedCondition>())
            };
            _otherRuleNames = otherRuleNames ?? new List<string>();
            AcceptCommand = new ActionRelayCommand(Accept, () => IsRuleNameValid);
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

        public ActionRelayCommand AcceptCommand { get; }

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
