/*
 * Lists the operations a custom tab setting can be staged under; None is the implicit zero and the
 * default.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Converters;

namespace Soap.CompanySettings.ProjectsFeed.ManageCustomTab
{
    public enum CustomTabSettingOperationType
    {
        None, // a filter not currently staged
        New,
        Edit,
        Duplicate,
    }
}
