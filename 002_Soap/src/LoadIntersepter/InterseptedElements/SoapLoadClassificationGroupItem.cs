/*
 * Wraps Revit electrical load classifications as one leaf-type property group, which finds them by
 * name and hands mapping, cleanup and duplicate scanning to the shared leaf-type helpers of the
 * base class. Each of those helpers is passed PropertyType.LoadClassification, so they work only
 * on this kind of element. Name lookups all go through ElementStore.GetAllLoadClassifications, and
 * the overloads differ only in case sensitivity and scope filtering. The constructor must set
 * PropertyType before AcquireImageAndName runs, because the caption is derived from it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Soap.LoadIntersepter.InterseptedElements
{
    public class SoapLoadClassificationGroupItem : SoapLeafTypeItemBase<ElectricalLoadClassification>, IConcretePropertyTypeGroupItem
    {
        public SoapLoadClassificationGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.LoadClassification;
            // Called last so the caption lookup sees the LoadClassification property type set just
            // above.
            AcquireImageAndName();
        }

        /// <summary>
        /// This method populates the image and captions for the items based on their property type
        /// </summary>
        public override void AcquireImageAndName()
        {
            // A relative pack URI into the Guardian assembly's Resources folder; the icon loads
            // only if that resource exists there.
            Image = new BitmapImage(new Uri("/Guardian;component/Resources/LoadClassification16.png", UriKind.Relative));
            Caption = GetTopNodeCaptionByPropertyType(PropertyType, false);
        }

        /// <summary>
        /// This method collects load classification elements identified by the interceptor for removal after mapping.
        /// </summary>        
        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entities, ProcessingResult processingResult)
        {
            // The shared base routine does the work; this overload only fixes the property type.
            return GetElementIdsForCleanup(entities, processingResult, MelreNix.Model.PropertyType.LoadClassification);
        }

        /// <summary>
        /// Returns the matching load classification element from the supplied document
        /// </summary>
        /// <param name="document">Revit Document</param>
        /// <param name="isMainDocumnet">whether it is a main (or incoming) document</param>
        /// <param name="name">name to match</param>
        public static ElectricalLoadClassification GetMatchingElementFromDocument(Document document, bool isMainDocumnet, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // Uses a case-sensitive match with no entity manager and no scope filter, and
                // returns the first element whose name matches. For example, "Lighting" does not
                // match "LIGHTING".
                return ElementStore.GetAllLoadClassifications(document, isMainDocumnet, null, false).Where(x => string.Equals(x.Name, name)).FirstOrDefault();
            }

            // A null or empty name returns null without querying the document.
            return null;
        }

        protected override ElectricalLoadClassification GetMatchingElementFromDocument(Document document, bool isMainDocumnet, PropertyIdentifier propertyIdentifier, bool isForDestination, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            // Only ItemName from the identifier is used; the destination, entity-manager and scope
            // arguments are not passed on here.
            return GetMatchingElementFromDocument(document, isMainDocumnet, propertyIdentifier.ItemName);
        }

        public static ElectricalLoadClassification GetMatchingLoadClassificationFromDocument(Document document, bool isMainDocumnet, PropertyIdentifier propertyIdentifier, bool ignoreCase, out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            // The out value is set before the null check, so callers get 0 when the identifier is
            // null.
            numberOfMatchForIgnoreCase = 0;
            if (propertyIdentifier != null)
            {
                var matchingLoadClasses = GetMatchingLoadClassificationsFromDocument(document, isMainDocumnet, propertyIdentifier, ignoreCase, documentEntityManager, inScopeOnly);

                // Count and FirstOrDefault each run the lazy query once. For example, "Power" and
                // "POWER" with ignoreCase true give a count of 2, and the first of them is
                // returned.
                numberOfMatchForIgnoreCase = matchingLoadClasses.Count();
                return matchingLoadClasses.FirstOrDefault();
            }

            return null;
        }

        public static IEnumerable<ElectricalLoadClassification> GetMatchingLoadClassificationsFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            if (propertyIdentifier != null)
            {
                if (ignoreCase)
                {
                    // OrdinalIgnoreCase compares the names character by character without culture
                    // rules.
                    return ElementStore.GetAllLoadClassifications(document, isMainDocument, documentEntityManager, inScopeOnly).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.OrdinalIgnoreCase));
                }
                return ElementStore.GetAllLoadClassifications(document, isMainDocument, documentEntityManager, inScopeOnly).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName));
            }

            // A null identifier yields null rather than an empty sequence, so callers must check
            // for it before enumerating.
            return null;
        }

        /// <summary>
        /// Processes the load classification mapping
        /// </summary>
        /// <param name="incomingOnly"> For Sync, incomingOnly will be true as we need to create the load classification in the analyzed document</param>
        public static PropertyItemProcessingDetails ProcessMapping(
            IEnumerable<IPropertyItem> entitiesToProcess,
            PropertyProcessingContext processingContext,
            Document document,
            bool runAll,
            bool enableUnMappingProcessing
            )
        {
            return ProcessSuppliedMappingForLeafType(MelreNix.Model.PropertyType.LoadClassification, entitiesToProcess, processingContext, document, runAll, enableUnMappingProcessing);
        }

        public static List<string> GetTakenLoadClassificationNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            // Lists the names of the main document's classifications with no scope filter, leaving
            // out the element whose id equals the selected item's, so the selected item's own name
            // is not counted as taken.
            return ElementStore.GetAllLoadClassifications(documentEntityManager.DocumentWrapper.GetRevitDocument(), isMainDocument: true, documentEntityManager, false).Where(x => selectedElement.UPI.ElementIdWrapper.ElementId != x.Id).Select(x => x.Name).ToList();
        }

        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateLoadClassification(Document document, DocumentEntityManagerBase documentEntityManager, IEnumerable<IPropertyItem> interseptedEntities, bool incomingOnly, ProgressViewHelper progressHelper,
            Func<double, bool?> continueScanningCheckFunc = null)
        {
            // The incomingOnly flag is passed as the scope filter of the candidate query. ToList
            // builds the candidate list once before it is handed to the shared duplicate scan.
            return FindMatchingDuplicateLeafType(MelreNix.Model.PropertyType.LoadClassification, ElementStore.GetAllLoadClassifications(document, true, documentEntityManager, incomingOnly).ToList(), documentEntityManager, interseptedEntities, incomingOnly, progressHelper, continueScanningCheckFunc);
        }
    }
}
