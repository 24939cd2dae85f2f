/*
 * Compares and copies type parameters during a family merge. ParameterListComparerWithValues
 * decides whether a source type matches a destination type. It checks each project type parameter
 * through CompareProjecParameter before the FamilyManager type values. SetProjecParameter copies
 * those project parameters, and both locate them with GetSourceDestParams_forProjectParameter.
 * CalculateParametersPerFamilyType builds the per-type map that
 * FamilyManager_FamilyTypeAndParamValues holds.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ForgeTypeId = Autodesk.Revit.DB.ForgeTypeId;

namespace Soap.NewDocLoader.FamilyMapper
{
    public partial class RevitFamilyWrapper
    {
        /// <summary>
        /// Every project type parameter must compare equal first. Then each source type parameter
        /// needs, among destination parameters with the same name and storage type, one that is
        /// equal including its value. Example: a source Width of 2 matches a destination Width of
        /// 2, fails against a Width of 3, and passes when the destination has no Width.
        /// </summary>
        private bool ParameterListComparerWithValues(List<FamilyParameterWrapper> sourceFamTypeParams, List<FamilyParameterWrapper> destFamTypeParams, ProjectParameterDetail projectParameterDetail, string typeInDestFamily, string sourceType, Autodesk.Revit.DB.Family inProjectSourceFamily, Autodesk.Revit.DB.Family inProjectDestFamily)
        {
            bool result = true;

            if (projectParameterDetail.TypeProjectParameterNames_nameAndIdOrGuid.Any())
            {
                foreach (var projectParamName in projectParameterDetail.TypeProjectParameterNames_nameAndIdOrGuid)
                {
                    if (!this.CompareProjecParameter(projectParamName, sourceType, typeInDestFamily, inProjectSourceFamily, inProjectDestFamily))
                    {
                        return false;
                    }
                }
            }

            foreach (FamilyParameterWrapper sourceTypeParam in sourceFamTypeParams)
            {
                bool matchFound = false;

                var fps = destFamTypeParams.Where(x => sourceTypeParam.IsMatchByNameAndStorageType(x, false)).ToList();
                if (fps != null && fps.Any())
                {
                    foreach (var destTypeParam in fps)
                    {
                        if (sourceTypeParam.FamilyParameterComparer(destTypeParam, considerValue: true))
                        {
                            matchFound = true;
                            break;
                        }
                    }
                }
                else
                {
                    // A source parameter with no counterpart of the same name and storage type
                    // counts as matched, so extra source parameters do not block a mapping.
                    matchFound = true;
                }

                if (!matchFound)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// If both types have the parameter, their values are compared. If neither has it, they
        /// count as equal. If only one has it, they differ.
        /// </summary>
        private bool CompareProjecParameter(Tuple<string, object> projectParamName, string sourceTypeName, string destTypeName, Autodesk.Revit.DB.Family inProjectSourceFamily, Autodesk.Revit.DB.Family inProjectDestFamily)
        {
            var document = inProjectDestFamily.Document;

            GetSourceDestParams_forProjectParameter(document, projectParamName, sourceTypeName, destTypeName, inProjectSourceFamily, inProjectDestFamily, out FamilySymbol destType, out Parameter sourceParam, out Parameter destParam);

            if (sourceParam != null && destParam != null)
            {
                var sourceParamWrapper = new InProjectParameterWrapper(document, sourceParam);
                var destParamWrapper = new InProjectParameterWrapper(document, destParam);

                return ParameterWrapper.CompareParamWrapperValue(sourceParamWrapper, destParamWrapper);
            }

            if (sourceParam == null && destParam == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the value only when both types have the parameter; destType is then non-null
        /// because destParam was found on it.
        /// </summary>
        private void SetProjecParameter(Tuple<string, object> projectParamName, string sourceTypeName, string destTypeName, Autodesk.Revit.DB.Family inProjectSourceFamily, Autodesk.Revit.DB.Family inProjectDestFamily)
        {
            var document = inProjectDestFamily.Document;

            GetSourceDestParams_forProjectParameter(document, projectParamName, sourceTypeName, destTypeName, inProjectSourceFamily, inProjectDestFamily, out FamilySymbol destType, out Parameter sourceParam, out Parameter destParam);

            if (sourceParam != null && destParam != null)
            {
                var sourceParamWrapper = new InProjectParameterWrapper(document, sourceParam);

                ParameterSetter(document, sourceParamWrapper, destParam, destType.Family);
            }
        }

        /// <summary>
        /// Finds the named symbols by exact name in each family. A string Item2 is matched against
        /// a shared parameter's GUID in its default string form, and an Int64 Item2 against the
        /// parameter id value. Any other Item2, or a missing type, leaves the parameter null.
        /// </summary>
        private static void GetSourceDestParams_forProjectParameter(Document document, Tuple<string, object> projectParamName, string sourceTypeName, string destTypeName, Autodesk.Revit.DB.Family inProjectSourceFamily, Autodesk.Revit.DB.Family inProjectDestFamily, out FamilySymbol destType, out Parameter sourceParam, out Parameter destParam)
        {
            FamilySymbol sourceType = inProjectSourceFamily.GetFamilySymbolIds().Select(x => document.GetElement(x) as FamilySymbol).FirstOrDefault(x => string.Equals(sourceTypeName, x?.Name));

            destType = inProjectDestFamily.GetFamilySymbolIds().Select(x => document.GetElement(x) as FamilySymbol).FirstOrDefault(x => string.Equals(destTypeName, x?.Name));

            sourceParam = null;
            destParam = null;


            if (projectParamName.Item2 is String guid)
            {
                sourceParam = sourceType?.GetOrderedParameters()?.FirstOrDefault(x => x.IsShared && string.Equals(guid, x.GUID.ToString()));
                destParam = destType?.GetOrderedParameters()?.FirstOrDefault(x => x.IsShared && string.Equals(guid, x.GUID.ToString()));
            }
            else if (projectParamName.Item2 is Int64 id)
            {
                sourceParam = sourceType?.GetOrderedParameters()?.FirstOrDefault(x => id == x.Id.GetIdValue());
                destParam = destType?.GetOrderedParameters()?.FirstOrDefault(x => id == x.Id.GetIdValue());
            }
        }

        /// <summary>
        /// Maps each type name to wrappers of every FamilyManager parameter evaluated for that
        /// type. A family document with no types uses CurrentType, giving a single entry.
        /// </summary>
        private Dictionary<string, List<FamilyParameterWrapper>> CalculateParametersPerFamilyType(Document FamilyDocument, List<Tuple<string, string>> familiesUsedInParamValues)
        {
            Dictionary<string, List<FamilyParameterWrapper>> result = new Dictionary<string, List<FamilyParameterWrapper>>();
            List<FamilyParameter> parametersOfFamily = new List<FamilyParameter>();
            foreach (FamilyParameter fp in FamilyDocument.FamilyManager.Parameters)
            {
                parametersOfFamily.Add(fp);
            }

            if (FamilyDocument.FamilyManager.Types.Size == 0)
            {
                gatherParametersForFamilyType(FamilyDocument, familiesUsedInParamValues, result, parametersOfFamily, FamilyDocument.FamilyManager.CurrentType);
            }
            else
            {
                foreach (FamilyType familyType in FamilyDocument.FamilyManager.Types)
                {
                    gatherParametersForFamilyType(FamilyDocument, familiesUsedInParamValues, result, parametersOfFamily, familyType);
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates every parameter for the given type. Each valid element id value that resolves
        /// to a FamilySymbol adds (family name, type name) to familiesUsedInParamValues. A null or
        /// blank type name falls back to the document title without its extension. A duplicate name
        /// keeps the first entry. A null type adds an empty list.
        /// </summary>
        private static void gatherParametersForFamilyType(Document FamilyDocument, List<Tuple<string, string>> familiesUsedInParamValues, Dictionary<string, List<FamilyParameterWrapper>> result, List<FamilyParameter> parametersOfFamily, FamilyType familyType)
        {
            var parameterList = new List<FamilyParameterWrapper>();

            if (familyType != null)
            {
                parameterList =
                    parametersOfFamily.Select(famParam => new FamilyParameterWrapper(FamilyDocument, familyType, famParam)).ToList();

                // Skips values that hold no element id or the invalid id.
                var elementIdsForFamilyTypes = parameterList.Where(x => x.BroadParameterValuePIwId?.ItemElementId != null && x.BroadParameterValuePIwId?.ItemElementId != ElementId.InvalidElementId.GetIdValue())
                                                           .Select(x => x.BroadParameterValuePIwId.ItemElementId.Value).ToList();

                if (elementIdsForFamilyTypes != null && elementIdsForFamilyTypes.Any())
                {
                    foreach (var elementIdForFamilyType in elementIdsForFamilyTypes)
                    {
                        var matchingFamType = FamilyDocument.GetElement(new ElementId(elementIdForFamilyType)) as FamilySymbol;
                        if (matchingFamType != null)
                        {
                            familiesUsedInParamValues.Add(new Tuple<string, string>(matchingFamType.FamilyName, matchingFamType.Name));
                        }
                    }
                }
            }

            var typeName = familyType?.Name;
            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = RevitUtils.GetFamilyFileNameWithoutExtension(FamilyDocument.Title);
            }

            if (!result.Keys.Contains(typeName))
            {
                result.Add(typeName, parameterList);
            }
        }
    }
}
