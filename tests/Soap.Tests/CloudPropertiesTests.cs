using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Newtonsoft.Json.Linq;
using Soap.CloudProperties;
using Soap.CloudProperties.Models;
using Soap.Models;
using Soap.Mapping;
using Xunit;

namespace Soap.Tests
{
    // The Cloud button's lists below their windows: the list view models name WPF types in their
    // constructors, and the property items the cloud entity manager makes of the records hold an
    // ImageSource field, so neither loads on Mono. What runs here is the page a list asks for
    // (GetPagedData) coming back from the back end through the client, and a system family kind as the
    // company properties window asks for it, read into its cloud document.
    public class CloudPropertiesTests : LoopbackTests
    {
        [Fact]
        public async Task TheFillPatternListsFirstPageComesFromTheBackEnd()
        {
            var loopback = Connect();
            loopback.Answers["GetCloudFillPatternsPaged"] = _ => "{\"TotalRecordCount\":2,\"DataList\":[" +
                "{\"CloudPropertyGuid\":\"fp-1\",\"PropertyType\":104,\"PropertyBasicInfo\":{\"PropertyName\":\"Brick\"},\"FillPatternDetails\":{}}," +
                "{\"CloudPropertyGuid\":\"fp-2\",\"PropertyType\":104,\"PropertyBasicInfo\":{\"PropertyName\":\"Tile\"},\"FillPatternDetails\":{}}]}";

            var page = await MelreNixAppHelper.Instance.GetCloudFillPatternsPagedAsync(false, true, false, false, true, true, true, true,
                null, null, null, 0, CloudPropertyOperations.FIRST_PAGE_SIZE, CancellationToken.None, "-");

            Assert.Equal(new[] { "Brick", "Tile" }, page.GetDataList().Select(x => x.PropertyBasicInfo.PropertyName));
            Assert.Equal(CloudPropertyOperations.FIRST_PAGE_SIZE, (int)JObject.Parse(loopback.BodyOf("GetCloudFillPatternsPaged"))["Top"]);
        }

        [Fact]
        public async Task ASystemFamilyTypeUploadedIsFoundByTheRequestForItsKind()
        {
            var loopback = Connect();
            // SystemFamilyTypeHelper uploads a system family type as PropertyType.SystemFamilyType (its parameters,
            // GuardianParameters, don't load on Mono); the back end answers a request for that property type with it.
            var uploadedAs = (int)PropertyType.SystemFamilyType;
            loopback.Answers["GetCloudPropertiesForSystemFamilyKind"] = _ => loopback.Requests.Last().Request.RequestUri.Query.Contains("propertyType=" + uploadedAs + "&")
                ? "[{\"CloudPropertyGuid\":\"sft-1\",\"PropertyType\":" + uploadedAs + ",\"PropertyBasicInfo\":{\"PropertyName\":\"Arrow 30\"}}]" : "[]";

            // As the company properties window asks for a system family kind.
            var found = await MelreNixAppHelper.Instance.GetCloudPropertiesForSystemFamilyKindAsync((int)PropertyType.SystemFamily, (int)GuardianPropertyKinds.SystemFamilyType_Arrowhead, "-");

            Assert.Equal("Arrow 30", new CloudDocument(found.ToList(), null).GetAllSystemFamilyTypes().Single().PropertyBasicInfo.PropertyName);
        }

        [Fact]
        public void ABuiltInLineStyleFromTheCloudTakesTheDocumentsLabel()
        {
            // As the list does for the line styles it fetched, before it shows them.
            var lineStyle = new CloudProperty { PropertyBasicInfo = new PropertyBasicInfo { PropertyName = "<Lines>" }, LineStyleDetails = new LineStylePropertyDetails { BuiltInCategoryId = (long)BuiltInCategory.OST_Lines } };

            LineStylesAdapter.UpdateBuiltInLineStyleNames(new Document(null, "project"), new[] { lineStyle });

            Assert.Equal(LabelUtils.GetLabelFor(BuiltInCategory.OST_Lines), lineStyle.PropertyBasicInfo.PropertyName);
        }
    }
}
