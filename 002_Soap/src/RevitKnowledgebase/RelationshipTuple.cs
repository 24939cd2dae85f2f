using System;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// One recorded relation: the user element uses the used element, as told by the detail.
    /// The same instance is kept in the user's consumed set and the used element's consumer set.
    /// </summary>
    [Serializable]
    public class RelationshipTuple
    {
        public RelationshipTuple(RelatedElementInfo user, RelatedElementInfo used, RelationDetail relationDetail)
        {
            User = user;
            Used = used;
            RelationDetail = relationDetail;
        }

        public RelatedElementInfo User { get; }

        public RelatedElementInfo Used { get; }

        public RelationDetail RelationDetail { get; }
    }
}
