using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Models;
using Soap.MVVM;

namespace Soap.CompanySettings.ProjectRegistration
{
    /// <summary>
    /// Edits the given rule in place; the other rules of the set are only read, to keep rule
    /// names unique.
    /// </summary>
    public class RegistrationRuleDetailViewModel : ViewModelBase
    {
        private string _errorMessage;

        public RegistrationRuleDetailViewModel(FileRegistrationRuleV2 rule, List<FileRegistrationRuleV2> otherRules, bool isForFamilyRegistration)
        {
            Rule = rule;
            OtherRules = otherRules ?? new List<FileRegistrationRuleV2>();
            IsForFamilyRegistration = isForFamilyRegistration;
            if (Rule.RegistrationSettings == null)
            {
                Rule.RegistrationSettings = new RegistrationSettings();
            }
            OkCommand = new ActionRelayCommand(Confirm);
        }

        public FileRegistrationRuleV2 Rule { get; }

        public List<FileRegistrationRuleV2> OtherRules { get; }

        public bool IsForFamilyRegistration { get; }

        public ActionRelayCommand OkCommand { get; }

        public string RuleName
        {
            get => Rule.RuleName;
            set
            {
                if (Rule.RuleName == value) return;
                Rule.RuleName = value;
                ErrorMessage = null;
                RefreshProperty(nameof(RuleName));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (_errorMessage == value) return;
                _errorMessage = value;
                RefreshProperty(nameof(ErrorMessage));
            }
        }

        private void Confirm()
        {
            var name = RuleName?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                ErrorMessage = "Enter a rule name.";
                return;
            }
            if (OtherRules.Any(x => string.Equals(x.RuleName?.Trim(), name, StringComparison.OrdinalIgnoreCase)))
            {
                ErrorMessage = "A rule with this name already exists.";
                return;
            }
            Rule.RuleName = name;
            DialogResult = true;
            AttemptCloseAssociatedWindow(true);
        }
    }
}
