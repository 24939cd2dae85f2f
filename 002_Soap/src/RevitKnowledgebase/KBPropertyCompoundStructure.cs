/*
 * Reads and rewrites the material or profile ids that a host type's compound structure refers to.
 * Which of the two it handles is chosen when the instance is created through Create. GetValues
 * walks the layers first, then the regular sweeps, then the reveals, and yields every valid id it
 * finds; DoesMatchValues searches that sequence lazily. ReplaceMatching edits the same three
 * places on the structure taken from the element, swapping ids equal to the source wrapper's
 * DerivedId for the destination's. It writes the structure back to the element only when something
 * changed.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Soap.NewDocLoader.DocumentLevel;


namespace Soap.RevitKnowledgebase
{
    public class KBPropertyCompoundStructure<ConsumedType, ConsumerType>
         : Soap.LoadIntersepter.RevitKnowledgebase.IKBPropertyGeneric<ConsumerType>
         where ConsumerType : HostObjAttributes
    {
        /// <summary>
        /// Selects which id kind every method reads or writes: MaterialId covers layer and sweep
        /// materials, and ProfileId covers structural deck profiles and sweep profiles.
        /// </summary>
        public enum KBPropertyCompoundStructureProperty
        {
            MaterialId = 0,
            ProfileId = 1
        }
        /// <summary>
        /// Defaults to MaterialId, so an instance built with the implicit constructor instead of
        /// Create inspects materials.
        /// </summary>
        private KBPropertyCompoundStructureProperty TargetProperty { get; set; } = KBPropertyCompoundStructureProperty.MaterialId;

        public static KBPropertyCompoundStructure<ConsumedType, ConsumerType> Create(KBPropertyCompoundStructureProperty targetProperty)
        {
            return new KBPropertyCompoundStructure<ConsumedType, ConsumerType>()
            {
                TargetProperty = targetProperty
            };
        }
        

        /// <summary>
        /// Returns the chosen id of one sweep or reveal, or null when that id is missing or
        /// invalid, so callers only need one null test.
        /// </summary>
        private ElementId GetCompoundStructurePropertyValue(WallSweepInfo wallSweepInfo)
        {
            if (TargetProperty == KBPropertyCompoundStructureProperty.MaterialId)
            {
                var wallSweepMaterialId = wallSweepInfo?.MaterialId;
                if (wallSweepMaterialId != null && wallSweepMaterialId != ElementId.InvalidElementId)
                    return wallSweepMaterialId;
            }
            else if(TargetProperty == KBPropertyCompoundStructureProperty.ProfileId)
            {
                var wallSweepProfileMaterialId = wallSweepInfo.ProfileId;
                if (wallSweepProfileMaterialId != null && wallSweepProfileMaterialId != ElementId.InvalidElementId)
                    return wallSweepProfileMaterialId;
            }
            return null;
        }
        /// <summary>
        /// Lazily yields ids in a fixed order: each layer in index order, then every RegularSweep,
        /// then every Reveal. Invalid ids are skipped but duplicates are not, so a material used by
        /// three layers appears three times. A null target, or an element without a compound
        /// structure, yields nothing.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var HoAT = (HostObjAttributes)targetElement;
            var compoundStructure = HoAT?.GetCompoundStructure();
            if (compoundStructure != null)
            {
                for (int c = 0; c < compoundStructure.LayerCount; c++)
                {
                    if (TargetProperty == KBPropertyCompoundStructureProperty.MaterialId)
                    {
                        var id = compoundStructure.GetMaterialId(c);
                        if (id != null && id != ElementId.InvalidElementId)
                            yield return id;
                    }
                    else if (TargetProperty == KBPropertyCompoundStructureProperty.ProfileId)
                    {
                        // For ProfileId, only layers flagged as structural decks contribute,
                        // because other layers have no deck profile to read.
                        var isStructuralDeck = compoundStructure.IsStructuralDeck(c);
                        if (isStructuralDeck)
                        {
                            var deckProfileId = compoundStructure.GetDeckProfileId(c);
                            if (deckProfileId != null && deckProfileId != ElementId.InvalidElementId)
                                yield return deckProfileId;
                        }
                    }

                }
                // Sweeps are read only after every layer has been yielded, so a caller that stops
                // early, as DoesMatchValues does, may never reach them.
                var wallRegions = compoundStructure.GetWallSweepsInfo(WallSweepType.RegularSweep);
                if (wallRegions?.Count > 0)
                {
                    foreach (var wall in wallRegions)
                    {
                        var val = GetCompoundStructurePropertyValue(wall);
                        if (val != null && val != ElementId.InvalidElementId)
                            yield return val;
                    }
                }
                var wallSweeps = compoundStructure.GetWallSweepsInfo(WallSweepType.Reveal);
                if (wallSweeps?.Count > 0)
                {
                    foreach (var wall in wallSweeps)
                    {
                        var val = GetCompoundStructurePropertyValue(wall);
                        if (val != null && val != ElementId.InvalidElementId)
                            yield return val;
                    }
                }
            }
        }

        /// <summary>
        /// Any stops at the first equal id, so later layers and sweeps are read only when the
        /// earlier ones fail to match.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        /// <summary>
        /// Returns true only when at least one layer, sweep or reveal was changed and the structure
        /// was written back. A null structure, or a wrapper that is not an element, returns false
        /// and writes nothing.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var retVal = false;
            var atLeastOneUpdated = false;

            var compoundStructure = targetElement.GetCompoundStructure();
            // Shared by both sweep passes and raised once per changed sweep, so replacement Ids
            // keep rising across the whole call.
            var offSetSweepId = 0;


            if (compoundStructure != null)
            {
                for (int c = 0; c < compoundStructure.LayerCount; c++)
                {
                    // Both wrappers must be elements because only their DerivedId values are
                    // compared and written; otherwise this pass changes nothing.
                    if (sourceWrapper.IsElement && destWrapper.IsElement)
                    {
                        if (TargetProperty == KBPropertyCompoundStructureProperty.MaterialId)
                        {
                            var id = compoundStructure.GetMaterialId(c);
                            if (id != null && id == sourceWrapper.DerivedId)
                            {
                                // Only layers whose current id equals the source id are rewritten;
                                // layers using other ids keep theirs.
                                compoundStructure.SetMaterialId(c, destWrapper.DerivedId);
                                atLeastOneUpdated = true;
                            }
                        }
                        else if (TargetProperty == KBPropertyCompoundStructureProperty.ProfileId)
                        {
                            var isStructuralDeck = compoundStructure.IsStructuralDeck(c);
                            if (isStructuralDeck)
                            {
                                var deckProfileId = compoundStructure.GetDeckProfileId(c);
                                if (deckProfileId != null && deckProfileId == sourceWrapper.DerivedId)
                                {
                                    compoundStructure.SetDeckProfileId(c, destWrapper.DerivedId);
                                    atLeastOneUpdated = true;
                                }
                            }
                        }
                    }
                }
                var wallSweeps = compoundStructure.GetWallSweepsInfo(WallSweepType.RegularSweep);
                if (wallSweeps?.Count > 0)
                {
                    // The highest Id among the sweeps as read before any change. New Ids are taken
                    // above it, so they cannot repeat any of those Ids.
                    var maxId = wallSweeps.Max(x => x.Id);
                    foreach (var wall in wallSweeps)
                    {
                        var val = false;
                        if (sourceWrapper.IsElement && destWrapper.IsElement)
                        {
                            if (TargetProperty == KBPropertyCompoundStructureProperty.MaterialId)
                            {
                                var id = wall.MaterialId;
                                if (id != null && id == sourceWrapper.DerivedId)
                                {
                                    wall.MaterialId = destWrapper.DerivedId;
                                    val = true;
                                }
                            }
                            else if (TargetProperty == KBPropertyCompoundStructureProperty.ProfileId)
                            {
                                var pId = wall.ProfileId;
                                if (pId != null && pId == sourceWrapper.DerivedId)
                                {
                                    wall.ProfileId = destWrapper.DerivedId;
                                    val = true;
                                }
                            }
                        }
                        // A changed sweep info is applied by removing the sweep under its old Id
                        // and adding the edited copy under a fresh Id. Example: for sweeps with
                        // Ids 0, 1 and 2 where 1 and 2 match, maxId is 2, so they come back with
                        // Ids 3 and 4 (offsets 1 and 2).
                        if (val)
                        {
                            atLeastOneUpdated = true;
                            compoundStructure.RemoveWallSweep(WallSweepType.RegularSweep, wall.Id);
                            offSetSweepId += 1;
                            wall.Id = maxId + offSetSweepId;
                            compoundStructure.AddWallSweep(wall);
                        }
                    }
                }
                // Reveals use the same remove-and-add step with their own maxId but continue the
                // shared offset. If two sweeps changed and reveal Ids go up to 1, the first
                // changed reveal gets Id 1 + 3 = 4.
                var regions = compoundStructure.GetWallSweepsInfo(WallSweepType.Reveal);
                if (regions?.Count > 0)
                {
                    var maxId = regions.Max(x => x.Id);
                    foreach (var region in regions)
                    {
                        var val = false;
                        if (sourceWrapper.IsElement && destWrapper.IsElement)
                        {
                            if (TargetProperty == KBPropertyCompoundStructureProperty.MaterialId)
                            {
                                var id = region.MaterialId;
                                if (id != null && id == sourceWrapper.DerivedId)
                                {
                                    region.MaterialId = destWrapper.DerivedId;
                                    val = true;
                                }
                            }
                            else if (TargetProperty == KBPropertyCompoundStructureProperty.ProfileId)
                            {
                                var pId = region.ProfileId;
                                if (pId != null && pId == sourceWrapper.DerivedId)
                                {
                                    region.ProfileId = destWrapper.DerivedId;
                                    val = true;
                                }
                            }
                        }
                        if (val)
                        {
                            atLeastOneUpdated = true;
                            compoundStructure.RemoveWallSweep(WallSweepType.Reveal, region.Id);
                            offSetSweepId += 1;
                            region.Id = maxId + offSetSweepId;
                            compoundStructure.AddWallSweep(region);
                        }
                    }
                }
                // The structure is assigned back only after all three passes, so every layer,
                // sweep and reveal edit reaches the element in a single SetCompoundStructure call.
                if (atLeastOneUpdated)
                {
                    retVal = true;
                    targetElement.SetCompoundStructure(compoundStructure);
                }
            }

            return retVal;
        }
    }
}
