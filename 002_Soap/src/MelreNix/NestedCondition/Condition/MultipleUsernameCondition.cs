/*
 * Tests whether the acting user's name is, or is not, in a list of chosen usernames. At load it
 * fills ExistingUsernames with the company's users for the picker and copies Values into
 * ObservableValues for the edited list. FinalizeCondition copies that list back into Values, which
 * Evaluate reads. Evaluation uses the admin's name when the license reports an admin login, and
 * otherwise the document application's username.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.GuardianLists.DisplayObject;
using Soap.License;
using Soap.Mapping;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class MultipleUsernameCondition : MultiStringCondition
    {
        [NonSerialized] ObservableCollection<StringDisplayObject>? existingUsernames;
        [NonSerialized] ObservableCollection<string>? observableValues;

        //For ComboBox binding
        [JsonIgnore]
        [ComparerIgnore]
        public ObservableCollection<StringDisplayObject>? ExistingUsernames
        {
            get { return existingUsernames; }
            set
            {
                if (object.Equals(existingUsernames, value))
                    return;
                existingUsernames = value;
                NotifyPropChanged(nameof(ExistingUsernames));
            }
        }

        //For ListBox binding
        [JsonIgnore]
        [ComparerIgnore]
        public ObservableCollection<string>? ObservableValues
        {
            get { return observableValues; }
            set
            {
                if (object.Equals(observableValues, value))
                    return;
                observableValues = value;
                NotifyPropChanged(nameof(ObservableValues));
            }
        }

        /// <summary>
        /// Ensures the UsernameList is populated
        /// </summary>
        void EnsureExistingUsernameList()
        {
            // Fetches only when the collection is empty, so repeated loads do not add duplicates,
            // and the call blocks until the async fetch completes. ExistingUsernames must already
            // be non-null, which populateSelectedUsernames ensures first.
            if (ExistingUsernames?.Any() != true)
                populateUsernameList().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        async Task<int> populateUsernameList()
        {
            List<string> usernames = await MelreNixAppHelper.Instance.GetAllCompanyUsersAsync().ConfigureAwait(false);

            // A null result leaves the collection untouched; the returned number is 1 on every
            // path.
            if (usernames == null)
                return 1;

            // Duplicates are dropped with the default ordinal string comparison, so names that
            // differ only in case are both kept.
            IEnumerable<StringDisplayObject>? usernameList = usernames.Distinct().Select(x => StringDisplayObject.Create(x));

            if (usernameList == null)
                return 1;

            usernameList.ToList().ForEach(x => ExistingUsernames!.Add(x));

            return 1;
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            if (Values?.Any() != true)
                return false;

            if (context.Document?.IsValidObject != true)
                return false;

            // Holds at most one name; when the chosen name is empty nothing is added, and the Any
            // below gives false.
            List<string> usernameList = new List<string>();

            //Checks if Admin Action is being performed by Admin user
            //if so, check against Admin user's username instead of active user
            LicenseInfo licenseInfo = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLicenseInfo(context);

            if (licenseInfo?.IsAdminLogged == true)
            {
                string licenseInfoAdminUserName = licenseInfo.UserName;

                if (!string.IsNullOrEmpty(licenseInfoAdminUserName))
                    usernameList.Add(licenseInfoAdminUserName);
            }
            else
            {
                string? contextUsername = context.Document.Application.Username;

                if(!string.IsNullOrEmpty(contextUsername))
                    usernameList.Add(contextUsername);
            }

            bool caseSensitive = featureConditionSet.IsCaseSensitive(MasterConditionTypeEnum);

            return
                usernameList.Any(x => Evaluate(x,
                                            Values,
                                            caseSensitive));
        }

        //Prefills ExistingUsernames and ObservableValues from the Values property
        void populateSelectedUsernames()
        {
            if (ExistingUsernames == null)
                ExistingUsernames = new ObservableCollection<StringDisplayObject>();

            EnsureExistingUsernameList();

            if (Values == null)
                Values = new List<string>();

            // Created only once, so a later change to Values is not copied into an existing
            // ObservableValues.
            if (ObservableValues == null)
                ObservableValues = new ObservableCollection<string>(Values);
        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // Runs before the base load so the username collections and Values are non-null from
            // here on.
            populateSelectedUsernames();
            base.LoadCondition(designTimeContext);
            ComparisonOperators = Soap.NestedCondition.Model.Comparison.ComparisonSets.IsAndIsNotComparisonOperators;
        }

        [ComparerIgnore]
        public override bool ValidateCondition() => ObservableValues?.Any() == true;

        /// <summary>
        /// A null ObservableValues sets Values to null, which makes Evaluate return false.
        /// </summary>
        public override void FinalizeCondition() => Values = ObservableValues?.ToList();
    }
}
