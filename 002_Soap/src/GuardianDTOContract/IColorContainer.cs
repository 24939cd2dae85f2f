using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.GuardianLists;
using Soap.GuardianProperties.TaskDialogs;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Soap.GuardianProperties;
using Soap.Models;
using Soap.NewDocLoader.CustomEnumConfig;
using Soap.NewDocLoader.Explorer;
using System;
using System.Xml.Serialization;
using Soap.CloudProperties.Models;
using Soap.UDM;
using System.Diagnostics.Tracing;
using ApplicationServicesLayer.Backend;
using DocLoaderHelpers;
using DocLoad;
using Soap.Comparer;
using Soap.MVVM;
using Soap.MVVM.Commands;
using Soap.MVVM.Converters;
using Soap.MVVM.UIControls;
using Soap.Models.Projects.Interface;
using Soap.CloudProperties.Models.CloudApps;
using Soap.CustomControls;
using Soap.DataContracts;
using Soap.DataContracts.GraphicalControls;
using Soap.FavoriteHandling;
using Soap.LoadIntersepter;
using Soap.ManageTextBox;
using Soap.Models.Events;
using Soap.Models.Projects;
using Soap.Models.ProjectSettings;
using Soap.NewDocLoader.Catalogue.UIInterface;
using Soap.Presentation.MappingElements;
using Soap.SelectionRuleHandling;
using Soap.VisualHierarchy.Collections;
using Soap.VisualHierarchy.Models;
using Soap.ViewFilterHandling.UIInterface;

namespace Soap.GuardianDTOContract
{
    /// <summary>
    /// Holds a colour as a nullable integer together with a display name.
    /// </summary>
    public interface IColorContainer
    {
        System.Nullable<int> NewValue { get; set; }

        /// <summary>
        /// Read only, so the name must be worked out from NewValue.
        /// </summary>
        string NewValueColorName { get; }
    }
}
