using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// A Knowledgebase Property which is a collection and gets on the basis of ElementId but does not permit setting
    /// </summary>
    /// <typeparam name="ConsumedType">Datatype of the value being Set.</typeparam>
    /// <typeparam name="ConsumerType">Revit Element Datatype, used for type conversions. Setting/Getting a value are not valid operations if the passed value cannot be converted to this type.</typeparam>
    public class KBMultipleReadonlyElementIdBasedPropertyGeneric<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : Element
    {

        /// <summary>
        /// The getter returns several ids; there is no setter, so values can be read and matched
        /// but never replaced.
        /// </summary>
        Func<ConsumerType, IEnumerable<ElementId>> GetterFunc { get; set; }

        public static KBMultipleReadonlyElementIdBasedPropertyGeneric<ConsumedType, ConsumerType> Create(Func<ConsumerType, IEnumerable<ElementId>> getterFunc)
        {
            var newObj = new KBMultipleReadonlyElementIdBasedPropertyGeneric<ConsumedType, ConsumerType>();

            newObj.GetterFunc = getterFunc;

            return newObj;
        }

        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var idCollection = GetterFunc.Invoke(targetElement);
            // Invalid ids are skipped and a null collection gives nothing; null entries are not
            // filtered out.
            if (idCollection != default(IEnumerable<ElementId>) && idCollection.Any())
            {
                foreach (var id in idCollection)
                {
                    if (id != ElementId.InvalidElementId)
                        yield return id;
                }
            }
        }
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var idCollection = GetterFunc.Invoke(targetElement);
            if (idCollection == default(IEnumerable<ElementId>))
                return false;

            // Unlike GetValues, this does not skip invalid ids, so an InvalidElementId passed in
            // can match an invalid entry.
            return idCollection.Any(x => x == IdToMatch);
        }

        /// <summary>
        /// Always false, so this property is never changed during a replace.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            //this property doesnt support setter
            return false;
        }


    }
}
