/*
 * Treats a single ElementId reference on an element, read and written through supplied delegates,
 * as a knowledgebase property. GetValues yields the id when it is valid, DoesMatchValues compares
 * it with a target id, and ReplaceMatching passes the destination's id to the setter. For an
 * element in a group, a match also requires at least one dependent element. That lookup is cached
 * in the property-scan cache while caching is active.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.ProjectCleanup.Cache;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// A Knowledgebase Property which gets and sets on the basis of ElementId
    /// </summary>
    /// <typeparam name="ConsumedType">Datatype of the value being Set.</typeparam>
    /// <typeparam name="ConsumerType">Revit Element Datatype, used for type conversions. Setting/Getting a value are not valid operations if the passed value cannot be converted to this type.</typeparam>
    public class KBElementIdBasedPropertyGeneric<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : Element
    {

        /// <summary>
        /// The getter may return null or InvalidElementId, and GetValues treats both as having no
        /// value.
        /// </summary>
        Func<ConsumerType, ElementId> GetterFunc { get; set; }
        /// <summary>
        /// Receives the destination's DerivedId, and its bool result is passed back unchanged as
        /// ReplaceMatching's result.
        /// </summary>
        Func<ConsumerType, ElementId, bool> SetterFunc { get; set; }

        public static KBElementIdBasedPropertyGeneric<ConsumedType, ConsumerType> Create(Func<ConsumerType, ElementId> getterFunc, Func<ConsumerType, ElementId, bool> setterFunc)
        {
            var newObj = new KBElementIdBasedPropertyGeneric<ConsumedType, ConsumerType>();

            newObj.GetterFunc = getterFunc;
            newObj.SetterFunc = setterFunc;

            return newObj;
        }

        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var id = GetterFunc.Invoke(targetElement);
            if (id != null && id != ElementId.InvalidElementId)
                yield return id;
        }
        /// <summary>
        /// An element with a valid GroupId matches only if it has at least one dependent element
        /// and its referenced id equals IdToMatch. Any other element is matched on the id alone.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement.GroupId != null && targetElement.GroupId != ElementId.InvalidElementId)
            {
                IEnumerable<ElementId> dependentIds = null;
                // The key is built per element; for example, element 1234 gives
                // Element.GetDependentElements_1234.
                var key = $"Element.GetDependentElements_{targetElement.Id}";

                IList<ElementId> list = null;
                // A cached list that is null counts as a miss and is computed again below.
                if (PropertyScanningHelperCache.IsPropertyScanCachingActive() && PropertyScanningHelperCache.GetValue(key, out list) && list != null)
                {
                    dependentIds = list;
                }
                if (dependentIds == null)
                {
                    dependentIds = targetElement.GetDependentElements(null);

                    // Freshly computed dependents are cached for 10 minutes, and only while
                    // caching is active.
                    if (PropertyScanningHelperCache.IsPropertyScanCachingActive())
                        PropertyScanningHelperCache.AddValue(key, dependentIds, new TimeSpan(0, 10, 0));

                }

                return dependentIds.Any() && GetterFunc.Invoke(targetElement) == IdToMatch;
            }
            else
                return GetterFunc.Invoke(targetElement) == IdToMatch;
        }
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var replacedAValue = false;
            // Element pairs and category pairs both give the setter the destination's DerivedId,
            // and only when the current id equals the source's. Mixed pairs return false without
            // calling the setter.
            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                //both are elements
                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, destWrapper.DerivedId);
            }
            else if (sourceWrapper.IsCategory && destWrapper.IsCategory)
            {
                //both are categories
                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, destWrapper.DerivedId);
            }

            return replacedAValue;
        }

    }
}
