using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.ProjectRegistration
{
    /// <summary>
    /// Before a model is registered as a new project, the back end is asked whether a registered
    /// project already matches it.
    /// </summary>
    public static class ProjectRegistrationManager
    {
        /// <summary>
        /// The matching registered project the model should take, or null to register it as new.
        /// A match marked for automatic use is taken without asking; otherwise the user chooses.
        /// Throws ApplicationException when the user cancels, so nothing is registered.
        /// </summary>
        public static ProjectInfo PreRegistrationConfirmation(Document document)
        {
            var docInfo = DocumentInformation.Create(document);
            var match = MelreNixAppHelper.Instance.GetMatchingRegistrationRecord(docInfo);
            if (match?.ProjectInfo == null)
                return null;

            if (match.AutoApplyProjectGuid == true)
                return match.ProjectInfo;

            var taskDialog = new TaskDialog(Resources.PreRegistrationConfirmationTaskDialogTitle)
            {
                MainInstruction = $"{Resources.PreRegistraionCheck_MessagePART1} {match.ProjectInfo.ProjectName}",
                MainContent = Resources.PreRegistraionCheck_MessagePART2,
                CommonButtons = TaskDialogCommonButtons.Cancel
            };
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Resources.PreRegistrationCheck_Option_UseExisting, Resources.PreRegistrationCheck_Option_UseExistingSubText);
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Resources.PreRegistrationCheck_Option_RegisterNew, Resources.PreRegistrationCheck_Option_RegisterNewSubtext);

            switch (taskDialog.Show())
            {
                case TaskDialogResult.CommandLink1:
                    return match.ProjectInfo;
                case TaskDialogResult.CommandLink2:
                    return null;
                default:
                    throw new ApplicationException(Resources.PreRegistrationConfirmationTaskDialogTitle);
            }
        }
    }
}
