/*
 * Prepares lists of change sets for analytics. StitchSplitPartialChangesets folds each partial
 * change set into the change set whose custom guid it names. The project-properties path then
 * walks the result newest first. It gathers runs of consecutive type-attribute edits made by the
 * same user on the same family category, and MergeChangeset_prioToAddedElements collapses each run
 * into one change set. Merging changes the stitched parents and the first change set of each run
 * in place, so callers get back some of the objects they passed in. The cloud-properties path only
 * copies its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Models;
using Autodesk.Revit.DB;
using System.Transactions;
using Soap.Mapping;
using Soap;

namespace Soap.Analytics
{
    public class AnalyticsCaching
    {
        static private AnalyticsCaching _instance = null;
        private AnalyticsCaching() { }

        /// <summary>
        /// Builds the instance on first access and reuses it after that; the constructor is
        /// private, so this property is the only way to get one.
        /// </summary>
        static public AnalyticsCaching Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnalyticsCaching();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Partials are picked from a snapshot taken before any are removed. Each partial is
        /// removed from the result even when no parent matches, so the records of a partial with no
        /// parent are dropped. The parent is looked up in the shrinking list, so a parent that was
        /// itself a partial and has already been removed is not found. Change records are
        /// deduplicated with the main-document comparer, while sub-family records rely only on
        /// Union's default equality.
        /// </summary>
        public static List<ChangesetV2> StitchSplitPartialChangesets(IEnumerable<ChangesetV2> changesets)
        {
            var comparer = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();
            List<ChangesetV2> processedChangesets = changesets.ToList();
            foreach (var cs in processedChangesets.Where(x => !string.IsNullOrEmpty(x.PartialForGuid)).ToList())
            {
                var parentChangeset = processedChangesets.FirstOrDefault(x => string.Equals(x.ChangesetCustomGuid, cs.PartialForGuid));
                processedChangesets.Remove(cs);
                if (parentChangeset != null)
                {
                    // merge changerecords
                    parentChangeset.ChangeRecords = parentChangeset.ChangeRecords.Union(cs.ChangeRecords).Distinct(comparer).ToList();

                    //merge sub family families changerecords
                    parentChangeset.SubFamilyChangeRecords = parentChangeset.SubFamilyChangeRecords.Union(cs.SubFamilyChangeRecords).ToList();
                }
            }
            return processedChangesets.ToList();
        }

        /// <summary>
        /// Returns null for null input; otherwise returns a new list that holds the same change
        /// sets, unchanged.
        /// </summary>
        public static List<CloudPropertyChangesetV2> GetGuardianCleanupAdjustedChangesets_cloudProperties(IEnumerable<CloudPropertyChangesetV2> changesets)
        {
            if (changesets is null)
                return null;
            return changesets.ToList();
        }

        /// <summary>
        /// The output keeps the newest-first order of the walk, but each run is written as one
        /// merged change set when it ends. Example: A and B, newest first, each have a single
        /// "Modify type attributes" transaction and a parameter record in category 5 by user u, and
        /// an unrelated C follows them. A opens a run and B joins it. C then causes C to be
        /// written, followed by the merged A+B, which is the A object with B's records folded in.
        /// </summary>
        public static List<ChangesetV2> GetGuardianCleanupAdjustedChangesets_projectProperties(IEnumerable<ChangesetV2> changesets)
        {
            changesets = StitchSplitPartialChangesets(changesets);
            var sortedChangesetList = AnalyticsElementsManager.GetSortedChangesetList(changesets, true);
            List<ChangesetV2> newChangesetList = new List<ChangesetV2>();
            // -1 means no category. Records whose category is missing are read as -1 too, so the
            // two compare equal.
            long? lastPriorityFamilyCatId = -1;
            string lastPriorityUsername = null;
            List<ChangesetV2> accumulatingChangesets = null;
            // The keys are the change dates after adjustment, so the sorting helper has already
            // made duplicate dates unique.
            foreach (DateTime changesetDate in sortedChangesetList.Keys)
            {
                var changeset = sortedChangesetList[changesetDate];

                int? changesetFamPropType = null;
                long? changesetFamCatId = null;
                //family prop?
                if (changeset.Transactions.Count == 1 &&
                    string.Equals("Modify type attributes", changeset.Transactions.FirstOrDefault()))
                {
                    // Family property change
                    if (accumulatingChangesets == null)
                    {
                        // The first record with a family type or instance parameter sets the
                        // category and user for the run. If there is no such record, no run starts
                        // and this changeset is added to the output as it is.
                        foreach (var changeRecord in changeset.ChangeRecords)
                        {
                            changesetFamPropType = changeRecord.ElementPIInfo?.PropertyType;
                            if (changesetFamPropType == (int)MelreNix.Model.PropertyType.Parameter)
                            {
                                accumulatingChangesets = new List<ChangesetV2>();
                                accumulatingChangesets.Add(changeset);
                                changesetFamCatId = changeRecord.ElementPIInfo.FamilyCategoryId;
                                lastPriorityFamilyCatId = changesetFamCatId ?? -1;
                                lastPriorityUsername = changeset.Username;
                                break;
                            }
                        }
                        if (accumulatingChangesets == null)
                            newChangesetList.Add(changeset);
                    }
                    else
                    {
                        // there are already changesets that are in the accumulation list
                        bool bFoundMatchingCatIdusername = false;
                        // A change set joins the run only if its user matches the run's user and
                        // some record is a parameter change in the run's category. One matching
                        // record is enough.
                        foreach (var changeRecord in changeset.ChangeRecords)
                        {
                            changesetFamPropType = changeRecord.ElementPIInfo?.PropertyType;
                            // A record with no ElementPIInfo is read as having no category.
                            if (lastPriorityFamilyCatId == (changeRecord.ElementPIInfo?.FamilyCategoryId ?? -1) &&
                                string.Equals(lastPriorityUsername, changeset.Username))
                            {
                                if (changesetFamPropType == (int)MelreNix.Model.PropertyType.Parameter)
                                {
                                    accumulatingChangesets.Add(changeset);
                                    bFoundMatchingCatIdusername = true;
                                    break;
                                }
                            }
                        }
                        // On a mismatch the run ends, and this change set is tested as the start
                        // of a new run under the same rules used when no run is open.
                        if (!bFoundMatchingCatIdusername)
                        {
                            // merge the previously accumulated changesets into a single changeset and reset accumulating changeset
                            var mergedChangeset = MergeChangeset_prioToAddedElements(accumulatingChangesets);
                            newChangesetList.Add(mergedChangeset);
                            accumulatingChangesets = null;
                            // restart loop from this moment
                            foreach (var changeRecord in changeset.ChangeRecords)
                            {
                                changesetFamPropType = changeRecord.ElementPIInfo?.PropertyType;
                                if (changesetFamPropType == (int)MelreNix.Model.PropertyType.Parameter)
                                {
                                    accumulatingChangesets = new List<ChangesetV2>();
                                    accumulatingChangesets.Add(changeset);
                                    changesetFamCatId = changeRecord.ElementPIInfo.FamilyCategoryId;
                                    lastPriorityFamilyCatId = changesetFamCatId ?? -1;
                                    lastPriorityUsername = changeset.Username;
                                    break;
                                }
                            }
                            if (accumulatingChangesets == null)
                                newChangesetList.Add(changeset);
                        }
                    }
                }
                else if (accumulatingChangesets == null || accumulatingChangesets?.Count == 0)
                {
                    // simply add and continue
                    newChangesetList.Add(changeset);
                }
                else
                {
                    // first merge the previous changesets
                    newChangesetList.Add(changeset);
                    // The merged run is added after the current change set, which was appended on
                    // the line above.
                    var mergedChangeset = MergeChangeset_prioToAddedElements(accumulatingChangesets);
                    newChangesetList.Add(mergedChangeset);
                    accumulatingChangesets = null;
                }
            }

            // crash control - the last changeset was a family property change
            if (accumulatingChangesets?.Count > 0)
            {
                // merge the previously accumulated changesets into a single changeset and reset accumulating changeset
                var mergedChangeset = MergeChangeset_prioToAddedElements(accumulatingChangesets);
                newChangesetList.Add(mergedChangeset);
                accumulatingChangesets = null;
            }

            return newChangesetList.ToList();
        }

        /// <summary>
        /// Reuses the first change set as the result object and replaces its records with clones
        /// drawn from every input change set, its own included. Distinct keeps the first record for
        /// each element key, so with newest-first input the newest record of each kind wins.
        /// Deleted beats added, and both beat modified: an element added in one change set and
        /// modified in another ends up only as added. Records that are none of these three kinds
        /// are dropped. Null or empty input returns null.
        /// </summary>
        public static ChangesetV2 MergeChangeset_prioToAddedElements(IEnumerable<ChangesetV2> changesetsToMerge)
        {
            var mergedChangeset = changesetsToMerge?.FirstOrDefault();
            if (mergedChangeset != null)
            {
                var crComparer = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();

                List<ChangeRecordV2> allRecords = new List<ChangeRecordV2>();
                allRecords.AddRange(changesetsToMerge.SelectMany(x => x.ChangeRecords.Select(y => y.Clone())));

                // generate three lists - deleted, added and modified
                var allDeleted = allRecords.Where(x => x.IsChangeTypeDeleted).Distinct(crComparer).ToList();
                var allAdded = allRecords.Where(x => x.IsChangeTypeAdded).Distinct(crComparer).ToList();
                var allModified = allRecords.Where(x => x.IsChangeTypeModified).Distinct(crComparer).ToList();

                // remove from added if deleted
                allAdded = allAdded.Where(x => !allDeleted.Any(y => crComparer.Equals(x, y))).ToList();

                // remove from modified if deleted or added
                allModified = allModified.Where(x => (!allDeleted.Any(y => crComparer.Equals(x, y))) &&
                    (!allAdded.Any(y => crComparer.Equals(x, y)))).ToList();

                // The result lists deleted records first, then added, then modified.
                mergedChangeset.ChangeRecords = allDeleted.Union(allAdded.Union(allModified)).Distinct(crComparer).ToList();
            }
            return mergedChangeset;
        }
        public void InvalidateAnalyticsState(string projectGuid)
        {

        }

        public void InvalidateAnalytics(string projectGuid)
        {
            InvalidateAnalyticsState(projectGuid);
        }
    }
}
