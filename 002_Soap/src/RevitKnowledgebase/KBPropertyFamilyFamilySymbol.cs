/*
 * Links a family to the ids returned by its GetFamilySymbolIds, so that a symbol can be found
 * through the family that owns it. GetValues returns those ids, or an empty list for a null
 * family, and DoesMatchValues searches them for an equal id. ReplaceMatching makes no change and
 * reports false, so this relation is only ever read, never rewritten.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Soap.NewDocLoader.DocumentLevel;

namespace Soap.RevitKnowledgebase
{
    public class KBPropertyFamilyFamilySymbol<ConsumedType, ConsumerType>
         : Soap.LoadIntersepter.RevitKnowledgebase.IKBPropertyGeneric<ConsumerType>
         where ConsumedType : FamilySymbol
         where ConsumerType : Family
    {
        public static KBPropertyFamilyFamilySymbol<ConsumedType, ConsumerType> Create()
        {
            return new KBPropertyFamilyFamilySymbol<ConsumedType, ConsumerType>();
        }

        
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement != null)
                return targetElement.GetFamilySymbolIds();
            return new List<ElementId>();
        }

        /// <summary>
        /// A null family yields an empty list, so it never matches.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            return false;
        }
        

    }
}
