/*
 * Revit command that opens the broadcast-messages viewer for the active document. It follows the
 * same license, logging and error pattern as the send command. When the license fails, the license
 * command runs and the viewer is skipped. Otherwise the method builds a view model, links it to
 * its window both ways, starts the view model loading and then blocks on the modal window.
 */
namespace Soap.Revit.Commands
{
	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Soap.About;
	using Soap.Extensions;
	using Soap.Messaging;
	using Soap.Models;
	using Soap.SessionCaching;
	using Soap.Utils;
	using System;
	using Soap.Revit.Applications;

	/// <summary>
	///Command for Viewing the Broadcast Messages Raised by the Admin
	/// </summary>

	[Transaction(TransactionMode.Manual)]
	internal class ViewBroadcastMessageCommand : IExternalCommand
	{
		public Result Execute(
			ExternalCommandData commandData,
			ref string message,
			ElementSet elements)
		{
			ExecuteViewMessageCommand(commandData.Application);
			return Result.Succeeded;
		}
		public static void ExecuteViewMessageCommand(UIApplication uIApplication)
		{
			OperationTracker ot = OperationTracker.NewEntry();
			bool isLicenseAuthorized = SoapApplication.LicenseInfo_IsAuthorized;

			if (!isLicenseAuthorized)
			{
				// The log entries use the label BroadcastViewMessageCommand rather than the class
				// name, so search the logs for that text.
				DiagnosticLogging.Instance.LogLicenseNotAuthorized("BroadcastViewMessageCommand.Execute()", ot);
				LicenseCommand.ExecuteLicenseCommand(uIApplication);
			}

			Document doc = null;

			try
			{
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - BroadcastViewMessageCommand.Execute()", () => ot);
			
				if (isLicenseAuthorized)
				{

					doc = uIApplication.ActiveUIDocument_safe()?.Document;
					ViewMessagesViewModel viewMessagesViewModel = new ViewMessagesViewModel(doc);
					ViewMessagesView ViewMessagesView = new ViewMessagesView(null, true) { DataContext = viewMessagesViewModel };
					// The window is attached to the view model before initialization starts, so
					// the view model can reach its window from the first moment.
					viewMessagesViewModel.AssociatedWindow = ViewMessagesView;
					// This call is not awaited, so the dialog opens at once and loading goes on
					// while it is shown.
					viewMessagesViewModel.InitializeAsync();
					// This call blocks until the user closes the window, and only then is the exit
					// log written.
					ViewMessagesView.ShowDialog();
				}
			}

			catch (System.Exception ex)
			{
				StringUtils.ShowGuardianExceptionDialog(ex, doc);
				DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + ex.AllDetails(), () => ot);
			}
			finally
			{

				DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - BroadcastViewMessageCommand.Execute()", () => ot);
			}
		}

	}
}
