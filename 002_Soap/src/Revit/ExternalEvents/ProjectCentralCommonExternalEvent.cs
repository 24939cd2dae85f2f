/*
 * Runs one of several Project Central actions inside Revit's external-event context. The action is
 * chosen by the Case stored on the shared ProjectCentralCommonExternalEventArgs singleton. Callers
 * fill that singleton through one of its SetArgs methods and then raise the event. Execute reads
 * the Document and Case and dispatches to a private helper, which reads any other fields it needs
 * from the same singleton. Three actions also require admin privileges on the license, and any
 * exception from a helper is caught and logged rather than surfaced.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Mapping;
using Soap.ProjectCentral;
using Soap.ProjectCentral.ProjectGlance;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Revit.Commands;
using Soap.Utils;

namespace Soap.Revit.ExternalEvents
{
    public class ProjectCentralCommonExternalEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            // A fresh tracker ties together the entry, error and exit log lines of this one run.
            OperationTracker ot = OperationTracker.NewEntry();

            // When the license is not authorized nothing is dispatched and only that fact is
            // logged.
            if (!SoapApplication.LicenseInfo_IsAuthorized)
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectCentralCommonExternalEvent) + ".Execute()", ot);
            else
            {
                try
                {
                    #region Enter Log

                    DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - " + nameof(ProjectCentralCommonExternalEvent) + "." + nameof(Execute) + "()", () => ot);

                    #endregion

                    // The args are read when Revit runs the handler, not when the event was
                    // raised, so the last SetArgs call made before execution decides what happens.
                    var document = ProjectCentralCommonExternalEventArgs.Instance.Document;

                    // A Case value with no matching label falls through the switch and does
                    // nothing.
                    switch (ProjectCentralCommonExternalEventArgs.Instance.Case)
                    {
                        case ProjectCentralCommonEventCases.OpenProjectView:
                            ExecuteOpenView(document);
                            break;
                        case ProjectCentralCommonEventCases.ShowProjectElement:
                            ExecuteShowInProject(document);
                            break;
                        case ProjectCentralCommonEventCases.OpenProjectPropertiesForHistoryItem:
                            // A null LicenseInfo counts as having no admin privileges, so the
                            // request is dropped without any log entry.
                            if (SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false)
                                ExecuteOpenProjectPropertiesForHistoryItem(document, ot);
                            break;
                        case ProjectCentralCommonEventCases.OpenProjectConfiguration:
                            if (SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false)
                                ExecuteOpenProjectConfiguration(document, app.Application, ot);
                            break;
                        case ProjectCentralCommonEventCases.RegisterNewProjectOrFamily:
                            if (SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false)
                                ExecuteRegisterNewProjectOrFamily(app, document);
                            break;
                        case ProjectCentralCommonEventCases.ProjectGlanceRename:
                            ExecuteProjectGlanceRename(document);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    #region Parameter Log

                    // Failures are only logged, and only when logging is enabled; the caller gets
                    // no signal that the action did not complete.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + ex.AllDetails(), () => ot);

                    #endregion
                }
                finally
                {
                    // The exit line is written only if the license is still authorized at this
                    // point.
                    if (SoapApplication.LicenseInfo_IsAuthorized)
                    {
                        #region Exit Log

                        DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - " + nameof(ProjectCentralCommonExternalEvent) + "." + nameof(Execute) + "()", () => ot);

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Shows only the first of the requested ids and ignores the rest of the list; it needs a
        /// document and a non-empty id list.
        /// </summary>
        private static void ExecuteShowInProject(Document document)
        {
            if (document != null && (ProjectCentralCommonExternalEventArgs.Instance.ElementIds?.Any() ?? false))
            {
                // In order to show in Revit, very important to have UIDocument
                new Autodesk.Revit.UI.UIDocument(document);
                // An id that no longer resolves to an element gives null, and the method ends
                // without showing anything.
                var element = document.GetElement(ProjectCentralCommonExternalEventArgs.Instance.ElementIds.FirstOrDefault());

                if (element != null)
                {
                    // Wraps the single element's id in a new one-item list for
                    // RevitUtils.ShowInProject.
                    RevitUtils.ShowInProject(document, ListUtils.New(element.Id));
                }
            }
        }

        /// <summary>
        /// Asks Revit to switch to the view stored in RevitElementId, and does nothing if that id
        /// does not resolve to a View.
        /// </summary>
        private static void ExecuteOpenView(Document document)
        {
            if (document != null && ProjectCentralCommonExternalEventArgs.Instance.RevitElementId != null)
            {
                var uidoc = new UIDocument(document);
                // The as-cast yields null for any element that is not a View.
                var selectedView = document.GetElement(ProjectCentralCommonExternalEventArgs.Instance!.RevitElementId) as View;

                if (selectedView != null)
                {
                    // RequestViewChange queues the switch, and Revit performs it after this
                    // handler returns.
                    uidoc.RequestViewChange(selectedView);
                }
            }
        }

        /// <summary>
        /// Renames the element with the stored id to ElementNewName inside a transaction, then
        /// pushes the id/name pair to the Project Glance view model.
        /// </summary>
        private static void ExecuteProjectGlanceRename(Document document)
        {
            if (document != null && ProjectCentralCommonExternalEventArgs.Instance.RevitElementId != null)
            {
                var element = document.GetElement(ProjectCentralCommonExternalEventArgs.Instance!.RevitElementId);

                bool isSuccessful = true;

                // If anything inside fails, for example Revit rejects the name, the transaction is
                // rolled back and isSuccessful blocks the view-model update.
                using (var tran = new Transaction(document, Resources.Guardian_TransactionGroup_Cleanup))
                {
                    try
                    {
                        tran.Start();

                        if (element is GroupType groupType)
                        {
                            element.Name = ProjectCentralCommonExternalEventArgs.Instance.ElementNewName;
                        }
                        else
                        {
                            element.Name = ProjectCentralCommonExternalEventArgs.Instance.ElementNewName;
                        }

                        tran.Commit();
                    }
                    catch
                    {
                        isSuccessful = false;
                        tran.RollBack();
                    }
                }

                if (isSuccessful)
                {
                    // The name is read back from the element after commit, so an element with id
                    // 12345 renamed to "Level 2" sends the pair (12345, "Level 2").
                    ProjectGlanceViewModel.UpdateProjectGlanceInfo.Invoke(new System.Collections.Generic.KeyValuePair<long, string>(element.Id.GetIdValue(), element.Name));
                }
            }
        }

        /// <summary>
        /// Fetches the changeset for the stored project and changeset guids, then runs the project
        /// cleanup command with it.
        /// </summary>
        private static void ExecuteOpenProjectPropertiesForHistoryItem(Document document, OperationTracker ot)
        {
            // Blocks the Revit thread until the async fetch finishes; an exception from the fetch
            // propagates to Execute's catch.
            var changeset = MelreNixAppHelper.Instance.GetProjectChangesetAsync(ProjectCentralCommonExternalEventArgs.Instance.ProjectGuid, ProjectCentralCommonExternalEventArgs.Instance.ChangesetCustGuid).ConfigureAwait(false).GetAwaiter().GetResult();

            // A null changeset ends the method without running the cleanup command.
            if (changeset != null)
            {
                ProjectCleanupCommand.ExecuteProjectCleanupCommand(document, changeset, ot);
            }
        }

        /// <summary>
        /// Shows the settings for the currently open project, then notifies the registration view
        /// model with the same ProjectInfo object.
        /// </summary>
        private static void ExecuteOpenProjectConfiguration(Document document, Autodesk.Revit.ApplicationServices.Application application, OperationTracker ot)
        {
            var currentOpenProjectInfo = ProjectCentralCommonExternalEventArgs.Instance.CurrentOpenProjectInfo;

            if (document != null && currentOpenProjectInfo != null)
            {
                ProjectRegistrationOrSettingsHelper.ShowProjectSettings(document, application, currentOpenProjectInfo);
                // Invoked only after ShowProjectSettings has returned.
                ProjectRegistrationInfoViewModel.UpdateProjectInfo.Invoke(currentOpenProjectInfo);
            }
        }

        private static void ExecuteRegisterNewProjectOrFamily(UIApplication uiApp, Document document)
        {
            // Passes the ParentWindow stored by SetArgsForRegisterProjectOrFamily, along with the
            // document and the Revit application.
            ProjectRegistrationOrSettingsHelper.RegisterNewProject(document, uiApp.Application, ProjectCentralCommonExternalEventArgs.Instance.ParentWindow);
        }

        /// <summary>
        /// Name Revit reports for this handler.
        /// </summary>
        public string GetName()
        {
            return "Guardian Open Element";
        }
    }
}
