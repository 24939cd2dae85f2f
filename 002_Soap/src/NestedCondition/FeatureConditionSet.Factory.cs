using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.NestedCondition.Evaluation;
using Soap.Revit.Applications;
using Soap.Extensions;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Condition;

namespace Soap.NestedCondition
{
    public partial class FeatureConditionSet
    {
        private static readonly MasterConditionType[] UserConditionTypes = { MasterConditionType.Username, MasterConditionType.UserRole };

        private static readonly MasterConditionType[] ElementConditionTypes =
        {
            MasterConditionType.CategoryModel, MasterConditionType.CategoryAnnotation, MasterConditionType.FamilyName,
            MasterConditionType.FamilyTypeName, MasterConditionType.InPlaceFamily, MasterConditionType.ElementParameter,
            MasterConditionType.ModelGroups, MasterConditionType.DetailGroups, MasterConditionType.HostedFamilies,
            MasterConditionType.ImagesAndPDFs, MasterConditionType.LineBasedFamilies, MasterConditionType.ElementWorksets
        };

        private static readonly MasterConditionType[] DeleteOtherConditionTypes =
        {
            MasterConditionType.DeletesOtherModel, MasterConditionType.DeletesOtherAnnotation, MasterConditionType.DeletesOtherNotInCurrentView
        };

        /// <summary>
        /// Every set can evaluate every condition kind; the feature decides which kinds it offers.
        /// userControlledFilterSet and version name the form of the set the caller expects; there
        /// is one form of each feature's set.
        /// </summary>
        public static FeatureConditionSet GetFeatureSetFor(NestedConditionFeatureSetTypes featureSetType, bool userControlledFilterSet = false, int version = 1)
        {
            return new FeatureConditionSet(featureSetType, CreateConditionConfigs(), GetOfferedConditionTypes(featureSetType));
        }

        private static IEnumerable<MasterConditionType> GetOfferedConditionTypes(NestedConditionFeatureSetTypes featureSetType)
        {
            switch (featureSetType)
            {
                case NestedConditionFeatureSetTypes.FileRegistration:
                    return MasterConditionTypeSet.FileRegistrationConditionSet;
                case NestedConditionFeatureSetTypes.FamilyLibraryProtection:
                    return new[] { MasterConditionType.Location, MasterConditionType.FamilyName, MasterConditionType.FamilyCategoryModel, MasterConditionType.FamilyCategoryAnnotation, MasterConditionType.FamilyVersion }.Concat(UserConditionTypes);
                case NestedConditionFeatureSetTypes.EditFamilyProtection:
                    return new[] { MasterConditionType.FamilyName, MasterConditionType.FamilyCategoryModel, MasterConditionType.FamilyCategoryAnnotation, MasterConditionType.InPlaceFamily }.Concat(UserConditionTypes);
                case NestedConditionFeatureSetTypes.FamilyTypeProtection:
                    return new[] { MasterConditionType.FamilyName, MasterConditionType.FamilyTypeName, MasterConditionType.CategoryModel, MasterConditionType.CategoryAnnotation }.Concat(UserConditionTypes);
                case NestedConditionFeatureSetTypes.ViewTemplateProtection:
                    return new[] { MasterConditionType.ViewName, MasterConditionType.ViewType, MasterConditionType.ViewFamily, MasterConditionType.ViewParameter, MasterConditionType.Discipline, MasterConditionType.ViewInSheetList, MasterConditionType.ViewOnSheet }.Concat(UserConditionTypes);
                case NestedConditionFeatureSetTypes.ViewFilterProtection:
                    return new[] { MasterConditionType.ViewFilterName, MasterConditionType.ViewFilterCategoriesModel, MasterConditionType.ViewFilterDiscipline }.Concat(UserConditionTypes);
                case NestedConditionFeatureSetTypes.DeleteProtection:
                    return ElementConditionTypes.Concat(DeleteOtherConditionTypes).Concat(UserConditionTypes);
                case NestedConditionFeatureSetTypes.DeleteProtectionOnlyDeleteOther:
                    return DeleteOtherConditionTypes.Concat(UserConditionTypes);
                default:
                    return ElementConditionTypes.Concat(UserConditionTypes);
            }
        }

        private static IEnumerable<ConditionConfig> CreateConditionConfigs()
        {
            var document = new DocumentElementProvider(x => x.Document, x => x.SelectedElement);
            var license = new LicenseInfoProvider(x => SoapApplication.LicenseInfo);
            var category = new LongValueProvider(x => x.CategoryId ?? x.SelectedElement?.Category?.Id?.GetIdValue() ?? 0);
            var familyCategory = new LongValueProvider(x => GetFamily(x)?.FamilyCategory?.Id?.GetIdValue() ?? x.CategoryId ?? 0);
            var viewFilterCategories = new LongListProvider(x => x.ViewFilterLight?.CategoryIds?.ToList() ?? x.ViewFilter?.GetCategories()?.Select(id => id.GetIdValue()).ToList());

            foreach (MasterConditionType documentType in new[]
                     {
                         MasterConditionType.ProjectInformationParameter, MasterConditionType.CloudModel, MasterConditionType.RevitVersion,
                         MasterConditionType.ModelUnits, MasterConditionType.ViewInSheetList, MasterConditionType.ViewOnSheet,
                         MasterConditionType.ViewFamily, MasterConditionType.ViewParameter, MasterConditionType.ElementParameter,
                         MasterConditionType.InPlaceFamily, MasterConditionType.ModelGroups, MasterConditionType.DetailGroups,
                         MasterConditionType.HostedFamilies, MasterConditionType.ImagesAndPDFs, MasterConditionType.LineBasedFamilies,
                         MasterConditionType.ElementWorksets, MasterConditionType.ACCHubId
                     })
            {
                yield return new ConditionConfig(documentType, document);
            }

            yield return new ConditionConfig(MasterConditionType.FileName, new StringValueProvider(x => Path.GetFileName(GetPath(x))));
            yield return new ConditionConfig(MasterConditionType.Location, new StringValueProvider(x => Path.GetDirectoryName(GetPath(x))));
            yield return new ConditionConfig(MasterConditionType.DomainName, new StringValueProvider(x => Environment.UserDomainName));
            yield return new ConditionConfig(MasterConditionType.Username, license);
            yield return new ConditionConfig(MasterConditionType.UserRole, license);
            yield return new ConditionConfig(MasterConditionType.FileSize, new DoubleValueProvider(x => File.Exists(GetPath(x)) ? new FileInfo(GetPath(x)).Length / (1024.0 * 1024.0) : 0));
            yield return new ConditionConfig(MasterConditionType.FamilyVersion, new StringValueProvider(x => x.FamilyVersion));
            yield return new ConditionConfig(MasterConditionType.ViewName, new StringValueProvider(x => (x.ViewTemplate ?? x.SelectedElement as View)?.Name));
            yield return new ConditionConfig(MasterConditionType.ViewTypeName, new StringValueProvider(x => GetTypeName(x.ViewTemplate ?? x.SelectedElement as View)));
            yield return new ConditionConfig(MasterConditionType.FamilyName, new StringValueProvider(x => GetFamily(x)?.Name ?? (x.SelectedElement as ElementType ?? GetElementType(x.SelectedElement))?.FamilyName));
            yield return new ConditionConfig(MasterConditionType.FamilyTypeName, new StringValueProvider(x => (x.SelectedElement as ElementType)?.Name ?? GetTypeName(x.SelectedElement)));
            yield return new ConditionConfig(MasterConditionType.ViewFilterName, new StringValueProvider(x => x.ViewFilter?.Name ?? x.ViewFilterLight?.Name));
            yield return new ConditionConfig(MasterConditionType.ViewType, new LongValueProvider(x => (long)(RevitUtils.GetViewTypeGroup(((x.ViewTemplate ?? x.SelectedElement as View)?.ViewType).GetValueOrDefault()) ?? 0)));
            yield return new ConditionConfig(MasterConditionType.Discipline, new LongValueProvider(x => (x.ViewTemplate ?? x.SelectedElement as View)?.get_Parameter(BuiltInParameter.VIEW_DISCIPLINE)?.AsInteger() ?? 0));
            yield return new ConditionConfig(MasterConditionType.DeletesOtherNotInCurrentView, new LongValueProvider(x => x.Document?.ActiveView?.Id?.GetIdValue() ?? 0));
            yield return new ConditionConfig(MasterConditionType.ViewFilterCategoriesModel, viewFilterCategories);
            yield return new ConditionConfig(MasterConditionType.ViewFilterDiscipline, viewFilterCategories);

            foreach (var categoryType in new[] { MasterConditionType.CategoryModel, MasterConditionType.CategoryAnnotation, MasterConditionType.DeletesOtherModel, MasterConditionType.DeletesOtherAnnotation })
            {
                yield return new ConditionConfig(categoryType, category);
            }

            yield return new ConditionConfig(MasterConditionType.FamilyCategoryModel, familyCategory);
            yield return new ConditionConfig(MasterConditionType.FamilyCategoryAnnotation, familyCategory);
        }

        private static string GetPath(ConditionEvaluationContext context) => context.ProjectPath ?? context.Document?.PathName;

        private static ElementType GetElementType(Element element) => element?.Document?.GetElement(element.GetTypeId()) as ElementType;

        private static string GetTypeName(Element element) => GetElementType(element)?.Name;

        private static Family GetFamily(ConditionEvaluationContext context)
        {
            return context.Family
                   ?? context.SelectedElement as Family
                   ?? (context.SelectedElement as FamilySymbol)?.Family
                   ?? (context.SelectedElement as FamilyInstance)?.Symbol?.Family;
        }
    }
}
