/*
 * View model for a company settings window that runs inside Revit. It works on copies: basic data
 * cloned from the session cache, a deep-cloned admin list, and deep-cloned settings passed into
 * sub-dialogs. Toggle setters and dialog results push edits into those copies or into the current
 * workspace object, and logos are resized in memory. Nothing goes to the backend until
 * perform_ConfirmAllChangesAsync, which sends admin creations, edits and deletions to Backendless.
 * It then saves the basic data, uploads or removes the logos and refreshes the session and Revit
 * caches.
 */
using Soap.CompanySettings.FileOpeningProtectionSettings;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.License;
using Soap.MessageDialogs;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Form = System.Windows.Forms;
using ImageProcessor;
using Newtonsoft.Json.Linq;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;
using SOAPBackendlessAPI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Size = System.Drawing.Size;

namespace Soap.CompanySettings
{
    /// <summary>
    /// State is loaded once in the constructor and held until the confirm method runs. Dialog
    /// commands change only this state, the cloned admin list and CurrentWorkspaceInfo. Dirty flags
    /// (IsModelDirty, the logo image flags) and the two removal flags decide what the confirm step
    /// sends.
    /// </summary>
    public class CompanySettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Read only by PopulateCurrentDocInfo, which derives the project cookie from it when it is
        /// a valid Revit object.
        /// </summary>
        internal Document document;
        internal Autodesk.Revit.ApplicationServices.Application application;

        #region DataProperties
        /// <summary>
        /// Set in the constructor from SessionLightCacheSync.Instance.CloneBasicData(). It must be
        /// non-null before SetupWorkspaceSettingValue runs, because each toggle setter calls an
        /// Action_Workspace_ method on it.
        /// </summary>
        private BasicCacheData _localBasicData;

        public BasicCacheData LocalBasicData
        { get { return _localBasicData; } set { if (Equals(_localBasicData, value)) return; _localBasicData = value; OnPropertyChanged(nameof(LocalBasicData)); } }
        #endregion

        #region Copy Company Logo

        /// <summary>
        /// Get-only commands, each bound in the constructor to a private method of this class.
        /// </summary>
        public ActionRelayCommand UploadCompanyLogoCommand { get; }
        public ActionRelayCommand RemoveCompanyLogoCommand { get; }
        #endregion

        #region Copy Company Square Logo

        /// <summary>
        /// Unlike most commands here, this one has a setter that raises PropertyChanged, so it can
        /// be replaced after construction.
        /// </summary>
        private ActionRelayCommand _uploadSquareCompanyLogoCommand;

        public ActionRelayCommand UploadSquareCompanyLogoCommand
        {
            get => _uploadSquareCompanyLogoCommand;
            set
            {
                if (Equals(_uploadSquareCompanyLogoCommand, value)) return;
                _uploadSquareCompanyLogoCommand = value;
                OnPropertyChanged(nameof(UploadSquareCompanyLogoCommand));
            }
        }

        /// <summary>
        /// Reads the chosen PNG and resizes it to 100 by 100 through ResizeImage(byte[]). It stores
        /// the result as the pending square logo, shows it in the window and marks the workspace
        /// flag that the confirm step checks. If resizing yields an empty stream, nothing changes:
        /// the old stream, the dirty flag and the removal flag all stay as they were.
        /// </summary>
        private void UploadSquareCompanyLogo()
        {
            Form.OpenFileDialog dialog = new Form.OpenFileDialog()
            {
                RestoreDirectory = true,
                Title = Resources.CompanySettingsViewModel_UploadCompanyLogo_Select_image,
                DefaultExt = "png",
                Filter = "png files (*.png)|*.png",
                CheckFileExists = true,
                CheckPathExists = true,
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                !string.IsNullOrWhiteSpace(dialog.FileName))
            {
                // File.ReadAllBytes loads the whole file before resizing; the chosen path is not
                // kept anywhere.
                MemoryStream resizeImage = ResizeImage(File.ReadAllBytes(dialog.FileName));

                if (resizeImage != null)
                {
                    ResizedSquareLogoStream = resizeImage;
                    RefreshSquareLogo();

                    // IsCompanySquareLogoImageDirty is what makes perform_ConfirmAllChangesAsync
                    // upload ResizedSquareLogoStream.
                    if (CurrentWorkspaceInfo != null)
                    {
                        CurrentWorkspaceInfo.IsCompanySquareLogoImageDirty = true;
                    }

                    // An earlier Remove in the same session is cancelled. Otherwise the confirm
                    // step would skip the upload, because its upload branch requires the removal
                    // flag to be false.
                    if (isCompanySquareLogoToBeRemoved)
                    {
                        isCompanySquareLogoToBeRemoved = false;
                    }
                }
            }
        }

        private ActionRelayCommand _removeSquareCompanyLogoCommand;

        public ActionRelayCommand RemoveSquareCompanyLogoCommand
        {
            get => _removeSquareCompanyLogoCommand;
            set
            {
                if (Equals(_removeSquareCompanyLogoCommand, value)) return;
                _removeSquareCompanyLogoCommand = value;
                OnPropertyChanged(nameof(RemoveSquareCompanyLogoCommand));
            }
        }

        /// <summary>
        /// Marks the square logo for deletion without calling the backend; the blob removal happens
        /// only in perform_ConfirmAllChangesAsync.
        /// </summary>
        private void RemoveSquareCompanyLogo()
        {
            ResizedSquareLogoStream = null;
            isCompanySquareLogoToBeRemoved = true;

            // The dirty flag is cleared so the confirm step takes the removal branch, which
            // requires the flag not to be true, instead of uploading.
            if (CurrentWorkspaceInfo != null && CurrentWorkspaceInfo.IsCompanySquareLogoImageDirty)
            {
                CurrentWorkspaceInfo.IsCompanySquareLogoImageDirty = false;
            }

            RefreshSquareLogo();
        }
        #endregion

        #region Data Access Account

        /// <summary>
        /// Data-access commands. The copy commands do nothing while ExternalDataAccessUserInfo is
        /// null.
        /// </summary>
        public ActionRelayCommand EnableDataAccessForCompanyCommand { get; }
        public ActionRelayCommand CopyAccountIdCommand { get; }
        public ActionRelayCommand CopyServerNameCommand { get; }
        public ActionRelayCommand CopyDatabaseNameCommand { get; }
        public ActionRelayCommand CopyLoginCommand { get; }
        public ActionRelayCommand CopyPasswordCommand { get; }
        public ActionRelayCommand ResetDataAccessPasswordCommand { get; }
        public ActionRelayCommand AddBackendlessAdminCommand { get; }
        public ActionRelayCommand EditBackendlessAdminCommand { get; }
        public ActionRelayCommand MarkBackendlessAdminAsDeletedCommand { get; }
        /// <summary>
        /// Takes a command parameter; OpenUserMessageInteractionSettings acts only when that
        /// parameter is a UserMessageSettingsType.
        /// </summary>
        public ActionRelayParameterCommand OpenUserMessageInteractionSettingsCommand { get; }
        #endregion

        #region File Open Protection Setting Command
        public ActionRelayCommand FileOpenProtectionSettingCommand { get; }

        /// <summary>
        /// Opens the file-opening protection dialog, owned by this view model's window when one is
        /// associated.
        /// </summary>
        private void FileOpenProtectionSetting()
        {
            FileOpeningProtectionSettingView view = new FileOpeningProtectionSettingView(this.AssociatedWindow?.GetWindow());
            // The dialog edits a deep clone, so closing it with Cancel leaves the workspace's
            // settings untouched.
            var viewModel = FileOpeningProtectionSettingViewModel.Create(
                SoapCommonUtils.DeepClone(CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings));

            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            // ShowDialog returns bool?, so "is true" treats both false and null as cancel. The
            // result is applied only when a workspace is loaded and the dialog produced settings.
            if (view.ShowDialog() is true &&
                CurrentWorkspaceInfo != null && viewModel.CustomInteractionSettings != null)
            {
                CurrentWorkspaceInfo.ChangeFileOpeningProtectionSetup(viewModel.CustomInteractionSettings);
            }
        }
        #endregion

        #region Project Central Setting Command
        public ActionRelayCommand OpenProjecctCentralSettingsCommand { get; }

        /// <summary>
        /// Same pattern as FileOpenProtectionSetting: a deep clone of the custom interaction
        /// settings goes in, and ProjectCentralAccessSettings comes back through
        /// ChangeProjectCentralAccessSettings only on OK.
        /// </summary>
        private void OpenProjecctCentralSettings()
        {
            ProjectCentralAccessSettingsView view = new ProjectCentralAccessSettingsView(this.AssociatedWindow?.GetWindow());
            var viewModel = ProjectCentralAccessSettingsViewModel.Create(
                SoapCommonUtils.DeepClone(CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings));

            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            if (view.ShowDialog() is true &&
                CurrentWorkspaceInfo != null && viewModel.ProjectCentralAccessSettings != null)
            {
                CurrentWorkspaceInfo.ChangeProjectCentralAccessSettings(viewModel.ProjectCentralAccessSettings);
            }
        }
        #endregion

        #region User Message Interaction Settings
        /// <summary>
        /// Shared editor for four message settings. The parameter picks which stored setting fills
        /// the dialog and which resource strings and window height are used. On OK the edited
        /// values are written back into the same setting, and the matching Change method on
        /// CurrentWorkspaceInfo is called.
        /// </summary>
        private void OpenUserMessageInteractionSettings(object messageSettingsType)
        {
            if (messageSettingsType is UserMessageSettingsType settingsType)
            {
                // These locals keep their defaults for any value a branch does not read. For
                // example, OpenCentralFile and PauseGuardian leave all four file-type flags null.
                bool? isCommentRequired = false;
                bool? isInstantlyNotify = false;
                string message = string.Empty;
                string messageRtf = string.Empty;
                RTFReference rtfReference = null;
                string userComment = string.Empty;
                string title = string.Empty;
                string subTitle = string.Empty;
                string description = string.Empty;
                string commandMessage = string.Empty;
                int? protectionMode = null;
                bool? forFamily = null;
                bool? forTemplate = null;
                bool? forNonWorkshared = null;
                bool? forWorkshared = null;

                // The view receives the settings type as well as the owner window, so its layout
                // can vary by type before the height set below.
                UserMessageInteractionSettingsView view = new UserMessageInteractionSettingsView(this.AssociatedWindow.GetWindow(), settingsType);
                var customSettings = CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings;

                // Upgrade and save-on-earlier-version also carry the four file-type flags, and
                // both use a height of 256. The two types without file-type flags use 164.
                if (settingsType == UserMessageSettingsType.UpgradeSettings)
                {
                    var upgradeSetting = customSettings?.UpgradeRevitFileProtectionSetting;
                    isCommentRequired = upgradeSetting?.ReqComment;
                    isInstantlyNotify = upgradeSetting?.SendEmail;
                    message = upgradeSetting?.Message;
                    messageRtf = upgradeSetting?.MessageRtf;
                    rtfReference = upgradeSetting?.RTFReference;
                    protectionMode = upgradeSetting?.ProtectionMode;
                    title = Resources.CompanySettings_UpgradeSettings_Title;
                    subTitle = string.Empty;
                    description = Resources.CompanySettings_UpgradeSettings_Description;
                    commandMessage = Resources.CompanySettings_UpgradeSettings_CommandMessage;
                    forFamily = upgradeSetting?.ProtectionFileType?.ForFamily;
                    forTemplate = upgradeSetting?.ProtectionFileType?.ForTemplate;
                    forNonWorkshared = upgradeSetting?.ProtectionFileType?.ForNonWorkshared;
                    forWorkshared = upgradeSetting?.ProtectionFileType?.ForWorkshared;
                    view.Height = 256d;
                    view.MinHeight = 256d;
                }
                else if (settingsType == UserMessageSettingsType.OpenCentralFile)
                {
                    var openCentralSetting = customSettings?.OpenCentralFileProtectionSetting;
                    isCommentRequired = openCentralSetting?.ReqComment;
                    isInstantlyNotify = openCentralSetting?.SendEmail;
                    message = openCentralSetting?.Message;
                    messageRtf = openCentralSetting?.MessageRtf;
                    rtfReference = openCentralSetting?.RTFReference;
                    protectionMode = openCentralSetting?.ProtectionMode;
                    title = Resources.CompanySettings_OpenCentralFile_Title;
                    subTitle = string.Empty;
                    description = Resources.CompanySettings_OpenCentralFile_Description;
                    commandMessage = Resources.CompanySettings_OpenCentralFile_CommandMessage;
                    view.Height = 164d;
                    view.MinHeight = 164d;
                }
                else if (settingsType == UserMessageSettingsType.SaveOnEarlierFileVersion)
                {
                    var saveOnEarlierSetting = customSettings?.SaveOnEarlyVersionProtectionSetting;
                    forFamily = saveOnEarlierSetting?.ProtectionFileType?.ForFamily;
                    forTemplate = saveOnEarlierSetting?.ProtectionFileType?.ForTemplate;
                    forNonWorkshared = saveOnEarlierSetting?.ProtectionFileType?.ForNonWorkshared;
                    forWorkshared = saveOnEarlierSetting?.ProtectionFileType?.ForWorkshared;
                    isCommentRequired = saveOnEarlierSetting?.ReqComment;
                    isInstantlyNotify = saveOnEarlierSetting?.SendEmail;
                    message = saveOnEarlierSetting?.Message;
                    messageRtf = saveOnEarlierSetting?.MessageRtf;
                    rtfReference = saveOnEarlierSetting?.RTFReference;
                    protectionMode = saveOnEarlierSetting?.ProtectionMode;
                    title = Resources.CompanySettings_SaveOnEarlierFileVersion_Title;
                    subTitle = string.Empty;
                    description = Resources.CompanySettings_SaveOnEarlierFileVersion_Description;
                    commandMessage = Resources.CompanySettings_SaveOnEarlierFileVersion_CommandMessage;
                    view.Height = 256d;
                    view.MinHeight = 256d;
                }
                else if (settingsType == UserMessageSettingsType.PauseGuardian)
                {
                    var pauseSetting = customSettings?.PauseGuardianProtectionSetting;
                    isCommentRequired = pauseSetting?.ReqComment;
                    isInstantlyNotify = pauseSetting?.SendEmail;
                    message = pauseSetting?.Message;
                    messageRtf = pauseSetting?.MessageRtf;
                    rtfReference = pauseSetting?.RTFReference;
                    protectionMode = pauseSetting?.ProtectionMode;
                    title = Resources.CompanySettings_PauseGuardian_Title;
                    subTitle = string.Empty;
                    description = Resources.CompanySettings_PauseGuardian_Description;
                    commandMessage = Resources.CompanySettings_PauseGuardian_CommandMessage;
                    view.Height = 164d;
                    view.MinHeight = 164d;
                }

                // Arguments are positional. The fixed false and null values after
                // isCommentRequired and forWorkshared fill parameters this caller never uses.
                var viewModel = UserMessageInteractionSettingsViewModel.Create(message, messageRtf, rtfReference, userComment,
                    isCommentRequired, null, isInstantlyNotify, settingsType, protectionMode, title, subTitle, description,
                    commandMessage, forFamily, forTemplate, forNonWorkshared, forWorkshared, false, null, false, null);

                view.DataContext = viewModel;
                viewModel.AssociatedWindow = view;

                // A dialog closed with OK while IsControlPressed is true is treated like a cancel,
                // and no settings are written.
                if (view.ShowDialog() is true && !viewModel.IsControlPressed)
                {
                    // Unlike the other dialogs, this one writes into the live settings object
                    // rather than a clone. The object is mutated in place and then handed to the
                    // Change method for the chosen type.
                    var interactionSettings = CurrentWorkspaceInfo.WorkspaceSettings.CustomInteractionSettings;

                    if (viewModel.MessageType == UserMessageSettingsType.UpgradeSettings)
                    {
                        var setting = interactionSettings.UpgradeRevitFileProtectionSetting;
                        setting.ProtectionFileType.ForFamily = viewModel.IsForRevitFamilyFile;
                        setting.ProtectionFileType.ForTemplate = viewModel.IsForRevitTemplateFile;
                        setting.ProtectionFileType.ForNonWorkshared = viewModel.IsForRevitNonWorksharedFile;
                        setting.ProtectionFileType.ForWorkshared = viewModel.IsForRevitWorksharedFile;
                        setting.Message = viewModel.AdminComment;
                        setting.MessageRtf = viewModel.AdminCommentRtf;

                        // If the admin typed plain text but the RTF field is blank, the plain text
                        // is stored as MessageRtf too. For example, AdminComment "Please confirm"
                        // with an empty AdminCommentRtf ends with both fields holding "Please
                        // confirm".
                        if (!string.IsNullOrWhiteSpace(viewModel.AdminComment) && string.IsNullOrWhiteSpace(viewModel.AdminCommentRtf))
                        {
                            setting.MessageRtf = viewModel.AdminComment;
                        }

                        setting.RTFReference = viewModel.RTFReference;
                        setting.ReqComment = viewModel.IsCommentRequired;
                        setting.SendEmail = viewModel.IsInstantlyNotify;
                        setting.ProtectionMode = viewModel.CurrentMode;
                        CurrentWorkspaceInfo.ChangeUpgradeCustomInteractionSettings(interactionSettings);
                    }
                    else if (viewModel.MessageType == UserMessageSettingsType.OpenCentralFile)
                    {
                        var setting = interactionSettings.OpenCentralFileProtectionSetting;
                        setting.Message = viewModel.AdminComment;
                        setting.MessageRtf = viewModel.AdminCommentRtf;

                        if (!string.IsNullOrWhiteSpace(viewModel.AdminComment) && string.IsNullOrWhiteSpace(viewModel.AdminCommentRtf))
                        {
                            setting.MessageRtf = viewModel.AdminComment;
                        }

                        setting.RTFReference = viewModel.RTFReference;
                        setting.ReqComment = viewModel.IsCommentRequired;
                        setting.SendEmail = viewModel.IsInstantlyNotify;
                        setting.ProtectionMode = viewModel.CurrentMode;
                        CurrentWorkspaceInfo.ChangeOpenCentralFileCustomInteractionSettings(interactionSettings);
                    }
                    else if (viewModel.MessageType == UserMessageSettingsType.SaveOnEarlierFileVersion)
                    {
                        var setting = interactionSettings.SaveOnEarlyVersionProtectionSetting;
                        setting.ProtectionFileType.ForFamily = viewModel.IsForRevitFamilyFile;
                        setting.ProtectionFileType.ForTemplate = viewModel.IsForRevitTemplateFile;
                        setting.ProtectionFileType.ForNonWorkshared = viewModel.IsForRevitNonWorksharedFile;
                        setting.ProtectionFileType.ForWorkshared = viewModel.IsForRevitWorksharedFile;
                        setting.Message = viewModel.AdminComment;
                        setting.MessageRtf = viewModel.AdminCommentRtf;

                        if (!string.IsNullOrWhiteSpace(viewModel.AdminComment) && string.IsNullOrWhiteSpace(viewModel.AdminCommentRtf))
                        {
                            setting.MessageRtf = viewModel.AdminComment;
                        }

                        setting.RTFReference = viewModel.RTFReference;
                        setting.ReqComment = viewModel.IsCommentRequired;
                        setting.SendEmail = viewModel.IsInstantlyNotify;
                        setting.ProtectionMode = viewModel.CurrentMode;
                        CurrentWorkspaceInfo.ChangeSaveOnEarlierVersionCustomInteractionSettings(interactionSettings);
                    }
                    else if (viewModel.MessageType == UserMessageSettingsType.PauseGuardian)
                    {
                        var setting = interactionSettings.PauseGuardianProtectionSetting;
                        setting.Message = viewModel.AdminComment;
                        setting.MessageRtf = viewModel.AdminCommentRtf;

                        if (!string.IsNullOrWhiteSpace(viewModel.AdminComment) && string.IsNullOrWhiteSpace(viewModel.AdminCommentRtf))
                        {
                            setting.MessageRtf = viewModel.AdminComment;
                        }

                        setting.RTFReference = viewModel.RTFReference;
                        setting.ReqComment = viewModel.IsCommentRequired;
                        setting.SendEmail = viewModel.IsInstantlyNotify;
                        setting.ProtectionMode = viewModel.CurrentMode;
                        CurrentWorkspaceInfo.ChangePauseGuardianCustomInteractionSettings(interactionSettings);
                    }
                }
            }
        }
        #endregion

        #region Efit Intervention Settings
        public ActionRelayCommand EditPasswordCommand { get; }

        /// <summary>
        /// Passes the current OverridePassword into the dialog. On OK, the dialog's
        /// UserOverwrittenPassword goes to
        /// CurrentWorkspaceInfo.ChangeUserInteractionOverridePassword.
        /// </summary>
        private void EditPassword()
        {
            EditPasswordView view = new EditPasswordView(this.AssociatedWindow?.GetWindow());
            var viewModel = EditPasswordViewModel.Create(
                CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.OverridePassword, null);

            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            if (view.ShowDialog() is true)
            {
                CurrentWorkspaceInfo.ChangeUserInteractionOverridePassword(viewModel.UserOverwrittenPassword);
            }
        }

        private string _currentOpenProjectCookie;

        /// <summary>
        /// Compared ordinally, so cookies differing only by case count as a change and raise
        /// PropertyChanged.
        /// </summary>
        private string CurrentOpenProjectCookie
        {
            get { return _currentOpenProjectCookie; }
            set
            {
                if (string.Equals(_currentOpenProjectCookie, value, StringComparison.Ordinal)) return;
                _currentOpenProjectCookie = value;
                OnPropertyChanged(nameof(CurrentOpenProjectCookie));
            }
        }

        /// <summary>
        /// Holds the unresized bytes of the chosen logo. The confirm step uploads them with
        /// ToArray(), which copies the full buffer whatever the stream position is after
        /// ImageFactory has read it.
        /// </summary>
        private MemoryStream _originalLogoStream;

        public MemoryStream OriginalLogoStream
        {
            get { return _originalLogoStream; }
            set
            {
                if (Equals(_originalLogoStream, value)) return;
                _originalLogoStream = value;
                OnPropertyChanged(nameof(OriginalLogoStream));
                RefreshProperty(nameof(OriginalLogoStream));
            }
        }

        /// <summary>
        /// The 180 by 100 version shown in the window, uploaded alongside the original and given to
        /// SessionLightCache after upload.
        /// </summary>
        private MemoryStream _resizedLogoStream;

        public MemoryStream ResizedLogoStream
        {
            get { return _resizedLogoStream; }
            set
            {
                if (Equals(_resizedLogoStream, value)) return;
                _resizedLogoStream = value;
                OnPropertyChanged(nameof(ResizedLogoStream));
                RefreshProperty(nameof(ResizedLogoStream));
            }
        }

        private MemoryStream _resizedSquareLogoStream;

        /// <summary>
        /// The equality check runs before SetProperty, so assigning the same stream raises nothing.
        /// RemoveSquareCompanyLogo sets it to null.
        /// </summary>
        public MemoryStream ResizedSquareLogoStream
        {
            get { return _resizedSquareLogoStream; }
            set
            {
                if (Equals(_resizedSquareLogoStream, value)) return;
                this.SetProperty(ref _resizedSquareLogoStream, value, null, nameof(ResizedSquareLogoStream));
            }
        }
        #endregion

        #region ShowPinProtection toggling
        /// <summary>
        /// Backing field for IsShowPinProtectionFeature, which the constructor sets to true.
        /// </summary>
        private bool _isRevit2019OrHigher;

        public bool IsShowPinProtectionFeature
        {
            get { return _isRevit2019OrHigher; }
            set
            {
                if (_isRevit2019OrHigher == value) return;
                _isRevit2019OrHigher = value;
                OnPropertyChanged(nameof(IsShowPinProtectionFeature));
                RefreshProperty(nameof(IsShowPinProtectionFeature));
            }
        }
        #endregion

        #region admin backendless operations

        /// <summary>
        /// The two removal flags record a pending logo deletion until
        /// perform_ConfirmAllChangesAsync acts on them and resets them. Each upload method clears
        /// its own flag.
        /// </summary>
        private bool isCompanyLogoToBeRemoved;
        private bool isCompanySquareLogoToBeRemoved;
        /// <summary>
        /// Filled in the constructor from BackendlessAdminInfo.GetAdminRoleList(true), keyed by an
        /// int role value.
        /// </summary>
        private Dictionary<int, string> _backendlessAdminRoleList;

        public Dictionary<int, string> BackendlessAdminRoleList
        {
            get { return _backendlessAdminRoleList; }
            set
            {
                if (Equals(_backendlessAdminRoleList, value)) return;
                _backendlessAdminRoleList = value;
                OnPropertyChanged(nameof(BackendlessAdminRoleList));
            }
        }

        /// <summary>
        /// Taken from the constructing thread via Dispatcher.FromThread, which returns null if that
        /// thread has no dispatcher.
        /// </summary>
        private Dispatcher UIDispatcher;

        #region Search Text

        /// <summary>
        /// Changes are compared ordinally, and each change raises both PropertyChanged and
        /// RefreshProperty.
        /// </summary>
        private string _searchText;

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>
        /// The search text.
        /// </value>
        public string SearchText
        {
            get { return this._searchText; }
            set
            {
                if (string.Equals(this._searchText, value, StringComparison.Ordinal))
                    return;

                this._searchText = value;
                OnPropertyChanged(nameof(SearchText));
                RefreshProperty(nameof(SearchText));
            }
        }

        /// <summary>
        /// Besides its own name, a change notifies the filtered list, the license count text and
        /// both admin button tooltips, since all of them read CompanyAdminList.
        /// </summary>
        private string _searchTextForAdministratorsTab;

        /// <summary>
        /// Gets or sets the search text for Administrators tab.
        /// </summary>
        /// <value>
        /// The search text for Administrators tab.
        /// </value>
        public string SearchTextForAdministratorsTab
        {
            get { return this._searchTextForAdministratorsTab; }
            set
            {
                if (string.Equals(this._searchTextForAdministratorsTab, value, StringComparison.Ordinal))
                    return;

                this._searchTextForAdministratorsTab = value;

                OnPropertyChanged(nameof(CompanyAdminList));
                OnPropertyChanged(nameof(AdminTabTotalLincesesInfoText));
                OnPropertyChanged(nameof(AddAdminButtonTooltip));
                OnPropertyChanged(nameof(DeleteAdminButtonTooltip));
                OnPropertyChanged(nameof(SearchTextForAdministratorsTab));

                RefreshProperty(nameof(SearchTextForAdministratorsTab));
                RefreshProperty(nameof(CompanyAdminList));
            }
        }

        /// <summary>
        /// Gets the company admins.
        /// </summary>
        private IEnumerable<BackendlessAdminInfo> GetCompanyAdmins()
        {
            // Deleted admins are always hidden. A null or whitespace-only search means no text
            // filter; otherwise an admin matches when Email, FirstName or LastName passes
            // StringContainsIgnoreCase with the search text. If CompanyAdmins is null, the result
            // is null.
            var searchText = this.SearchTextForAdministratorsTab;

            return !string.IsNullOrWhiteSpace(this.SearchTextForAdministratorsTab)
                ? this.CompanyAdmins
                    ?.Where(x =>
                        !x.IsDeletedValue &&
                        (x.Email.StringContainsIgnoreCase(searchText) ||
                        x.FirstName.StringContainsIgnoreCase(searchText) ||
                        x.LastName.StringContainsIgnoreCase(searchText)))
                : this.CompanyAdmins?.Where(x => !x.IsDeletedValue);
        }
        #endregion

        #endregion

        /// <summary>
        /// Order matters here. LocalBasicData must exist before CacheWithEagerLoading, because that
        /// call fills the toggle properties whose setters write into it. The admin list is cloned
        /// last, after the commands that read it are created.
        /// </summary>
        public CompanySettingsViewModel(Autodesk.Revit.ApplicationServices.Application application, Document document)
        {
            this.IsShowPinProtectionFeature = true;
            UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            this.document = document;
            this.application = application;
            this.PopulateCurrentDocInfo();
            // A clone, so edits made in this window do not reach the session cache until
            // AcquireBasicDataOnSave runs after a successful save.
            this.LocalBasicData = SessionLightCacheSync.Instance.CloneBasicData();

            this.EditPasswordCommand = new ActionRelayCommand(EditPassword);
            this.UploadCompanyLogoCommand = new ActionRelayCommand(UploadCompanyLogo);
            this.RemoveCompanyLogoCommand = new ActionRelayCommand(RemoveCompanyLogo);

            this.UploadSquareCompanyLogoCommand = new ActionRelayCommand(UploadSquareCompanyLogo);
            this.RemoveSquareCompanyLogoCommand = new ActionRelayCommand(RemoveSquareCompanyLogo);

            this.EnableDataAccessForCompanyCommand = new ActionRelayCommand(EnableDataAccessForCompany);
            this.CopyAccountIdCommand = new ActionRelayCommand(CopyAccountId);
            this.CopyServerNameCommand = new ActionRelayCommand(CopyServerName);
            this.CopyDatabaseNameCommand = new ActionRelayCommand(CopyDatabaseName);
            this.CopyLoginCommand = new ActionRelayCommand(CopyLogin);
            this.CopyPasswordCommand = new ActionRelayCommand(CopyPassword);
            this.ResetDataAccessPasswordCommand = new ActionRelayCommand(ResetDataAccessPassword);
            // The lifted comparison returns false when CompanyAdminList is null. With 3 visible
            // admins and 5 admin licenses the command is enabled; with 5 of 5 it is disabled.
            this.AddBackendlessAdminCommand = new ActionRelayCommand(AddBackendlessAdmin, () =>
            {
                return this.CompanyAdminList?.Count() < SoapApplication.LicenseInfo.TotalAdminLicenses;
            });

            // Edit needs at least one selected admin. EditBackendlessAdmin then uses the last
            // selected one.
            this.EditBackendlessAdminCommand = new ActionRelayCommand(EditBackendlessAdmin, () => SelectedBackendlessAdminInfos?.Any() == true);

            this.MarkBackendlessAdminAsDeletedCommand =
                new ActionRelayCommand(MarkBackendlessAdminAsDeleted, CanMarkBackendlessAdminAsDeleted);

            this.OpenUserMessageInteractionSettingsCommand = new ActionRelayParameterCommand(OpenUserMessageInteractionSettings);

            this.OpenProjecctCentralSettingsCommand = new ActionRelayCommand(OpenProjecctCentralSettings);

            this.FileOpenProtectionSettingCommand = new ActionRelayCommand(FileOpenProtectionSetting);

            // Fills the mapset list and copies the primary workspace's values into the toggle
            // properties. Each toggle setter also calls its Action_Workspace_ method on
            // LocalBasicData with the loaded value.
            CacheWithEagerLoading();

            BackendlessAdminRoleList = BackendlessAdminInfo.GetAdminRoleList(true);
            LocalBasicData.GetWorkspaceDefaults(false);

            //--- clone the admin list
            CompanyAdmins = SoapCommonUtils.DeepClone(SoapApplication.LicenseInfo.BackendlessAdminsInfoList);

            // The admin list is a deep clone of the license info list. Every copy starts not dirty
            // and records its current Email as OriginalEmail, so later email edits can be
            // detected. It is also hooked to BackendlessAdminInfo_PropertyChanged so
            // multi-selection edits can be copied across.
            if (CompanyAdmins?.Any() == true)
            {
                CompanyAdmins.ForEach(x => { x.IsModelDirty = false; });

                CompanyAdmins.ForEach(x => { x.OriginalEmail = x.Email; });

                CompanyAdmins.ForEach(x => { x.PropertyChanged += BackendlessAdminInfo_PropertyChanged; });
            }
        }

        /// <summary>
        /// True when any admin that already has a UserId now has an Email that differs from
        /// OriginalEmail, ignoring case. Changing only the letter case of an email therefore
        /// returns false.
        /// </summary>
        internal bool ValidateExistingEmailHasBeenUpdated()
        {
            return CompanyAdmins?.Where(x =>
                string.IsNullOrEmpty(x.UserId) == false && string.Compare(x.OriginalEmail, x.Email, StringComparison.OrdinalIgnoreCase) != 0).Count() > 0;
        }

        #region New Admin Addition to the company
        private bool _searchStatusChanged;

        /// <summary>
        /// Performs revit-level data changes which will include the following aspects
        /// 1. new admin addition to the company or existing admin email modification
        /// 2. backendless admin info modification
        /// 3. backendless admin info deletion
        /// 4. All workspace-level custom interaction setting updates
        /// </summary>
        public async Task<bool> perform_ConfirmAllChangesAsync()
        {
            // Order matters. New admins are created first and the created ones are emailed, then
            // edits and deletions follow. The company refresh runs if any of the three steps
            // attempted a backend call.
            if (CompanyAdmins?.Any(x => x.IsModelDirty) == true)
            {
                //--- create new admin(s) and send email to them
                var addSuccessFlag = await perform_AddAdminsToBackendlesss().ConfigureAwait(false);

                if (addSuccessFlag)
                {
                    // The email step must run after perform_AddAdminsToBackendlesss, because it
                    // relies on _failedNewAdmins having been filled by that call.
                    this.perform_SendEmailToAddedCompanyAdmins();
                }

                //--- update existing admins
                var editSuccessFlag = await perform_EditAdminsInToBackendlesss().ConfigureAwait(false);

                //--- mark admins as deleted
                var deleteSuccessFlag = await perform_MarkAdminsDeletedIntoBackendlesss().ConfigureAwait(false);

                //--- refresh company data to get updated Autodesk User Object Ids
                if (addSuccessFlag || editSuccessFlag || deleteSuccessFlag)
                {
                    //--- refresh company data to get updated Autodesk User Object Ids
                    MelreNixAppHelper.Instance.RefreshCompanyInfoAsync().ConfigureAwait(false);
                }

                //--- sync up all admin info between melrenix and backendless
                List<TupleStringString> teList = new List<TupleStringString>();

                //--- take out the modified admin contents
                //--- get the dirty updated items
                var modifiedData = CompanyAdmins?
                    .Where(x => x.IsModelDirty &&
                                !x.IsDeletedValue &&
                                !String.IsNullOrEmpty(x.UserId) && !String.IsNullOrEmpty(x.OriginalEmail))
                    .ToList();

                //-- get the dirty removed items
                var removedData = CompanyAdmins?.Where(x => x.IsModelDirty && x.IsDeletedValue)
                    .Where(x => !string.IsNullOrEmpty(x.UserId)).ToList();

                // Started without being awaited, so the code below runs before the admin list has
                // been fetched again.
                SoapApplication.LicenseInfo.GetAllAdminInfoFromBackendlessAsync(true).ConfigureAwait(false);

                // modifiedData holds dirty, not deleted admins that have both a UserId and an
                // OriginalEmail. removedData holds dirty deleted admins with a UserId.
                if (modifiedData?.Any() == true || removedData?.Any() == true)
                {
                    // The email comparison here is ordinal and case-sensitive, so an admin whose
                    // email changed only in letter case still adds an (old, new) pair.
                    foreach (var item in modifiedData)
                    {
                        if (!string.Equals(item.OriginalEmail, item.Email))
                        {
                            teList.Add(new TupleStringString(item.OriginalEmail, item.Email));
                        }
                    }

                    // RemovedAdminEmailList uses OriginalEmail, the address the admin had when the
                    // window loaded, not any edited value.
                    var reqOptions = new RequestOptionsAdminChanges()
                    {
                        UpdatedEmailAddressOldNewList = teList,
                        RemovedAdminEmailList = removedData?.Select(x => x.OriginalEmail).ToList(),
                    };
                    

                    // The returned task is not awaited, so the confirm flow continues without
                    // waiting for these admin changes.
                    var adminChangesSummary = MelreNixAppHelper.Instance.HandleAdminChangesAsync(reqOptions);
                    adminChangesSummary?.ConfigureAwait(false);
                }
            }

            //--- update RevitSessionLocal -> DbActiveProjectInfo with all workspace updates
            if (CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.IsModelDirty == true)
            {
                // Postable command settings flagged IsDeleted are removed from the list only at
                // confirm time, just before the basic data is saved.
                var customInteractionSettings = CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings;

                if (customInteractionSettings?.PostableCommandSettings?.Any(x => x.IsDeleted) == true)
                {
                    if (customInteractionSettings.PostableCommandSettings is { } comSettings)
                    {
                        var deletedSettings = comSettings.Where(x => x.IsDeleted).ToList();
                        if (deletedSettings.Any())
                            CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.PostableCommandSettings.RemoveItems(deletedSettings);
                    }
                }
            }

            // The save is started here and awaited only later, at companyLicense, so the logo
            // uploads below run while the save may still be in progress.
            var success =
                LocalBasicData.Save(saveCompany: true, saveUser: false, saveSamlBlob: false).ConfigureAwait(false);

            // The RTF reference create-new flag is reset on both the primary workspace and the
            // current workspace.
            if (LocalBasicData.PrimaryWorkspace?.WorkspaceSettings?.CustomInteractionSettings != null)
            {
                LocalBasicData.PrimaryWorkspace.WorkspaceSettings.CustomInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
            }

            if (CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings != null)
            {
                CurrentWorkspaceInfo.WorkspaceSettings.CustomInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
            }

            //--- process company logo
            if (!isCompanyLogoToBeRemoved && CurrentWorkspaceInfo != null && CurrentWorkspaceInfo.IsCompanyLogoImageDirty is true)
            {
                // Both the original and the resized logo bytes are sent. The session cache then
                // gets the resized stream whether or not the upload response is checked.
                var responseStatus = MelreNixAppHelper
                    .Instance
                    .UploadCompanyLogoByteArrayToBlobStorageAsync
                    (OriginalLogoStream?.ToArray(), ResizedLogoStream?.ToArray())
                    .ConfigureAwait(false);

                SessionLightCache.Instance.SetCompanyLogoStream(ResizedLogoStream);
            }

            // Runs only when removal is pending and no new logo was chosen afterwards, since an
            // upload clears the removal flag and sets the dirty flag. The flag is reset before the
            // backend call.
            if (isCompanyLogoToBeRemoved && !CurrentWorkspaceInfo.IsCompanyLogoImageDirty is true)
            {
                isCompanyLogoToBeRemoved = false;

                var removeLogoResponse = MelreNixAppHelper
                    .Instance
                    .RemoveCompanyLogoAsync()
                    .ConfigureAwait(false);

                SessionLightCache.Instance.SetCompanyLogoStream(null);
            }

            //--- process company square logo
            if (CurrentWorkspaceInfo != null &&
                CurrentWorkspaceInfo.IsCompanySquareLogoImageDirty is true &&
                !isCompanySquareLogoToBeRemoved)
            {
                // The square logo is stored under the blob name "SquareCompanyLogo", and
                // RemoveBlobAsync below deletes that same name. The session cache update is
                // awaited.
                var uploadLogo = MelreNixAppHelper
                    .Instance
                    .UploadBlobAsync("SquareCompanyLogo", ResizedSquareLogoStream?.ToArray())
                    .ConfigureAwait(false);

                await SessionLightCache.Instance.SetSquareCompanyLogoStream(ResizedSquareLogoStream).ConfigureAwait(false);
            }

            // Mirrors the company logo rule: removal proceeds only when the square logo has not
            // been marked dirty again.
            if (isCompanySquareLogoToBeRemoved && CurrentWorkspaceInfo.IsCompanySquareLogoImageDirty is not true)
            {
                isCompanySquareLogoToBeRemoved = false;

                var delSquareLogo = MelreNixAppHelper.Instance.RemoveBlobAsync("SquareCompanyLogo").ConfigureAwait(false);

                await SessionLightCache.Instance.SetSquareCompanyLogoStream(null).ConfigureAwait(false);
            }

            // The awaited save result is the company license object; if it is null, the session
            // and Revit refresh below is skipped.
            var companyLicense = await success;

            // Finds the signed-in user's own entry when it is dirty, not deleted and its
            // project-admin value differs from the logged-in state. For example, a full admin who
            // switched themself to project admin is found here.
            var dbAdmin = CompanyAdmins.FirstOrDefault(x => x.IsModelDirty && !x.IsDeletedValue && string.Equals(x.Email, SoapApplication.LicenseInfo.UserEmail) && x.IsProjectAdminValue != SoapApplication.LicenseInfo.IsProjectAdminLogged);

            if (dbAdmin is not null)
            {
                // The first flag is true only when the user is logged in neither as admin nor as
                // project admin. The other three come from the edited entry.
                SoapApplication.LicenseInfo.UpdateAdminFlags(!SoapApplication.LicenseInfo.IsAdminLogged && !SoapApplication.LicenseInfo.IsProjectAdminLogged, dbAdmin.IsProjectAdminValue, dbAdmin.AutoAddAsAdminToProjects, dbAdmin.AllowAddAsAdminToProjects);
            }
            
            //--- save updated data back to session/revit layers

            if (companyLicense != null)
            {
                // Copies the saved LocalBasicData back into the session cache along with the
                // returned license.
                SessionLightCache.Instance.AcquireBasicDataOnSave(LocalBasicData, true, false, false, companyLicense, false, false);

                //--- Refresh Revit layer cached data workspace info, the results are propagated to session layer already
                RevitSessionLocal.Instance.ResetWorkspaceInfo();
                // Reset first so the fetch reloads workspace info from the session layer updated
                // just above.
                RevitSessionLocal.Instance.FetchWorkspaceInfo();

                //--- Check which commands will need to modify binding status based on workspace changes
                GuardianCommandIntervention.Instance?.ReviseAllCommandBinding_companyLevel();
            }

            // Returns true on every path that finishes; failures in the add, edit and delete loops
            // are caught inside those methods.
            return true;
        }

        private void perform_SendEmailToAddedCompanyAdmins()
        {
            // The same filter as the add step: dirty, not deleted, and no UserId. The add step
            // does not assign UserIds in this class, so this selects the admins just sent, less
            // those whose creation failed.
            var newAdmins = CompanyAdmins
                .Where(x => x.IsModelDirty && !x.IsDeletedValue && String.IsNullOrEmpty(x.UserId) && !_failedNewAdmins.Contains(x))
                .ToList();

            if (newAdmins != null)
            {
                var addedAdmins = new List<AdminEmailInfo>();

                foreach (var admin in newAdmins)
                {
                    // Each email record carries the admin together with the company name and the
                    // current user's name from the license info.
                    var addedAdmin = AdminEmailInfo.Create(admin,
                        SoapApplication.LicenseInfo.CompanyName, SoapApplication.LicenseInfo.UserName);

                    addedAdmins.Add(addedAdmin);
                }

                // Not awaited, so sending these emails does not delay the rest of confirmation.
                MelreNixAppHelper.Instance.SendEmailsAddOrRemovalOfBackendlessAdmins(addedAdmins).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Filled by perform_AddAdminsToBackendlesss and read by
        /// perform_SendEmailToAddedCompanyAdmins, which must run after it.
        /// </summary>
        private readonly List<BackendlessAdminInfo> _failedNewAdmins = new List<BackendlessAdminInfo>();

        /// <summary>
        /// Sends each dirty, non-deleted admin that has no UserId to the backend, one at a time.
        /// </summary>
        public async Task<bool> perform_AddAdminsToBackendlesss()
        {
            List<Dictionary<string, object>> responses = new List<Dictionary<string, object>>();

            var newAdmins = CompanyAdmins
                .Where(x => x.IsModelDirty && !x.IsDeletedValue && String.IsNullOrEmpty(x.UserId))
                .ToList();

            bool update_backendless = false;
            // Cleared at the start so only failures from this run are excluded from the emails.
            _failedNewAdmins.Clear();

            // The connection is opened even when there are no new admins to send.
            AppManager.ConnectApp();

            foreach (var admin in newAdmins)
            {
                try
                {
                    update_backendless = true;
                    var newlyAddedAdmin = await perform_CreateNewCompanyAdmin(admin).ConfigureAwait(continueOnCapturedContext: false);

                    if (newlyAddedAdmin is not null)
                    {
                        responses.Add(newlyAddedAdmin);
                    }
                        
                }
                catch
                {
                    // A failing admin does not stop the loop, so the remaining admins are still
                    // sent; it is left out of the emails. The returned flag is set before each
                    // call, so it means "a backend call was attempted", not "all calls succeeded".
                    _failedNewAdmins.Add(admin);
                }
            }

            return update_backendless;
        }

        /// <summary>
        /// Moves the blocking CreateNewAdmin call onto the thread pool. Any exception it throws
        /// surfaces at the caller's await and lands in that loop's catch.
        /// </summary>
        public async Task<Dictionary<string, object>> perform_CreateNewCompanyAdmin(BackendlessAdminInfo newAdmin)
        {
            return await Task.Run(() => CreateNewAdmin(newAdmin)).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the positional argument array for the "createAdminWORestorePassword" method of
        /// the "admin" custom service. First and last name go through
        /// BackendlessUtils.GetEscapedOrUnescapedValue with true, while email and password are sent
        /// as they are.
        /// </summary>
        private Dictionary<string, object> CreateNewAdmin(BackendlessAdminInfo newAdmin)
        {
            object[] args = {
                BackendlessUtils.GetEscapedOrUnescapedValue(newAdmin.FirstName, true),
                BackendlessUtils.GetEscapedOrUnescapedValue(newAdmin.LastName, true),
                SoapApplication.LicenseInfo.CompanyId,
                newAdmin.Email,
                newAdmin.Password,           
                newAdmin.IsProjectAdminValue,
                newAdmin.AutoAddAsAdminToProjects,
                newAdmin.AllowAddAsAdminToProjects
            };

            // The same tracker object goes to both log calls, so entry and exit records refer to
            // one operation.
            OperationTracker ot = new OperationTracker();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - CreateNewAdmin() -> Backendless -> admin.createAdminWORestorePassword ", () => ot);
            var res = Backendless.CustomService.Invoke<Dictionary<string, object>>("admin", "createAdminWORestorePassword", args);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - CreateNewAdmin() -> Backendless -> admin.createAdminWORestorePassword ", () => ot);

            return res;
        }

        /// <summary>
        /// Sends each dirty, non-deleted admin that already has a UserId through EditAdmin, in list
        /// order.
        /// </summary>
        public async Task<bool> perform_EditAdminsInToBackendlesss()
        {
            List<Dictionary<string, object>> responses = new List<Dictionary<string, object>>();

            var modifiedAdmins = CompanyAdmins
                .Where(x => x.IsModelDirty && !x.IsDeletedValue && !String.IsNullOrEmpty(x.UserId))
                .ToList();

            bool update_backendless = false;

            AppManager.ConnectApp();

            foreach (var admin in modifiedAdmins)
            {
                try
                {
                    update_backendless = true;

                    var modifiedCompany =
                        await perform_EditAdmin(admin).ConfigureAwait(continueOnCapturedContext: false);

                    if (modifiedCompany is not null)
                    {
                        responses.Add(modifiedCompany);
                    }
                        
                }
                catch
                {
                    // Stop at the first failure and report that a call was attempted.
                    responses = null;
                    return update_backendless;
                }

            }

            return update_backendless;
        }

        public async Task<Dictionary<string, object>> perform_EditAdmin(BackendlessAdminInfo admin)
        {
            return await Task.Run(() => EditAdmin(admin)).ConfigureAwait(false);
        }

        /// <summary>
        /// Arguments start with UserId and Email, followed by the escaped names and the three
        /// flags. Because the edit loop excludes deleted admins, the trailing IsDeletedValue is
        /// always false on this path.
        /// </summary>
        private Dictionary<string, object> EditAdmin(BackendlessAdminInfo admin)
        {
            object[] args = {
                admin.UserId,
                admin.Email,
                BackendlessUtils.GetEscapedOrUnescapedValue(admin.FirstName, true),
                BackendlessUtils.GetEscapedOrUnescapedValue(admin.LastName, true),
                admin.IsProjectAdminValue,
                admin.AutoAddAsAdminToProjects,
                admin.AllowAddAsAdminToProjects,
                admin.IsDeletedValue
            };

            OperationTracker ot = new OperationTracker();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - EditAdmin() -> Backendless -> admin.editAdminUserInfoWithDeleteFlag ", () => ot);
            var res = Backendless.CustomService.Invoke<Dictionary<string, object>>("admin", "editAdminUserInfoWithDeleteFlag", args);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - EditAdmin() -> Backendless -> admin.editAdminUserInfoWithDeleteFlag ", () => ot);

            return res;
        }

        /// <summary>
        /// Sends dirty, deleted admins that have a UserId. Deleted admins without a UserId were
        /// never created on the backend, so they are simply dropped.
        /// </summary>
        public async Task<bool> perform_MarkAdminsDeletedIntoBackendlesss()
        {
            List<Dictionary<string, object>> responses = new List<Dictionary<string, object>>();

            var deletedAdmins = CompanyAdmins
                .Where(x => x.IsModelDirty && x.IsDeletedValue && !string.IsNullOrEmpty(x.UserId))
                .ToList();

            bool update_backendless = false;

            if (deletedAdmins?.Any() == true)
            {
                AppManager.ConnectApp();

                foreach (var admin in deletedAdmins)
                {
                    try
                    {
                        update_backendless = true;

                        var deletedCompany =
                            await perform_MarkAdminAsDeleted(admin).ConfigureAwait(continueOnCapturedContext: false);

                        if (deletedCompany is not null)
                        {
                            responses.Add(deletedCompany);
                        }
                            
                    }
                    catch
                    {
                        // Same rule as in the edit loop. Here the connection is opened only when
                        // there is at least one deletion.
                        responses = null;
                        return update_backendless;
                    }
                }
            }

            return update_backendless;
        }

        public async Task<Dictionary<string, object>> perform_MarkAdminAsDeleted(BackendlessAdminInfo admin)
        {
            return await Task.Run(() => MarkAdminAsDeleted(admin)).ConfigureAwait(false);
        }

        /// <summary>
        /// Only the UserId is sent. The admin's other fields stay as they were on the backend apart
        /// from the deleted mark.
        /// </summary>
        private Dictionary<string, object> MarkAdminAsDeleted(BackendlessAdminInfo admin)
        {
            object[] args = { admin.UserId };

            OperationTracker ot = new OperationTracker();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - MarkAdminAsDeleted() -> Backendless -> admin.markAdminUserAsDeleted ", () => ot);

            var res = Backendless.CustomService.Invoke<Dictionary<string, object>>("admin", "markAdminUserAsDeleted", args);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - MarkAdminAsDeleted() -> Backendless -> admin.markAdminUserAsDeleted ", () => ot);

            return res;
        }
        #endregion

        #region Admins Management
        /// <summary>
        /// Toggle properties follow one pattern: on a real change the setter stores the value,
        /// raises PropertyChanged and writes it into LocalBasicData through its Action_Workspace_
        /// method. Setting the same value does nothing.
        /// </summary>
        public bool EnableUpgradeRevitFileProtection
        {
            get => _enableUpgradeRevitFileProtection;
            set
            {
                if (_enableUpgradeRevitFileProtection == value) return;
                _enableUpgradeRevitFileProtection = value;
                OnPropertyChanged(nameof(EnableUpgradeRevitFileProtection));
                LocalBasicData.Action_Workspace_UpdateUpgradeProjectProtectionSettings(
                    _enableUpgradeRevitFileProtection);
                RefreshProperty(nameof(EnableUpgradeRevitFileProtection));
            }
        }

        public bool EnableOpenCentralFileProtection
        {
            get => _enableOpenCentralFileProtection;
            set
            {
                if (_enableOpenCentralFileProtection == value) return;
                _enableOpenCentralFileProtection = value;
                OnPropertyChanged(nameof(EnableOpenCentralFileProtection));
                LocalBasicData.Action_Workspace_UpdateOpenCentralFileProtectionSettings(
                    _enableOpenCentralFileProtection);
                RefreshProperty(nameof(EnableOpenCentralFileProtection));
            }
        }

        public bool EnableSaveOnEarlyVersionProtection
        {
            get => _enableSaveOnEarlyVersionProtection;
            set
            {
                if (_enableSaveOnEarlyVersionProtection == value) return;
                _enableSaveOnEarlyVersionProtection = value;
                OnPropertyChanged(nameof(EnableSaveOnEarlyVersionProtection));

                LocalBasicData.Action_Workspace_UpdateSaveOnEarlyVersionProtection(
                    _enableSaveOnEarlyVersionProtection);

                RefreshProperty(nameof(EnableSaveOnEarlyVersionProtection));
            }
        }

        public bool EnableFileOpeningProtection
        {
            get => _enableFileOpeningProtection;
            set
            {
                if (_enableFileOpeningProtection == value) return;
                _enableFileOpeningProtection = value;
                OnPropertyChanged(nameof(EnableFileOpeningProtection));

                LocalBasicData.Action_Workspace_UpdateFileOpeningProtectionFlag(
                    _enableFileOpeningProtection);

                RefreshProperty(nameof(EnableFileOpeningProtection));
            }
        }

        /// <summary>
        /// Raises refreshes for three property names given as string literals rather than nameof.
        /// </summary>
        private void RefreshAutoRegisterTypeProeprties()
        {
            RefreshProperty("AutoRegisterProjectType_Template");
            RefreshProperty("AutoRegisterProjectType_NonWorkshared");
            RefreshProperty("AutoRegisterProjectType_Workshared");
        }

        private bool _showUpdateNotificationToAdminsOnly;
        private bool _enableUpgradeRevitFileProtection;
        private bool _enableOpenCentralFileProtection;
        private bool _enableSaveOnEarlyVersionProtection;
        private bool _enableFileOpeningProtection;

        /// <summary>
        /// The value comes from the workspace when the window loads, defaulting to true when the
        /// workspace leaves it null. Each change is written into LocalBasicData.
        /// </summary>
        public bool ShowUpdateNotificationToAdminsOnly
        {
            get => _showUpdateNotificationToAdminsOnly;
            set
            {
                if (_showUpdateNotificationToAdminsOnly == value) return;
                _showUpdateNotificationToAdminsOnly = value;
                OnPropertyChanged(nameof(ShowUpdateNotificationToAdminsOnly));
                LocalBasicData.Action_Workspace_UpdateWorkspacePreference_ShowUpdateNotificationToAdminsOnly(
                    ShowUpdateNotificationToAdminsOnly);

                RefreshProperty(nameof(ShowUpdateNotificationToAdminsOnly));
            }
        }

        private ExternalDataAccessUserInfo _externalDataAccessUserInfo;

        /// <summary>
        /// Replacing the whole object, as the enable and reset-password actions do, also writes it
        /// into LocalBasicData's workspace preferences.
        /// </summary>
        public ExternalDataAccessUserInfo ExternalDataAccessUserInfo
        {
            get => _externalDataAccessUserInfo;
            set
            {
                if (Equals(_externalDataAccessUserInfo, value)) return;
                _externalDataAccessUserInfo = value;
                OnPropertyChanged(nameof(ExternalDataAccessUserInfo));
                LocalBasicData.Action_Workspace_UpdateWorkspacePreference_ExternalDataAccessUserInfo(
                    ExternalDataAccessUserInfo);
                RefreshProperty(nameof(ExternalDataAccessUserInfo));
            }
        }

        /// <summary>
        /// Gets all mapset list with additional option <None>.
        /// </summary>
        private IEnumerable<MappingSet> _allMapsets;

        /// <summary>
        /// A private property whose setter raises PropertyChanged for both its own name and
        /// AllMapsetList, so bindings on the public list update when it changes.
        /// </summary>
        private IEnumerable<MappingSet> _allMapsetList
        {
            get => _allMapsets;
            set
            {
                if (Equals(_allMapsets, value)) return;
                _allMapsets = value;
                OnPropertyChanged(nameof(AllMapsetList));
                OnPropertyChanged(nameof(_allMapsetList));
            }
        }

        /// <summary>
        /// The public setter compares against the current list, assigns through the private
        /// property, then refreshes and notifies again.
        /// </summary>
        public IEnumerable<MappingSet> AllMapsetList { get { return _allMapsetList; } set { if (Equals(AllMapsetList, value)) return; _allMapsetList = value; RefreshProperty(nameof(AllMapsetList)); OnPropertyChanged(nameof(AllMapsetList)); } }

        private IList _selectedPostableCommandSettingList;

        /// <summary>
        /// Gets or sets the selected postable command settings as IList.
        /// </summary>
        /// <value>
        /// The selected postable command settings as IList.
        /// </value>
        public IList SelectedPostableCommandSettingList
        {
            get { return _selectedPostableCommandSettingList; }
            set
            {
                if (Equals(_selectedPostableCommandSettingList, value)) return;
                _selectedPostableCommandSettingList = value;
                OnPropertyChanged(nameof(SelectedPostableCommandSettingList));
                RefreshProperty(nameof(SelectedPostableCommandSettingList));
            }
        }

        /// <summary>
        /// Gets the selected PostableCommandSettings.
        /// </summary>
        /// <value>
        /// The selected PostableCommandSettings.
        /// </value>
        public IEnumerable<Soap.Models.PostableCommandSettings> SelectedPostableCommands
        {
            // Lazily casts each selected item with "as", so an item of another type comes through
            // as null instead of throwing.
            get
            {
                if (SelectedPostableCommandSettingList != null)
                    foreach (object item in SelectedPostableCommandSettingList)
                        yield return item as PostableCommandSettings;
            }
        }

        private IList _selectedBackendlessAdminInfoList;

        /// <summary>
        /// Gets or sets the selected BackendlessAdminInfoorItem as IList.
        /// </summary>
        /// <value>
        /// The selected BackendlessAdminInfoorItem as IList.
        /// </value>
        public IList SelectedBackendlessAdminInfoList
        {
            get { return _selectedBackendlessAdminInfoList; }
            set
            {
                if (Equals(_selectedBackendlessAdminInfoList, value)) return;
                _selectedBackendlessAdminInfoList = value;
                OnPropertyChanged(nameof(SelectedBackendlessAdminInfoList));
                RefreshProperty(nameof(SelectedBackendlessAdminInfoList));
            }
        }

        /// <summary>
        /// Gets the selected backendless admin infos.
        /// </summary>
        /// <value>
        /// The selected backendless admin infos.
        /// </value>
        public IEnumerable<BackendlessAdminInfo> SelectedBackendlessAdminInfos
        {
            // Built the same way as SelectedPostableCommands. Delete, edit and multi-edit logic
            // all read through this sequence.
            get
            {
                if (SelectedBackendlessAdminInfoList != null)
                    foreach (object item in SelectedBackendlessAdminInfoList)
                        yield return item as BackendlessAdminInfo;
            }
        }

        private BackendlessAdminInfo _currentBackendlessAdminInfoItemBeingEdited;

        /// <summary>
        /// Read by BackendlessAdminInfo_PropertyChanged as the source of values copied to other
        /// selected admins. While it is null, that handler does nothing.
        /// </summary>
        public BackendlessAdminInfo CurrentBackendlessAdminInfoItemBeingEdited
        { get { return _currentBackendlessAdminInfoItemBeingEdited; } set { if (Equals(_currentBackendlessAdminInfoItemBeingEdited, value)) return; _currentBackendlessAdminInfoItemBeingEdited = value; OnPropertyChanged(nameof(CurrentBackendlessAdminInfoItemBeingEdited)); } }

        private List<BackendlessAdminInfo> _companyAdmins;

        /// <summary>
        /// Gets the company admins.
        /// </summary>
        /// <value>
        /// The company admins.
        /// </value>
        public IEnumerable<BackendlessAdminInfo> CompanyAdminList
        {
            // Recomputed on every read through GetCompanyAdmins, so counts and tooltips always
            // reflect the current search and deleted flags.
            get
            {
                return GetCompanyAdmins();
            }
        }

        /// <summary>
        /// Holds every admin, deleted ones included; CompanyAdminList is the filtered view over it.
        /// Items added later through the add dialog go straight into this list without a setter
        /// call.
        /// </summary>
        public List<BackendlessAdminInfo> CompanyAdmins
        {
            get => _companyAdmins;
            set
            {
                if (Equals(_companyAdmins, value)) return;
                _companyAdmins = value;
                OnPropertyChanged(nameof(CompanyAdminList));
                OnPropertyChanged(nameof(AdminTabTotalLincesesInfoText));
                OnPropertyChanged(nameof(AddAdminButtonTooltip));
                OnPropertyChanged(nameof(DeleteAdminButtonTooltip));
                OnPropertyChanged(nameof(CompanyAdmins));
                RefreshProperty(nameof(CompanyAdmins));
            }
        }

        /// <summary>
        /// Gets the admin tab license information.
        /// </summary>
        /// <value>
        /// The admin tab license information.
        /// </value>
        [DependsOn(nameof(CompanyAdminList))]
        public string AdminTabTotalLincesesInfoText
        {
            // Fills the resource format string with the visible admin count and the total admin
            // licenses.
            get { return string.Format(Resources.CompanySettingsView_Admin_TotalLicenseText, this.CompanyAdminList?.Count(), SoapApplication.LicenseInfo.TotalAdminLicenses); }
        }

        /// <summary>
        /// Gets the add admin button tooltip.
        /// </summary>
        /// <value>
        /// The add admin button tooltip.
        /// </value>
        public string AddAdminButtonTooltip
        {
            get
            {
                // With 4 visible admins and 5 licenses the tooltip is empty; with 5 of 5, or a
                // null list, the disabled-button message is shown.
                return this.CompanyAdminList?.Count() < SoapApplication.LicenseInfo.TotalAdminLicenses
                    ? string.Empty : Resources.CompanySettingsView_Administrators_AddAdminButton_DisableTooltip;
            }
        }

        /// <summary>
        /// Gets the delete admin button tooltip.
        /// </summary>
        /// <value>
        /// The delete admin button tooltip.
        /// </value>
        public string DeleteAdminButtonTooltip
        {
            get { return GetDeleteAdminButtonToolTip(); }
        }

        /// <summary>
        /// Written into LocalBasicData only when the value actually changes.
        /// </summary>
        private bool _pauseGuardianProtection;
        /// <summary>
        /// Indicates whether interception by Guardian on user commands has been turned off.
        /// </summary>
        public bool PauseGuardianProtection
        {
            get => _pauseGuardianProtection;
            set
            {
                if (_pauseGuardianProtection == value) return;
                _pauseGuardianProtection = value;
                OnPropertyChanged(nameof(PauseGuardianProtection));
                LocalBasicData.Action_Workspace_UpdatePauseGuardianProtectionFlag(_pauseGuardianProtection);
                RefreshProperty(nameof(PauseGuardianProtection));
            }
        }

        private bool _enableProjectCentralAccess;

        /// <summary>
        /// This and the next two toggles follow the same store, notify and write-through pattern as
        /// the protection toggles.
        /// </summary>
        public bool EnableProjectCentralAccess
        {
            get => _enableProjectCentralAccess;
            set
            {
                if (_enableProjectCentralAccess == value) return;
                _enableProjectCentralAccess = value;
                OnPropertyChanged(nameof(EnableProjectCentralAccess));
                LocalBasicData.Action_Workspace_UpdateEnableProjectCentralAccessSettings(_enableProjectCentralAccess);
                RefreshProperty(nameof(EnableProjectCentralAccess));
            }
        }

        private bool _enableMonitorAllCommandsForAdmin;

        /// <summary>
        /// Indicates whether to monitor all commands for Admins.
        /// </summary>
        public bool EnableMonitorAllCommandsForAdmin
        {
            get => _enableMonitorAllCommandsForAdmin;
            set
            {
                if (_enableMonitorAllCommandsForAdmin == value) return;
                _enableMonitorAllCommandsForAdmin = value;
                OnPropertyChanged(nameof(EnableMonitorAllCommandsForAdmin));
                LocalBasicData.Action_Workspace_UpdateEnableMonitorAllCommandsForAdmin(_enableMonitorAllCommandsForAdmin);
                RefreshProperty(nameof(EnableMonitorAllCommandsForAdmin));
            }
        }

        private bool _enableMessagingForIndividualUsers;

        /// <summary>
        /// Indicates whether to send messages to individual users.
        /// </summary>
        public bool EnableMessagingForIndividualUsers
        {
            get => _enableMessagingForIndividualUsers;
            set
            {
                if (_enableMessagingForIndividualUsers == value) return;
                _enableMessagingForIndividualUsers = value;
                OnPropertyChanged(nameof(EnableMessagingForIndividualUsers));
                LocalBasicData.Action_Workspace_UpdateEnableMessagingForIndicidualUsersFlag(_enableMessagingForIndividualUsers);
                RefreshProperty(nameof(EnableMessagingForIndividualUsers));
            }
        }

        /// <summary>
        /// Gets the delete admin tool tip.
        /// </summary>
        private string GetDeleteAdminButtonToolTip()
        {
            // The self-delete message has priority. For example, if the signed-in user is among
            // the selected admins, that message shows even when only one full admin remains.
            // Otherwise, exactly one visible admin that is not a project admin yields the
            // last-admin message.
            return this.SelectedBackendlessAdminInfos?.Any(x => string.Equals(x.Email.ToLower(), SoapApplication.LicenseInfo.UserEmail.ToLower())) == true
                ? Resources.CompanySettingsView_Admin_DeleteSelfAdminPrevention_Error_Message
                : this.CompanyAdminList?.Where(x => !x.IsProjectAdminValue).Count() == 1 ? Resources.CompanySettingsView_Admin_DeleteLastAdminPrevention_Error_Message
                : string.Empty;
        }

        /// <summary>
        /// Refreshes the user behavior properties.
        /// </summary>
        private void RefreshUserBehaviorProperties()
        {
            RefreshProperty(nameof(ShowUpdateNotificationToAdminsOnly));
        }

        /// <summary>
        /// Activity mode to caption.
        /// </summary>
        /// <param name="modeValue">The mode value.</param>
        private string ActivityModeToCaption(int? modeValue)
        {
            // A null mode is treated as 2 before the cast to ActivityInterventionMode.
            return ActivityModeToCaption((MelreNix.Model.ActivityInterventionMode)modeValue.GetValueOrDefault(2));
        }

        /// <summary>
        /// Activity mode to caption.
        /// </summary>
        /// <param name="mode">The mode.</param>
        private string ActivityModeToCaption(MelreNix.Model.ActivityInterventionMode mode)
        {
            // Only Disable and Warning have captions; every other mode gets an empty string.
            if (mode == MelreNix.Model.ActivityInterventionMode.Disable)
            {
                return Resources.CompanySettingsView_UserbehaviorCaption_DisablePart;
            }

            if (mode == MelreNix.Model.ActivityInterventionMode.Warning)
            {
                return Resources.CompanySettingsView_UserbehaviorCaption_Warning_Part;
            }

            return string.Empty;
        }

        /// <summary>
        /// Mapsets are repopulated before the workspace values are applied, and all properties are
        /// refreshed last.
        /// </summary>
        private void RepopulateAll()
        {
            RepopulateMapsetList(LocalBasicData.MappingSetList);
            SetupWorkspaceSettingValue(LocalBasicData.PrimaryWorkspace);
            RefreshAllProperties();
        }

        private void RepopulateMapsetList(IList<MappingSet> results)
        {
            if (results != null)
            {
                // Prepends a "<None>" entry with id -1, then adds the non-deleted sets sorted by
                // name. For example, sets B, A and a deleted C become "<None>", A, B. A null input
                // leaves AllMapsetList unchanged.
                Soap.Models.MappingSet[] additional =
                {
                    new MappingSet(-1, null, "<None>")
                };

                if (additional != null)
                {
                    AllMapsetList = additional.Union(results.Where(x => !x.IsDeleted.GetValueOrDefault(false))
                        .OrderBy(x => x.Name));
                }
                else
                {
                    AllMapsetList = additional;
                }
            }
        }

        /// <summary>
        /// Called once from the constructor and only delegates to RepopulateAll.
        /// </summary>
        private void CacheWithEagerLoading()
        {
            RepopulateAll();
        }
        #endregion

        #region SAML Manager
        /// <summary>
        /// Backing field for CurrentWorkspaceInfo. Most dialogs and the confirm step read and
        /// change the workspace through that property.
        /// </summary>
        private WorkspaceInfo currentWorkspaceInfo;

        /// <summary>
        /// Gets or sets the local workspace information.
        /// </summary>
        /// <value>
        /// The local workspace information.
        /// </value>
        public WorkspaceInfo CurrentWorkspaceInfo { get { return currentWorkspaceInfo; } set { if (Equals(currentWorkspaceInfo, value)) return; currentWorkspaceInfo = value; OnPropertyChanged(nameof(CurrentWorkspaceInfo)); RefreshProperty(nameof(CurrentWorkspaceInfo)); } }

        /// <summary>
        /// Copies workspace values into the bound properties. Each assignment runs the setter, so
        /// the value is also written into LocalBasicData when it differs from the field's current
        /// value. Missing nested settings default to false, except
        /// ShowUpdateNotificationToAdminsOnly, which defaults to true.
        /// </summary>
        private void SetupWorkspaceSettingValue(WorkspaceInfo workspace)
        {
            if (workspace != null)
            {
                CurrentWorkspaceInfo = workspace;
                ShowUpdateNotificationToAdminsOnly = workspace.ShowUpdateNotificationToAdminsOnly ?? true;
                ExternalDataAccessUserInfo = workspace.ExternalDataAccessUser;
                EnableUpgradeRevitFileProtection = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableUpgradeRevitFileProtection ?? false;
                EnableOpenCentralFileProtection = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableOpenCentralFileProtection ?? false;
                EnableSaveOnEarlyVersionProtection = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableSaveOnEarlyVersionProtection ?? false;
                EnableFileOpeningProtection = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableFileOpeningProtection ?? false;
                PauseGuardianProtection  = workspace?.WorkspaceSettings?.CustomInteractionSettings?.PauseGuardianProtection ?? false;
                EnableProjectCentralAccess = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableProjectCentralAccessSettings ?? false;
                EnableMonitorAllCommandsForAdmin = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableMonitorAllCommandsForAdmin ?? false;
                EnableMessagingForIndividualUsers = workspace?.WorkspaceSettings?.CustomInteractionSettings?.EnableMessagingForIndividualUsers ?? false;

#pragma warning disable IDE0059 // Unnecessary assignment of a value
                var mapsets = AllMapsetList;
#pragma warning restore IDE0059 // Unnecessary assignment of a value
                RefreshUserBehaviorProperties();
            }
            else
            {
                // With no workspace, CurrentWorkspaceInfo keeps its previous value; only these two
                // properties are reset.
                ShowUpdateNotificationToAdminsOnly = false;
                ExternalDataAccessUserInfo = null;
            }
        }
        #endregion

        internal void CheckAndUpdateIsDataAvailabeFlag()
        {
            // Acts only when the flag is explicitly false; a null ExternalDataAccessUserInfo or a
            // true flag skips the call.
            if (this.ExternalDataAccessUserInfo?.IsDataAvailable == false)
            {
                var dataAvailabe = MelreNixAppHelper.Instance.GetIsDataAvailableFlagValueAsync();
                if (dataAvailabe != null && dataAvailabe == true)
                {
                    this.ExternalDataAccessUserInfo.IsDataAvailable = dataAvailabe.Value;
                    RefreshProperty(nameof(ExternalDataAccessUserInfo));
                }
            }
        }

        /// <summary>
        /// Also serves as the delete command's CanExecute, so the tooltip is refreshed every time
        /// the command state is queried.
        /// </summary>
        private bool CanMarkBackendlessAdminAsDeleted()
        {
            RefreshProperty(nameof(DeleteAdminButtonTooltip));

            if (SelectedBackendlessAdminInfoList == null || SelectedBackendlessAdminInfoList.Count == 0)
                return false;

            // The signed-in user can never delete their own entry; emails are compared after
            // lowercasing both sides.
            if (SelectedBackendlessAdminInfos?.Any(x => string.Equals(x.Email.ToLower(), SoapApplication.LicenseInfo.UserEmail.ToLower())) == true)
                return false;

            //--- do not allow removal of last company admin
            if (this.CompanyAdminList?.Where(x => !x.IsProjectAdminValue).Count() == 1)
            {
                // When one visible full admin remains, the selection may be deleted only if every
                // selected admin is a project admin.
                if (SelectedBackendlessAdminInfos?.Any(x => x.IsProjectAdminValue != true) == true) return false;
            }

            return true;
        }

        private void AddBackendlessAdmin()
        {
            AddEditAdminInBackendless(null, false);
        }

        private void EditBackendlessAdmin()
        {
            var adminInfo = SelectedBackendlessAdminInfos?.LastOrDefault();
            AddEditAdminInBackendless(adminInfo, isEdit: true);
        }

        /// <summary>
        /// The dialog works on a deep clone, so the list item changes only after OK. The dialog
        /// also gets the full CompanyAdmins list and whether this is an edit. On OK the dialog's
        /// values are copied onto the passed admin, or onto a new one when adding, which is then
        /// merged into CompanyAdmins.
        /// </summary>
        private void AddEditAdminInBackendless(BackendlessAdminInfo backendlessAdminInfo, bool isEdit = false)
        {
            BackendlessAdminInfo originalEmailBackendlessAdminInfo = backendlessAdminInfo != null ?
                   SoapCommonUtils.DeepClone(backendlessAdminInfo) : null;

            AddEditCompanyAdministratorView addEditAdmin = new AddEditCompanyAdministratorView(this.AssociatedWindow?.GetWindow());
            var addAdminViewModel = AddEditCompanyAdministratorViewModel.Create(originalEmailBackendlessAdminInfo, CompanyAdmins, isEdit);

            addEditAdmin.DataContext = addAdminViewModel;
            addAdminViewModel.AssociatedWindow = addEditAdmin;

            if (addEditAdmin.ShowDialog() is true)
            {
                if (backendlessAdminInfo == null)
                {
                    // Adding starts from an empty admin that is not yet in CompanyAdmins.
                    backendlessAdminInfo = new();
                }

                // A UserId found by the dialog is kept only when the admin has none yet, so an
                // existing UserId is never overwritten.
                if (!String.IsNullOrEmpty(addAdminViewModel.UserObjectId) && String.IsNullOrEmpty(backendlessAdminInfo.UserId))
                {
                    backendlessAdminInfo.UserId = addAdminViewModel.UserObjectId;
                }

                backendlessAdminInfo.FirstName = addAdminViewModel.FirstName;
                backendlessAdminInfo.LastName = addAdminViewModel.LastName;
                backendlessAdminInfo.Email = addAdminViewModel.UpdatedEmail;
                backendlessAdminInfo.OriginalEmail = originalEmailBackendlessAdminInfo?.OriginalEmail;
                // Any nonzero RoleValue makes the admin a project admin: 1 gives true and 0 gives
                // false.
                backendlessAdminInfo.IsProjectAdminValue = Convert.ToBoolean(addAdminViewModel.RoleValue);
                backendlessAdminInfo.RoleValue = addAdminViewModel.RoleValue;
                backendlessAdminInfo.AutoAddAsAdminToProjects = addAdminViewModel.AutoAddAsAdminToProjects;
                backendlessAdminInfo.AllowAddAsAdminToProjects = addAdminViewModel.AllowAddAsAdminToProjects;
                backendlessAdminInfo.IsDeletedValue = addAdminViewModel.isDeletedFlag;

                // Admins still without a UserId get a fixed Password value, which CreateNewAdmin
                // later sends to the backend.
                if (string.IsNullOrEmpty(backendlessAdminInfo.UserId))
                {
                    backendlessAdminInfo.Password = "dummy";
                }

                // Marking dirty is what puts this admin into one of the confirm step's add, edit
                // or delete sets.
                backendlessAdminInfo.IsModelDirty = true;

                // The branches run in order. Without a UserId, an email already in the list
                // updates that entry. A reactivated user whose UserId is present updates the
                // matching entry. A reactivated user not yet listed is added. A new admin with no
                // source entry is added. Any other case, such as an edit of a listed admin, needs
                // no merge.
                if (string.IsNullOrEmpty(backendlessAdminInfo.UserId) && CompanyAdmins?.Any(x => x.Email == backendlessAdminInfo.Email) == true)
                {
                    BackendlessAdminInfo existingAdmin = CompanyAdmins?.FirstOrDefault(x => x.Email == backendlessAdminInfo.Email);
                    UpdateExistingAdminInfoInCompanyAdmins(backendlessAdminInfo, existingAdmin);
                }
                else if (addAdminViewModel.isReactiveOldUser is true && !String.IsNullOrEmpty(backendlessAdminInfo.UserId) && CompanyAdmins?.Any(x => x.UserId == backendlessAdminInfo.UserId) == true)
                {
                    // The entry is found by UserId rather than email, so a reactivated user
                    // matches even if the email differs from the listed one.
                    BackendlessAdminInfo existingAdmin = CompanyAdmins.FirstOrDefault(x => x.UserId == backendlessAdminInfo.UserId);
                    UpdateExistingAdminInfoInCompanyAdmins(backendlessAdminInfo, existingAdmin);
                }
                else if (addAdminViewModel.isReactiveOldUser is true && !String.IsNullOrEmpty(backendlessAdminInfo.UserId) && CompanyAdmins?.Any(x => x.UserId == backendlessAdminInfo.UserId) == false)
                {
                    // Newly added entries are hooked to the same change handler the constructor
                    // attaches to the cloned admins.
                    backendlessAdminInfo.PropertyChanged += BackendlessAdminInfo_PropertyChanged;
                    CompanyAdmins.Add(backendlessAdminInfo);
                }
                else if (string.IsNullOrEmpty(backendlessAdminInfo.UserId) && originalEmailBackendlessAdminInfo == null)
                {
                    backendlessAdminInfo.PropertyChanged += BackendlessAdminInfo_PropertyChanged;
                    CompanyAdmins.Add(backendlessAdminInfo);
                }

                RefreshProperty(nameof(CompanyAdminList));
                RefreshProperty(nameof(AdminTabTotalLincesesInfoText));
                RefreshProperty(nameof(AddAdminButtonTooltip));
            }

            // The DataContext is cleared so the closed dialog no longer holds onto its view model.
            addEditAdmin.DataContext = null;
        }

        /// <summary>
        /// Copies the dialog's values onto the listed entry. A null UserId never clears an existing
        /// one, and IsProjectAdminValue, OriginalEmail and Password are not copied.
        /// </summary>
        private static void UpdateExistingAdminInfoInCompanyAdmins(BackendlessAdminInfo backendlessAdminInfo, BackendlessAdminInfo existingAdmin)
        {
            if (backendlessAdminInfo.UserId != null)
            {
                existingAdmin.UserId = backendlessAdminInfo.UserId;
            }

            existingAdmin.FirstName = backendlessAdminInfo.FirstName;
            existingAdmin.LastName = backendlessAdminInfo.LastName;
            existingAdmin.Email = backendlessAdminInfo.Email;
            existingAdmin.RoleValue = backendlessAdminInfo.RoleValue;
            existingAdmin.AutoAddAsAdminToProjects = backendlessAdminInfo.AutoAddAsAdminToProjects;
            existingAdmin.AllowAddAsAdminToProjects = backendlessAdminInfo.AllowAddAsAdminToProjects;
            existingAdmin.IsDeletedValue = backendlessAdminInfo.IsDeletedValue;
        }

        /// <summary>
        /// A soft delete: the selected admins are flagged deleted and dirty and disappear from
        /// CompanyAdminList. The backend call happens only in
        /// perform_MarkAdminsDeletedIntoBackendlesss.
        /// </summary>
        private void MarkBackendlessAdminAsDeleted()
        {
            if (SelectedBackendlessAdminInfos != null)
            {
                foreach (BackendlessAdminInfo admin in SelectedBackendlessAdminInfos)
                {
                    if (admin != null)
                    {
                        admin.IsDeletedValue = true;
                        admin.IsModelDirty = true;
                    }
                }

                RefreshProperty(nameof(CompanyAdminList));
                RefreshProperty(nameof(AdminTabTotalLincesesInfoText));
                RefreshProperty(nameof(AddAdminButtonTooltip));
            }
        }

        /// <summary>
        /// Runs for every hooked admin's property change, but only acts while an item is being
        /// edited.
        /// </summary>
        private void BackendlessAdminInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            BackendlessAdminInfo currenBackendlessAdminInfo = sender as BackendlessAdminInfo;

            if (CurrentBackendlessAdminInfoItemBeingEdited != null && currenBackendlessAdminInfo != null)
            {
                // Guards against leaving no admin with role 0. Suppose the edited admin is set to
                // role 1 and every visible admin outside the selection already has role 1. Then a
                // warning appears, change events are suppressed on the sender and the edited
                // admin's role goes back to 0.
                if (string.Equals(e.PropertyName, nameof(BackendlessAdminInfo.RoleValue)) && CurrentBackendlessAdminInfoItemBeingEdited.RoleValue == 1
                    && CompanyAdminList?.Except(SelectedBackendlessAdminInfos).ToList().Any(x => x.RoleValue == 0) == false)
                {
                    MessageDialog.ShowOKDialog(Resources.AddEditCompanyAdministratorView_InvalidRole_Message, MessageDialogStyle.Warning);
                    currenBackendlessAdminInfo.SupressPropertyChangedEvent = true;
                    CurrentBackendlessAdminInfoItemBeingEdited.RoleValue = 0;
                    RefreshProperty(nameof(CompanyAdminList));
                }

                // The suppression flag is checked on the edited item, not on the sender, before
                // values are copied to the other selected admins.
                if (!CurrentBackendlessAdminInfoItemBeingEdited.SupressPropertyChangedEvent)
                {
                    this.UpdateSelectedBackendlessAdminInfo(e.PropertyName, currenBackendlessAdminInfo);
                }
            }
        }

        /// <summary>
        /// Copies only the changed property among RoleValue, AutoAddAsAdminToProjects and
        /// AllowAddAsAdminToProjects to every selected admin, and marks each of them dirty. The
        /// inequality checks skip admins that already hold the value, so the change events fired by
        /// these assignments find nothing left to copy.
        /// </summary>
        private void UpdateSelectedBackendlessAdminInfo(string propertyName, BackendlessAdminInfo currenBackendlessAdminInfo)
        {
            foreach (BackendlessAdminInfo backendlessAdminInfoItemSelected in this.SelectedBackendlessAdminInfos)
            {
                if (string.Equals(propertyName, nameof(BackendlessAdminInfo.RoleValue)))
                {
                    if (backendlessAdminInfoItemSelected.RoleValue != CurrentBackendlessAdminInfoItemBeingEdited.RoleValue)
                        backendlessAdminInfoItemSelected.RoleValue = CurrentBackendlessAdminInfoItemBeingEdited.RoleValue;
                }

                if (string.Equals(propertyName, nameof(BackendlessAdminInfo.AutoAddAsAdminToProjects)))
                {
                    if (backendlessAdminInfoItemSelected.AutoAddAsAdminToProjects != CurrentBackendlessAdminInfoItemBeingEdited.AutoAddAsAdminToProjects)
                        backendlessAdminInfoItemSelected.AutoAddAsAdminToProjects = CurrentBackendlessAdminInfoItemBeingEdited.AutoAddAsAdminToProjects;
                }

                if (string.Equals(propertyName, nameof(BackendlessAdminInfo.AllowAddAsAdminToProjects)))
                {
                    if (backendlessAdminInfoItemSelected.AllowAddAsAdminToProjects != CurrentBackendlessAdminInfoItemBeingEdited.AllowAddAsAdminToProjects)
                        backendlessAdminInfoItemSelected.AllowAddAsAdminToProjects = CurrentBackendlessAdminInfoItemBeingEdited.AllowAddAsAdminToProjects;
                }

                // Any selected admin, including one whose value was already equal, becomes dirty
                // and is sent as an edit at confirm time.
                if (!backendlessAdminInfoItemSelected.IsModelDirty)
                {
                    backendlessAdminInfoItemSelected.IsModelDirty = true;
                }
            }
        }

        #region data access
        /// <summary>
        /// Runs only after the user answers Yes. The returned info replaces the current one, and
        /// its setter writes it into LocalBasicData.
        /// </summary>
        private void ResetDataAccessPassword()
        {
            if (this.ExternalDataAccessUserInfo != null)
            {
                if (MessageDialog.ShowYesNoDialog(Resources.CompanySettingsView_DataAccess_ResetPassword_Confim_Message, MessageDialogStyle.Question) == true)
                {
                    ExternalDataAccessUserInfo = MelreNixAppHelper.Instance
                        .ResetDataAccessPasswordForCompanyAsync(SoapApplication.LicenseInfo?.UserName, ExternalDataAccessUserInfo);
                }
            }
        }

        /// <summary>
        /// The copy commands put one field of the data-access info on the Windows Forms clipboard;
        /// the account id is a number converted to text.
        /// </summary>
        private void CopyAccountId()
        {
            if (this.ExternalDataAccessUserInfo != null)
            {
                System.Windows.Forms.Clipboard.SetText(ExternalDataAccessUserInfo.CompanyId.ToString());
            }
        }

        private void CopyServerName()
        {
            if (this.ExternalDataAccessUserInfo != null)
            {
                System.Windows.Forms.Clipboard.SetText(ExternalDataAccessUserInfo.ServerName);
            }
        }

        private void CopyDatabaseName()
        {
            if (this.ExternalDataAccessUserInfo != null)
            {
                System.Windows.Forms.Clipboard.SetText(ExternalDataAccessUserInfo.DatabaseName);
            }
        }

        private void CopyLogin()
        {
            if (this.ExternalDataAccessUserInfo != null)
            {
                System.Windows.Forms.Clipboard.SetText(ExternalDataAccessUserInfo.SQLLogin);
            }
        }

        private void CopyPassword()
        {
            if (this.ExternalDataAccessUserInfo != null)
            {
                System.Windows.Forms.Clipboard.SetText(ExternalDataAccessUserInfo.SQLPassword);
            }
        }

        /// <summary>
        /// Only the first word of the company name is sent. For example, "Alpha Beta Group" becomes
        /// "Alpha", and a name without spaces is sent whole.
        /// </summary>
        private void EnableDataAccessForCompany()
        {
            var companyName = SoapApplication.LicenseInfo?.CompanyName;
            companyName = companyName.Contains(" ") ? companyName.Substring(0, companyName.IndexOf(" ")) : companyName;

            var reqOptions = new RequestOptionsEnableDataAccess();
            reqOptions.UserName = SoapApplication.LicenseInfo?.UserName;
            reqOptions.CompanyName = companyName;

            // The result replaces ExternalDataAccessUserInfo, which triggers the write-through
            // into LocalBasicData.
            ExternalDataAccessUserInfo =
                MelreNixAppHelper.Instance.EnableDataAccessForCompanyAsync(reqOptions);
        }
        #endregion

        /// <summary>
        /// Clears the pending logo and sets the removal flag, so the confirm step's removal branch
        /// will run unless a new logo is uploaded first.
        /// </summary>
        private void RemoveCompanyLogo()
        {
            ResizedLogoStream = null;
            isCompanyLogoToBeRemoved = true;

            if (CurrentWorkspaceInfo != null && CurrentWorkspaceInfo.IsCompanyLogoImageDirty is true)
            {
                CurrentWorkspaceInfo.IsCompanyLogoImageDirty = false;
            }

            RefreshLogo();
        }

        /// <summary>
        /// Unlike the square logo, the dirty flag and the removal-flag reset happen whenever the
        /// dialog returns OK, whatever ResizeImage produced.
        /// </summary>
        private void UploadCompanyLogo()
        {
            Form.OpenFileDialog dialog = new Form.OpenFileDialog()
            {
                RestoreDirectory = true,
                Title = Resources.CompanySettingsViewModel_UploadCompanyLogo_Select_image,
                DefaultExt = "png",
                Filter = "png files (*.png)|*.png",
                CheckFileExists = true,
                CheckPathExists = true,
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Sets OriginalLogoStream and, when resizing yields bytes, ResizedLogoStream, then
                // refreshes the window's logo.
                ResizeImage(dialog.FileName);

                if (CurrentWorkspaceInfo != null)
                {
                    CurrentWorkspaceInfo.IsCompanyLogoImageDirty = true;
                }

                if (isCompanyLogoToBeRemoved)
                {
                    isCompanyLogoToBeRemoved = false;
                }
            }
        }

        /// <summary>
        /// An empty path leaves both logo streams unchanged. ImageFactory resizes to 180 by 100 at
        /// quality 70 and drops EXIF data.
        /// </summary>
        private void ResizeImage(string selectedFilePath)
        {
            if (!string.IsNullOrEmpty(selectedFilePath))
            {
                byte[] imageBytes;
                imageBytes = File.ReadAllBytes(selectedFilePath);
                const int quality = 70;
                Size size = new Size(180, 100);
                // The full original bytes are kept separately from the resized copy, and the
                // confirm step uploads both.
                OriginalLogoStream = new MemoryStream(imageBytes); //The original image stream that is not being resized, and may be used for separate download.

                MemoryStream outStream = new MemoryStream();

                using (ImageFactory imageFactory = new ImageFactory(preserveExifData: false))
                {
                    imageFactory.Load(OriginalLogoStream)
                                .Resize(size)
                                .Quality(quality)
                                .Save(outStream);
                }

                if (outStream != null && outStream.Length > 0)
                {
                    ResizedLogoStream = outStream; //The resized stream for Company Logo purposes
                    RefreshLogo();
                }
            }
        }

        /// <summary>
        /// The square logo variant works on a byte array with a 100 by 100 target, also at quality
        /// 70 without EXIF. It returns null instead of an empty stream, and callers treat null as
        /// "nothing to change".
        /// </summary>
        private MemoryStream ResizeImage(byte[] data)
        {
            MemoryStream imageStream = null;

            const int quality = 70;
            Size size = new Size(100, 100);
            MemoryStream outStream = new MemoryStream();

            using (ImageFactory imageFactory = new ImageFactory(preserveExifData: false))
            {
                imageFactory.Load(data)
                            .Resize(size)
                            .Quality(quality)
                            .Save(outStream);
            }

            if (outStream != null && outStream.Length > 0)
            {
                imageStream = outStream; //The resized stream for Company Logo purposes
            }

            return imageStream;
        }

        /// <summary>
        /// Only a CompanySettingsView window gets the update; any other window, or none, is skipped
        /// silently.
        /// </summary>
        private void RefreshLogo()
        {
            (this.AssociatedWindow?.GetWindow() as CompanySettingsView)?.SetCompanyLogo(ResizedLogoStream);
        }

        private void RefreshSquareLogo()
        {
            (this.AssociatedWindow?.GetWindow() as CompanySettingsView)?.SetSquareCompanyLogo(ResizedSquareLogoStream);
        }

        /// <summary>
        /// The cookie is read only from a document that is still a valid Revit object; otherwise it
        /// stays null.
        /// </summary>
        private void PopulateCurrentDocInfo()
        {
            if (document?.IsValidObject == true)
            {
                CurrentOpenProjectCookie = MappingHelper.GetSoapDocumentCookie(document);
                RefreshProperty(nameof(CurrentOpenProjectCookie));
            }
        }
    }
}
