/*
 * Revit updater that gives newly added viewports the viewport type configured for the type of the
 * view they show. Execute returns early when the license is not authorized, when viewport
 * automation is paused, when the static skip switch is set, or when the viewport selection tool is
 * turned off. For each added viewport that has a sheet and a view, it reads the view type's
 * utility info for a configured viewport type id. It changes the viewport's type only when that id
 * is among the viewport's valid types and differs from its current type.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Revit.Applications;
using Soap.Tools;
using Soap.Utils;
using Element = Autodesk.Revit.DB.Element;
using Transaction = Autodesk.Revit.DB.Transaction;

namespace Soap.Revit.Updaters
{
    public class ViewportUpdater : IUpdater
    {
	    /// <summary>
	    /// These are static, so the last constructed instance sets the id that every instance
	    /// reports.
	    /// </summary>
	    static AddInId addInId = null;
        static UpdaterId updaterId = null;

        /// <summary>
        /// This switch is static, so it affects every instance. It is checked inside the try block,
        /// so the exit is still logged.
        /// </summary>
        public static bool SkipViewportUpdater { get; set; }
        public ViewportUpdater(AddInId id)
        {
            addInId = id;
			updaterId = new UpdaterId(addInId, new Guid("EAD17617-06D0-4372-B53D-B81B2185654E"));
        }

        public void Execute(UpdaterData data)
        {
            var ot = OperationTracker.NewEntry();
			
			if (!SoapApplication.LicenseInfo_IsAuthorized)
			{
				DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(ViewportUpdater)}.Execute()", ot);
				return;
			}

			DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(ViewportUpdater)}.Execute()", () => ot);

			if (!GuardianPausedFeatureFlags.IsViewportAutomationActive)
				return;
			
            var document = data.GetDocument();

            try
            {
                if (SkipViewportUpdater)
                    return;

                // Only an explicit false returns early. Missing settings give null and let
                // processing continue.
                var showSelectRuleDialog = document.GetApplicableUserInteractionSettings()?.EnableViewportSelectionTool == false;

                if (showSelectRuleDialog)
                    return;
				
				DiagnosticLogging.Instance.LogIfEnabled(1, () => $"Basic checks done", () => ot);
				
				if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document))
				{
					if (data.GetAddedElementIds()?.Any() == true)
					{
						DiagnosticLogging.Instance.LogIfEnabled(1, () => $"Have added elements", () => ot);

						// Added elements that are not viewports become null through the "as" cast
						// before WhereNN is applied.
						var viewportElements = data?.GetAddedElementIds()?.Select(x => document.GetElement(x) as Viewport).WhereNN().ToList();
						
						if (viewportElements?.Any() == true)
						{
							DiagnosticLogging.Instance.LogIfEnabled(1, () => $"Have viewportElements", () => ot);
							SoapApplication.EmitElementIdsToDL(document, viewportElements, " - ", ot.Forward());

							DiagnosticLogging.Instance.LogIfEnabled(1, () => $"Processing viewportElements", () => ot);
							foreach (var vp in viewportElements)
							{
								// Viewports without a valid sheet or view are skipped, because the
								// configured type comes from the view's type.
								if (vp.SheetId != ElementId.InvalidElementId && vp.ViewId != ElementId.InvalidElementId)
								{
									DiagnosticLogging.Instance.LogIfEnabled(2, () => $"{vp.ViewId}, {vp.Name}", () => ot);

									if (document.GetElement(vp.ViewId) is View viewElement)
									{
										if (document.GetElement(viewElement.GetTypeId()) is ElementType viewTypeElement)
										{
											DiagnosticLogging.Instance.LogIfEnabled(2, () => $"{vp.ViewId}, {vp.Name} > {viewElement.Id}, {viewElement.Name}", () => ot);

											var viewTypeInfo = viewTypeElement.GetElementUtilityInfo();

											// -1 marks "nothing configured": a missing info
											// object, setting or id all give -1, so the viewport
											// is left unchanged.
											var viewportTypeIdInt = viewTypeInfo?.ViewportSelectionSetting?.ViewportTypeId ?? -1;
											
											DiagnosticLogging.Instance.LogIfEnabled(2, () => $"{nameof(viewportTypeIdInt)}: {viewportTypeIdInt}", () => ot);

											if (viewportTypeIdInt != -1)
											{
												// Only types valid for this viewport are searched,
												// matched by their integer id value. An id outside
												// that list gives null, so no change is made.
												var desiredViewportTypeId = vp.GetValidTypes().FirstOrDefault(x => x.GetIdValue() == viewportTypeIdInt);
												
												DiagnosticLogging.Instance.LogIfEnabled(2, () => $"{nameof(desiredViewportTypeId)}: {desiredViewportTypeId}", () => ot);

												// Skipping a type that is already correct avoids
												// calling ChangeTypeId when nothing would change.
												if (desiredViewportTypeId != null && vp.GetTypeId() != desiredViewportTypeId)
												{
													vp.ChangeTypeId(desiredViewportTypeId);
													DiagnosticLogging.Instance.LogIfEnabled(2, () => $"type changed", () => ot);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
            catch (Exception exceptionDetail)
            {
	            exceptionDetail.ShowGuardianExceptionDialog(document);
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Handled Error: {exceptionDetail.AllDetails()}", () => ot);
            }
            finally
            {
				DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(ViewportUpdater)}.Execute()", () => ot);
			}
        }

        public string GetAdditionalInformation()
        {
            return "Guardian ensures selected Viewport type for the View type";
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.Openings;
        }

        public UpdaterId GetUpdaterId()
        {
            return updaterId;
        }

        public string GetUpdaterName()
        {
            return "Guardian Viewport Updater";
        }
    }
}
