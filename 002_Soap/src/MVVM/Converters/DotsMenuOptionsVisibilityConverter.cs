/*
 * Decides whether an entry in a row's dots menu is shown. It takes three bound values in order:
 * the MenuItemMetaData, the TreeListViewItem whose DataContext is a GenericHierarchyItem with a
 * ProjectFeedHierarchyItem payload, and a CustomTabType. Group rows hide entries whose
 * ExtraParameter is "Project". Individual or child project rows hide entries tagged "Group". On
 * the Template tab, "Add to group" and "Remove from group" are hidden whatever the row.
 */
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.CustomControls;
using Soap.CustomControls.TreeListView;
using Soap.Models;
using Soap.VisualHierarchy;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters
{
    public class DotsMenuOptionsVisibilityConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed is the result whenever an input is missing or of the wrong type, or the
            // row is neither a group nor an individual or child project.
            Visibility isVisible = Visibility.Collapsed;
            
            // Any other number of bound values collapses the entry.
            if (values != null && values.Length == 3)
            {
                MenuItemMetaData MenuItem = values[0] as MenuItemMetaData;
                if(MenuItem != null)
                {
                    TreeListViewItem treeListViewItemObject = values[1] as TreeListViewItem;
                    if (treeListViewItemObject != null)
                    {
                        GenericHierarchyItem hierarchyItemMetaData = treeListViewItemObject.DataContext as GenericHierarchyItem;
                        if(hierarchyItemMetaData != null)
                        {
                            ProjectFeedHierarchyItem projectFeedHierarchyItem = hierarchyItemMetaData.Payload as ProjectFeedHierarchyItem;
                            if (projectFeedHierarchyItem != null)
                            {
                                CustomTabType customTabType;
                                var customTabObject = values[2];
                                if (customTabObject is CustomTabType)
                                {
                                    customTabType = (CustomTabType)customTabObject;
                                    // IsGroup is tested first, so a row flagged as both a group
                                    // and a project follows the group rule. For example, an entry
                                    // tagged "Group" on a group row is Visible. An untagged entry,
                                    // or one with any other ExtraParameter including null, is
                                    // Visible on either kind of row.
                                    if (projectFeedHierarchyItem.IsGroup)
                                    {
                                        if (Equals(MenuItem.ExtraParameter, "Project"))
                                        {
                                            isVisible = Visibility.Collapsed;
                                        }
                                        else
                                        {
                                            isVisible = Visibility.Visible;
                                        }

                                    }
                                    else if (projectFeedHierarchyItem.IsIndividualOrChildProject)
                                    {
                                        if (Equals(MenuItem.ExtraParameter, "Group"))
                                        {
                                            isVisible = Visibility.Collapsed;
                                        }
                                        else
                                        {
                                            isVisible = Visibility.Visible;
                                        }
                                    }

                                    // This check runs after the row rules and can only hide an
                                    // entry. The caption match is exact and case-sensitive, so
                                    // "Add To Group" would stay visible.
                                    if(customTabType == CustomTabType.Template)
                                    {
                                        if (MenuItem.Caption == "Add to group" || MenuItem.Caption == "Remove from group")
                                        {
                                            isVisible = Visibility.Collapsed;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return isVisible;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The converter is one-way only; a two-way binding would throw here.
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline as a markup extension without
            // declaring a resource.
            return this;
        }
    }
}
