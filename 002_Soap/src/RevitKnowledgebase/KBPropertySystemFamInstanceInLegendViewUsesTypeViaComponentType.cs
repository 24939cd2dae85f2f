/*
 * Reads and rewrites the element id stored in an element's built-in LEGEND_COMPONENT parameter,
 * which is the type the component refers to. Elements without that parameter produce no values and
 * never match. A replacement happens only when the stored id equals the source wrapper's
 * DerivedId.
 */
namespace Soap.RevitKnowledgebase
{
    using System.Collections.Generic;
    using global::Soap.LoadIntersepter.RevitKnowledgebase;
    using global::Soap.NewDocLoader.DocumentLevel;
    using Autodesk.Revit.DB;

    internal class KBPropertySystemFamInstanceInLegendViewUsesTypeViaComponentType<ConsumedType, ConsumerType> :
        IKBPropertyGeneric<ConsumerType>
        where ConsumedType : ElementType
        where ConsumerType : Element
    {

        /// <summary>
        /// True only when the target has a LEGEND_COMPONENT parameter and its element id equals
        /// IdToMatch; a null target or a missing parameter gives false.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement != null)
            {
                if (targetElement.get_Parameter(BuiltInParameter.LEGEND_COMPONENT)
                    is Parameter a)
                {
                    return a.AsElementId() == IdToMatch;
                }
            }
            return false;
        }

        /// <summary>
        /// Iterator yielding at most one id, the parameter's element id, and nothing for a null
        /// target or when the parameter is missing.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (targetElement == null)
            {
                yield break;
            }
            if ((targetElement.get_Parameter(BuiltInParameter.LEGEND_COMPONENT)
                is Parameter parameter))
            {
                yield return parameter.AsElementId();
            }
        }

        /// <summary>
        /// Writes the destination id into the parameter when the current value equals the source
        /// DerivedId and a destination id exists; Parameter.Set changes the document, so it must
        /// run inside a transaction.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            if (targetElement != null)
            {
                var a = targetElement.get_Parameter(BuiltInParameter.LEGEND_COMPONENT);
                if (a?.AsElementId() == sourceWrapper.DerivedId &&
                    destWrapper.DerivedId != null)
                {
                    a.Set(destWrapper.DerivedId);
                    return true;
                }
            }
            return false;
        }
    }
}
