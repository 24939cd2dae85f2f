/*
 * Classifies how an edit to one mapping interacts with the other live mappings that share its
 * source or destination, then previews or applies the resulting changes.
 * DetectTransitiveMappingCases builds the instance: it stores the full list and the edited
 * mapping, builds four lazy queries over the other non-deleted mappings, and sets six case flags
 * from whether each query has any match. GetTransitiveEffectPreview works on clones and returns
 * (before, after) pairs. ApplyTransitiveEffect changes the same mappings in place, marking some
 * deleted and redirecting others, then folding duplicates into older entries through
 * DeleteMatchingOlderMappings. Both check the flags in the same order, so only one branch runs
 * even when several flags hold.
 */
using Soap.Models;
using System;
using System.Linq;
using DBClient = Soap.Mapping.ClientModel;
using static Soap.Models.MappingInfo;
using System.Collections.Generic;

namespace Soap.LoadIntersepter.Mappings
{
    public class TransitiveMappingCases
    {
        /// <summary>
        /// The full list passed to detection, including the edited mapping;
        /// DeleteMatchingOlderMappings may remove entries from it during apply.
        /// </summary>
        private IList<MappingInfo> orginalMappingList;

        private MappingInfo updatedMappingInfo;

        /// <summary>
        /// The four queries are deferred Where clauses over a snapshot of the other non-deleted
        /// mappings, so each enumeration re-runs AreConceptuallyEqual against the mappings' current
        /// identifiers. Names read as edited-mapping side then other-mapping side:
        /// srcMatchingDestInList holds mappings whose destination equals the edited mapping's
        /// source.
        /// </summary>
        public IEnumerable<MappingInfo> srcMatchingSrcInList;

        public IEnumerable<MappingInfo> srcMatchingDestInList;

        public IEnumerable<MappingInfo> destMatchingSrcInList;

        public IEnumerable<MappingInfo> destMatchingDestInList;

        /// <summary>
        /// True when the edited mapping has no destination; both destination queries are then
        /// empty, because the null-conditional comparison falls back to false.
        /// </summary>
        public bool isDestNull;

        private bool case109;

        private bool case108;

        private bool case106;

        private bool case104;

        private bool case103;

        private bool case101;

        /// <summary>
        /// All flags stay false when detection got a null list, so preview and apply both return
        /// empty lists.
        /// </summary>
        public bool IsTransitiveCase => case109 || case108 || case106 || case104 || case103 || case101;

        /// <summary>
        /// Private, so instances come only from DetectTransitiveMappingCases.
        /// </summary>
        private TransitiveMappingCases()
        {
        }

        public static TransitiveMappingCases DetectTransitiveMappingCases(IList<MappingInfo> mappingInfoList, MappingInfo updatedMappingInfo)
        {
            var transitiveMappingCases = new TransitiveMappingCases();
            if (mappingInfoList != null)
            {
                transitiveMappingCases.orginalMappingList = mappingInfoList;
                transitiveMappingCases.updatedMappingInfo = updatedMappingInfo;
                // Drops the edited mapping itself, as judged by Except's default equality, and
                // deleted entries, so the edited mapping never matches itself. ToList fixes which
                // mappings are candidates; later deletions don't shrink it.
                mappingInfoList = mappingInfoList.Except(new List<MappingInfo> { updatedMappingInfo }).Where(x => !(x.IsDeleted ?? false)).ToList();
                transitiveMappingCases.srcMatchingSrcInList = mappingInfoList.Where(x => updatedMappingInfo?.SourcePropertyIdentifier?.AreConceptuallyEqual(x?.SourcePropertyIdentifier) ?? false);
                transitiveMappingCases.srcMatchingDestInList = mappingInfoList.Where(x => updatedMappingInfo?.SourcePropertyIdentifier?.AreConceptuallyEqual(x?.DestinationPropertyIdentifier) ?? false);
                transitiveMappingCases.isDestNull = updatedMappingInfo?.DestinationPropertyIdentifier == null;
                transitiveMappingCases.destMatchingSrcInList = mappingInfoList.Where(x => updatedMappingInfo?.DestinationPropertyIdentifier?.AreConceptuallyEqual(x?.SourcePropertyIdentifier) ?? false);
                transitiveMappingCases.destMatchingDestInList = mappingInfoList.Where(x => updatedMappingInfo?.DestinationPropertyIdentifier?.AreConceptuallyEqual(x?.DestinationPropertyIdentifier) ?? false);
                // Any runs each deferred query once here, so the flags record the matches as they
                // stood at detection time.
                var srcMatchingSrcInListIsAny = transitiveMappingCases.srcMatchingSrcInList.Any();
                var srcMatchingDestInListIsAny = transitiveMappingCases.srcMatchingDestInList.Any();
                var destMatchingSrcInListIsAny = transitiveMappingCases.destMatchingSrcInList.Any();
                var destMatchingDestInListIsAny = transitiveMappingCases.destMatchingDestInList.Any();

                // Example: editing to B→C where no mapping touches B but C→D exists sets case109.
                transitiveMappingCases.case109 = !srcMatchingSrcInListIsAny
                                                 && !srcMatchingDestInListIsAny
                                                 && destMatchingSrcInListIsAny;

                // Whenever case108 holds, case106 holds as well, since a null destination leaves
                // both destination queries empty.
                transitiveMappingCases.case108 = srcMatchingDestInListIsAny
                                                 && transitiveMappingCases.isDestNull;

                transitiveMappingCases.case106 = srcMatchingDestInListIsAny
                                                 && !destMatchingSrcInListIsAny && !destMatchingDestInListIsAny;

                transitiveMappingCases.case104 = srcMatchingDestInListIsAny
                                                 && destMatchingDestInListIsAny;
                // Example: with A→B and C→D present, editing to B→C sets case103, because A→B ends
                // at the edited source and C→D starts at its destination. Flags can overlap, so
                // case103 and case104 may both be true.
                transitiveMappingCases.case103 = srcMatchingDestInListIsAny
                                                 && destMatchingSrcInListIsAny;
                // Example: with B→X and C→D present, editing to B→C sets case101.
                transitiveMappingCases.case101 = srcMatchingSrcInListIsAny
                                                 && destMatchingSrcInListIsAny;
            }
            return transitiveMappingCases;
        }

        /// <summary>
        /// This method should be called before finalizing the update. It does not modify
        /// anything. It just forms a conceptual update that would happen if
        /// the caller had finalized the update from outside. The caller can call this
        /// method to show a preview of the effect of the update to the user.
        /// </summary>
        public List<Tuple<MappingInfo, MappingInfo>> GetTransitiveEffectPreview()
        {
            List<Tuple<MappingInfo, MappingInfo>> previewList = new();

            // Branches are checked in priority order: case103, then case101, then the 106/108/104
            // group, then case109. Example with A→B and C→D, editing to B→C: the list gets (C→D
            // clone, null) from PreviewCase109 and (A→B, A→B clone redirected to C).
            if (case103)
            {
                previewList.AddRange(PreviewCase109());
                foreach (var mapping in srcMatchingDestInList)
                {
                    // Cloning keeps the preview from touching the live mapping; only the clone's
                    // destination is redirected to the edited mapping's destination.
                    var updatedMapping = mapping.Clone();
                    DBClient.MappingContainer.SetDestinationProperty(updatedMapping, updatedMappingInfo.DestinationPropertyIdentifier, true, updatedMappingInfo.ActionType);
                    previewList.Add(new Tuple<MappingInfo, MappingInfo>(mapping, updatedMapping));
                }
            }
            else if (case101)
            {
                previewList.AddRange(PreviewCase109());
                foreach (var mapping in srcMatchingDestInList)
                {
                    var updatedMapping = mapping.Clone();
                    DBClient.MappingContainer.SetDestinationProperty(updatedMapping, updatedMappingInfo.DestinationPropertyIdentifier, true, updatedMappingInfo.ActionType);
                    previewList.Add(new Tuple<MappingInfo, MappingInfo>(mapping, updatedMapping));
                }
            }
            else if (case106 || case108 || case104)
            {
                // These cases only redirect mappings that end at the edited source; no mapping is
                // shown as deleted.
                foreach (var mapping in srcMatchingDestInList)
                {
                    var updatedMapping = mapping.Clone();
                    DBClient.MappingContainer.SetDestinationProperty(updatedMapping, updatedMappingInfo.DestinationPropertyIdentifier, true, updatedMappingInfo.ActionType);
                    previewList.Add(new Tuple<MappingInfo, MappingInfo>(mapping, updatedMapping));
                }
            }
            else if (case109)
            {
                previewList.AddRange(PreviewCase109());
            }

            // In the list of proposed updates, remove all mappings that do not really
            // result in a change after the update. Because every mapping that is transitively
            // affected by the mapping being updated, such information could be confusingly
            // incorrect. An example would be when the mapping being updated is [ src C --> dest B ],
            // 'src C --> dest B' mapping is also transitively affected. When it's update
            // preview is constructed, the new destination can't determined by the update because
            // the mapping being updated already has 'src C' as the source. So it shouldn't be
            // part of the update previw.
            // GetTransitiveEffectPreview method is deliberately kept free from this special case.
            // The caller evaluates and calls this method only when the mapping being updated
            // is part of transitive cases and then applies the effect transitively. It does not
            // use preview mode. So I am keeping this code below only here instead of
            // inserting checks above.
            foreach (var updatePreviewItem in previewList.ToList())
            {
                // Iterating a ToList copy lets Remove run inside the loop. Pairs whose new
                // destination equals the original source are dropped. Entries from PreviewCase109
                // carry a null second item, so the comparison falls back to false and they stay.
                if (updatePreviewItem.Item1?.SourcePropertyIdentifier?.AreConceptuallyEqual(updatePreviewItem.Item2?.DestinationPropertyIdentifier) ?? false)
                {
                    previewList.Remove(updatePreviewItem);
                }
            }

            return previewList;
        }

        /// <summary>
        /// Pairs a clone of each mapping that starts at the edited destination with null, marking
        /// it as one that apply would delete. The clone carries the mapping's state before
        /// deletion.
        /// </summary>
        private List<Tuple<MappingInfo, MappingInfo>> PreviewCase109()
        {
            List<Tuple<MappingInfo, MappingInfo>> previewList = new();
            foreach (var mapping in destMatchingSrcInList)
            {
                var updatedMapping = mapping.Clone();
                var tuple = new Tuple<MappingInfo, MappingInfo>(updatedMapping, null);
                previewList.Add(tuple);
            }

            return previewList;
        }

        /// <summary>
        /// This should be called after the user applies changes
        /// </summary>
        public List<MappingInfo> ApplyTransitiveEffect()
        {
            List<MappingInfo> modifiedTranstiveMappings = new();


            // Same branch order as the preview, but the live mappings are changed and
            // SetDestinationProperty gets false as its third argument.
            if (case103)
            {
                ProcessCase109();
                // ToList snapshots the matches first, because the query re-tests each mapping's
                // destination lazily and this loop changes that destination.
                foreach (var mapping in srcMatchingDestInList.ToList())
                {
                    DBClient.MappingContainer.SetDestinationProperty(mapping, updatedMappingInfo.DestinationPropertyIdentifier, false, updatedMappingInfo.ActionType);
                    // The redirected mapping takes the edited mapping's one-time flag.
                    if (mapping.IsOneTimeMapping != updatedMappingInfo.IsOneTimeMapping)
                    {
                        mapping.IsOneTimeMapping = updatedMappingInfo.IsOneTimeMapping;
                    }

                    // If another live mapping is now conceptually equal to the redirected one, the
                    // older entry takes the change and takes its place in the result.
                    var updatedMapping = DeleteMatchingOlderMappings(mapping, orginalMappingList);
                    modifiedTranstiveMappings.Add(updatedMapping);
                }
            }
            else if (case101)
            {
                ProcessCase109();
                foreach (var mapping in srcMatchingDestInList) 
                {
                    DBClient.MappingContainer.SetDestinationProperty(mapping, updatedMappingInfo.DestinationPropertyIdentifier, false, updatedMappingInfo.ActionType);
                    if (mapping.IsOneTimeMapping != updatedMappingInfo.IsOneTimeMapping)
                    {
                        mapping.IsOneTimeMapping = updatedMappingInfo.IsOneTimeMapping;
                    }

                    var updatedMapping = DeleteMatchingOlderMappings(mapping, orginalMappingList);
                    modifiedTranstiveMappings.Add(updatedMapping);
                }
            }
            else if (case106 || case108 || case104)
            {
                foreach (var mapping in srcMatchingDestInList)
                {
                    DBClient.MappingContainer.SetDestinationProperty(mapping, updatedMappingInfo.DestinationPropertyIdentifier, false, updatedMappingInfo.ActionType);
                    if (mapping.IsOneTimeMapping != updatedMappingInfo.IsOneTimeMapping)
                    {
                        mapping.IsOneTimeMapping = updatedMappingInfo.IsOneTimeMapping;
                    }

                    var updatedMapping = DeleteMatchingOlderMappings(mapping, orginalMappingList);
                    modifiedTranstiveMappings.Add(updatedMapping);
                }
            }
            else if (case109)
            {
                ProcessCase109();
            }

            // Any collected mapping already flagged deleted is dropped from the result.
            return modifiedTranstiveMappings.Where(x => !(x.IsDeleted ?? false)).ToList();
        }

        /// <summary>
        /// Delete any matching older mappings excluding the supplied mapping
        /// and retains the new mapping and returns it
        /// </summary>
        internal static MappingInfo DeleteMatchingOlderMappings(MappingInfo mappingInfo,
            IList<MappingInfo> orginalMappingList)
        {
            var wasDeleted = false;
            MappingInfo deletedMapping = null;
            MappingInfo updatedMapping = null;

            // Scans a copy of the non-deleted entries; removal from the list happens only after
            // the loop.
            foreach (var orginalMapping in orginalMappingList?.Where(x => !(x.IsDeleted ?? false)).ToList())
            {
                if (mappingInfo != orginalMapping)
                {
                    // Every other conceptually equal entry gets a clone of the new destination,
                    // the one-time flag and a modified date if it had none. With several matches
                    // each is updated, and the last one is returned.
                    if (AreConceptuallyEqual(mappingInfo, orginalMapping))
                    {
                        orginalMapping.SetDesitnation(mappingInfo.DestinationPropertyIdentifier?.Clone());
                        orginalMapping.IsOneTimeMapping = mappingInfo.IsOneTimeMapping;
                        orginalMapping.ModifiedDate ??= DateTime.UtcNow;
                        updatedMapping = orginalMapping;
                        wasDeleted = true;
                    }
                }
                else
                {
                    // Reached when the supplied mapping itself is in the list; it is the entry
                    // removed if an older duplicate was found.
                    deletedMapping = orginalMapping;
                }
            }

            // Removal needs both a duplicate and the supplied mapping being in the list; otherwise
            // the supplied mapping is returned and stays in the list.
            if (wasDeleted && deletedMapping != null)
            {
                orginalMappingList.Remove(deletedMapping);
                return updatedMapping;
            }

            return mappingInfo;
        }

        /// <summary>
        /// Marks each mapping that starts at the edited destination as deleted, after copying the
        /// edited mapping's one-time flag onto it. The deferred query still yields these items
        /// after deletion, because the IsDeleted filter ran at detection.
        /// </summary>
        private void ProcessCase109()
        {
            foreach (var mapping in destMatchingSrcInList)
            {
                try
                {
                    // Property-changed events are held back while the flag and deletion state
                    // change.
                    mapping.SupressPropertyChangedEvent = true;
                    if (mapping.IsOneTimeMapping != updatedMappingInfo.IsOneTimeMapping)
                    {
                        mapping.IsOneTimeMapping = updatedMappingInfo.IsOneTimeMapping;
                    }

                    mapping.SetIsDeleted(true);
                }
                finally
                {
                    // Runs even if a setter throws, and sets suppression back to false rather than
                    // to its earlier value.
                    mapping.SupressPropertyChangedEvent = false;
                }
            }
        }
    }
}
