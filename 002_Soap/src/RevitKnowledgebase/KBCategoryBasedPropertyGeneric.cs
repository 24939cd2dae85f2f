using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System;
using System.Collections.Generic;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// A Knowledgebase Property which gets and sets on the basis of a Category
    /// </summary>
    /// <typeparam name="ConsumedType">Datatype of the value being Set.</typeparam>
    /// <typeparam name="ConsumerType">Revit Element Datatype, used for type conversions. Setting/Getting a value are not valid operations if the passed value cannot be converted to this type.</typeparam>
    public class KBCategoryBasedPropertyGeneric<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : Category
    {

        /// <summary>
        /// Getter returns the id of the item the category points at; the setter takes the new
        /// Element, not an id.
        /// </summary>
        Func<ConsumerType, ElementId> GetterFunc { get; set; }
        Func<ConsumerType, Element, bool> SetterFunc { get; set; }

        public static KBCategoryBasedPropertyGeneric<ConsumedType, ConsumerType> Create(Func<ConsumerType, ElementId> getterFunc, Func<ConsumerType, Element, bool> setterFunc)
        {
            var newObj = new KBCategoryBasedPropertyGeneric<ConsumedType, ConsumerType>();

            newObj.GetterFunc = getterFunc;
            newObj.SetterFunc = setterFunc;

            return newObj;
        }

        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var id = GetterFunc.Invoke(targetElement);
            // A null or invalid id gives an empty sequence; valid ids yield once, calling the
            // getter a second time.
            if (id != null && id != ElementId.InvalidElementId)
                yield return GetterFunc.Invoke(targetElement);
        }
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetterFunc.Invoke(targetElement) == IdToMatch;
        }

        /// <summary>
        /// Swaps are done only when source and destination are both elements or both categories; a
        /// mixed pair makes no change unless the destination id is null or invalid.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var replacedAValue = false;
            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                //both are elements
                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, destWrapper.Element);
            }
            else if (sourceWrapper.IsCategory && destWrapper.IsCategory)
            {
                //both are categories
                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, destWrapper.Element);
            }
            else if (destWrapper.DerivedId == null || destWrapper.DerivedId == ElementId.InvalidElementId)
            {
                //Destination is INVALID/NULL, Purge the item

                if (GetterFunc.Invoke(targetElement) == sourceWrapper.DerivedId)
                    replacedAValue = SetterFunc.Invoke(targetElement, null);
            }

            return replacedAValue;
        }

    }
}
