/*
 * Keeps an in-memory buffer of changesets for each project key, held as a stack, inside a single
 * lazily created instance. Push sorts each batch by ChangeDate and stacks it so the newest entry
 * is on top. Readers filter that stack by undone and deleted flags. FlagUndone and FlagRedone walk
 * the stack against transaction names to toggle IsUndone. Save sends the changesets that are saved
 * locally but not yet sent to the cloud, in groups, to MelreNixAppHelper. The Assimilate and
 * Create methods fold change records from changesets flagged
 * IsTriggeredWhileGuardianProcessingIsOn into other changesets, then mark those source changesets
 * deleted and assimilated.
 */
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Analytics
{
    /// <summary>
    /// All buffered state lives in AnalyticsDocStore on the one instance returned by Instance, so
    /// every caller shares the same stacks.
    /// </summary>
    public class AnalyticsBuffer
    {
        private static AnalyticsBuffer _instance;

        internal const int GUARDIAN_PROCESSING_CHANGESET_CHDATE_OFFSET = 1;

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object and the
        /// dictionary is created exactly once.
        /// </summary>
        private AnalyticsBuffer()
        {
            this.AnalyticsDocStore = new Dictionary<string, Stack<ChangesetV2>>();
        }

        public static AnalyticsBuffer Instance
        {
            get {
                // The buffer is created on first access, and every later access returns that same
                // object with its accumulated stacks.
                if (_instance == null) {
                    _instance = new AnalyticsBuffer();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Maps a project key to its stack of changesets. Enumerating a Stack yields items
        /// top-first, so the most recently pushed changeset comes first in every query below.
        /// </summary>
        private Dictionary<string, Stack<ChangesetV2>> AnalyticsDocStore { get; set; }

        /// <summary>
        /// Returns the live stack, not a copy. It returns null for a null or empty key, including
        /// one that the ch-group remap turns empty, and for a key with no stack yet. Every caller
        /// must check for null.
        /// </summary>
        private Stack<ChangesetV2> GetAnalyticsData(string projectGuid, bool fetchChgroupAsWell = false)
        {
            if (fetchChgroupAsWell) {
                // With the flag set, the key is first translated through
                // GetProjectCookieForChGroup, and the dictionary lookup uses the translated value.
                projectGuid = Soap.Analytics.AnalyticsStorageHelper.GetProjectCookieForChGroup(projectGuid);
            }

            if (string.IsNullOrEmpty(projectGuid))
            {
                return null;
            }

            if (this.AnalyticsDocStore.ContainsKey(projectGuid))
            {
                return this.AnalyticsDocStore[projectGuid];
            }

            return null;
        }

        /// <summary>
        /// Returns a deferred filter over the live stack, top-first, or null when the key has no
        /// stack. The result must be materialized before Push, Pop or RefilterStack changes that
        /// stack, because a Stack enumerator throws InvalidOperationException once the stack has
        /// been modified.
        /// </summary>
        public IEnumerable<ChangesetV2> GetBufferredChangests(string projectGuid, bool includeUndoneChangeset, bool includeDeleted = false)
        {
            Stack<ChangesetV2> bufferedChangesets = GetAnalyticsData(projectGuid);
            if (bufferedChangesets != null)
            {
                return bufferedChangesets.Where(x => (includeUndoneChangeset || !x.IsUndone) && (includeDeleted || !x.IsDeleted));
            }

            return null;
        }

        /// <summary>
        /// The filtered changesets are ordered ascending by date through GetSortedChangesetList,
        /// and the last entry, the latest date, is returned. It returns null when the sorted list
        /// is null or empty.
        /// </summary>
        public ChangesetV2 GetLatestBufferedChangeset(string projectGuid, bool includeUndoneChangeset, bool includeDeleted)
        {
            SortedList<DateTime, ChangesetV2> orderedBuffer = AnalyticsElementsManager.GetSortedChangesetList(this.GetBufferredChangests(projectGuid, includeUndoneChangeset, includeDeleted), descending: false);
            return orderedBuffer?.Count > 0 ? orderedBuffer.LastOrDefault().Value : null;
        }

        /// <summary>
        /// An empty key or a null list is ignored. A key seen for the first time gets a new stack.
        /// Sorting happens only within this batch: for dates 10:02, 10:00 and 10:01, the pushes go
        /// 10:00, 10:01, 10:02, so Peek returns 10:02. Entries from earlier batches stay below
        /// regardless of their dates.
        /// </summary>
        public void Push(string projectGuid, List<ChangesetV2> changesets)
        {
            if (string.IsNullOrEmpty(projectGuid))
            {
                return;
            }

            if (changesets != null)
            {
                // OrderBy is stable and ToList makes a new list, so the caller's list keeps its
                // own order.
                changesets = changesets.OrderBy(x => x.ChangeDate).ToList();

                Stack<ChangesetV2> dataStack = null;
                if (this.AnalyticsDocStore.ContainsKey(projectGuid))
                {
                    dataStack = this.AnalyticsDocStore[projectGuid];
                }
                else
                {
                    dataStack = new Stack<ChangesetV2>();
                    this.AnalyticsDocStore.Add(projectGuid, dataStack);
                }

                foreach (var changeset in changesets)
                {
                    dataStack.Push(changeset);
                }

                // The cached analytics state for this key is invalidated whenever a non-null list
                // is pushed, even an empty one.
                Soap.Analytics.AnalyticsCaching.Instance.InvalidateAnalyticsState(projectGuid);
            }
        }

        /// <summary>
        /// Removes only the top changeset, and only when it holds exactly one transaction equal to
        /// transactionName. A top entry holding "Move" is popped by Pop(key, "Move"), but a top
        /// entry holding "Move" and "Rotate" is left in place.
        /// </summary>
        public void Pop(string projectGuid, string transactionName)
        {
            if (string.IsNullOrEmpty(projectGuid))
            {
                return;
            }

            if (this.AnalyticsDocStore.ContainsKey(projectGuid))
            {
                Stack<ChangesetV2> dataStack = this.AnalyticsDocStore[projectGuid];
                if (dataStack != null && dataStack.Count > 0)
                {
                    var peek = dataStack.Peek();
                    // A null Transactions collection makes the count comparison false, so such a
                    // changeset is never popped.
                    if (peek != null && peek.Transactions?.Count() == 1 && peek.Transactions.Contains(transactionName))
                    {
                        dataStack.Pop();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the items in exceptList and keeps the rest in their stack order. For a stack C,
        /// B, A (top-first) with B excepted, Except gives C, A, Reverse gives A, C, and pushing
        /// them rebuilds C on top of A. Except also drops duplicates of an item. When there is
        /// nothing to remove, the stack is untouched and the method returns null.
        /// </summary>
        private static Stack<T> RefilterStack<T>(Stack<T> currentStack, IEnumerable<T> exceptList)
        {
            if (currentStack != null && exceptList != null && exceptList.Count() > 0)
            {
                List<T> refitered = currentStack.Except(exceptList).Reverse().ToList();
                currentStack.Clear();

                foreach (T csitem in refitered)
                {
                    currentStack.Push(csitem);
                }

                return currentStack;
            }

            return null;
        }

        /// <summary>
        /// Moves the changesets that are neither saved locally nor saved to the cloud from one
        /// project key to another, and rewrites their EntityDBProjectGuid. Push then re-sorts them
        /// by ChangeDate on the target stack. If toProjectGuid is empty, Push returns early after
        /// they have already been removed from the source stack.
        /// </summary>
        public void TransferAllUnsavedChangeset(string fromProjectGuid, string toProjectGuid)
        {
            Stack<ChangesetV2> dataStack = this.GetAnalyticsData(fromProjectGuid);

            if (dataStack != null)
            {
                // This list is materialized before RefilterStack clears and rebuilds the source
                // stack. A deferred query here would be enumerating the stack while it is being
                // changed.
                List<ChangesetV2> changesets = dataStack.Where(x => !x.IsSavedLocally && !x.IsSavedToCloud).ToList();
                changesets.ForEach(x => x.EntityDBProjectGuid = toProjectGuid);

                //remove from the old project stack
                RefilterStack(dataStack, changesets);

                //add to the new project stack.
                Push(toProjectGuid, changesets.ToList());
            }
        }

        /// <summary>
        /// Sets IsSavedLocally on every buffered changeset, including undone and deleted ones. Save
        /// only picks up changesets flagged this way.
        /// </summary>
        public void MarkAllAsSavedLocally(string projectGuid)
        {
            Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectGuid);

            if (dataStack != null)
            {
                dataStack.ToList().ForEach(x => x.IsSavedLocally = true);
            }
        }

        /// <summary>
        /// Only changesets whose WorksharedIsSynchronized is not already true get the flag and the
        /// version number and guid. Earlier-synced entries keep their older version info. A null
        /// worksharedDetails writes null versions. The return value is the stack size, not the
        /// number changed: with 5 buffered and 2 already synced, 3 are updated and 5 is returned.
        /// </summary>
        public int MarkAllAsSynched(string projectGuid, RevitUtils.WorksharedBasicInfo worksharedDetails)
        {
            Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectGuid);

            if (dataStack != null)
            {
                dataStack.ToList().ForEach(x => {
                    if (x.WorksharedIsSynchronized != true) {
                        x.WorksharedIsSynchronized = true;
                        x.WorksharedSyncedVersionNumber = worksharedDetails?.LocalFileVersionInfo?.VersionNumber;
                        x.WorksharedSyncedVersionGuid = worksharedDetails?.LocalFileVersionInfo?.VersionGuid;
                    }
                });
                
                return dataStack.Count;
            }

            return 0;
        }

        /// <summary>
        /// Returns false when the key has no stack. An existing but empty stack returns true,
        /// because All is true for an empty sequence.
        /// </summary>
        public bool AreAllMarkAsSynched(string projectGuid)
        {
            Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectGuid);

            if (dataStack != null)
            {
                return dataStack.All(x => x.WorksharedIsSynchronized == true);
            }

            return false;
        }

        /// <summary>
        /// Sends the changesets that have change records or sub-family records, are saved locally,
        /// and are not undone, deleted or already in the cloud. It then flags them IsSavedToCloud
        /// so the next Save skips them, and returns how many were sent. It returns 0 when nothing
        /// qualifies or when an exception is caught. If sending throws, the flags stay unset and
        /// the same changesets qualify again next time.
        /// </summary>
        public int Save(string projectGuid, Autodesk.Revit.DB.Document document = null)
        {
            try
            {
                Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectGuid);
                if (dataStack != null)
                {
                    var changesets = dataStack.ToList();
                    // Null ChangeRecords or SubFamilyChangeRecords count as empty, because the
                    // null-propagated comparison evaluates to false.
                    changesets = changesets.Where(x => ((x.ChangeRecords?.Count > 0 || x.SubFamilyChangeRecords?.Count() > 0) && !x.IsUndone && !x.IsSavedToCloud && !x.IsDeleted && x.IsSavedLocally)).ToList();
                    if (changesets.Count > 0)
                    {
                        performSave_SYNC(changesets);
                        changesets.ForEach(x => x.IsSavedToCloud = true);
                        return changesets.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // The document is only used to add context to the exception log, and it may be
                // null.
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create($"param: e.Document.Title", RevitUtils.GetProjectNameWithExtension(document),
                                                                                $"param: e.Document.PathName", document?.PathName_normalized())
                                                                                .CollectDocumentProperties(document));
            }

            return 0;
        }

        /// <summary>
        /// Splits the list with SplitListByItemWeightage, giving each changeset a weight of 1
        /// against a limit of 10. Each resulting group is handed to PushChangeInfo in turn.
        /// </summary>
        private void performSave_SYNC(List<ChangesetV2> changesets)
        {            
            var changeSetGroups = changesets.SplitListByItemWeightage(x => 1, 10);
            foreach (var changesetGroup in changeSetGroups)
            {
                Mapping.MelreNixAppHelper.Instance.PushChangeInfo(changesetGroup);
            }
        }

        /// <summary>
        /// Walks the undone, non-deleted changesets oldest-pushed first, which is the reverse of
        /// stack order. Each changeset is compared with the next slice of names, sized to its own
        /// transaction count. One positional match redoes it and advances the cursor; a miss stops
        /// the walk. With names A, B, C: a changeset holding A, B matches at position 0, so the
        /// cursor moves to 2; the next, holding C, matches, so the cursor moves to 3 and the loop
        /// ends.
        /// </summary>
        internal void FlagRedone(string projectGuid, IList<string> transactionNames)
        {
            Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectGuid);
            if (dataStack != null)
            {
                var changesets = dataStack.Where(x => x.IsUndone && !x.IsDeleted).Reverse();

                int switchedCount = 0;
                foreach (var changeset in changesets)
                {
                    if (switchedCount >= transactionNames.Count)
                    {
                        break;
                    }
                    int maxTransactionToLookFor = changeset.Transactions.Count();
                    if (DoesAnyChangsetTransactionMatches(changeset, transactionNames.Skip(switchedCount)?.Take(maxTransactionToLookFor)?.ToArray()))
                    {
                        changeset.IsUndone = false;
                        switchedCount += maxTransactionToLookFor;
                    }
                    else
                    {
                        break;
                    }
                }

                // The cache is invalidated whenever a stack exists, even if no flag changed.
                Soap.Analytics.AnalyticsCaching.Instance.InvalidateAnalyticsState(projectGuid);
            }

        }

        /// <summary>
        /// Walks the non-undone, non-deleted changesets newest first. A changeset is undone only
        /// when every one of its transactions equals the name at the same position in the next
        /// slice; the cursor then advances by its transaction count. With names B, A: a top
        /// changeset holding B is undone, then one holding A is undone. If the top held C instead,
        /// nothing changes.
        /// </summary>
        internal void FlagUndone(string projectGuid, IList<string> transactionNames)
        {
            Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectGuid);
            if (dataStack != null)
            {
                var changesets = dataStack.Where(x => !x.IsUndone && !x.IsDeleted);

                int switchedCount = 0;
                foreach (var changeset in changesets)
                {
                    if (switchedCount >= transactionNames.Count)
                    {
                        break;
                    }
                    int maxTransactionToLookFor = changeset.Transactions.Count();
                    if (DoesAllChangesetTransactionMatches(changeset, transactionNames.Skip(switchedCount)?.Take(maxTransactionToLookFor)?.ToArray()))
                    {
                        changeset.IsUndone = true;
                        switchedCount += maxTransactionToLookFor;
                    }
                    else
                    {
                        break;
                    }
                }

                Soap.Analytics.AnalyticsCaching.Instance.InvalidateAnalyticsState(projectGuid);
            }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive positional comparison. The result is false as soon as a
        /// name differs, or when the changeset has more transactions than the slice has names.
        /// Names left over past the changeset's length are ignored. A changeset with no
        /// transactions returns true, and FlagUndone then advances its cursor by zero.
        /// </summary>
        private bool DoesAllChangesetTransactionMatches(ChangesetV2 changeset, string[] transactionNames)
        {
            int i = 0;
            foreach (var transactionName in changeset.Transactions)
            {
                if (i < transactionNames.Length)
                {
                    if (!string.Equals(transactionName, transactionNames[i]))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                i++;
            }

            return true;
        }

        /// <summary>
        /// Returns true at the first position where the names agree. For transactions X, B against
        /// the slice A, B, position 0 misses and position 1 matches. It returns false when the
        /// slice runs out first or when no position matches.
        /// </summary>
        private bool DoesAnyChangsetTransactionMatches(ChangesetV2 changeset, string[] transactionNames)
        {
            int i = 0;
            foreach (var transactionName in changeset.Transactions)
            {
                if (i < transactionNames.Length)
                {
                    if (string.Equals(transactionName, transactionNames[i]))
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                i++;
            }

            return false;
        }

        /// <summary>
        /// Builds a changeset for one transaction and returns it without pushing it onto any stack.
        /// Lookup uses the ch-group key remap. When pending guardian-processing changesets exist,
        /// the new changeset's records are replaced by the property-item records plus the clubbed
        /// pending records that have no equal among them; otherwise the records from
        /// CreateBasicChangeset are kept. Family-deletion cleanup is skipped for project
        /// properties.
        /// </summary>
        public ChangesetV2 CreateChangesetFromElements(Autodesk.Revit.DB.Document document, string projectCookie, string transactionName, List<GuardianPropertyContract.IPropertyItem> propertyItems, bool isForProjectProperties = false)
        {
            var username = Revit.Applications.SoapApplication.LicenseInfo?.UserName ?? "-";
            ChangesetV2 newChangeset = AnalyticsStorageHelper.CreateBasicChangeset(document, projectCookie, new List<string>() { transactionName });
            ChangesetV2[] changesets = GetAnalyticsData(projectCookie, true)?.ToArray();


            //Check if any changesets relate to Mep transactions that were triggered while guardian model chekcing was on. If yes, those would be ahead of this changset and need to be merged here.
            var guardianProcessingChangesets = changesets?.Where(x => x.IsTriggeredWhileGuardianProcessingIsOn && !x.IsAssimilationDone);
            if (guardianProcessingChangesets != null && guardianProcessingChangesets.Any())
            {
                //Combine all changesets' changerecords into one which would makr the dependent for this changeset.
                var clubbedTempChangeset = ClubInProcessTransactionChangesets(projectCookie, guardianProcessingChangesets, username, null);
                var propertyItemCRs = new List<Soap.Models.ChangeRecordV2>();
                foreach (var propertyItem in propertyItems)
                {
                    if (propertyItem.ChangeRecord is ChangeRecordV2 cr)
                    {
                        // This sets ChangeType on the caller's property-item record itself before
                        // cloning it, so the original record changes too, not only the clone.
                        cr.ChangeType = cr.PostProcessingPITI?.ChTy;
                        propertyItemCRs.Add(cr.Clone());
                    }
                }
                var crComparer = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();

                //This block of code is added to club property-item changerecords over changelog. This is required to complete knowledge of addition and deletion of element ids.
                foreach (var generatedCR in clubbedTempChangeset.ChangeRecords)
                {
                    // Property-item records win over clubbed ones. A clubbed record is added only
                    // when the comparer finds no equal record already in the list.
                    if (!propertyItemCRs.Any(x => crComparer.Equals(generatedCR, x)))
                    {
                        propertyItemCRs.Add(generatedCR.Clone());
                    }
                }

                // The pending query is a deferred filter on IsAssimilationDone, so IsDeleted has
                // to be set first. If IsAssimilationDone were set first, this second enumeration
                // would match nothing.
                guardianProcessingChangesets.ToList().ForEach(x => x.IsDeleted = true);
                // Distinct keeps the first record of each group the comparer treats as equal, so
                // property-item records take precedence.
                newChangeset.ChangeRecords = propertyItemCRs.Distinct(crComparer).ToList();

                guardianProcessingChangesets.ToList().ForEach(x => x.IsAssimilationDone = true);
            }

            newChangeset.IsMonitoredTransaction = true;
            newChangeset.WasGuardianInterceptorUIPresented = true;

            if (!isForProjectProperties)
            {
                RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted(newChangeset, null);
            }

            return newChangeset;
        }

        /// <summary>
        /// Folds the pending guardian-processing records into each target changeset. Merging
        /// happens only when there are both pending changesets and property items. The pending
        /// changesets are marked assimilated either way, and the targets always get family-deletion
        /// cleanup. A missing stack makes ToArray throw; the handler below logs it, as it does any
        /// exception part-way through, which can leave earlier steps applied.
        /// </summary>
        public void AssimilateGCChangeset(List<ChangesetV2> originalCHsToAssimilateTo, Autodesk.Revit.DB.Document document, string projectCookie, List<GuardianPropertyContract.IPropertyItem> propertyItems)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"AssimilateGCChangeset() - 100 - {(originalCHsToAssimilateTo?.Count ?? 120)}, {(propertyItems?.Count ?? 120)}, {projectCookie}, {document?.Title ?? "x"}", () => ot);

                var username = Revit.Applications.SoapApplication.LicenseInfo?.UserName ?? "-";
                Stack<ChangesetV2> dataStack = this.GetAnalyticsData(projectCookie, true);

                DiagnosticLogging.Instance.LogIfEnabled(() => $"AssimilateGCChangeset() - 101 - {(dataStack != null)}", () => ot);

                ChangesetV2[] changesets = dataStack.ToArray();

                DiagnosticLogging.Instance.LogIfEnabled(() => $"AssimilateGCChangeset() - 102 - {(changesets?.Count() ?? -1)}", () => ot);

                //Check if any changesets relate to Mep transactions that were triggered while guardian model chekcing was on. If yes, those would be ahead of this changset and need to be merged here.
                var guardianProcessingChangesets = changesets.Where(x => x.IsTriggeredWhileGuardianProcessingIsOn && !x.IsAssimilationDone);

                DiagnosticLogging.Instance.LogIfEnabled(() => $"AssimilateGCChangeset() - 103 - {(guardianProcessingChangesets?.Count() ?? -1)}", () => ot);

                if (guardianProcessingChangesets.Any() && propertyItems.Any())
                {
                    var crComparer = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();

                    //Combine all changesets' changerecords into one which would makr the dependent for this changeset.
                    var clubbedTempChangeset = ClubInProcessTransactionChangesets(projectCookie, guardianProcessingChangesets, username, ot.Forward());
                    // Property items whose ChangeRecord is not a ChangeRecordV2 are dropped.
                    // Unlike CreateChangesetFromElements, these records are neither cloned nor
                    // given a new ChangeType.
                    var propertyItemCRs = propertyItems.Select(x => x.ChangeRecord as ChangeRecordV2).Where(x => x != null).ToList();

                    DiagnosticLogging.Instance.LogIfEnabled(() => $"AssimilateGCChangeset() - 104 - {(propertyItemCRs?.Count() ?? -1)}, {(clubbedTempChangeset != null)}", () => ot);

                    //This block of code is added to club property-item changerecords over the first changeset. This means
                    //that entire changeset itself would act as a modelling changeset, but would contain the changes recorded 
                    //in the changelog. This is requierd to tackle direct-shape and generic-model modifications that can do multiple deletions and re-addition occurance
                    //which cannot be trakced using changelogs, but is not getting through the guardian model monitoring either.
                    foreach (var originalCH in originalCHsToAssimilateTo)
                    {
                        List<ChangeRecordV2> allChangeRecords = new List<ChangeRecordV2>();
                        // Copying the list means the target's own ChangeRecords stays unchanged
                        // until the reassignment below. The record objects inside it are still
                        // shared, so the ChTy update applies to the target directly.
                        allChangeRecords = originalCH.ChangeRecords.ToList();

                        DiagnosticLogging.Instance.LogIfEnabled(1, () => $"AssimilateGCChangeset() - 105i - {originalCH.TransactionsCSV}, {allChangeRecords.Count}", () => ot);

                        foreach (var generatedCR in clubbedTempChangeset.ChangeRecords)
                        {
                            var matchingCR = allChangeRecords.FirstOrDefault(x => crComparer.Equals(generatedCR, x));
                            if (matchingCR == null)
                            {
                                DiagnosticLogging.Instance.LogIfEnabled(2, () => "AssimilateGCChangeset() - 106i - " + originalCH.TransactionsCSV, () => ot);

                                // A clubbed record with no equal anywhere goes only to the first
                                // target processed. With targets T1 and T2 and a new record R, T1
                                // takes R and is reassigned; when T2 runs, R is found in T1's
                                // records and is skipped.
                                if (!originalCHsToAssimilateTo.Where(x => x != originalCH).SelectMany(x => x.ChangeRecords).Any(x => crComparer.Equals(x, generatedCR)))
                                {
                                    allChangeRecords.Add(generatedCR.Clone());
                                }
                            }
                            else
                            {
                                DiagnosticLogging.Instance.LogIfEnabled(2, () => "AssimilateGCChangeset() - 107i - " + originalCH.TransactionsCSV, () => ot);

                                // For an existing external-family record with no MappingState, the
                                // target's ChTy takes the clubbed record's ChangeType when the two
                                // differ.
                                if (generatedCR.ElementPIInfo.PropertyType == (int)MelreNix.Model.PropertyType.ExternalFamily && matchingCR.MappingState == null && generatedCR.ChangeType != matchingCR.ChTy)
                                {
                                    matchingCR.ChTy = generatedCR.ChangeType;
                                }
                            }
                        }

                        DiagnosticLogging.Instance.LogIfEnabled(1, () => "AssimilateGCChangeset() - 108 - " + originalCH.TransactionsCSV, () => ot);
                        foreach (var cr in allChangeRecords)
                        {
                            // Each merged record that equals a property-item record takes that
                            // record's mapping and state info through AcquireMappingAndStateInfo.
                            var matchingPropretyCR = propertyItemCRs.FirstOrDefault(x => crComparer.Equals(x, cr));
                            if (matchingPropretyCR != null)
                            {
                                DiagnosticLogging.Instance.LogIfEnabled(2, () => "AssimilateGCChangeset() - 109i - " + matchingPropretyCR.PIII?.RUid + ", " + matchingPropretyCR.PIII?.PI?.INm, () => ot);

                                cr.AcquireMappingAndStateInfo(matchingPropretyCR);
                                DiagnosticLogging.Instance.LogIfEnabled(2, () => "AssimilateGCChangeset() - 1010i - " + matchingPropretyCR.PIII?.RUid + ", " + matchingPropretyCR.PIII?.PI?.INm, () => ot);
                            }
                        }

                        originalCH.ChangeRecords = allChangeRecords.Distinct(crComparer).ToList();
                        DiagnosticLogging.Instance.LogIfEnabled(1, () => "AssimilateGCChangeset() - 1011i - " + (originalCH.ChangeRecords?.Count ?? -1), () => ot);
                    }

                    // IsDeleted is set before the IsAssimilationDone line below for the same
                    // reason as in CreateChangesetFromElements: the filter would match nothing
                    // once IsAssimilationDone is true.
                    guardianProcessingChangesets.ToList().ForEach(x => x.IsDeleted = true);

                    DiagnosticLogging.Instance.LogIfEnabled(0, () => "AssimilateGCChangeset() - 1012", () => ot);
                }

                guardianProcessingChangesets.ToList().ForEach(x => x.IsAssimilationDone = true);

                DiagnosticLogging.Instance.LogIfEnabled(0, () => "AssimilateGCChangeset() - 1013", () => ot);

                // Cleanup runs on every target, even when no merge happened.
                originalCHsToAssimilateTo.ForEach(x => RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted(x, ot.Forward()));

                DiagnosticLogging.Instance.LogIfEnabled(0, () => "AssimilateGCChangeset() - 1014", () => ot);
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "AssimilateGCChangeset() - Exception - " + ex.AllDetails(), () => ot);
            }
        }

        /// <summary>
        /// Keeps a family-level deletion record, meaning a deleted external-family record with no
        /// ParentName, only when some deleted type record names it as its parent. Given deleted
        /// family Door, deleted type Door 900 with parent Door, and deleted family Window with no
        /// types, the Window record is removed and Door stays. First, family records conceptually
        /// equal to one with ChangeType equal to 1 or a non-null MappingState are removed as well.
        /// </summary>
        private void RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted(ChangesetV2 changesetV2, OperationTracker ot)
        {
            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 301 - {changesetV2?.ChangeRecords?.Count ?? -1}", () => ot);

            if (changesetV2?.ChangeRecords?.Any() == true)
            {
                var allDeletedFamilyRecords = changesetV2.ChangeRecords.Where(x => (x.IsChangeTypeDeleted && x.PIII?.PI?.PropertyType == (int)MelreNix.Model.PropertyType.ExternalFamily && string.IsNullOrEmpty(x.PIII.PI.ParentName))).ToList();

                var reexaminedAndRemovedGenericFamRecords = new List<ChangeRecordV2>();

                DiagnosticLogging.Instance.LogIfEnabled(1, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 302 - {allDeletedFamilyRecords?.Count ?? -1}", () => ot);

                foreach (var famRecord in allDeletedFamilyRecords.Where(x => x.ChangeType == 1 || x.MappingState != null).ToList())
                {
                    DiagnosticLogging.Instance.LogIfEnabled(2, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 303i - {famRecord != null}", () => ot);

                    // AreConceptuallyEqual compares the property identifiers built from the family
                    // records' ElementPIInfo.
                    var famPI = famRecord.ElementPIInfo.AsPropertyIdentifier();

                    DiagnosticLogging.Instance.LogIfEnabled(2, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 304i - {famPI != null}", () => ot);

                    var conceptuallyEqualDeletedFam = allDeletedFamilyRecords.Where(x => x != famRecord && (famPI?.AreConceptuallyEqual(x.ElementPIInfo?.AsPropertyIdentifier()) ?? false)).ToList();

                    DiagnosticLogging.Instance.LogIfEnabled(2, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 305i - {conceptuallyEqualDeletedFam?.Count ?? -1}", () => ot);

                    if (conceptuallyEqualDeletedFam.Any())
                    {
                        reexaminedAndRemovedGenericFamRecords.AddRange(conceptuallyEqualDeletedFam);
                    }
                }

                DiagnosticLogging.Instance.LogIfEnabled(1, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 306", () => ot);

                // Records already marked for removal are taken out of the family list, so the
                // parent check below does not add them to the removal list a second time.
                reexaminedAndRemovedGenericFamRecords.ForEach(x => allDeletedFamilyRecords.Remove(x));

                var allDeletedFamilyTypeRecords = changesetV2.ChangeRecords.Where(x => (x.IsChangeTypeDeleted && x.PIII?.PI?.PropertyType == (int)MelreNix.Model.PropertyType.ExternalFamily && !string.IsNullOrEmpty(x.PIII.PI.ParentName)));

                DiagnosticLogging.Instance.LogIfEnabled(1, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 307 - {allDeletedFamilyTypeRecords != null}", () => ot);

                // Family ItemName is compared with the type's ParentName ordinally. The type query
                // is deferred and re-evaluated for each family record.
                reexaminedAndRemovedGenericFamRecords.AddRange(allDeletedFamilyRecords.Where(x => !allDeletedFamilyTypeRecords.Any(y => string.Equals(x.PIII.PI.ItemName, y.PIII.PI.ParentName))).ToList());

                DiagnosticLogging.Instance.LogIfEnabled(1, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 308", () => ot);

                reexaminedAndRemovedGenericFamRecords.ForEach(x => changesetV2.ChangeRecords.Remove(x));

                DiagnosticLogging.Instance.LogIfEnabled(1, () => $"RemoveFamilyDeletionRecordIfNoneOfItsTypesAreReportedAsDeleted() - 309", () => ot);
            }
        }

        /// <summary>
        /// Combines the cloned records of the pending changesets into one temporary changeset
        /// stamped with the current UTC time, the username and the project key. Among records the
        /// comparer treats as equal, it keeps the first deleted one, else the first modified one,
        /// else the first added one. The input comes from a stack array, so the first record
        /// belongs to the newest changeset: added in an older changeset and modified in a newer one
        /// keeps the modification.
        /// </summary>
        private static ChangesetV2 ClubInProcessTransactionChangesets(string projectGuid, IEnumerable<ChangesetV2> guardianProcessingChangesets, string username, OperationTracker ot)
        {
            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"ClubInProcessTransactionChangesets() - 201 - {guardianProcessingChangesets?.Count() ?? -1}", () => ot);

            var clubbedTempChangeset = new ChangesetV2
            {
                ProjectSessionGuid = Revit.Applications.RevitSessionLocal.Instance.UserSession?.GetProjectSessionGuid(Revit.Applications.SoapApplication.LicenseInfo.CompanyId, projectGuid),
                ChangeDate = DateTime.UtcNow,
                IsSavedToCloud = false,
                Username = username,
                EntityDBProjectGuid = projectGuid
            };

            var changesetRecordUnion = new List<ChangeRecordV2>();
            changesetRecordUnion.AddRange(guardianProcessingChangesets.SelectMany(x => x.ChangeRecords.Select(y => y.Clone())));

            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"ClubInProcessTransactionChangesets() - 202 - {changesetRecordUnion?.Count() ?? -1}", () => ot);

            var crComparer = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();

            // Iterates a snapshot, because the loop removes records from the union it searches.
            foreach (var cr in changesetRecordUnion.ToList())
            {
                var matchingCRs = changesetRecordUnion.Where(x => crComparer.Equals(cr, x)).ToList();

                if (matchingCRs.Count() > 1)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(2, () => $"ClubInProcessTransactionChangesets() - 203i - {matchingCRs.Count()}, NN: {matchingCRs.WhereNN().Count()}", () => ot);

                    var lastDeletedChangeRecord = matchingCRs.FirstOrDefault(x => x.IsChangeTypeDeleted);

                    if (lastDeletedChangeRecord == null)
                    {
                        lastDeletedChangeRecord = matchingCRs.FirstOrDefault(x => x.IsChangeTypeModified);
                    }

                    // If no equal record is deleted, modified or added, the kept choice is null,
                    // and the whole group is removed.
                    if (lastDeletedChangeRecord == null)
                    {
                        lastDeletedChangeRecord = matchingCRs.FirstOrDefault(x => x.IsChangeTypeAdded);
                    }

                    foreach (var matchingCR in matchingCRs)
                    {
                        if (matchingCR != lastDeletedChangeRecord)
                        {
                            changesetRecordUnion.Remove(matchingCR);
                        }
                    }
                }
            }

            // Distinct then collapses anything still equal under the comparer, keeping the first
            // record of each group.
            clubbedTempChangeset.ChangeRecords = changesetRecordUnion?.Distinct(crComparer).ToList();


            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"ClubInProcessTransactionChangesets() - 204 - {clubbedTempChangeset.ChangeRecords?.Count() ?? -1}", () => ot);

            var changesubfamilyrecords = new List<SubFamilyChangeRecord>();
            // Family names are not de-duplicated, so a family appearing in two sub-family records
            // yields two clubbed records. Each clubbed record carries only a clone of the first
            // match's OwnerSubFamilyInfo.
            foreach (var familyName in guardianProcessingChangesets.SelectMany(x => x.SubFamilyChangeRecords.Select(y => y.OwnerSubFamilyInfo?.FamilyNameInMainDoc)))
            {
                var query = guardianProcessingChangesets.SelectMany(x => x.SubFamilyChangeRecords).Where(f => string.Equals(f.OwnerSubFamilyInfo.FamilyNameInMainDoc, familyName));
                var firstMatchingFamily = query.FirstOrDefault();
                if (firstMatchingFamily != null)
                {
                    var changesubfamilyrecord = new SubFamilyChangeRecord();
                    DiagnosticLogging.Instance.LogIfEnabled(2, () => $"ClubInProcessTransactionChangesets() - 205i - {firstMatchingFamily.OwnerSubFamilyInfo != null}", () => ot);
                    changesubfamilyrecord.OwnerSubFamilyInfo = firstMatchingFamily.OwnerSubFamilyInfo.Clone();
                    changesubfamilyrecords.Add(changesubfamilyrecord);
                }
            }

            clubbedTempChangeset.SubFamilyChangeRecords = changesubfamilyrecords;

            DiagnosticLogging.Instance.LogIfEnabled(1, () => $"ClubInProcessTransactionChangesets() - 206", () => ot);

            return clubbedTempChangeset;
        }

        public void PrintStack(string projectGuid)
        {
        }

        /// <summary>
        /// Drops the whole stack for the key as given, with no ch-group remap. An empty key is
        /// ignored, and no cache invalidation follows.
        /// </summary>
        internal void DiscardBufferredData(string projectGuid)
        {
            if (string.IsNullOrEmpty(projectGuid))
            {
                return;
            }

            if (this.AnalyticsDocStore.ContainsKey(projectGuid))
            {
                this.AnalyticsDocStore.Remove(projectGuid);
            }
        }
    }
}
