using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.ExternalEvents;
using Soap.SessionCaching;
using Soap.Utils;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.ProjectCentral
{
    /// <summary>
    /// The registration state of the document open in Project Central: the project record that the
    /// document's cookie finds, and the config and mapset names shown for it.
    /// </summary>
    public class ProjectRegistrationInfoViewModel : ViewModelBase
    {
        private readonly Document document;
        private readonly Autodesk.Revit.ApplicationServices.Application application;
        private ProjectInfo currentOpenProjectInfo;
        private List<BackendlessAdminInfo> allBackendlessAdminsOfCompany;

        /// <summary>
        /// Hands a project record changed elsewhere (the project settings dialog) to the latest
        /// registration view model.
        /// </summary>
        public static Action<ProjectInfo> UpdateProjectInfo { get; private set; } = _ => { };

        public ProjectRegistrationInfoViewModel(Document document, Autodesk.Revit.ApplicationServices.Application application)
        {
            this.document = document;
            this.application = application;
            UpdateProjectInfo = projectInfo =>
            {
                CurrentOpenProjectInfo = projectInfo;
                RefreshProperty(nameof(HasProjectConfigOverride));
                RefreshProperty(nameof(CurrentOpenProjectConfigName));
                RefreshProperty(nameof(CurrentOpenProjectConfigNameToolTip));
                RefreshProperty(nameof(CurrentOpenProjectMapsetName));
            };
        }

        public ProjectInfo CurrentOpenProjectInfo
        {
            get => currentOpenProjectInfo;
            set
            {
                if (Equals(currentOpenProjectInfo, value)) return;
                currentOpenProjectInfo = value;
                RefreshProperty(nameof(IsProjectRegistered));
                RefreshProperty(nameof(CurrentOpenProjectInfo));
            }
        }

        public List<BackendlessAdminInfo> AllBackendlessAdminsOfCompany
        {
            get => allBackendlessAdminsOfCompany;
            set
            {
                if (Equals(allBackendlessAdminsOfCompany, value)) return;
                allBackendlessAdminsOfCompany = value;
                RefreshProperty(nameof(AllBackendlessAdminsOfCompany));
            }
        }

        /// <summary>
        /// Null until LoadDataAsync has run.
        /// </summary>
        public bool? IsProjectRegistered => CurrentOpenProjectInfo?.IsActive;

        public bool HasProjectConfigOverride => CurrentOpenProjectInfo?.HasProjectOverrideValue ?? false;

        public string CurrentOpenProjectConfigName => CurrentOpenProjectInfo?.AppliedConfigName;

        public string CurrentOpenProjectConfigNameToolTip => CurrentOpenProjectInfo?.AppliedConfigNameToolTip;

        public string CurrentOpenProjectMapsetName => CurrentOpenProjectInfo?.MapsetName;

        /// <summary>
        /// Registers the open document through Project Central's external event.
        /// </summary>
        public ActionRelayCommand RegisterProjectCommand => new ActionRelayCommand(() =>
        {
            ProjectCentralCommonExternalEventArgs.Instance.SetArgsForRegisterProjectOrFamily(document, AssociatedWindow?.GetWindow());
            ProjectCentralCommonExternalEventArgs.Instance.RaiseCommonEvent();
        });

        /// <summary>
        /// Opens the registered project's settings (its config and mapset) to register it again.
        /// </summary>
        public ActionRelayCommand ReregisterProjectCommand => new ActionRelayCommand(() =>
        {
            ProjectCentralCommonExternalEventArgs.Instance.SetArgsForProjectConfiguration(document, CurrentOpenProjectInfo);
            ProjectCentralCommonExternalEventArgs.Instance.RaiseCommonEvent();
        });

        /// <summary>
        /// Finds the project record by the document's cookie: from the session cache when the
        /// project is open there, else from the server.
        /// </summary>
        public async Task LoadDataAsync()
        {
            if (document == null || !document.IsValidObject)
                return;

            var documentCookie = MappingHelper.GetSoapDocumentCookie(document);
            if (string.IsNullOrWhiteSpace(documentCookie))
                return;

            var projectInfo = SessionLightCache.Instance.GetProjectInfoIfOpen(documentCookie);
            if (projectInfo == null)
            {
                try
                {
                    projectInfo = await MelreNixAppHelper.Instance.GetProjectInfoByCookieAsync(documentCookie).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex);
                }
            }

            CurrentOpenProjectInfo = projectInfo;
        }
    }
}
