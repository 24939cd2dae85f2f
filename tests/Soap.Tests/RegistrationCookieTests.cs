using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Xunit;

namespace Soap.Tests
{
    // The document cookie: a family (no Project Information) keeps it in the company's DataStorage element, and
    // each cookie write opens its own transaction where the caller holds only a transaction group.
    public class RegistrationCookieTests : LoopbackTests
    {
        [Fact]
        public void AFamilyIsRegisteredAndItsCookieReadBack()
        {
            var loopback = Connect();
            loopback.Answers["RegisterNewDocument4"] = _ => "{\"ProjectCookieGuid\":\"cookie-1\",\"ProjectName\":\"Door\"}";
            var family = new Document(title: "Door") { IsFamilyDocument = true };
            SessionLightCacheSync.Instance.BasicCache = new BasicCacheData();

            Assert.True(MappingHelper.AttemptEditingCandidateElementForWorkshared(family));
            SoapApplication.RegisterAsANewProject(new WorkspaceInfo { WorkspaceGuid = "ws-1" }, family, new RegistrationSettings(),
                DocumentInformation.Create(family), false, "-", false, true);

            var cookie = MappingHelper.GetSoapDocumentCookie(family);
            Assert.False(string.IsNullOrEmpty(cookie));
            Assert.Contains("Door", loopback.BodyOf("RegisterNewDocument4"));
            Assert.Equal(cookie, DataStorageRegistrationHelper.GetCompanySpecificDataStorageRegistrationInfo(family, "company-1").ProjectGuid);
        }

        [Fact]
        public void ACookieWriteOutsideATransactionIsRefusedAndTheReactivationStillWritesIt()
        {
            Connect();
            var document = new Document(title: "Tower");
            document.ProjectInformation = new Autodesk.Revit.DB.ProjectInfo(document);

            using (var group = new TransactionGroup(document))
            {
                group.Start();
                Assert.Throws<ModificationOutsideTransactionException>(() => MappingHelper.ResetMultiCookieJson(document, "{}"));
                Assert.Equal("cookie-1", document.SetOrGenerateSoapDocumentCookie(true, "cookie-1"));
                group.Assimilate();
            }

            Assert.Equal("cookie-1", document.GetSoapDocumentCookie(activeOnly: true));
            Assert.False(document.IsModifiable);
        }

        [Fact]
        public void ACloudModelWhoseCookieTheServerDoesNotKnowIsValidatedWithoutAThrow()
        {
            // Every answer is null: the server knows no project for the model's cookie.
            Connect();
            var document = new Document(title: "Tower") { IsModelInCloud = true, CloudModelPath = new ModelPath("Autodesk Docs://Tower.rvt", Guid.NewGuid(), Guid.NewGuid()) };
            document.ProjectInformation = new Autodesk.Revit.DB.ProjectInfo(document);
            using (var transaction = new Transaction(document))
            {
                transaction.Start();
                document.SetOrGenerateSoapDocumentCookie(true, "cookie-unknown");
                transaction.Commit();
            }
            SessionLightCacheSync.Instance.BasicCache = new BasicCacheData();

            SoapApplication.ValidateDocumentCookie(document, true, autoGroupCloudProject: true);
        }
    }
}
