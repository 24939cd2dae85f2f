using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Everything the relation store knows of one element: the relations it is the user of
    /// (RelationshipTuples_INTEGRATED, shown as ConsumedSet_INTEGRATED) and the relations in which
    /// it is used (ConsumerSet_INTEGRATED).
    /// </summary>
    [Serializable]
    public class RelationOverview
    {
        public RelationOverview(RelatedElementInfo elementInfo)
        {
            ElementInfo = elementInfo;
        }

        public RelatedElementInfo ElementInfo { get; }

        public List<RelationshipTuple> RelationshipTuples_INTEGRATED { get; } = new List<RelationshipTuple>();

        public RelationDetailSet ConsumedSet_INTEGRATED { get; } = new RelationDetailSet(true);

        public RelationDetailSet ConsumerSet_INTEGRATED { get; } = new RelationDetailSet(false);

        /// <summary>
        /// Whether any user of this element uses it in a way that cannot be redirected to another
        /// element (a relation without detail, or one that is not replaceable).
        /// </summary>
        public bool HasAnyReadonlyUsage => ConsumerSet_INTEGRATED.RelationResultList.Any(x => x.RelationDetail == null || !x.RelationDetail.IsReplacable);

        public void SetRelationSetsCompleteStatus(bool isComplete)
        {
            ConsumedSet_INTEGRATED.IsSetComplete = isComplete;
            ConsumerSet_INTEGRATED.IsSetComplete = isComplete;
        }

        public void SetRelationSetAsLadderChecked()
        {
            ConsumedSet_INTEGRATED.IsLadderCheckComplete = true;
            ConsumerSet_INTEGRATED.IsLadderCheckComplete = true;
        }

        /// <summary>
        /// Keeps both lists in the order of their related elements' captions, so two overviews
        /// list (and compare) their relations alike.
        /// </summary>
        public void RefreshComparitiveValues()
        {
            Sort(ConsumedSet_INTEGRATED);
            Sort(ConsumerSet_INTEGRATED);
        }

        private static void Sort(RelationDetailSet set)
        {
            var sorted = set.RelationResultList.OrderBy(x => x.GroupDescription).ThenBy(x => x.DataDescription).ToList();
            set.RelationResultList.Clear();
            set.RelationResultList.AddRange(sorted);
        }

        /// <summary>
        /// All that this element uses: its consumed set joined with the relations it recorded as user.
        /// </summary>
        public RelationDetailSet ConsumedSetUNION_INTEGRATED()
        {
            var recorded = new RelationDetailSet(true) { IsSetComplete = ConsumedSet_INTEGRATED.IsSetComplete, IsLadderCheckComplete = ConsumedSet_INTEGRATED.IsLadderCheckComplete };
            recorded.AddToList(RelationshipTuples_INTEGRATED);
            return RelationDetailSet.Union(new[] { ConsumedSet_INTEGRATED, recorded });
        }

        /// <summary>
        /// Takes over the consumers of <paramref name="from"/>.
        /// </summary>
        public void AcquireConsumerElements(RelationOverview from, ElementRelationInfoStore elementRelationInfoStore)
        {
            AcquireConsumerElements(this, from, elementRelationInfoStore);
        }

        /// <summary>
        /// Moves the consumers of <paramref name="from"/> to <paramref name="to"/>: each user stops
        /// using <paramref name="from"/> and, with a target, uses the target with the same detail.
        /// Without a target the consumers are only released.
        /// </summary>
        public static void AcquireConsumerElements(RelationOverview to, RelationOverview from, ElementRelationInfoStore elementRelationInfoStore)
        {
            if (from == null || elementRelationInfoStore == null)
            {
                return;
            }

            foreach (var result in from.ConsumerSet_INTEGRATED.RelationResultList.ToList())
            {
                var user = result.RelationTuple.User;
                elementRelationInfoStore.RemoveRelation(user, from.ElementInfo);
                if (to != null)
                {
                    elementRelationInfoStore.AddRelation_INTEGRATED(to.ElementInfo?.RevitObject?.Document, user, to.ElementInfo, result.RelationDetail.Clone());
                }
            }
        }
    }
}
