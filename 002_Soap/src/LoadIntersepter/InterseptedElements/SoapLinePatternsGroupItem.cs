using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Line patterns: their mappings applied to a document, their lookup by name and their
    /// duplicates. Processing is that of the leaf types (replace by the destination, rename, or
    /// delete).
    /// </summary>
    public class SoapLinePatternsGroupItem
    {
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            return SoapLeafTypeItemBase<LinePatternElement>.GetElementIdsForCleanup(entitiesToProcess, processingResult, MelreNix.Model.PropertyType.LinePattern);
        }

        public static PropertyItemProcessingDetails ProcessMappingNEW(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext,
            Document document, bool runAll, bool enableUnMappingProcessing)
        {
            return SoapLeafTypeItemBase<LinePatternElement>.ProcessSuppliedMappingForLeafType(MelreNix.Model.PropertyType.LinePattern, entitiesToProcess, processingContext,
                document, runAll, enableUnMappingProcessing);
        }

        public static List<string> GetTakenLinePatternNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            return ElementStore.GetAllLinePatterns(documentEntityManager.DocumentWrapper.GetRevitDocument(), true, documentEntityManager, false)
                .Where(x => selectedElement.UPI.ElementIdWrapper.ElementId != x.Id).Select(x => x.Name).ToList();
        }

        public static IEnumerable<LinePatternElement> GetMatchingLinePatternsFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
            out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager = null, bool inScopeOnly = false)
        {
            numberOfMatchForIgnoreCase = 0;
            if (propertyIdentifier == null)
            {
                return null;
            }

            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.Ordinal;
            var matchingList = ElementStore.GetAllLinePatterns(document, isMainDocument, documentEntityManager, inScopeOnly)
                .Where(x => string.Equals(x.Name, propertyIdentifier.ItemName, comparison)).ToList();
            numberOfMatchForIgnoreCase = ignoreCase ? matchingList.Count : 0;
            return matchingList;
        }

        public static LinePatternElement GetMatchingLinePatternFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
            out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            var matchingList = GetMatchingLinePatternsFromDocument(document, isMainDocument, propertyIdentifier, ignoreCase, out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
            return matchingList == null ? null : RevitUtils.GetItemWithSuperiorName(x => x.Name, matchingList);
        }

        public static Element GetMatchingElementFromDocument(Document document, string name)
        {
            return string.IsNullOrEmpty(name) ? null : ElementStore.GetAllLinePatterns(document).FirstOrDefault(x => x.Name == name);
        }

        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateLinePatterns(Document document, DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IPropertyItem> interseptedEntities, ProgressViewHelper progressHelper, Func<double, bool?> continueScanningCheckFunc = null)
        {
            return SoapLeafTypeItemBase<LinePatternElement>.FindMatchingDuplicateLeafType(MelreNix.Model.PropertyType.LinePattern, ElementStore.GetAllLinePatterns(document, true, documentEntityManager, false).ToList(),
                documentEntityManager, interseptedEntities, false, progressHelper, continueScanningCheckFunc);
        }
    }
}
