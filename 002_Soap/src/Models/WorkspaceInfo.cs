using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;

namespace Soap.Models
{
    [Serializable]
    public class WorkspaceInfo : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "ExternalDataAccessUser")]
        public ExternalDataAccessUserInfo ExternalDataAccessUser { get; set; }

        [JsonIgnore]
        public bool IsCompanyLogoImageDirty { get; set; }

        [JsonIgnore]
        public bool IsCompanySquareLogoImageDirty { get; set; }

        [JsonIgnore]
        public bool IsModelDirty { get; set; }

        [JsonProperty(PropertyName = "ShowUpdateNotificationToAdminsOnly")]
        public bool? ShowUpdateNotificationToAdminsOnly { get; set; }

        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        [JsonProperty(PropertyName = "WorkspaceSettings")]
        public WorkspaceSettings WorkspaceSettings { get; set; }

        [JsonProperty(PropertyName = "WorkspaceId")]
        public int? WorkspaceId { get; set; }

        // Each Change method puts the edited part into this workspace's settings and marks the
        // workspace dirty, so the next save sends it.

        public void ChangeFileOpeningProtectionSetup(CustomInteractionSettings interactionSettings)
        {
            EnsureCustomInteractionSettings().FileOpeningProtectionSetup = interactionSettings?.FileOpeningProtectionSetup;
            IsModelDirty = true;
        }

        public void ChangeProjectCentralAccessSettings(ProjectCentralAccessSettings projectCentralAccessSettings)
        {
            EnsureCustomInteractionSettings().ProjectCentralAccessSettings = projectCentralAccessSettings;
            IsModelDirty = true;
        }

        public void ChangeUpgradeCustomInteractionSettings(CustomInteractionSettings interactionSettings)
        {
            EnsureCustomInteractionSettings().UpgradeRevitFileProtectionSetting = interactionSettings?.UpgradeRevitFileProtectionSetting;
            IsModelDirty = true;
        }

        public void ChangeOpenCentralFileCustomInteractionSettings(CustomInteractionSettings interactionSettings)
        {
            EnsureCustomInteractionSettings().OpenCentralFileProtectionSetting = interactionSettings?.OpenCentralFileProtectionSetting;
            IsModelDirty = true;
        }

        public void ChangeSaveOnEarlierVersionCustomInteractionSettings(CustomInteractionSettings interactionSettings)
        {
            EnsureCustomInteractionSettings().SaveOnEarlyVersionProtectionSetting = interactionSettings?.SaveOnEarlyVersionProtectionSetting;
            IsModelDirty = true;
        }

        public void ChangePauseGuardianCustomInteractionSettings(CustomInteractionSettings interactionSettings)
        {
            EnsureCustomInteractionSettings().PauseGuardianProtectionSetting = interactionSettings?.PauseGuardianProtectionSetting;
            IsModelDirty = true;
        }

        public void ChangeUserInteractionOverridePassword(string overridePassword)
        {
            EnsureCustomInteractionSettings().OverridePassword = overridePassword;
            IsModelDirty = true;
        }

        public void ChangePreferenceForFileRegisteration(FileRegistrationSetupV2 fileRegistrationSetupV2)
        {
            WorkspaceSettings.FileRegistrationSetupV2 = fileRegistrationSetupV2;
            IsModelDirty = true;
        }

        public void ChangeShowUpdateNotificationToAdminsOnly(bool? flag)
        {
            ShowUpdateNotificationToAdminsOnly = flag;
            IsModelDirty = true;
        }

        private CustomInteractionSettings EnsureCustomInteractionSettings()
        {
            if (WorkspaceSettings.CustomInteractionSettings == null)
                WorkspaceSettings.CustomInteractionSettings = CustomInteractionSettings.GetDefault();
            return WorkspaceSettings.CustomInteractionSettings;
        }

        /// <summary>
        /// Fills the parts a loaded workspace may miss: its settings and the interaction settings
        /// with their protection sections.
        /// </summary>
        public void EnsureDefaults()
        {
            if (WorkspaceSettings == null)
                WorkspaceSettings = WorkspaceSettings.GetDefault(this);
            var defaults = CustomInteractionSettings.GetDefault();
            var interactionSettings = EnsureCustomInteractionSettings();
            interactionSettings.UpgradeRevitFileProtectionSetting ??= defaults.UpgradeRevitFileProtectionSetting;
            interactionSettings.OpenCentralFileProtectionSetting ??= defaults.OpenCentralFileProtectionSetting;
            interactionSettings.SaveOnEarlyVersionProtectionSetting ??= defaults.SaveOnEarlyVersionProtectionSetting;
            interactionSettings.PauseGuardianProtectionSetting ??= defaults.PauseGuardianProtectionSetting;
            interactionSettings.ProjectCentralAccessSettings ??= defaults.ProjectCentralAccessSettings;
        }

        /// <summary>
        /// The registration settings of the first rule, by order number, that the file passes
        /// among the rules of its kind: family, template, workshared or not workshared. Null when
        /// none passes. The rules are evaluated on every call, forced or not.
        /// </summary>
        public RegistrationSettings EvaluateRulesForFileRegistrationSettingsV2(bool? isFamily, bool isProjectTemplate, bool? isWorkshared,
            ConditionEvaluationContext evaluationContext, FeatureConditionSet featureSet, bool forceEvaluation = false)
        {
            var setup = WorkspaceSettings?.FileRegistrationSetupV2;
            var rules = isFamily == true ? setup?.FamilyRules
                : isProjectTemplate ? setup?.TemplateRules
                : isWorkshared == true ? setup?.WorksharedRules
                : setup?.NonWorksharedRules;

            return rules?.RuleList?
                .OrderBy(x => x.OrderNumberValue)
                .FirstOrDefault(x => x.DoesPass(evaluationContext, featureSet))?
                .RegistrationSettings;
        }

        /// <summary>
        /// The opening protection of the file's kind, or null when that kind has none or the path
        /// is an approved location: one that passes every condition of one of the kind's rules.
        /// </summary>
        public FileTypeProtectionSetting EvaluateRulesForFileOpening(bool forFamily, bool forTemplate, bool forWorkshared, string pathName)
        {
            var setup = WorkspaceSettings?.CustomInteractionSettings?.FileOpeningProtectionSetup;
            var typeSetup = forFamily ? setup?.FamilyProtectionSetup
                : forTemplate ? setup?.TemplateProtectionSetup
                : forWorkshared ? setup?.WorksharedProtectionSetup
                : setup?.NonWorksharedProtectionSetup;
            if (typeSetup?.Rules?.RuleList?.Any(x => x.Conditions?.All(c => c.EvaluateRule(pathName)) == true) == true)
                return null;
            return typeSetup?.ProtectionSetting;
        }

        /// <summary>
        /// Points the registration rules that match the lookup at the given mapset (null clears
        /// it), and at the given project config and workset set when those are given.
        /// </summary>
        public void UpdateWorkspaceSettingsForFileRegistrationRuleV2(Func<FileRegistrationRuleV2, bool> whereLookup,
            string projectConfigGuid, MappingSet mappingSet, string worksetSetGuid)
        {
            var setup = WorkspaceSettings?.FileRegistrationSetupV2;
            if (setup == null || whereLookup == null)
                return;

            var rules = new[] { setup.FamilyRules, setup.TemplateRules, setup.WorksharedRules, setup.NonWorksharedRules }
                .Where(x => x?.RuleList != null)
                .SelectMany(x => x.RuleList)
                .Where(whereLookup)
                .ToList();
            foreach (var rule in rules)
            {
                rule.RegistrationSettings ??= new RegistrationSettings();
                rule.RegistrationSettings.MapsetId = mappingSet?.Id;
                if (projectConfigGuid != null)
                    rule.RegistrationSettings.ProjectConfigGuid = projectConfigGuid;
                if (worksetSetGuid != null)
                    rule.RegistrationSettings.WorksetSetGuid = worksetSetGuid;
            }
            if (rules.Any())
                IsModelDirty = true;
        }

        public CopyRegistrationPreference GetCopyRegistrationPreferenceForFileV2()
        {
            return WorkspaceSettings?.FileRegistrationSetupV2?.CopyRegistrationPeference;
        }
    }
}
