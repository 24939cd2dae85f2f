using System.Linq;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.ProtectedPins;
using Xunit;

namespace Soap.Tests
{
    // Below the pin dialogs: the pin dialog's "protect" choice stores the pin's protection, the protected
    // pins dialog lists it, and removing it there (Delete, then OK) clears it from the element.
    public class FileSettingsViewsTests
    {
        [Fact]
        public void APinProtectedAtPinTimeIsListedAndClearedWhenRemoved()
        {
            var document = new Document();
            var chair = new FamilyInstance(document) { Name = "Chair" };
            var preferences = new ProtectedPinInfo { ProtectionMode = (int)InterventionModeType.Prevent, IsRequireCommentForUnpin = true };

            PinExtensibleStorageHelper.SetProtectedPinInfoForDocument(document, preferences, new Element[] { chair });
            var listed = PinExtensibleStorageHelper.GetProtectedPinInfoFromDocument(document).Single();

            Assert.Equal(chair.UniqueId, listed.ElementGuid);
            Assert.Equal((int)InterventionModeType.Prevent, listed.ProtectionMode);
            Assert.True(listed.IsRequireCommentForUnpin);

            using (var transaction = new Transaction(document))
            {
                transaction.Start("Guardian Pin Protection");
                PinExtensibleStorageHelper.ClearProtectedPinInfoFromDocument(document, chair);
                transaction.Commit();
            }

            Assert.Empty(PinExtensibleStorageHelper.GetProtectedPinInfoFromDocument(document));
            Assert.False(PinExtensibleStorageHelper.IsElementProtected(chair));
        }
    }
}
