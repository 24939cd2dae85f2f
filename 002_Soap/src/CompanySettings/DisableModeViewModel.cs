/*
 * Edits the intervention-mode options of a company's settings and writes them back into the
 * settings object they came from. Create copies the stored values into observable properties,
 * filling gaps with defaults, and keeps that object. UpdateInterventionSettingsInfo later writes
 * the edited values into that same instance and marks the workspace model dirty. Each setter
 * ignores unchanged values and otherwise raises change notifications. Setters that can affect the
 * result of IsInValidState also notify it.
 */
using System.ComponentModel;
using System.Windows.Markup;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.CompanySettings
{
    public class DisableModeViewModel : ViewModelBase
    {
        /// <summary>
        /// The settings instance handed to Create. Edits are written into this reference rather
        /// than into a copy.
        /// </summary>
        private InterventionSettings _originalInterventionSettings;

        private InterventionSettings originalInterventionSettings
        {
            get => _originalInterventionSettings;
            set
            {
                if (Equals(_originalInterventionSettings, value))
                {
                    return;
                }
                _originalInterventionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(originalInterventionSettings)));
            }
        }

        private bool _isCommentRequired;

        public bool IsCommentRequired
        {
            get => _isCommentRequired;
            set
            {
                if (_isCommentRequired == value)
                {
                    return;
                }
                _isCommentRequired = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCommentRequired)));
                RefreshProperty(nameof(IsCommentRequired));
            }
        }

        private bool _isInstantlyNotify;

        public bool IsInstantlyNotify
        {
            get => _isInstantlyNotify;
            set
            {
                if (_isInstantlyNotify == value)
                {
                    return;
                }
                _isInstantlyNotify = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInstantlyNotify)));
                RefreshProperty(nameof(IsInstantlyNotify));
            }
        }

        private bool _warningOnly;

        public bool WarningOnly
        {
            get => _warningOnly;
            set
            {
                if (_warningOnly == value)
                {
                    return;
                }
                _warningOnly = value;
                // WarningOnly decides which message CheckValidity inspects, so flipping it can
                // change IsInValidState even when neither message changes.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInValidState)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WarningOnly)));
                RefreshProperty(nameof(WarningOnly));
            }
        }

        private string _warningOnlyMessage;

        public string WarningOnlyMessage
        {
            get => _warningOnlyMessage;
            set
            {
                if (string.Equals(_warningOnlyMessage, value))
                {
                    return;
                }
                _warningOnlyMessage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInValidState)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WarningOnlyMessage)));
                RefreshProperty(nameof(WarningOnlyMessage));
            }
        }

        private string _disableMessage;

        public string DisableMessage
        {
            get => _disableMessage;
            set
            {
                if (string.Equals(_disableMessage, value))
                {
                    return;
                }
                _disableMessage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInValidState)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DisableMessage)));
                RefreshProperty(nameof(DisableMessage));
            }
        }

        /// <summary>
        /// IsInValidState has no backing field and runs CheckValidity on every read.
        /// </summary>
        [DependsOn(nameof(WarningOnlyMessage))]
        [DependsOn(nameof(DisableMessage))]
        public bool IsInValidState => CheckValidity();

        private string _invalidStateMessage;

        public string InvalidStateMessage
        {
            get => _invalidStateMessage;
            set
            {
                if (string.Equals(_invalidStateMessage, value))
                {
                    return;
                }
                _invalidStateMessage = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(InvalidStateMessage)));
                RefreshProperty(nameof(InvalidStateMessage));
            }
        }

        /// <summary>
        /// Returns false when the message for the active mode is null, empty or whitespace. The
        /// other mode's message is ignored. For example, with WarningOnly true and
        /// WarningOnlyMessage "  ", the result is false even if DisableMessage holds text.
        /// </summary>
        private bool CheckValidity()
        {
            // Reading IsInValidState therefore resets InvalidStateMessage. This raises a change
            // notification whenever the message was not already empty.
            InvalidStateMessage = string.Empty;

            if ((WarningOnly && string.IsNullOrWhiteSpace(WarningOnlyMessage)) ||
                (!WarningOnly && string.IsNullOrWhiteSpace(DisableMessage)))
            {
                return false;
            }

            return true;
        }

        public static DisableModeViewModel Create(InterventionSettings originalInterventionSettings)
        {
            // A null Mode2 falls back to Disable, so WarningOnly is true only when the stored mode
            // equals WarningOnly. Null flags default to true.
            var viewModel = new DisableModeViewModel
            {
                WarningOnly = originalInterventionSettings.Mode2.GetValueOrDefault((int)EInterventionMode.Disable) ==
                              (int)EInterventionMode.WarningOnly,
                IsCommentRequired = originalInterventionSettings.IsCommentRequired.GetValueOrDefault(true),
                IsInstantlyNotify = originalInterventionSettings.IsInstantNotificationEnabled.GetValueOrDefault(true)
            };

            // The ?? operator replaces only null, so a stored empty or blank message is kept as
            // is. That leaves IsInValidState false for that mode until the user enters text.
            viewModel.WarningOnlyMessage = originalInterventionSettings.WarningOnlyMessage ??
                                           Resources.CompanySettingsView_DefaultInterventionWarningMessage;
            viewModel.DisableMessage = originalInterventionSettings.DisbledMessage ??
                                       Resources.CompanySettingsView_DefaultInterventionDisableMessage;

            // The instance is stored after the property setup, then RefreshAllProperties refreshes
            // every property once the view model is complete.
            viewModel.originalInterventionSettings = originalInterventionSettings;
            viewModel.RefreshAllProperties();
            return viewModel;
        }

        /// <summary>
        /// The settings come from the instance stored by Create. A view model built with the
        /// parameterless constructor has none to write into.
        /// </summary>
        public InterventionSettings UpdateInterventionSettingsInfo(WorkspaceInfo workspaceInfo)
        {
            return UpdateInterventionSettingsInfo(workspaceInfo, originalInterventionSettings, WarningOnly,
                WarningOnlyMessage, DisableMessage, IsCommentRequired, IsInstantlyNotify);
        }

        /// <summary>
        /// Mode2 is always written as either WarningOnly or Disable, whatever value it held before.
        /// Both messages are saved regardless of the mode. IsModelDirty is set to true even when no
        /// value changed. The same instance that was passed in is returned.
        /// </summary>
        private static InterventionSettings UpdateInterventionSettingsInfo(WorkspaceInfo workspaceInfo,
            InterventionSettings interventionSettings, bool warningOnly, string warningOnlyMessage,
            string disableMessage, bool isCommentRequired, bool isInstantlyNotify)
        {
            interventionSettings.Mode2 = warningOnly ? (int)EInterventionMode.WarningOnly : (int)EInterventionMode.Disable;
            interventionSettings.WarningOnlyMessage = warningOnlyMessage;
            interventionSettings.DisbledMessage = disableMessage;
            interventionSettings.IsCommentRequired = isCommentRequired;
            interventionSettings.IsInstantNotificationEnabled = isInstantlyNotify;
            workspaceInfo.IsModelDirty = true;
            return interventionSettings;
        }
    }
}
