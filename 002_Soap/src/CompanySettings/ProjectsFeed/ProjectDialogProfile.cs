/*
 * Serializable profile classes that store a project dialog's size, its tabs, and each tab's column
 * and sort settings. A ProjectDialogProfile owns a list of TabProfile objects, and each TabProfile
 * owns lists of SortProfile and ColumnProfile objects. The Initialize and Create factories fill
 * every list with an empty one, so callers can add to them without null checks. TabProfile.Create
 * builds a tab from CustomTabSettings and can copy its column names. Tab lookups only consider
 * tabs that are checked.
 */
using Soap.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Soap.CompanySettings.ProjectsFeed
{
    [Serializable]
    public class ProjectDialogProfile : INotifyPropertyChanged
    {
        // The tab view's grid binds TabViewWidth/TabViewHeight, so a size change resizes it.
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public double Height { get; set; }
        public double Width { get; set; }
        public double TabViewHeight { get; set; }
        public double TabViewWidth { get; set; }
        public List<TabProfile> TabProfiles { get; set; }
        /// <summary>
        /// True only when the list exists and at least one tab is checked; a null list gives false
        /// because `null == true` is false.
        /// </summary>
        public bool HasActiveTab => TabProfiles?.Any(t => t.IsChecked) == true;

        public static ProjectDialogProfile Initialize()
        {
            return new ProjectDialogProfile { TabProfiles = new List<TabProfile>() };
        }

        public TabProfile GetLastViewedTab()
        {
            // An unchecked tab is skipped even if it is marked last-viewed; returns null when the
            // list is null or no tab matches.
            return TabProfiles?.
                FirstOrDefault(t => t.IsChecked && t.IsLastViewedTab );
        }

        public TabProfile GetDefaultTab()
        {
            // Same rule as the last-viewed lookup: only a checked tab can be the default,
            // otherwise null.
            return TabProfiles?.
                FirstOrDefault(t => t.IsChecked && t.IsDefault);
        }
    }

    [Serializable]
    public class TabProfile
    {

        public string TabGuid { get; set; }
        public int TabOrder { get; set; }
        public bool IsChecked { get; set; }
        public bool IsDefault { get; set; }
        public bool IsPrebuild { get; set; }
        public bool IsLastViewedTab { get; set; }

        public List<SortProfile> SortProfiles { get; set; }
        public List<ColumnProfile> ColumnProfiles { get; set; }
        public List<ColumnProfile> ExcludedColumns { get; set; }

        public static TabProfile Initialize()
        {
            // TabGuid stays null, TabOrder 0 and every flag false; only the lists are created.
            return new TabProfile
            {
                ColumnProfiles = new List<ColumnProfile>(),
                ExcludedColumns = new List<ColumnProfile>(),
                SortProfiles = new List<SortProfile>()
            };
        }

        public static TabProfile Create(CustomTabSettings setting, bool includeColumns = false)
        {
            // A null OrderNumber becomes 0 through GetValueOrDefault, so unordered tabs share
            // order 0; IsLastViewedTab always starts false whatever the settings hold.
            TabProfile tabProfile = new TabProfile
            {
                TabGuid = setting.CustomTabGuid,
                IsDefault = setting.IsDefault,
                TabOrder = setting.OrderNumber.GetValueOrDefault(),
                IsChecked = setting.IsChecked,
                IsPrebuild = setting.IsPrebuild,
                IsLastViewedTab = false,
                ColumnProfiles = new List<ColumnProfile>(),
                ExcludedColumns = new List<ColumnProfile>(),
                SortProfiles = new List<SortProfile>(),
            };

            // Only column names are copied, so each ColumnProfile gets width 0 and a null order;
            // ExcludedColumns and SortProfiles stay empty either way.
            if (includeColumns)
            {
                if (setting.ColumnConfigs != null && setting.ColumnConfigs.Any() )
                {
                    foreach (var config in setting.ColumnConfigs)
                    {
                        tabProfile.ColumnProfiles.Add(
                            ColumnProfile.Create(config.ColumnName)
                        );
                    }
                }
            }

            return tabProfile;
        }
    }

    [Serializable]
    public class SortProfile
    {
        public string MemberPath { get; set; }
        public bool IsAscending { get; set; }
        public static SortProfile Create(string memberPath, bool isAscending)
        {
            return new SortProfile { MemberPath = memberPath, IsAscending = isAscending };
        }
    }

    [Serializable]
    public class ColumnProfile
    {
        public string MemberPath { get; set; }
        public int? ColumnOrder { get; set; }
        public double Width { get; set; }
        public static ColumnProfile Create(string memberPath, double width = 0, int? order = default)
        {
            return new ColumnProfile { MemberPath = memberPath, ColumnOrder = order, Width = width };
        }
    }
}
