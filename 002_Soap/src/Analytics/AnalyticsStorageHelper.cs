/*
 * Builds analytics change sets for Revit documents and hands them to the AnalyticsBuffer
 * singleton, splitting large ones first. The static PUSH_TO_GROUP flag is shared state:
 * PushToGroup_Begin sets it, and while it is on, PushToAnaytics stores change sets under the
 * project key plus a -CH-GROUP suffix. One of the PushToGroup_Assimilate methods then reads that
 * group buffer, clears the flag, merges the buffered sets into one, pushes it under the plain key
 * and discards the group buffer. The other members forward undo, redo, save and sync state to the
 * buffer or send a user error report.
 */
using Autodesk.Revit.DB;
using MelreNix.Analytics.POCO;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;
using Soap.Analytics;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static Soap.Utils.RevitUtils;

namespace Soap.Analytics
{
    public class AnalyticsStorageHelper
    {
        /// <summary>
        /// Static, so grouping applies to every caller and document until an assimilate call resets
        /// it.
        /// </summary>
        private static bool PUSH_TO_GROUP = false;

        /// <summary>
        /// Upper bound of change records per pushed change set; SplitLargeChangeset cuts any larger
        /// set into parts of this size.
        /// </summary>
        private static int ChangeRecordsPerChangeset = 1500;

        #region Creation of analytics basic structures

        /// <summary>
        /// Creates a basic Changeset object for a document and its project cookie.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="projectCookie"></param>
        /// <param name="transactionNames"></param>
        /// <returns></returns>
        public static ChangesetV2 CreateBasicChangeset(Document document, string projectCookie, IList<string> transactionNames)
        {
            // Each change set gets a fresh GUID. ProjectSessionGuid stays null when there is no
            // user session, and Username falls back to a dash when there is no license info.
            ChangesetV2 changeset = new ChangesetV2();
            changeset.ChangesetCustomGuid = Guid.NewGuid().ToString();
            changeset.ProjectSessionGuid = RevitSessionLocal.Instance.UserSession?.GetProjectSessionGuid(
                SoapApplication.LicenseInfo.CompanyId, projectCookie);
            changeset.ChangeRecords = new List<ChangeRecordV2>();
            changeset.SubFamilyChangeRecords = new List<SubFamilyChangeRecord>();
            changeset.ChangeDate = DateTime.UtcNow;
            changeset.IsSavedToCloud = false;
            changeset.Transactions = transactionNames;
            changeset.Username = SoapApplication.LicenseInfo?.UserName ?? "-";
            changeset.EntityDBProjectGuid = projectCookie;
            changeset.ComputerName = Environment.MachineName;
            changeset.IsWorksharedValue = document.IsWorkshared;

            // Marks change sets that were produced while the global family-processing flag was
            // set.
            if (Global.ARE_FAMILY_BEING_PROCESSED_BY_SOAP)
            {
                changeset.IsTriggeredWhileGuardianProcessingIsOn = true;
            }

            SessionLightCache.Instance.GetProjectInfo(projectCookie);
            // The tuple maps as Item1 file path, Item2 local path, Item3 size in bytes and Item4
            // modified date. A null result takes the fallback branch, which gives size -1 and no
            // date.
            var detailsPath = GetFileDetails_PathSizeDate(document); // location, size, date

            if(detailsPath != null)
            {
                changeset.FileSizeInBytes = detailsPath.Item3;
                changeset.FilePath = detailsPath.Item1;
                changeset.LocalFilPath = detailsPath.Item2;
                changeset.FileModifiedDateUtc = detailsPath.Item4;
            }
            else
            {
                changeset.FileSizeInBytes = -1; // can't compute it because this might be a family, we set it to -1
                changeset.FilePath = document.GetCentralFilePath_normalized();
                changeset.LocalFilPath = document?.PathName_normalized();
                changeset.FileModifiedDateUtc = null;
            }

            // For workshared files the workshared details replace the size and modified date, and
            // the synced version is set equal to the working version; both version values may be
            // null.
            if (document.IsWorkshared)
            {
                var worksharedInfo = document.GetFileDetails_WorksharedDetails();
                if (worksharedInfo != null)
                {
                    changeset.WorksharedWorkingVersionGuid = worksharedInfo.LocalFileVersionInfo?.VersionGuid;
                    changeset.WorksharedWorkingVersionNumber = worksharedInfo.LocalFileVersionInfo?.VersionNumber; // May be null
                    changeset.WorksharedSyncedVersionGuid = changeset.WorksharedWorkingVersionGuid;
                    changeset.WorksharedSyncedVersionNumber = changeset.WorksharedWorkingVersionNumber;

                    changeset.FileSizeInBytes = worksharedInfo.FileSize;
                    changeset.FileModifiedDateUtc = worksharedInfo.FileModifiedDate; // do not use project information info
                }
            }

            return changeset;
        }

        public static ChangeRecordV2 CreateBasicChangeRecord(ChangeType changeType)
        {
            ChangeRecordV2 changeRecord = new ChangeRecordV2()
            {
                ChangeType = (int)changeType,
            };

            return changeRecord;
        }

        public static SubFamily CreateSubFamily(Document famDoc, string familyNameInMainDoc)
        {
            // Returns null for a null document or a non-family document.
            if (famDoc != null && famDoc.IsFamilyDocument)
            {
                var subFamily = new SubFamily()
                {
                    AnalyticsDBParentProjectId = "",
                    IsShared = famDoc.OwnerFamily.IsSharedFamily(),
                    PathName = famDoc.PathName,
                    Title = famDoc.GetProjectNameWithExtension(),
                    FamilyNameInMainDoc = familyNameInMainDoc,
                    FamilyCategoryId = famDoc.OwnerFamily?.FamilyCategoryId?.GetIdValue(),
                };

                return subFamily;
            }

            return null;
        }

        #endregion

        public static void PushToGroup_Begin()
        {
            // Call this before the pushes that belong to the group, and pair it with one of the
            // assimilate methods; only those methods reset the flag.
            PUSH_TO_GROUP = true;
        }

        /// <summary>
        /// When doing changes as a group, we might have many partials.
        /// In the case of safe (monitored) transactions, we might have many published even in case of delete.
        /// Here, we are assimilating the partials, and getting the changset based on transaction name.
        /// We are auto-merging with the last added entry.
        /// If that marked as the one that is published, we only update the trigger status.
        /// </summary>
        /// <param name="projectGuid"></param>
        /// <param name="transactionName"></param>
        public static void PushToGroup_Assimilate_ProcessingChangesets(string projectGuid, string transactionName)
        {
            if (PUSH_TO_GROUP)
            {
                // The key is taken while the flag is still on, so it carries the -CH-GROUP suffix.
                // Clearing the flag right after makes the push below go to the plain project key.
                var cookie = GetProjectCookieForChGroup(projectGuid); // we are pushing to small partial groups, even if the analytics pushed combines those
                PUSH_TO_GROUP = false;

                // Step 1A: looking in buffer for files to assimilate
                var changesetsInBuffer = AnalyticsBuffer.Instance.GetBufferredChangests(cookie, false);
                
                // When the group buffer is empty, nothing is pushed or discarded, but the flag is
                // already off.
                if(changesetsInBuffer != null && changesetsInBuffer.Any())
                {
                    // Step 2: get the old analytics and push for group
                    var changesetsInBuffer_list = changesetsInBuffer.ToList();

                    var comp = new MainDocumentChangeRecordEqualityComparer<ChangeRecordV2>();
                    var changesetsJustMerging = new List<ChangesetV2>();
                    // Merges all buffered group change sets into one. The merged set's transaction
                    // list is replaced by the single given name, and the set is marked as
                    // monitored and as having shown the interceptor UI.
                    var allAssimilatedCh = AnalyticsCaching.MergeChangeset_prioToAddedElements(changesetsInBuffer_list);
                    
                    if(allAssimilatedCh != null)
                    {
                        allAssimilatedCh.Transactions = new[] {transactionName}.ToList();
                        allAssimilatedCh.IsMonitoredTransaction = true;
                        allAssimilatedCh.WasGuardianInterceptorUIPresented = true;  // this is a real record, both interceptor and safe mode are full and saved records
                        // A merged set without change records is dropped, so the push then
                        // receives an empty list.
                        if(allAssimilatedCh?.ChangeRecords?.Any() == true)
                        {
                            changesetsJustMerging.Add(allAssimilatedCh);
                        }
                    }

                    // Step 2: push new one, Note: no processing occurs for group
                    PushToAnaytics(null, changesetsJustMerging, projectGuid);

                    // Step 3: clean old analytics (tot buffer)
                    AnalyticsBuffer.Instance.DiscardBufferredData(cookie);
                }
            }
        }

        /// <summary>
        /// Same flow as the variant above, but it returns the merged change set, or null when the
        /// flag was off, the group buffer was empty or the merge gave null. Unlike that variant, it
        /// pushes the merged change set even when it has no change records.
        /// </summary>
        public static ChangesetV2 PushToGroup_Assimilate(string projectGuid, string transactionName)
        {
            if(PUSH_TO_GROUP)
            {
                var cookie = GetProjectCookieForChGroup(projectGuid); // we are pushing to small partial groups, even if the analytics pushed combines those
                PUSH_TO_GROUP = false;

                // Step 1A: looking in buffer for files to assimilate
                var changesetsInBuffer = AnalyticsBuffer.Instance.GetBufferredChangests(cookie, false);
                
                if(changesetsInBuffer != null && changesetsInBuffer.Any())
                {
                    // Step 2: get the old analytics and push for group
                    var assimilatedCh = AnalyticsCaching.MergeChangeset_prioToAddedElements(changesetsInBuffer);
                    // Unlike the variant above, this pushes a non-null merge even when it has no
                    // records, and it does not set the monitored or interceptor flags. The group
                    // buffer is discarded either way once it held data.
                    if (assimilatedCh != null)
                    {
                        assimilatedCh.Transactions = new string[] {transactionName}.ToList();

                        PushToAnaytics(null, new[] { assimilatedCh }.ToList(), projectGuid);
                    }

                    // Step 3: clean old analytics
                    AnalyticsBuffer.Instance.DiscardBufferredData(cookie);

                    return assimilatedCh;
                }
            }

            return null;
        }

        public static void PushToAnaytics(Document document, List<ChangesetV2> changesets, string projectGuid = null)
        {
            // Without an authorized license, nothing reaches the buffer.
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                return;
            }

            // A null or empty key is derived from the document; the group methods pass a null
            // document together with an explicit key.
            if (string.IsNullOrEmpty(projectGuid))
            {
                projectGuid = MappingHelper.GetSoapDocumentCookie(document);
            }

            // Every change set goes through the splitter, so the buffer only receives parts of at
            // most ChangeRecordsPerChangeset records. A null list throws in the splitter's
            // foreach.
            var changesetsSplit = SplitGuardianScanningChangeset(changesets);

            // This runs after splitting, so while grouping is on, every part lands under the
            // suffixed key.
            if (PUSH_TO_GROUP)
            {
                projectGuid = GetProjectCookieForChGroup(projectGuid);
            }

            AnalyticsBuffer.Instance.Push(projectGuid, changesetsSplit);
        }

        public static string GetProjectCookieForChGroup(string projectGuid)
        {
            if(PUSH_TO_GROUP)
            {
                // For example, key abc becomes abc-CH-GROUP while grouping is on; otherwise the
                // key is returned unchanged.
                projectGuid += "-CH-GROUP";
            }

            return projectGuid;
        }

        private static List<ChangesetV2> SplitGuardianScanningChangeset(List<ChangesetV2> changesets)
        {
            var changesetsList = new List<ChangesetV2>();
            foreach(var changeset in changesets)
            {
                var ch = ChangesetV2.DeepClone(changeset);
                // Each change set adds its split parts in order, or just itself when it is small.
                var splitList = SplitLargeChangeset(changeset);
                foreach(var s in splitList)
                {
                    changesetsList.Add(s);
                }
            }

            return changesetsList;
        }

        /// <summary>
        /// This is to prevent any timeouts even after trying to wait.
        /// Timeout lets the changeset analytics get discarded without notice, and de application will work uninterrupted.
        /// </summary>
        /// <param name="changeset"></param>
        /// <returns></returns>
        private static List<ChangesetV2> SplitLargeChangeset(ChangesetV2 changeset)
        {
            var maximumChangeRecordsInOneChangesetToBeAPI =  ChangeRecordsPerChangeset;
            var splitChangesets = new List<ChangesetV2>();
            // Only counts above the limit are split. Exactly 1500 records, a null record list or a
            // null change set is added as the same object, so null stays null.
            if (changeset?.ChangeRecords?.Count > maximumChangeRecordsInOneChangesetToBeAPI)
            {
                var changeset_work = ChangesetV2.DeepClone(changeset);
                var changeRecords = changeset_work.ChangeRecords.ToList();

                // The first part keeps the original ChangesetCustomGuid and has no PartialForGuid,
                // so it acts as the head; later parts are light clones with PartialForGuid copied.
                var emptyChangeset = ChangesetV2.CloneLight_forPartial(changeset_work, false);// // PartialForGuid is not copied, but new one is generated        

                emptyChangeset.PartialForGuid = null;
                emptyChangeset.ChangesetCustomGuid = changeset_work.ChangesetCustomGuid;
                emptyChangeset.ChangeRecords = changeRecords.Take(maximumChangeRecordsInOneChangesetToBeAPI).ToList();
                splitChangesets.Add(emptyChangeset);

                // Worked example: 3200 records give a head of 1500. The loop then takes 1500
                // (count 3000) and 200 (count 3200), and stops when nothing is left to skip.
                var count = maximumChangeRecordsInOneChangesetToBeAPI;
                while (changeRecords.Skip(count).Count() > 0)
                {
                    var changesetEmpty = ChangesetV2.CloneLight_forPartial(changeset_work, true); // PartialForGuid copied

                    var takeCount = changesetEmpty.ChangeRecords
                        = changeRecords.Skip(count).Take(maximumChangeRecordsInOneChangesetToBeAPI).ToList();

                    count += takeCount.Count;

                    splitChangesets.Add(changesetEmpty);
                }


                // All sub-family change records go into one extra partial appended after the
                // record parts, so the 3200-record example yields four parts in all.
                var subFamilyChangeRecords = changeset_work.SubFamilyChangeRecords.ToList();
                var setsSubfamilyChangeRecords = new List<List<SubFamilyChangeRecord>>();

                var subfamilyTotalCount = 0;
                var subfamilyset = new List<SubFamilyChangeRecord>();
                setsSubfamilyChangeRecords.Add(subfamilyset);
                foreach(var s in subFamilyChangeRecords)
                {
                    subfamilyset.Add(s);
                }
                

                foreach(var l in setsSubfamilyChangeRecords)
                {
                    var changesetEmpty = ChangesetV2.CloneLight_forPartial(changeset_work, true); // PartialForGuid copied
                    changesetEmpty.SubFamilyChangeRecords = l.ToList();
                    splitChangesets.Add(changesetEmpty);
                }
            }
            else
            {
                splitChangesets.Add(changeset);
            }

            return splitChangesets;
        }

        public static IList<ChangesetV2> GetBufferredChangesets(string projectGuid, bool includeUndoneChangesets, bool includeDeleted)
        {
            // Always returns a list, which is empty when the buffer has nothing for the key.
            var changesetList = new List<ChangesetV2>();
            var changesets = AnalyticsBuffer.Instance.GetBufferredChangests(projectGuid, includeUndoneChangesets, includeDeleted);
            if(changesets != null)
            {
                // The buffered sets are adjusted for cleanup project properties, then copied into
                // a new list, so the result is separate from the enumerable the adjustment
                // returned.
                changesets = AnalyticsCaching.GetGuardianCleanupAdjustedChangesets_projectProperties(changesets);
                foreach(var ch in changesets.ToList().Select(x => x)) // there was a bug in having X2 the same thing as a result of the october render update
                {
                    changesetList.Add(ch);
                }
            }

            return changesetList;
        }

        public static bool HasContentForChangeType(GuardianPropertyContract.IChangeset ch, ChangeType changeType)
        {
            // Returns true only when the count for the requested change type is positive;
            // deletions use DeletedElementCountIncludingGC. A null change set, or any other change
            // type, gives false.
            if(ch != null)
            {
                if(changeType == ChangeType.Added && ch.AddedExistingElementCount > 0)
                {
                    return true;
                }

                if (changeType == ChangeType.Modified && ch.ModifiedExistingElementCount > 0)
                {
                    return true;
                }

                if (changeType == ChangeType.Deleted && ch.DeletedElementCountIncludingGC > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public static void LogUserErrorInfo(string projectGuid, string userName, string companyName, string projectName, string guardianVersion, string revitVersion, string userErrorInfo, string userEmailAddress, string otherRevitAddins, Exception exceptionOccurred, DateTime eventDate, string errorScreenshotBytes)
        {
            RequestOptionsLogUserErrorInfo info = new RequestOptionsLogUserErrorInfo();
            // All three error fields are null when no exception is given.
            UserErrorAdditionalInfo userErrorAdditionalInfo = new UserErrorAdditionalInfo()
            {
                ErrorMessage = exceptionOccurred?.Message,
                ErrorType = exceptionOccurred?.GetType()?.ToString(),
                ErrorStackTrace = exceptionOccurred?.StackTrace,
            };

            var userError = new UserError()
            {
                UserName = userName,
                UserEmailAddress = userEmailAddress,
                CompanyName = companyName,
                ProjectName = projectName,
                GuardianVersion = guardianVersion,
                RevitVersion = revitVersion,
                UserErrorInfo = userErrorInfo,
                OtherRevitAddins = otherRevitAddins,
                EventDate = eventDate,
                ErrorAdditionalInfo = userErrorAdditionalInfo,
                
            };

            // The session GUID is null when there is no user session.
            userError.ProjectSessionGuid = RevitSessionLocal.Instance.UserSession?.GetProjectSessionGuid(
                SoapApplication.LicenseInfo?.CompanyId, projectGuid);

            info.UserError = userError;
            info.ErrorScreenshotBytes = errorScreenshotBytes; // may be null

            // The returned task is not awaited, so this method returns before the report is sent,
            // and any failure of that task is not seen here.
            MelreNixAppHelper.Instance.LogUserErroInfo(projectGuid, info).ConfigureAwait(false);
        }

        internal static void FlagUndone(IList<string> transactionNames, string projectGuid)
        {
            // Undo and redo both normalize names the same way, so a material edit is flagged under
            // the name Materials.
            transactionNames = GetTransactionNamesNormalizedForSpecialCases(transactionNames);
            
            AnalyticsBuffer.Instance.FlagUndone(projectGuid, transactionNames);
        }
        internal static void FlagRedone(IList<string> transactionNames, string projectGuid)
        {
            transactionNames = GetTransactionNamesNormalizedForSpecialCases(transactionNames);

            AnalyticsBuffer.Instance.FlagRedone(projectGuid, transactionNames);
        }

        private static List<string> GetTransactionNamesNormalizedForSpecialCases(IList<string> transactionNames)
        {
            // A null list stays null and is passed on to the buffer as null.
            if(transactionNames == null)
            {
                return null;
            }

            var list = transactionNames.Select(x => GetNormalizedTransactioName(x))?.ToList();
            return list;
        }

        private static string GetNormalizedTransactioName(string transactionName)
        {
            // The material modification transaction is reduced to a stable, readable name.
            if(string.Equals(transactionName, "Modify materials\nMaterials"))
            {
                return "Materials";                
            }

            return transactionName;
        }

        internal static void DiscardBufferredData(string projectGuid)
        {
            // Clears both the buffer and the cached analytics for the key, so later reads do not
            // see stale merged data.
            AnalyticsBuffer.Instance.DiscardBufferredData(projectGuid);
            AnalyticsCaching.Instance.InvalidateAnalytics(projectGuid);    
        }

        internal static void TransferAllUnsavedChangeset(string fromProjectGuid, string toProjectGuid)
        {
            AnalyticsBuffer.Instance.TransferAllUnsavedChangeset(fromProjectGuid, toProjectGuid);
        }

        internal static void MarkAllAsSavedLocally(string projectGuid)
        {
            AnalyticsBuffer.Instance.MarkAllAsSavedLocally(projectGuid);
        }

        internal static bool AreAllMarkAsSynched(string projectGuid)
        {
            return AnalyticsBuffer.Instance.AreAllMarkAsSynched(projectGuid);
        }

        internal static int MarkAllAsSynched(string projectGuid, Document document, WorksharedBasicInfo worksharedDetails)
        {
            // A null or non-workshared document returns 0 without touching the buffer; otherwise
            // the buffer's own count is returned.
            if (document?.IsWorkshared ==  true)
            {
                return AnalyticsBuffer.Instance.MarkAllAsSynched(projectGuid, worksharedDetails);
            }
            return 0;
        }
    }
}
