/*
 * Declares two metadata classes that each carry only an RTF message string. Comparison of that
 * string is marked ComparerIgnore, conditioned on a property named RTFReference being non-null.
 */
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Newtonsoft.Json;
using System.Data.SqlTypes;
using Soap.Extensions;
using Autodesk.Revit.DB;
using Soap.Properties;
using System.Runtime.Caching;
using System.Windows;
using MelreNix.Model;

namespace Soap.Models
{
    public class PostableCommandSettingsMetadata
    {
        [ComparerIgnore(IfPropertyIsNotNull = "RTFReference")]
        public string MessageRtf { get; set; }
    }


    public class WarningTrackingSettingMetadata
    {
        [ComparerIgnore(IfPropertyIsNotNull = "RTFReference")]
        public string MessageRtf { get; set; }
    }
}
