/*
 * Builds the option lists that the project feed's filter controls show, each a new collection of
 * FilterDescriptionViewModel wrapping a FilterDescription made of a member path, a display label
 * and a match value. The group, administrator, project config and mapping set lists come from
 * caller data. Except for groups, deleted items are dropped, the rest are sorted by name, and
 * synthetic "All (n)" and sometimes "None" rows are inserted at the top. The location, workshared,
 * size trend, file size and Revit version lists are fixed pairs of localized labels and values,
 * with no input. Apart from the static label fields below, nothing is shared between calls.
 */
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using Soap.Properties;
using System.Linq;
using System.Collections.Generic;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// Provides filter pre-defined filter descriptions to SOAP UI, such as 'Group' and 'File Location'.
    /// </summary>
    public class FilterAdapter 
    {
        #region Private Members
        /// <summary>
        /// These static labels are read from Resources once, when the type initializes, and then
        /// reused by every call. The Resources lookups made inside methods such as
        /// GetFileSizeCollection run again on each call instead.
        /// </summary>
        private static string CommonAll = Resources.Common_All;
        private static string LocationType_Local = Resources.ProjectView_Tab_Filter_FileLocation_Local;
        private static string LocationType_Network = Resources.ProjectView_Tab_Filter_FileLocation_Network;
        private static string LocationType_Cloud = Resources.ProjectView_Tab_Filter_FileLocation_Cloud;
        private static string FileSizeTrend_RapidIncrease = Resources.ProjectView_Tab_Filter_FileSizeTrend_RapidIncrease;
        private static string FileSizeTrend_GradualIncrease = Resources.ProjectView_Tab_Filter_FileSizeTrend_GradualIncrease;
        private static string FileSizeTrend_RapidDecrease = Resources.ProjectView_Tab_Filter_FileSizeTrend_RapidDecrease;
        private static string FileSizeTrend_GradualDecrease = Resources.ProjectView_Tab_Filter_FileSizeTrend_GradualDecrease;
        private static string FileSizeTrend_Stable = Resources.ProjectView_Tab_Filter_FileSizeTrend_Stable;

        #endregion Private Members

        #region Public Members

        // Allows referencing 'CommonAll' on XAMLs.
        public const string CommonAllValue = "All";


        // Allows referencing 'All Groups' on XAMLs.
        public const string AllGroupsValue = "AllGroups";


        // Allows referencing 'Ungrouped projects' on XAMLs.
        public const string UngroupedProjectValue = "UngroupedProject";


        // Allows referencing 'Local' on XAMLs.
        public const string LocationType_Local_Value = "Local";


        // Allows referencing 'Network' on XAMLs.
        public const string LocationType_Network_Value = "Network";


        // Allows referencing 'Cloud' on XAMLs.
        public const string LocationType_Cloud_Value = "Cloud";


        // Allows referencing 'Administrator' on XAMLs.
        public const string AllAdminsValue = "AllAdministrators";


        // Allows referencing 'Project Config' on XAMLs.
        public const string AllProjectConfigsValue = "AllProjectConfigs";


        // Allows referencing 'Mapping Config' on XAMLs.
        public const int AllMappingConfigsValue = -100;


        #endregion

        #region Common Filter

        /// <summary>
        /// Emits one entry per element of feedGroups, in input order, without sorting or removing
        /// any. An empty list returns an empty collection. A null list throws from Any.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetGroupCollection(List<ProjectFeedInfo> feedGroups)
        {
            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();

            if (feedGroups.Any())
            {
                string memberPath = "Group";

                foreach (var group in feedGroups)
                {
                    // Ordinary groups are built with the applying flag set to true. Only the two
                    // sentinel rows turn it off.
                    var isApplyingFilter = true;

                    // The sentinel rows are recognised purely by their GroupGuid string matching
                    // the AllGroupsValue or UngroupedProjectValue constants. They are added with
                    // the flag set to false, and their ProjectGroup is never accessed.
                    if (group.GroupGuid == FilterAdapter.AllGroupsValue ||
                    group.GroupGuid == FilterAdapter.UngroupedProjectValue)
                    {
                        isApplyingFilter = false;
                    }
                    else
                    {
                        // RefreshModelCount runs before GroupNameWithCount is read for this
                        // group's entry below. The refresh and the label read therefore stay in
                        // that order for each group.
                        var projectGroup = group.ProjectGroup;
                        projectGroup.RefreshModelCount();
                    }

                    // Every entry shares the member path "Group". The GroupGuid is the match
                    // value, so the sentinel constants are also the values the UI sees for those
                    // rows.
                    result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, group.GroupNameWithCount, group.GroupGuid, isApplyingFilter)));
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the admins whose IsDeletedValue is false, sorts them by Name and emits one entry
        /// each, using Email as the value. For example, three admins with one deleted gives "All
        /// (2)", None, then the two admins by name: four rows in total. If no admin survives the
        /// filter, the result is empty and has neither an All row nor a None row.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetAdministratorCollection(List<BackendlessAdminInfo> allAdminsOfComapny)
        {
            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            var filteredAdmins = allAdminsOfComapny.Where((a) =>
            {
                return !a.IsDeletedValue;
            }).OrderBy((x) => x.Name).ToList();

            if (filteredAdmins.Any())
            {
                string mp = "AdministratorFilter";

                foreach (BackendlessAdminInfo ad in filteredAdmins)
                {
                    var fd = new FilterDescription(mp, ad.Name, ad.Email);
                    result.Add(new FilterDescriptionViewModel(fd));
                }

                // result.Count is read before either insert, so n counts only the real admins,
                // never the All or None rows.
                var totalAdminCount = string.Format("{0} ({1})", Resources.ProjectsView_Tab_Filter_AdvancedFilters_Administrator_All, result.Count);
                FilterDescription allAdminsClone = new FilterDescription(mp, totalAdminCount, FilterAdapter.AllAdminsValue, false);
                // Inserting at index 0 and then at index 1 fixes the order as All first and None
                // second, ahead of the sorted admins.
                result.Insert(0, new FilterDescriptionViewModel(allAdminsClone));

                // The None row carries a null value and is built with the three-argument
                // constructor, so it does not pass the explicit false flag that the All row gets.
                FilterDescription lclAdminDescription = new FilterDescription(mp, Resources.Common_None, null);
                result.Insert(1, new FilterDescriptionViewModel(lclAdminDescription));

            }

            return result;
        }

        /// <summary>
        /// Follows the same filter, sort and All-row pattern as the administrator list, with
        /// ProjectConfigGuid as each value. It adds no None row. IsDeleted is nullable and
        /// GetValueOrDefault treats null as false, so configs with no deleted flag are kept.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetProjectConfigCollection(List<ProjectConfig> projectConfigs)
        {
            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            var filteredConfigs = projectConfigs.Where((pc) =>
            {
                return !pc.IsDeleted.GetValueOrDefault();
            }).OrderBy((x) => x.Name).ToList();

            if (filteredConfigs.Any())
            {
                string mp = "ProjectConfigFilter";

                foreach (ProjectConfig pc in filteredConfigs)
                {
                    var fd = new FilterDescription(mp, pc.Name, pc.ProjectConfigGuid);
                    result.Add(new FilterDescriptionViewModel(fd));
                }

                // The count comes from result.Count before the insert. Three live configs
                // therefore produce the label "All (3)" and four rows in total.
                var totalConfigCount = string.Format("{0} ({1})", Resources.ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig_All, result.Count);
                FilterDescription configAllClone = new FilterDescription(mp, totalConfigCount, FilterAdapter.AllProjectConfigsValue, false);
                result.Insert(0, new FilterDescriptionViewModel(configAllClone));
            }

            return result;
        }

        /// <summary>
        /// Uses the same pattern as the administrator list, with All at index 0 and None at index
        /// 1, but the values are integer ids. The All row uses AllMappingConfigsValue, -100, which
        /// is also an int, and the None row uses null.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetMappingConfigCollection(List<MappingSet> mappingSets)
        {
            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            var filteredSets = mappingSets.Where((ms) =>
            {
                return !ms.IsDeleted.GetValueOrDefault();
            }).OrderBy((x) => x.Name).ToList();

            if (filteredSets.Any())
            {
                string mp = "MappingConfigFilter";

                foreach (var ms in filteredSets)
                {
                    // Id is nullable, so Id.Value throws InvalidOperationException for any
                    // non-deleted set whose Id is null. The whole call fails in that case.
                    var fd = new FilterDescription(mp, ms.Name, ms.Id.Value);
                    result.Add(new FilterDescriptionViewModel(fd));
                }

                var totalMappingSetCount = string.Format("{0} ({1})", Resources.ProjectsView_Tab_Filter_AdvancedFilters_MappingConfig_All, result.Count);
                FilterDescription mapsetAllClone = new FilterDescription(mp, totalMappingSetCount, FilterAdapter.AllMappingConfigsValue, false);
                result.Insert(0, new FilterDescriptionViewModel(mapsetAllClone));

                FilterDescription mapsetNoneClone = new FilterDescription(mp, Resources.ProjectsView_Mapset_None, null);
                result.Insert(1, new FilterDescriptionViewModel(mapsetNoneClone));
            }

            return result;
        }
        #endregion Common Filter

        #region Project Filter

        /// <summary>
        /// Returns a fixed four-entry list: All, Local, Network and Cloud. The localized labels
        /// come from the static fields, and the values are the matching public string constants, so
        /// XAML can compare against the same strings.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetLocationTypes()
        {
            string memberPath = "ProjectType";

            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();

            // This All row uses the three-argument constructor. The All rows in the size trend,
            // file size and version lists pass an explicit false instead.
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, CommonAll, CommonAllValue)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, LocationType_Local, LocationType_Local_Value)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, LocationType_Network, LocationType_Network_Value)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, LocationType_Cloud, LocationType_Cloud_Value)));

            return result;
        }

        /// <summary>
        /// Returns two entries with boolean values, true for workshared and false for
        /// non-workshared, under the member path "IsWorkshared". There is no All row.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetWorksharedCollection()
        {
            string memberPath = "IsWorkshared";

            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Resources.ProjectFeed_Filter_IsWorkshared_Workshared, true)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Resources.ProjectFeed_Filter_IsWorkshared_NonWorkshared, false)));

            return result;
        }

        /// <summary>
        /// Each trend entry pairs a label with an integer code and an icon. The codes are 5 for
        /// rapid increase, 4 for gradual increase, 3 for stable, 2 for gradual decrease and 1 for
        /// rapid decrease. The list is shown in a different order from the codes, with both
        /// decreases ahead of stable.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetFileSizeTrendCollection()
        {
            string memberPath = "FileSizeTrend";
            // These are WPF pack-style paths to images compiled into the Guardian assembly as
            // resources.
            string trendUpRapidImageLocation = @"/Guardian;component/Resources/arrow-up-thick-custom12.png";
            string trendUpGraduallyImageLocation = @"/Guardian;component/Resources/arrow-top-right-custom12.png";
            string trendStableImageLocation = @"/Guardian;component/Resources/minus-custom12.png";
            string trendDownGraduallyImageLocation = @"/Guardian;component/Resources/arrow-bottom-left-custom12.png";
            string trendDownRapidImageLocation = @"/Guardian;component/Resources/arrow-down-thick-custom12.png";

            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            // The All row carries the string CommonAllValue under the same member path, while the
            // trend rows carry ints. Its value therefore has a different type from the others.
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, CommonAll, CommonAllValue, false)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, FileSizeTrend_RapidIncrease, 5, trendUpRapidImageLocation)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, FileSizeTrend_GradualIncrease, 4, trendUpGraduallyImageLocation)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, FileSizeTrend_RapidDecrease, 1, trendDownRapidImageLocation)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, FileSizeTrend_GradualDecrease, 2, trendDownGraduallyImageLocation)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, FileSizeTrend_Stable, 3, trendStableImageLocation)));

            return result;
        }

        /// <summary>
        /// Every value here is a CustomRangeFilter with string bounds built by
        /// CustomRangeFilter.Create. Neighbouring ranges share their endpoints (50, 100 and 500).
        /// How a boundary size is matched is decided inside the range filter, not here.
        /// </summary>
        public static FilterDescriptionViewModelCollection GetFileSizeCollection()
        {
            string memberPath = "FileSize";
            string size0to50Label = Resources.ProjectFeed_Filter_FileSize_0MB_50MB;
            string size50to100Label = Resources.ProjectFeed_Filter_FileSize_50MB_100MB;
            string size100to500Label = Resources.ProjectFeed_Filter_FileSize_100MB_500MB;
            string size500Up = Resources.ProjectFeed_Filter_FileSize_500MB_Plus;

            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            // In the All row, the range's own member path is the localized CommonAll label rather
            // than "FileSize", and both bounds are CommonAllValue.
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, CommonAll, CustomRangeFilter.Create(CommonAll, CommonAllValue, CommonAllValue), false)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, size0to50Label, CustomRangeFilter.Create(memberPath, "0", "50"))));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, size50to100Label, CustomRangeFilter.Create(memberPath, "50", "100"))));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, size100to500Label, CustomRangeFilter.Create(memberPath, "100", "500"))));
            // The last range has an empty upper bound and is paired with the 500-and-over label.
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, size500Up, CustomRangeFilter.Create(memberPath, "500", string.Empty))));

            return result;
        }

        /// <summary>
        /// Each version row is a CustomRangeFilter, built with an object initializer, whose
        /// FromRange and ToRange are the same string, so it covers a single version. The rows for
        /// 2026 and earlier use their resource strings as both the label and the bounds. The 2027
        /// row uses the literal "2027".
        /// </summary>
        public static FilterDescriptionViewModelCollection GetRevitVersionCollection()
        {
            string Revity2027_Height = "2027";
            string Revit2026_Height = Resources.ProjectFeed_Filter_RevitVersion_2026;
            string Revit2025_Height = Resources.ProjectFeed_Filter_RevitVersion_2025;
            string Revit2024_Height = Resources.ProjectFeed_Filter_RevitVersion_2024;
            string Revit2023_Height = Resources.ProjectFeed_Filter_RevitVersion_2023;
            string Revit2022_Height = Resources.ProjectFeed_Filter_RevitVersion_2022;
            string Revit2021_Height = Resources.ProjectFeed_Filter_RevitVersion_2021;
            string Revit2020_Height = Resources.ProjectFeed_Filter_RevitVersion_2020;
            string Height_2018_above = Resources.ProjectFeed_Filter_RevitVersion_2019_AndEarlier;
            string memberPath = "RevitVersion";

            FilterDescriptionViewModelCollection result = new FilterDescriptionViewModelCollection();
            // This All row has the same shape as the file size one: CommonAll as the range member
            // path, CommonAllValue at both ends, and the flag set to false.
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, CommonAll, new CustomRangeFilter { MemberPath = CommonAll, FromRange = CommonAllValue, ToRange = CommonAllValue }, false)));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revity2027_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revity2027_Height, ToRange = Revity2027_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2026_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2026_Height, ToRange = Revit2026_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2025_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2025_Height, ToRange = Revit2025_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2024_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2024_Height, ToRange = Revit2024_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2023_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2023_Height, ToRange = Revit2023_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2022_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2022_Height, ToRange = Revit2022_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2021_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2021_Height, ToRange = Revit2021_Height })));
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Revit2020_Height, new CustomRangeFilter { MemberPath = memberPath, FromRange = Revit2020_Height, ToRange = Revit2020_Height })));
            // The final row leaves FromRange empty and sets ToRange to the literal "2019". It is
            // paired with the resource label for 2019 and earlier, and is the only version row
            // whose two bounds differ.
            result.Add(new FilterDescriptionViewModel(new FilterDescription(memberPath, Height_2018_above, new CustomRangeFilter { MemberPath = memberPath, FromRange = "", ToRange = "2019" })));

            return result;
        }

        #endregion Project Filter
    }

}
