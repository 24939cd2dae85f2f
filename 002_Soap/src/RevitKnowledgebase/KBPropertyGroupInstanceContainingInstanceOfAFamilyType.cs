/*
 * Finds the types used by the elements that Revit reports as dependent on a model group instance.
 * ForFamilyType is set once through Create and picks which dependents are examined. External takes
 * FamilyInstance dependents, and System takes every dependent that is not itself an element type.
 * GetValues lists the distinct type ids of those dependents, DoesMatchValues checks whether any of
 * them has a given type id, and ReplaceMatching never changes anything.
 */
namespace Soap.RevitKnowledgebase
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Soap.LoadIntersepter.RevitKnowledgebase;
    using global::Soap.NewDocLoader.DocumentLevel;
    using global::Soap.Utils;
    using Autodesk.Revit.DB;

    internal class KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
        where ConsumerType : Group
    {
        /// <summary>
        /// Chooses which dependents are inspected; a value outside these two falls into the System
        /// branch through the default label.
        /// </summary>
        public enum FamilyType { External, System }

        public KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType ForFamilyType { get; set; }

        /// <summary>
        /// Factory for the property; the chosen FamilyType is its only state, so two instances
        /// created with the same value behave alike.
        /// </summary>
        public static KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType> Create(KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType familyType)
        {
            return new KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>
            {
                ForFamilyType = familyType
            };
        }

        /// <summary>
        /// The main-document flag, entity manager and incoming flag are not read here; only the
        /// group's dependents and their type ids decide the answer, and a null group gives false.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement != null)
            {
                switch (ForFamilyType)
                {
                    case KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.External:
                        var a = targetElement.GetDependentElements(new ElementClassFilter(typeof(FamilyInstance)))
                            ?.Select(x => document.GetElement(x))
                            ?.ToList();
                        if (a == null)
                            return false;
                        // Compares each dependent's type id with IdToMatch using ElementId
                        // equality and stops at the first hit.
                        return a.Any(x => x.GetTypeId() == IdToMatch);
                    case KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.System:
                    default:
                        // The filter is built with true, which inverts it, so it keeps dependents
                        // that are not element types; the Where step then drops ids the document
                        // could not resolve, because a null element gives a null type id.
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
        /// Iterator method: nothing is queried until the caller enumerates the result, and a null
        /// group yields an empty sequence.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if(targetElement != null)
            {
                switch (ForFamilyType)
                {
                    case KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.External:
                        // A dependent id the document cannot resolve becomes InvalidElementId and
                        // stays in the output; Distinct then removes repeats, so three instances
                        // of types 101, 101 and 202 yield 101 and 202.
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
                    case KBPropertyGroupInstanceContainingInstanceOfAFamilyType<ConsumedType, ConsumerType>.FamilyType.System:
                    default:
                        // Maps the non-type dependents to type ids in the same way, then passes
                        // them through WhereNN before repeats are removed.
                        var b = targetElement.GetDependentElements(new ElementIsElementTypeFilter(true))
                             .Select(x => document.GetElement(x)?.GetTypeId() ?? ElementId.InvalidElementId)
                             ?.WhereNN()
                             ?.ToList()
                             ?.Distinct()
                             ?.ToList();
                        foreach(var item in b)
                        {
                            yield return item;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Always returns false and leaves the document untouched, so callers never get a
        /// replacement from this property.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            return false;
        }
    }
}
