/*
 * Lazily created singleton that holds the changed elements and the document read by the toggle-pin
 * external event; callers set both before raising the event, and the values stay until they are
 * overwritten.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Soap.Extensions;

namespace Soap.Revit.ExternalEvents
{
	public class TogglePinExternalEventInfo
	{
		private static TogglePinExternalEventInfo _instance;

		public IEnumerable<Element> AllModifiedElements { get; set; }

		public Document Document { get; set; }

		private TogglePinExternalEventInfo()
		{
		}

		public static TogglePinExternalEventInfo Instance
		{
			get
			{
				return _instance ?? (_instance = new TogglePinExternalEventInfo());
			}
		}
	}
}
