/*
 * Holds a per-command override of how often a snooze applies and two editing flags, serialized to
 * JSON and raising change notifications for data binding. SnoozeSetting is stored as a nullable
 * int. SnoozeSettingCaption and SnoozeSettingEnum are computed from it and left out of JSON, so
 * each path that changes it also notifies for them. UserCanEditOption is a bindable wrapper over
 * UserCanEdit that also sets AllowNever to false when editing is switched off. Every property
 * setter returns early on an unchanged value, so repeated assignments raise no notifications.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Properties;
using MelreNix.Model;
using System;

namespace Soap.Models
{
    [Serializable]
    public class CommandOverride : NotifyPropertyBase
    {
        private int? snoozeSetting;
        private bool? userCanEdit;
        private bool? allowNever;

        [JsonIgnore]
        public string SnoozeSettingCaption
        {
            get
            {
                // Values 0 to 3 map to their own resource captions; null or any other number falls
                // back to the same caption as 0.
                if (SnoozeSetting == 0)
                    return Resources.CommandOverride_SnoozeSettings_Everytime;
                else if (SnoozeSetting == 1)
                    return Resources.CommandOverride_SnoozeSettings_OncePerSession;
                else if (SnoozeSetting == 2)
                    return Resources.CommandOverride_SnoozeSettings_Every3Days;
                else if (SnoozeSetting == 3)
                    return Resources.CommandOverride_SnoozeSettings_Every7Days;
                else
                    return Resources.CommandOverride_SnoozeSettings_Everytime;
            }
        }

        [JsonIgnore]
        public MelreNix.Model.CommandSnoozeSetting SnoozeSettingEnum
        {
            get
            {
                // A null setting maps to Everytime; a non-null value is cast straight to the enum
                // with no range check.
                if (SnoozeSetting.HasValue)
                    return (MelreNix.Model.CommandSnoozeSetting)SnoozeSetting.Value;
                else
                    return MelreNix.Model.CommandSnoozeSetting.Everytime;
            }
        }

        public void SetSnoozeSetting (int? snoozeSetting)
        {
            SnoozeSetting = snoozeSetting;

            // Refreshes the stored setting and both derived properties through the base class, on
            // top of any notifications the setter raised.
            RefreshProperty(nameof(SnoozeSetting));
            RefreshProperty(nameof(SnoozeSettingEnum));
            RefreshProperty(nameof(SnoozeSettingCaption));
        }

        public bool? UserCanEditOption
        {
            get => this.UserCanEdit;
            set
            {
                // Equal nullable values, including null to null, leave both flags untouched.
                if (UserCanEditOption == value)
                    return;

                UserCanEdit = value;
                // Only an explicit false propagates. For example, setting false while AllowNever
                // is true ends with both false, while true or null leaves AllowNever as it was.
                if(UserCanEdit != null && !UserCanEdit.Value)
                {
                    AllowNever = value;
                    RefreshProperty(nameof(AllowNever));
                }

                RefreshProperty(nameof(UserCanEdit));
                OnPropertyChanged(nameof(UserCanEditOption));
            }
        }

        /// <summary>
        /// Returns null for a null argument; postableCommand is otherwise only tested for null and
        /// none of its values are read.
        /// </summary>
        public static CommandOverride CreateWithDefault(PostableCommandSettings postableCommand)
        {
            if (postableCommand is object)
            {
                var commandOverride = new CommandOverride();
                
                commandOverride.SetSnoozeSetting(0);
                

                // These assign the underlying properties directly, bypassing UserCanEditOption's
                // coupling, so AllowNever is set explicitly.
                commandOverride.UserCanEdit = false;
                commandOverride.AllowNever = false;

                return commandOverride;
            }
            else
                return null;
        }

        public CommandOverride() { }

        public CommandOverride(

            int? snoozeSetting = null, 
            bool? userCanEdit = null,
            bool? allowNever = null)
        {

            // Goes through the property setters, so a freshly built instance already raises change
            // notifications here.
            SnoozeSetting = snoozeSetting;
            UserCanEdit = userCanEdit;
            AllowNever = allowNever;

        }

        /// <summary>
        /// Gets or sets the SnoozeSetting for the CommandOverride class.
        /// </summary>
        [JsonProperty(PropertyName = "SnoozeSetting")]
        public int? SnoozeSetting
        {
            get { return snoozeSetting; }
            set
            {
                // The derived caption and enum are notified before SnoozeSetting itself, since
                // both read this value.
                if (snoozeSetting == value)
                    return;
                snoozeSetting = value;
                OnPropertyChanged(nameof(SnoozeSettingCaption));
                OnPropertyChanged(nameof(SnoozeSettingEnum));
                OnPropertyChanged(nameof(SnoozeSetting));

            }
        }


        /// <summary>
        /// Gets or sets the UserCanEdit for the CommandOverride class.
        /// </summary>
        [JsonProperty(PropertyName = "UserCanEdit")]
        public bool? UserCanEdit
        {
            get { return userCanEdit; }
            set
            {
                if (userCanEdit == value)
                    return;
                userCanEdit = value;
                // UserCanEditOption reads this value, so both names are notified.
                OnPropertyChanged(nameof(UserCanEditOption));
                OnPropertyChanged(nameof(UserCanEdit));

            }
        }

        /// <summary>
        /// Gets or sets the AllowNever for the CommandOverride class.
        /// </summary>
        [JsonProperty(PropertyName = "AllowNever")]
        public bool? AllowNever
        {
            get { return allowNever; }
            set
            {
                if (allowNever == value)
                    return;
                allowNever = value;
                OnPropertyChanged(nameof(AllowNever));

            }
        }
}
}
