namespace Soap.Revit.Commands
{
    using System.Windows;
    using Autodesk.Revit.DB;
    using Soap.CompanySettings;
    using Soap.Models;
    using Soap.MVVM;
    using Soap.ProjectConfigs;
    using Application = Autodesk.Revit.ApplicationServices.Application;
    using ProjectInfo = Soap.Models.ProjectInfo;

    /// <summary>
    /// Opens the settings or the registration of the document's project from outside the projects
    /// window, through the projects view model that holds both flows and saves their results.
    /// </summary>
    public static class ProjectRegistrationOrSettingsHelper
    {
        /// <summary>
        /// Asks whether to open the settings of the project open in the document or the project
        /// configurations, and opens that; the projects view model reads the project itself, so
        /// the given project info is only the caller's copy of it.
        /// </summary>
        public static void ShowProjectSettings(Document document, Application application, ProjectInfo projectInfo)
        {
            switch (SettingConfigurationOpenModeActionDialog.ShowSettingConfigurationOpenModeActionDialog(null))
            {
                case OpenDialogForConfigSettingsAction.OpenSettingConfig:
                    ProjectConfigCommand.ShowProjectConfigView(document);
                    break;
                case OpenDialogForConfigSettingsAction.OpenProjectSetting:
                    using (var viewModel = new ProjectsViewModel(application, document))
                    {
                        viewModel.OpenCurrentProjectSettingsCommand.Execute(null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts the registration of the document as a new project; it runs on after this
        /// returns, so the view model is not disposed here.
        /// </summary>
        public static void RegisterNewProject(Document document, Application application, Window parentWindow)
        {
            var viewModel = new ProjectsViewModel(application, document)
            {
                AssociatedWindow = parentWindow as IAssociatedWindow
            };
            if (viewModel.RegisterNewProjectCommand.CanExecute(null))
            {
                viewModel.RegisterNewProjectCommand.Execute(null);
            }
        }
    }
}
