/*
 * Decides whether Revit copy, array, mirror or family-edit commands may go ahead when the
 * selection holds protected content. IsRestrictedElementSelectedForCopyOrArray reads the live UI
 * selection and tests it against each enabled copy-protection flag, collecting a display name for
 * every match. ProcessFamilyProtectionCommand lets project admins through and otherwise hands the
 * selected elements to ShowGuardianInterventionForFamilyProtectionCommands. That method looks up
 * each family's stored protection setting, extends the search into selected groups for mirror
 * checks, and opens a modal GuardianInterventionView when a prompt flag is set. The two group
 * helpers walk the groups in the current UI selection rather than the element list passed in.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.ProtectedFamilies;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.Applications
{
    /// <summary>
    /// This class will take care of all Guardian interventions associated with Revit Commands that need to be intervened before executing.
    /// Yes! this is the only place you will add the code to intervene a Revit Command.
    /// </summary>
    public partial class GuardianCommandIntervention
    {
        /// <summary>
        /// Returns true when any selected element falls in a category that the copy-protection
        /// settings block. Every matching category adds its lower-cased display name to
        /// restrictedCommandNames, so several names can be reported at once. Nothing is checked,
        /// and false comes back with an empty list, unless PromptUserForCopyInPlaceFamily is true
        /// and both the document and the settings are present.
        /// </summary>
        /// <summary>
        /// An area boundary line is a model curve in the area scheme lines category.
        /// </summary>
        private static bool CheckAndGetAreaBoundaryLine(Document document, Element element)
            => IsCurveOfCategory(element, BuiltInCategory.OST_AreaSchemeLines);

        /// <summary>
        /// Uses the same curve-and-category test as the area boundary check, here for room
        /// separation lines.
        /// </summary>
        private static bool IsRoomSeparationLine(Element element)
            => IsCurveOfCategory(element, BuiltInCategory.OST_RoomSeparationLines);

        private static bool IsSpaceSeparationLine(Element element)
            => IsCurveOfCategory(element, BuiltInCategory.OST_MEPSpaceSeparationLines);

        /// <summary>
        /// Matches by comparing the category id value, widened through GetIdValue, to the built-in
        /// category cast to long. An element with no category gives null, which never equals the
        /// number, so it is rejected. Non-curve elements in the category are rejected too.
        /// </summary>
        private static bool IsCurveOfCategory(Element element, BuiltInCategory category)
            => element is CurveElement && element.Category?.Id.GetIdValue() == (long)category;

        public bool IsRestrictedElementSelectedForCopyOrArray(UserInteractionSettings userInteraction, Document document, out List<string> restrictedCommandNames)
        {
            // Allocated before the guard, so callers get a non-null list even when no check runs.
            restrictedCommandNames = new List<string>();
            var result = false;
            var setting = userInteraction?.CopyProtectionElementSelection;
            if (userInteraction?.PromptUserForCopyInPlaceFamily == true && document != null && setting != null)
            {
                var uiDocument = new UIDocument(document);
                // This query is lazy, so each Any below enumerates it again and calls GetElement
                // again. An id that doesn't resolve yields null, which the type tests below
                // reject.
                var selectedElements = uiDocument.Selection.GetElementIds().ToList().Select(x => document.GetElement(x));
                // The flags are nullable; only an explicit true turns a check on, and null behaves
                // like false.
                if (setting.PreventAreaBoundaryLine == true)
                {
                    if (selectedElements.Any(x => CheckAndGetAreaBoundaryLine(document, x)))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_AreaBoundaryLine.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventCADImports == true)
                {
                    // Imports and links are split on IsLinked, so a selection holding both kinds
                    // adds both names when both flags are on.
                    if (selectedElements.Any(x => x is ImportInstance && !(x as ImportInstance).IsLinked))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_CADImports.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventCADLinks == true)
                {
                    if (selectedElements.Any(x => x is ImportInstance && (x as ImportInstance).IsLinked))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_CADLinks.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventGrids == true)
                {
                    if (selectedElements.Any(x => x is Grid))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_Grids.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventInPlaceFamilies == true)
                {
                    // The null guard is needed because GetTypeId would throw on an unresolved id.
                    // When the element's type is not a FamilySymbol, the cast gives null and the
                    // element does not match.
                    if (selectedElements.Any(x => x != null && (document.GetElement(x.GetTypeId()) as FamilySymbol)?.Family?.IsInPlace == true))
                    {
                        restrictedCommandNames.Add(Resources.GroupProtection_Command_InPlaceFamilies.ToLower());
                        result = true;
                    }
                    //else if group selected then check if it has any in place families, return those as well
                    else if (CheckAndGetInPlaceFamiliesInGroups(document, uiDocument)?.Any() is true)
                    {
                        restrictedCommandNames.Add(Resources.GroupProtection_Command_InPlaceFamilies.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventLevels == true)
                {
                    if (selectedElements.Any(x => x is Level))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_Levels.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventRvtLinks == true)
                {
                    if (selectedElements.Any(x => x is RevitLinkInstance))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_RvtLinks.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventRooms == true)
                {
                    if (selectedElements.Any(x => x is Room))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_Rooms.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventRoomSeparationLines == true)
                {
                    if (selectedElements.Any(x => IsRoomSeparationLine(x)))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_RoomSeparationLines.ToLower());
                        result = true;
                    }
                }
                if (setting.PreventSpaceSeparationLines == true)
                {
                    if (selectedElements.Any(x => IsSpaceSeparationLine(x)))
                    {
                        restrictedCommandNames.Add(Resources.CopyProtection_Command_SpaceSeparationLines.ToLower());
                        result = true;
                    }
                }
            }
            // True exactly when at least one name was added to the list.
            return result;
        }

        /// <summary>
        /// Gathers the in-place family instances among the members of every selected group. Members
        /// that are not family instances are dropped by the cast and WhereNN.
        /// </summary>
        private static List<FamilyInstance> CheckAndGetInPlaceFamiliesInGroups(Document document, UIDocument uiDocument)
        {
            var groupMemberIds = new List<ElementId>();
            uiDocument?.Selection?.GetElementIds()
                ?.Select(x => document.GetElement(x) as Group)
                ?.WhereNN()
                ?.ToList()
                ?.ForEach(x =>
                {
                    groupMemberIds.AddRange(x.GetMemberIds());
                });
            var groupMembersFamilyInstances = groupMemberIds
                ?.Select(m => document.GetElement(m) as FamilyInstance)
                ?.WhereNN()
                ?.Where(x => x.Symbol.Family != null)
                ?.Where(x => x.Symbol.Family.IsInPlace);
            // Gives an empty list, not null, when nothing is selected or no group holds an
            // in-place family; the caller's ?.Any() treats both alike.
            return groupMembersFamilyInstances?.ToList();
        }

        /// <summary>
        /// Returns whether the command may run. Users with admin rights on the project, found
        /// through the document's cookie, are allowed without any check.
        /// </summary>
        public bool ProcessFamilyProtectionCommand(Document document, PostableCommand? postableCommand, PostableCommandSettings masterPostableCommandSettings, IEnumerable<Element> selectedFamilies, bool forMirrorProtection)
        {
            var allowPostableCommandProcess = false;
            var userSoapDocumentCookie = MappingHelper.GetSoapDocumentCookie(document);
            if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(userSoapDocumentCookie))
            {
                allowPostableCommandProcess = ShowGuardianInterventionForFamilyProtectionCommands(document, postableCommand, masterPostableCommandSettings, selectedFamilies, forMirrorProtection);
            }
            else
            {
                allowPostableCommandProcess = true;
            }
            return allowPostableCommandProcess;
        }

        private bool ShowGuardianInterventionForFamilyProtectionCommands(Document document, PostableCommand? postableCommand, PostableCommandSettings masterPostableCommandSettings, IEnumerable<Element> selectedElements, bool forMirrorProtection)
        {
            var process = false;
            // A null selection has nothing to protect, so the command is allowed.
            if (selectedElements == null)
            {
                return true;
            }
            List<Tuple<Family, ElementProtectionExtensibleSetting>> restrictedFamilies = null;
            // Deduplicated by family id, so a family with many selected instances is looked up and
            // shown once. Groups and other non-instances drop out here, which is why the mirror
            // path searches groups separately.
            var uniqueFamilyIds = selectedElements.Select(x => (x as FamilyInstance)?.Symbol?.Family?.Id).WhereNN().Distinct().ToList();
            var families = uniqueFamilyIds.Select(x => document.GetElement(x) as Family).WhereNN().ToList(); 
            // The edit path reads each family's FamilyProtectionSetting and the mirror path reads
            // its MirrorProtectionSetting. Families with no stored info, or with the relevant
            // setting null, are filtered out.
            if (!forMirrorProtection)
            {
                restrictedFamilies = families
                    ?.Select(x => new Tuple<Family, ElementProtectionExtensibleSetting>(x,
                                     ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(x)?.FamilyProtectionSetting))
                    ?.Where(x => x.Item2 != null)
                    ?.ToList();
            }
            else
            {
                restrictedFamilies = families
                    ?.Select(x => new Tuple<Family, ElementProtectionExtensibleSetting>(x,
                                     ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(x)?.MirrorProtectionSetting))
                    ?.Where(x => x.Item2 != null)
                    ?.ToList();
                // Only when no directly selected family is mirror-protected and a group is in the
                // selection does the list get replaced by the restricted families of group
                // members. The edit path never looks inside groups.
                if (restrictedFamilies != null && !restrictedFamilies.Any())
                {
                    if (selectedElements?.Any(x => x is Group) == true)
                    {
                        restrictedFamilies = GetRestrictedFamiliesWithinGroupIfAny(document, restrictedFamilies);
                    }
                }
            }
            if (restrictedFamilies?.Any() == true)
            {
                // Before Proceeding Simply Fetch 
                RevitSessionLocal.Instance.FetchWorkspaceInfo();
                UserInteractionSettings interaction = SoapCommonUtils.GetApplicableUserInteractionSettings(document, true);
                // Either prompt flag opens the dialog, whether the call is for mirror or edit
                // protection. A null interaction counts as neither flag set.
                if (interaction?.PromptUserForEditFamily == true || interaction?.PromptUserForMirrorFamily == true)
                {
                    // Lets Fire the Guardian to take some decision
                    var view = new GuardianInterventionView();
                    GuardianInterventionViewModel model = null;
                    if (!forMirrorProtection)
                    {
                        // The edit path passes the settings' CommandCode and a default
                        // PostableCommand. The mirror path passes the actual postableCommand and a
                        // null code.
                        model = GuardianInterventionViewModel.CreateForMasterPostableCommand(document, masterPostableCommandSettings, default, masterPostableCommandSettings.CommandCode, null, restrictedFamilies, null, false, null, false, null, null);
                    }
                    else
                    {
                        //Admin interaction
                        if (!(masterPostableCommandSettings.Mode != null && masterPostableCommandSettings.ReqComment != null))
                        {
                            masterPostableCommandSettings.ModeType = (InterventionModeType)interaction.ProtectionModeMirrorFamily;
                            masterPostableCommandSettings.Mode = interaction.ProtectionModeMirrorFamily;
                            masterPostableCommandSettings.ReqComment = interaction.IsRequireCommentOnMirrorFamily.GetValueOrDefault();
                            masterPostableCommandSettings.SendEmail = interaction.IsNotifyOnMirrorFamily.GetValueOrDefault();
                            masterPostableCommandSettings.Message = interaction.AdminCommentForMirrorFamily ?? string.Empty;
                            masterPostableCommandSettings.MessageRtf = interaction.AdminCommentForMirrorFamilyRtf ?? string.Empty;
                            masterPostableCommandSettings.RTFReference = interaction.MirrorFamilyRTFReference;
                        }
                        model = GuardianInterventionViewModel.CreateForMasterPostableCommand(document, masterPostableCommandSettings, postableCommand, null, null, restrictedFamilies, null, false, null, false, null, null);
                    }
                    view.DataContext = model;
                    model.AssociatedWindow = view;
                    // ShowDialog blocks until the window closes. A null result, which means closed
                    // without a dialog result, counts as a refusal and the command is blocked.
                    process = view.ShowDialog() ?? false;
                    // The view model's RTF admin message is written back only when the settings
                    // had none, so a later intervention with the same settings reuses it.
                    if (string.IsNullOrWhiteSpace(masterPostableCommandSettings.MessageRtf) && !string.IsNullOrWhiteSpace(model.AdminMessageRtf))
                    {
                        masterPostableCommandSettings.MessageRtf = model.AdminMessageRtf;
                    }
                }
                else
                {
                    // Restricted families were found but neither prompt flag is on, so the command
                    // runs without a dialog.
                    process = true;
                }
            }
            else
            {
                // With nothing restricted, the event is recorded in Monitor mode with empty
                // comment fields before the command is allowed.
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(null, InterventionModeType.Monitor.ToString(), false, string.Empty, string.Empty, string.Empty, null);
                process = true;
            }
            return process;
        }
      
        /// <summary>
        /// Returns the mirror-protected families used by members of the selected groups, replacing
        /// the incoming list. Family ids are not deduplicated, so a group with three instances of
        /// one protected family yields three tuples. When no member is a family instance, the
        /// incoming list comes back unchanged.
        /// </summary>
        private static List<Tuple<Family, ElementProtectionExtensibleSetting>> GetRestrictedFamiliesWithinGroupIfAny(Document document, List<Tuple<Family, ElementProtectionExtensibleSetting>> selectedRestrictedElements)
        {
            // A new UIDocument over the document gives access to the current UI selection.
            var uiDocument = new UIDocument(document);
            var groupMemberIds = new List<ElementId>();
            uiDocument?.Selection?.GetElementIds()
                ?.Select(x => document.GetElement(x) as Group)
                ?.WhereNN()
                ?.ToList()
                ?.ForEach(x =>
                {
                    groupMemberIds.AddRange(x.GetMemberIds());
                });
            var groupMemberFamilyIds = groupMemberIds
                ?.Select(x => (document.GetElement(x) as FamilyInstance)?.Symbol?.Family?.Id)
                ?.WhereNN();
            // Guards the replacement, so a group containing only non-family members keeps the
            // caller's list.
            if (groupMemberFamilyIds?.Any() == true)
            {
                var groupMemberFamilies = groupMemberFamilyIds?.Select(x => document.GetElement(x) as Family)?.WhereNN();
                // Get the groupmembers families are restricted for mirror protection or not
                selectedRestrictedElements = groupMemberFamilies?.Select(x => new Tuple<Family, ElementProtectionExtensibleSetting>(x, ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(x)?.MirrorProtectionSetting))
                    ?.Where(x => x.Item2 != null)
                    ?.ToList();
            }
            return selectedRestrictedElements;
        }
    }
}
