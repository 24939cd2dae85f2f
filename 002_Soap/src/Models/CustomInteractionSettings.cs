/*
 * Gathers the protection settings that make up one interaction configuration: nullable enable
 * flags paired with ProtectionSetting objects, a list of per-command settings, a file-opening
 * protection setup, an override password and project central access settings. Each serialized
 * property stores into a backing field and raises a change notification only when the new value
 * differs from the stored one. GetDefault builds an instance with fresh protection settings.
 * CheckAndResetRTFRefCreateNewFlag walks every reachable RTFReference and clears its
 * CreateNewRecord flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class CustomInteractionSettings : NotifyPropertyBase
    {
        /// <summary>
        /// Change-tracked flag that, unlike the other properties, has no JsonProperty attribute and
        /// no constructor parameter.
        /// </summary>
        private bool _isModelDirty;
        public bool IsModelDirty
        {
            get => _isModelDirty;
            set
            {
                if (_isModelDirty == value) return;

                _isModelDirty = value;
                RefreshProperty(nameof(IsModelDirty));

                RefreshProperty(nameof(IsModelDirty));
            }
        }

        /// <summary>
        /// Fills only the four ProtectionSetting properties with new instances and
        /// ProjectCentralAccessSettings with that type's own default. The enable flags,
        /// PostableCommandSettings, FileOpeningProtectionSetup and OverridePassword all stay null,
        /// so callers must still handle null for those.
        /// </summary>
        public static CustomInteractionSettings GetDefault()
        {
            var customInteractionSettings = new CustomInteractionSettings
            {
                UpgradeRevitFileProtectionSetting = new ProtectionSetting(),
                OpenCentralFileProtectionSetting = new ProtectionSetting(),
                SaveOnEarlyVersionProtectionSetting = new ProtectionSetting(),
                PauseGuardianProtectionSetting = new ProtectionSetting(),
                ProjectCentralAccessSettings = ProjectCentralAccessSettings.GetDefault()
            };

            return customInteractionSettings;
        }

        /// <summary>
        /// Sets CreateNewRecord to false on each RTFReference reached from the command list, the
        /// four top-level protection settings and the four setups under FileOpeningProtectionSetup,
        /// but only where it is currently true. Every link uses null-conditional access, so a
        /// missing list entry, setting or reference is skipped rather than throwing. Once the call
        /// returns, none of these references reports CreateNewRecord as true.
        /// </summary>
        internal void CheckAndResetRTFRefCreateNewFlag()
        {
            // The null-conditional yields bool?, and comparing with true turns a null list into
            // false. A null or empty list skips the loop.
            if (PostableCommandSettings?.Any() == true)
            {
                foreach (var cmdSetting in PostableCommandSettings)
                {
                    // Null entries in the list, or entries without an RTFReference, drop out
                    // through the null chain. Comparing with true treats a missing value as not
                    // set.
                    if (cmdSetting?.RTFReference?.CreateNewRecord == true)
                    {
                        cmdSetting.RTFReference.CreateNewRecord = false;
                    }
                }
            }
            if (OpenCentralFileProtectionSetting?.RTFReference?.CreateNewRecord == true)
            {
                OpenCentralFileProtectionSetting.RTFReference.CreateNewRecord = false;
            }
            if (UpgradeRevitFileProtectionSetting?.RTFReference?.CreateNewRecord == true)
            {
                UpgradeRevitFileProtectionSetting.RTFReference.CreateNewRecord = false;
            }
            if (SaveOnEarlyVersionProtectionSetting?.RTFReference?.CreateNewRecord == true)
            {
                SaveOnEarlyVersionProtectionSetting.RTFReference.CreateNewRecord = false;
            }
            if (PauseGuardianProtectionSetting?.RTFReference?.CreateNewRecord == true)
            {
                PauseGuardianProtectionSetting.RTFReference.CreateNewRecord = false;
            }
            // The four setups are checked independently, so a missing family setup does not stop
            // the template, non-workshared or workshared setups from being reset.
            if (FileOpeningProtectionSetup != null)
            {
                if (FileOpeningProtectionSetup?.FamilyProtectionSetup?.ProtectionSetting?.RTFReference?.CreateNewRecord == true)
                {
                    FileOpeningProtectionSetup.FamilyProtectionSetup.ProtectionSetting.RTFReference.CreateNewRecord = false;
                }
                if (FileOpeningProtectionSetup?.TemplateProtectionSetup?.ProtectionSetting?.RTFReference?.CreateNewRecord == true)
                {
                    FileOpeningProtectionSetup.TemplateProtectionSetup.ProtectionSetting.RTFReference.CreateNewRecord = false;
                }
                if (FileOpeningProtectionSetup?.NonWorksharedProtectionSetup?.ProtectionSetting?.RTFReference?.CreateNewRecord == true)
                {
                    FileOpeningProtectionSetup.NonWorksharedProtectionSetup.ProtectionSetting.RTFReference.CreateNewRecord = false;
                }
                if (FileOpeningProtectionSetup?.WorksharedProtectionSetup?.ProtectionSetting?.RTFReference?.CreateNewRecord == true)
                {
                    FileOpeningProtectionSetup.WorksharedProtectionSetup.ProtectionSetting.RTFReference.CreateNewRecord = false;
                }
            }

        }

        /// <summary>
        /// Json.NET uses this public parameterless constructor and then fills the properties
        /// through their setters.
        /// </summary>
        public CustomInteractionSettings()
        { }

        /// <summary>
        /// Every parameter is optional and is assigned through its setter. Because the fields start
        /// as null, null arguments raise no notifications, and the assignments do not depend on
        /// each other's order.
        /// </summary>
        public CustomInteractionSettings(IList<PostableCommandSettings> postableCommandSettings = null, bool? enableOpenCentralFileProtection = null, ProtectionSetting openCentralFileProtectionSetting = null, bool? enableUpgradeRevitFileProtection = null, ProtectionSetting upgradeRevitFileProtectionSetting = null, bool? enableSaveOnEarlyVersionProtection = null, ProtectionSetting saveOnEarlyVersionProtectionSetting = null, bool? enableFileOpeningProtection = null, FileOpenProtectionSetup fileOpeningProtectionSetup = null, string overridePassword = null, bool? pauseGuardianProtection = null, ProtectionSetting pauseGuardianProtectionSetting = null, bool? enableMonitorAllCommandsForAdmin = null, bool? enableProjectCentralAccessSettings = null, ProjectCentralAccessSettings projectCentralAccessSettings = null, bool? enableMessagingForIndividualUsers = null)
        {
            PostableCommandSettings = postableCommandSettings;
            EnableOpenCentralFileProtection = enableOpenCentralFileProtection;
            OpenCentralFileProtectionSetting = openCentralFileProtectionSetting;
            EnableUpgradeRevitFileProtection = enableUpgradeRevitFileProtection;
            UpgradeRevitFileProtectionSetting = upgradeRevitFileProtectionSetting;
            EnableSaveOnEarlyVersionProtection = enableSaveOnEarlyVersionProtection;
            SaveOnEarlyVersionProtectionSetting = saveOnEarlyVersionProtectionSetting;
            EnableFileOpeningProtection = enableFileOpeningProtection;
            FileOpeningProtectionSetup = fileOpeningProtectionSetup;
            OverridePassword = overridePassword;
            PauseGuardianProtection = pauseGuardianProtection;
            PauseGuardianProtectionSetting = pauseGuardianProtectionSetting;
            EnableMonitorAllCommandsForAdmin = enableMonitorAllCommandsForAdmin;
            EnableProjectCentralAccessSettings = enableProjectCentralAccessSettings;
            ProjectCentralAccessSettings = projectCentralAccessSettings;
            EnableMessagingForIndividualUsers = enableMessagingForIndividualUsers;
        }
        /// <summary>
        /// Only replacing the list reference reaches this setter. Adding or removing items in the
        /// same list raises no notification from this class.
        /// </summary>
        private IList<PostableCommandSettings> _postableCommandSettings;
        [JsonProperty(PropertyName = "PostableCommandSettings")]
        public IList<PostableCommandSettings> PostableCommandSettings
        {
            get => _postableCommandSettings;
            set
            {
                // For list types that do not override Equals, this is a reference check, so
                // assigning a different list with the same items still notifies.
                if (Equals(_postableCommandSettings, value))
                    return;
                _postableCommandSettings = value;
                RefreshProperty(nameof(PostableCommandSettings));
            }
        }
        /// <summary>
        /// Three-state flag: null, false or true. Static Equals compares the boxed values, so
        /// assigning true over true is a no-op.
        /// </summary>
        private bool? _enableOpenCentralFileProtection;
        [JsonProperty(PropertyName = "EnableOpenCentralFileProtection")]
        public bool? EnableOpenCentralFileProtection
        {
            get => _enableOpenCentralFileProtection;
            set
            {
                if (Equals(_enableOpenCentralFileProtection, value))
                    return;
                _enableOpenCentralFileProtection = value;
                RefreshProperty(nameof(EnableOpenCentralFileProtection));
            }
        }
        /// <summary>
        /// Whether a replacement counts as a change depends on ProtectionSetting's Equals; without
        /// an override, that is reference identity.
        /// </summary>
        private ProtectionSetting _openCentralFileProtectionSetting;
        [JsonProperty(PropertyName = "OpenCentralFileProtectionSetting")]
        public ProtectionSetting OpenCentralFileProtectionSetting
        {
            get => _openCentralFileProtectionSetting;
            set
            {
                // A different instance with identical contents still triggers a notification
                // unless ProtectionSetting overrides Equals.
                if (Equals(_openCentralFileProtectionSetting, value))
                    return;
                _openCentralFileProtectionSetting = value;
                RefreshProperty(nameof(OpenCentralFileProtectionSetting));
            }
        }
        /// <summary>
        /// Enable flag paired with UpgradeRevitFileProtectionSetting, which GetDefault fills and
        /// the reset method visits.
        /// </summary>
        private bool? _enableUpgradeRevitFileProtection;
        [JsonProperty(PropertyName = "EnableUpgradeRevitFileProtection")]
        public bool? EnableUpgradeRevitFileProtection
        {
            get => _enableUpgradeRevitFileProtection;
            set
            {
                if (Equals(_enableUpgradeRevitFileProtection, value))
                    return;
                _enableUpgradeRevitFileProtection = value;
                RefreshProperty(nameof(EnableUpgradeRevitFileProtection));
            }
        }
        private ProtectionSetting _upgradeRevitFileProtectionSetting;
        [JsonProperty(PropertyName = "UpgradeRevitFileProtectionSetting")]
        public ProtectionSetting UpgradeRevitFileProtectionSetting
        {
            get => _upgradeRevitFileProtectionSetting;
            set
            {
                if (Equals(_upgradeRevitFileProtectionSetting, value))
                    return;
                _upgradeRevitFileProtectionSetting = value;
                RefreshProperty(nameof(UpgradeRevitFileProtectionSetting));
            }
        }
        /// <summary>
        /// Enable flag paired with SaveOnEarlyVersionProtectionSetting.
        /// </summary>
        private bool? _enableSaveOnEarlyVersionProtection;
        [JsonProperty(PropertyName = "EnableSaveOnEarlyVersionProtection")]
        public bool? EnableSaveOnEarlyVersionProtection
        {
            get => _enableSaveOnEarlyVersionProtection;
            set
            {
                if (Equals(_enableSaveOnEarlyVersionProtection, value))
                    return;
                _enableSaveOnEarlyVersionProtection = value;
                RefreshProperty(nameof(EnableSaveOnEarlyVersionProtection));
            }
        }
        private ProtectionSetting _saveOnEarlyVersionProtectionSetting;
        [JsonProperty(PropertyName = "SaveOnEarlyVersionProtectionSetting")]
        public ProtectionSetting SaveOnEarlyVersionProtectionSetting
        {
            get => _saveOnEarlyVersionProtectionSetting;
            set
            {
                if (Equals(_saveOnEarlyVersionProtectionSetting, value))
                    return;
                _saveOnEarlyVersionProtectionSetting = value;
                RefreshProperty(nameof(SaveOnEarlyVersionProtectionSetting));
            }
        }
        /// <summary>
        /// Enable flag for the file-opening setup below, which GetDefault leaves null.
        /// </summary>
        private bool? _enableFileOpeningProtection;
        [JsonProperty(PropertyName = "EnableFileOpeningProtection")]
        public bool? EnableFileOpeningProtection
        {
            get => _enableFileOpeningProtection;
            set
            {
                if (Equals(_enableFileOpeningProtection, value))
                    return;
                _enableFileOpeningProtection = value;
                RefreshProperty(nameof(EnableFileOpeningProtection));
            }
        }
        /// <summary>
        /// Holds the family, template, non-workshared and workshared protection setups that the
        /// reset method walks.
        /// </summary>
        private FileOpenProtectionSetup _fileOpeningProtectionSetup;
        [JsonProperty(PropertyName = "FileOpeningProtectionSetup")]
        public FileOpenProtectionSetup FileOpeningProtectionSetup
        {
            get => _fileOpeningProtectionSetup;
            set
            {
                if (Equals(_fileOpeningProtectionSetup, value))
                    return;
                _fileOpeningProtectionSetup = value;
                RefreshProperty(nameof(FileOpeningProtectionSetup));
            }
        }
        /// <summary>
        /// The stored string is serialized as is under the name OverridePassword.
        /// </summary>
        private string _overridePassword;
        [JsonProperty(PropertyName = "OverridePassword")]
        public string OverridePassword
        {
            get => _overridePassword;
            set
            {
                // The comparison is ordinal and case-sensitive: "abc" to "ABC" counts as a change
                // and notifies, and so does null to the empty string, while null to null does not.
                if (string.Equals(_overridePassword, value, StringComparison.Ordinal))
                    return;
                _overridePassword = value;
                RefreshProperty(nameof(OverridePassword));
            }
        }
        /// <summary>
        /// Flag paired with PauseGuardianProtectionSetting, which GetDefault fills and the reset
        /// method visits.
        /// </summary>
        private bool? _pauseGuardianProtection;
        [JsonProperty(PropertyName = "PauseGuardianProtection")]
        public bool? PauseGuardianProtection
        {
            get => _pauseGuardianProtection;
            set
            {
                if (Equals(_pauseGuardianProtection, value))
                    return;
                _pauseGuardianProtection = value;
                RefreshProperty(nameof(PauseGuardianProtection));
            }
        }
        private ProtectionSetting _pauseGuardianProtectionSetting;
        [JsonProperty(PropertyName = "PauseGuardianProtectionSetting")]
        public ProtectionSetting PauseGuardianProtectionSetting
        {
            get => _pauseGuardianProtectionSetting;
            set
            {
                if (Equals(_pauseGuardianProtectionSetting, value))
                    return;
                _pauseGuardianProtectionSetting = value;
                RefreshProperty(nameof(PauseGuardianProtectionSetting));
            }
        }
        /// <summary>
        /// Three-state flag, not set by GetDefault and not read anywhere in this class.
        /// </summary>
        private bool? _enableMonitorAllCommandsForAdmin;
        [JsonProperty(PropertyName = "EnableMonitorAllCommandsForAdmin")]
        public bool? EnableMonitorAllCommandsForAdmin
        {
            get => _enableMonitorAllCommandsForAdmin;
            set
            {
                if (Equals(_enableMonitorAllCommandsForAdmin, value))
                    return;
                _enableMonitorAllCommandsForAdmin = value;
                RefreshProperty(nameof(EnableMonitorAllCommandsForAdmin));
            }
        }
        private bool? _enableProjectCentralAccessSettings;
        [JsonProperty(PropertyName = "EnableProjectCentralAccessSettings")]
        public bool? EnableProjectCentralAccessSettings
        {
            get => _enableProjectCentralAccessSettings;
            set
            {
                if (Equals(_enableProjectCentralAccessSettings, value))
                    return;
                _enableProjectCentralAccessSettings = value;
                RefreshProperty(nameof(EnableProjectCentralAccessSettings));
            }
        }
        /// <summary>
        /// GetDefault fills this from ProjectCentralAccessSettings.GetDefault. The reset method
        /// does not visit it.
        /// </summary>
        private ProjectCentralAccessSettings _projectCentralAccessSettings;
        [JsonProperty(PropertyName = "ProjectCentralAccessSettings")]
        public ProjectCentralAccessSettings ProjectCentralAccessSettings
        {
            get => _projectCentralAccessSettings;
            set
            {
                if (Equals(_projectCentralAccessSettings, value))
                    return;
                _projectCentralAccessSettings = value;
                RefreshProperty(nameof(ProjectCentralAccessSettings));
            }
        }
        /// <summary>
        /// Last serialized flag. Like the other enable flags, it stays null unless it is set
        /// through the constructor or the property.
        /// </summary>
        private bool? _enableMessagingForIndividualUsers;
        [JsonProperty(PropertyName = "EnableMessagingForIndividualUsers")]
        public bool? EnableMessagingForIndividualUsers
        {
            get => _enableMessagingForIndividualUsers;
            set
            {
                if (Equals(_enableMessagingForIndividualUsers, value))
                    return;
                _enableMessagingForIndividualUsers = value;
                RefreshProperty(nameof(EnableMessagingForIndividualUsers));
            }
        }
    }
}
