using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Chooses a project's administrators among the company's administrators: each one is ticked
    /// when the project has it already.
    /// </summary>
    public class ProjectAdministratorsViewModel : ViewModelBase
    {
        private readonly Dictionary<string, DateTime> dateAddedByEmail = new(StringComparer.OrdinalIgnoreCase);
        private bool isProjectSettingsDirty;

        /// <summary>
        /// For a project being registered: its administrators so far are given by e-mail.
        /// </summary>
        public ProjectAdministratorsViewModel(List<string> adminEmails, List<BackendlessAdminInfo> allBackendlessAdminsOfCompany, bool multipleSelected)
        {
            MultipleSelected = multipleSelected;
            LoadAdmins(adminEmails, allBackendlessAdminsOfCompany);
        }

        /// <summary>
        /// For a registered project: edits a copy of its settings' administrators.
        /// </summary>
        public ProjectAdministratorsViewModel(Document document, ProjectInfo projectInfo, List<BackendlessAdminInfo> allBackendlessAdminsOfCompany, bool multipleSelected)
        {
            Document = document;
            MultipleSelected = multipleSelected;
            ProjectSettings = projectInfo?.ProjectSettings?.DeepClone() ?? new ProjectSettings();

            foreach (var administrator in ProjectSettings.Administrators ?? new List<ProjectAdministrator>())
            {
                if (administrator?.Email != null && administrator.DateAdded.HasValue)
                    dateAddedByEmail[administrator.Email] = administrator.DateAdded.Value;
            }

            LoadAdmins(ProjectSettings.Administrators?.Select(x => x.Email).ToList(), allBackendlessAdminsOfCompany);
        }

        public Document Document { get; }

        public bool MultipleSelected { get; }

        public ProjectSettings ProjectSettings { get; }

        /// <summary>
        /// The company's active administrators; a ticked one administers the project.
        /// </summary>
        public List<SelectableItem<BackendlessAdminInfo>> Admins { get; private set; }

        public bool IsProjectSettingsDirty
        {
            get => isProjectSettingsDirty;
            set
            {
                if (isProjectSettingsDirty == value) return;
                isProjectSettingsDirty = value;
                RefreshProperty(nameof(IsProjectSettingsDirty));
            }
        }

        /// <summary>
        /// Every listed administrator, marked deleted where it is not ticked.
        /// </summary>
        public IEnumerable<AdminInfo> ProjectAdminsInfo => Admins.Select(x =>
        {
            var adminInfo = CreateAdminInfo(x.Item);
            adminInfo.IsDeleted = !x.IsSelected;
            return adminInfo;
        });

        /// <summary>
        /// The ticked administrators.
        /// </summary>
        public IEnumerable<AdminInfo> ProjectAdminInfoList => Admins.Where(x => x.IsSelected).Select(x => CreateAdminInfo(x.Item));

        private AdminInfo CreateAdminInfo(BackendlessAdminInfo admin)
        {
            var dateAdded = admin?.Email != null && dateAddedByEmail.TryGetValue(admin.Email, out var date) ? date : DateTime.UtcNow;
            var adminInfo = AdminInfo.Create(admin, dateAdded);
            adminInfo.IsDeleted = false;
            return adminInfo;
        }

        private void LoadAdmins(List<string> adminEmails, List<BackendlessAdminInfo> allBackendlessAdminsOfCompany)
        {
            Admins = (allBackendlessAdminsOfCompany ?? new List<BackendlessAdminInfo>())
                .Where(x => !x.IsDeletedValue && !string.IsNullOrWhiteSpace(x.Email))
                .Select(x => new SelectableItem<BackendlessAdminInfo>(x, adminEmails?.Contains(x.Email, StringComparer.OrdinalIgnoreCase) == true))
                .ToList();

            foreach (var admin in Admins)
            {
                admin.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(SelectableItem<BackendlessAdminInfo>.IsSelected))
                        IsProjectSettingsDirty = true;
                };
            }
        }
    }
}
