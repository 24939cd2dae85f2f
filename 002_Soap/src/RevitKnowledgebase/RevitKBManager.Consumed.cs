using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBManager
    {
        /// <summary>Every knowledge-base rule, whatever document it applies to.</summary>
        private static IEnumerable<IKBRuleIGeneric> AllConsumerRules => RevitKBRuleFactory.AllRules();

        /// <summary>Whether the knowledge base knows of anything a property of this type can use (its dependents, read by GetConsumedElements).</summary>
        public static bool CanHaveDependents(PropertyType? propertyType) =>
            propertyType.HasValue && AllConsumerRules.Any(x => x.ConsumerObjectPropertyType == propertyType.Value);

        /// <summary>
        /// Records in the store what the context object uses: every rule whose user is of this
        /// property type gives the ids the object refers to, and each becomes a relation passed by
        /// rules.
        /// </summary>
        public static void GetConsumedElements(PropertyType propertyType, object contextObject, Document document, bool isMainDocument,
            DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationStore, bool incomingOnly)
        {
            if (document == null || contextObject == null || elementRelationStore == null)
                return;

            var userInfo = RelatedElementInfo.Create(document, contextObject, true, propertyType);
            foreach (var rule in RevitKBRuleFactory.GetKBRuleForReferred(propertyType, null).Where(x => x.IsRuleApplicableForDocument(document)))
            {
                foreach (var usedId in rule.GetConsumedElements(propertyType, contextObject, document, isMainDocument, documentEntityManager, incomingOnly).ToList())
                {
                    var usedInfo = RelatedElementInfo.Create(document, usedId, true, rule.PropertyType);
                    elementRelationStore.AddRelation_INTEGRATED(document, userInfo, usedInfo, RelationDetail.CreateForPassedByRules());
                }
            }
        }

        /// <summary>What the context object uses, after recording it in the store.</summary>
        public static RelationDetailSet GetConsumedElements_set(PropertyType propertyType, object contextObject, Document document, bool isMainDocument,
            DocumentEntityManagerBase documentEntityManager, ElementRelationInfoStore elementRelationStore, bool incomingOnly)
        {
            GetConsumedElements(propertyType, contextObject, document, isMainDocument, documentEntityManager, elementRelationStore, incomingOnly);
            return elementRelationStore?.GetAllUsedValuesByConsumingElement_INTEGRATED(document, contextObject);
        }

        /// <summary>
        /// The quick marks for an element that delete-and-check alone found: an element that no
        /// longer resolves, or that is the used element itself, is no usage; the rest get the
        /// rule-based marks.
        /// </summary>
        public static void MarkIgnoreElement_pureDeleteOnlyLightWeight(Document document, RelatedElementInfo user, RelatedElementInfo used, RelationDetail relationDetail)
        {
            if (user == null || used == null || relationDetail == null)
                return;

            if (user.RevitObject == null || (used.RevitObject != null && user.RevitObject.DerivedId == used.RevitObject.DerivedId))
            {
                relationDetail.IsInvalidEntry = true;
                return;
            }

            MarkIgnoreElement_ruleBased(document, user, used, relationDetail);
        }

        /// <summary>
        /// Whether the group holds one of the read-only usages (other than the group itself), so
        /// the group cannot take the replacement either.
        /// </summary>
        private static bool IsARelatedGroupReadonlyAndOnlyInstanceBecauseOfTheInputFamily(Group group, List<ElementAndRelationDetail> readonlyUsages)
        {
            if (group == null || readonlyUsages == null)
                return false;

            var memberIds = group.GetMemberIds();
            return readonlyUsages.Any(x => x?.RelatedElementInfo?.MainObject is Element element
                && element.Id != group.Id
                && memberIds.Contains(element.Id));
        }
    }
}
