using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.Controls;
using Soap.DataContracts.GraphicalControls;
using Soap.MachineLearning.MappingExplorer;
using Soap.MVVM;
using Soap.MVVM.Commands;
using Soap.MVVM.UIControls;
using System.Windows;
using Soap.NewDocLoader.Catalogue.UIInterface;
using Soap.BackendlessTypes;
using Soap.ViewFilterHandling.UIInterface;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Size properties let a presenter read and set the view dimensions.
    /// </summary>
    internal interface IProjectViewSetting
    {
        double ViewHeight { get; set; }
        double ViewWidth { get; set; }

        /// <summary>
        /// The name implies this may be called repeatedly and only creates the filter panel when it
        /// is needed.
        /// </summary>
        void EnsureFilterPanel();

    }
}
