using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// Lets a Revit document be passed where an IDocumentWrapper is expected.
    /// </summary>
    public class RevitDocumentWrapper : IDocumentWrapper
    {
        public Autodesk.Revit.DB.Document RevitDocument { get; set; }

        public RevitDocumentWrapper(Autodesk.Revit.DB.Document revitDocument)
        {
            RevitDocument = revitDocument;
        }

        public object GetDocumentObject()
        {
            return RevitDocument;
        }

        public Autodesk.Revit.DB.Document GetRevitDocument()
        {
            return RevitDocument;
        }

        /// <summary>
        /// Always returns null: a Revit document has no cloud document.
        /// </summary>
        public CloudDocument GetCloudDocument()
        {
            return null;
        }
    }
}
