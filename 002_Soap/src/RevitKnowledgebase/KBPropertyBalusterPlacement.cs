/*
 * Reports and replaces the baluster and post families used by a railing type's baluster placement.
 * GetValues and ReplaceMatching visit the same slots in the same order: every baluster in the
 * pattern by index, then the corner, start and end posts. A slot counts only when its family id is
 * non-null and not InvalidElementId. GetValues yields each such id. ReplaceMatching assigns the
 * destination wrapper's derived id to every slot that holds the source wrapper's derived id.
 * DoesMatchValues is a plain search over GetValues.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public class KBPropertyBalusterPlacement<ConsumedType, ConsumerType>
        : IKBPropertyGeneric<ConsumerType>
        where ConsumerType : RailingType
    {
        public KBPropertyBalusterPlacement()
        {
        }

        public static KBPropertyBalusterPlacement<ConsumedType, ConsumerType> Create()
        {
            return new KBPropertyBalusterPlacement<ConsumedType, ConsumerType>();
        }


        /// <summary>
        /// Ids are yielded per slot, not per distinct family. A pattern of three balusters plus a
        /// corner post, all using one family, yields that id four times. A null target, placement
        /// or pattern skips that part of the walk without error.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement,
            bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            var placement = targetElement?.BalusterPlacement;
            if (placement != null)
            {
                var pattern = placement.BalusterPattern;
                if (pattern != null)
                {
                    var count = pattern.GetBalusterCount();
                    for (var x = 0; x < count; x++)
                    {
                        var bInfo = pattern.GetBaluster(x);
                        // Slots holding InvalidElementId are filtered out, so callers never
                        // receive that id.
                        if (bInfo?.BalusterFamilyId != null
                            && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                        {
                            yield return bInfo.BalusterFamilyId;
                        }
                    }
                }

                // Posts are read after the baluster pattern and independently of it, so a null
                // pattern does not stop the post ids from being yielded.
                var postPattern = placement.PostPattern;
                if (postPattern != null)
                {
                    var bInfo = postPattern.CornerPost;
                    if (bInfo?.BalusterFamilyId != null
                        && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                    {
                        yield return bInfo.BalusterFamilyId;
                    }

                    bInfo = postPattern.StartPost;
                    if (bInfo?.BalusterFamilyId != null
                        && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                    {
                        yield return bInfo.BalusterFamilyId;
                    }

                    bInfo = postPattern.EndPost;
                    if (bInfo?.BalusterFamilyId != null
                        && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                    {
                        yield return bInfo.BalusterFamilyId;
                    }
                }
            }
        }


        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch,
            bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly)
                .Any(x => x == IdToMatch);
        }

        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var rv = false;

            // Both wrappers must be elements. A category on either side leaves the railing type
            // untouched and returns false.
            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                var placement = targetElement?.BalusterPlacement;
                if (placement != null)
                {
                    var pattern = placement.BalusterPattern;
                    if (pattern != null)
                    {
                        var count = pattern.GetBalusterCount();
                        for (var x = 0; x < count; x++)
                        {
                            var bInfo = pattern.GetBaluster(x);
                            if (bInfo?.BalusterFamilyId != null
                                && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                            {
                                var balFamId = bInfo?.BalusterFamilyId;
                                // Every slot holding the source family is switched, not only the
                                // first. A family used in several slots is replaced in all of
                                // them, and rv records whether any slot matched.
                                if (balFamId != null && balFamId == sourceWrapper.DerivedId)
                                {
                                    bInfo.BalusterFamilyId = destWrapper.DerivedId;
                                    rv = true;
                                }
                            }
                        }
                    }

                    // The posts use the same test as the balusters, checked in corner, start, end
                    // order.
                    var postPattern = placement.PostPattern;
                    if (postPattern != null)
                    {
                        var bInfo = postPattern.CornerPost;
                        if (bInfo?.BalusterFamilyId != null
                            && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                        {
                            var balFamId = bInfo?.BalusterFamilyId;
                            if (balFamId != null && balFamId == sourceWrapper.DerivedId)
                            {
                                bInfo.BalusterFamilyId = destWrapper.DerivedId;
                                rv = true;
                            }
                        }

                        bInfo = postPattern.StartPost;
                        if (bInfo?.BalusterFamilyId != null
                            && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                        {
                            var balFamId = bInfo?.BalusterFamilyId;
                            if (balFamId != null && balFamId == sourceWrapper.DerivedId)
                            {
                                bInfo.BalusterFamilyId = destWrapper.DerivedId;
                                rv = true;
                            }
                        }

                        bInfo = postPattern.EndPost;
                        if (bInfo?.BalusterFamilyId != null
                            && !Equals(bInfo?.BalusterFamilyId, ElementId.InvalidElementId))
                        {
                            var balFamId = bInfo?.BalusterFamilyId;
                            if (balFamId != null && balFamId == sourceWrapper.DerivedId)
                            {
                                bInfo.BalusterFamilyId = destWrapper.DerivedId;
                                rv = true;
                            }
                        }
                    }
                }
            }

            // False also when both wrappers are elements but no slot held the source family.
            return rv;
        }
    }
}
