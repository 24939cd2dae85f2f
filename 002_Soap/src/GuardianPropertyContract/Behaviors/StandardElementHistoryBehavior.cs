/*
 * Gives a property item the changesets that contain at least one change record it matches, keeping
 * their original order. A null list leaves the entity untouched, while a list without matches sets
 * an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Soap.GuardianPropertyContract.Behaviors
{
    public class StandardElementHistoryBehavior: IElementHistoryBehavior
    {
        public void AcquireElementHistoryFromChangesetList(IPropertyItem entity, List<IChangeset>? changesetList)
        {
            if (changesetList != null)
            {
                var changesets = new List<IChangeset>();
                // A changeset is kept as soon as any one of its records matches the entity.
                foreach (var changeset in changesetList.Where(x => x.GetChangeRecords().Any(y => entity.MatchesWithChangeRecord(y))))
                {
                    changesets.Add(changeset);
                }

                entity.SetElementChangesets(changesets);
            }
        }
    }
}
