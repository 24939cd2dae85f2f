/*
 * Holds one extended interaction mode and exposes it as four booleans, one per mode, so that a
 * group of option controls can each bind to one flag. Writing InteractionMode raises change
 * notifications for all four flags and for itself, because any change turns one flag off and
 * another on. Writing a flag to true routes through InteractionMode, so the same notifications
 * fire. The constructor is private, so instances come only from Create.
 */
using Soap.MVVM;
using MelreNix.Model;

namespace Soap.CompanySettings
{
	public class EditExtendedUserInteractionModeViewModel : ViewModelBase
	{
		private GuardianExtendedInteractionMode _interactionMode;

		private EditExtendedUserInteractionModeViewModel(GuardianExtendedInteractionMode currentInteractionMode)
		{
			InteractionMode = currentInteractionMode;
		}

		public static EditExtendedUserInteractionModeViewModel Create(GuardianExtendedInteractionMode currentInteractionMode)
		{
			return new EditExtendedUserInteractionModeViewModel(currentInteractionMode);
		}

		public GuardianExtendedInteractionMode InteractionMode
		{
			get => _interactionMode;
			set
			{
				if (_interactionMode == value) return;
				_interactionMode = value;
				// All four flag names are raised because the flag that was true and the flag that
				// becomes true can be any two of them.
				RaisePropertyChanged(nameof(InteractionModeNormal), nameof(InteractionModeSilent), nameof(InteractionModeReadonly), nameof(InteractionModeDoNothing), nameof(InteractionMode));
				RefreshProperty(nameof(InteractionMode));
			}
		}

		public bool InteractionModeNormal
		{
			get => InteractionMode == GuardianExtendedInteractionMode.Normal;
			set
			{
				// Writing false never changes the mode. The notification below still fires, so a
				// bound control that was unchecked re-reads true. For example, unchecking Normal
				// while the mode is Normal leaves Normal selected, so the mode can be changed only
				// by choosing another one.
				if (InteractionModeNormal == value) return;
				if (value)
				{
					InteractionMode = GuardianExtendedInteractionMode.Normal;
					RefreshProperty(nameof(InteractionModeNormal));
				}
				RaisePropertyChanged(nameof(InteractionModeNormal));
			}
		}

		public bool InteractionModeSilent
		{
			get => InteractionMode == GuardianExtendedInteractionMode.Silent;
			set
			{
				if (InteractionModeSilent == value) return;
				if (value)
				{
					InteractionMode = GuardianExtendedInteractionMode.Silent;
					RefreshProperty(nameof(InteractionModeSilent));
				}
				RaisePropertyChanged(nameof(InteractionModeSilent));
			}
		}

		public bool InteractionModeReadonly
		{
			get => InteractionMode == GuardianExtendedInteractionMode.Readonly;
			set
			{
				if (InteractionModeReadonly == value) return;
				if (value)
				{
					InteractionMode = GuardianExtendedInteractionMode.Readonly;
					RefreshProperty(nameof(InteractionModeReadonly));
				}
				RaisePropertyChanged(nameof(InteractionModeReadonly));
			}
		}

		public bool InteractionModeDoNothing
		{
			get => InteractionMode == GuardianExtendedInteractionMode.DoNothing;
			set
			{
				if (InteractionModeDoNothing == value) return;
				if (value)
				{
					InteractionMode = GuardianExtendedInteractionMode.DoNothing;
					RefreshProperty(nameof(InteractionModeDoNothing));
				}
				RaisePropertyChanged(nameof(InteractionModeDoNothing));
			}
		}
	}
}
