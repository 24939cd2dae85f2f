/*
 * Works like the group-instance property in this folder, but applies to a group type: it inspects
 * the elements Revit reports as dependent on the GroupType. The FamilyType chosen in Create
 * decides whether FamilyInstance dependents or all non-type dependents are read. GetValues turns
 * those dependents into distinct type ids, DoesMatchValues looks for one type id among them, and
 * ReplaceMatching reports false and changes nothing.
 */
namespace Soap.RevitKnowledgebase
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Soap.LoadIntersepter.RevitKnowledgebase;
    using global::Soap.NewDocLoader.DocumentLevel;
    using global::Soap.Utils;
    using Autodesk.Revit.DB;

    internal class KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
        where ConsumerType : GroupType
    {
        /// <summary>
        /// External selects FamilyInstance dependents; System and any unlisted value use the
        /// inverted element-type filter.
        /// </summary>
        public enum FamilyType { External, System }

        public KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType ForFamilyType { get; set; }

        /// <summary>
        /// Only ForFamilyType is set; there is no other state, so the result can be shared between
        /// callers that need the same mode.
        /// </summary>
        public static KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType> Create(KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType familyType)
        {
            return new KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>
            {
                ForFamilyType = familyType
            };
        }

        /// <summary>
        /// Returns false for a null group type; the document-level flags and entity manager are
        /// accepted for the interface but are not used in the decision.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if(targetElement != null)
            {
                switch (ForFamilyType)
                {
                    case KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.External:
                        // An empty dependent list gives an empty list, not null, so the null check
                        // that follows only guards against GetDependentElements returning null.
                        var a = targetElement.GetDependentElements(new ElementClassFilter(typeof(FamilyInstance)))
                            ?.Select(x => document.GetElement(x))
                            ?.ToList();
                        if (a == null)
                            return false;
                        // True as soon as one dependent's type id equals IdToMatch; for example,
                        // dependents of types 7 and 9 match 9 but not 8.
                        return a.Any(x => x.GetTypeId() == IdToMatch);
                    case KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.System:
                    default:
                        // ElementIsElementTypeFilter(true) excludes element types, and the Where
                        // step removes entries that GetElement could not resolve, since their type
                        // id comes out null.
                        var b = targetElement.GetDependentElements(new ElementIsElementTypeFilter(true))
                            ?.Select(x => document.GetElement(x))
                            ?.Where(x => x?.GetTypeId() != null)
                            ?.ToList();
                        if (b == null)
                            return false;
                        return b.Any(x => x.GetTypeId() == IdToMatch);
                }

            }
            return false;
        }

        /// <summary>
        /// Lazy sequence: the dependents are read only when the caller enumerates, and a null group
        /// type yields nothing.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if(targetElement != null)
            {
                switch (ForFamilyType)
                {
                    case KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.External:
                        // Unresolved ids are mapped to InvalidElementId rather than dropped, and
                        // Distinct collapses repeated type ids so each type appears once.
                        var a = targetElement.GetDependentElements(new ElementClassFilter(typeof(FamilyInstance)))
                             .Select(x => document.GetElement(x)?.GetTypeId() ?? ElementId.InvalidElementId)
                             .ToList()
                             .Distinct()
                             .ToList();

                        foreach(var item in a)
                        {
                            yield return item;
                        }
                        break;
                    case KBPropertyGroupTypeContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.System:
                    default:
                        // Non-type dependents are mapped to their type ids and passed through
                        // WhereNN, then deduplicated before yielding.
                        var b = targetElement.GetDependentElements(new ElementIsElementTypeFilter(true))
                             .Select(x => document.GetElement(x)?.GetTypeId() ?? ElementId.InvalidElementId)
                             .WhereNN()
                             .ToList()
                             .Distinct()
                             .ToList();
                        foreach(var item in b)
                        {
                            yield return item;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Replacement is not supported here: it always returns false without reading the wrappers.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            return false;
        }
    }
}
