/*
 * Caches an admin's company data (projects, mapsets, mappings, property identifiers, the workspace
 * and its default transactions) as change-notifying properties, and sends the edited part back in
 * one update call. Saving runs SaveAllAdminChangesAsync: it snapshots each mapset's mapping list,
 * GetChangedEntities builds a CompanyConfigContainer from new or dirty items and strips clean
 * mappings from the cached mapsets in place, perform_SaveAllChangesAsync sends it, and
 * RestoreMappings puts the stripped mappings back. After a successful save, the added or removed
 * project admins are emailed. The Action_ methods edit cached objects, mostly through those
 * objects' own Change methods, and so depend on the cached lists having been set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Soap.CompanySettings;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using MelreNix.Model;

namespace Soap.LoadIntersepter.Mappings
{
    [Serializable]
    public class CachedMappingInfoProvider : NotifyPropertyBase
    {
        private IList<ProjectInfo> _allCachedProjectInfo;
        private IList<MappingSet> _allCachedMapsetInfos;
        private IList<MappingInfo> _allCachedMappingInfos;
        private IList<PropertyIdentifier> _allCachedPropertyIdentifiers;
        private WorkspaceInfo _cachedWorkspaceInfo;
        private IList<WorkspaceTransactionInfo> _detaultTransactions;
        private string _currentlyOpenProjectCookie;
        /// <summary>
        /// When set, ReconcileAllDTOs copies clones of this mapset's mappings into the cached
        /// mapset with the same Id.
        /// </summary>
        private MappingSet injectMappingsFromMapset;

        public IList<ProjectInfo> AllCachedProjectInfo
        {
            get { return _allCachedProjectInfo; }
            set
            {
                // The static Equals compares the list objects, not their items, so adding to or
                // removing from the same list raises no notification here.
                if (Equals(_allCachedProjectInfo, value))
                {
                    return;
                }
                _allCachedProjectInfo = value;
                OnPropertyChanged(nameof(AllCachedProjectInfo));
            }
        }

        public IList<MappingSet> AllCachedMapsetInfos
        {
            get { return _allCachedMapsetInfos; }
            set
            {
                if (Equals(_allCachedMapsetInfos, value))
                {
                    return;
                }
                _allCachedMapsetInfos = value;
                OnPropertyChanged(nameof(AllCachedMapsetInfos));
                RefreshProperty(nameof(AllCachedMapsetInfos));
            }
        }

        public IList<MappingInfo> AllCachedMappingInfos
        {
            get { return _allCachedMappingInfos; }
            set
            {
                if (Equals(_allCachedMappingInfos, value))
                {
                    return;
                }
                _allCachedMappingInfos = value;
                OnPropertyChanged(nameof(AllCachedMappingInfos));
            }
        }

        public IList<PropertyIdentifier> AllCachedPropertyIdentifiers
        {
            get { return _allCachedPropertyIdentifiers; }
            set
            {
                if (Equals(_allCachedPropertyIdentifiers, value))
                {
                    return;
                }
                _allCachedPropertyIdentifiers = value;
                OnPropertyChanged(nameof(AllCachedPropertyIdentifiers));
            }
        }

        /// <summary>
        /// The setter runs, so listeners are told the list is gone; ReconcileAllDTOs and
        /// Action_CreateNewMapset enumerate or add to this list and need it set again first.
        /// </summary>
        public void InvalidateAllMapsetList()
        {
            AllCachedMapsetInfos = null;
        }

        public WorkspaceInfo CachedWorkspaceInfo
        {
            get { return _cachedWorkspaceInfo; }
            set
            {
                if (Equals(_cachedWorkspaceInfo, value) == true)
                {
                    return;
                }
                _cachedWorkspaceInfo = value;
                OnPropertyChanged(nameof(CachedWorkspaceInfo));
            }
        }

        public IList<WorkspaceTransactionInfo> CachedDetaultTransactions
        {
            get { return _detaultTransactions; }
            set
            {
                if (Equals(_detaultTransactions, value) == true)
                {
                    return;
                }
                _detaultTransactions = value;
                OnPropertyChanged(nameof(CachedDetaultTransactions));
            }
        }

        /// <summary>
        /// Returns null when no mapset, project or workspace change is pending, even if an admin
        /// email would have been set. Mapsets count as changed when new (Id &lt;= 0) or dirty, and
        /// Id -1 is always left out: for cached Ids 5 (clean), 0, -1 and 7 (dirty), only 0 and 7
        /// are sent. Projects follow the same rule on ProjectMappingSetLookupId.
        /// </summary>
        private CompanyConfigContainer GetChangedEntities()
        {
            var configContainer = new CompanyConfigContainer();
            // With no cached mapsets the list stays null, which RemoveUneditedMappings and the
            // count check below both accept.
            configContainer.MapsetList = AllCachedMapsetInfos?
                .Where(x => x.Id <= 0 || x.IsModelDirty)
                .Where(x => x.Id != -1)
                .ToList();

            // This removes clean mappings from the cached mapsets themselves, not from copies.
            // SaveAllAdminChangesAsync puts those mappings back once the save call has finished.
            RemoveUneditedMappings(configContainer.MapsetList);

            configContainer.ProjectLookupList = AllCachedProjectInfo?
                .Where(x => x.ProjectMappingSetLookupId <= 0 || x.IsModelDirty)
                .ToList();
            var licenseInfo = SoapApplication.LicenseInfo;

            // The admin's email is added only when the license has both admin rights and the
            // auto-add option; a missing license counts as neither.
            if (licenseInfo?.HasAdminPriviledges == true
                && licenseInfo?.AutoAddAsAdminToProjects == true)
            {
                configContainer.ActiveAdminEmailAddress = licenseInfo.UserEmail;
            }
            if (CachedWorkspaceInfo?.IsModelDirty ?? false)
            {
                configContainer.WorkspaceInfo = CachedWorkspaceInfo;
            }
            // A null list and an empty list both count as zero here.
            if ((configContainer?.MapsetList?.Count ?? 0) == 0 &&
                (configContainer?.ProjectLookupList?.Count ?? 0) == 0 &&
                configContainer.WorkspaceInfo == null
            )
            {
                return null;
            }
            return configContainer;
        }
        private void RemoveMarkedPostableCommands(IList<PostableCommandSettings> postableCommandSettings)
        {
            if (postableCommandSettings != null)
            {
                // ToList takes a copy of the matches first, because removing from the list while
                // Where is still enumerating it would throw.
                postableCommandSettings.Where(x => x.IsDeleted)
                    .ToList().ForEach(x => postableCommandSettings.Remove(x));
            }
        }

        /// <summary>
        /// Keeps a mapping if it is dirty or its MappingId is 0 or lower; for MappingIds 3 (clean),
        /// 4 (dirty) and 0, only 4 and 0 remain. Null lists and mapsets with null Mappings are
        /// passed over.
        /// </summary>
        private void RemoveUneditedMappings(IList<MappingSet> mappingSets)
        {
            if (mappingSets != null)
            {
                foreach (var mapset in mappingSets)
                {
                    if (mapset.Mappings != null)
                    {
                        // only send over mappings marked as dirty or if the mappingid is 0 (assume its new)
                        mapset.Mappings.Where(x => x.IsModelDirty == false && x.MappingId > 0)
                            .ToList().ForEach(x => mapset.Mappings.Remove(x));
                    }
                }
            }
        }

        /// <summary>
        /// Each snapshot pairs a mapset with a copy of its mapping list taken before the save. If
        /// every snapshotted mapping is still present the list is left alone; otherwise it is
        /// rebuilt as the snapshot in its old order followed by any mappings that were not in the
        /// snapshot. For snapshot [A, B, C] and current [B, D], the result is [A, B, C, D].
        /// Membership uses MappingInfo's Equals.
        /// </summary>
        private static void RestoreMappings(IList<Tuple<MappingSet, List<MappingInfo>>> snapshots)
        {
            foreach (var snapshot in snapshots ?? new List<Tuple<MappingSet, List<MappingInfo>>>())
            {
                var mappings = snapshot.Item1.Mappings;
                if (mappings == null || snapshot.Item2.All(mappings.Contains))
                {
                    continue;
                }
                var added = mappings.Where(x => !snapshot.Item2.Contains(x)).ToList();
                mappings.Clear();
                snapshot.Item2.Concat(added).ToList().ForEach(mappings.Add);
            }
        }

        /// <summary>
        /// Returns null without contacting the server when GetChangedEntities finds nothing to
        /// send. Because ConfigureAwait(false) is used, the restore and email steps may run on a
        /// thread-pool thread instead of the caller's context.
        /// </summary>
        public async Task<UpdateCompanySummary> SaveAllAdminChangesAsync(
            List<MappingConfigReplacementInfo> deleteAndReplaceMappingSetIdList
        )
        {
            // The snapshot has to be taken before GetChangedEntities, since that call removes
            // mappings from these same lists; mapsets with null Mappings are not snapshotted and
            // so are never restored.
            var mappingSnapshots = AllCachedMapsetInfos?
                .Where(x => x.Mappings != null)
                .Select(x => Tuple.Create(x, x.Mappings.ToList()))
                .ToList();
            var configContainer = GetChangedEntities();
            if (configContainer != null)
            {
                UpdateCompanySummary ret;
                try
                {
                    // If this call throws, the finally block still restores the mappings and the
                    // exception then propagates, so no emails are sent.
                    ret = await perform_SaveAllChangesAsync(configContainer, deleteAndReplaceMappingSetIdList)
                        .ConfigureAwait(false);
                }
                finally
                {
                    RestoreMappings(mappingSnapshots);
                }

                perform_SendEmailToAddedOrRemovedProjectAdmins(configContainer.ProjectLookupList);

                return ret;
            }

            return null;
        }

        /// <summary>
        /// Groups the admins listed for email by address and by added-or-removed state, collecting
        /// the names of the projects each admin was added to or removed from. For example, the same
        /// address with the same IsDeleted value in projects P1 and P2 ends up as one entry whose
        /// ProjectNames holds both names, and repeated names are added once.
        /// </summary>
        internal void perform_SendEmailToAddedOrRemovedProjectAdmins(IList<ProjectInfo> projectLookupList)
        {
            if (projectLookupList != null)
            {
                var adminEmailInfoNamedList = new List<AdminEmailInfo>();

                foreach (var project in projectLookupList)
                {
                    if (project?.ProjectSettings
                            ?.ProjectAdminInfoListForAddedOrRemovedSendEmail != null)
                    {
                        foreach (var projectAdminInfo in project.ProjectSettings
                                     .ProjectAdminInfoListForAddedOrRemovedSendEmail)
                        {
                            // The first branch matches an entry whose removed flag equals
                            // IsDeleted; the second matches one whose added flag equals its
                            // opposite; only when neither exists is a new entry created.
                            if (adminEmailInfoNamedList.Any(x => string.Equals(x.Email, projectAdminInfo.Email)
                                                                 && x.IsProjectAdminRemoved == projectAdminInfo.IsDeleted)
                               )
                            {
                                var projectNames = adminEmailInfoNamedList.FirstOrDefault(x =>
                                        string.Equals(x.Email, projectAdminInfo.Email)
                                        && x.IsProjectAdminRemoved == projectAdminInfo.IsDeleted)
                                    .ProjectNames;
                                if (!projectNames.Contains(project.ProjectName))
                                {
                                    projectNames.Add(project.ProjectName);
                                }
                            }
                            else if (adminEmailInfoNamedList.Any(x => string.Equals(x.Email, projectAdminInfo.Email)
                                                                      && x.IsProjectAdminAdded ==
                                                                      !projectAdminInfo.IsDeleted)
                                    )
                            {
                                var projectNames = adminEmailInfoNamedList.FirstOrDefault(x =>
                                        string.Equals(x.Email, projectAdminInfo.Email)
                                        && x.IsProjectAdminAdded == !projectAdminInfo.IsDeleted)
                                    .ProjectNames;
                                if (!projectNames.Contains(project.ProjectName))
                                {
                                    projectNames.Add(project.ProjectName);
                                }
                            }
                            else
                            {
                                // New entries carry the company and user names from the current
                                // license along with the first project name.
                                adminEmailInfoNamedList.Add(
                                    AdminEmailInfo.Create(
                                        projectAdminInfo,
                                        project.ProjectName,
                                        SoapApplication.LicenseInfo.CompanyName,
                                        SoapApplication.LicenseInfo.UserName,
                                        projectAdminInfo.IsDeleted
                                    ));
                            }
                        }
                    }
                }

                if (adminEmailInfoNamedList?.Count > 0)
                {
                    // The returned task is not awaited, so this method returns without waiting for
                    // the emails to be sent.
                    MelreNixAppHelper.Instance.SendEmailsAddOrRemovalOfProjectAdmins(adminEmailInfoNamedList).ConfigureAwait(false);
                }
            }
        }

        private void RemoveAllFamilyTypeSharedParameterMappings(CompanyConfigContainer configContainer)
        {
        }

        /// <summary>
        /// Sends the container and the replacement list in a single UpdateCompanyConfig5Async call
        /// and hands back its summary.
        /// </summary>
        private async Task<UpdateCompanySummary> perform_SaveAllChangesAsync(CompanyConfigContainer configContainer, List<MappingConfigReplacementInfo> deleteAndReplaceMappingSetIdList)
        {
            RemoveAllFamilyTypeSharedParameterMappings(configContainer);
            var result = await MelreNixAppHelper.Instance.UpdateCompanyConfig5Async(configContainer,
               deleteAndReplaceMappingSetIdList, "-").ConfigureAwait(false);
            return result;
        }

        public string CurrentlyOpenProjectCookie
        {
            get { return _currentlyOpenProjectCookie; }
            set
            {
                // Ordinal comparison, so a cookie that differs only in letter case counts as a
                // change and raises a notification.
                if (string.Equals(_currentlyOpenProjectCookie, value, StringComparison.Ordinal))
                {
                    return;
                }
                _currentlyOpenProjectCookie = value;
                OnPropertyChanged(nameof(CurrentlyOpenProjectCookie));
            }
        }

        /// <summary>
        /// Rebinds projects and mapsets to the same cached instances: every mapset's project list
        /// is cleared first so it is rebuilt rather than appended to, then each project whose
        /// mapset Id matches a cached mapset takes that instance and is added to its list. Projects
        /// with no matching Id keep their old reference. Both cached lists must be non-null or the
        /// loops throw.
        /// </summary>
        private void ReconcileAllDTOs()
        {
            foreach (var mapset in AllCachedMapsetInfos)
            {
                mapset.ChangeProjectList(null, true);
            }

            foreach (var project in AllCachedProjectInfo)
            {
                if (project.MappingSet != null)
                {
                    var match = AllCachedMapsetInfos.FirstOrDefault(x =>
                        x.Id == project.MappingSet.Id);
                    if (match != null)
                    {
                        project.MappingSet = match;
                        match.AddToProjectList(project, true);
                    }
                }
            }

            DecorateAdditionProjectProperties();

            if (injectMappingsFromMapset != null)
            {
                var mapset = AllCachedMapsetInfos.FirstOrDefault(x =>
                    x.Id == injectMappingsFromMapset.Id);

                if (mapset != null)
                {
                    // The mappings are injected only when the source list is a List<MappingInfo>;
                    // any other IList type makes the cast yield null and nothing is copied.
                    var sourceMappings = injectMappingsFromMapset.Mappings as List<MappingInfo>;
                    if (sourceMappings != null)
                    {
                        // Cloning keeps the cached mapset from sharing MappingInfo instances with
                        // the source mapset.
                        sourceMappings = sourceMappings.Select(x => x.Clone()).ToList();
                        mapset.ChangeMappingList(sourceMappings, false);
                    }
                }
            }
        }

        [Obsolete]
        private void DecorateAdditionProjectProperties()
        {
        }


        /// <summary>
        /// Union removes repeats by PropertyIdentifier equality, then the loop removes repeats by
        /// PropertyIdentifierId, keeping the first seen, with source identifiers ahead of
        /// destination ones. For source ids [1, 2] and destination ids [2, 3] held in separate
        /// objects, the result is 1 and 2 from the sources, then 3. Only destination identifiers
        /// are filtered for null.
        /// </summary>
        private IList<PropertyIdentifier> CreatedUniquePropertyIdentifierList()
        {
            var sourceIdentifiers = AllCachedMappingInfos.Select(x => x.SourcePropertyIdentifier);
            var destinationIdentifiers = AllCachedMappingInfos.Where(x => x.DestinationPropertyIdentifier != null)
                .Select(x => x.DestinationPropertyIdentifier);

            var unionizedIdentifiers = sourceIdentifiers.Union(destinationIdentifiers);
            var uniqueIdentifierList = new List<PropertyIdentifier>();

            foreach (var item in unionizedIdentifiers)
            {
                bool found =
                    uniqueIdentifierList.Any(x => x.PropertyIdentifierId == item.PropertyIdentifierId);
                if (found == false)
                {
                    uniqueIdentifierList.Add(item);
                }
            }

            // The result is also stored in the cache, which raises a change notification when the
            // list object differs.
            AllCachedPropertyIdentifiers = uniqueIdentifierList;
            return AllCachedPropertyIdentifiers;
        }

        public void Action_Project_UpdateMapset(ProjectInfo projectInfo, MappingSet mappingSet)
        {
            projectInfo.ChangeMapset(mappingSet);
        }
        public void Action_Project_UpdateArchive(ProjectInfo projectInfo, bool setArchived)
        {
            projectInfo.ChangeArchiveFlag(setArchived);
        }

        /// <summary>
        /// Marking the mapset dirty makes GetChangedEntities send it; the new mapping itself
        /// survives RemoveUneditedMappings only if it is dirty or its MappingId is 0 or lower.
        /// </summary>
        public void Action_AddNewMapping(MappingInfo mappingInfo, MappingSet mappingSet)
        {
            if (mappingSet != null && mappingInfo != null)
            {
                mappingSet.Mappings.Add(mappingInfo);
                mappingSet.IsModelDirty = true;
            }
        }

        public MappingSet Action_CreateNewMapset(string mapsetName)
        {
            var newMapset = MappingSet.Create(mapsetName);
            // Throws if the mapset cache is null, for example right after InvalidateAllMapsetList.
            AllCachedMapsetInfos.Add(newMapset);
            return newMapset;
        }

        public void Action_ReregisterProject(ProjectInfo projectInfo)
        {
            if (projectInfo != null)
            {
                projectInfo.ChangeActiveFlag(true);
            }
        }

        public void Action_Project_UnregisterProject(ProjectInfo projectInfo)
        {
            if (projectInfo != null)
            {
                projectInfo.ChangeActiveFlag(false);
            }
        }

        /// <summary>
        /// Id -1 is skipped here, in line with GetChangedEntities, which never sends a mapset with
        /// that Id.
        /// </summary>
        public void Action_RenameMapset(MappingSet mappingSet, string newName)
        {
            // starter mapset
            if (mappingSet is null || mappingSet.Id == -1)
            {
                return;
            }
            mappingSet.ChangeMapsetName(newName);
        }

        /// <summary>
        /// The mapset is flagged rather than removed, so it stays in the cache. Projects are
        /// matched by mapset Name, not Id, so every project whose mapset has the same name is
        /// detached; projects without a mapset are skipped by the null-conditional.
        /// </summary>
        public void Action_DeleteMapset(MappingSet mappingSet)
        {
            if (mappingSet != null)
            {
                mappingSet.ChangeDeleteFlag(true);
                var projects = AllCachedProjectInfo.Where(x => x.MappingSet?.Name == mappingSet.Name);
                foreach (var project in projects)
                {
                    project.ChangeMapset(null);
                }
            }
        }

        public void Action_DeleteMapping(MappingInfo mappingInfo)
        {
            if (mappingInfo != null)
            {
                // A flag only; the mapping stays in its mapset's list.
                mappingInfo.SetIsDeleted(true);
            }
        }
        public void Action_Workspace_UpdateWorkspacePreference_ShowUpdateNotificationToAdminsOnly(bool flag)
        {
            // Throws if CachedWorkspaceInfo has not been set.
            CachedWorkspaceInfo.ChangeShowUpdateNotificationToAdminsOnly(flag);
        }

        public void Action_Workspace_UpdateInteractionMode(WorkspaceTransactionInfo transactionInfo,
            GuardianInteractionMode mode)
        {
            transactionInfo.ChangeInteractionMode(mode);
            // Marking the workspace dirty makes GetChangedEntities put CachedWorkspaceInfo into
            // the next save; the container has no separate field for transactions.
            CachedWorkspaceInfo.IsModelDirty = true;
        }
    }
}
