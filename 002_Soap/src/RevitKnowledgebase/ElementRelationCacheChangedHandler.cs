/*
 * Callback that receives the element's UniversalPropertyInfo and its RelationDetailSet.
 */
using Soap.Mapping.ClientModel;

namespace Soap.RevitKnowledgebase
{
    public delegate void ElementRelationCacheChangedHandler(UniversalPropertyInfo elementUPI, RelationDetailSet relationDetailSet);
}
