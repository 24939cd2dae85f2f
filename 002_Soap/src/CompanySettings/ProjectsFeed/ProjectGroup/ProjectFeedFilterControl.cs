/*
 * Builds the sort-and-filter popup for a column of the project feed grid and supplies the fixed
 * filter choices shown in it. GetGridViewColumnFilterControl pairs a new
 * GridViewColumnFilterControl with a GridViewColumnFilterViewModel. It then uses the column's
 * SortOrFilterMemberPath to decide which of the sort menu, the free-text filter and the option
 * list are visible, and which option builder fills the list. Each builder wraps every choice as a
 * FilterDescription inside a FilterDescriptionViewModel, with a RangeFilter, a bool or a Tag as
 * its value. GetRangeFilterDisplayText works the other way, turning a RangeFilter back into the
 * label its builder used. Nothing is cached, so each call builds fresh objects, and tag options
 * reflect the label categories loaded at that moment.
 */
#region

using Soap.CustomControls.TreeListView;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Labels;
using Soap.Models;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

#endregion

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup;

/// <summary>
/// Holds only constants and static methods, so it keeps no state between calls and needs no
/// instance.
/// </summary>
public class ProjectFeedFilterControl
{
    /// <summary>
    /// These strings must equal the SortOrFilterMemberPath values set on the grid columns. The
    /// switch statements below compare them with ordinary case-sensitive string equality, so
    /// "projectName" would fall through to no case.
    /// </summary>
    public const string ProjectNameMemberPath = "ProjectName";
    public const string LocationMemberPath = "Location";
    public const string RegisteredByMemberPath = "RegisteredBy";
    public const string LastSavedByMemberPath = "LastSavedBy";
    public const string RegisteredDateMemberPath = "RegisteredDate";
    public const string LastSavedDateMemberPath = "LastSavedDate";
    public const string AdministratorMemberPath = "Administrator";
    public const string ProjectConfigMemberPath = "ProjectConfig";
    public const string MappingConfigMemberPath = "MappingConfig";
    public const string FileSizeMemberPath = "FileSize";
    public const string IsWorksharedMemberPath = "IsWorkshared";
    public const string RevitVersionMemberPath = "RevitVersion";
    public const string TagsMemberPath = "Tags";
    public const string StatusMemberPath = "Status";
    public const string ProjectTypeMemberPath = "ProjectType";
    public const string ThreeDotsButtonMemberPath = "ThreeDotsButton";
    public const string GroupMemberPath = "Group";
    public const string FileSizeTrendMemberPath = "FileSizeTrend";
    public const string AdministratorFilterMemberPath = "AdministratorFilter";
    public const string ProjectConfigFilterMemberPath = "ProjectConfigFilter";
    public const string MappingConfigFilterMemberPath = "MappingConfigFilter";
    public const string IncludeArchivedProject = "IncludeArchivedProjects";
    public const string ShowOnlyMyProject = "ShowOnlyMyProjects";
    public const string ShowOverridenProject = "ProjectConfig";

    /// <summary>
    /// Returns a ready-to-show filter control whose DataContext is already the configured view
    /// model. resourceDictionary is read only for the Tags column, so other callers may leave it
    /// null.
    /// </summary>
    public static IGridViewColumnFilterControl GetGridViewColumnFilterControl(CustomGridViewColumn column, ResourceDictionary resourceDictionary = null)
    {
        // A null column yields null rather than an empty control, so callers must check the result
        // before placing it.
        if (column == null)
        {
            return null;
        }
        
        // The view model keeps a reference back to this control through AssociatedView, and the
        // control gets the view model as its DataContext at the end. The two objects therefore
        // form a pair and are not meant to be mixed with others.
        GridViewColumnFilterControl uiFilterControl = new GridViewColumnFilterControl();
        GridViewColumnFilterViewModel filterViewModel = new GridViewColumnFilterViewModel
        {
            AssociatedView = uiFilterControl,
            SortOrFilterMemberPath = column.SortOrFilterMemberPath
        };
        // Member paths without a case here, such as Administrator, Status, ProjectType or Group,
        // still get a control. Their visibility flags keep whatever defaults the view model starts
        // with.
        switch (column.SortOrFilterMemberPath)
        {
            // Plain text columns show the sort menu and the free-text filter but hide the option
            // list. ProjectName, Location, RegisteredBy and LastSavedBy are all set up this way.
            case ProjectNameMemberPath:
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Visible;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            case LocationMemberPath:
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Visible;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            case RegisteredByMemberPath:
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Visible;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            case LastSavedByMemberPath:
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Visible;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            // Date columns replace the default sort menu headers with oldest/newest wording. They
            // also set Filter1Type to DateTime, so the free-text filter is treated as a date
            // filter.
            case RegisteredDateMemberPath:
                uiFilterControl.AscendingMenuItemHeader = Resources.ProjectFeedFilterControl_OldestToNewest;
                uiFilterControl.DescendingMenuItemHeader = Resources.ProjectFeedFilterControl_NewestToOldest;
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Visible;
                filterViewModel.Filter1Type = FilterDescriptionType.DateTime;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            case LastSavedDateMemberPath:
                uiFilterControl.AscendingMenuItemHeader = Resources.ProjectFeedFilterControl_OldestToNewest;
                uiFilterControl.DescendingMenuItemHeader = Resources.ProjectFeedFilterControl_NewestToOldest;
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Visible;
                filterViewModel.Filter1Type = FilterDescriptionType.DateTime;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            // The literal matches the value of ProjectConfigMemberPath. Free-text filtering is
            // hidden, and the option list holds the single override choice built below.
            case "ProjectConfig":
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Collapsed;
                filterViewModel.FilterOptionsVisibility = Visibility.Visible;
                filterViewModel.FilterOptions =
                    GetProjectConfigOverrideFilterOptions(column.SortOrFilterMemberPath);
                break;

            // MappingConfig offers sorting only, because both the free-text filter and the option
            // list are collapsed.
            case MappingConfigMemberPath:
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Collapsed;
                filterViewModel.FilterOptionsVisibility = Visibility.Collapsed;
                break;

            // File size swaps free text for the four size buckets and uses smallest/largest
            // wording on the sort menu.
            case FileSizeMemberPath:
                uiFilterControl.AscendingMenuItemHeader = Resources.ProjectFeedFilterControl_SortSmallestToLargest;
                uiFilterControl.DescendingMenuItemHeader = Resources.ProjectFeedFilterControl_SortLargestToSmallest;
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Collapsed;
                filterViewModel.FilterOptionsVisibility = Visibility.Visible;
                filterViewModel.FilterOptions =
                    GetFileSizeFilterOptions(column.SortOrFilterMemberPath);
                break;

            // Workshared state can be filtered but not sorted. Its option list holds the true and
            // false choices.
            case IsWorksharedMemberPath:
                filterViewModel.SortVisibility = Visibility.Collapsed;
                filterViewModel.Filter1Visibility = Visibility.Collapsed;
                filterViewModel.FilterOptionsVisibility = Visibility.Visible;
                filterViewModel.FilterOptions =
                    GetIsWorksharedFilterOptions(column.SortOrFilterMemberPath);
                break;

            // Revit version offers earliest/latest sorting plus one option per version, with a
            // final open-ended option for older versions.
            case RevitVersionMemberPath:
                uiFilterControl.AscendingMenuItemHeader = Resources.ProjectFeedFilterControl_SortEarliestToLatest;
                uiFilterControl.DescendingMenuItemHeader = Resources.ProjectFeedFilterControl_SortLatestToEarliest;
                filterViewModel.SortVisibility = Visibility.Visible;
                filterViewModel.Filter1Visibility = Visibility.Collapsed;
                filterViewModel.FilterOptionsVisibility = Visibility.Visible;
                filterViewModel.FilterOptions =
                    GetRevitVersionFilterOptions(column.SortOrFilterMemberPath);
                break;

            // Tags cannot be sorted. Their options carry whole Tag objects, so the list gets its
            // own item style and template.
            case TagsMemberPath:
                filterViewModel.SortVisibility = Visibility.Collapsed;
                filterViewModel.Filter1Visibility = Visibility.Collapsed;
                filterViewModel.FilterOptionsVisibility = Visibility.Visible;
                uiFilterControl.FilterOptionsItemContainerStyle =
                    resourceDictionary?["TagsFilterOptionsItemContainerStyle"] as Style;
                uiFilterControl.FilterOptionsItemTemplate =
                    resourceDictionary?["TagsFilterOptionsItemTempalte"] as DataTemplate;
                filterViewModel.FilterOptions = GetTagsFilterOptions(column.SortOrFilterMemberPath);
                break;
        }

        // The DataContext is set only after every property above, so the bindings first read a
        // view model that is already fully configured.
        uiFilterControl.DataContext = filterViewModel;
        return uiFilterControl;
    }

    /// <summary>
    /// Maps a RangeFilter back to the label shown for it, which means the string pairs here must
    /// match the ones the option builders store. Example: FromRange "50" with ToRange "100" on the
    /// FileSize column returns the 50MB–100MB resource text.
    /// </summary>
    public static string GetRangeFilterDisplayText(string columnMemberPath, RangeFilter rangeFilter)
    {
        // A null filter, a column other than FileSize or RevitVersion, or a pair that matches no
        // bucket returns an empty string, never null.
        string displayText = string.Empty;
        switch (columnMemberPath)
        {
            case FileSizeMemberPath:
                if (rangeFilter != null)
                {
                    // The comparison is exact string equality, so the bounds must be the same
                    // strings GetFileSizeFilterOptions wrote. A value such as "0.0" or " 50" would
                    // not be recognised.
                    if (rangeFilter.FromRange == "0" && rangeFilter.ToRange == "50")
                    {
                        displayText = Resources.ProjectFeed_Filter_FileSize_0MB_50MB;
                    }
                    else if (rangeFilter.FromRange == "50" && rangeFilter.ToRange == "100")
                    {
                        displayText = Resources.ProjectFeed_Filter_FileSize_50MB_100MB;
                    }
                    else if (rangeFilter.FromRange == "100" && rangeFilter.ToRange == "500")
                    {
                        displayText = Resources.ProjectFeed_Filter_FileSize_100MB_500MB;
                    }
                    else if (rangeFilter.FromRange == "500" && rangeFilter.ToRange == "")
                    {
                        displayText = Resources.ProjectFeed_Filter_FileSize_500MB_Plus;
                    }
                }

                break;

            case RevitVersionMemberPath:
                if (rangeFilter != null)
                {
                    // This option is the only one compared against a literal. The others compare
                    // against resource strings, because GetRevitVersionFilterOptions stores the
                    // resource text itself as both bounds.
                    if (rangeFilter.FromRange == "2027" && rangeFilter.ToRange == "2027")
                    {
                        displayText = "2027";
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2026 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2026)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2026;
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2025 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2025)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2025;
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2024 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2024)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2024;
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2023 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2023)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2023;
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2022 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2022)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2022;
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2021 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2021)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2021;
                    }
                    else if (rangeFilter.FromRange == Resources.ProjectFeed_Filter_RevitVersion_2020 && rangeFilter.ToRange == Resources.ProjectFeed_Filter_RevitVersion_2020)
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2020;
                    }
                    else if (rangeFilter.FromRange == "" && rangeFilter.ToRange == "2019")
                    {
                        displayText = Resources.ProjectFeed_Filter_RevitVersion_2019_AndEarlier;
                    }
                }

                break;
        }

        return displayText;
    }

    /// <summary>
    /// Builds the four file size buckets in the order they are listed. Each bucket stores its
    /// bounds as strings, and neighbouring buckets share an endpoint: 50 closes the first and opens
    /// the second, and the same holds for 100 and 500.
    /// </summary>
    private static FilterDescriptionViewModelCollection GetFileSizeFilterOptions(string columnMemberPath)
    {
        FilterDescriptionViewModelCollection filterDescriptionViewModels =
            new FilterDescriptionViewModelCollection();
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_FileSize_0MB_50MB, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = "0",
                    ToRange = "50"
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_FileSize_50MB_100MB, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = "50",
                    ToRange = "100"
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_FileSize_100MB_500MB, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = "100",
                    ToRange = "500"
                })));
        // The last bucket leaves ToRange empty to mean no upper limit, which
        // GetRangeFilterDisplayText relies on to recognise it.
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_FileSize_500MB_Plus, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = "500",
                    ToRange = ""
                })));
        return filterDescriptionViewModels;
    }

    /// <summary>
    /// Offers exactly two options, whose values are the booleans true and false, matched against
    /// the column's workshared value.
    /// </summary>
    private static FilterDescriptionViewModelCollection GetIsWorksharedFilterOptions(string columnMemberPath)
    {
        FilterDescriptionViewModelCollection filterDescriptionViewModels =
            new FilterDescriptionViewModelCollection();
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_IsWorkshared_Workshared, true)));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_IsWorkshared_NonWorkshared, false)));
        return filterDescriptionViewModels;
    }

    /// <summary>
    /// Each version option is a one-value range whose FromRange and ToRange are both the version
    /// string, and that string is also the display label. Keeping label and bounds identical is
    /// what lets GetRangeFilterDisplayText find the label again.
    /// </summary>
    private static FilterDescriptionViewModelCollection GetRevitVersionFilterOptions(string columnMemberPath)
    {
        // 2027 is written as a literal here, while the other versions come from resources.
        // GetRangeFilterDisplayText makes the same distinction when it compares.
        string revitVersion2027 = "2027";
        string revitVersion2026 = Resources.ProjectFeed_Filter_RevitVersion_2026;
        string revitVersion2025 = Resources.ProjectFeed_Filter_RevitVersion_2025;
        string revitVersion2024 = Resources.ProjectFeed_Filter_RevitVersion_2024;
        string revitVersion2023 = Resources.ProjectFeed_Filter_RevitVersion_2023;
        string revitVersion2022 = Resources.ProjectFeed_Filter_RevitVersion_2022;
        string revitVersion2021 = Resources.ProjectFeed_Filter_RevitVersion_2021;
        string revitVersion2020 = Resources.ProjectFeed_Filter_RevitVersion_2020;
        string revitVersion2019AndEarlier = Resources.ProjectFeed_Filter_RevitVersion_2019_AndEarlier;
        FilterDescriptionViewModelCollection filterDescriptionViewModels =
            new FilterDescriptionViewModelCollection();
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2027, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2027,
                    ToRange = revitVersion2027
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2026, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2026,
                    ToRange = revitVersion2026
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2025, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2025,
                    ToRange = revitVersion2025
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2024, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2024,
                    ToRange = revitVersion2024
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2023, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2023,
                    ToRange = revitVersion2023
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2022, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2022,
                    ToRange = revitVersion2022
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2021, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2021,
                    ToRange = revitVersion2021
                })));
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2020, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = revitVersion2020,
                    ToRange = revitVersion2020
                })));
        // The final option leaves the lower bound empty and caps it at "2019", so one choice
        // covers every older version.
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, revitVersion2019AndEarlier, new RangeFilter()
                {
                    MemberPath = columnMemberPath,
                    FromRange = "",
                    ToRange = "2019"
                })));
        return filterDescriptionViewModels;
    }

    /// <summary>
    /// Builds a single option whose value is true, so this column can only be narrowed to
    /// overridden projects. There is no matching false choice.
    /// </summary>
    private static FilterDescriptionViewModelCollection GetProjectConfigOverrideFilterOptions(string columnMemberPath)
    {
        FilterDescriptionViewModelCollection filterDescriptionViewModels =
            new FilterDescriptionViewModelCollection();
        filterDescriptionViewModels.Add(
            new FilterDescriptionViewModel(
                new FilterDescription(columnMemberPath, Resources.ProjectFeed_Filter_OverrideProject, true)));
        return filterDescriptionViewModels;
    }

    /// <summary>
    /// Builds one option per label category, not per label, from the categories LabelManagerHelper
    /// holds when this method is called. It is public so the list can be rebuilt outside
    /// GetGridViewColumnFilterControl.
    /// </summary>
    public static FilterDescriptionViewModelCollection GetTagsFilterOptions(string columnMemberPath)
    {
        FilterDescriptionViewModelCollection filterDescriptionViewModels =
            new FilterDescriptionViewModelCollection();
        var allProjectLabelCategories = LabelManagerHelper.Instance.AllProjectLabelCategories;
        // A null or empty category list returns an empty collection instead of null, so callers
        // can bind to the result directly.
        if (allProjectLabelCategories != null && allProjectLabelCategories.Any())
        {
            foreach (var projectLabelCategory in allProjectLabelCategories)
            {
                Tag tag = new Tag();
                tag.TagGuid = projectLabelCategory.Guid;
                tag.Name = projectLabelCategory.Name;
                tag.TagValues = new List<TagValue>();
                // One brush is created per category and the same instance is shared by every label
                // in it, so all of a category's tag values show the same background.
                SolidColorBrush backgroundColor = null;
                SolidColorBrush highlightColor = null;
                // A blank colour string leaves the background null. A string that BrushConverter
                // cannot parse makes ConvertFromString throw, and that exception ends the whole
                // build.
                if (!string.IsNullOrWhiteSpace(projectLabelCategory.Color))
                {
                    backgroundColor = (SolidColorBrush)new BrushConverter().ConvertFromString(projectLabelCategory.Color);
                }

                // Each label becomes a TagValue that keeps only the label's name and the
                // category's colours.
                foreach (var label in projectLabelCategory.Labels)
                {
                    TagValue tagValue = new TagValue();
                    tagValue.Value = label.Name;
                    tagValue.BackgroundColor = backgroundColor;
                    tagValue.HighlightColor = highlightColor;
                    tag.TagValues.Add(tagValue);
                }

                // The option's value is the full Tag with all its TagValues, and its label is the
                // category name. Category names therefore act as the visible option text.
                filterDescriptionViewModels.Add(new FilterDescriptionViewModel(new FilterDescription(columnMemberPath,
                    tag.Name, tag)));
            }
        }

        // Options come back in the order the categories were enumerated.
        return filterDescriptionViewModels;
    }
}
