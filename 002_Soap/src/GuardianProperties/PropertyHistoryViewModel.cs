using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// View model of PropertyHistoryView: the changesets of one property, newest first. A project
    /// property comes with its Revit document, a company property with the company properties.
    /// </summary>
    public class PropertyHistoryViewModel : ViewModelBase
    {
        public PropertyHistoryViewModel(string projectCookie, Document revitDocument, CloudDocumentLazyLoad cloudDocument,
            IPropertyItem propertyItem, IAssociatedWindow associatedWindow)
        {
            ProjectCookie = projectCookie;
            RevitDocument = revitDocument;
            CloudDocument = cloudDocument;
            PropertyItem = propertyItem;
            AssociatedWindow = associatedWindow;
        }

        public string ProjectCookie { get; }
        public Document RevitDocument { get; }
        public CloudDocumentLazyLoad CloudDocument { get; }
        public IPropertyItem PropertyItem { get; }
        public string Title => PropertyItem?.Name;

        public List<IChangeset> Changesets =>
            PropertyItem?.ElementChangesets?.OrderByDescending(x => x?.ChangeDateLocalTime).ToList() ?? new List<IChangeset>();
    }
}
