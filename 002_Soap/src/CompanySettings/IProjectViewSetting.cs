/*
 * Defines an internal contract for a project view's height and width, and for making sure its
 * filter panel exists.
 */
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.MVVM;
using System.Windows;

namespace Soap.CompanySettings
{
    internal interface IProjectViewSetting
    {
        double ViewHeight { get; set; }
        double ViewWidth { get; set; }

        void EnsureFilterPanel();

    }
}
