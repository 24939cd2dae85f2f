/*
 * Holds one user's command override record with setters that raise change notifications only when
 * a value really changes. The record covers the user, a date, command identifiers, an edit flag, a
 * numeric preference, a settings type and a rule identifier. Two read-only properties turn raw
 * values into display text: the date into a locale-aware friendly date, and the preference number
 * into a localized caption. The OverrideDate and PreferenceValue setters also notify those
 * computed properties, so anything showing the text refreshes with the raw value.
 * CurrentDefaultSetting is the only settable property without a JsonProperty attribute, and
 * neither constructor assigns it.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Windows;

namespace Soap.Models
{
	[Serializable]
	public class UserCmdOverrideInfo : NotifyPropertyBase
	{
		private String _currentDefaultSetting;
		private String _userName;
		private Nullable<DateTime> _overrideDate;
		private String _cmdPrpsCode;
		private String _commandName;
		private Nullable<Boolean> _userCanEdit;
		private Nullable<Int32> _preferenceValue;
		private Nullable<Int32> _settingsType;
		private String _ruleGuid;

		/// <summary>
		/// Returns an empty string when no date is set; otherwise formatting is left entirely to
		/// DateTimeUtilsLocale with its second argument false.
		/// </summary>
		public String CommandOverrideFriendlyDate
		{
			get
			{
				if (this.OverrideDate.HasValue)
				{
					return DateTimeUtilsLocale.GetUserFriendlyDate(this.OverrideDate.Value, false);
				}

				return String.Empty;
			}
		}
			
		/// <summary>
		/// Recomputed from PreferenceValue on every read, so it never holds a stale caption of its
		/// own.
		/// </summary>
		public String Preference
		{
			get
			{
				return this.GetPreferenceCaption(this.PreferenceValue);
			}
		}

		public String CurrentDefaultSetting
		{
			get
			{
				return this._currentDefaultSetting;
			}

			set
			{
				if (String.Equals(this._currentDefaultSetting, value, StringComparison.Ordinal))
				{
					return;
				}

				this._currentDefaultSetting = value;
				RaisePropertyChanged(nameof(CurrentDefaultSetting));
			}
		}

		/// <summary>
		/// Maps 0 to 3 and 99 to their own captions. Any other number, such as 5 or -1, reaches the
		/// default branch and gets the same caption as 0, while null skips the switch and returns
		/// an empty string.
		/// </summary>
		private String GetPreferenceCaption(Nullable<Int32> snoozePreference)
		{
			var result = String.Empty;
			if (snoozePreference.HasValue)
			{
				switch (snoozePreference)
				{
					case 0:
                         result = Resources.CommandOverride_SnoozeSettings_Everytime;  
						break;
					case 1:
                         result = Resources.CommandOverride_SnoozeSettings_OncePerSession;  
						break;
					case 2:
                         result = Resources.CommandOverride_SnoozeSettings_Every3Days;  
						break;
					case 3:
                         result = Resources.CommandOverride_SnoozeSettings_Every7Days;  
						break;
					// The caption for 99 comes from a different resource key family than the other
					// cases.
					case 99:
                         result = Resources.GuardianInterventionView_UserSnoozePreferences_Never;  
						break;
					default:
                         result = Resources.CommandOverride_SnoozeSettings_Everytime;  
						break;
				}
			}

			return result;
		}

        /// <summary>
        /// A no-argument call binds here, not to the all-optional constructor, leaving every field
        /// null.
        /// </summary>
        public UserCmdOverrideInfo()
        {
        }

        /// <summary>
        /// Assigns through the setters in the order shown, so only non-null arguments notify;
        /// CurrentDefaultSetting stays null.
        /// </summary>
        public UserCmdOverrideInfo(String userName = null, Nullable<DateTime> overrideDate = null, String cmdPrpsCode = null, String commandName = null, Nullable<Boolean> userCanEdit = null, Nullable<Int32> preferenceValue = null, Nullable<Int32> settingsType = null, String ruleGuid = null)
        {
			this.UserName = userName;
			this.OverrideDate = overrideDate;
			this.CmdPrpsCode = cmdPrpsCode;
			this.CommandName = commandName;
			this.UserCanEdit = userCanEdit;
			this.PreferenceValue = preferenceValue;
			this.SettingsType = settingsType;
			this.RuleGuid = ruleGuid;
        }

		[JsonProperty(PropertyName = "UserName")]
		public String UserName
		{
			get
			{
				return this._userName;
			}

			set
			{
				if (String.Equals(this._userName, value, StringComparison.Ordinal))
				{
					return;
				}

				this._userName = value;
				RaisePropertyChanged(nameof(UserName));
			}
		}

		[JsonProperty(PropertyName = "OverrideDate")]
		public Nullable<DateTime> OverrideDate
		{
			get
			{
				return this._overrideDate;
			}

			set
			{
				// DateTime equality compares ticks only, so a value with the same ticks but a
				// different DateTimeKind counts as unchanged and is not stored.
				if (this._overrideDate.Equals(value))
				{
					return;
				}

				this._overrideDate = value;
				// The friendly date is raised before OverrideDate itself because it derives from
				// it and has no setter to notify on its own.
				RaisePropertyChanged(nameof(CommandOverrideFriendlyDate));
				RaisePropertyChanged(nameof(OverrideDate));
			}
		}

		[JsonProperty(PropertyName = "CmdPrpsCode")]
		public String CmdPrpsCode
		{
			get
			{
				return this._cmdPrpsCode;
			}

			set
			{
				if (String.Equals(this._cmdPrpsCode, value, StringComparison.Ordinal))
				{
					return;
				}

				this._cmdPrpsCode = value;
				RaisePropertyChanged(nameof(CmdPrpsCode));
			}
		}

		[JsonProperty(PropertyName = "CommandName")]
		public String CommandName
		{
			get
			{
				return this._commandName;
			}

			set
			{
				if (String.Equals(this._commandName, value, StringComparison.Ordinal))
				{
					return;
				}

				this._commandName = value;
				RaisePropertyChanged(nameof(CommandName));
			}
		}

		[JsonProperty(PropertyName = "UserCanEdit")]
		public Nullable<Boolean> UserCanEdit
		{
			get
			{
				return this._userCanEdit;
			}

			set
			{
				// Null, true and false are three distinct states here; changing null to false is a
				// real change and is notified.
				if (this._userCanEdit.Equals(value))
				{
					return;
				}

				this._userCanEdit = value;
				RaisePropertyChanged(nameof(UserCanEdit));
			}
		}

		[JsonProperty(PropertyName = "PreferenceValue")]
		public Nullable<Int32> PreferenceValue
		{
			get
			{
				return this._preferenceValue;
			}

			set
			{
				if (this._preferenceValue.Equals(value))
				{
					return;
				}

				this._preferenceValue = value;
				// Preference is raised first so caption displays refresh alongside the raw number.
				RaisePropertyChanged(nameof(Preference));
				RaisePropertyChanged(nameof(PreferenceValue));
			}
		}

		[JsonProperty(PropertyName = "SettingsType")]
		public Nullable<Int32> SettingsType
		{
			get
			{
				return this._settingsType;
			}

			set
			{
				if (this._settingsType.Equals(value))
				{
					return;
				}

				this._settingsType = value;
				RaisePropertyChanged(nameof(SettingsType));
			}
		}

		[JsonProperty(PropertyName = "RuleGuid")]
		public String RuleGuid
		{
			get
			{
				return this._ruleGuid;
			}

			set
			{
				// The rule identifier is kept as a plain string and compared ordinally, so two
				// spellings differing only in letter case count as different values.
				if (String.Equals(this._ruleGuid, value, StringComparison.Ordinal))
				{
					return;
				}

				this._ruleGuid = value;
				RaisePropertyChanged(nameof(RuleGuid));
			}
		}
    }
}
