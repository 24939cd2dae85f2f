using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.ProtectedFamilies;
using Xunit;
using CommandBindingIntervention = Soap.Revit.Applications.GuardianCommandIntervention.CommandBindingIntervention;

namespace Soap.Tests
{
    // The File settings jobs below their windows: a family's mirror protection as the protection dialog
    // saves it and the mirror intervention reads it, the mirror command binding the intervention tests, and a
    // mirror rule's command settings.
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
        public void ARuleWhoseModeIsNotChosenGivesCommandSettingsWithoutAMode()
        {
            // The mirror intervention (CheckForMatchedRules, which names WPF types) skips a matched rule
            // whose settings carry no Mode.
            var settings = MirrorProtectionRule.Create().GetPostableCommandSettings(PostableCommand.MirrorPickAxis.ToString());

            Assert.Null(settings.Mode);
        }
    }
}
