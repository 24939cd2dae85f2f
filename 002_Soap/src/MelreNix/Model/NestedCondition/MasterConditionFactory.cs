/*
 * Maps each condition kind to the class that holds its settings and creates a blank instance of
 * that class tagged with its kind. The mapping is many to one: several kinds share a class, for
 * example FileName and DomainName both use NullStringCondition. Because of this, the class alone
 * cannot tell which kind a condition is, so CreateConditionObject always stamps the kind onto the
 * new object through decorateConditionObject. GetConditionClass is also used when reading JSON,
 * where each stored kind number picks the class to deserialize into. Kinds with no entry in the
 * switch give null.
 */
using Soap.Models;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Condition;
using System;

namespace MelreNix.Model.NestedCondition
{
    public class MasterConditionFactory
    {
        /// <summary>
        /// Casts the stored number straight to the enum without checking it. A number that matches
        /// no listed case reaches the default branch, so the result is null rather than an
        /// exception.
        /// </summary>
        public static Type GetConditionClass(int conditionTypeInt)
        {
            return GetConditionClass((MasterConditionType)conditionTypeInt);
        }

        public static Type GetConditionClass(MasterConditionType conditionType)
        {
            // Any new condition kind needs a case here. Without one, both deserialization and
            // CreateConditionObject treat the kind as unknown.
            switch (conditionType)
            {
                case MasterConditionType.Location:
                    return typeof(MelreNix.NestedCondition.Condition.LocationCondition);
                // Several kinds share one class from here on. The MasterConditionType value kept
                // on the object is what tells them apart later.
                case MasterConditionType.FileName:
                case MasterConditionType.DomainName:
                    return typeof(MelreNix.NestedCondition.Condition.NullStringCondition);
                case MasterConditionType.ViewName:
                case MasterConditionType.ViewTypeName:
                case MasterConditionType.FamilyName:
                case MasterConditionType.FamilyTypeName:
                case MasterConditionType.ViewFilterName:
                    return typeof(MelreNix.NestedCondition.Condition.SingleStringCondition);
                case MasterConditionType.RevitVersion:
                    return typeof(MelreNix.NestedCondition.Condition.RevitVersionCondition);
                case MasterConditionType.FamilyVersion:
                    return typeof(MelreNix.NestedCondition.Condition.FamilyVersionCondition);
                case MasterConditionType.UserRole:
                    return typeof(MelreNix.NestedCondition.Condition.UserRoleCondition);
                case MasterConditionType.CloudModel:
                    return typeof(MelreNix.NestedCondition.Condition.CloudModelCondition);  
                case MasterConditionType.ModelUnits:
                    return typeof(MelreNix.NestedCondition.Condition.ModelUnitCondition);
                case MasterConditionType.Username:
                    return typeof(MelreNix.NestedCondition.Condition.MultipleUsernameCondition);
                case MasterConditionType.ProjectInformationParameter:
                    return typeof(MelreNix.NestedCondition.Condition.ProjectParameterCondition);
                case MasterConditionType.ViewInSheetList:
                    return typeof(MelreNix.NestedCondition.Condition.ViewInSheetListCondition);
                case MasterConditionType.ViewOnSheet:
                    return typeof(MelreNix.NestedCondition.Condition.ViewOnSheetCondition);
                // The Deletes… and ViewFilter… kinds reuse the plain category condition classes.
                // Only the stored kind number makes them differ.
                case MasterConditionType.CategoryModel:
                case MasterConditionType.FamilyCategoryModel:
                case MasterConditionType.DeletesOtherModel:
                case MasterConditionType.ViewFilterCategoriesModel:
                    return typeof(MelreNix.NestedCondition.Condition.ModelCategoryCondition);
                case MasterConditionType.CategoryAnnotation:
                case MasterConditionType.FamilyCategoryAnnotation:
                case MasterConditionType.DeletesOtherAnnotation:
                    return typeof(MelreNix.NestedCondition.Condition.AnnotationCategoryCondition);
                case MasterConditionType.ViewFamily:
                    return typeof(MelreNix.NestedCondition.Condition.ViewFamilyCondition);
                case MasterConditionType.ViewParameter:
                    return typeof(MelreNix.NestedCondition.Condition.ViewParameterCondition);
                case MasterConditionType.ElementParameter:
                    return typeof(MelreNix.NestedCondition.Condition.AllElementParameterCondition);
                case MasterConditionType.FileSize:
                    return typeof(MelreNix.NestedCondition.Condition.FileSizeCondition);
                case MasterConditionType.InPlaceFamily:
                    return typeof(MelreNix.NestedCondition.Condition.InPlaceFamilyCondition);
                case MasterConditionType.ModelGroups:
                    return typeof(MelreNix.NestedCondition.Condition.ModelGroupsCondition);
                case MasterConditionType.DetailGroups:
                    return typeof(MelreNix.NestedCondition.Condition.DetailGroupsCondition);                
                case MasterConditionType.HostedFamilies:
                    return typeof(MelreNix.NestedCondition.Condition.HostedFamiliesCondition);
                case MasterConditionType.ImagesAndPDFs:
                    return typeof(MelreNix.NestedCondition.Condition.ImagesAndPDFsCondition);
                case MasterConditionType.LineBasedFamilies:
                    return typeof(MelreNix.NestedCondition.Condition.LineBasedFamiliesCondition);
                case MasterConditionType.ElementWorksets:
                    return typeof(MelreNix.NestedCondition.Condition.ElementWorksetsCondition);
                case MasterConditionType.DeletesOtherNotInCurrentView:
                    return typeof(MelreNix.NestedCondition.Condition.CurrentViewCondition);
                case MasterConditionType.Discipline:
                case MasterConditionType.ViewFilterDiscipline:
                    return typeof(MelreNix.NestedCondition.Condition.DisciplineCondition);
                case MasterConditionType.ViewType:
                    return typeof(MelreNix.NestedCondition.Condition.ViewTypeCondition);
                case MasterConditionType.ACCHubId:
                    return typeof(MelreNix.NestedCondition.Condition.MultipleACCHubIdCondition);
                // Null, not an exception, is the contract for unmapped kinds. The JSON converter
                // relies on it to skip such entries.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Requires a mapped kind. For an unmapped one GetConditionClass returns null and
        /// Activator.CreateInstance throws ArgumentNullException. The mapped class needs a public
        /// parameterless constructor.
        /// </summary>
        public static SingleConditionBase CreateConditionObject(MasterConditionType conditionType)
        {
            var conditionObject = Activator.CreateInstance(GetConditionClass(conditionType)) as SingleConditionBase;
            decorateConditionObject(conditionType, conditionObject);
            return conditionObject;
        }

        /// <summary>
        /// Writes the enum's integer value into the object. Without this, objects of a shared class
        /// such as SingleStringCondition could not be told apart, for example ViewName from
        /// FamilyName.
        /// </summary>
        public static void decorateConditionObject(MasterConditionType conditionType, SingleConditionBase conditionObject)
        {
            conditionObject.MasterConditionType = (int)conditionType;
        }
    }
}
