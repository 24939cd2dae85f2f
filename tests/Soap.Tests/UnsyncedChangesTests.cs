using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Soap.Utils;
using Xunit;

namespace Soap.Tests
{
    // What the document's registration reads before it clears the unsynced changesets (SoapApplication.ValidateDocumentCookie):
    // the local file's header and whether the local holds all of the central's changes.
    public class UnsyncedChangesTests
    {
        [Fact]
        public void ACommitSinceTheLastSyncLeavesLocalChangesUnsaved()
        {
            var central = new ModelPath(Guid.NewGuid() + ".rvt");
            var local = new Document(new Application(), "local", Guid.NewGuid() + ".rvt") { IsWorkshared = true, CentralModelPath = central };
            var other = new Document(new Application(), "other", Guid.NewGuid() + ".rvt") { IsWorkshared = true, CentralModelPath = central };
            try
            {
                using (var transaction = new Transaction(local, "edit")) { transaction.Start(); transaction.Commit(); }
                Assert.False(local.GetFileDetails_WorksharedDetails().AllLocalChangesSavedToCentral);

                local.SynchronizeWithCentral(new TransactWithCentralOptions(), new SynchronizeWithCentralOptions());
                Assert.True(local.GetFileDetails_WorksharedDetails().AllLocalChangesSavedToCentral);
                Assert.True(local.HasAllChangesFromCentral());
                Assert.False(other.HasAllChangesFromCentral());
            }
            finally
            {
                local.Close(false);
                other.Close(false);
            }
        }
    }
}
