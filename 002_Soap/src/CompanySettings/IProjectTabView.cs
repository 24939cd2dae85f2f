/*
 * Defines a view contract with a single call that loads the project tabs.
 */
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace Soap.CompanySettings
{
    internal interface IProjectTabView
    {
        void LoadTabs();
    }
}
