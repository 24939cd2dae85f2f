/*
 * View model for editing how one command or rule intervenes: the mode, whether a comment is
 * required, and the snooze and override options. Each public Create overload first calls the
 * private Create, which adjusts column and combo widths for German, Spanish and French. It then
 * copies values from its source and builds the mode and snooze option lists. The lists are keyed
 * by enum integer values, so combo boxes select by the same integers stored in InterventionMode
 * and SnoozeSetting.
 */
using Soap.Mapping;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Windows;
using SnoozeSettingOptions = MelreNix.Model.CommandSnoozeSetting;

namespace Soap.CompanySettings
{
	public class EditUserCommandsModeViewModel : ViewModelBase
	{
		/// <summary>
		/// The dictionary is replaced as a whole by GetModeTypeList, so the Equals check compares
		/// references, not contents.
		/// </summary>
		private Dictionary<int, string> _modeTypeList;
		public Dictionary<int, string> ModeTypeList
		{
			get => _modeTypeList;
			set
			{
				if (Equals(_modeTypeList, value)) return;
				_modeTypeList = value;
				RaisePropertyChanged(nameof(ModeTypeList));
			}
		}

		private Dictionary<int, string> _snoozeSettingList;
		public Dictionary<int, string> SnoozeSettingList
		{
			get => _snoozeSettingList;
			set
			{
				if (Equals(_snoozeSettingList, value)) return;
				_snoozeSettingList = value;
				RaisePropertyChanged(nameof(SnoozeSettingList));
			}
		}

		private string _commandName;
		public string CommandName
		{
			get => _commandName;
			set
			{
				if (string.Equals(_commandName, value, StringComparison.Ordinal)) return;
				_commandName = value;
				RaisePropertyChanged(nameof(CommandName));
			}
		}

		private int? _interventionMode;
		public int? InterventionMode
		{
			get => _interventionMode;
			set
			{
				// Nullable.Equals treats two nulls as equal and a null and a value as different,
				// so clearing a value still notifies.
				if (Nullable.Equals(_interventionMode, value))
					return;
				_interventionMode = value;
				// ModeType is also raised because it is derived from InterventionMode.
				RaisePropertyChanged(nameof(ModeType), nameof(InterventionMode));
			}
		}

		/// <summary>
		/// Reading this while InterventionMode is null throws, because .Value is used. The
		/// factories that read nullable sources fall back to Monitor to avoid that.
		/// </summary>
		public InterventionModeType ModeType => (InterventionModeType)InterventionMode.Value;

		private bool? _reqComment;
		public bool? ReqComment
		{
			get => _reqComment;
			set
			{
				if (Nullable.Equals(_reqComment, value))
					return;
				_reqComment = value;
				RaisePropertyChanged(nameof(ReqComment));
			}
		}

		private int? _snoozeSetting;
		public int? SnoozeSetting
		{
			get => _snoozeSetting;
			set
			{
				if (Nullable.Equals(_snoozeSetting, value))
					return;
				_snoozeSetting = value;
				RaisePropertyChanged(nameof(SnoozeSetting));
			}
		}

		private bool? _userCanEdit;
		public bool? UserCanEdit
		{
			get => _userCanEdit;
			set
			{
				if (Nullable.Equals(_userCanEdit, value))
					return;
				_userCanEdit = value;
				RaisePropertyChanged(nameof(UserCanEdit));
			}
		}

		private bool? _allowNever;
		public bool? AllowNever
		{
			get => _allowNever;
			set
			{
				if (Nullable.Equals(_allowNever, value))
					return;
				_allowNever = value;
				RaisePropertyChanged(nameof(AllowNever));
			}
		}

		private bool _enableFrequency = true;
		public bool EnableFrequency
		{
			get => _enableFrequency;
			set
			{
				if (_enableFrequency == value) return;
				_enableFrequency = value;
				RaisePropertyChanged(nameof(EnableFrequency));
			}
		}

		/// <summary>
		/// These defaults apply to every language except the three that the private Create widens.
		/// </summary>
		private GridLength _modeColumnWidth = new GridLength(130);
		public GridLength ModeColumnWidth
		{
			get => _modeColumnWidth;
			set
			{
				if (_modeColumnWidth == value) return;
				_modeColumnWidth = value;
				RaisePropertyChanged(nameof(ModeColumnWidth));
				RefreshProperty(nameof(ModeColumnWidth));
			}
		}

		private GridLength _reqCommentColumnWidth = new GridLength(106);
		public GridLength ReqCommentColumnWidth
		{
			get => _reqCommentColumnWidth;
			set
			{
				if (_reqCommentColumnWidth == value) return;
				_reqCommentColumnWidth = value;
				RaisePropertyChanged(nameof(ReqCommentColumnWidth));
				RefreshProperty(nameof(ReqCommentColumnWidth));
			}
		}

		private GridLength _allowNeverColumnWidth = new GridLength(110);
		public GridLength AllowNeverColumnWidth
		{
			get => _allowNeverColumnWidth;
			set
			{
				if (_allowNeverColumnWidth == value) return;
				_allowNeverColumnWidth = value;
				RaisePropertyChanged(nameof(AllowNeverColumnWidth));
				RefreshProperty(nameof(AllowNeverColumnWidth));
			}
		}

		private double _modeComboboxWidth = 120;
		public double ModeComboboxWidth
		{
			get => _modeComboboxWidth;
			set
			{
				if (_modeComboboxWidth == value) return;
				_modeComboboxWidth = value;
				RaisePropertyChanged(nameof(ModeComboboxWidth));
				RefreshProperty(nameof(ModeComboboxWidth));
			}
		}

		/// <summary>
		/// Shared first step for every public factory. The widths are set here so a public factory
		/// can set its data afterwards without touching layout.
		/// </summary>
		private static EditUserCommandsModeViewModel Create()
		{
			var vm = new EditUserCommandsModeViewModel();

			switch (Global.REVIT_LANGUAGE)
			{
				// German, Spanish, French
				case Autodesk.Revit.ApplicationServices.LanguageType.German:
				case Autodesk.Revit.ApplicationServices.LanguageType.Spanish:
				case Autodesk.Revit.ApplicationServices.LanguageType.French:
					// With these languages the four widths become 144, 166, 130 and 134 instead of
					// the defaults 130, 106, 110 and 120.
					vm.ModeColumnWidth = new GridLength(144);
					vm.ReqCommentColumnWidth = new GridLength(166);
					vm.AllowNeverColumnWidth = new GridLength(130);
					vm.ModeComboboxWidth = 134;
					break;
				default:
					break;
			}

			return vm;
		}

		public static EditUserCommandsModeViewModel Create(Models.PostableCommandSettings postableCommandSettings)
		{
			var vm = Create();

			vm.CommandName = postableCommandSettings.CommandName;
			// A null mode becomes Monitor's integer value, so ModeType can be read safely.
			vm.InterventionMode = postableCommandSettings.InterventionMode ?? (int)InterventionModeType.Monitor;
			vm.ReqComment = postableCommandSettings.ReqComment;
			// With no CommandOverride, the three override fields fall back to false, false and 0.
			vm.UserCanEdit = postableCommandSettings.CommandOverride?.UserCanEdit ?? false;
			vm.AllowNever = postableCommandSettings.CommandOverride?.AllowNever ?? false;
			vm.SnoozeSetting = postableCommandSettings.CommandOverride?.SnoozeSetting ?? 0;
			// Only the FamilyLibrary settings type gets the extra None choice in the mode list.
			vm.GetModeTypeList(postableCommandSettings.SettingsType == UserInteractionSettingsType.FamilyLibrary);
			vm.GetSnoozeSettingList();

			return vm;
		}

		public static EditUserCommandsModeViewModel Create(string commandName, ProtectedPins.ProtectedPinInfo protectedPinInfo)
		{
			var vm = Create();

			// The pin and element-protection factories hide the frequency options and set the
			// override fields to fixed values instead of reading them.
			vm.EnableFrequency = false;
			vm.CommandName = commandName;
			// The mode is taken from the source without a Monitor fallback.
			vm.InterventionMode = protectedPinInfo.ProtectionMode;
			vm.ReqComment = protectedPinInfo.IsRequireCommentForUnpin;
			vm.SnoozeSetting = 0;
			vm.UserCanEdit = false;
			vm.AllowNever = false;
			vm.GetModeTypeList();
			vm.GetSnoozeSettingList();

			return vm;
		}

		public static EditUserCommandsModeViewModel Create(string commandName, GuardianPropertyContract.ElementProtectionExtensibleSetting protectionExtensibleSetting)
		{
			var vm = Create();

			vm.EnableFrequency = false;
			vm.CommandName = commandName;
			vm.InterventionMode = protectionExtensibleSetting.InterventionType;
			vm.ReqComment = protectionExtensibleSetting.IsRequireComment;
			vm.SnoozeSetting = 0;
			vm.UserCanEdit = false;
			vm.AllowNever = false;
			vm.GetModeTypeList();
			vm.GetSnoozeSettingList();

			return vm;
		}

		public static EditUserCommandsModeViewModel Create(Models.WarningTrackingSetting warningTrackingSetting)
		{
			var vm = Create();

			vm.CommandName = warningTrackingSetting.Name;
			// This is the same fallback as for postable commands: a null Mode becomes Monitor.
			vm.InterventionMode = warningTrackingSetting.Mode ?? (int)InterventionModeType.Monitor;
			vm.ReqComment = warningTrackingSetting.ReqComment;
			vm.UserCanEdit = warningTrackingSetting.CommandOverride?.UserCanEdit ?? false;
			vm.AllowNever = warningTrackingSetting.CommandOverride?.AllowNever ?? false;
			vm.SnoozeSetting = warningTrackingSetting.CommandOverride?.SnoozeSetting ?? 0;
			vm.GetModeTypeList();
			vm.GetSnoozeSettingList();

			return vm;
		}

		public static EditUserCommandsModeViewModel Create(NestedCondition.Dialogs.IOrderableRule rule, string commandName, bool addNoneMode = false)
		{
			var vm = Create();

			vm.CommandName = commandName;
			vm.InterventionMode = rule.ProtectionMode ?? (int)InterventionModeType.Monitor;
			vm.ReqComment = rule.ReqComment;
			vm.UserCanEdit = rule.CommandOverride?.UserCanEdit ?? false;
			vm.AllowNever = rule.CommandOverride?.AllowNever ?? false;
			vm.SnoozeSetting = rule.CommandOverride?.SnoozeSetting ?? 0;
			// Whether None is offered is decided by the caller through addNoneMode.
			vm.GetModeTypeList(addNoneMode);
			vm.GetSnoozeSettingList();

			return vm;
		}

		/// <summary>
		/// Builds the Monitor, Guide and Prevent entries, and adds None as a fourth entry only when
		/// asked. The dictionary goes to ModeTypeList only after it is complete, so one
		/// notification is raised.
		/// </summary>
		private void GetModeTypeList(bool addNoneMode = false)
		{
			var modeTypeList = new Dictionary<int, string>
			{
				{ (int)InterventionModeType.Monitor, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor },
				{ (int)InterventionModeType.Guide, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide },
				{ (int)InterventionModeType.Prevent, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent }
			};

			if (addNoneMode) modeTypeList.Add((int)InterventionModeType.None, Properties.Resources.InterventionMode_None);

			ModeTypeList = modeTypeList;
		}

		/// <summary>
		/// Builds the four snooze choices keyed by their CommandSnoozeSetting integer values. The
		/// dictionary is then assigned in one step, so bindings see a complete list.
		/// </summary>
		private void GetSnoozeSettingList()
		{
			var snoozeSettingList = new Dictionary<int, string>
			{
				{ (int)SnoozeSettingOptions.Everytime, Properties.Resources.CommandOverride_SnoozeSettings_Everytime },
				{ (int)SnoozeSettingOptions.OncePerSession, Properties.Resources.CommandOverride_SnoozeSettings_OncePerSession },
				{ (int)SnoozeSettingOptions.Every3Days, Properties.Resources.CommandOverride_SnoozeSettings_Every3Days },
				{ (int)SnoozeSettingOptions.Every7Days, Properties.Resources.CommandOverride_SnoozeSettings_Every7Days }
			};

			SnoozeSettingList = snoozeSettingList;
		}
	}
}
