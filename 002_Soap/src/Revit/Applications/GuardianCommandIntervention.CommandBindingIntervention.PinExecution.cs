/*
 * Decides the outcome of the pin command for the current selection in a Revit document. It gathers
 * the selected elements, returns false if any is a browser organization or a link type, and
 * otherwise checks the user's admin rights and the pin protection settings. It either returns true
 * at once or returns whatever ProcessPinCommand reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;

namespace Soap.Revit.Applications;

public partial class GuardianCommandIntervention
{
	public partial class CommandBindingIntervention
	{
		private bool Binding_Execute_Pin(Document document)
		{
			OperationTracker ot = OperationTracker.NewEntry();
			DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - Binding_Execute_Pin", () => ot);
			bool success = false;
			try
			{
				IEnumerable<Element> selectedElements = GetSelectedElements(document);
				if (IsValidElementTypeForPinProtection(selectedElements))
				{
					string documentCookie = document.GetSoapDocumentCookie();
					UserInteractionSettings applicableSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, false);
					// Missing settings or pin protection settings count as not allowed, so a
					// non-admin is then refused unless the setting is explicitly true.
					if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(documentCookie) && !(applicableSettings?.PinProtectionSettings?.IsPinProtectionAllowedForOtherUsers ?? false))
					{
						// This branch returns true without calling ProcessPinCommand.
						success = true;
					}
					else
					{
						success = GuardianCommandIntervention.Instance.ProcessPinCommand(document, selectedElements);
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and leaves success false.
				DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => ot);
			}
			finally
			{
				DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - Binding_Execute_Pin", () => ot);
			}
			return success;
		}

		private bool IsValidElementTypeForPinProtection(IEnumerable<Element> selectedElements)
		{
			// A null or empty selection passes this check and is treated as valid.
			if (selectedElements != null && selectedElements.Any((Element x) => x is BrowserOrganization))
			{
				return false;
			}
			if (selectedElements != null && selectedElements.Any((Element x) => x is RevitLinkType))
			{
				return false;
			}
			return true;
		}
	}
}
