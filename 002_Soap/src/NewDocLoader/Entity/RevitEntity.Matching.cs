/*
 * Matches a Revit-backed property entity against several things: document elements, the loader's
 * cached collections, change records, search text and mapping containers. Most methods switch on
 * PropertyType, and any type without a case gets null or false. ApplyMappingContainerToItem checks
 * a mapping before attaching it. For transitive mappings it calls GetOtherTakenNames and
 * GetMatchingElementFromDocument to test the destination name against the target document. When a
 * mapping is rejected for a hard-used item, CaptureMappingInfoInCaseOfHardUsed still records the
 * original values and sets AllowThisTime. getPreviewImageWide blocks on an asynchronous preview
 * fetch, caches the bitmap and raises a property refresh.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.Preview;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Soap.LoadIntersepter.InterseptedElements;

namespace Soap.NewDocLoader.Entity
{
    public partial class RevitEntity : SoapElementBase, IPropertyItem

    {
        /// <summary>
        /// Blocks the calling thread until the preview task completes. It then stores the bitmap in
        /// _previewImageWide and calls RefreshProperty with "PreviewImageWide" so anything bound to
        /// that property reads the new image.
        /// </summary>
        void getPreviewImageWide()
        {
            var dims = getPreviewImageWideDims();
            // The two values from getPreviewImageWideDims are passed in the same order as the
            // second and third arguments of GetPropertyPreviewImage.
            var cpTask = PropertyPreviewManager.GetPropertyPreviewImage(AsCloudProperty(), dims.Item1, dims.Item2) .ConfigureAwait(false);
            Bitmap preview = cpTask.GetAwaiter().GetResult();
            _previewImageWide = preview;
            RefreshProperty("PreviewImageWide");
        }

        public CloudProperty AsCloudProperty()
        {
            // Hands back the existing GuardianPropertyRepresentation rather than building a new
            // CloudProperty.
            return GuardianPropertyRepresentation;
        }

        /// <summary>
        /// Starts from UPI's identifier and overrides ItemName only when newItemName has visible
        /// characters. Null, "" or "   " keep the existing name.
        /// </summary>
        public PropertyIdentifier? CreatePropertyIdentifier(string? newItemName = null)
        {
            var pi = UPI.AsPropertyIdentifier();
            if (!string.IsNullOrWhiteSpace(newItemName)) { pi.ItemName = newItemName; }
            return pi;
        }

        /// <summary>
        /// Delegates the whole lookup to RevitDocumentEntityManager, always passing true as its
        /// second argument. numberOfMatchForIgnoreCase is whatever that manager reports.
        /// </summary>
        public virtual object? GetMatchingElementFromDocument(IDocumentWrapper? documentWrapper, PropertyIdentifier? propertyIdentifier, bool isForDestination, bool ignoreCase, out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase? documentEntityManager, bool inScopeOnly)
        {
            return RevitDocumentEntityManager.GetMatchingElementFromDocument(documentWrapper.GetRevitDocument(), true, propertyIdentifier, isForDestination, ignoreCase, out numberOfMatchForIgnoreCase, documentEntityManager, inScopeOnly);
        }

        /// <summary>
        /// Searches the loader's already collected RevitDEM lists, not the live document, and
        /// returns the first item whose identity is conceptually equal to propertyIdentifier under
        /// the given case rule. Only seven property types are searched; the rest return null.
        /// </summary>
        public virtual IPropertyItem? GetMatchingEntityFromDocumentLoader(PropertyIdentifier? propertyIdentifier, bool ignoreCase)
        {
            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.FillPattern:

                    // Comparing with == true makes an item whose identity yields no identifier
                    // count as a non-match instead of throwing.
                    return RevitDEM.FillPatterns_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                case MelreNix.Model.PropertyType.LineStyle:

                    return RevitDEM.LineStyle_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                case MelreNix.Model.PropertyType.LinePattern:

                    return RevitDEM.LinePatterns_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                case MelreNix.Model.PropertyType.Material:

                    return RevitDEM.Material_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                case MelreNix.Model.PropertyType.SystemFamily:

                    return RevitDEM.SystemFamilies_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                case MelreNix.Model.PropertyType.ProjectParameter:

                    return RevitDEM.ProjectParameter_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                case MelreNix.Model.PropertyType.SharedParameter:

                    return RevitDEM.SharedParameter_All.FirstOrDefault(x => ((IMappableItem)x).GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier!, ignoreCase) == true);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Queries the live Revit document for elements that share the identifier's name, boxing
        /// each result to object. Only fill patterns, line styles, line patterns and materials are
        /// handled; other types return null.
        /// </summary>
        public virtual List<object>? GetNamesakeElementsFromDocument(IDocumentWrapper? documentWrapper, PropertyIdentifier? propertyIdentifier)
        {
            var doc = documentWrapper.GetRevitDocument();
            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.FillPattern:

                    // The match count is discarded. Fill patterns also receive this entity's
                    // DocumentEntityManager and a false final flag, which the other lookups do not
                    // take.
                    return SoapFillPatternsGroupItem.GetMatchingFillPatternsFromDocument(doc, true, propertyIdentifier, true, out int fpnfimcCount, DocumentEntityManager, false).Select(x => (object)x).ToList() ;
                case MelreNix.Model.PropertyType.LineStyle:

                    return SoapLineStyleGroupItem.GetMatchingLineStylesFromDocument(doc, true, propertyIdentifier, true, out int lsnfimcCount).Select(x => (object)x).ToList() ;
                case MelreNix.Model.PropertyType.LinePattern:

                    return SoapLinePatternsGroupItem.GetMatchingLinePatternsFromDocument(doc, true, propertyIdentifier, true, out int lpredcCount).Select(x => (object)x).ToList() ;
                case MelreNix.Model.PropertyType.Material:

                    // The material lookup takes null in the last position instead of an out count.
                    return SoapMaterialsGroupItem.GetMatchingMaterialsFromDocument(doc, true, propertyIdentifier, true, null).Select(x => (object)x).ToList() ;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns names already used in the target document for this item's kind, as reported by
        /// the group item class for that type. ApplyMappingContainerToItem relies on this list when
        /// the destination name fails Revit name validation.
        /// </summary>
        public virtual List<string>? GetOtherTakenNames(DocumentEntityManagerBase? documentEntityManager)
        {
            var ile = (IPropertyItem)this;
            var doc = documentEntityManager.DocumentWrapper.GetRevitDocument();
            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.ExternalFamily:

                    return SoapExternalFamiliesGroupItem.GetTakenExternalFamilyNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.FillPattern:

                    return SoapFillPatternsGroupItem.GetTakenFillPatternNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.LineStyle:

                    // Line styles draw on the subcategory name list, the same one Subcategory uses
                    // below, since Revit line styles are subcategories.
                    return SoapSubcategoriesGroupItem.GetTakenSubcategoryNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.LinePattern:

                    return SoapLinePatternsGroupItem.GetTakenLinePatternNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.Material:

                    return SoapMaterialsGroupItem.GetTakenMaterialNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.Subcategory:

                    return SoapSubcategoriesGroupItem.GetTakenSubcategoryNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.SystemFamily:

                    return SoapSystemFamilyTypesGroupItem.GetTakenSystemTypeNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.ViewFilter:

                    return SoapViewFilterGroupItem.GetTakenViewFilterNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.LoadClassification:

                    return SoapLoadClassificationGroupItem.GetTakenLoadClassificationNames(ile, documentEntityManager!);
                case MelreNix.Model.PropertyType.ViewTemplate:

                    return SoapViewTemplateGroupItem.GetTakenViewTemplateNames(ile, documentEntityManager!);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only ChangeRecordV2 is understood. Any other IChangeRecord becomes null through the as
        /// cast, which ends up returning false because the identity is null.
        /// </summary>
        public bool MatchesWithChangeRecord(IChangeRecord cr)
        {
            return MatchesWithChangeRecord(cr as ChangeRecordV2);
        }

        /// <summary>
        /// A record that was mapped as a rename candidate is compared against its destination
        /// identity. Otherwise the element's own identity from the record is used. The element
        /// unique id and element id come from the record in both cases.
        /// </summary>
        public bool MatchesWithChangeRecord(Models.ChangeRecordV2 cr)
        {
            if (cr?.IsMappingProcessed == true && cr.MappingState?.DestinationPIInfo != null && cr?.MappingState?.WasRenameCandidate == true)
            {
                // GetDestinationPI receives the original ElementPIInfo and supplies the identity
                // the element has after the rename.
                return MatchesWithChangeRecord(cr.MappingState.GetDestinationPI(cr.ElementPIInfo), cr?.RevitElementUniqueId, cr?.RevitElementId);
            }
            else
            {
                return MatchesWithChangeRecord(cr?.ElementPIInfo, cr?.RevitElementUniqueId, cr?.RevitElementId);
            }
        }

        /// <summary>
        /// First checks that both sides have a property type and that the types agree. A LineStyle
        /// entity also accepts a record typed Subcategory. Only then does it compare identifiers
        /// per type. Any path that reaches a break falls through to false.
        /// </summary>
        private bool MatchesWithChangeRecord(PropertyIdentity elementPIInfo, string revitElementUniqueId, long? RevitElementId)
        {
            if (PropertyType != null && elementPIInfo?.PropertyType != null &&
                ((int?)PropertyType == elementPIInfo?.PropertyType ||
                (PropertyType == MelreNix.Model.PropertyType.LineStyle && elementPIInfo?.PropertyType == (int)MelreNix.Model.PropertyType.Subcategory)))
            {
                switch (PropertyType)
                {
                    case MelreNix.Model.PropertyType.SharedParameter:
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewTemplate:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.LoadClassification:
                    case MelreNix.Model.PropertyType.ProjectParameter:
                        // These types match on Revit UniqueId alone; names are not compared.
                        return revitElementUniqueId == UPI?.UniqueId;

                    case MelreNix.Model.PropertyType.ExternalFamily:

                        if (!ReflectionUtils.Is(UPI.Type, typeof(FamilySymbol)))
                        {
                            return revitElementUniqueId == UPI?.UniqueId;
                        }
                        else
                        {
                            return revitElementUniqueId == UPI?.UniqueId;
                        }
                    // Only system family entries whose UPI type is an ElementType can match. Other
                    // system family entries break out and return false.
                    case MelreNix.Model.PropertyType.SystemFamily:

                        //SystemFamilyTypes
                        if (ReflectionUtils.Is(UPI.Type, typeof(ElementType)))
                        {
                            return revitElementUniqueId == UPI?.UniqueId;
                        }

                        break;
                    case MelreNix.Model.PropertyType.Subcategory:
                    case MelreNix.Model.PropertyType.LineStyle:

                        // Subcategories backed by an Element match on UniqueId. Those backed by a
                        // Category have no such id and are matched on the integer element id
                        // instead.
                        if (ReflectionUtils.Is(UPI.Type, typeof(Element)))
                        {
                            return revitElementUniqueId == UPI.UniqueId;
                        }
                        else
                        {
                            if (ReflectionUtils.Is(UPI.Type, typeof(Category)))
                            {
                                // A missing element id becomes -1, so a null RevitElementId
                                // matches only an entity whose ElementIdInt is -1.
                                return (RevitElementId ?? -1) == UPI.ElementIdWrapper.ElementIdInt;
                            }
                        }

                        break;
                    default:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive substring search over this entity's name. An empty or null searchText,
        /// or a null PropertyType, returns false. searchText is lowercased once, and each candidate
        /// name is lowercased before Contains.
        /// </summary>
        public bool SearchInPropertyName(string searchText, bool keepEmptyPropertyItemParents = true)
        {
            if (PropertyType != null && !string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.ToLower();

                switch (PropertyType)
                {
                    case MelreNix.Model.PropertyType.SharedParameter:
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewTemplate:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.LoadClassification:
                    case MelreNix.Model.PropertyType.ProjectParameter:

                        // These simple types are matched against the displayed Caption only.
                        return Caption?.ToLower()?.Contains(searchText) == true;

                    case MelreNix.Model.PropertyType.ExternalFamily:

                        // A family symbol matches if its own name or its parent name contains the
                        // text. For example, "door" matches a symbol "Single 900" whose parent is
                        // "Door-Single".
                        if (UPI.IsFamilySymbol)
                        {
                            if (UPI.Name?.ToLower()?.Contains(searchText) != true)
                            {
                                return UPI?.ParentName?.ToLower()?.Contains(searchText) == true;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // For entries that are not symbols, keepEmptyPropertyItemParents makes
                            // any UPI typed as Family pass whatever the text is. Without that flag
                            // they use the same name-or-parent test as symbols.
                            if (keepEmptyPropertyItemParents)
                            {
                                return ReflectionUtils.Is(UPI?.Type, typeof(Family));
                            }
                            else
                            {
                                if (UPI?.Name?.ToLower()?.Contains(searchText) != true)
                                {
                                    return UPI?.ParentName?.ToLower()?.Contains(searchText) == true;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                        }
                    case MelreNix.Model.PropertyType.SystemFamily:

                        //SystemFamilyTypes
                        if (ReflectionUtils.Is(UPI.Type, typeof(ElementType)))
                        {
                            if (UPI?.Name?.ToLower()?.Contains(searchText) != true)
                            {
                                return UPI.ParentName?.ToLower()?.Contains(searchText) == true;
                            }
                            else
                            {
                                return true;
                            }
                        }

                        break;
                    case MelreNix.Model.PropertyType.Subcategory:
                    case MelreNix.Model.PropertyType.LineStyle:

                        // A top-level category, with no ParentCategoryId, that has any
                        // dependencies passes regardless of the text. Categories without
                        // dependencies and all child subcategories go on to the name and
                        // parent-name checks.
                        if (UPI.ParentCategoryId == null)
                        {

                            //step 1 filter everything that has a parent (filter out the parent category items that dont have a match here)
                            if (Dependencies?.Any() == true)
                            {
                                return true;
                            }
                        }
                        if (UPI?.Name?.ToLower()?.Contains(searchText) == true)
                        {
                            return true;
                        }
                        else
                        {
                            if (UPI?.ParentName?.ToLower().Contains(searchText) == true)
                            {
                                return true;
                            }
                        }

                        break;
                    default:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true and attaches the container only when MappingHelper accepts it and, for
        /// transitive mappings, the destination checks pass. A rejected mapping returns false, and
        /// a hard-used item has its mapping info captured anyway.
        /// </summary>
        public static bool ApplyMappingContainerToItem(IPropertyItem item, MappingContainer mappingContainer)
        {
            // A missing container or MappingInfo gives id 0, which later blocks saving the
            // original values.
            var mappingId = mappingContainer?.MappingInfo?.MappingId ?? 0;

            if (MappingHelper.IsMappingValidForItem(item, mappingContainer))
            {
                if (mappingContainer.IsTransitiveMapping)
                {
                    var dpi = mappingContainer.MappingInfo.DestinationPropertyIdentifier;
                    var destName = dpi.ItemName;

                    // When the destination name is not valid for this property type, the mapping
                    // continues only if GetOtherTakenNames lists that name, compared
                    // case-insensitively; otherwise the mapping is rejected.
                    if (!RevitUtils.IsValidRevitName(destName, item.PropertyType, item.IsBuiltInCategotyItem))
                    {
                        if (item.GetOtherTakenNames(item.DocumentEntityManager)?.OrderBy(x => x)?.Any(x => string.Equals(x, destName, StringComparison.InvariantCultureIgnoreCase)) != true)
                        {
                            return false;
                        }
                    }

                    // First looks for an exact-case destination match. The last argument limits
                    // the search to scope unless the item's context is incoming.
                    var elem = ((IMappableItem)item).GetMatchingElementFromDocument(item.DocumentEntityManager.DocumentWrapper, dpi, true, false, out int numberOfMatch, item.DocumentEntityManager, item?.Context?.InvocationContext?.IsIncomingContext != true);
                    if (elem == null)
                    {
                        // With no exact-case match, the lookup is repeated ignoring case to catch
                        // names that differ only in letter case.
                        var itemFound = ((IMappableItem)item).GetMatchingElementFromDocument(item.DocumentEntityManager.DocumentWrapper, dpi, true, true, out int numberOfMatchForIgnoreCase, item.DocumentEntityManager, item?.Context?.InvocationContext?.IsIncomingContext != true);

                        if (itemFound != null)
                        {
                            // A case-insensitive hit is accepted only when source and destination
                            // names differ just by case and there is a single such hit. For
                            // example, source "Wall A" to destination "WALL A" with one hit
                            // proceeds, while two hits reject. Mapping "Brick" to "Stone" when
                            // only "stone" exists also rejects.
                            if (string.Equals(mappingContainer.MappingInfo.SourcePropertyIdentifier.ItemName, mappingContainer.MappingInfo.DestinationPropertyIdentifier.ItemName, StringComparison.InvariantCultureIgnoreCase) == true)
                            {
                                if (numberOfMatchForIgnoreCase > 1)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }

                // Original values are saved once. This needs a clean container with a real mapping
                // id and no identifier saved before, so reapplying the mapping does not overwrite
                // them.
                if (!mappingContainer.IsDirty && mappingId > 0 && item.original_SourcePropertyIdentifier == null && item != null)
                {
                    item.SaveOriginalValues(mappingContainer.MappingInfo);
                }

                item.MappingContainer = mappingContainer;
                // A normally applied mapping clears the one-time override that
                // CaptureMappingInfoInCaseOfHardUsed sets.
                item.AllowThisTime = false;
                return true;
            }

            // Reached when MappingHelper rejects the mapping, or when the transitive checks leave
            // validation without returning true.
            if (item.IsHardUsed)
            { 
                CaptureMappingInfoInCaseOfHardUsed(item, mappingContainer);
            }
            
            return false;
        }

        /// <summary>
        /// Hard used elements are not normally edited within a mapping process,
        /// but the user is allowed to with this special override flag for this and ONLY this occasion
        /// </summary>
        /// <param name="item"></param>
        /// <param name="mappingContainer"></param>
        public static void CaptureMappingInfoInCaseOfHardUsed(IPropertyItem item, MappingContainer mappingContainer)
        {
            // Nothing happens unless the item is hard used and the container has a mapping id
            // above 0. A null container or MappingInfo gives 0.
            var mappingId = mappingContainer?.MappingInfo?.MappingId ?? 0;

            if (item.IsHardUsed && mappingId > 0)
            {                
                // The originals are saved only the first time, when no source identifier is stored
                // yet.
                if (mappingId > 0 && item.original_SourcePropertyIdentifier == null && item != null)
                {
                    item.SaveOriginalValues(mappingContainer.MappingInfo);
                }
                
                // Sets the override so this single mapping can apply to the hard-used item.
                // ApplyMappingContainerToItem resets it to false once a mapping is attached.
                item.AllowThisTime = true;
            }
        }        

    }
}
