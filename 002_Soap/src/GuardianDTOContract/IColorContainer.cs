/*
 * Defines a contract that pairs a nullable integer color value with a name for it.
 * NewValueColorName has no setter, so implementers must derive or store it themselves.
 */
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.GuardianLists;
using Soap.GuardianProperties.TaskDialogs;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Soap.GuardianProperties;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using System;
using System.Xml.Serialization;
using Soap.CloudProperties.Models;
using System.Diagnostics.Tracing;
using Soap.MVVM;
using Soap.MVVM.Converters;
using Soap.CustomControls;
using Soap.LoadIntersepter;

namespace Soap.GuardianDTOContract
{
    public interface IColorContainer
    {
        System.Nullable<int> NewValue { get; set; }

        string NewValueColorName { get; }
    }
}
