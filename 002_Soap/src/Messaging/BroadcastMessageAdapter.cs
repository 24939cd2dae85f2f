/*
 * Opens the modal dialogs for writing, resending and editing broadcast messages. Each public
 * ShowSendBroadcastMessageView overload turns its input (one project, a list of feeds, or a list
 * of child projects) into two flags. The flags say whether the project-group and project targets
 * may be offered. They go, with the admin state of the current license, to
 * EnsureTaskDialogAndOpenSendMessageDialog. That method either opens the send dialog for a fixed
 * target or first asks the user to pick one. The edit methods skip target selection and open the
 * same send view on an existing message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Revit.UI;
using Soap.Utils;
using MelreNix.Model;

namespace Soap.Messaging
{
    public class BroadcastMessageAdapter
    {
        /// <summary>
        /// With a project, the project target is always offered and the group target only when the
        /// project is active and has group info; without a project only a company admin gets a
        /// dialog, and for anyone else the call opens nothing.
        /// </summary>
        public static void ShowSendBroadcastMessageView(IAssociatedWindow associatedWindow, ProjectInfo currentOrSelectedProjectInfo = null, object messageToResend = null)
        {
            var isCompanyAdmin = SoapApplication.LicenseInfo?.IsAdminLogged ?? false;

            if (currentOrSelectedProjectInfo != null)
            {
                var isGroupOption = false;
                var isProjectOption = true;

                var isFeedActive = currentOrSelectedProjectInfo?.IsActive ?? false;
                if (isFeedActive)
                {
                    isGroupOption = currentOrSelectedProjectInfo?.HasGroupInfo ?? false;
                }

                EnsureTaskDialogAndOpenSendMessageDialog(isCompanyAdmin, isGroupOption, isProjectOption, associatedWindow, currentOrSelectedProjectInfo, messageToResend);
            }
            else
            {
                if (isCompanyAdmin)
                {
                    // The company target takes no project data, so null is passed while the
                    // message to resend is kept.
                    ShowSendBroadcastMessageDialog(associatedWindow, MessageDialogType.Company, null, messageToResend);
                }
            }
        }

        /// <summary>
        /// The flags follow the distinct feed types: only Project feeds offer the project target
        /// and only ProjectGroup feeds offer the group target; a mix, an empty list or null leaves
        /// both flags false.
        /// </summary>
        public static void ShowSendBroadcastMessageView(IAssociatedWindow associatedWindow, bool projectOpenedOrSelectedFromProjectDialog, List<ProjectFeedInfo> feedsInfo = null)
        {
            var isCompanyAdmin = SoapApplication.LicenseInfo?.IsAdminLogged ?? false;

            if (projectOpenedOrSelectedFromProjectDialog)
            {
                var isGroupOption = false;
                var isProjectOption = false;

                if (feedsInfo != null && feedsInfo.Any())
                {
                    var projectTypes = feedsInfo.Select(x => x.ProjectFeedTypeEnum).Distinct();

                    var hasOnlyProjectType = projectTypes?.All(x => x == ProjectFeedType.Project) == true;
                    var hasOnlyProjectGroupType = projectTypes?.All(x => x == ProjectFeedType.ProjectGroup) == true;
                    // For a non-empty list both tests hold only if no type exists, so exactly one
                    // is true when all feeds share one type; e.g. types {Project, ProjectGroup}
                    // make both false.
                    if (hasOnlyProjectType && !hasOnlyProjectGroupType)
                    {
                        isGroupOption = false;                     
                        isProjectOption = true;
                    }
                    else if (!hasOnlyProjectType && hasOnlyProjectGroupType)
                    {
                        isGroupOption = true;
                        isProjectOption = false;
                    }
                }

                EnsureTaskDialogAndOpenSendMessageDialog(isCompanyAdmin, isGroupOption, isProjectOption, associatedWindow, feedsInfo);
            }
            else
            {
                if (isCompanyAdmin)
                {
                    ShowSendBroadcastMessageDialog(associatedWindow, MessageDialogType.Company);
                }
            }
        }

        /// <summary>
        /// Any non-empty child project list offers both the group and project targets; null or
        /// empty offers neither.
        /// </summary>
        public static void ShowSendBroadcastMessageView(IAssociatedWindow associatedWindow, bool projectOpenedOrSelectedFromProjectDialog, List<ProjectInfo> childProjectsInfo = null)
        {
            var isCompanyAdmin = SoapApplication.LicenseInfo?.IsAdminLogged ?? false;

            if (projectOpenedOrSelectedFromProjectDialog)
            {
                var isGroupOption = false;
                var isProjectOption = false;

                if (childProjectsInfo != null && childProjectsInfo.Any())
                {
                    isGroupOption = true;
                    isProjectOption = true;
                }

                EnsureTaskDialogAndOpenSendMessageDialog(isCompanyAdmin, isGroupOption, isProjectOption, associatedWindow, childProjectsInfo);
            }
            else
            {
                if (isCompanyAdmin)
                {
                    ShowSendBroadcastMessageDialog(associatedWindow, MessageDialogType.Company);
                }
            }
        }

        /// <summary>
        /// Non-admins without the group option go straight to a project message, and non-admins
        /// with only the group option go straight to a group message; admins, and non-admins
        /// offered both, choose a target first. E.g. a non-admin with both flags false gets the
        /// project dialog with no prompt.
        /// </summary>
        private static void EnsureTaskDialogAndOpenSendMessageDialog(bool isCompanyAdmin, bool showGroupOption, bool showProjectOption, IAssociatedWindow associatedWindow, object data = null, object messageToResend = null)
        {
            if (!isCompanyAdmin && !showGroupOption)
            {
                ShowSendBroadcastMessageDialog(associatedWindow, MessageDialogType.Project, data, messageToResend);
            }
            else if (!isCompanyAdmin && !showProjectOption)
            {
                ShowSendBroadcastMessageDialog(associatedWindow, MessageDialogType.ProjectGroup, data, messageToResend);
            }
            else
            {
                var messageType = ShowMessageActionDialog(associatedWindow, isCompanyAdmin, showGroupOption, showProjectOption);

                // A value other than these three opens no dialog.
                switch (messageType)
                {
                    case MessageDialogType.Company:
                        ShowSendBroadcastMessageDialog(associatedWindow, messageType, null, messageToResend);
                        break;

                    case MessageDialogType.ProjectGroup:
                    case MessageDialogType.Project:
                        ShowSendBroadcastMessageDialog(associatedWindow, messageType, data, messageToResend);
                        break;
                }
            }
        }

        /// <summary>
        /// The caller passes the admin flag as showCompanyOption, so only admins see the company
        /// choice.
        /// </summary>
        private static MessageDialogType ShowMessageActionDialog(IAssociatedWindow associatedWindow, bool showCompanyOption, bool showGroupOption, bool showProjectOption)
        {
            var taskActionDialog = new TargetTypeActionDialog(associatedWindow?.GetWindow())
            {
                ShowCompanyOption = showCompanyOption,
                ShowGroupOption = showGroupOption,
                ShowProjectoption = showProjectOption
            };

            // The dialog result is discarded; the selection is read after the dialog closes,
            // whatever way it was closed.
            _ = taskActionDialog.ShowDialog();

            return taskActionDialog.SelectedMessageType;
        }

        private static void ShowSendBroadcastMessageDialog(IAssociatedWindow associatedWindow, MessageDialogType dialogType, object data = null, object messageToResend = null)
        {
            // data carries the project, feed list or child project list from the overload, or null
            // for company messages.
            var messageViewModel = new SendBroadcastMessageViewModel(data, messageToResend);

            var broadcastMessageView = new SendBroadcastMessageView(associatedWindow?.GetWindow(), true)
            {
                DataContext = messageViewModel
            };
            // The view model gets its window and its new message before the blocking ShowDialog,
            // so the view opens already initialized.
            messageViewModel.AssociatedWindow = broadcastMessageView;
            messageViewModel.InitializeNewMessage(dialogType);
            _ = broadcastMessageView.ShowDialog();
        }

        /// <summary>
        /// The existing message is passed as the view model's data and InitializeNewMessage is not
        /// called, so no new message is started.
        /// </summary>
        public static void ShowEditBroadcastMessageDialog(IAssociatedWindow associatedWindow, BroadcastMessageWithContent broadcastMessageWithContent)
        {
            var messageViewModel = new SendBroadcastMessageViewModel(broadcastMessageWithContent, null);

            var broadcastMessageView = new SendBroadcastMessageView(associatedWindow?.GetWindow(), true)
            {
                DataContext = messageViewModel
            };
            messageViewModel.AssociatedWindow = broadcastMessageView;

            _ = broadcastMessageView.ShowDialog();
        }

        /// <summary>
        /// Same steps as ShowEditBroadcastMessageDialog, for an AuthoredMessage instead.
        /// </summary>
        public static void ShowEditAuthoredMessageDialog(IAssociatedWindow associatedWindow, AuthoredMessage authoredMessage)
        {
            var messageViewModel = new SendBroadcastMessageViewModel(authoredMessage, null);

            var broadcastMessageView = new SendBroadcastMessageView(associatedWindow?.GetWindow(), true)
            {
                DataContext = messageViewModel
            };
            messageViewModel.AssociatedWindow = broadcastMessageView;

            _ = broadcastMessageView.ShowDialog();
        }
    }
}
