using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// The materials of a document: their mappings applied to it, their lookup by name and their
    /// duplicates. Processing is that of the leaf types (replace by the destination, rename, or
    /// delete).
    /// </summary>
    public class SoapMaterialsGroupItem : SoapLeafTypeItemBase<Material>, IConcretePropertyTypeGroupItem
    {
        public SoapMaterialsGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.Material;
            AcquireImageAndName();
        }

        public override void AcquireImageAndName()
        {
            Image = new BitmapImage(new Uri("/Guardian;component/Resources/Materials16.png", UriKind.Relative));
            Caption = GetTopNodeCaptionByPropertyType(PropertyType, false);
        }

        protected override Material GetMatchingElementFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool isForDestination,
            DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            return GetMatchingMaterialFromDocument(document, isMainDocument, propertyIdentifier, false, out _, documentEntityManager, inScopeOnly);
        }

        private static IEnumerable<Material> GetAllMaterials(Document document, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            if (inScopeOnly && documentEntityManager != null)
            {
                return documentEntityManager.GetElement_InscopeElementOrCategories<Material>(MelreNix.Model.PropertyType.Material);
            }

            return document == null ? Enumerable.Empty<Material>() : new FilteredElementCollector(document).OfClass(typeof(Material)).OfType<Material>().ToList();
        }

        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entitiesToProcess, ProcessingResult processingResult)
        {
            return GetElementIdsForCleanup(entitiesToProcess, processingResult, MelreNix.Model.PropertyType.Material);
        }

        public static PropertyItemProcessingDetails ProcessMapping(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext,
            Document document, bool runAll, bool enableUnMappingProcessing)
        {
            return ProcessSuppliedMappingForLeafType(MelreNix.Model.PropertyType.Material, entitiesToProcess, processingContext,
                document, runAll, enableUnMappingProcessing);
        }

        public static List<string> GetTakenMaterialNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            return GetAllMaterials(documentEntityManager.DocumentWrapper.GetRevitDocument(), documentEntityManager, false)
                .Where(x => selectedElement.UPI.ElementIdWrapper.ElementId != x.Id).Select(x => x.Name).ToList();
        }

        public static IEnumerable<Material> GetMatchingMaterialsFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
            DocumentEntityManagerBase documentEntityManager, bool inScopeOnly = false)
        {
            if (propertyIdentifier == null)
            {
                return null;
            }

            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.Ordinal;
            return GetAllMaterials(document, documentEntityManager, inScopeOnly).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName, comparison)).ToList();
        }

        public static Material GetMatchingMaterialFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
            out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            var matchingList = GetMatchingMaterialsFromDocument(document, isMainDocument, propertyIdentifier, ignoreCase, documentEntityManager, inScopeOnly);
            numberOfMatchForIgnoreCase = ignoreCase ? matchingList?.Count() ?? 0 : 0;
            return matchingList == null ? null : RevitUtils.GetItemWithSuperiorName(x => x.Name, matchingList);
        }

        /// <summary>
        /// The material of the identifier's name; when there is none, the material of the name the
        /// fallback mapping gives it (counted in changedByIntersepter), and with fallBackOnRenamed a
        /// match ignoring case.
        /// </summary>
        public static Material GetMatchingMaterialFromDocument(Document document, bool isMainDocument, PropertyIdentifierWithItemElementId piWithId, bool interseptNewlyCreated,
            out int changedByIntersepter, IDictionary<string, string> fallbackMappingDic, bool fallBackOnRenamed)
        {
            changedByIntersepter = 0;
            var material = GetMatchingMaterialFromDocument(document, isMainDocument, piWithId, false, out _, null, false);
            if (material == null && piWithId?.ItemName != null && fallbackMappingDic != null && fallbackMappingDic.TryGetValue(piWithId.ItemName, out var mappedName))
            {
                material = GetMatchingMaterialFromDocument(document, isMainDocument, new PropertyIdentifier { ItemName = mappedName }, false, out _, null, false);
                changedByIntersepter = material != null ? 1 : 0;
            }

            if (material == null && fallBackOnRenamed)
            {
                material = GetMatchingMaterialFromDocument(document, isMainDocument, piWithId, true, out _, null, false);
            }

            return material;
        }

        public static Element GetMatchingElementFromDocument(Document document, string name)
        {
            return string.IsNullOrEmpty(name) ? null : GetAllMaterials(document, null, false).FirstOrDefault(x => x.Name == name);
        }

        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateMaterials(Document document, DocumentEntityManagerBase documentEntityManager,
            IEnumerable<IPropertyItem> interseptedEntities, bool incomingOnly, ProgressViewHelper progressHelper, Func<double, bool?> continueScanningCheckFunc = null)
        {
            return FindMatchingDuplicateLeafType(MelreNix.Model.PropertyType.Material, GetAllMaterials(document, documentEntityManager, incomingOnly).ToList(),
                documentEntityManager, interseptedEntities, incomingOnly, progressHelper, continueScanningCheckFunc);
        }
    }
}
