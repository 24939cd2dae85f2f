/*
 * Decides which project-feed hierarchy items (project groups, feed projects and bare projects)
 * stay visible under the current search text, list filters and range filters. It also maps filter
 * member paths to binding paths and forwards project-group create, rename, add, remove and delete
 * requests to MelreNixAppHelper.Instance. GetFilterFunc returns a predicate that reads the item's
 * payload and works out one flag per concern. It then calls EvaluateFilterExpression for the list
 * filters and EvaluateRangeFilterExpression for the range filters, and ANDs every flag into one
 * answer. The helpers are static and keep no state of their own. Each call reads the request
 * options and the item it is given.
 */
using FastCloner.Code;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Revit.UI;
using Soap.Utils;
using Soap.VisualHierarchy;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;



namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup
{
    /// <summary>
    /// Stateless static helpers. Nothing here caches results, so each evaluation reflects the
    /// request options and item data passed in at that moment.
    /// </summary>
    public class ProjectFeedAdapter
    {
        /// <summary>
        /// Getter for user email
        /// </summary>
        public static string UserName => SoapApplication.LicenseInfo.UserName;

        /// <summary>
        /// Getter for company guid
        /// </summary>
        public static string CompanyGuid => SoapApplication.LicenseInfo.CompanyId;

        /// <summary>
        /// Getter for admin user properties
        /// </summary>
        public static bool IsCompanyAdmin => SoapApplication.LicenseInfo.IsAdminLogged;

        /// <summary>
        /// Getter for admin user properties
        /// </summary>
        public static bool IsProjectAdmin => SoapApplication.LicenseInfo.IsProjectAdminLogged;

        /// <summary>
        /// The returned closure captures requestOption by reference and reads it on every call, so
        /// changing the options later changes later results without building a new predicate. When
        /// forProject is false, only template projects pass, and group items pass that one check.
        /// </summary>
        public static Func<GenericHierarchyItem, bool> GetFilterFunc( bool forProject, RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            return x =>
            {
                // Root nodes have no parent and are always kept, so the tree never loses its top
                // level whatever the filters say.
                if (x.Parent == null)
                {
                    return true;
                }
                // SEARCH FIELD
                bool b_SearchFilter = true;
                // PROJECT GROUP
                bool b_projectGroup = true;
                // COMPANY OWNER/PROJECT ADMIN
                bool b_userProfile = true;
                // IS OPENED/ACTIVE PROJECT
                bool b_active = true;
                // GROUP FILTER
                bool b_groupFilter = true;

                // Every flag starts true so that a filter which is absent or does not apply
                // passes. IsArchived starts false, so an item whose payload is not a
                // ProjectFeedHierarchyItem, or that is neither a group nor a project, ends up
                // hidden.
                bool b_searchField = true;
                bool IsArchived = false;
                bool b_adminProfile = true;
                bool b_globalSearch = true;

                // GROUP FILTERS
                List<CustomFilter> groupFilters = requestOption?.Filter?.Filters?
                    .Where(e => string.Equals(e.Memberpath, "Group"))
                    .ToList();
                // The group filters are split into three cases. With Group values
                // ["UngroupedProject","abc"], hasUngrouped and hasOtherGroups are true and
                // hasAllGroups is false. With no Group filters, or a null option chain, all three
                // are false.
                bool hasAllGroups = groupFilters?.Any(g => string.Equals(g.Value, "AllGroups")) ?? false;
                bool hasUngrouped = groupFilters?.Any(g => string.Equals(g.Value, "UngroupedProject")) ?? false;
                bool hasOtherGroups = groupFilters?.Any(g => !string.Equals(g.Value, "UngroupedProject") && !string.Equals(g.Value, "AllGroups")) ?? false;

                // A payload carrying ProjectFeedInfo is handled first. The bare ProjectInfo branch
                // runs only when ProjectFeedInfo is null.
                if (x.Payload is ProjectFeedHierarchyItem hierarchyPayload)
                {
                    ProjectInfo projectInfo = null;
                    ProjectInfo itemProject = null;
                    ProjectGroupInfo projectGroup = null;
                    // The header search text is trimmed, and a whitespace-only value counts as no
                    // search at all.
                    string searchText = requestOption?.HeaderSearchText?.Trim();

                    if (hierarchyPayload.ProjectFeedInfo != null)
                    {
                        if (hierarchyPayload.ProjectFeedInfo.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup)
                        {
                            // A group sets IsArchived to true, so the archive flag alone never
                            // hides a group. Archive handling for groups is done by ShowAccGroup
                            // and the child checks below.
                            IsArchived = true;
                            projectGroup = hierarchyPayload.ProjectFeedInfo.ProjectGroup;

                            // When no list filter, range filter, search text or header search text
                            // is active, a non-cloud group is shown at once. Cloud groups continue
                            // through the checks below.
                            if (ProjectFeedAdapter.IsGroupVisibleWithoutFilters(projectGroup, requestOption) && !projectGroup.IsCloud)
                            {
                                return true;
                            }



                            // Header search and request search are separate flags, and both must
                            // match for the item to pass.
                            if (!string.IsNullOrWhiteSpace(searchText))
                            {
                                b_searchField = projectGroup.SearchInPropertiesByTerms(searchText);
                            }

                            if (!string.IsNullOrEmpty(requestOption.SearchText))
                            {
                                b_SearchFilter = projectGroup.SearchInPropertiesByTerms(requestOption.SearchText);
                            }

                            // A group whose name or RegisteredBy contains the text of a
                            // ProjectName or RegisteredBy filter is shown here, before the archive
                            // and group-filter checks are reached.
                            if (ShouldGroupByVisible(projectGroup, requestOption))
                            {
                                return true;
                            }

                            // ShowAccGroup decides, for the current archive mode, whether this
                            // group can appear at all. A false result hides it regardless of its
                            // children.
                            if (!projectGroup.ShowAccGroup(requestOption.ShowArchived))
                            {
                                return false;
                            }

                            // In archive mode, a group with no children is hidden rather than
                            // shown empty.
                            if (requestOption.ShowArchived && !(x.Children?.Any()).GetValueOrDefault())
                            {
                                return false;
                            }

                            // When Group filters exist and none of them is AllGroups, a group
                            // passes only if its GroupGuid is one of the filter values.
                            if (projectGroup != null && groupFilters?.Any() == true && !hasAllGroups
                                && !groupFilters.Any(g => string.Equals(g.Value, projectGroup.GroupGuid)))
                            {
                                b_groupFilter = false;
                            }
                            // A group with children takes its visibility only from whether any
                            // child is currently visible, so the flags computed above affect only
                            // childless groups. The result uses each child's IsItemVisible as it
                            // stands, so children need to be evaluated before their parent for it
                            // to match the current filters.
                            if (x.Children?.Any() == true)
                            {
                                return x.Children.Any(y => y.IsItemVisible);
                            }
                        }
                        else if (hierarchyPayload.ProjectFeedInfo.ProjectFeedTypeEnum == ProjectFeedType.Project)
                        {
                            projectInfo = hierarchyPayload.ProjectFeedInfo.Project;

                            if (!string.IsNullOrWhiteSpace(searchText))
                            {
                                b_searchField = projectInfo.SearchInPropertiesByTerms(searchText);
                            }

                            if (!string.IsNullOrEmpty(requestOption.SearchText))
                            {
                                b_SearchFilter = projectInfo.SearchInPropertiesByTerms(requestOption.SearchText);
                            }

                            // IS OPENED/ACTIVE PROJECT
                            b_active = projectInfo.IsActive ?? false;

                            // Here IsArchived means "the archive state matches the mode".
                            // ShowArchived true keeps only archived projects, and false keeps only
                            // non-archived ones. A null IsArchieved counts as not archived, so
                            // with ShowArchived false it gives IsArchived = true and the project
                            // passes.
                            if (requestOption.ShowArchived)
                            {
                                IsArchived = projectInfo.IsArchieved ?? false;
                            }
                            else
                            {
                                IsArchived = !(projectInfo.IsArchieved ?? false);
                            }

                            // The "only my projects" check applies only when a user email is set
                            // and is not "-". The email must equal an administrator's email
                            // exactly, with a case-sensitive comparison. A project without
                            // settings or administrators is hidden.
                            if (requestOption.ShowOnlyMyProjects && !string.IsNullOrEmpty(requestOption.UserEmail)
                                && !string.Equals(requestOption.UserEmail, "-"))
                            {
                                b_adminProfile = projectInfo.ProjectSettingsAbstract?.Administrators?.Any(y =>
                                  string.Equals(y.Email, requestOption.UserEmail)) ?? false;
                            }

                            // Feed projects are hidden when the Group filters name specific groups
                            // but not UngroupedProject. ["abc"] hides them,
                            // ["abc","UngroupedProject"] keeps them, and ["AllGroups"] keeps them
                            // because hasOtherGroups is false.
                            if (hasOtherGroups && !hasUngrouped)
                            {
                                b_groupFilter = false;
                            }
                        }
                    }
                    else if (hierarchyPayload.ProjectInfo != null)
                    {
                        // Bare ProjectInfo payloads get the same search, active, archive and admin
                        // checks as feed projects. Only the group-filter rule below differs.
                        itemProject = hierarchyPayload.ProjectInfo;

                        if (!string.IsNullOrWhiteSpace(searchText))
                        {
                            b_searchField = itemProject.SearchInPropertiesByTerms(searchText);
                        }

                        if (!string.IsNullOrEmpty(requestOption.SearchText))
                        {
                            b_SearchFilter = itemProject.SearchInPropertiesByTerms(requestOption.SearchText);
                        }

                        // IS OPENED/ACTIVE PROJECT
                        b_active = itemProject.IsActive ?? false;

                        if (requestOption.ShowArchived)
                        {
                            IsArchived = itemProject.IsArchieved ?? false;
                        }
                        else
                        {
                            IsArchived = !(itemProject.IsArchieved ?? false);
                        }

                        if (requestOption.ShowOnlyMyProjects && !string.IsNullOrEmpty(requestOption.UserEmail)
                            && !string.Equals(requestOption.UserEmail, "-"))
                        {
                            b_adminProfile = itemProject.ProjectSettingsAbstract?.Administrators?.Any(y =>
                              string.Equals(y.Email, requestOption.UserEmail)) ?? false;
                        }

                        // Bare projects are hidden when UngroupedProject is selected and no
                        // specific group is. ["UngroupedProject"] hides them, while
                        // ["UngroupedProject","abc"] keeps them.
                        if (!hasOtherGroups && hasUngrouped)
                        {
                            b_groupFilter = false;
                        }
                    }

                    // Outside project mode only templates pass. A null IsTemplate passes, and so
                    // does a group item, because it has no project and falls back to true.
                    if (!forProject)
                    {
                        b_userProfile = (projectInfo ?? itemProject)?.IsTemplate ?? true;
                    }

                    // get the generic project info object from both payload types
                    ProjectInfo project = null;

                    // The feed project is preferred over the bare project. At most one of them is
                    // set by the branches above, and for a group item both stay null.
                    if (projectInfo != null)
                    {
                        project = projectInfo;
                    }
                    else if (itemProject != null)
                    {
                        project = itemProject;
                    }

                    // For a group item, project is null and projectGroup is set. For a project
                    // item, projectGroup is null. EvaluateFilterExpression picks its per-case
                    // logic from which one is present.
                    b_projectGroup = ProjectFeedAdapter.EvaluateFilterExpression(project, projectGroup, requestOption);
                    // Range filters are evaluated against the project only. For a group item
                    // project is null, which fails any RevitVersion or FileSize range filter.
                    b_globalSearch = ProjectFeedAdapter.EvaluateRangeFilterExpression(project, requestOption);
                }

                bool result = false;

                // The two modes differ only in whether the template flag (b_userProfile) takes
                // part in the AND.
                if (forProject)
                {
                    result = b_projectGroup && b_active && IsArchived && b_adminProfile && b_globalSearch && b_groupFilter && b_SearchFilter && b_searchField;
                }
                else
                {
                    result = b_userProfile && b_projectGroup && b_active && IsArchived && b_adminProfile && b_globalSearch && b_groupFilter && b_SearchFilter && b_searchField;
                }

                return result;
            };
        }

        /// <summary>
        /// Evaluate the filter expression for the given project and UI filter
        /// </summary>
        /// <param name="project"></param>
        /// <param name="group"></param>
        /// <param name="requestOption"></param>
        /// <returns></returns>
        public static bool EvaluateFilterExpression(ProjectInfo project = null,
            ProjectGroupInfo group = null,
            RequestOptionProjectFeedPagedWithCustomTab requestOption = null)
        {
            // Each flag defaults to true, so a filter kind that is absent from the request leaves
            // the result unaffected. The return value is the AND of all twelve flags.
            bool b_projectNameFilter = true;
            bool b_projectLocationFilter = true;
            bool b_projectUserProfileFilter = true;
            bool worksharedProject = true;
            bool b_projectOpeningStatus = true;
            bool b_projectTypeFilter = true;
            bool b_projectFileSizeTrend = true;
            bool b_projectAdminFilter = true;
            bool b_projectConfigFilter = true;
            bool b_mappingConfigFilter = true;
            bool b_lastSavedFilter = true;
            bool b_projectOverrideFilter = true;

            string projectNameOrGroupName = null;

            // apply ui filters after expanding the hierarchy nodes
            if (requestOption?.Filter?.Filters != null && requestOption.Filter.Filters.Any())
            {
                // Each case assigns its flag on every matching filter, so when several filters
                // share one Memberpath (Status, ProjectType, ProjectName, Location, RegisteredBy,
                // LastSavedBy), the last one in the list decides that flag.
                foreach (var filter in requestOption.Filter.Filters)
                {
                    string text = filter.Memberpath;

                    switch (text)
                    {
                        case "Status":
                            // A Status value that does not parse as a boolean is ignored and
                            // leaves the flag unchanged.
                            if (!bool.TryParse(filter.Value, out bool isOpened))
                            {
                                break;
                            }

                            if (project != null)
                            {
                                b_projectOpeningStatus = isOpened ? project.IsOpened : !project.IsOpened;
                            }
                            else if (group != null)
                            {
                                // A group counts as opened if any of its projects is opened. A
                                // null project list counts as not opened.
                                bool hasOpenedProject = group.Projects?.Any(x => x.IsOpened) == true;
                                b_projectOpeningStatus = isOpened ? hasOpenedProject : !hasOpenedProject;
                            }

                            break;

                        case "ProjectConfig":

                            if (project != null)
                            {
                                if (requestOption.Filter.Filters.FirstOrDefault(e => string.Equals(e.Memberpath, "ProjectConfig")) == null)
                                {
                                    break;
                                }
                                // The ProjectConfig filter ignores its value: a project passes if
                                // either override flag is true.
                                b_projectOverrideFilter = project.HasProjectOverride == true || project.HasProjectOverrideValue == true;
                            }
                            else if (group != null)
                            {
                                // A group without child projects is left unfiltered by
                                // ProjectConfig. A group with children passes if any child has an
                                // override.
                                if (!group.HasChildProjects)
                                {
                                    break;
                                }
                                b_projectOverrideFilter = group.Projects.Where(p => p.HasProjectOverride == true || p.HasProjectOverrideValue == true).Any();
                            }
                            break;

                        case "ProjectType":
                            // An empty ProjectType value, or a value other than Cloud, Local or
                            // Network, leaves the flag unchanged.
                            string projectType = filter?.Value;
                            if (string.IsNullOrWhiteSpace(projectType)) break;

                            switch (projectType)
                            {
                                case "Cloud":
                                    // A project must itself be of the selected type. A group
                                    // passes if any child is, and a group with no projects is left
                                    // unfiltered.
                                    if (project != null)
                                    {
                                        b_projectTypeFilter = project.IsCloudModel;
                                    }
                                    else if (group?.Projects?.Any() == true)
                                    {
                                        b_projectTypeFilter = group.Projects.Any(x => x.IsCloudModel);
                                    }
                                    break;
                                case "Local":
                                    if (project != null)
                                    {
                                        b_projectTypeFilter = project.IsLocalModel;
                                    }
                                    else if (group?.Projects?.Any() == true)
                                    {
                                        b_projectTypeFilter = group.Projects.Any(x => x.IsLocalModel);
                                    }

                                    break;
                                case "Network":
                                    if (project != null)
                                    {
                                        b_projectTypeFilter = project.IsNetworkModel;
                                    }
                                    else if (group?.Projects?.Any() == true)
                                    {
                                        b_projectTypeFilter = group.Projects.Any(x => x.IsNetworkModel);
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;

                        case "IsWorkshared":
                            // Workshared selection is found by DisplayText across all filters, not
                            // by this filter's Value. With both "Workshared" and "Non-Workshared"
                            // present, every project passes. Group items are never filtered by
                            // this case.
                            var workshared = requestOption.Filter.Filters.FirstOrDefault(e => string.Equals(e.DisplayText, "Workshared"));
                            var nonWorkshared = requestOption.Filter.Filters.FirstOrDefault(e => string.Equals(e.DisplayText, "Non-Workshared"));

                            if (project != null && (workshared != null || nonWorkshared != null))
                            {
                                bool filterForWorkshared = false;
                                bool filterForNonWorkshared = false;

                                if (workshared != null)
                                {
                                    filterForWorkshared = project.IsWorkshared == true;
                                }

                                if (nonWorkshared != null)
                                {
                                    filterForNonWorkshared = project.IsWorkshared != true;
                                }

                                worksharedProject = filterForWorkshared || filterForNonWorkshared;
                            }
                            break;

                        case "ProjectName":
                            if (project != null) { projectNameOrGroupName = project.ProjectName; }
                            else if (group != null) { projectNameOrGroupName = group.Name; }
                            // Projects match on ProjectName and groups on Name, using StringUtils'
                            // word-based matching against the filter value.
                            b_projectNameFilter = StringUtils.EvaluateWordBasedFilterMatch(projectNameOrGroupName, filter.Value);
                            break;

                        case "Location":
                            // Location applies only to projects, so groups are never filtered by
                            // it.
                            if (project == null) { break; }
                            projectNameOrGroupName = project.ProjectPath;
                            b_projectLocationFilter = StringUtils.EvaluateWordBasedFilterMatch(projectNameOrGroupName, filter.Value);
                            break;

                        case "RegisteredBy":
                            // For projects, RegisteredBy is matched against DeactivatedByName. For
                            // groups, it is matched against the group's RegisteredBy.
                            if (project != null) { projectNameOrGroupName = project.DeactivatedByName; }
                            else if (group != null) { projectNameOrGroupName = group.RegisteredBy; }
                            b_projectUserProfileFilter = StringUtils.EvaluateWordBasedFilterMatch(projectNameOrGroupName, filter.Value);
                            break;

                        case "LastSavedBy":
                            if (project != null) { projectNameOrGroupName = project.ProjectLastSavedByName; }
                            b_lastSavedFilter = StringUtils.EvaluateWordBasedFilterMatch(projectNameOrGroupName, filter.Value);
                            break;

                        default:
                            break;
                    }
                }

                // FileSizeTrend applies only to projects. A null trend becomes -1 and fails.
                // Otherwise the project passes if any filter value parses to the same integer, so
                // a trend of 2 with filter values "1" and "2" passes.
                var projectFilterPair = requestOption.Filter.Filters
                    .Where(x => string.Equals(x.Memberpath, "FileSizeTrend"));

                if (projectFilterPair != null && projectFilterPair.Any() && project != null)
                {
                    var projectSavedFileSizeTrend = project?.FileSizeTrend ?? -1;

                    if (projectSavedFileSizeTrend == -1)
                    {
                        b_projectFileSizeTrend = false;
                    }
                    else
                    {
                        b_projectFileSizeTrend = projectFilterPair.Any(f => int.TryParse(f.Value, out int storedFileSize) && projectSavedFileSizeTrend == storedFileSize);
                    }
                }

                // AdministratorFilter passes a project when any administrator email contains any
                // filter value, ignoring case. A filter value of exactly "null" also lets projects
                // with no settings or no administrators pass.
                var projectFilterAdmin = requestOption.Filter.Filters
                    .Where(x => string.Equals(x.Memberpath, "AdministratorFilter"));

                if (projectFilterAdmin != null && projectFilterAdmin.Any())
                {
                    bool adminProjectSettingsIsNull = false;

                    if (projectFilterAdmin.FirstOrDefault(e =>
                        !string.IsNullOrEmpty(e.Value) && e.Value == "null") != null)
                    {
                        adminProjectSettingsIsNull = project?.ProjectSettingsAbstract == null ||
                            project?.ProjectSettingsAbstract?.Administrators == null ||
                            !project.ProjectSettingsAbstract.Administrators.Any();
                    }

                    List<string> adminsEmail = project?.ProjectSettingsAbstract?.Administrators?
                        .WhereNN()?
                        .Select(x => x.Email)?
                        .ToList();

                    // The flag starts false here, so a group item (project null) fails this filter
                    // unless a "null" value is among the filters.
                    b_projectAdminFilter = false;
                    if (adminsEmail?.Any() == true)
                    {
                        b_projectAdminFilter = projectFilterAdmin.Any(filter =>
                            adminsEmail.Any(email => StringUtils.StringContainsIgnoreCase(email, filter.Value)));
                    }

                    b_projectAdminFilter = adminProjectSettingsIsNull || b_projectAdminFilter;
                }

                var projectFilterConfig = requestOption.Filter.Filters
                    .Where(x => string.Equals(x.Memberpath, "ProjectConfigFilter"));

                if (projectFilterConfig != null && projectFilterConfig.Any())
                {
                    // A project passes when its ProjectConfigGuid equals one of the non-blank
                    // filter values under object.Equals. With a null project, every comparison is
                    // false and the item fails.
                    b_projectConfigFilter = projectFilterConfig
                        .Any(filter =>
                            !string.IsNullOrWhiteSpace(filter.Value) &&
                            Equals(project?.ProjectConfigGuid, filter.Value));
                }

                var projectFilterMappingConfig = requestOption.Filter.Filters
                    .Where(x => string.Equals(x.Memberpath, "MappingConfigFilter"));

                if (projectFilterMappingConfig != null && projectFilterMappingConfig.Any())
                {
                    // A "null" value lets through projects without a mapping set or mapping id,
                    // and also group items, where project is null. Otherwise the mapping set id's
                    // string form must equal a filter value.
                    bool isMappingNull = false;

                    if (projectFilterMappingConfig.FirstOrDefault(e =>
                        !string.IsNullOrEmpty(e.Value) && e.Value == "null") != null)
                    {

                        isMappingNull = project == null || project?.MappingSet == null || project?.MappingSet?.Id == null;
                    }

                    b_mappingConfigFilter = isMappingNull || projectFilterMappingConfig.Any(x =>
                    {
                        return !string.IsNullOrWhiteSpace(x.Value) && x.Value == project?.MappingSet?.Id?.ToString();
                    });
                }
            }

            return b_projectOpeningStatus && b_projectOverrideFilter && b_projectConfigFilter
            && b_projectTypeFilter && worksharedProject && b_projectFileSizeTrend && b_projectAdminFilter && b_mappingConfigFilter && b_lastSavedFilter
            && b_projectNameFilter
            && b_projectLocationFilter
            && b_projectUserProfileFilter;
        }

        /// <summary>
        /// Range filters are ANDed across RevitVersion, FileSize, RegisteredDate and LastSavedDate.
        /// A kind that is absent from RangeFilters passes.
        /// </summary>
        public static bool EvaluateRangeFilterExpression(
            ProjectInfo project,
            RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            bool rangeFilter = true;
            bool b_fileSizeRange = true;
            bool b_createDateRange = true;
            bool b_lastSavedDateRAnge = true;

            // apply ui filters after expanding the hierarchy nodes
            if (requestOption?.Filter?.RangeFilters is { } filter && filter.Any())
            {
                // Once any RevitVersion range filter exists, the project must match one. A null
                // project or a null LastUsedRevitVersion fails.
                if (filter.Any(y => string.Equals(y.MemberPath, "RevitVersion")))
                {
                    var revitFilter = filter.Where(y => string.Equals(y.MemberPath, "RevitVersion") &&
                        !string.IsNullOrEmpty(y.FromRange));

                    // Entries with an empty FromRange but a set ToRange form a second, fallback
                    // set. This set is checked only when no FromRange entry matched.
                    var revitFilterSystemRelease = filter.Where(y => string.Equals(y.MemberPath, "RevitVersion") &&
                         string.IsNullOrEmpty(y.FromRange) && !string.IsNullOrEmpty(y.ToRange));

                    rangeFilter = false;
                    if (revitFilter != null && revitFilter.Any() && project != null && project.LastUsedRevitVersion != null)
                    {
                        // FromRange entries match when the project's last-used version contains
                        // the FromRange text, ignoring case.
                        rangeFilter = revitFilter.Any(z => StringUtils.StringContainsIgnoreCase(project.LastUsedRevitVersion, z.FromRange));
                    }

                    if (!rangeFilter && revitFilterSystemRelease != null && revitFilterSystemRelease.Any() && project != null && project.LastUsedRevitVersion != null)
                    {
                        // A fallback entry matches when the version contains either of the two
                        // resource strings, using a case-sensitive Contains, or contains the
                        // entry's ToRange text, ignoring case.
                        rangeFilter = revitFilterSystemRelease.Any(z => project.LastUsedRevitVersion.Contains(Resources.ProjectFeed_Filter_RevitVersion_2017)
                        || project.LastUsedRevitVersion.Contains(Resources.ProjectFeed_Filter_RevitVersion_2018)
                        || StringUtils.StringContainsIgnoreCase(project.LastUsedRevitVersion, z.ToRange));
                    }
                }

                if (filter.Any(y => string.Equals(y.MemberPath, "FileSize")))
                {
                    b_fileSizeRange = false;
                    // Bounds are whole units multiplied by 1000 * 1000 and compared against
                    // LatestFileSize. A null size counts as 0. Convert.ToInt64 throws
                    // FormatException on a non-numeric bound.
                    var projectFileSize = project?.LatestFileSize ?? 0;

                    if (filter.Any(y => string.Equals(y.MemberPath, "FileSize") &&
                        !string.IsNullOrEmpty(y.FromRange) && !string.IsNullOrEmpty(y.ToRange))
                        && project != null)
                    {
                        // A closed range is inclusive at both ends: "10" to "50" accepts
                        // 10,000,000 through 50,000,000.
                        b_fileSizeRange = filter.Where(p => string.Equals(p.MemberPath, "FileSize")
                        && !string.IsNullOrEmpty(p.FromRange)
                        && !string.IsNullOrEmpty(p.ToRange))
                        .Any(z => projectFileSize >= (Convert.ToInt64(z.FromRange) * 1000 * 1000)
                        && projectFileSize <= (Convert.ToInt64(z.ToRange) * 1000 * 1000));
                    }

                    // Open-ended entries, with FromRange only, are checked only if no closed range
                    // matched, and they require a strictly larger size. Entries with only ToRange
                    // never match, so they leave the flag false.
                    if (!b_fileSizeRange)
                    {
                        if (filter.Any(y => string.Equals(y.MemberPath, "FileSize") &&
                        !string.IsNullOrEmpty(y.FromRange) && string.IsNullOrEmpty(y.ToRange))
                        && project != null)
                        {
                            b_fileSizeRange = filter.Where(p => string.Equals(p.MemberPath, "FileSize")
                            && !string.IsNullOrEmpty(p.FromRange)
                            && string.IsNullOrEmpty(p.ToRange))
                            .Any(z => projectFileSize > (Convert.ToInt64(z.FromRange) * 1000 * 1000));
                        }
                    }
                }

                // Only the first RegisteredDate entry is used, and it is compared with
                // DeactivatedDateLocalTime inclusively. If either bound fails DateTime.TryParse,
                // the filter is skipped. A bound with no time part parses as midnight, which
                // excludes later times on that day.
                var createDateFilterPair = filter.FirstOrDefault(x => string.Equals(x.MemberPath, "RegisteredDate"));

                if (createDateFilterPair != null && project != null)
                {
                    if (DateTime.TryParse(createDateFilterPair.FromRange, out DateTime fromRangeCreateDate) &&
                        DateTime.TryParse(createDateFilterPair.ToRange, out DateTime toRangeCreateDate))
                    {
                        b_createDateRange = project.DeactivatedDateLocalTime >= fromRangeCreateDate &&
                            project.DeactivatedDateLocalTime <= toRangeCreateDate;
                    }
                }

                // LastSavedDate follows the same rules as RegisteredDate, against
                // ProjectLastSavedDateLocalTime.
                var lastSavedDateFilterPair = filter.FirstOrDefault(x => string.Equals(x.MemberPath, "LastSavedDate"));

                if (lastSavedDateFilterPair != null && project != null)
                {
                    if (DateTime.TryParse(lastSavedDateFilterPair.FromRange, out DateTime fromRange) &&
                        DateTime.TryParse(lastSavedDateFilterPair.ToRange, out DateTime toRange))
                    {
                        b_lastSavedDateRAnge = project.ProjectLastSavedDateLocalTime >= fromRange &&
                            project.ProjectLastSavedDateLocalTime <= toRange;
                    }
                }
            }

            return rangeFilter && b_fileSizeRange && b_createDateRange && b_lastSavedDateRAnge;
        }

        /// <summary>
        /// With no labels selected, every project passes. Otherwise the project's non-blank label
        /// GUIDs are collected from all its tags. A project with no tags or no labels fails.
        /// </summary>
        public static bool EvaluateLabelsFilterExpression(ProjectInfo project,
            RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            var tagFilter = requestOption?.Filter?.TagFilter;

            if (tagFilter?.LabelsGuid is not { Count: > 0 } selectedIds)
            {
                return true;
            }

            if (project.Tags is not { Count: > 0 })
            {
                return false;
            }

            HashSet<string> projectLabelGuids = project.Tags
                .Where(tag => tag.Labels is not null && tag.Labels.Any())
                .SelectMany(tag => tag.Labels)
                .Where(label => !string.IsNullOrWhiteSpace(label.LabelGuid))
                .Select(label => label.LabelGuid)
                .ToHashSet();

            if (!projectLabelGuids.Any())
            {
                return false;
            }

            var filterLabelGuids = selectedIds.ToList();

            // MatchAll requires every selected label, while the default requires any one. A
            // project with labels {a,b} passes a selection {a,c} in the default mode but fails it
            // under MatchAll.
            if (tagFilter.MatchAll.GetValueOrDefault())
            {
                return filterLabelGuids.All(filterLabelGuid => projectLabelGuids.Contains(filterLabelGuid));
            }

            return filterLabelGuids.Any(filterLabelGuid => projectLabelGuids.Contains(filterLabelGuid));
        }

        /// <summary>
        /// Uses a plain case-insensitive contains rather than the word-based match. Each
        /// ProjectName or RegisteredBy filter overwrites its flag, so the last one of each kind
        /// decides.
        /// </summary>
        private static bool ShouldGroupByVisible(ProjectGroupInfo projectGroupInfo, RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            if (projectGroupInfo == null && requestOption == null)
            {
                return false;
            }

            bool groupNameIsPresentOnFilterCriteria = false;
            bool groupCreatedByIsPresentOnFilterCriteria = false;

            if (requestOption.Filter != null && requestOption.Filter.Filters != null && requestOption.Filter.Filters.Any())
            {
                foreach (var filter in requestOption.Filter.Filters)
                {
                    if (string.Equals(filter.Memberpath, "ProjectName"))
                    {
                        groupNameIsPresentOnFilterCriteria = StringUtils.StringContainsIgnoreCase(projectGroupInfo.Name, filter.Value);
                    }

                    if (string.Equals(filter.Memberpath, "RegisteredBy"))
                    {
                        groupCreatedByIsPresentOnFilterCriteria = StringUtils.StringContainsIgnoreCase(projectGroupInfo.RegisteredBy, filter.Value);
                    }
                }
            }

            return groupNameIsPresentOnFilterCriteria || groupCreatedByIsPresentOnFilterCriteria;
        }

        /// <summary>
        /// Returns true only when no list filter, range filter, search text or header search text
        /// is present. GetFilterFunc then shows non-cloud groups without checking further.
        /// </summary>
        private static bool IsGroupVisibleWithoutFilters(ProjectGroupInfo projectGroupInfo, RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            if (projectGroupInfo == null && requestOption == null)
            {
                return false;
            }

            if (requestOption?.Filter?.Filters?.Any() != true
                && requestOption?.Filter?.RangeFilters?.Any() != true
                && string.IsNullOrEmpty(requestOption.SearchText)
                && string.IsNullOrEmpty(requestOption.HeaderSearchText))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to get the field name that needs to be
        /// used for ui filtering
        /// </summary>
        /// <param name="memberPath"></param>
        /// <param name="commonBindingPath"></param>
        /// <returns></returns>
        public static string GetFieldName(string memberPath, bool commonBindingPath, bool isIndividualProject = true)
        {
            // Chooses a prefix first. With commonBindingPath and an individual project it is
            // "Payload.ProjectFeedInfo.Project.". With commonBindingPath only it is
            // "Payload.ProjectFeedInfo.". Otherwise it is "Payload.ProjectInfo.". For example,
            // ("Location", true, true) gives "Payload.ProjectFeedInfo.Project.ProjectPath". An
            // unknown memberPath returns null.
            string fieldName = null;
            string bindingPath = null;

            if (commonBindingPath)
            {
                bindingPath = $"Payload.ProjectFeedInfo.";
                if (isIndividualProject)
                {
                    bindingPath = ConcateBindingPath(bindingPath, $"Project.");
                }
            }
            else
            {
                bindingPath = $"Payload.ProjectInfo.";
            }

            if (string.Equals("ProjectName", memberPath))
            {
                // ProjectName is tested in its own if, outside the else-if chain. An individual
                // feed project binds to Caption rather than to a property path.
                if (commonBindingPath && isIndividualProject)
                {
                    fieldName = $"Caption";
                }
                else
                {
                    fieldName = ConcateBindingPath(bindingPath, "ProjectName");
                }
            }

            if (string.Equals("Status", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "IsCurrentlyOpen");
            }
            else if (string.Equals("RegisteredBy", memberPath))
            {
                // For an individual feed project, RegisteredBy and RegisteredDate bind to
                // properties on ProjectFeedInfo itself, not on the nested Project.
                if (commonBindingPath && isIndividualProject)
                {
                    fieldName = $"Payload.ProjectFeedInfo.DeactivatedByName";
                }
                else
                {
                    fieldName = ConcateBindingPath(bindingPath, "DeactivatedByName");
                }
            }
            else if (string.Equals("RegisteredDate", memberPath))
            {
                if (commonBindingPath && isIndividualProject)
                {
                    fieldName = $"Payload.ProjectFeedInfo.DeactivatedDate";
                }
                else
                {
                    fieldName = ConcateBindingPath(bindingPath, "DeactivatedDate");
                }
            }
            else if (string.Equals("Location", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "ProjectPath");
            }
            else if (string.Equals("Administrator", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "ProjectAdminNames");
            }
            else if (string.Equals("ProjectConfig", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "ProjectConfigName");
            }
            else if (string.Equals("MappingConfig", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "MapsetName");
            }
            else if (string.Equals("FileSize", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "FileSize");
            }
            else if (string.Equals("IsWorkshared", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "IsWorkshared");
            }
            else if (string.Equals("LastSavedBy", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "ProjectLastSavedByName");
            }
            else if (string.Equals("LastSavedDate", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "ProjectLastSavedDate");
            }
            else if (string.Equals("RevitVersion", memberPath))
            {
                fieldName = ConcateBindingPath(bindingPath, "LastUsedRevitVersion");
            }

            return fieldName;
        }

        /// <summary>
        /// Method to concatenate bindingPath with projectName or with the projectProperty
        /// </summary>
        /// <param name="bindingPath"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private static string ConcateBindingPath(string bindingPath, string fieldName)
        {
            string result = null;

            // Returns null when either part is blank, which makes GetFieldName return null for
            // that field.
            if (!string.IsNullOrWhiteSpace(bindingPath) && !string.IsNullOrWhiteSpace(fieldName))
            {
                result = bindingPath + fieldName;
            }

            return result;
        }

        /// <summary>
        /// Method for geting the all project Groups
        /// </summary>
        /// <returns></returns>
        public static async Task<List<ProjectFeedInfo>> GetAllFeedGroup(bool showArchived)
        {
            // Forwards to the helper with the archive flag. ConfigureAwait(false) affects only the
            // continuation inside this method; the caller's own await decides where the caller
            // resumes.
            return await Soap.Mapping.MelreNixAppHelper.Instance.GetAllProjectGroups2Async(showArchived).ConfigureAwait(false);
        }

        /// <summary>
        /// Method for creating new projectGroup
        /// </summary>
        /// <param name="feedInfo"></param>
        /// <returns></returns>
        public static async Task<ProjectFeedInfo> CreateNewProjectGroupAsync(ProjectFeedInfo feedInfo)
        {
            ProjectFeedInfo result = null;

            // A null feedInfo returns null without calling the helper.
            if (feedInfo != null)
            {
                result = await Soap.Mapping.MelreNixAppHelper.Instance.CreateNewProjectGroupAsync(feedInfo).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Method for renameing projectGroup
        /// </summary>
        /// <param name="updatedFeedInfo"></param>
        /// <returns></returns>
        public static async Task<ProjectFeedInfo> RenameProjectGroupAsync(ProjectFeedInfo updatedFeedInfo)
        {
            ProjectFeedInfo result = null;

            // A null updatedFeedInfo returns null without calling the helper.
            if (updatedFeedInfo != null)
            {
                result = await MelreNixAppHelper.Instance.RenameProjectGroupAsync(updatedFeedInfo).ConfigureAwait(false);
            }

            return result;
        }

        ///<summary>
        /// Method for adding Projects To ProjectGroup
        /// </summary>
        public static async Task<bool> AddProjectsToGroup(string groupGuid, List<ProjectInfo> projectsInfo)
        {
            // Forwards the group GUID and project list unchanged and returns the helper's boolean
            // result.
            return await Soap.Mapping.MelreNixAppHelper.Instance.AddProjectsToGroupAsync(groupGuid, projectsInfo).ConfigureAwait(false);
        }

        ///<summary>
        /// Method for deleting ProjectGroup.
        /// </summary>
        public static async Task<bool> DeleteProjectGroups(List<ProjectFeedInfo> feedInfos)
        {
            // Collects the GroupGuid of every selected item and deletes them all in one helper
            // call. A null feedInfos list makes Select throw ArgumentNullException.
            List<string> selectedGuids = feedInfos.Select(x => x.GroupGuid).ToList();

            return await Soap.Mapping.MelreNixAppHelper.Instance.DeleteProjectGroupAsync(selectedGuids).ConfigureAwait(false);
        }

        /// <summary>
        /// Method for removal of projects from projectGroup
        /// </summary>
        /// <param name="selectedGroupGuids"></param>
        /// <param name="selectedProjectGuids"></param>
        /// <returns></returns>
        public static async Task RemoveProjectsFromGroupAsync(List<string> selectedGroupGuids, List<string> selectedProjectGuids)
        {
            // Forwards both GUID lists unchanged. No result is returned to the caller.
            await Soap.Mapping.MelreNixAppHelper.Instance.RemoveProjectsFromGroupAsync(selectedGroupGuids, selectedProjectGuids).ConfigureAwait(false);
        }

        /// <summary>
        /// Method for geting the all project Groups
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        private static async Task<List<ProjectFeed>> GetAllProjectGroups()
        {
            // Returns the ProjectFeed model instead of the ProjectFeedInfo list that
            // GetAllFeedGroup returns, and takes no archive flag.
            return await Soap.Mapping.MelreNixAppHelper.Instance.GetAllProjectGroupsAsync().ConfigureAwait(false);
        }
    }
}
