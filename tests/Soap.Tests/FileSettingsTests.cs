using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.ProtectedFamilies;
using Soap.Revit.Applications;
using Xunit;
using CommandBindingIntervention = Soap.Revit.Applications.GuardianCommandIntervention.CommandBindingIntervention;

namespace Soap.Tests
{
    // The File settings jobs below their windows: a family's mirror protection as the protection dialog
    // saves it and the mirror intervention reads it, the mirror command binding the intervention tests, a
    // mirror rule's command settings, the group, copy and delete interventions' checks of a selection, and
    // the sync bindings' reset.
    public class FileSettingsTests
    {
        [Fact]
        public void AFamilysMirrorProtectionIsSavedAndReadBack()
        {
            var document = new Document();
            var family = new Family(document) { Name = "Desk" };
            var data = ProtectedElementExtensibleData.Create(family, false, true);
            data.MirrorProtectionSetting.InterventionType = (int)InterventionModeType.Prevent;
            using (var transaction = new Transaction(document))
            {
                transaction.Start("Guardian Mirror Protection");
                ProtectedElementExtensibleStorageHelper.SetProtectedFamilyInfoObject(family, data, true, false);
                transaction.Commit();
            }

            var saved = ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(family);

            Assert.Equal((int)InterventionModeType.Prevent, saved.MirrorProtectionSetting.InterventionType);
            Assert.Null(saved.FamilyProtectionSetting);
        }

        [Fact]
        public void TheMirrorBindingSitsOnRevitsMirrorCommandUnderTheNameItsCheckTests()
        {
            var binding = new CommandBindingIntervention(new UIControlledApplication(new Application()), PostableCommand.MirrorPickAxis,
                new InterventionSettings { IsEnabled = true });
            binding.RegisterWithBeforeExecute();

            var commandId = binding.GetRevitCommandId();

            Assert.Equal("ID_MIRROR_PICK_AXIS", commandId.Name);
            Assert.Equal(RevitCommandId.LookupPostableCommandId(PostableCommand.MirrorPickAxis).Id, commandId.Id);
            Assert.True(commandId.HasBinding);
        }

        [Fact]
        public void GroupProtectionFlagsSeparationLinesDetailComponentsAndShaftOpeningsButNotTagsOrSections()
        {
            var document = new Document();
            Element Of(Element element, BuiltInCategory category) { element.Category = new Category(new ElementId(category), category.ToString()); return element; }
            var selected = new[]
            {
                Of(new ModelLine(document), BuiltInCategory.OST_RoomSeparationLines),
                Of(new ModelLine(document), BuiltInCategory.OST_MEPSpaceSeparationLines),
                Of(new FamilyInstance(document), BuiltInCategory.OST_DetailComponents),
                Of(new Opening(document), BuiltInCategory.OST_ShaftOpening),
                new RoomTag(document), new SpaceTag(document), new DetailLine(document), new ViewSection(document),
            };
            new UIDocument(document).Selection.SetElementIds(selected.Select(x => x.Id).ToList());
            var interaction = new UserInteractionSettings
            {
                EnableGroupProtection = true,
                GroupProtectionSetting = new GroupProtectionSetting { GroupProtectionElementSelection = new GroupProtectionElementSelection
                    { PreventRoomSeparationLines = true, PreventSpaceSeparationLine = true, PreventDetailCategories = true, PreventShaftOpenings = true } }
            };
            var binding = new CommandBindingIntervention(new UIControlledApplication(new Application()), PostableCommand.CreateGroup, new InterventionSettings { IsEnabled = true });
            var arguments = new object[] { interaction, document, null };
            bool IsRestricted() => (bool)typeof(CommandBindingIntervention).GetMethod("isRestrictedElementSelected", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(binding, arguments);

            Assert.True(IsRestricted());
            Assert.Equal(new[] { Resources.GroupProtection_Command_DetailItems, Resources.GroupProtection_Command_RoomSeparationLine,
                Resources.GroupProtection_Command_SpaceSeparationLine, Resources.GroupProtection_Command_ShaftOpenings }.Select(x => x.ToLower()), (List<string>)arguments[2]);

            // Tags, a detail line and a section are none of these.
            new UIDocument(document).Selection.SetElementIds(selected.Skip(4).Select(x => x.Id).ToList());
            Assert.False(IsRestricted());
        }

        [Fact]
        public void CopyProtectionFindsAnInPlaceFamilyWhenASelectedIdNoLongerResolves()
        {
            var document = new Document();
            var symbol = new FamilySymbol(document) { Family = new Family(document) { IsInPlace = true } };
            var instance = new FamilyInstance(document) { Symbol = symbol };
            instance.ChangeTypeId(symbol.Id);
            new UIDocument(document).Selection.SetElementIds(new List<ElementId> { new ElementId(987654L), instance.Id });
            var interaction = new UserInteractionSettings
            {
                PromptUserForCopyInPlaceFamily = true,
                CopyProtectionElementSelection = new CopyProtectionElementSelection { PreventInPlaceFamilies = true }
            };

            var restricted = GuardianCommandIntervention.Instance.IsRestrictedElementSelectedForCopyOrArray(interaction, document, out var names);

            Assert.True(restricted);
            Assert.Equal(new[] { Resources.GroupProtection_Command_InPlaceFamilies.ToLower() }, names);
        }

        [Fact]
        public void DeleteGoesAheadWhenTheMonitorHoldsNoCorrelatedEvent()
        {
            var application = new Application();
            var document = new Document(application, "model", "/models/model.rvt");
            var scopeBox = new ScopeBox(document);
            var transactions = new List<string>();
            new ControlledApplication(application).DocumentChanged += (sender, e) => transactions.AddRange(e.GetTransactionNames());
            CommandMonitor.Instance.ResetWatch();
            var binding = new CommandBindingIntervention(new UIControlledApplication(application), PostableCommand.Delete, new InterventionSettings { IsEnabled = true });

            typeof(CommandBindingIntervention).GetMethod("Binding_Execute_Delete", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(binding, new object[] { document, null, new Element[] { scopeBox } });

            Assert.Contains("Delete Selection", transactions);
        }

        [Fact]
        public void ResettingTheSyncBindingsWithoutALicenceUnbindsTheSyncCommand()
        {
            var binding = new CommandBindingIntervention(new UIControlledApplication(new Application()), "ID_FILE_SAVE_TO_CENTRAL",
                new PostableCommandSettings { CommandCode = "ID_FILE_SAVE_TO_CENTRAL" });
            binding.Register();
            typeof(GuardianCommandIntervention).GetField("CommandBinding_SyncProject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GuardianCommandIntervention.Instance, binding);

            // The licence stand-in refuses, so the reset takes its unlicensed branch.
            GuardianCommandIntervention.Instance.ResetSyncCommandsBinding(new Document());

            Assert.False(RevitCommandId.LookupCommandId("ID_FILE_SAVE_TO_CENTRAL").HasBinding);
        }

        [Fact]
        public void ARuleWhoseModeIsNotChosenGivesCommandSettingsWithoutAMode()
        {
            // The mirror intervention (CheckForMatchedRules, which names WPF types) skips a matched rule
            // whose settings carry no Mode.
            var settings = MirrorProtectionRule.Create().GetPostableCommandSettings(PostableCommand.MirrorPickAxis.ToString());

            Assert.Null(settings.Mode);
        }
    }
}
