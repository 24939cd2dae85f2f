/*
 * Holds the arguments for ProjectCentralCommonExternalEvent in one lazily created, process-wide
 * instance. Each SetArgs method stamps a Case and the fields that case needs. RaiseCommonEvent
 * then asks Revit to run the handler, which reads this same instance back. Fields set for earlier
 * cases are never cleared. Because there is only one instance, a second SetArgs call made before
 * the handler runs replaces the Case and Document of the first request.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.Revit.ExternalEvents
{
    public class ProjectCentralCommonExternalEventArgs
    {
        #region Variable

        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static ProjectCentralCommonExternalEventArgs _instance;

        #endregion

        #region Properties

        public ProjectCentralCommonEventCases Case { get; set; }

        public Document Document { get; set; }

        public ElementId RevitElementId { get; set; }

        public List<ElementId> ElementIds { get; set; }

        public string ProjectGuid { get; set; }

        public string ChangesetCustGuid { get; set; }

        public ProjectInfo CurrentOpenProjectInfo { get; set; }

        public string ElementNewName { get; set; }

        public System.Windows.Window ParentWindow { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private ProjectCentralCommonExternalEventArgs()
        {

        }

        #endregion

        #region Public Methods

        public static ProjectCentralCommonExternalEventArgs Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (_instance == null)
                    _instance = new ProjectCentralCommonExternalEventArgs();

                return _instance;
            }
        }

        public void RaiseCommonEvent()
        {
            // Raise is skipped while a request is already pending. Several SetArgs-and-raise pairs
            // made before Revit runs the handler therefore collapse into one execution that uses
            // the last arguments set.
            if (!SoapApplication.ProjectCentralCommmonExternalEvent.IsPending)
                SoapApplication.ProjectCentralCommmonExternalEvent.Raise();
        }

        public void SetArgsForOpenProjectView(Document document, ElementId viewId)
        {
            Case = ProjectCentralCommonEventCases.OpenProjectView;
            Document = document;
            RevitElementId = viewId;
        }

        /// <summary>
        /// Sets ElementIds only; the handler shows just the first id in the list.
        /// </summary>
        public void SetArgsForShowProjectElements(Document document, List<ElementId> elementIds)
        {
            Case = ProjectCentralCommonEventCases.ShowProjectElement;
            Document = document;
            ElementIds = elementIds;
        }

        /// <summary>
        /// Convenience overload that wraps one id in a one-item list.
        /// </summary>
        public void SetArgsForShowProjectElements(Document document, ElementId elementId)
        {
            SetArgsForShowProjectElements(document, ListUtils.New(elementId));
        }

        /// <summary>
        /// Both guids are passed as they are to the changeset lookup in the handler.
        /// </summary>
        public void SetArgsForProjectPropertiesForHistoryItem(Document document, string projectGuid, string changesetCustGuid)
        {
            Case = ProjectCentralCommonEventCases.OpenProjectPropertiesForHistoryItem;
            Document = document;
            ProjectGuid = projectGuid;
            ChangesetCustGuid = changesetCustGuid;
        }

        public void SetArgsForProjectConfiguration(Document document, ProjectInfo currentOpenProjectInfo)
        {
            Case = ProjectCentralCommonEventCases.OpenProjectConfiguration;
            Document = document;
            CurrentOpenProjectInfo = currentOpenProjectInfo;
        }

        public void SetArgsForRegisterProjectOrFamily(Document document, System.Windows.Window parentWindow)
        {
            Case = ProjectCentralCommonEventCases.RegisterNewProjectOrFamily;
            ParentWindow = parentWindow;
            Document = document;
        }

        public void SetArgsForProjectGlanceRename(Document document, string newName, ElementId elementId)
        {
            Case = ProjectCentralCommonEventCases.ProjectGlanceRename;
            Document = document;
            ElementNewName = newName;
            RevitElementId = elementId;
        }

        #endregion
    }
}
