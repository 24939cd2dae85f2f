using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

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
        public bool ShowUpdateNotificationToAdminsOnly { get; set; }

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

        public void ChangeShowUpdateNotificationToAdminsOnly(bool flag)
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

        public CopyRegistrationPreference GetCopyRegistrationPreferenceForFileV2()
        {
            return WorkspaceSettings?.FileRegistrationSetupV2?.CopyRegistrationPeference;
        }
    }
}
