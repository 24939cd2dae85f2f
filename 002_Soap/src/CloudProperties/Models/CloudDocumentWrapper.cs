/*
 * Wraps a CloudDocument behind IDocumentWrapper; GetRevitDocument returns null because there is no
 * Revit document.
 */
using Soap.GuardianPropertyContract;


namespace Soap.CloudProperties.Models
{
    public class CloudDocumentWrapper : IDocumentWrapper
    {
        public CloudDocument CloudDocument { get; set; }

        public CloudDocumentWrapper(CloudDocument cloudDocument)
        {
            CloudDocument = cloudDocument;
        }

        /// <summary>
        /// Returns the same instance as GetCloudDocument, typed as object.
        /// </summary>
        public object GetDocumentObject()
        {
            return CloudDocument;
        }

        public Autodesk.Revit.DB.Document GetRevitDocument()
        {
            // Revit document access is not applicable for cloud documents
            return null;
        }

        public CloudDocument GetCloudDocument()
        {
            return CloudDocument;
        }
    }

}
