using System;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.Properties;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.ProjectRegistration
{
    /// <summary>
    /// Checks, before a document is registered as a new project, whether the server already holds
    /// a registration that matches it.
    /// </summary>
    public static class ProjectRegistrationManager
    {
        /// <summary>
        /// Returns the matching registration to use instead of a new one, or null to register the
        /// document as new. A match the server marks for automatic use is returned without asking;
        /// otherwise the user chooses, and cancelling throws ApplicationException so that no
        /// registration happens.
        /// </summary>
        public static ProjectInfo PreRegistrationConfirmation(Document document)
        {
            var docInfo = DocumentInformation.Create(document);
            var match = MelreNixAppHelper.Instance.GetMatchingRegistrationRecord(docInfo);
            if (match?.ProjectInfo == null)
            {
                return null;
            }

            if (match.AutoApplyProjectGuid == true)
            {
                return match.ProjectInfo;
            }

            var message = $"{Resources.PreRegistrationConfirmationTaskDialogTitle}{Environment.NewLine}{Environment.NewLine}" +
                          $"{Resources.Common_Yes}: {Resources.PreRegistrationCheck_Option_UseExisting} ({match.ProjectInfo.ProjectName}){Environment.NewLine}{Resources.PreRegistrationCheck_Option_UseExistingSubText}{Environment.NewLine}{Environment.NewLine}" +
                          $"{Resources.Common_No}: {Resources.PreRegistrationCheck_Option_RegisterNew}{Environment.NewLine}{Resources.PreRegistrationCheck_Option_RegisterNewSubtext}";
            var useExisting = MessageDialog.ShowYesNoCancelDialog(message, MessageDialogStyle.Question);
            if (useExisting == null)
            {
                throw new ApplicationException("Registration cancelled by the user.");
            }

            return useExisting.Value ? match.ProjectInfo : null;
        }
    }
}
