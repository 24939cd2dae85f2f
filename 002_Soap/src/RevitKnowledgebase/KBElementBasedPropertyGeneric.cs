using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System;
using System.Collections.Generic;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// A Knowledgebase Property which gets and sets on the basis of a Group. NOTES: A group can be a Parameter or Category as well. This is not based on ElementId.
    /// </summary>
    /// <typeparam name="ConsumedType">Datatype of the value being Set.</typeparam>
    /// <typeparam name="ConsumerType">Revit Element Datatype, used for type conversions. Setting/Getting a value are not valid operations if the passed value cannot be converted to this type.</typeparam>
    public class KBElementBasedPropertyGeneric<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : Element
    {

        /// <summary>
        /// The setter takes an object, so elements and categories both go through
        /// ElementOrCategory.
        /// </summary>
        Func<ConsumerType, ElementId> GetterFunc { get; set; }
        Func<ConsumerType, object, bool> SetterFunc { get; set; }

        public static KBElementBasedPropertyGeneric<ConsumedType, ConsumerType> Create(Func<ConsumerType, ElementId> getterFunc, Func<ConsumerType, object, bool> setterFunc)
        {
            var newObj = new KBElementBasedPropertyGeneric<ConsumedType, ConsumerType>();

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
        /// Uses plain id equality, with no group or dependency check.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetterFunc.Invoke(targetElement) == IdToMatch;
        }

        /// <summary>
        /// Replaces only when both sides are the same kind, element or category, and the current id
        /// matches the source.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var replacedAValue = false;
            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                //both are elements
                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, destWrapper.ElementOrCategory);
            }
            else if (sourceWrapper.IsCategory && destWrapper.IsCategory)
            {
                //both are categories
                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, destWrapper.ElementOrCategory);
            }

            return replacedAValue;
        }


    }
}
