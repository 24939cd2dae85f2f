/*
 * Backs a dialog that edits one ValueRuleset. It keeps the ruleset's name from before editing, and
 * its Accept command does no work when run; its only role is to be enabled while the ruleset
 * passes IsInValidState against the library settings and that original name.
 */
using System;
using Soap.MVVM;
using Soap.Models;

namespace Soap.CompanySettings.LibrarySettings
{
    public class ValueRulesetViewModel : ViewModelBase
    {
        private ValueRuleset _pathRuleset;

        public ValueRuleset PathRuleset
        {
            get => _pathRuleset;
            set
            {
                if (Equals(_pathRuleset, value))
                    return;

                _pathRuleset = value;
                OnPropertyChanged(nameof(PathRuleset));
            }
        }

        private ActionRelayCommand _acceptCommand; 
        public ActionRelayCommand AcceptCommand
        {
            get => _acceptCommand;
            set
            {
                if (Equals(_acceptCommand, value))
                    return;

                _acceptCommand = value;
                OnPropertyChanged(nameof(AcceptCommand));
            }
        }

        private string _originalRuleName;
        public string OriginalRuleName
        {
            get => _originalRuleName;
            set
            {
                // The comparison is ordinal, so it is case-sensitive: changing "A" to "a" counts
                // as a change and raises a notification.
                if (string.Equals(_originalRuleName, value, StringComparison.Ordinal))
                    return;

                _originalRuleName = value;
                OnPropertyChanged(nameof(OriginalRuleName));
            }
        }

        public ValueRulesetViewModel(
            ValueRuleset pathRuleset, 
            FamilyLibrarySettings librarySettings)
        {
            // The ruleset must be non-null or this throws. The name is copied now, so later edits
            // to PathRuleset.Name do not alter it.
            OriginalRuleName = pathRuleset.Name;
            PathRuleset = pathRuleset;

            // The predicate reads PathRuleset on each evaluation, so assigning a different ruleset
            // changes what is validated.
            AcceptCommand = new ActionRelayCommand(()=> { },
            () => PathRuleset.IsInValidState(librarySettings, 
                OriginalRuleName));
        }
    }
}
