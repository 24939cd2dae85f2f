/*
 * Matches the current user's role against a set of selected roles. LoadCondition offers three
 * roles (company administrator, project administrator and normal user), using each enum's integer
 * as the Id. Evaluate takes the license information from the master type's value provider, maps it
 * to one role, and checks that role's integer against the selected Values.
 */
using Newtonsoft.Json;
using Soap.License;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class UserRoleCondition : MultiChoiceFixedListCondition
    {
        public UserRoleCondition() : base()
        { }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            // Options are set after the base load, replacing whatever the base assigned.
            this.Options = new ObservableCollection<MultiChoiceConditionData> 
            { 
                new MultiChoiceConditionData { Id = (int)GuardianUserRole.CompanyAdministrator, Name = Resources.CompanyAdmin_Previlage }, 
                new MultiChoiceConditionData { Id = (int)GuardianUserRole.ProjectAdministrator, Name = Resources.ProjectAdmin_Previlage }, 
                new MultiChoiceConditionData { Id = (int)GuardianUserRole.NormalUser, Name = Resources.AutomaticRegistrationSettings_UserRole_NormalUser },
            };
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            if (Values?.Any() == true)
            {
                var license = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLicenseInfo(context);
                // Without license information the user counts as a normal user, so a selection
                // that includes NormalUser still matches.
                var role = GuardianUserRole.NormalUser;
                if(license != null)
                {
                    if(license.HasAdminPriviledges)
                    {
                        // Admin privileges map to project administrator when a project admin is
                        // logged in, and otherwise to company administrator.
                        role = license.IsProjectAdminLogged ? GuardianUserRole.ProjectAdministrator : GuardianUserRole.CompanyAdministrator;
                    }
                    else
                    {
                        role = GuardianUserRole.NormalUser;
                    }
                }
                // The role is compared by its integer value, the same value stored as each
                // option's Id.
                return MultiChoiceFixedListCondition.Evaluate((int)role, Values);
            }
            return false;
        }
    }
}
