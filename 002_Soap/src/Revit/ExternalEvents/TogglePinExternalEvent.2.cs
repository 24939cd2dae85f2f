/*
 * External event handler that reacts to elements whose pin state changed, reading the elements and
 * document that the raiser stored in TogglePinExternalEventInfo. It keeps the changed elements
 * that are protected or pinned, picks the one that is in the current selection, and branches on
 * that element's pin state. For a pinned element it either reapplies stored protected-pin info for
 * non-admins or lets ProcessPinCommand decide. For an unpinned element it either clears protection
 * for admins or runs the unpin intervention and records the command through CommandMonitor. A
 * false intervention result requests an undo.
 */
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.ProtectedPins;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using Soap.Mapping;

namespace Soap.Revit.ExternalEvents
{
	public class TogglePinExternalEvent : IExternalEventHandler
	{
		public void Execute(UIApplication app)
		{
			OperationTracker ot = OperationTracker.NewEntry();
			if (!SoapApplication.LicenseInfo_IsAuthorized) { DiagnosticLogging.Instance.LogLicenseNotAuthorized("TogglePinExternalEvent.Execute()", ot); return; }

			try
			{
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - TogglePinExternalEvent.Execute()", () => ot);
				// Only changed elements that carry protected-pin data or are pinned are kept;
				// Where is lazy, so this filter runs again each time the sequence is enumerated.
				IEnumerable<Element> allModifiedElements = TogglePinExternalEventInfo.Instance.AllModifiedElements.Where((Element x) => PinExtensibleStorageHelper.IsElementProtected(x) || x.Pinned);
				// The result is null when no element passes the filter or none of the filtered
				// elements is selected.
				Element element = GetTogglePinElement(app, allModifiedElements);
				
				Document doc = TogglePinExternalEventInfo.Instance.Document;
				string soapDocumentCookie = MappingHelper.GetSoapDocumentCookie(doc);

                // Both a selected element and the stored document are needed, or the run ends with
                // only the entry and exit logs.
                if (element != null && doc != null)
				{
					// These settings describe the Pin command under the Unpin display name, and
					// they drive monitoring, cancellation logging and the active-view capture
					// check.
					var commandSettings = new PostableCommandSettings()
					{
						CommandCode = PostableCommand.Pin.ToString(),
						CommandName = Properties.Resources.GuardianInterventionView_CommandName_Unpin,
						PostableCommandEnumValue = (int) PostableCommand.Pin
					};

					bool isPinned = element.Pinned;
					// This stays true unless an intervention returns false, which is the only way
					// to reach the undo below.
					bool commandResult = true;

					if (isPinned)
					{
						var interactionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(doc, false);
						// For a non-admin whose settings do not allow pin protection for other
						// users (null settings count as not allowed), the element's stored
						// protected-pin info, if any, is passed to
						// UnpinAndSetProtectedPinInfoObject.
						if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie)
						    && !(interactionSettings?.PinProtectionSettings?.IsPinProtectionAllowedForOtherUsers ?? false))
						{
							var protectedPinInfo = PinExtensibleStorageHelper.GetProtectedPinInfoObject(element);

							if (protectedPinInfo != null)
							{
								PinExtensibleStorageHelper.UnpinAndSetProtectedPinInfoObject(element, protectedPinInfo);
							}
						}
						else if (interactionSettings != null && interactionSettings.PromptUserForUnpin.GetValueOrDefault(false))
						{
							// Otherwise the intervention decides only when PromptUserForUnpin is
							// true, and a false result leads to the undo below.
							commandResult = GuardianCommandIntervention.Instance.ProcessPinCommand(
								doc, allModifiedElements);
						}
					}
					else if (!isPinned)
					{
						
						// The before-state is captured first so that the command can later be
						// logged as either completed or cancelled.
						CommandMonitor.Instance.CaptureBeforeData(doc, commandSettings);
						// A new, enabled intervention setting is used here rather than any
						// project-level setting.
						InterventionSettings applicableInterventionSettings = new InterventionSettings();
						applicableInterventionSettings.IsEnabled = true;
						PostableCommand postableCommand = PostableCommand.Pin;

						// An admin without the admin user experience only has protected-pin info
						// cleared from the changed elements, with no prompt and no completion log.
						if (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie) && !GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
						{
							PinExtensibleStorageHelper.ClearProtectedPinInfoFromDocument(
								doc, allModifiedElements);
						}

						else if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie) ||
						         (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(soapDocumentCookie) && GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins))
						{
							// Selected elements with protected-pin data are merged into the
							// changed list, skipping Ids already there, so the intervention sees
							// both. For example, changed {A,B} and selected protected {B,C} give
							// {A,B,C}.
							var currentlyPinnedElements = GetSelectedElements(doc);

							currentlyPinnedElements =
								currentlyPinnedElements.Where(x => PinExtensibleStorageHelper.IsElementProtected(x));
							var allPinnedElements = allModifiedElements.ToList();

							if (currentlyPinnedElements != null && currentlyPinnedElements.Any())
							{
								foreach (var pinnedElement in currentlyPinnedElements)
								{
									if (!allPinnedElements.Any(x => x.Id == pinnedElement.Id))
									{
										allPinnedElements.Add(pinnedElement);
									}
								}
							}							
							
							// The flag is true when any selected protected element returns a
							// protected-pin info object, and it is passed to the intervention.
							bool isPinProtected = currentlyPinnedElements?.Select(x => PinExtensibleStorageHelper.GetProtectedPinInfoObject(x))?.Any(x => x != null) ?? false;
							commandResult = GuardianCommandIntervention.Instance.ProcessUnpinCommand(doc,
								allPinnedElements.AsEnumerable(), applicableInterventionSettings,
								postableCommand, commandSettings, isPinProtected, true);

							// Only an accepted unpin is watched and logged as completed.
							if (commandResult)
							{
								CommandMonitor.Instance.WatchFor(doc,
									commandSettings);
								CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(
									doc);
							}
						}
					}
					if (!commandResult)
					{
						SoapApplication.RequestUndo(TogglePinExternalEventInfo.Instance.Document);//undoing the doc modification happened due to pin/unpin. Dont change order. Execute it at the end.
						// A cancellation is logged only on the unpinned path, where before-data
						// was captured; the pinned path only requests the undo.
						if (!isPinned)
						{
							// Active view info is added to the event data only when the cache asks
							// for it for this command.
							if (SessionLightCacheSync.Instance.BasicCache.GetCaptureActiveViewInfo(commandSettings))
							{
							
								if (doc.ActiveView is View view)
								{
									CommandMonitor.Instance.UserEventData.ActiveViewInfo = Soap.Models.ViewInfo.Create(view);
								}
							}
							CommandMonitor.Instance.LogCancelledCommand(commandSettings);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are only logged, and no undo is requested.
				DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => ot);
				return;
			}
			finally
			{
				if (SoapApplication.LicenseInfo_IsAuthorized) { DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - TogglePinExternalEvent.Execute()", () => ot); }
			}
		}

		/// <summary>
		/// The document is wrapped in a new UIDocument to read the current selection, and Ids that
		/// resolve to null are dropped; the sequence is lazy.
		/// </summary>
		private static IEnumerable<Element> GetSelectedElements(Document document)
		{
			UIDocument uiDocument = new UIDocument(document);

			if (uiDocument != null)
			{
				return uiDocument.Selection.GetElementIds().Select(x => document.GetElement(x)).Where(x => x != null);
			}

			return null;
		}

		public string GetName()
		{
			return "Guardian Toggle Pin Event";
		}

		/// <summary>
		/// Returns the first filtered element whose Id is in the active selection, or null when the
		/// list is null or no match exists. If reading the selection or enumerating the list
		/// throws, it falls back to the first filtered element.
		/// </summary>
		public Element GetTogglePinElement(UIApplication uiApp, IEnumerable<Element> allModifiedElements)
		{
			try
			{
				if (allModifiedElements != null)
				{
					//Get selected element ids from UI
					ICollection<ElementId> selectedIds = uiApp.ActiveUIDocument_safe().Selection.GetElementIds();
					//Get pinned element from all modified elements based on selected ids
					return allModifiedElements?.FirstOrDefault(x => selectedIds.Contains(x.Id));
				}
			}
			catch
			{
				//If not able to find element based on selected ids
				//Send first element as a best guess
				return allModifiedElements?.FirstOrDefault();
			}

			return null;
		}
	}
}
