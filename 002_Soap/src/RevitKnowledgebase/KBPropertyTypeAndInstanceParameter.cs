/*
 * Finds and rewrites element-id references held in a Revit element's parameters, limited by
 * TargetProperty to either family-type references or material references. GetValues yields ids
 * from the consumer element's own parameters, then from the parameters of the first non-type
 * element in the same category whose type id equals the consumer's id. DoesMatchValues checks only
 * the consumer's own parameters. ReplaceMatching walks the same two parameter sets, and for each
 * qualifying parameter rewrites every element in the document whose value for that parameter
 * equals the source id. Parameters named on IgnoreParamList are skipped in all three paths.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// ConsumerType is the element whose parameters are read or rewritten. It must derive from
    /// Element so that Parameters, Category and Id are available.
    /// </summary>
    public class KBPropertyTypeAndInstanceParameter<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : Element
    {
        /// <summary>
        /// Selects which parameters are inspected: ElementType takes family-type or untyped
        /// parameters, and Material takes material-typed parameters. Each method tests this with
        /// two separate ifs, so a single instance only ever follows one of the two branches.
        /// </summary>
        public KBPropertyTypeAndInstanceParameterProperty TargetProperty { get; set; }

        /// <summary>
        /// Factory that sets TargetProperty. An instance built without it keeps the enum default,
        /// ElementType.
        /// </summary>
        public static KBPropertyTypeAndInstanceParameter<ConsumedType, ConsumerType> Create(KBPropertyTypeAndInstanceParameterProperty targetProperty) 
        {
            var retval = new KBPropertyTypeAndInstanceParameter<ConsumedType, ConsumerType>();

            retval.TargetProperty = targetProperty;


            return retval;
        }

        /// <summary>
        /// Parameter names excluded from every scan. Matching is exact and case-sensitive, so
        /// "type" would not be skipped.
        /// </summary>
        static List<string> IgnoreParamList = new List<string>()
{
    "Type",
    "TypeId",
    "Family",
    "Family and Type",
};

        [Obsolete]
        static bool HasAnyElementMatchingParamValue(Document document, ElementId sourceElementId, ElementId parameterId, ConsumerType targetElement)
        {
            // Collects every element in the document whose parameterId value equals
            // sourceElementId, then reports whether targetElement is among them.
            var typeFilter = new ElementParameterFilter(new FilterElementIdRule(new ParameterValueProvider(parameterId),
                new FilterNumericEquals(), sourceElementId));

            var elements = new FilteredElementCollector(document).WherePasses(typeFilter).Select(x => x.Id);

            if (elements.Contains(targetElement.Id))
                return true;

            return false;
        }

        /// <summary>
        /// Compares the parameter's own stored id with IdToMatch. Only ElementId-storage parameters
        /// can match.
        /// </summary>
        static bool HasAnyElementMatchingParamValue(Document document, ElementId IdToMatch, Parameter parameter, ConsumerType targetElement)
        {
            if (parameter.StorageType != StorageType.ElementId)
            {
                return false;
            }

            // Get the current element ID in the parameter
            ElementId currentIdInElement = parameter.AsElementId();

            // ElementId equality compares the underlying id values, so two separate ElementId
            // objects holding 1234 compare equal.
            if (IdToMatch == currentIdInElement)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rewrites references across the whole document, not just on the consumer element. It
        /// returns true if at least one element was changed. Because it calls Parameter.Set, it
        /// must run inside an open Revit transaction.
        /// </summary>
        static bool ReplaceFamilyTypeInAllElementsUsingThisParam(Document document, ElementId sourceElementId,
            ElementId destElementId, Definition definition, ElementId parameterId)
        {
            var retval = false;
            // Uses the parameter's id as the filter key, so only elements that currently hold
            // sourceElementId in that parameter are visited.
            var typeFilter = new ElementParameterFilter(new FilterElementIdRule(new ParameterValueProvider(parameterId),
                new FilterNumericEquals(), sourceElementId));

            foreach (var element in new FilteredElementCollector(document).WherePasses(typeFilter))
            {

                // The filter matched by parameter id, but the write goes through
                // get_Parameter(definition). An element whose definition lookup returns null or a
                // read-only parameter is skipped.
                if (CheckAndReplaceElementParameter(sourceElementId, destElementId, element, definition))
                {
                    retval = true;
                }

            }

            return retval;
        }

        /// <summary>
        /// Sets one element's parameter to destElementId only when it currently holds
        /// sourceElementId. For example, a value of 1234 with source 1234 and dest 5678 becomes
        /// 5678 and the method returns true.
        /// </summary>
        static bool CheckAndReplaceElementParameter(ElementId sourceElementId, ElementId destElementId, Element element,
            Definition definition)
        {
            //Susbet of ReplaceFamilyTypeInAllElementsUsingThisParam
   
            var parameter = element.get_Parameter(definition);

            ElementId? id = parameter?.AsElementId();

            // Read-only parameters are left unchanged and count as no match, so the caller's
            // result is not set to true for them.
            if (parameter != null && id != null && id == sourceElementId && !parameter.IsReadOnly)
            {
                parameter.Set(destElementId);

                return true;
            }

            return false;

        }


        /// <summary>
        /// A null name, from a parameter with no Definition, never equals a list entry, so it is
        /// not ignored.
        /// </summary>
        bool IsParamOnIgnoreList(string paramName)
        {
            var ignoreList = IgnoreParamList;
            if (ignoreList == null)
            {
                return false;
            }

            return ignoreList.Any(x => string.Equals(x,paramName));
        }
        /// <summary>
        /// Returns true as soon as one qualifying parameter on targetElement holds IdToMatch.
        /// Unlike GetValues, it does not look at the element's instance. A null targetElement
        /// yields false.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument,
            DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement != null)
            {
                foreach (Parameter parameter in targetElement.Parameters)
                {
                    if (!IsParamOnIgnoreList(parameter.Definition?.Name))
                    {

                        if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.ElementType)
                        {
                            // A parameter counts as a type reference when its data type is a
                            // family type, or when its data type is empty. A parameter with no
                            // Definition passes neither test.
                            if (ForgeTypeUtils.IsFamilyType(parameter.Definition?.GetDataType()) || parameter.Definition?.GetDataType()?.Empty() == true)
                            {
                                if (HasAnyElementMatchingParamValue(document, IdToMatch, parameter, targetElement))
                                {
                                    return true;
                                }
                            }
                        }

                        if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.Material)
                        {
                            if (ForgeTypeUtils.IsMaterialType(parameter.Definition?.GetDataType()))
                            {
                                if (HasAnyElementMatchingParamValue(document, IdToMatch, parameter, targetElement))
                                {
                                    return true;
                                }
                            }
                    

                        }
                        

                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Lazy iterator: nothing is read until the caller enumerates the result. The same id can
        /// be yielded more than once if several parameters, or both the element and its instance,
        /// reference it.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument,
            DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement != null)
            {
                foreach (Parameter parameter in targetElement.Parameters)
                {
                    if (!IsParamOnIgnoreList(parameter.Definition?.Name))
                    {

                        if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.ElementType)
                        {
                            if (ForgeTypeUtils.IsFamilyType(parameter.Definition?.GetDataType()) || parameter.Definition?.GetDataType()?.Empty() == true)
                            {
                                // Parameters without a value, or holding InvalidElementId,
                                // contribute nothing.
                                if (parameter.HasValue)
                                {
                                    // Get the current element ID in the parameter
                                    ElementId currentIdInElement = parameter.AsElementId();

                                    if (currentIdInElement != null && currentIdInElement != ElementId.InvalidElementId)
                                    {
                                        yield return currentIdInElement;
                                        // Once an id has been yielded for this parameter, the loop
                                        // moves straight to the next parameter.
                                        continue;
                                    }
                                }
                            }
                        }

                        if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.Material)
                        {
                            if (ForgeTypeUtils.IsMaterialType(parameter.Definition?.GetDataType()))
                            {
                                if (parameter.HasValue)
                                {
                                    // Get the current element ID in the parameter
                                    ElementId currentIdInElement = parameter.AsElementId();

                                    if (currentIdInElement != null && currentIdInElement != ElementId.InvalidElementId)
                                    {
                                        yield return currentIdInElement;
                                        continue;
                                    }
                                }
                            }
                        }



                    }

                }
            }

            // Treats targetElement as a type. It looks up a placed element of the same category
            // whose type id is targetElement.Id, so that instance-level references to the type are
            // also reported.
            if (targetElement?.Category != null)
            {
                // Only the first matching instance is inspected. Other instances of the same type
                // contribute no ids here.
                var instanceElement = new FilteredElementCollector(document).OfCategoryId(targetElement.Category.Id).
                    WhereElementIsNotElementType().FirstOrDefault(x => x.GetTypeId() == targetElement.Id);

                if (instanceElement != null)
                {
                    foreach (Parameter parameter in instanceElement.Parameters)
                    {
                        if (!IsParamOnIgnoreList(parameter.Definition?.Name))
                        {

                            if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.ElementType)
                            {
                                if (ForgeTypeUtils.IsFamilyType(parameter.Definition?.GetDataType()) || parameter.Definition?.GetDataType()?.Empty() == true)
                                {
                                    if (parameter.HasValue)
                                    {
                                        // Get the current element ID in the parameter
                                        ElementId currentIdInElement = parameter.AsElementId();

                                        if (currentIdInElement != null && currentIdInElement != ElementId.InvalidElementId)
                                        {
                                            yield return currentIdInElement;
                                            continue;
                                        }
                                    }    
                                }
                            }

                            if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.Material)
                            {
                                if (ForgeTypeUtils.IsMaterialType(parameter.Definition?.GetDataType()))
                                {
                                    if (parameter.HasValue)
                                    {
                                        // Get the current element ID in the parameter
                                        ElementId currentIdInElement = parameter.AsElementId();

                                        if (currentIdInElement != null && currentIdInElement != ElementId.InvalidElementId)
                                        {
                                            yield return currentIdInElement;
                                            continue;
                                        }
                                    }
                                }
                            }

                        }

                    }

                }
            }

        }

        /// <summary>
        /// Replaces references to sourceWrapper.DerivedId with destWrapper.DerivedId. It returns
        /// true if any element anywhere in the document was changed. Both wrappers must represent
        /// elements; otherwise nothing is done and false is returned.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper,RevitObject destWrapper)
        {
            //Fixup ref to source need to be replaced with dest
            var retval = false;
            
            if (sourceWrapper.IsElement && destWrapper.IsElement && targetElement != null)
            {
                
                foreach (Parameter parameter in targetElement.Parameters)
                {
                    if (!IsParamOnIgnoreList(parameter.Definition?.Name))
                    {
                        if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.ElementType)
                        {
                            if (ForgeTypeUtils.IsFamilyType(parameter.Definition?.GetDataType()) || parameter.Definition?.GetDataType()?.Empty() == true)
                            {
                                // The source and destination ids come from the wrappers, not from
                                // the parameter's current value. Each qualifying parameter
                                // therefore triggers a document-wide search for elements holding
                                // the source id.
                                if (ReplaceFamilyTypeInAllElementsUsingThisParam(document, sourceWrapper.DerivedId,
                                        destWrapper.DerivedId, parameter.Definition, parameter.Id))
                                {
                                   retval = true;
                                }
                            }
                        }

                        if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.Material)
                        {
                            if (ForgeTypeUtils.IsMaterialType(parameter.Definition?.GetDataType()))
                            {
                                if (ReplaceFamilyTypeInAllElementsUsingThisParam(document, sourceWrapper.DerivedId,
                                        destWrapper.DerivedId, parameter.Definition, parameter.Id))
                                {
                                    retval = true;
                                }
                            }

                        }
                       
                    }
                    
                }

                // Repeats the pass on the first instance of this type, so that instance parameters
                // holding the source id are also rewritten.
                if (targetElement.Category != null)
                {
                    // Same lookup as in GetValues: the first non-type element in the category
                    // whose type id equals the consumer's id.
                    var instanceElement = new FilteredElementCollector(document).OfCategoryId(targetElement.Category.Id).
                        WhereElementIsNotElementType().FirstOrDefault(x=> x.GetTypeId() == targetElement.Id);

                    if (instanceElement != null)
                    {
                        foreach (Parameter parameter in instanceElement.Parameters)
                        {
                            if (!IsParamOnIgnoreList(parameter.Definition?.Name))
                            {
                                if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.ElementType)
                                {
                                    if (ForgeTypeUtils.IsFamilyType(parameter.Definition?.GetDataType()) || parameter.Definition?.GetDataType()?.Empty() == true)
                                    {
                                        if (ReplaceFamilyTypeInAllElementsUsingThisParam(document, sourceWrapper.DerivedId,
                                                destWrapper.DerivedId, parameter.Definition, parameter.Id))
                                        {
                                            retval = true;
                                        }
                                    }
                                }

                                if (TargetProperty == KBPropertyTypeAndInstanceParameterProperty.Material)
                                {
                                    if (ForgeTypeUtils.IsMaterialType(parameter.Definition?.GetDataType()))
                                    {
                                        if (ReplaceFamilyTypeInAllElementsUsingThisParam(document, sourceWrapper.DerivedId,
                                                destWrapper.DerivedId, parameter.Definition, parameter.Id))
                                        {
                                            retval = true;
                                        }
                                    }

                                }

                            }

                        }

                    }
                }
                
            }
            

            return retval;
        }

        /// <summary>
        /// The kind of reference a KBPropertyTypeAndInstanceParameter instance reads and rewrites.
        /// </summary>
        public enum KBPropertyTypeAndInstanceParameterProperty
        {
            ElementType,
            Material
        }

    }
}
