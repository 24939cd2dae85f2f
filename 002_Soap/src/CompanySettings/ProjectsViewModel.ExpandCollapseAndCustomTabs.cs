/*
 * Keeps label names in step across all open tabs after a label is renamed, runs the expand-all and
 * collapse-all options of the dots menu, and builds the context for default and prebuilt custom
 * tabs. ExpandAllGroups and CollapseAllGroups each act like one radio choice: they check their own
 * menu option, uncheck the others in its group, set the two opposite flags on CurrentTab and call
 * its expand or collapse method. InitExpandOrCollapseAllMenuOptions copies those flags back into
 * the menu check marks. The custom tab methods match dialog tab profiles to local workspace tab
 * settings by Guid and hand each match to EnsureCustomTabContext.
 */
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.LocalProfile;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.CustomControls;
using Soap.Events;
using Soap.Events.Labels;
using Soap.Extensions;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.VisualHierarchy;
using System.Linq;
using System.Windows.Threading;

namespace Soap.CompanySettings;

public partial class ProjectsViewModel : ViewModelBase
{
    #region LabelManager

    /// <summary>
    /// Goes through each tab and renames, by matching Guid, both the labels in the tab's filter and
    /// the labels on each project item under the tab's visual root. Only Name is replaced, so the
    /// label objects themselves stay in place.
    /// </summary>
    private void RenameNameOfGivenLabelUsedInProjectDialog(LabelUpdatedEventArgs args)
    {
        var allTabs = Tabs?.ToList();
        foreach (var projectsTabViewModel in allTabs)
        {
            var relevantLabels = projectsTabViewModel?.Filter?.AllLabels?.Where(y => y.Guid == args?.UpdatedLabel?.Guid).ToList();
            if (relevantLabels is not null)
            {
                foreach (var label in relevantLabels)
                {
                    if (label != null) label.Name = args?.UpdatedLabel?.Name;
                }
            }

            // The cast expects every dependency payload of the root to be a
            // ProjectFeedHierarchyItem. Only items that carry the updated label's Guid are kept.
            var hierarchyFeed =
                projectsTabViewModel?.VisualRoot?.Dependencies
                    ?.Select(x => x.Payload)
                    ?.ToList()
                    ?.Select(x => (ProjectFeedHierarchyItem)x)
                    ?.ToList()
                    ?.Where(x => x.Labels?.Any(y => y.Guid == args.UpdatedLabel.Guid) == true)
                    ?.ToList();

            if (hierarchyFeed != null)
            {
                foreach (var projectFeedHierarchyItem in hierarchyFeed)
                {
                    // FirstOrDefault renames just the first label with that Guid on each item.
                    var label = projectFeedHierarchyItem?.Labels?.FirstOrDefault(y => y.Guid == args.UpdatedLabel.Guid);
                    if (label != null) label.Name = args?.UpdatedLabel?.Name;
                }
            }
        }
    }

    #endregion

    #region Batch Ops
    
    #region Batch Ops
    
    /// <summary>
    /// The two options are found by their localized caption. Nothing happens when there is no
    /// current tab or when the menu is empty.
    /// </summary>
    private void InitExpandOrCollapseAllMenuOptions()
    {
        if (CurrentTab is not null)
        {
            if (DotsMenuOptions?.Any() == true)
            {
                var expandAllMenuOption = DotsMenuOptions.FirstOrDefault(x => x.Caption == Properties.Resources.Common_ExpandAll);
                var collapseAllMenuOption = DotsMenuOptions.FirstOrDefault(x => x.Caption == Properties.Resources.Common_CollapseAll);

                // A null flag compares unequal to true, so the option is unchecked.
                if (CurrentTab.ExpandAllGroups == true) expandAllMenuOption.IsChecked = true;
                else expandAllMenuOption.IsChecked = false;

                if (CurrentTab.CollapseAllGroups == true) collapseAllMenuOption.IsChecked = true;
                else collapseAllMenuOption.IsChecked = false;
            }
        }
    }

    /// <summary>
    /// Works only when an option with the Expand All caption exists. Without one, neither the tab
    /// flags nor the groups change.
    /// </summary>
    private void ExpandAllGroups(object obj)
    {
        if (DotsMenuOptions?.Any() == true)
        {
            var expandAll = DotsMenuOptions.FirstOrDefault(x => x.Caption == Properties.Resources.Common_ExpandAll);
            if (expandAll is not null)
            {
                // Uncheck all other checked options in the same group
                foreach (var item in DotsMenuOptions)
                {
                    if (item != expandAll && item.GroupName == expandAll.GroupName)
                    {
                        item.IsChecked = false;
                    }
                }
                expandAll.IsChecked = true;
                if (CurrentTab is not null)
                {
                    // Both flags are set so that InitExpandOrCollapseAllMenuOptions later restores
                    // exactly this one checked option for the tab.
                    CurrentTab.ExpandAllGroups = true;
                    CurrentTab.CollapseAllGroups = false;
                    CurrentTab.ExpandAllProjectFeeds();
                }
            }
        }
    }

    /// <summary>
    /// Localized captions, read once when the type is initialized.
    /// </summary>
    private static readonly string NoneString = Properties.Resources.Common_None;
    private static readonly string MultipleString = Properties.Resources.Common_Multiple;

    /// <summary>
    /// Allows the command when at least one top-level group with visible dependencies is collapsed.
    /// For example, with three such groups, two expanded and one collapsed, it returns true. Groups
    /// without visible dependencies are ignored, and a missing tab or root gives false.
    /// </summary>
    private bool CanExpandAllGroups(object arg)
    {
        var result = false;
        if (CurrentTab?.VisualRoot?.Children?.Where(x => x.HasVisibleDependencies)
            ?.Any(x => x.IsExpanded == false) == true)
        {
            result = true;
        }

        return result;
    }

    private void CollapseAllGroups(object obj)
    {
        if (DotsMenuOptions?.Any() == true)
        {
            var collapseAll = DotsMenuOptions.FirstOrDefault(x => x.Caption == Properties.Resources.Common_CollapseAll);
            if (collapseAll is not null)
            {
                // Uncheck all other checked options in the same group
                foreach (var item in DotsMenuOptions)
                {
                    if (item != collapseAll && item.GroupName == collapseAll.GroupName)
                    {
                        item.IsChecked = false;
                    }
                }
                collapseAll.IsChecked = true;
                if (CurrentTab is not null)
                {
                    // Mirrors ExpandAllGroups, with the flags swapped.
                    CurrentTab.CollapseAllGroups = true;
                    CurrentTab.ExpandAllGroups = false;
                    CurrentTab.CollapseAllProjectFeeds();
                }
            }
        }
    }

    /// <summary>
    /// Allows the command when any group with visible dependencies is expanded. With mixed states,
    /// both this and CanExpandAllGroups return true.
    /// </summary>
    private bool CanCollapseAllGroups(object arg)
    {
        var result = false;
        if (CurrentTab?.VisualRoot?.Children?.Where(x => x.HasVisibleDependencies)
            ?.Any(x => x.IsExpanded) == true)
        {
            result = true;
        }

        return result;
    }
    
    #endregion

    #endregion
    
    #region Custom Tabs
    
    /// <summary>
    /// For each tab profile that is both default and checked, looks for a workspace tab setting
    /// that is also default and has the same Guid. Profiles with no match get no context.
    /// </summary>
    private void EnsureDefaultCustomTabs()
    {
        var defaultTabProfiles = DialogProfile.TabProfiles.Where(x => x.IsDefault == true && x.IsChecked == true);
        if (defaultTabProfiles is not null && defaultTabProfiles.Any())
        {
            foreach (var defaultTabProfile in defaultTabProfiles)
            {
                var correspondingCustomTab = LocalWorkspaceSetting?.CustomTabsSettings
                    ?.FirstOrDefault(x => x.IsDefault == true
                        && x.CustomTabGuid == defaultTabProfile.TabGuid);

                if (correspondingCustomTab is not null)
                {
                    EnsureCustomTabContext(defaultTabProfile,
                        correspondingCustomTab);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the default pass, a setting matches on Guid alone, with no need for IsDefault.
    /// </summary>
    private void EnsurePrebuildCustomTabs()
    {
        var prebuildProfiles = DialogProfile.TabProfiles.Where(x =>
            x.IsPrebuild == true && x.IsChecked == true);

        if (prebuildProfiles is not null && prebuildProfiles.Any())
        {
            foreach (var prebuildTabProfile in prebuildProfiles)
            {
                var prebuildTab = LocalWorkspaceSetting?.CustomTabsSettings?.FirstOrDefault(x => x.CustomTabGuid == prebuildTabProfile.TabGuid);

                if (prebuildTab is not null)
                {
                    // An unchecked setting is checked so that it agrees with its checked profile.
                    if (prebuildTab.IsChecked == false)
                    {
                        prebuildTab.IsChecked = true;
                    }

                    if (prebuildTabProfile.IsChecked == false) prebuildTabProfile.IsChecked = true;
                    // Sort profiles are built from the workspace setting only when the profile has
                    // none, so sort profiles it already has are left as they are.
                    if (prebuildTabProfile?.SortProfiles?.Any() != true)
                    {
                        prebuildTabProfile.SortProfiles = ProfileManager.GetSortProfiles(prebuildTab);
                    }
                    EnsureCustomTabContext(prebuildTabProfile, prebuildTab);
                }
            }
        }
    }
    
    #endregion

    /// <summary>
    /// Compares ProjectCookieGuid with ordinal string equality. When no project is open, the result
    /// is true only if x's guid is null too.
    /// </summary>
    private bool IsCurrentOpenProject(ProjectInfo x)
    {
        return string.Equals(x.ProjectCookieGuid,
            CurrentOpenProjectInfo?.ProjectCookieGuid);
    }
}
