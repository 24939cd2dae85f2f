/*
 * Treats the document's view filters (ParameterFilterElement) as one leaf group of property items,
 * and hands cleanup, mapping and duplicate scanning to the generic leaf-type base with the
 * ViewFilter property type. Mapping splits the incoming items into rename candidates and the rest,
 * processes the rename candidates first, and merges both results. Filters are looked up by name
 * through ElementStore.GetAllViewFilters, either by exact match or case-insensitively with a count
 * of how many names matched.
 */
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using System.Windows;
using Soap.NewDocLoader.Explorer;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// A group item for view filters, built on the leaf-type base for ParameterFilterElement, whose
    /// static helpers all pass PropertyType.ViewFilter to the shared base routines.
    /// </summary>
    public class SoapViewFilterGroupItem : SoapLeafTypeItemBase<ParameterFilterElement>, IConcretePropertyTypeGroupItem
    {
        public SoapViewFilterGroupItem(PropertyExplorerContext context)
            : base()
        {
            Context = context;

            // PropertyType must be assigned before AcquireImageAndName runs, because the caption
            // is derived from it.
            this.PropertyType = MelreNix.Model.PropertyType.ViewFilter;
            AcquireImageAndName();
        }

        public override void AcquireImageAndName()
        {
            // A relative pack URI that points at an image resource compiled into the Guardian
            // assembly.
            Image = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Guardian;component/Resources/ViewFilter16.png", UriKind.Relative));
            Caption = GetTopNodeCaptionByPropertyType(PropertyType, false);
        }

        public static IList<ElementId> GetElementIdsForCleanup(IEnumerable<IPropertyItem> entities, ProcessingResult processingResult)
        {
            return SoapLeafTypeItemBase<ParameterFilterElement>.GetElementIdsForCleanup(entities, processingResult, MelreNix.Model.PropertyType.ViewFilter);
        }

        public static PropertyItemProcessingDetails ProcessMapping(IEnumerable<IPropertyItem> entitiesToProcess,
                                                                   PropertyProcessingContext processingContext,
                                                                   Document document,
                                                                   bool isMainDocument,
                                                                   bool incomingOnly)
        {
            // An item whose MappingContainer is null, or which is itself null, is not a rename
            // candidate and ends up here. Except returns distinct elements, so duplicate items in
            // this group collapse to one.
            var nonRenameEntities = entitiesToProcess.Except(entitiesToProcess.Where(x => x?.MappingContainer?.IsRenameCandidate == true));

            var renameCandidates = entitiesToProcess.Where(x => x?.MappingContainer?.IsRenameCandidate == true);

            // Rename candidates go through the same leaf-type routine as the other items, but in a
            // separate pass that runs first. Their details come first in the combined result.
            var renameDetails = ProcessMappingForEntityList(renameCandidates, processingContext, document, isMainDocument, incomingOnly);

            var nonRenameDetails = ProcessMappingForEntityList(nonRenameEntities, processingContext, document, isMainDocument, incomingOnly);

            return PropertyItemProcessingDetails.Combine(renameDetails, nonRenameDetails);
        }

        private static PropertyItemProcessingDetails ProcessMappingForEntityList(IEnumerable<IPropertyItem> allViewFilterEntities,
                                                                                 PropertyProcessingContext processingContext,
                                                                                 Document document,
                                                                                 bool isMainDocument,
                                                                                 bool incomingOnly)
        {
            return SoapLeafTypeItemBase<ParameterFilterElement>.ProcessSuppliedMappingForLeafType(MelreNix.Model.PropertyType.ViewFilter,
                                                                            allViewFilterEntities,
                                                                            processingContext,
                                                                            document,
                                                                            isMainDocument,
                                                                            incomingOnly);
        }

        /// <summary>
        /// Returns the names of every view filter in the selected item's document except the
        /// selected filter itself. A filter therefore never counts as clashing with its own current
        /// name.
        /// </summary>
        public static List<string> GetTakenViewFilterNames(IPropertyItem selectedElement, DocumentEntityManagerBase documentEntityManager)
        {
            return ElementStore.GetAllViewFilters(documentEntityManager.DocumentWrapper.GetRevitDocument(), true, documentEntityManager, false)
                .Where(x => selectedElement.UPI.ElementIdWrapper.ElementId != x.Id)
                .Select(x => x.Name).ToList();
        }

        public static ParameterFilterElement GetMatchingViewFilterTypeFromDocument(Document document, bool isMainDocumnet, PropertyIdentifier propertyIdentifier,
                                                                                    bool ignoreCase, out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager,
                                                                                    bool inScopeOnly)
        {
            // The out value is zeroed first, so it stays 0 when the identifier is null or when the
            // case-sensitive branch is taken.
            numberOfMatchForIgnoreCase = 0;

            if (propertyIdentifier != null)
            {
                if (ignoreCase)
                {
                    // Example: with filters "Walls" and "WALLS" and the name "walls", the count is
                    // 2 and there is no exact match. The first case-insensitive match in
                    // enumeration order is returned. For the name "WALLS", the exact match "WALLS"
                    // is returned.
                    var temp = ElementStore.GetAllViewFilters(document, isMainDocumnet, documentEntityManager, inScopeOnly).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.CurrentCultureIgnoreCase));
                    numberOfMatchForIgnoreCase = temp.Count();
                    return temp.FirstOrDefault(x => string.Equals(x.Name, propertyIdentifier.ItemName)) ??
                            temp.FirstOrDefault(x => string.Equals(x.Name, propertyIdentifier.ItemName, StringComparison.CurrentCultureIgnoreCase));
                }
                else
                    return ElementStore.GetAllViewFilters(document, isMainDocumnet, documentEntityManager, inScopeOnly).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName)).FirstOrDefault();
            }

            // A null identifier gives no match.
            return null;
        }

        protected override ParameterFilterElement GetMatchingElementFromDocument(Document document, bool isMainDocumnet, Soap.Models.PropertyIdentifier propertyIdentifier,
                                                                                 bool isForDestination, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            // Uses case-sensitive matching only, so the match count is discarded.
            return GetMatchingViewFilterTypeFromDocument(document, isMainDocumnet, propertyIdentifier, false, out _, documentEntityManager, inScopeOnly);
        }

        /// <summary>
        /// A lookup by name alone that treats the document as the main one, passes no entity
        /// manager and does not restrict to scope. A null or empty name returns null without
        /// querying.
        /// </summary>
        public static ParameterFilterElement GetMatchingElementFromDocument(Document document, string name)
        {
            if (!string.IsNullOrEmpty(name))
                return ElementStore.GetAllViewFilters(document, true, null, false).Cast<ParameterFilterElement>().Where(x => string.Equals(x.Name, name)).FirstOrDefault();

            return null;
        }

        public static Dictionary<IPropertyItem, List<object>> FindMatchingDuplicateViewFilter(Document document, DocumentEntityManagerBase documentEntityManager,
                                                                                                IEnumerable<IPropertyItem> interseptedEntities, bool incomingOnly,
                                                                                                ProgressViewHelper progressHelper,
                                                                                                Func<double, bool?> continueScanningCheckFunc = null)
        {
            // The view filters are read into a list once, and the shared duplicate scan runs over
            // that list. incomingOnly also serves as the scope flag of the lookup.
            return FindMatchingDuplicateLeafType(MelreNix.Model.PropertyType.ViewFilter, ElementStore.GetAllViewFilters(document, true, documentEntityManager, incomingOnly).ToList(),
                                                 documentEntityManager, interseptedEntities, incomingOnly, progressHelper, continueScanningCheckFunc);
        }

        /// <summary>
        /// No appearance asset ids are reported for view filters, so null is returned.
        /// </summary>
        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets() => null;

        /// <summary>
        /// Likewise, no structural or thermal asset ids are reported for this type.
        /// </summary>
        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets() => null;
    }
}
