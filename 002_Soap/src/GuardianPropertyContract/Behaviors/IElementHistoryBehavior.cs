/*
 * Declares a single behavior that fills an item's element history from a list of changesets.
 */
namespace Soap.GuardianPropertyContract.Behaviors
{
    using Soap.RevitKnowledgebase;
    using System.Collections.Generic;

    public interface IElementHistoryBehavior
    {
        void AcquireElementHistoryFromChangesetList(IPropertyItem entity, List<IChangeset> changesetList);
    }
}
