using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.Processor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Line styles: the subcategories of the Lines category, so their mappings are processed as
    /// subcategories.
    /// </summary>
    public class SoapLineStyleGroupItem
    {
        public static PropertyItemProcessingDetails ProcessMapping(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext,
            Document document, bool runAll, bool enableUnMappingProcessing)
        {
            return SoapSubcategoriesGroupItem.ProcessMapping(entitiesToProcess, processingContext, document, runAll, enableUnMappingProcessing);
        }

        public static IEnumerable<Category> GetMatchingLineStylesFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
            out int numberOfMatchForIgnoreCase)
        {
            numberOfMatchForIgnoreCase = 0;
            if (propertyIdentifier == null)
            {
                return null;
            }

            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.Ordinal;
            var matchingList = ElementStore.GetAllLineStyles(document, isMainDocument).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName, comparison)).ToList();
            numberOfMatchForIgnoreCase = ignoreCase ? matchingList.Count : 0;
            return matchingList;
        }
    }
}
