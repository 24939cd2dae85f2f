/*
 * Provides reusable predicates that sort property items by their nullable PropertyType, so callers
 * can pass one shared delegate to a filter instead of writing the comparison inline. Each
 * predicate reads the type with GetValueOrDefault, so an item with no type is compared as the
 * enum's default value instead of throwing. Most predicates test one category, and the last
 * accepts two.
 */
using Soap.GuardianPropertyContract;
using MelreNix.Model;
using System;
using System.Collections.Generic;

namespace Soap.NewDocLoader.DocumentLevel
{
    public static class EntityFilters
    {
        /// <summary>
        /// For example, an item whose PropertyType is ExternalFamily yields true here and false
        /// from every other single-category predicate below. A null PropertyType yields true only
        /// if ExternalFamily is the enum's zero value.
        /// </summary>
        public static readonly Func<IPropertyItem, bool> predicateAllExternalTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.ExternalFamily; };
        public static readonly Func<IPropertyItem, bool> predicateAllSystemTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.SystemFamily; };
        public static readonly Func<IPropertyItem, bool> predicateAllSharedParameterTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.SharedParameter; };
        public static readonly Func<IPropertyItem, bool> predicateAllProjectParameterTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.ProjectParameter; };
        public static readonly Func<IPropertyItem, bool> predicateAllMaterialTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.Material; };
        public static readonly Func<IPropertyItem, bool> predicateAllLoadClassificationTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.LoadClassification; };
        public static readonly Func<IPropertyItem, bool> predicateAllFillPatternTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.FillPattern; };
        public static readonly Func<IPropertyItem, bool> predicateAllLinePatternTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.LinePattern; };
        public static readonly Func<IPropertyItem, bool> predicateAllSubCategoryTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.Subcategory; };
        public static readonly Func<IPropertyItem, bool> predicateAllLineStyleTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.LineStyle; };
        public static readonly Func<IPropertyItem, bool> predicateAllViewFilterTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.ViewFilter; };
        public static readonly Func<IPropertyItem, bool> predicateAllViewTemplateTypes = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == PropertyType.ViewTemplate; };
        /// <summary>
        /// Accepts items of either pattern category, FillPattern or LinePattern, and rejects all
        /// others. It matches the union of the FillPattern and LinePattern predicates above, so
        /// keep the three in step if the pattern categories change.
        /// </summary>
        public static readonly Func<IPropertyItem, bool> predicateAllSyncableItems = (IPropertyItem x) => { return x.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.FillPattern || x.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.LinePattern; };
    }
}
