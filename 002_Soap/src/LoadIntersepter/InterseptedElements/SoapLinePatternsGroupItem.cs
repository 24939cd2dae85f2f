using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// The line patterns of a document: their mappings applied to it, their lookup by name and
    /// their duplicates. Processing is that of the leaf types (replace by the destination, rename,
    /// or delete); the group's own work goes through its line pattern behavior.
    /// </summary>
    public class SoapLinePatternsGroupItem : SoapLeafTypeItemBase<LinePatternElement>, IConcretePropertyTypeGroupItem
    {
        private ILinePatternGroupItemBehavior _behavior;
        private ILinePatternGroupItemBehavior Behavior => _behavior ??= new LinePatternGroupItemBehavior(this);

        public SoapLinePatternsGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.LinePattern;
            AcquireImageAndName();
        }

        public override void AcquireImageAndName() => Behavior.AcquireImageAndName();

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true) => Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult) => Behavior.GetElementIdsForCleanup(processingResult);

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems) =>
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);

        protected override LinePatternElement GetMatchingElementFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool isForDestination,
            DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            return GetMatchingLinePatternFromDocument(document, isMainDocument, propertyIdentifier, false, out _, documentEntityManager, inScopeOnly);
        }

        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            return GetElementIdsForCleanup(entitiesToProcess, processingResult, MelreNix.Model.PropertyType.LinePattern);
        }

        public static PropertyItemProcessingDetails ProcessMappingNEW(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext,
            Document document, bool runAll, bool enableUnMappingProcessing)
        {
            return ProcessSuppliedMappingForLeafType(MelreNix.Model.PropertyType.LinePattern, entitiesToProcess, processingContext,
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
            return FindMatchingDuplicateLeafType(MelreNix.Model.PropertyType.LinePattern, ElementStore.GetAllLinePatterns(document, true, documentEntityManager, false).ToList(),
                documentEntityManager, interseptedEntities, false, progressHelper, continueScanningCheckFunc);
        }
    }
}
