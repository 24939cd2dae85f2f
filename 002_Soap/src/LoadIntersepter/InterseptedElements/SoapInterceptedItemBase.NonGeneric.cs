using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using MelreNix.Model;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Base of the top nodes of the intercepted property tree (Fill Patterns, View Filters, ...):
    /// the property-type group members that every concrete group item shares.
    /// </summary>
    public abstract class SoapInterceptedItemBase : SoapGroupItem, IPropertyTypeGroupItem, IPropertyBaseItem
    {
        protected static string NullCategoryNodeName = Resources.ContentLoader_View_Others;

        public abstract bool Append(IPropertyItem interseptedEntity);

        public abstract void Append(IEnumerable<IPropertyItem> interseptedEntities);

        public abstract void RemoveEntity(IPropertyItem propertyItem);

        public abstract void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems);

        public abstract IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true);

        public abstract IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult);

        /// <summary>
        /// Sets the image and the caption from the property type.
        /// </summary>
        public abstract void AcquireImageAndName();

        public virtual bool DoesMappingNeedFamilyTraversal(IEnumerable<IPropertyItem> entitiesToProcess, IDocumentWrapper forDocument, Func<IPropertyItem, bool> customEntityFilterPredicate = null)
        {
            return false;
        }

        public virtual List<IPropertyItem> GetEntitiesForMainDocumentLevelRenameAcrossBuckets(DocumentEntityManagerBase dem, List<PropertyType> propertyTypesToReassess)
        {
            return new List<IPropertyItem>();
        }

        /// <summary>
        /// Drops the groups under this node that were left without children.
        /// </summary>
        protected virtual void RemoveEmptyDependencies()
        {
            foreach (var item in Dependencies.ToList())
            {
                if (!item.HasDependencies)
                    Dependencies.Remove(item);
            }
        }

        /// <summary>
        /// Looks a group up by caption under the given parent (or this node) and creates it there
        /// when missing, so repeated calls with one name return one group.
        /// </summary>
        protected virtual SoapGroupItem GetOrCreateGroupItem(string groupName, IPropertyBaseItem ParentGroupItem = null)
        {
            var owner = ParentGroupItem ?? this;
            var groupItem = owner.Dependencies.OfType<SoapGroupItem>().FirstOrDefault(x => x.Caption == groupName);

            if (groupItem == null)
            {
                groupItem = new SoapGroupItem(groupName) { Context = Context };
                owner.AddDependency(groupItem);
            }

            return groupItem;
        }

        /// <summary>
        /// Finds the element a property identifier names in the document, through the lookup of
        /// the identifier's property type.
        /// </summary>
        public static object GetMatchingElementFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier,
                                                            bool isForDestination = false, bool ignoreCase = false)
        {
            return RevitDocumentEntityManager.GetMatchingElementFromDocument(document, isMainDocument, propertyIdentifier, isForDestination,
                ignoreCase, out _, null, false);
        }

        /// <summary>
        /// Deletes the elements of the given ids that are still in the document.
        /// </summary>
        public static void DeleteElements(Document document, IEnumerable<ElementId> elementIds)
        {
            foreach (var id in elementIds?.Where(x => x != null).Distinct().ToList() ?? new List<ElementId>())
            {
                if (document.GetElement(id)?.IsValidObject == true)
                {
                    document.Delete(id);
                }
            }
        }

        /// <summary>
        /// Deletes the cleanup elements together with the views and view filters that go with them.
        /// </summary>
        public static void DeleteElementsAndAssets(Document document, IEnumerable<ElementId> elementIds, IEnumerable<ElementId> views, IEnumerable<ElementId> viewFilters)
        {
            DeleteElements(document, elementIds);
            DeleteElements(document, views);
            DeleteElements(document, viewFilters);
        }

        /// <summary>
        /// The group an entity is listed under (its family, or the caption of its parent node), for
        /// captions; empty without one.
        /// </summary>
        public static string GetEntityGroupCaptionDetails(IPropertyItem entity, bool withParentheses)
        {
            var groupName = entity?.UPI?.ParentName;
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = entity?.Parent?.Caption;
            }

            if (string.IsNullOrEmpty(groupName))
            {
                return string.Empty;
            }

            return withParentheses ? "(" + groupName + ")" : groupName;
        }

        /// <summary>
        /// The category group of that name under the given parent (or this node); none when missing.
        /// </summary>
        protected SoapCategoryGroupItem GetCategoryGroupItemByCategoryName(string categoryName, IPropertyBaseItem ParentGroupItem)
        {
            return (ParentGroupItem ?? this).Dependencies.OfType<SoapCategoryGroupItem>().FirstOrDefault(x => x.Caption == categoryName);
        }

        /// <summary>
        /// Looks the group of a category up by its name under the given parent (or this node) and
        /// creates it there when missing; items without a category go to the others group.
        /// </summary>
        protected virtual SoapGroupItem GetOrCreateCategoryGroupItem(Category category, IPropertyBaseItem ParentGroupItem = null)
        {
            var owner = ParentGroupItem ?? this;
            var categoryName = category?.Name ?? NullCategoryNodeName;
            var groupItem = owner.Dependencies.OfType<SoapGroupItem>().FirstOrDefault(x => x.Caption == categoryName);

            if (groupItem == null)
            {
                groupItem = new SoapCategoryGroupItem(category, categoryName) { Context = Context };
                owner.AddDependency(groupItem);
            }

            return groupItem;
        }

        public string SecondaryCaption => GetTopNodeSecondaryCaption(PropertyType);

        public static string GetTopNodeSecondaryCaption(PropertyType? propertyType)
        {
            if (propertyType == null)
                return string.Empty;

            switch (propertyType.Value)
            {
                case MelreNix.Model.PropertyType.FillPattern: return Resources.ContentLoader_View_FillPatterns;
                case MelreNix.Model.PropertyType.LinePattern: return Resources.ContentLoader_View_LinePatterns;
                case MelreNix.Model.PropertyType.LineStyle: return Resources.ContentLoader_View_LineStyles;
                case MelreNix.Model.PropertyType.SystemFamily: return Resources.ContentLoader_View_SystemFamilySecondaryCaption;
                case MelreNix.Model.PropertyType.ViewFilter: return Resources.ContentLoader_View_ViewFilters;
                case MelreNix.Model.PropertyType.SharedParameter: return Resources.ContentLoader_View_SharedParameters;
                default: return null;
            }
        }

        /// <summary>
        /// The caption of a property type's top node, in plural or singular.
        /// </summary>
        public static string GetTopNodeCaptionByPropertyType(PropertyType? propertyType, bool singular = false)
        {
            switch (propertyType)
            {
                case MelreNix.Model.PropertyType.ExternalFamily: return singular ? Resources.ContentLoader_View_FamiliesAndTypes_singular : Resources.ContentLoader_View_FamiliesAndTypes;
                case MelreNix.Model.PropertyType.SystemFamilyType: return singular ? Resources.ContentLoader_View_SystemFamilyTypes_singular : Resources.ContentLoader_View_SystemFamilyTypes;
                case MelreNix.Model.PropertyType.SharedParameter: return singular ? Resources.ContentLoader_View_SharedParameters_singular : Resources.ContentLoader_View_SharedParameters;
                case MelreNix.Model.PropertyType.Material: return singular ? Resources.ContentLoader_View_Materials_singular : Resources.ContentLoader_View_Materials;
                case MelreNix.Model.PropertyType.FillPattern: return singular ? Resources.ContentLoader_View_FillPatterns_singular : Resources.ContentLoader_View_FillPatterns;
                case MelreNix.Model.PropertyType.LinePattern: return singular ? Resources.ContentLoader_View_LinePatterns_singular : Resources.ContentLoader_View_LinePatterns;
                case MelreNix.Model.PropertyType.Subcategory: return singular ? Resources.ContentLoader_View_Subcategories_singular : Resources.ContentLoader_View_Subcategories;
                case MelreNix.Model.PropertyType.ViewTemplate: return singular ? Resources.ContentLoader_View_ViewTemplates_singular : Resources.ContentLoader_View_ViewTemplates;
                case MelreNix.Model.PropertyType.ViewFilter: return singular ? Resources.ContentLoader_View_ViewFilters_singular : Resources.ContentLoader_View_ViewFilters;
                case MelreNix.Model.PropertyType.LoadClassification: return singular ? Resources.ContentLoader_View_LoadClassifications_singular : Resources.ContentLoader_View_LoadClassifications;
                case MelreNix.Model.PropertyType.LineStyle: return singular ? Resources.ContentLoader_View_LineStyles_singular : Resources.ContentLoader_View_LineStyles;
                default: return propertyType?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Gives every unmapped item that satisfies the predicate and can be cleaned up the cleanup
        /// mapping (not allowed).
        /// </summary>
        public void SetAllUnmappedPropertiesToCleanupMapping(GuardianPropertyManager gpm, Func<IPropertyItem, bool> itemPredicate, bool oneTimeMapping = true)
        {
            foreach (var item in GetFlatListOfElementEntities().Where(x => !x.IsMapped && x.CanBeMappedForCleanup() && itemPredicate(x)).ToList())
            {
                item.SetAllowed(false, false, false);
            }
        }

        /// <summary>
        /// Lazily marks used items as hard used and yields each with the value
        /// RemoveMappingOnToBeHardUsed returned; only top nodes under the tree root mark items.
        /// </summary>
        public virtual IEnumerable<Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList)
        {
            if (!(Parent is IPropertyTreeRoot))
                yield break;

            var items = limitedList == null ? GetFlatListOfElementEntities() : limitedList.Where(x => x.PropertyType == PropertyType);
            foreach (var item in items)
            {
                if ((item.PropertyUsageCount ?? 0) > 0)
                {
                    bool valueBeforeChanging = GuardianPropertyManager.RemoveMappingOnToBeHardUsed(item);
                    item.IsHardUsed_Rules = true;
                    yield return new Tuple<IPropertyItem, bool>(item, valueBeforeChanging);
                }
            }
        }

        public bool IsEntityDestinationToAnyMapping(PropertyIdentifier propertyIdentifier)
        {
            return GetFlatListOfElementEntities().Any(item => item.IsMapped && item.MappingContainer.IsTransitiveMapping &&
                item.MappingContainer.MappingInfo?.DestinationPropertyIdentifier?.AreConceptuallyEqual(propertyIdentifier) == true);
        }

        public void UnhighlightOtherDuplicateSets(DuplicatePropertyItemSet highlightedSet)
        {
            foreach (var x in GetFlatListOfElementEntities().ToList())
            {
                if (x.DuplicatePropertyItemSet != null && (object)x.DuplicatePropertyItemSet != highlightedSet)
                {
                    x.DuplicatePropertyItemSet.IsHighlighted = false;
                }
            }
        }
    }
}
