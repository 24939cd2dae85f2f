/*
 * Defines two small types for the cloud properties area: a view contract that adds unit filters,
 * and an enum that picks the key used to sort properties. Neither type holds state, and neither
 * uses the other.
 */
using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.CustomControls;
using Soap.CustomControls.Alert;
using Soap.Events.General;
using Soap.GuardianDTOContract;
using Soap.GuardianLists;
using Soap.GuardianProperties;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Models.Enums;
using Soap.VisualHierarchy;
using System.Collections.Concurrent;
using System.Security.Cryptography;

using Soap.MVVM.Converters;
using Autodesk.Revit.DB.Analysis;
using System.Runtime.Caching;
using System.Windows;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using System.Windows.Controls;

using System.Windows.Automation;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using Autodesk.Windows;
using System.Diagnostics.Eventing.Reader;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Soap.CloudProperties
{
    public interface ICloudFilterExplorerView
    {
        /// <summary>
        /// Takes three independent flags, one for each unit system, so a caller can ask for any mix
        /// of generic, metric and imperial filters in a single call.
        /// </summary>
        void AddUnitFilters(bool addGeneric, bool addMetric, bool addImperial);
    }

    /// <summary>
    /// The values are explicit and start at 0, so Name is the default for a SortPropertiesBy field
    /// that is never assigned.
    /// </summary>
    public enum SortPropertiesBy
    {
        Name = 0,
        Author = 1,
        Date = 2
    }
}
