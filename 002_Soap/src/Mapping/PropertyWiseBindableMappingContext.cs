/*
 * Holds one bindable mapping collection per property type for a Revit document and keeps them in
 * step with a list of MappingInfo records. Create drops one-time and deleted mappings, splits
 * subcategory mappings into ordinary subcategories and line styles by their source category, and
 * builds each collection from the document and its share of the list. RefreshMappingContext later
 * swaps a newly filtered list into a single collection and asks it to rebuild.
 * FilterMappingCollections pushes one display filter into every collection and refreshes them.
 * Property setters raise change notifications for both the changed collection and
 * MappingCollections, which lists all of them.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using SysCol = System.Collections.ObjectModel;

namespace Soap.Mapping
{
    /// <summary>
    /// View-model root that owns eleven typed collections; every typed property stays null when
    /// Create received a null list, which is why RefreshAllMappingProperties and
    /// FilterMappingCollections guard their calls.
    /// </summary>
    public class PropertyWiseBindableMappingContext : NotifyPropertyBase
    {
        #region Fields

        /// <summary>
        /// Deferred LINQ query over the list passed to Create, not a copied list: each read of
        /// HasMappings runs the one-time/deleted filter again over the caller's source. Stays null
        /// when Create got null.
        /// </summary>
        private IEnumerable<MappingInfo> mappingInfoList;

        private PropertyWiseBindableMaterialMappingCollection _materialMappings;
        private PropertyWiseBindableExternalFamilyMappingCollection _externalFamilyMappings;
        private PropertyWiseBindableSystemFamilyMappingCollection _systemFamilyMappings;
        private PropertyWiseBindableSubcategoryMappingCollection _subcategoryMappings;
        private PropertyWiseBindableLineStyleMappingCollection _lineStyleMappings;
        private PropertyWiseBindableFillPatternMappingCollection _fillPatternMappings;
        private PropertyWiseBindableLinePatternMappingCollection _linePatternMappings;
        private PropertyWiseBindableViewTemplateMappingCollection _viewTemplateMappings;
        private PropertyWiseBindableViewFilterMappingCollection _viewFilterMappings;
        private PropertyWiseBindableLoadClassificationMappingCollection _loadClassificationMappings;
        private PropertyWiseBindableSharedParameterMappingCollection _sharedParameterMappings;
        /// <summary>
        /// Backing cache for MappingCollections; filled on the first read with the collection
        /// instances present at that moment and then returned as is.
        /// </summary>
        public List<PropertyTypeMappingCollection> _mappingCollections;

        #endregion


        #region Properties -> Public

        /// <summary>
        /// Returns a value indicating whether this object contains any mappings.
        /// </summary>
        public bool HasMappings
        {
            get
            {
                // A null query and an empty query both give false; for example, a source whose
                // only item is a one-time mapping filters down to nothing, so the result is false.
                return mappingInfoList?.Any() == true;
            }
        }

        #endregion


        #region Methods -> Public

        /// <summary>
        /// Factory that takes the caller's mappings and the document, and builds every typed
        /// collection in one pass; a null mappingInfoList yields a context with no collections
        /// rather than an exception.
        /// </summary>
        public static PropertyWiseBindableMappingContext Create(Document document, IEnumerable<MappingInfo> mappingInfoList)
        {
            // Created first and returned even for null input, so callers always get a context
            // object, with HasMappings false and all collections null in that case.
            var context = new PropertyWiseBindableMappingContext();

            // Filter Mapping list to exclude any one-time mappings (ie, user/project mappings)
            context.mappingInfoList = mappingInfoList?.Where(x => x.IsOneTimeMapping == false && x.IsDeleted != true);

            // If mapping list contains any items
            if (context.mappingInfoList is not null)
            {
                // Separate Mapping Lists ...
                // SubcategoryMappings -> Includes any subcategory mapping that does NOT contain a linestyle (ie. not an actual Revit LineStyle)
                var subcategoryMappingInfoList = context.mappingInfoList.Where(x => x.MappingPropertyType.Equals(MelreNix.Model.PropertyType.Subcategory) && RevitUtils.IsLineStyleCategory(x.SourcePropertyIdentifier?.CategoryId) == false).ToList();
                // Takes only Subcategory-typed mappings whose source category is a line-style
                // category; the line above takes those where the check is false, so no mapping
                // lands in both lists. Both lists are materialized with ToList, unlike the shared
                // query passed to the other collections.
                var lineStyleMappingInfoList = context.mappingInfoList.Where(x => x.MappingPropertyType.Equals(MelreNix.Model.PropertyType.Subcategory) && RevitUtils.IsLineStyleCategory(x.SourcePropertyIdentifier?.CategoryId) == true).ToList();

                // Each remaining collection receives the whole filtered query, every property type
                // included, rather than a per-type slice; each assignment goes through a setter
                // and raises its notifications.
                context.MaterialMappings = new PropertyWiseBindableMaterialMappingCollection(document, context.mappingInfoList);
                context.ExternalFamilyMappings = new PropertyWiseBindableExternalFamilyMappingCollection(document, context.mappingInfoList);
                context.SystemFamilyMappings = new PropertyWiseBindableSystemFamilyMappingCollection(document, context.mappingInfoList);
                context.SubcategoryMappings = new PropertyWiseBindableSubcategoryMappingCollection(document, subcategoryMappingInfoList);
                context.LineStyleMappings = new PropertyWiseBindableLineStyleMappingCollection(document, lineStyleMappingInfoList);
                context.FillPatternMappings = new PropertyWiseBindableFillPatternMappingCollection(document, context.mappingInfoList);
                context.LinePatternMappings = new PropertyWiseBindableLinePatternMappingCollection(document, context.mappingInfoList);
                context.ViewTemplateMappings = new PropertyWiseBindableViewTemplateMappingCollection(document, context.mappingInfoList);
                context.ViewFilterMappings = new PropertyWiseBindableViewFilterMappingCollection(document, context.mappingInfoList);
                context.LoadClassificationMappings = new PropertyWiseBindableLoadClassificationMappingCollection(document, context.mappingInfoList);
                context.SharedParameterMappings = new PropertyWiseBindableSharedParameterMappingCollection(document, context.mappingInfoList);
            }
            return context;
        }

        /// <summary>
        /// Replaces the source list of the one collection matching propertyType, applying the same
        /// one-time/deleted filter as Create, then rebuilds it through RefreshAllMappingProperties.
        /// The context's own mappingInfoList is not touched, so HasMappings still reflects the list
        /// given to Create. Precondition: Create built the collections, since the switch uses them
        /// without a null check.
        /// </summary>
        public void RefreshMappingContext(PropertyType propertyType, IEnumerable<MappingInfo> mappingInfoList)
        {
            // Filter Mapping list to exclude any one-time mappings (ie, user/project mappings)
            mappingInfoList = mappingInfoList?.Where(x => x.IsOneTimeMapping == false && x.IsDeleted != true);

            // Assign the filtered mappings to the relative property, the propferty setter takes care of the rest
            switch (propertyType)
            {
                // Each case only replaces the collection's source list; the rebuild happens in
                // RefreshAllMappingProperties after the switch. A type with no case leaves every
                // collection's list unchanged.
                case PropertyType.FillPattern:
                    FillPatternMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.LinePattern:
                    LinePatternMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.ExternalFamily:
                    ExternalFamilyMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.LoadClassification:
                    LoadClassificationMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.Material:
                    MaterialMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.Subcategory:
                    // Seperate out subcategory from linestyles
                    IEnumerable<MappingInfo> subcategoryMappingInfoList = mappingInfoList.Where(x => x.MappingPropertyType.Equals(MelreNix.Model.PropertyType.Subcategory) && RevitUtils.IsLineStyleCategory(x.SourcePropertyIdentifier?.CategoryId) == false);
                    // Same split as in Create: a Subcategory-typed mapping whose source category
                    // is not a line style ends up here, one whose category is a line style is left
                    // out.
                    SubcategoryMappings.mappingInfoList_unfiltered = subcategoryMappingInfoList;
                    break;

                case PropertyType.LineStyle:
                    // Seperate out subcategory from linestyles
                    IEnumerable<MappingInfo> lineStyleMappingInfoList = mappingInfoList.Where(x => x.MappingPropertyType.Equals(MelreNix.Model.PropertyType.Subcategory) && RevitUtils.IsLineStyleCategory(x.SourcePropertyIdentifier?.CategoryId) == true);
                    // Line styles are fed from mappings typed Subcategory, not LineStyle,
                    // mirroring how Create built this collection.
                    LineStyleMappings.mappingInfoList_unfiltered = lineStyleMappingInfoList;
                    break;

                case PropertyType.SharedParameter:
                    SharedParameterMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.SystemFamily:
                    SystemFamilyMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.ViewFilter:
                    ViewFilterMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;

                case PropertyType.ViewTemplate:
                    ViewTemplateMappings.mappingInfoList_unfiltered = mappingInfoList;
                    break;
            }

            // Refresh Mapping Collection Properties
            RefreshAllMappingProperties(propertyType);
        }

        /// <summary>
        /// Sequential lookup from property type to its collection; returns null for any type
        /// without a check here, and every check returns null when Create received a null list.
        /// </summary>
        public PropertyTypeMappingCollection GetMappingCollection(PropertyType propertyType)
        {
            if (propertyType == MelreNix.Model.PropertyType.Material) return MaterialMappings;
            if (propertyType == MelreNix.Model.PropertyType.ExternalFamily) return ExternalFamilyMappings;
            if (propertyType == MelreNix.Model.PropertyType.SystemFamily) return SystemFamilyMappings;
            if (propertyType == MelreNix.Model.PropertyType.Subcategory) return SubcategoryMappings;
            if (propertyType == MelreNix.Model.PropertyType.LineStyle) return LineStyleMappings;
            if (propertyType == MelreNix.Model.PropertyType.FillPattern) return FillPatternMappings;
            if (propertyType == MelreNix.Model.PropertyType.LinePattern) return LinePatternMappings;
            if (propertyType == MelreNix.Model.PropertyType.ViewTemplate) return ViewTemplateMappings;
            if (propertyType == MelreNix.Model.PropertyType.ViewFilter) return ViewFilterMappings;
            if (propertyType == MelreNix.Model.PropertyType.LoadClassification) return LoadClassificationMappings;
            if (propertyType == MelreNix.Model.PropertyType.SharedParameter) return SharedParameterMappings;
            return null;
        }

        #endregion


        #region AHK

        /// <summary>
        /// Each setter ignores a value equal to the current one; otherwise it stores the value and
        /// raises change notifications for MappingCollections and then for itself.
        /// </summary>
        public PropertyWiseBindableMaterialMappingCollection MaterialMappings
        {
            get { return _materialMappings; }
            set { if (Equals(_materialMappings, value)) return; _materialMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(MaterialMappings)); }
        }

        public PropertyWiseBindableExternalFamilyMappingCollection ExternalFamilyMappings
        {
            get { return _externalFamilyMappings; }
            set { if (Equals(_externalFamilyMappings, value)) return; _externalFamilyMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(ExternalFamilyMappings)); }
        }

        public PropertyWiseBindableSystemFamilyMappingCollection SystemFamilyMappings
        {
            get { return _systemFamilyMappings; }
            set { if (Equals(_systemFamilyMappings, value)) return; _systemFamilyMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(SystemFamilyMappings)); }
        }

        public PropertyWiseBindableSubcategoryMappingCollection SubcategoryMappings
        {
            get { return _subcategoryMappings; }
            set { if (Equals(_subcategoryMappings, value)) return; _subcategoryMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(SubcategoryMappings)); }
        }

        public PropertyWiseBindableLineStyleMappingCollection LineStyleMappings
        {
            get { return _lineStyleMappings; }
            set { if (Equals(_lineStyleMappings, value)) return; _lineStyleMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(LineStyleMappings)); }
        }

        public PropertyWiseBindableFillPatternMappingCollection FillPatternMappings
        {
            get { return _fillPatternMappings; }
            set { if (Equals(_fillPatternMappings, value)) return; _fillPatternMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(FillPatternMappings)); }
        }

        public PropertyWiseBindableLinePatternMappingCollection LinePatternMappings
        {
            get { return _linePatternMappings; }
            set { if (Equals(_linePatternMappings, value)) return; _linePatternMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(LinePatternMappings)); }
        }

        public PropertyWiseBindableViewTemplateMappingCollection ViewTemplateMappings
        {
            get { return _viewTemplateMappings; }
            set { if (Equals(_viewTemplateMappings, value)) return; _viewTemplateMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(ViewTemplateMappings)); }
        }

        public PropertyWiseBindableViewFilterMappingCollection ViewFilterMappings
        {
            get { return _viewFilterMappings; }
            set { if (Equals(_viewFilterMappings, value)) return; _viewFilterMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(ViewFilterMappings)); }
        }

        public PropertyWiseBindableLoadClassificationMappingCollection LoadClassificationMappings
        {
            get { return _loadClassificationMappings; }
            set { if (Equals(_loadClassificationMappings, value)) return; _loadClassificationMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(LoadClassificationMappings)); }
        }

        public PropertyWiseBindableSharedParameterMappingCollection SharedParameterMappings
        {
            get { return _sharedParameterMappings; }
            set { if (Equals(_sharedParameterMappings, value)) return; _sharedParameterMappings = value;  RefreshProperty(nameof(MappingCollections));  RefreshProperty(nameof(SharedParameterMappings)); }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Rebuilds (recreate: true) only the collections matching propertyType; a null type
        /// matches no branch, so only the closing RefreshAllProperties runs. Null collections are
        /// skipped through the null-conditional calls.
        /// </summary>
        public void RefreshAllMappingProperties(PropertyType? propertyType)
        {
            // Update the mapping item source to include only the provided type
            if (propertyType == MelreNix.Model.PropertyType.Material) MaterialMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.ExternalFamily) ExternalFamilyMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.SystemFamily) SystemFamilyMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.Subcategory)
            {
                // Subcategory also reaches the line-style collection, because line-style mappings
                // come from subcategory-typed records.
                SubcategoryMappings?.RefreshAllMappingProperties(recreate: true);
                LineStyleMappings?.RefreshAllMappingProperties(recreate: true);
            }

            // If Subcategory OR LineStyle
            if (propertyType == MelreNix.Model.PropertyType.Subcategory || propertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                // Reached for both Subcategory and LineStyle, so a LineStyle refresh rebuilds only
                // the line-style collection.
                LineStyleMappings?.RefreshAllMappingProperties(recreate: true);
            }

            if (propertyType == MelreNix.Model.PropertyType.FillPattern) FillPatternMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.LinePattern) LinePatternMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.ViewTemplate) ViewTemplateMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.ViewFilter) ViewFilterMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.LoadClassification) LoadClassificationMappings?.RefreshAllMappingProperties(recreate: true);
            if (propertyType == MelreNix.Model.PropertyType.SharedParameter) SharedParameterMappings?.RefreshAllMappingProperties(recreate: true);

            // Ensure underlying observable collection is also updated
            RefreshAllProperties();
        }

        public List<PropertyTypeMappingCollection> MappingCollections
        {
            get
            {
                // Built lazily on first read in a fixed order, material first and shared parameter
                // last; an entry is null where the matching property was null at that moment,
                // which is why FilterMappingCollections checks each entry.
                if (_mappingCollections is null)
                    _mappingCollections = new List<PropertyTypeMappingCollection>()
                    {
                        MaterialMappings,
                        ExternalFamilyMappings,
                        SystemFamilyMappings,
                        SubcategoryMappings,
                        LineStyleMappings,
                        FillPatternMappings,
                        LinePatternMappings,
                        ViewTemplateMappings,
                        ViewFilterMappings,
                        LoadClassificationMappings,
                        SharedParameterMappings
                    };
                return _mappingCollections;
            }
        }

        /// <summary>
        /// Applies one display filter to every collection in three full passes in order: assign the
        /// context to each collection, then Refresh each, then raise HasMappings on each. The first
        /// pass finishes before any collection refreshes, and the same MappingDisplayContext object
        /// is assigned to all of them.
        /// </summary>
        public void FilterMappingCollections(Func<MappingInfo, bool> mappingFilterFunction)
        {
            // Build the display context
            MappingDisplayContext displayContext = new MappingDisplayContext();
            if (mappingFilterFunction is null)
            {
                // With no filter, ShowFilteredItems is false and the predicate below is used
                // instead of null.
                displayContext.ShowFilteredItems = false;
                // A predicate that returns true keeps every MappingInfo, so clearing the filter
                // shows all mappings.
                displayContext.FilterFunc = x => true;
            }
            else if (mappingFilterFunction is not null)
            {
                // With a filter, ShowFilteredItems is true and the caller's predicate decides
                // which MappingInfo items each collection shows.
                displayContext.ShowFilteredItems = true;
                displayContext.FilterFunc = mappingFilterFunction;
            }

            // Filter Source By Identifier
            MappingCollections?.ForEach(x => { if (x is not null) x.MappingDisplayContext = displayContext; });

            // Update Underlying ObservedCollection
            MappingCollections?.ForEach(x => { if (x is not null) x.Refresh(); });

            // Update Mapped Status (Has/No Mappings - For Retry Button)
            MappingCollections?.ForEach(x => { if (x is not null) x.RefreshProperty(nameof(HasMappings)); });
        }

        #endregion
    }
}
