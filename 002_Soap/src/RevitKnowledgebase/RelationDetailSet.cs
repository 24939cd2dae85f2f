using Soap.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// The relations of one element on one side: what it uses (consumed set, the results name the
    /// used elements) or what uses it (consumer set, the results name the users). The flags tell
    /// how far the scan that filled it went.
    /// </summary>
    [Serializable]
    public class RelationDetailSet
    {
        public RelationDetailSet(bool relatedIsUsed)
        {
            RelatedIsUsed = relatedIsUsed;
        }

        /// <summary>
        /// True for a consumed set: the results name the used elements.
        /// </summary>
        public bool RelatedIsUsed { get; }

        public List<RelationResult> RelationResultList { get; private set; } = new List<RelationResult>();

        public bool IsSetComplete { get; set; }

        public bool IsSetLimited { get; set; }

        public bool IsLadderCheckComplete { get; set; }

        /// <summary>
        /// The entries that count as real usages: valid, and passed by the rules or a family's own symbol.
        /// </summary>
        public IEnumerable<RelationResult> RelationServiceEntries => RelationResultList.Where(x => RelationDetail.filterForPassedORFamEntries(x));

        public bool AnyIsApplied()
        {
            return RelationServiceEntries.Any(x => x.RelationDetail.IsApplied);
        }

        public void AddToList(RelationshipTuple relationshipTuple)
        {
            if (relationshipTuple != null && !RelationResultList.Any(x => x.RelationTuple == relationshipTuple))
            {
                RelationResultList.Add(new RelationResult(relationshipTuple, RelatedIsUsed));
            }
        }

        public void AddToList(IEnumerable<RelationshipTuple> relationshipTuples)
        {
            foreach (var relationshipTuple in relationshipTuples)
            {
                AddToList(relationshipTuple);
            }
        }

        public void RemoveFromList(RelationshipTuple relationshipTuple)
        {
            RelationResultList.RemoveAll(x => x.RelationTuple == relationshipTuple);
        }

        /// <summary>
        /// Drops the relations whose other end has one of the given element ids.
        /// </summary>
        public void RemoveFromList(IEnumerable<long?> elementIds)
        {
            if (elementIds == null)
            {
                return;
            }

            var ids = elementIds.ToList();
            RelationResultList.RemoveAll(x => x.RelatedElementInfo?.RevitObject?.DerivedId is { } id && ids.Contains(id.GetIdValue()));
        }

        /// <summary>
        /// One set holding the relations of all given sets; it is complete (and ladder checked)
        /// only when every set is, and limited when any is.
        /// </summary>
        public static RelationDetailSet Union(IEnumerable<RelationDetailSet> sets)
        {
            var setList = sets?.Where(x => x != null).ToList() ?? new List<RelationDetailSet>();
            var union = new RelationDetailSet(setList.FirstOrDefault()?.RelatedIsUsed ?? false)
            {
                IsSetComplete = setList.All(x => x.IsSetComplete),
                IsSetLimited = setList.Any(x => x.IsSetLimited),
                IsLadderCheckComplete = setList.All(x => x.IsLadderCheckComplete)
            };

            foreach (var result in setList.SelectMany(x => x.RelationResultList))
            {
                if (!union.RelationResultList.Any(x => x.RelationTuple == result.RelationTuple))
                {
                    union.RelationResultList.Add(result);
                }
            }

            return union;
        }
    }
}
