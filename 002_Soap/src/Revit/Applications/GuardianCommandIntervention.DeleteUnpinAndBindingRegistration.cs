/*
 * Adds delete, unpin and command-binding interception to the GuardianCommandIntervention partial
 * class. The delete path shows a modal confirmation dialog for dependent elements, then unplaces
 * rooms and deletes the selection inside one transaction group. The unpin path checks
 * protected-pin storage and prompts or only records the event, depending on the intervention mode.
 * It then clears pins and storage for protected elements, and never allows unpinning of views,
 * schedules, family symbols or group types. The nested CommandBindingIntervention resolves a Revit
 * command id from a name or a PostableCommand, binds Executed and/or BeforeExecuted handlers, and
 * records BeforeExecuted ids in the shared CommandsRegisteredForBeforeExecuted list that
 * Unregister consults.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Soap.CompanySettings;
using Soap.Models;
using Soap.Mapping;
using Soap.ProtectedPins;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Soap.Revit.Applications
{
    #region GuardianCommandIntervention Class
    public partial class GuardianCommandIntervention
    {
        /// <summary>
        /// Carries the outcome of the delete confirmation dialog back to the caller.
        /// </summary>
        internal class DeleteConfirmationResults
        {
            /// <summary>
            /// Holds the raw ShowDialog result: true to go ahead, false to refuse, and null when
            /// the window closed without setting a result.
            /// </summary>
            public bool? Proceed { get; set; }
            /// <summary>
            /// Copied from the dialog's view model after it closes; DeleteSelectedElements uses it
            /// to detach callout views before deleting.
            /// </summary>
            public bool MakeCalloutIndependent { get; set; }

            public DeleteConfirmationResults()
            {
            }
        }

        /// <summary>
        /// Command codes handled as special cases. They are declared before SpecialCaseCommandCodes
        /// because static initializers run in textual order, so the array sees both values already
        /// assigned.
        /// </summary>
        private static string SpecialCaseCommandCode_BindLink = "guardian_BindLinktButton";
        private static string SpecialCaseCommandCode_FullExplode = "guardian_ImportFullExplode";
        private static string[] SpecialCaseCommandCodes { get; } = new string[] { SpecialCaseCommandCode_BindLink, SpecialCaseCommandCode_FullExplode};
        
        /// <summary>
        /// To track if Revit is moving to Edit mode(family editor and group editor)
        /// </summary>
        internal static bool EnteringIntoAnEditMode = false;
        /// <summary>
        /// To track if Revit is moving to In-place mode
        /// </summary>
        internal static bool EnteringIntoModelInPlace = false;
        /// <summary>
        /// To track if Revit is moving to region editor
        /// </summary>
        internal static bool EnteringIntoRegionMode = false;
        /// <summary>
        /// Binding command can be triggered by multiple UI elements
        /// Need this to track that region editor or group edit is going to close
        /// </summary>
        internal static bool BindingExecutedForRegionMode = false;
        /// <summary>
        /// Ribbon and command ids whose execution opens an edit mode: sketch, in-place family,
        /// group, region, stairs, ramp, cloud and similar editors.
        /// </summary>
        private static string[] RibbonButtonIdsForEditMode_Entry { get; } = new string[] {   "Dialog_Family_FamInstDbar:Control_Family_EditInplaceFam",
                                                                                             "Dialog_ElementGroup_EditGroupNew:Control_ElementGroup_EditgroupGroupEdit",
                                                                                             "Dialog_Essentials_SketchEdit:Control_Essentials_EditSketch",
                                                                                             "Dialog_HostObj_SketchEditElevation:Control_HostObj_EditElevationSketch",
                                                                                             "ID_INPLACE_COMPONENT",
                                                                                             "ID_OBJECTS_FLOOR_RibbonListButton",
                                                                                             "ID_OBJECTS_FLOOR",
                                                                                             "ID_OBJECTS_SLAB",
                                                                                             "ID_FLOOR_PICK_FACES",
                                                                                             "ID_CREATE_SLAB_EDGE_TB",
                                                                                             "Dialog_RoomAreaPlan_SketchCeiling:Control_RoomAreaPlan_SketchCeiling",
                                                                                             "ID_ROOF_FOOTPRINT_RibbonListButton",
                                                                                             "ID_ROOF_FOOTPRINT",
                                                                                             "ID_ROOF_EXTRUSION",
                                                                                             "ID_ROOF_PICK_FACES",
                                                                                             "ID_CREATE_SOFFIT_TB",
                                                                                             "ID_CREATE_FASCIA_TB",
                                                                                             "ID_CREATE_GUTTER_TB",
                                                                                             "ID_OBJECTS_RAILING_RibbonListButton",
                                                                                             "ID_OBJECTS_RAILING",
                                                                                             "ID_OBJECTS_RAILING_ON_HOST",
                                                                                             "ID_EDITGROUP_GROUP_EDIT",
                                                                                             "HID_MODEL_GROUP_RibbonListButton",
                                                                                             "Region_Split_Button",
                                                                                             "ID_OBJECTS_FILLED_REGION",
                                                                                             "ID_MASKING_REGION",
                                                                                             "ID_OBJECTS_STAIRS",
                                                                                             "ID_OBJECTS_RAMP",
                                                                                             "ID_OBJECTS_CLOUD",
                                                                                             "ID_EDIT_ELEVATION_SKETCH",
                                                                                             "ID_EDIT_INPLACE_FAMILY"};

        /// <summary>
        /// Command ids that finish or cancel an edit mode: in-place family, group edit or sketch.
        /// </summary>
        private static string[] RibbonButtonIdsForEditMode_Exit { get; } = new string[] { "ID_END_INPLACE_FAMILY",
                                                                                          "ID_QUIT_INPLACE_FAMILY",
                                                                                          "ID_CANCEL_GROUP_EDIT_MODE",
                                                                                          "ID_FINISH_GROUP_EDIT_MODE",
                                                                                          "ID_CANCEL_SKETCH",
                                                                                          "ID_FINISH_SKETCH"};
        /// <summary>
        /// A narrower exit list for model-in-place editing. It keeps the sketch finish/cancel ids
        /// and ID_END_INPLACE_FAMILY, but not the quit or group-edit ids.
        /// </summary>
        private static string[] RibbonButtonIdsForModelInPlaceEditMode_Exit { get; } = new string[] { "ID_CANCEL_SKETCH",
                                                                                                       "ID_FINISH_SKETCH",
                                                                                                       "ID_END_INPLACE_FAMILY" };

        /// <summary>
        /// Forwards straight to ShowConfirmDeleteDialog and returns its result; postableCommand is
        /// not passed on.
        /// </summary>
        private DeleteConfirmationResults ProcessDeleteDependentsCommand(Document document, IEnumerable<ElementId> dependentElements, PostableCommandSettings postableCommandSetting, PostableCommand postableCommand, bool showDependentViews, bool isDeletingView, bool isDeletingSheetOrSchedule, bool strikeOutFloors)
        {
            var versionCookie = MappingHelper.GetSoapDocumentCookie(document);
            return ShowConfirmDeleteDialog(document, dependentElements, postableCommandSetting, showDependentViews, isDeletingView, isDeletingSheetOrSchedule, strikeOutFloors);
        }


        #region Delete

        /// <summary>
        /// Runs room unplacing and element deletion as separate transactions inside one
        /// TransactionGroup. Assimilate then merges them into a single undo entry named "Delete
        /// Selection". Rooms are unplaced even when selectedElementIds is null or empty; in that
        /// case only the room step runs.
        /// </summary>
        private void DeleteSelectedElements(Document document, IEnumerable<ElementId> selectedElementIds, List<Element> roomsToBeDeleted = null, bool makeCalloutIndependent = false, List<ElementId> dependentElementIdsToDelete = null)
        {
            using (var transactionGroup = new TransactionGroup(document))
            {
                // The group must be started before any inner transaction opens, so that each inner
                // transaction falls under it.
                transactionGroup.Start("Delete Selection");

                // Rooms are unplaced before the delete transaction starts, each in its own
                // transaction with a failure preprocessor.
                UnplaceRooms(document, roomsToBeDeleted);

                if (selectedElementIds != null && selectedElementIds.Any())
                {
                   
                        // Detaching callouts and deleting share this one transaction, so the
                        // parameter changes are made before Delete removes elements.
                        using (var deleteTransaction = new Transaction(document))
                        {
                            deleteTransaction.Start("Delete Selection");
                            // An exception from MakeCalloutViewIndependent or Delete is swallowed
                            // here and not rethrown to the caller.
                            try
                            {
                                // Only when the user chose it in the dialog;
                                // dependentElementIdsToDelete supplies the candidate callout
                                // views.
                                if (makeCalloutIndependent)
                                {
                                    MakeCalloutViewIndependent(document, dependentElementIdsToDelete);
                                }

                                document.Delete(selectedElementIds.ToList());
                            }
                            catch
                            {

                            }
                            finally
                            {
                                // Commit runs in finally, so the transaction is closed whether or
                                // not Delete threw; whatever changes succeeded before an exception
                                // are kept.
                                deleteTransaction.Commit();
                            }
                        }
                    }
                // Merges every committed inner transaction into one entry in the undo history.
                transactionGroup.Assimilate();
            }

        }

        /// <summary>
        /// Unplaces each Room in roomsToBeDeleted, one transaction per room. Elements that are not
        /// Room are skipped, and a null document or a null or empty list does nothing.
        /// </summary>
        private static void UnplaceRooms(Document document, List<Element> roomsToBeDeleted)
        {
            if (document != null && roomsToBeDeleted != null && roomsToBeDeleted.Any())
            {
                foreach (var roomEle in roomsToBeDeleted)
                {
                    if (roomEle is Room room)
                    {
                        using (var transaction = new Transaction(document))
                        {
                            // Installs DeleteFeatureFailureProcessor on this transaction so that
                            // failures raised by Unplace go through it during commit.
                            FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                            failOpt.SetFailuresPreprocessor(new DeleteFeatureFailureProcessor());
                            transaction.SetFailureHandlingOptions(failOpt);
                            transaction.Start("Delete Selection");
                            try
                            {
                                // Any exception from Unplace is swallowed, and the transaction is
                                // still committed in finally.
                                room.Unplace(); // need to deal as per revit failure messages
                            }
                            catch
                            {

                            }
                            finally
                            {
                                transaction.Commit();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the ids to elements, keeps those for which IsCalloutView() is true, and clears
        /// their viewer bound settings. A null id list leaves elements null, so the ?. chain yields
        /// null and nothing is changed.
        /// </summary>
        private static void MakeCalloutViewIndependent(Document document, List<ElementId> dependentElementIdsToDelete)
        {
            var elements = dependentElementIdsToDelete?.Select(x => document.GetElement(x)).ToList();

            var createdCalloutViews = elements
            ?.Where(x => x.IsCalloutView())
            .ToList();

            if (createdCalloutViews != null && createdCalloutViews.Any())
            {
                foreach (var calloutView in createdCalloutViews)
                {
                    if (calloutView != null)
                    {
                        // Setting VIEWER_BOUND_ACTIVE to 0 and VIEWER_BOUND_OFF_WALL to
                        // InvalidElementId clears the callout's bound reference. The ?. skips a
                        // view that lacks either parameter. This method must run inside an open
                        // transaction.
                        calloutView.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE)?.Set(0);
                        calloutView.get_Parameter(BuiltInParameter.VIEWER_BOUND_OFF_WALL)?.Set(ElementId.InvalidElementId);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Show Guardian dialog for select command when dependent floor is found.
        /// </summary>
        private DeleteConfirmationResults ShowConfirmDeleteDialog(Document document, IEnumerable<ElementId> dependentElements
        , PostableCommandSettings postableCommandSetting
        , bool showDependentViews
        , bool isDeletingView
        , bool isDeletingSheetOrSchedule
        , bool strikeOutFloors)
        {
            // Builds the dialog and its view model, runs the dialog modally, and reads the user's
            // choices back from the view model once it closes.
            var window = new ConfirmDeleteWithDependentElementsView();

            // SendEmail defaults to false when no command settings are supplied.
            var viewModel = ConfirmDeleteWithDependentElementsViewModel.Create(document, dependentElements, postableCommandSetting?.SendEmail ?? false, showDependentViews, isDeletingView, isDeletingSheetOrSchedule, strikeOutFloors);
           
            window.DataContext = viewModel;
            // The view model keeps a reference to its window, presumably so it can close the
            // window and set its result.
            viewModel.AssociatedWindow = window;
            // ShowDialog blocks until the window closes and returns a nullable bool, which is
            // passed on unchanged as Proceed.
            var result = window.ShowDialog();

            return new DeleteConfirmationResults()
            {
                Proceed = result,
                MakeCalloutIndependent = viewModel.MakeCalloutIndependent
            };
        }



        /// <summary>
        /// Returns true only when the protection check allows the unpin and no selected element is
        /// a View, ViewSchedule, FamilySymbol or GroupType. For example, a selection of a wall and
        /// a floor plan view returns false even after the user agreed. Any storage change made
        /// during the check is not undone by that veto.
        /// </summary>
        public bool ProcessUnpinCommand(Document document
            , IEnumerable<Element> selectedElements
            , InterventionSettings interventionSettings
            , PostableCommand postableCommand
            , PostableCommandSettings postableCommandSettings
            , bool hasProtectedElements
            , bool isforToggle = false)
        {
            // Starts as false and is overwritten by the protection check.
            var shouldContinue = false;

            var versionCookie = MappingHelper.GetSoapDocumentCookie(document);

            // This call may already have shown a dialog, logged a monitor event and removed pin
            // protection before the type check below runs.
            shouldContinue = ShowGuardianInterventionForUnpinProtection(document, selectedElements, interventionSettings, postableCommand, postableCommandSettings, hasProtectedElements, isforToggle);

            // The type veto applies only when the check allowed the unpin and a selection exists.
            if (shouldContinue && selectedElements != null)
            {
                // cannot un-pin project views, schedules, etc.
                if (selectedElements.Any(x => x is View || x is ViewSchedule || x is FamilySymbol || x is GroupType))
                {
                    // Vetoes the unpin when any one element in the selection is of these types.
                    shouldContinue = false;
                }
            }

            return shouldContinue;
        }

        /// <summary>
        /// Decides whether an unpin may proceed. With no protected elements, it returns true only
        /// for a non-empty selection. With protected elements and prompting off, it removes
        /// protection and returns true. In Monitor mode it records the event without a dialog and
        /// returns true. Otherwise it shows the intervention dialog and returns the user's answer,
        /// removing protection only when the user accepts.
        /// </summary>
        private bool ShowGuardianInterventionForUnpinProtection(Document document, IEnumerable<Element> selectedElements
            , InterventionSettings interventionSettings
            , PostableCommand postableCommand
            , PostableCommandSettings postableCommandSettings
            , bool hasProtectedElements, bool isforToggle)
        {
            // Stays false on any path that does not set it, such as an empty selection with no
            // protected elements.
            var shouldContinue = false;

            // show only restricted unpin elements info

            var protectedUnpinEleInfo = selectedElements.Select(x => PinExtensibleStorageHelper.GetProtectedPinInfoObject(x))
                                                            .Where(x => x != null)
                                                            .ToList();

            // At least one selected element carries protected-pin data in extensible storage.
            if (protectedUnpinEleInfo?.Count > 0)
            {
                // Refreshes the workspace information before the user interaction settings are
                // read.
                RevitSessionLocal.Instance.FetchWorkspaceInfo();

                // Settings that decide whether the user is prompted. When they are null or
                // PromptUserForUnpin is false, the else branch unpins silently.
                var userInteractionSettings = document.GetApplicableUserInteractionSettings();
                if (userInteractionSettings?.PromptUserForUnpin == true)
			    {
                    var window = new GuardianInterventionView();

                    // The view model is built in every prompting case because the Monitor path
                    // also reads values from it, even though that path never shows the window.
                    var viewModel = GuardianInterventionViewModel.Create(document, interventionSettings, postableCommand, protectedUnpinEleInfo, postableCommandSettings,false);
               
                    var versionCookie = MappingHelper.GetSoapDocumentCookie(document);
                    // GetInterventionMode forces Monitor whenever messages and prompts are paused,
                    // whatever the effective mode in the settings.
                    var mode = GetInterventionMode(postableCommandSettings.GetEffectiveModeType(versionCookie));
                    // In Monitor mode no window is shown and the unpin is allowed. Protection
                    // storage is not removed on this path.
                    if (mode == InterventionModeType.Monitor && mode != InterventionModeType.Enforce)
			        {
					var desiredSelection = viewModel.GetDialogValue(versionCookie);
					var unpinElementNames = viewModel.GetUnpinElementNames(protectedUnpinEleInfo);
					var notifyUnpinElementNames = viewModel.GetNotifyUnpinElementNames(protectedUnpinEleInfo);
					// Only the first protected element's ProtectedBy value is reported, even when
					// several elements are protected.
					var protectedBy = protectedUnpinEleInfo?.FirstOrDefault()?.ProtectedBy;
					var sendEmail = viewModel.IsInstantlyNotify;

					// Records the monitor event on the CommandMonitor singleton, passing the
					// element name lists and the view model's instant-notify flag as the email
					// setting.
					CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, InterventionModeType.Monitor.ToString(), sendEmail
					, unpinElementNames, notifyUnpinElementNames, protectedBy, null, InterventionModeType.Monitor);

					shouldContinue = true;

					// A toggle request never starts watching, and neither does a call whose caller
					// reports no protected elements.
					if (hasProtectedElements && !isforToggle)
					{
						// Starts watching the command for this document with these settings.
						CommandMonitor.Instance.WatchFor(document, postableCommandSettings);
					}
					} else
			    {
					// Enforcing path: the dialog is shown modally, and a null result (window
					// closed without a result) counts as a refusal.
					viewModel.AssociatedWindow = window;
					window.DataContext = viewModel;
					var result = window.ShowDialog();
					shouldContinue = result ?? false;

                // Watching starts only when protected elements exist, the user accepted, and this
                // is not a toggle request.
                if (hasProtectedElements)
				{
                    if (shouldContinue && !isforToggle)
						 {
						 CommandMonitor.Instance.WatchFor(document, postableCommandSettings);
						 }
				 }

					// Protection is removed only after an explicit acceptance.
					if (result ?? false)
			{
				RemoveSelectedProtectedUnpinElementsFromStorage(document, protectedUnpinEleInfo);
			}
					}
				}
                else
				{
                    // No prompt is configured, so protection is removed right away and the unpin
                    // proceeds.
                    RemoveSelectedProtectedUnpinElementsFromStorage(document, protectedUnpinEleInfo);
                    shouldContinue = true;
                }
			}
            else if (selectedElements != null && selectedElements.Count() > 0)
            {
                // Nothing is protected, so any non-empty selection may be unpinned.
                shouldContinue = true;
            }

            return shouldContinue;
        }

        /// <summary>
        /// In one transaction, resolves each ProtectedPinInfo to its element by ElementGuid, clears
        /// Pinned if it is set, then passes the element to UnpinAndSetProtectedPinInfoObject. A
        /// null document or list does nothing; the whole batch is committed together.
        /// </summary>
        private void RemoveSelectedProtectedUnpinElementsFromStorage(Document document, List<ProtectedPinInfo> selectedRestrictedUnpinElements)
        {
            if (document != null && selectedRestrictedUnpinElements != null)
            {
                using (Transaction ropeGroupTransaction = new Transaction(document))
                {
                    ropeGroupTransaction.Start(Resources.Guardian_Transaction_PinProtection);
                    foreach (var element in selectedRestrictedUnpinElements)
                    {
                        var pinnedEle = RevitUtils.GetElement(document, element.ElementGuid);
                        // Pinned is only written when it is currently true, so elements that are
                        // already unpinned are not modified here.
                        if (pinnedEle.Pinned)
                        {
                            pinnedEle.Pinned = false;
                        }
                        PinExtensibleStorageHelper.UnpinAndSetProtectedPinInfoObject(pinnedEle, element);
                    }
                    ropeGroupTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the given mode while messages and prompts are active; otherwise returns Monitor,
        /// so callers skip dialogs while that flag is off.
        /// </summary>
        public static InterventionModeType GetInterventionMode(InterventionModeType interventionModeType)
        {
            return GuardianPausedFeatureFlags.IsMessagesAndPromptsActive ? interventionModeType : InterventionModeType.Monitor;
        }


        #region Command Binding
        /// <summary>
        /// To Support Pre-Commit Intervention using Guardian.
        /// </summary>
        public partial class CommandBindingIntervention
        {
            /// <summary>
            /// When non-empty, this name is used for command lookup in preference to
            /// PostableCommand.
            /// </summary>
            string RevitCommandName;
            /// <summary>
            /// Set by Register, RegisterWithBeforeExecute and IsRegistered; Unregister uses it to
            /// re-post the command.
            /// </summary>
            RevitCommandId commandId;
            PostableCommand PostableCommand;
            UIControlledApplication App;
            /// <summary>
            /// The binding created by Register or RegisterWithBeforeExecute; Unregister does
            /// nothing while it is null.
            /// </summary>
            AddInCommandBinding binding;
            InterventionSettings InterventionSettings;
            /// <summary>
            /// Settings passed to the handlers. They are null for constructors that do not take
            /// them, so Register checks for null before flagging custom interaction.
            /// </summary>
            PostableCommandSettings MasterPostableCommandSetting;
            /// <summary>
            /// Chooses the companyLevel handler variants in place of the default handlers. Only the
            /// last two constructors set it; the others leave it false.
            /// </summary>
            private bool isForCompanyLevelCommand;

            /// <summary>
            /// Builds the master settings from the individual values. The command id string goes
            /// into RevitCommandName, so lookup is by name.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, string revitCommandId, string commandName, string commandMessage, string adminMessage, string adminMessageRtf, InterventionModeType mode, bool isRequireComment, bool sendEmail, InterventionSettings interventionSettings)
            {
                App = app;
                RevitCommandName = revitCommandId;
                InterventionSettings = interventionSettings;
                MasterPostableCommandSetting = PostableCommandSettings.Create(revitCommandId, commandName, commandMessage, adminMessage, adminMessageRtf, mode, isRequireComment, sendEmail);
            }

            /// <summary>
            /// Lookup is through PostableCommand, since RevitCommandName stays null. The master
            /// settings are built from the supplied values, including the RTF reference.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, string commandName, string commandMessage, string adminMessage, string adminMessageRtf, RTFReference rtfReference, InterventionModeType mode, bool isRequireComment, bool sendEmail, InterventionSettings interventionSettings)
            {
                App = app;
                PostableCommand = postableCommand;
                InterventionSettings = interventionSettings;
                MasterPostableCommandSetting = PostableCommandSettings.Create(postableCommand, commandName, commandMessage, adminMessage, adminMessageRtf, rtfReference, mode, isRequireComment, sendEmail);
            }

            /// <summary>
            /// Both a name and a PostableCommand are stored; because the name is checked first, it
            /// decides the lookup whenever it is non-empty.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, string revitCommandName, InterventionSettings interventionSettings)
            {
                App = app;
                RevitCommandName = revitCommandName;
                PostableCommand = postableCommand;
                InterventionSettings = interventionSettings;
            }

            /// <summary>
            /// Name-only form with no master settings, so MasterPostableCommandSetting stays null.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, string revitCommandName, InterventionSettings interventionSettings)
            {
                App = app;
                RevitCommandName = revitCommandName;
                InterventionSettings = interventionSettings;
            }

            /// <summary>
            /// The caption is stored as RevitCommandName, so a non-empty caption is what gets
            /// looked up, not the PostableCommand.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, string caption, PostableCommandSettings settings, InterventionSettings specialCaseInterventionSettings)
            {
                App = app;
                RevitCommandName = caption;
                PostableCommand = postableCommand;
                InterventionSettings = specialCaseInterventionSettings;
                MasterPostableCommandSetting = settings;
            }

            /// <summary>
            /// Takes prebuilt master settings and may mark the binding as company level.
            /// InterventionSettings stays null.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, string revitCommandName, PostableCommandSettings masterPostableCommandSetting, bool forCompanyLevelCommand = false)
            {
                App = app;
                RevitCommandName = revitCommandName;
                PostableCommand = postableCommand;
                MasterPostableCommandSetting = masterPostableCommandSetting;
                isForCompanyLevelCommand = forCompanyLevelCommand;
            }

            /// <summary>
            /// Name-based variant of the previous constructor without a PostableCommand.
            /// </summary>
            public CommandBindingIntervention(UIControlledApplication app, string revitCommandName, PostableCommandSettings masterPostableCommandSetting, bool forCompanyLevelCommand = false)
            {
                App = app;
                RevitCommandName = revitCommandName;
                MasterPostableCommandSetting = masterPostableCommandSetting;
                isForCompanyLevelCommand = forCompanyLevelCommand;
            }

            /// <summary>
            /// Removes this instance's binding when Revit reports one, or when its id appears in
            /// CommandsRegisteredForBeforeExecuted. When postCommand is set and a UI application
            /// and a resolved commandId exist, it then posts the command again. Any exception is
            /// swallowed.
            /// </summary>
            public void Unregister(UIApplication uiApplication = null, bool postCommand = false)
            {
                try
                {

                    if (binding != null)
                    {
                        if (binding.RevitCommandId.HasBinding || GuardianCommandIntervention.CommandsRegisteredForBeforeExecuted.Any(x => x.Id == binding.RevitCommandId.Id))
                        {
                            // Removal is keyed by the binding's command id, so it affects the
                            // binding for that command rather than only this object's handlers.
                            App.RemoveAddInCommandBinding(binding.RevitCommandId);
                        }

                        // Re-posting runs the original command once the binding is gone. commandId
                        // must already have been resolved by a registration or IsRegistered call.
                        if (uiApplication != null && commandId != null && postCommand)
                        {
                            uiApplication.PostCommand(commandId);
                        }
                    }
                }
                catch (Exception)
                {                }
            }

            /// <summary>
            /// Resolves the command id with the same name-first rule as the registration methods,
            /// but without storing it in commandId.
            /// </summary>
            public RevitCommandId GetRevitCommandId()
            {
                if (!string.IsNullOrEmpty(RevitCommandName))
                {
                    return RevitCommandId.LookupCommandId(RevitCommandName);
                }
                else
                {
                    return RevitCommandId.LookupPostableCommandId(PostableCommand);
                }
            }

            /// <summary>
            /// Register Command binding
            /// </summary>
            /// <param name="bindBeforeExecuted">When True, register command for BeforeExecuted to support Pre-Commit Interventions. Otherwise bind for Executed to support Post-Commit Interventions</param>
            public void Register(bool bindBeforeExecuted = false)
            {
                try
                {
                    if (!string.IsNullOrEmpty(RevitCommandName))
                    {
                        commandId = RevitCommandId.LookupCommandId(RevitCommandName);
                    }
                    else
                    {
                        commandId = RevitCommandId.LookupPostableCommandId(PostableCommand);
                    }

                    // Unlike RegisterWithBeforeExecute, there is no null check here; a null lookup
                    // result ends in the outer catch and is logged there.
                    if (commandId.CanHaveBinding)
                    {
                        try
                        {
                            binding = App.CreateAddInCommandBinding(commandId);
                            if (binding != null)
                            {
                                if (isForCompanyLevelCommand)
                                {
                                    binding.Executed += Binding_Executed_companyLevel;
                                }
                                else
                                {
                                    binding.Executed += Binding_Executed;
                                }

                                if (bindBeforeExecuted)
                                {
                                    // Marks the master settings as registered for custom
                                    // interaction, but only on the BeforeExecuted path.
                                    if (MasterPostableCommandSetting != null)
                                        MasterPostableCommandSetting.IsCommandRegisteredForCustomInteraction = true;
                                    if (isForCompanyLevelCommand)
                                    {
                                        binding.BeforeExecuted += Binding_BeforeExecuted_companyLevel;
                                    }
                                    else
                                    {
                                        binding.BeforeExecuted += Binding_BeforeExecuted;
                                    }

                                    // Records the id so that Unregister can find it later, even if
                                    // HasBinding is false at that point.
                                    AddCommandToCommandsRegisteredForBeforeExecutedList();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Soap.Utils.DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("RevitCommandName", RevitCommandName, "commandId", commandId?.ToString()).SetDevAlert("CommandBindingFailed"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Soap.Utils.DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("RevitCommandName", RevitCommandName, "commandId", commandId?.ToString()).SetDevAlert("CommandBindingFailed2"));
                }
            }
            /// <summary>
            /// Refreshes commandId by the same name-first lookup and returns whether Revit reports
            /// a binding for that command. When an exception occurs, it logs it and returns false.
            /// </summary>
            public bool IsRegistered()
            {
                try
                {
                    if (!string.IsNullOrEmpty(RevitCommandName))
                    {
                        commandId = RevitCommandId.LookupCommandId(RevitCommandName);
                    }
                    else
                    {
                        commandId = RevitCommandId.LookupPostableCommandId(PostableCommand);
                    }


                    // HasBinding reflects any binding on the command, not only one created by this
                    // instance.
                    return commandId.HasBinding;
                }
                catch (Exception ex)
                {
                    Soap.Utils.DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("RevitCommandName", RevitCommandName, "commandId", commandId?.ToString()).SetDevAlert("CommandBindingFailed2"));
                }
                return false;
            }

            /// <summary>
            /// Register Command binding for BeforeExecute to support Pre-Commit Intervention and with Executed to support Post-Commit Interventions
            /// </summary>
            /// <param name="bindExecuted">When True, register command for Executed to support Post-Commit Interventions. Otherwise only bind for BeforeExecuted to support Pre-Commit Interventions</param>
            public void RegisterWithBeforeExecute(bool bindExecuted = false)
            {
                try
                {
                    if (!string.IsNullOrEmpty(RevitCommandName))
                    {
                        commandId = RevitCommandId.LookupCommandId(RevitCommandName);
                    }
                    else
                    {
                        commandId = RevitCommandId.LookupPostableCommandId(PostableCommand);
                    }

                    if (commandId?.CanHaveBinding == true)
                    {
                        try
                        {
                            // binding is not null-checked here as it is in Register; any exception
                            // goes to the inner catch and is logged.
                            binding = App.CreateAddInCommandBinding(commandId);
                            if (isForCompanyLevelCommand)
                            {
                                binding.BeforeExecuted += Binding_BeforeExecuted_companyLevel;
                            }
                            else
                            {
                                binding.BeforeExecuted += Binding_BeforeExecuted;
                            }

                            AddCommandToCommandsRegisteredForBeforeExecutedList();

                            if (bindExecuted)
                            {
                                if (isForCompanyLevelCommand)
                                {
                                    binding.Executed += Binding_Executed_companyLevel;
                                }
                                else
                                {
                                    binding.Executed += Binding_Executed;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Soap.Utils.DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("RevitCommandName", RevitCommandName, "commandId", commandId?.ToString()).SetDevAlert("CommandBindingFailed"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Soap.Utils.DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("RevitCommandName", RevitCommandName, "commandId", commandId?.ToString()).SetDevAlert("CommandBindingFailed2"));
                }
            }

            /// <summary>
            /// Adds commandId to the shared list unless an entry with the same Id is already
            /// present, so repeated registration leaves a single entry per command.
            /// </summary>
            private void AddCommandToCommandsRegisteredForBeforeExecutedList()
            {
                if (!GuardianCommandIntervention.CommandsRegisteredForBeforeExecuted.Any(x => x.Id == commandId.Id))
                {
                    GuardianCommandIntervention.CommandsRegisteredForBeforeExecuted.Add(commandId);
                }
            }

            /// <summary>
            /// Reads AllowPressAndDrag from the user's Revit.ini under
            /// %APPDATA%\Autodesk\Revit\&lt;VersionName&gt;. The result is true only when the text
            /// after '=' trims to "1", and false for any other value. For example,
            /// "AllowPressAndDrag = 0" gives "0", so false. It returns true when the document or
            /// version name is missing, the file or key is absent, or reading throws.
            /// </summary>
            private bool GetAllowPressAndDragValue(Document document)
            {
                var returnVal = true;
                if (document != null && !string.IsNullOrEmpty(document.Application.VersionName))
                {
                    var userRevitIniPath = $@"{(Environment.GetEnvironmentVariable("appdata"))}\Autodesk\Revit\{document.Application.VersionName}\Revit.ini";
                    if (System.IO.File.Exists(userRevitIniPath))
                    {
                        try
                        {
                            using (var sr = new System.IO.StreamReader(userRevitIniPath))
                            {
                                var line = string.Empty;
                                // Stops at the first matching line; later duplicate keys are
                                // ignored.
                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (StringUtils.StringStartsWith(line, "AllowPressAndDrag", true))
                                    {
                                        // If the line has no '=', IndexOf returns -1, so
                                        // Substring(0) keeps the whole line; the comparison with
                                        // "1" then fails and the result is false.
                                        if (line.Substring(line.IndexOf("=") + 1).Trim().Equals("1"))
                                        {
                                            returnVal = true;
                                        }
                                        else
                                        {
                                            returnVal = false;
                                        }
                                        return returnVal;
                                    }
                                }
                            }
                            return returnVal;
                        }
                        catch
                        {
                        }
                    }
                }
                return returnVal;
            }

            /// <summary>
            /// Passes this instance's master command settings to the three-argument
            /// ShouldSnoozeCommand and returns its result and override source.
            /// </summary>
            private bool ShouldSnoozeCommand(Document document, out string overrideSource)
            {
                var masterCommandSettings = MasterPostableCommandSetting;
                return ShouldSnoozeCommand(document, masterCommandSettings, out overrideSource);
            }
        }



        #endregion
    }
    #endregion
}
