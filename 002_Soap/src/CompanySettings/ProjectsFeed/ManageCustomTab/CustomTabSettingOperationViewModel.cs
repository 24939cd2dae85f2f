/*
 * Backs a dialog that creates, renames or duplicates a custom tab of project or template kind. The
 * constructor records the tab kind, the operation and the edited tab, and ties the accept
 * command's can-execute to Validate. The caller sets CloneCustomTabs and then calls
 * PrepareOperation, which fills the title, name and privacy flags for the operation. While the
 * dialog is open, Validate rejects empty names and names already used in the same privacy scope,
 * and sets ValidationMessage. Accepting trims the name, confirms and closes the window with a true
 * result.
 */
using Soap.MVVM;
using Soap.License;
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Soap.CompanySettings.ProjectsFeed.ManageCustomTab
{
    public class CustomTabSettingOperationViewModel : ViewModelBase
    {
        #region Fields
        private string _windowTitle;
        private string _filterName;
        private bool _isPrivateTab ;
        private bool _isPrivateEnable;
        private bool _isPrebuildTab;
        private string _validationMessage;
        private CustomTabSettings _currentCustomTab;
        #endregion

        #region Commands

        private ActionRelayCommand _acceptActionCommand;
        public ActionRelayCommand AcceptActionCommand { get => _acceptActionCommand; set => SetProperty(ref _acceptActionCommand, value); }

        #endregion

        #region Constructor

        public CustomTabSettingOperationViewModel(CustomTabType customTabType, CustomTabSettingOperationType actionType, CustomTabSettings currentCustomTab = null)
        {
            CustomTabType = customTabType;
            OperationType = actionType;

            _currentCustomTab = currentCustomTab;
            AcceptActionCommand = new ActionRelayCommand(AcceptAction, CanExecuteAcceptAction);
            // Ensures the name list is never null, even when PrepareOperation finds no names to
            // assign.
            CustomTabSettingNames ??= new();
        }
        #endregion

        #region Properties

        /// <summary>
        /// True only when an admin is logged in and IsProjectAdminLogged is not true, with a null
        /// value counted as false. So a project admin is not treated as a company admin.
        /// </summary>
        private bool IsCompanyAdmin
        {
            get
            {
                LicenseInfo licenseInfo = SoapApplication.LicenseInfo;
                bool result;
                if (licenseInfo != null && licenseInfo.IsAdminLogged)
                {
                     bool? isProjectAdminLogged = licenseInfo?.IsProjectAdminLogged;
                     // Example: admin logged in and IsProjectAdminLogged null, so
                     // GetValueOrDefault gives false and the result is true.
                     result = !isProjectAdminLogged.GetValueOrDefault();
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        private CustomTabType CustomTabType { get; }

        public CustomTabSettingOperationType OperationType { get; }

        private List<string> _customTabSettingNames;
        private List<string> CustomTabSettingNames { get => _customTabSettingNames; set => SetProperty(ref _customTabSettingNames, value); }

        private List<CustomTabSettings> _cloneCustomTabs;
        /// <summary>
        /// The tabs the name is checked against. It must be set before Validate runs on a non-empty
        /// name, because Validate filters it without a null check.
        /// </summary>
        public List<CustomTabSettings> CloneCustomTabs
        {
            get => _cloneCustomTabs;
            set => SetProperty(ref _cloneCustomTabs, value);
        }

        public string WindowTitle
        {
            get => _windowTitle;
            set
            {
                if (string.Equals(_windowTitle, value, StringComparison.CurrentCulture)) return;
                SetProperty(ref _windowTitle, value, null, nameof(WindowTitle));
            }
        }

        public string FilterName
        {
            get => _filterName;
            set
            {
                if (string.Equals(_filterName, value, StringComparison.CurrentCulture)) return;
                SetProperty(ref _filterName, value, null, nameof(FilterName));
            }
        }
        /// <summary>
        /// The refresh runs even when the value is unchanged, so bound controls read the property
        /// again on every assignment.
        /// </summary>
        public bool IsPrivateTab
        {
            get => _isPrivateTab;
            set
            {
                if (_isPrivateTab != value)
                {
                    SetProperty(ref _isPrivateTab, value);
                }
                RefreshProperty(nameof(IsPrivateTab));
            }
        }

        public bool IsPrivateEnable
        {
            get => _isPrivateEnable;
            set
            {
                if(_isPrivateEnable == value) return;
                SetProperty(ref _isPrivateEnable,value, null, nameof(IsPrivateEnable));
            }
        }

        public bool IsPrebuildTab
        {
            get => _isPrebuildTab;
            set
            {
                if (_isPrebuildTab == value) return;
                SetProperty(ref _isPrebuildTab, value, null, nameof(IsPrebuildTab));
            }
        }

        public string ValidationMessage
        {
            get => _validationMessage;
            set
            {
                if (string.Equals(_validationMessage, value, StringComparison.CurrentCulture)) return;
                SetProperty(ref _validationMessage, value, null, nameof(ValidationMessage));
            }
        }

        #endregion

        #region Commands Methods
        /// <summary>
        /// FilterName is trimmed before confirming, so surrounding spaces never reach the saved
        /// name.
        /// </summary>
        private void AcceptAction()
        {
            FilterName = FilterName.Trim();
            ConfirmDialog();
            AssociatedSoapWindow.CloseWindow(true);
        }

        /// <summary>
        /// Accept is enabled only while Validate passes. Each check also updates ValidationMessage
        /// as a side effect.
        /// </summary>
        private bool CanExecuteAcceptAction()
        {
            return Validate();
        }
        #endregion

        #region Methods


        /// <summary>
        /// Call after CloneCustomTabs is set. Names come from tabNames if it has any; otherwise
        /// they come from the clone tabs. A null or empty result leaves the existing list in place.
        /// </summary>
        public void PrepareOperation(List<string> tabNames = null)
        {
            List<string> list = tabNames;
            if (list == null || !list.Any())
            {
                list = CloneCustomTabs?.Select((CustomTabSettings x) => x.Name).ToList();
            }
            if (list != null && list.Any())
            {
                CustomTabSettingNames = list;
            }
            switch (OperationType)
            {
                case CustomTabSettingOperationType.New:
                    WindowTitle = GetTitle(Resources.Common_New);
                    // New and Duplicate both let company admins choose privacy. Everyone else gets
                    // a private tab and cannot change that.
                    EnsurePrivateTab();
                    break;
                case CustomTabSettingOperationType.Edit:
                    WindowTitle = GetTitle(Resources.Common_Rename);
                    // Without a tab to edit, only the title is set.
                    if (_currentCustomTab == null)
                    {
                        break;
                    }
                    FilterName = _currentCustomTab.Name;
                    IsPrivateTab = _currentCustomTab.IsPrivateTab;
                    IsPrebuildTab = _currentCustomTab.IsPrebuild;
                    // For a prebuilt tab the private toggle is left as it is, which is false on a
                    // fresh instance. Otherwise it is enabled only when MyCustomTab() is true for
                    // the tab.
                    if (!IsPrebuildTab)
                    {
                       IsPrivateEnable = _currentCustomTab.MyCustomTab();
                    }
                    break;
                case CustomTabSettingOperationType.Duplicate:
                    WindowTitle = GetTitle(Resources.Common_Duplicate);
                    // Builds the duplicate's name from the current FilterName and the collected
                    // names list.
                    FilterName = SoapCommonUtils.GenerateDuplicateNameWithBrackets(FilterName , list);
                    EnsurePrivateTab();
                    break;
            }
        }

        private void EnsurePrivateTab()
        {
            if (IsCompanyAdmin)
            {
                IsPrivateEnable = true; 
            }
            else
            {
                IsPrivateTab = true;
                IsPrivateEnable = false;
            }
        }

        /// <summary>
        /// Fills the project or template title format with the action word. Any other tab kind
        /// yields null.
        /// </summary>
        private string GetTitle(string actionPrefix)
        {
            string result = null;
            switch (CustomTabType)
            {
                case CustomTabType.Project:
                    result = string.Format(Resources.ProjectsView_ManageTabs_ProjectAction_Title, actionPrefix);
                    break;
                case CustomTabType.Template:
                    result = string.Format(Resources.ProjectsView_ManageTabs_TemplateAction_Title, actionPrefix);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Fails for a blank or whitespace name. Otherwise the name is compared, trimmed and
        /// lower-cased, only against tabs in the same scope: private tabs for which MyCustomTab()
        /// is true, or all non-private tabs.
        /// </summary>
        private bool Validate()
        {
            bool result = true;
            bool isNameTaken = false;
            if (string.IsNullOrWhiteSpace(FilterName?.Trim()))
            {
                result = false;
            }
            else
            {
                IEnumerable<CustomTabSettings> enumerable = null;
                if (IsPrivateTab)
                {
                    // Other users' private tabs are excluded, so their names never block a private
                    // tab.
                    enumerable = CloneCustomTabs.Where((CustomTabSettings x) => x.IsPrivateTab && x.MyCustomTab());
                }
                else
                {
                    enumerable = CloneCustomTabs.Where((CustomTabSettings x) => !x.IsPrivateTab);
                }
                if (enumerable != null && enumerable.Any())
                {
                    isNameTaken = enumerable != null && enumerable.Any((CustomTabSettings x) => string.Equals(x.TabName.Trim().ToLowerInvariant(), FilterName?.Trim()?.ToLowerInvariant()));
                }
            }
            // A taken name always fails. The message is only cleared when the match is the edited
            // tab itself with the same name and privacy. Example: editing public "Alpha" and
            // typing " alpha " matches itself, so there is no message but Accept stays disabled.
            // Typing "Beta" while another public "Beta" exists shows the message with "Beta".
            if (isNameTaken)
            {
                bool isSameTab = false;
                if (OperationType == CustomTabSettingOperationType.Edit)
                {
                    // Reads _currentCustomTab directly, so in Edit mode this comparison expects
                    // the tab passed to the constructor.
                    bool isSameName = string.Equals(this._currentCustomTab.TabName?.Trim()?.ToLowerInvariant(), FilterName?.Trim()?.ToLowerInvariant());
                    if (isSameName)
                    {
                        bool isPrivateTab = _currentCustomTab.IsPrivateTab;
                        bool isPrivateTab2 = IsPrivateTab;
                        isSameTab = isPrivateTab == isPrivateTab2;
                    }
                }
                if (isSameTab)
                {
                    ValidationMessage = null;
                }
                else
                {
                    ValidationMessage = string.Format(Resources.ProjectsView_ManageTabs_NameValidation_Message, FilterName?.Trim());
                }
                result = false;
            }
            else
            {
                ValidationMessage = null;
            }
            return result;
        }

        [Obsolete("Not in use", true)]
        private static string GenerateDuplicateName(string originalName, List<string> existingNames)
        {
            string baseName = originalName;
            int num = 1;
            Match match = Regex.Match(originalName, "^(.*) \\((\\d+)\\)$");
            if (match.Success)
            {
                baseName = match.Groups[1].Value;
            }
            List<int> list = (from name in existingNames
                              where name.StartsWith(baseName)
                              select name).Select (delegate (string name)
                {
                    Match match2 = Regex.Match(name, "\\((\\d+)\\)$");
                    bool success = match2.Success;
                    int result;
                    if (success)
                    {
                        result = int.Parse(match2.Groups[1].Value);
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }).ToList();
            if (list.Count > 0)
            {
                num = list.Max() + 1;
            }
            return $"{baseName} {num}";
        }
        #endregion
    }
}
