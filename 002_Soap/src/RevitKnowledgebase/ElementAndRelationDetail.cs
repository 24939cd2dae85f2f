using System;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// An element found to be related to another one, with the detail of that relation.
    /// </summary>
    [Serializable]
    public class ElementAndRelationDetail
    {
        public RelatedElementInfo RelatedElementInfo { get; set; }

        public RelationDetail RelationDetail { get; set; }

        public static ElementAndRelationDetail Create(RelatedElementInfo relatedElementInfo, RelationDetail relationDetail)
        {
            return new ElementAndRelationDetail { RelatedElementInfo = relatedElementInfo, RelationDetail = relationDetail };
        }
    }
}
