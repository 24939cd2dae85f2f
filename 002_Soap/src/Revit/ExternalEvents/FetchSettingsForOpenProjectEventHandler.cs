/*
 * When raised, gathers the cached project info for each open Revit document that carries a
 * document cookie, then fetches each project's settings and config in batches and blocks until all
 * of them finish. Errors are only logged, and the license check runs before any work starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Revit.Applications;
using Soap.Extensions;
using Soap.Utils;
using Soap.Mapping;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.SessionCaching;
using System.Threading.Tasks;

namespace Soap.Revit.ExternalEvents
{
	public class FetchSettingsForOpenProjectEventHandler : IExternalEventHandler
	{
		public void Execute(UIApplication app)
		{
			var ot = OperationTracker.NewEntry();

			if (SoapApplication.LicenseInfo_IsAuthorized == false)
			{
				DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(FetchSettingsForOpenProjectEventHandler) + "." + nameof(Execute) + "()", ot);

				return;
			}

			try
			{
				DiagnosticLogging.Instance.LogIfEnabled(() => { return "Entering - FetchSettingsForOpenProjectEventHandler.Execute()"; }, () => ot);

				List<ProjectInfo> _allOpenProjectInfoList = new List<ProjectInfo>();

				foreach (Document openDocument in app.Application.Documents)
				{
					// A document with no cookie is skipped; the cookie is the key into the session
					// cache.
					var cookie = openDocument.GetSoapDocumentCookie();

                    if (string.IsNullOrEmpty(cookie) == false)
					{
						var projectInfo = SessionLightCache.Instance.GetProjectInfo(cookie, true, "FetchSettingsForOpenProjectEventHandler -> Execute");
                        // A null cache result is left out, so if every lookup returns null the
                        // list stays empty and no fetch runs.
                        if(projectInfo != null)
                        {
                            _allOpenProjectInfoList.Add(projectInfo);
                        }
					}
				}

				if (_allOpenProjectInfoList.Any() == true)
				{
                    // One administrator snapshot is taken and shared by every project's settings
                    // request.
                    ProjectAdministrator admin = ProjectAdministrator.CreateNewFromCurrent();
					// For each project, the settings and config requests start together, and its
					// task completes only when both are done.
					Func<ProjectInfo, Task> action = x =>
					{
						var TaskGetSettings = Models.ProjectSettings.Perform_GetProjectSettingsAsync(x, admin);
						var TaskGetConfigs = Models.ProjectSettings.Perform_GetProjectConfigAsync(x, true);

						return Task.WhenAll(TaskGetSettings, TaskGetConfigs);
					};
					// GetResult blocks Revit's thread until every batch finishes; a task failure
					// is thrown here and reaches the catch, which only logs it.
					AsyncUtils.ProcessInBatches(_allOpenProjectInfoList, action).ConfigureAwait(false).GetAwaiter().GetResult(); 
				}
			}
			catch (Exception ex)
			{
				DiagnosticLogging.Instance.LogIfEnabled(() => { return "Unhandled Error: " + ex.AllDetails(); }, () => ot);
			}
			finally
			{
				if (SoapApplication.LicenseInfo_IsAuthorized)
				{
					DiagnosticLogging.Instance.LogIfEnabled(() => { return "Exiting - FetchSettingsForOpenProjectEventHandler.Execute()"; }, () => ot);
				}
			}
		}

		public string GetName()
		{
			return "Guardian Fetch Project Settings Event";
		}
	}
}
