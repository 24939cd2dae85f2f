/*
 * Backs the pin-protection dialog for one or more selected Revit elements. The constructor sets
 * Result to Cancel and builds AdminPreferencesForUnpin. It takes these preferences from the stored
 * protection info of a single selected element, and otherwise from the applicable user interaction
 * settings. The two commands close the associated window with Result No or Yes. The Yes path then
 * opens a settings dialog, but only for users with admin rights on the project cookie. Confirmed
 * values from that dialog are copied back into AdminPreferencesForUnpin, and cancelling it turns
 * Result back to Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.CompanySettings;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using Soap.Extensions;

namespace Soap.ProtectedPins
{
	public class GuardianElementPinProtectionViewModel : ViewModelBase
	{
		#region Fields
		private Document document;
		/// <summary>
		/// Set to Cancel in the constructor and changed only by the two commands or a cancelled
		/// settings dialog, so closing the window another way reports Cancel.
		/// </summary>
		private TaskDialogResult _result;
		private string _projectCookie;
		private ProtectedPinInfo _adminPreferencesForUnpin;
		private bool _isRequirePasswordForEdit;
		private bool _areMultipleElementsSelected;
		#endregion

		#region Properties
		public ActionRelayCommand AllowUserToUnpinCommand { get; }
		public ActionRelayCommand WarnUserToUnpinCommand { get; }

		public TaskDialogResult Result
		{
			get => _result;
			set
			{
				if (_result == value) return;
				_result = value;
				NotifyPropertyChanged(nameof(GuardianElementPinProtectionViewModel.Result));
			}
		}

		public string ProjectCookie
		{
			get => _projectCookie;
			set
			{
				// The comparison ignores case, so a cookie that differs only in letter case raises
				// no notifications. HasAdminPriviledges is notified as well because it is computed
				// from the cookie.
				if (string.Equals(_projectCookie, value, StringComparison.OrdinalIgnoreCase)) return;
				_projectCookie = value;
				NotifyPropertyChanged(nameof(GuardianElementPinProtectionViewModel.HasAdminPriviledges));
				NotifyPropertyChanged(nameof(GuardianElementPinProtectionViewModel.ProjectCookie));
			}
		}

		/// <summary>
		/// Recomputed on every read rather than cached. When the constructor got a null document,
		/// ProjectCookie stays null and this is evaluated with null.
		/// </summary>
		public bool HasAdminPriviledges => RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(ProjectCookie);

		public ProtectedPinInfo AdminPreferencesForUnpin
		{
			get => _adminPreferencesForUnpin;
			set
			{
				// Equals uses ProtectedPinInfo's own equality if it overrides it, and reference
				// identity otherwise.
				if (Equals(_adminPreferencesForUnpin, value)) return;
				_adminPreferencesForUnpin = value;
				NotifyPropertyChanged(nameof(GuardianElementPinProtectionViewModel.AdminPreferencesForUnpin));
				RefreshProperty("AdminPreferencesForUnpin");
			}
		}

		public bool RequirePassword
		{
			get => _isRequirePasswordForEdit;
			set
			{
				if (_isRequirePasswordForEdit == value) return;
				_isRequirePasswordForEdit = value;
				NotifyPropertyChanged(nameof(GuardianElementPinProtectionViewModel.RequirePassword));
			}
		}

		public bool AreMultipleElementSelected
		{
			get => _areMultipleElementsSelected;
			set
			{
				if (_areMultipleElementsSelected == value) return;
				_areMultipleElementsSelected = value;
				NotifyPropertyChanged(nameof(GuardianElementPinProtectionViewModel.AreMultipleElementSelected));
			}
		}
		#endregion

		#region AllowUserToUnpin
		/// <summary>
		/// Reports No and closes the window. With no associated window, only Result changes.
		/// </summary>
		private void AllowUserToUnpin()
		{
			this.Result = TaskDialogResult.No;
			AssociatedWindow?.GetWindow()?.Close();
		}
		#endregion

		#region Constructor
		public GuardianElementPinProtectionViewModel(Document document, IEnumerable<Element> selectedElements)
		{
			this.document = document;
			// Count() walks the whole sequence. A null, empty or one-element selection counts as
			// single; for example, two elements give true.
			AreMultipleElementSelected = selectedElements != null && selectedElements.Count() > 1;
			AllowUserToUnpinCommand = new ActionRelayCommand(AllowUserToUnpin);
			WarnUserToUnpinCommand = new ActionRelayCommand(WarnUserToUnpin);
			Result = TaskDialogResult.Cancel;

			// Creates the object that the steps below fill field by field.
			if (AdminPreferencesForUnpin == null)
				AdminPreferencesForUnpin = new ProtectedPinInfo();

			if (this.document != null)
			{
				this.ProjectCookie = MappingHelper.GetSoapDocumentCookie(document);
				RefreshProperty("HasAdminPriviledges");
			}

			ProtectedPinInfo firstSelectedElementPPM = null;
			// Only for a single or empty selection. FirstOrDefault stops at the first element
			// whose stored info is not null, and with no elements the value stays null.
			if (!AreMultipleElementSelected && selectedElements != null)
				firstSelectedElementPPM = selectedElements.Select(x => PinExtensibleStorageHelper.GetProtectedPinInfoObject(x))
					.Where(x => x != null).FirstOrDefault();

			var useInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(this.document, true);

			// Stored per-element settings take precedence over user interaction settings. Fields
			// are copied onto the new object, so the stored object itself is not held by this view
			// model.
			if (firstSelectedElementPPM != null)
			{
				this.AdminPreferencesForUnpin.AdminComment = firstSelectedElementPPM.AdminComment;
				this.AdminPreferencesForUnpin.AdminCommentRtf = firstSelectedElementPPM.AdminCommentRtf;
				this.AdminPreferencesForUnpin.RTFReference = firstSelectedElementPPM.RTFReference;
				this.AdminPreferencesForUnpin.IsRequireCommentForUnpin = firstSelectedElementPPM.IsRequireCommentForUnpin;
				this.AdminPreferencesForUnpin.IsInstantlyNotifyOnUnpin = firstSelectedElementPPM.IsInstantlyNotifyOnUnpin;
				this.AdminPreferencesForUnpin.ProtectionMode = firstSelectedElementPPM.ProtectionMode;
			}
			else if (useInteractionSettings != null)
			{
				this.AdminPreferencesForUnpin.AdminComment = useInteractionSettings.PinProtectionSettings?.UnpinProtectionSettings?.Message;
				this.AdminPreferencesForUnpin.AdminCommentRtf = useInteractionSettings.PinProtectionSettings?.UnpinProtectionSettings?.MessageRtf;
				this.AdminPreferencesForUnpin.RTFReference = useInteractionSettings.PinProtectionSettings?.UnpinProtectionSettings?.RTFReference;
				// Missing settings at any level of the chain fall back to false for comment and
				// notify, and to 0 for the mode.
				this.AdminPreferencesForUnpin.IsRequireCommentForUnpin = (bool)(useInteractionSettings.PinProtectionSettings?.UnpinProtectionSettings?.ReqComment ?? false);
				this.AdminPreferencesForUnpin.IsInstantlyNotifyOnUnpin = (bool)(useInteractionSettings.PinProtectionSettings?.UnpinProtectionSettings?.SendEmail ?? false);
				this.AdminPreferencesForUnpin.ProtectionMode = (int)(useInteractionSettings.PinProtectionSettings?.UnpinProtectionSettings?.ProtectionMode ?? 0);
			}
		}
		#endregion

		#region WarnUserToUnpin
		/// <summary>
		/// The dialog closes first and Result becomes Yes. For admins the settings dialog then
		/// opens modally and may reset Result to Cancel.
		/// </summary>
		private void WarnUserToUnpin()
		{
			this.Result = TaskDialogResult.Yes;
			AssociatedWindow?.GetWindow()?.Close();
			if (HasAdminPriviledges)
			{
				OpenProtectedPinSettingsDialog();
			}

		}

		/// <summary>
		/// Seeds the settings dialog from the current AdminPreferencesForUnpin, with the password
		/// requirement off and empty warning text and tooltip.
		/// </summary>
		private void OpenProtectedPinSettingsDialog()
		{
			var pinProtection = Resources.Common_ProtectedPins;
			var frameProtection = string.Empty;
			var description = Resources.UserMessageInteractionSettingsView_PinProtection_DescriptionText;
			var commandTitle = Resources.GuardianInterventionView_CommandMessage_Unpin;
			var messageType = UserMessageSettingsType.PinProtection;

			var userInteractionSettingsView = new UserMessageInteractionSettingsView(null,
				UserMessageSettingsType.PinProtection);
			var settingsViewModel = UserMessageInteractionSettingsViewModel.Create(
				adminComment: AdminPreferencesForUnpin.AdminComment,
				adminCommentRtf: AdminPreferencesForUnpin.AdminCommentRtf,
				rtfRef: AdminPreferencesForUnpin.RTFReference,
				deleteOrWarningText: string.Empty,
				isRequireComment: AdminPreferencesForUnpin.IsRequireCommentForUnpin,
				isRequirePassword: false,
				isNotify: AdminPreferencesForUnpin.IsInstantlyNotifyOnUnpin,
				messageSettingsType: messageType,
				modeValue: AdminPreferencesForUnpin.ProtectionMode,
				title: pinProtection,
				tooltip: frameProtection,
				description: description,
				commandMessage: commandTitle
				);
			userInteractionSettingsView.DataContext = settingsViewModel;
			settingsViewModel.AssociatedWindow = userInteractionSettingsView;
			// Blocks until the settings dialog closes; only an explicit true result counts as
			// confirmed.
			var dialogResult = userInteractionSettingsView.ShowDialog();
			if (dialogResult == true)
			{
				// Values are copied back only when IsControlPressed is false and the type is still
				// PinProtection. Otherwise a confirmed dialog leaves the preferences untouched and
				// Result stays Yes.
				if (!settingsViewModel.IsControlPressed && settingsViewModel.MessageType == UserMessageSettingsType.PinProtection)
				{
					AdminPreferencesForUnpin.AdminComment = settingsViewModel.AdminComment;
					AdminPreferencesForUnpin.AdminCommentRtf = settingsViewModel.AdminCommentRtf;
					// With no RTF reference, the plain comment also fills the RTF field when that
					// field is blank. For example, AdminComment "Do not move" with an empty
					// AdminCommentRtf stores "Do not move" in both.
					if (settingsViewModel.RTFReference == null)
					{
						AdminPreferencesForUnpin.RTFReference = null;
						if (!string.IsNullOrWhiteSpace(settingsViewModel.AdminComment) && string.IsNullOrWhiteSpace(settingsViewModel.AdminCommentRtf))
							AdminPreferencesForUnpin.AdminCommentRtf = settingsViewModel.AdminComment;
					}
					else if (!string.IsNullOrWhiteSpace(settingsViewModel.AdminCommentRtf))
						AdminPreferencesForUnpin.RTFReference = new RTFReference()
						{
							ExtentHeight = settingsViewModel.RTFReference.ExtentHeight,
							ExtentWidth = settingsViewModel.RTFReference.ExtentWidth,
							MinWidth = settingsViewModel.RTFReference.MinWidth,

						};

					// A null answer counts as false here.
					AdminPreferencesForUnpin.IsRequireCommentForUnpin = settingsViewModel.IsCommentRequired == true;
					// Unlike the comment flag, a null notify answer defaults to true, and a null
					// mode defaults to 0.
					AdminPreferencesForUnpin.IsInstantlyNotifyOnUnpin = settingsViewModel.IsInstantlyNotify ?? true;
					AdminPreferencesForUnpin.ProtectionMode = settingsViewModel.CurrentMode ?? 0;
				}
			}
			else
			{
				// Dismissing the settings dialog cancels the whole action even though the user
				// chose the Yes command.
				this.Result = TaskDialogResult.Cancel;
			}
		}
		#endregion

        /// <summary>
        /// Resolves the current selection's element ids to elements and drops ids that no longer
        /// resolve.
        /// </summary>
        private static IEnumerable<Element> GetSelectedPinnedElements(Document document)
        {
            UIDocument uiDocument = new UIDocument(document);

            if (uiDocument != null)
                return uiDocument.Selection.GetElementIds().Select(x => document.GetElement(x)).Where(x => x != null);

            return null;
        }
    }
}
