/*
 * Holds four optional choices for copying a registration: reuse existing admins, mapping config,
 * project config and workset set. Each choice is kept as a nullable flag, serialized by Json.NET
 * under a fixed name, and paired with a plain bool property for binding that reads null as false.
 * Setting either form of a choice goes through the nullable setter, which raises change
 * notifications for both property names through NotifyPropertyBase. AreEqual compares the four
 * nullable flags directly.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;

using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class CopyRegistrationPreference : NotifyPropertyBase
    {

        /// <summary>
        /// Returns false whenever either argument is null, including when both are. Otherwise it
        /// compares the raw nullable values, so null and false count as different: one with
        /// UseExistingAdmins null and two with false gives false.
        /// </summary>
        internal static bool AreEqual(CopyRegistrationPreference one, CopyRegistrationPreference two)
        {
            if (one == null || two == null) return false;

            if (one.UseExistingAdmins != two.UseExistingAdmins) return false;

            if (one.UseExistingMappingConfig != two.UseExistingMappingConfig) return false;

            if (one.UseExistingProjectConfig != two.UseExistingProjectConfig) return false;

            if (one.UseExistingWorksetSet != two.UseExistingWorksetSet) return false;


            return true;
        }

        /// <summary>
        /// Bool form for binding: reads null as false. Because the setter compares against that
        /// defaulted value, setting false while the stored flag is null returns early and leaves
        /// the stored flag null.
        /// </summary>
        public bool UseExistingAdminsValue
        {
            get => UseExistingAdmins.GetValueOrDefault(false);
            set
            {
                if (UseExistingAdminsValue == value)
                    return;
                // Goes through the nullable setter, which stores the value and also notifies for
                // this property's name.
                UseExistingAdmins = value;
                RefreshProperty(nameof(UseExistingAdminsValue));
                RefreshProperty(nameof(UseExistingAdminsValue));
            }
        }

        public bool UseExistingMappingConfigValue
        {
            get => UseExistingMappingConfig.GetValueOrDefault(false);
            set
            {
                if (UseExistingMappingConfigValue == value)
                    return;
                UseExistingMappingConfig = value;
                RefreshProperty(nameof(UseExistingMappingConfigValue));
                RefreshProperty(nameof(UseExistingMappingConfigValue));
            }
        }

        public bool UseExistingProjectConfigValue
        {
            get => UseExistingProjectConfig.GetValueOrDefault(false);
            set
            {
                if (UseExistingProjectConfigValue == value)
                    return;
                UseExistingProjectConfig = value;
                RefreshProperty(nameof(UseExistingProjectConfigValue));
                RefreshProperty(nameof(UseExistingProjectConfigValue));
            }
        }

        public bool UseExistingWorksetSetValue
        {
            get => UseExistingWorksetSet.GetValueOrDefault(false);
            set
            {
                if (UseExistingWorksetSetValue == value)
                    return;
                UseExistingWorksetSet = value;
                RefreshProperty(nameof(UseExistingWorksetSetValue));
                RefreshProperty(nameof(UseExistingWorksetSetValue));
            }
        }

        public CopyRegistrationPreference() { }

        /// <summary>
        /// Assigns through the setters. The fields start as null, so a null argument leaves its
        /// field untouched and raises nothing, while a non-null one raises notifications.
        /// </summary>
        public CopyRegistrationPreference(bool? useExistingMappingConfig = null,
            bool? useExistingProjectConfig = null,
            bool? useExistingAdmins = null,
            bool? useExistingWorksetSet = null)
        {
            UseExistingMappingConfig = useExistingMappingConfig;
            UseExistingProjectConfig = useExistingProjectConfig;
            UseExistingAdmins = useExistingAdmins;
            UseExistingWorksetSet = useExistingWorksetSet;
        }

        /// <summary>
        /// Backing field for the serialized three-state flag: null means not chosen, which is
        /// different from false.
        /// </summary>
        private bool? _useExistingMappingConfig;
        /// <summary>
        /// The JSON name is fixed here, so renaming the C# property does not change the stored
        /// format.
        /// </summary>
        [JsonProperty(PropertyName = "UseExistingMappingConfig")]
        public bool? UseExistingMappingConfig
        {
            get => _useExistingMappingConfig;
            set
            {
                // Static Equals compares the boxed bool? values, so setting the same value again,
                // null included, raises no notification.
                if (Equals(_useExistingMappingConfig, value))
                    return;
                _useExistingMappingConfig = value;
                // Notifies the bool form too, because its result is derived from this field.
                RefreshProperty(nameof(UseExistingMappingConfigValue));
                RefreshProperty(nameof(UseExistingMappingConfig));
            }
        }

        private bool? _useExistingProjectConfig;
        [JsonProperty(PropertyName = "UseExistingProjectConfig")]
        public bool? UseExistingProjectConfig
        {
            get => _useExistingProjectConfig;
            set
            {
                if (Equals(_useExistingProjectConfig, value))
                    return;
                _useExistingProjectConfig = value;
                RefreshProperty(nameof(UseExistingProjectConfigValue));
                RefreshProperty(nameof(UseExistingProjectConfig));
            }
        }

        /// <summary>
        /// Same pattern as the other flags. AreEqual and UseExistingAdminsValue both read this
        /// value.
        /// </summary>
        private bool? _useExistingAdmins;
        [JsonProperty(PropertyName = "UseExistingAdmins")]
        public bool? UseExistingAdmins
        {
            get => _useExistingAdmins;
            set
            {
                if (Equals(_useExistingAdmins, value))
                    return;
                _useExistingAdmins = value;
                RefreshProperty(nameof(UseExistingAdminsValue));
                RefreshProperty(nameof(UseExistingAdmins));
            }
        }

        private bool? _useExistingWorksetSet;
        [JsonProperty(PropertyName = "UseExistingWorksetSet")]
        public bool? UseExistingWorksetSet
        {
            get => _useExistingWorksetSet;
            set
            {
                if (Equals(_useExistingWorksetSet, value))
                    return;
                _useExistingWorksetSet = value;
                RefreshProperty(nameof(UseExistingWorksetSetValue));
                RefreshProperty(nameof(UseExistingWorksetSet));
            }
        }
    }
}
