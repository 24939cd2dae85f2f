using System;
using System.Collections.Generic;
using System.Linq;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Adds a company administrator or edits one. OK validates the entry against the company's
    /// administrators: a new e-mail of a deleted administrator brings that user back.
    /// </summary>
    public class AddEditCompanyAdministratorViewModel : ViewModelBase
    {
        private readonly BackendlessAdminInfo originalAdminInfo;
        private readonly IEnumerable<BackendlessAdminInfo> companyAdmins;
        private string firstName;
        private string lastName;
        private string updatedEmail;
        private int roleValue = -1;
        private bool autoAddAsAdminToProjects;
        private bool allowAddAsAdminToProjects;

        public bool isDeletedFlag;
        public bool isReactiveOldUser;

        private AddEditCompanyAdministratorViewModel(BackendlessAdminInfo originalAdminInfo, IEnumerable<BackendlessAdminInfo> companyAdmins, bool isEdit)
        {
            this.originalAdminInfo = originalAdminInfo;
            this.companyAdmins = companyAdmins;
            IsEdit = isEdit;
            if (originalAdminInfo != null)
            {
                UserObjectId = originalAdminInfo.UserId;
                firstName = originalAdminInfo.FirstName;
                lastName = originalAdminInfo.LastName;
                updatedEmail = originalAdminInfo.Email;
                roleValue = originalAdminInfo.RoleValue;
                autoAddAsAdminToProjects = originalAdminInfo.AutoAddAsAdminToProjects;
                allowAddAsAdminToProjects = originalAdminInfo.AllowAddAsAdminToProjects;
                isDeletedFlag = originalAdminInfo.IsDeletedValue;
            }
            ValidateAndProcessCommand = new ActionRelayCommand(ValidateAndProcess);
        }

        public static AddEditCompanyAdministratorViewModel Create(BackendlessAdminInfo originalAdminInfo, IEnumerable<BackendlessAdminInfo> companyAdmins, bool isEdit)
        {
            return new AddEditCompanyAdministratorViewModel(originalAdminInfo, companyAdmins, isEdit);
        }

        public bool IsEdit { get; }

        public string UserObjectId { get; private set; }

        public ActionRelayCommand ValidateAndProcessCommand { get; }

        /// <summary>
        /// Set by ValidateAndProcessCommand when the entry may be saved.
        /// </summary>
        public bool CanProecess { get; private set; }

        public string FirstName
        {
            get => firstName;
            set { if (string.Equals(firstName, value)) return; firstName = value; RefreshProperty(nameof(FirstName)); }
        }

        public string LastName
        {
            get => lastName;
            set { if (string.Equals(lastName, value)) return; lastName = value; RefreshProperty(nameof(LastName)); }
        }

        public string UpdatedEmail
        {
            get => updatedEmail;
            set { if (string.Equals(updatedEmail, value)) return; updatedEmail = value; RefreshProperty(nameof(UpdatedEmail)); }
        }

        /// <summary>
        /// 0 a company administrator, 1 a project administrator; -1 until one is chosen.
        /// </summary>
        public int RoleValue
        {
            get => roleValue;
            set { if (roleValue == value) return; roleValue = value; RefreshProperty(nameof(RoleValue)); }
        }

        public bool AutoAddAsAdminToProjects
        {
            get => autoAddAsAdminToProjects;
            set { if (autoAddAsAdminToProjects == value) return; autoAddAsAdminToProjects = value; RefreshProperty(nameof(AutoAddAsAdminToProjects)); }
        }

        public bool AllowAddAsAdminToProjects
        {
            get => allowAddAsAdminToProjects;
            set { if (allowAddAsAdminToProjects == value) return; allowAddAsAdminToProjects = value; RefreshProperty(nameof(AllowAddAsAdminToProjects)); }
        }

        private void ValidateAndProcess()
        {
            CanProecess = false;
            UpdatedEmail = UpdatedEmail?.Trim();

            if (!Utils.Validate.IsEmailValid(UpdatedEmail))
            {
                MessageDialog.ShowOKDialog(Resources.AddEditCompanyAdministratorView_InvalidEmail_Message, MessageDialogStyle.Warning);
                return;
            }

            if (RoleValue < 0)
            {
                MessageDialog.ShowOKDialog(Resources.AddEditCompanyAdministratorView_InvalidRole_Message, MessageDialogStyle.Warning);
                return;
            }

            var isEmailChanged = !string.Equals(originalAdminInfo?.Email, UpdatedEmail, StringComparison.OrdinalIgnoreCase);
            var existingAdmin = isEmailChanged
                ? companyAdmins?.FirstOrDefault(x => string.Equals(x.Email, UpdatedEmail, StringComparison.OrdinalIgnoreCase))
                : null;

            if (existingAdmin != null)
            {
                if (!existingAdmin.IsDeletedValue || IsEdit)
                {
                    MessageDialog.ShowOKDialog(Resources.AddEditCompanyAdministratorView_AdminAlreadyExists_Message, MessageDialogStyle.Warning);
                    return;
                }

                // A deleted administrator with this e-mail comes back instead of a second entry.
                isReactiveOldUser = true;
                UserObjectId = existingAdmin.UserId;
            }

            isDeletedFlag = false;
            CanProecess = true;
        }
    }
}
