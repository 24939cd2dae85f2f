/*
 * Revit command that opens the send-broadcast-message view for the project tied to the active
 * document. Execute hands off to a static method, so the same flow can be started from elsewhere
 * with only a UIApplication. The license check comes first: when it fails, the license command is
 * launched and the view is not opened. Errors go to the shared exception dialog and to the
 * diagnostic log, and entry and exit are logged under one operation tracker.
 */
namespace Soap.Revit.Commands
{
	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Soap.About;
	using Soap.Extensions;
	using Soap.Mapping;
	using Soap.Messaging;
	using Soap.Models;
	using Soap.SessionCaching;
	using Soap.Utils;
	using System;
	using Soap.Revit.Applications;

	/// <summary>
	///Command for sending a Broadcast Message to the project
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	internal class BroadcastSendMessageCommand : IExternalCommand
	{
		public Result Execute(
			ExternalCommandData commandData,
			ref string message,
			ElementSet elements)
		{
			ExecuteSendMessageCommand(commandData.Application);
			return Result.Succeeded;
		}


		public static void ExecuteSendMessageCommand(UIApplication uIApplication)
		{
			OperationTracker ot = OperationTracker.NewEntry();
			// The flag is read once, so this call still skips the view even if the license command
			// changes the authorization.
			bool isLicenseAuthorized = SoapApplication.LicenseInfo_IsAuthorized;

			if (!isLicenseAuthorized)
			{
				DiagnosticLogging.Instance.LogLicenseNotAuthorized("BroadcastSendMessageCommand.Execute()", ot);
				LicenseCommand.ExecuteLicenseCommand(uIApplication);
			}

			// This is declared outside the try so that the catch can pass the document, still null
			// if the failure came early, to the error dialog.
			Document doc = null;

			try
			{
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - BroadcastSendMessageCommand.Execute()", () => ot);
			
				if (isLicenseAuthorized)
				{

					doc = uIApplication.ActiveUIDocument_safe()?.Document;
					// The cookie derived from the active document is the key for the session cache
					// lookup whose project info is handed to the view.
					string soapDocumentCookie = MappingHelper.GetSoapDocumentCookie(doc);
					var projectInfo = SessionLightCache.Instance.GetProjectInfoIfOpen(soapDocumentCookie);

					BroadcastMessageAdapter.ShowSendBroadcastMessageView(null, projectInfo, null);
				}
			}

			catch (System.Exception ex)
			{
				StringUtils.ShowGuardianExceptionDialog(ex, doc);
				DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + ex.AllDetails(), () => ot);
			}
			finally
			{

				DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - BroadcastSendMessageCommand.Execute()", () => ot);
			}
		}
	}
}
