using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using MelreNix.General;
using Newtonsoft.Json;
using MelreNix.Items.Posting;
using System.Data.SqlTypes;
using Soap.Extensions;
using Autodesk.Revit.DB;
using Soap.Properties;
using System.Runtime.Caching;
using Soap.ViewModels.UI;
using System.Windows;
using Soap.DataSource;
using MelreNix.Items.Tracking;
using MelreNix.Model;
using MelreNix.Items.Tracking.TrackedItemMetadatas;
using Soap.Common.UI.Builders;
using Soap.Models.EventViewmodels;
using Soap.Controls.TextDialog.ViewModel;
using MelreNix.Workshare;
using MelreNix.API;
using MelreNix.Models.Performance.Metrics;
using Soap.Performance;
using MelreNix.Framework.Metrics;
using MelreNix.Framework.Processors;
using MelreNix.Framework.Models.Core;

namespace Soap.Models
{
    /// <summary>
    /// Holds the rich-text message that goes with a postable command's settings, kept apart from
    /// the settings record itself.
    /// </summary>
    public class PostableCommandSettingsMetadata
    {
        /// <summary>
        /// The equality comparer skips this property whenever the object's RTFReference property is
        /// not null.
        /// </summary>
        [ComparerIgnore(IfPropertyIsNotNull = "RTFReference")]
        public string MessageRtf { get; set; }
    }


    /// <summary>
    /// Holds the rich-text message for a warning-tracking setting, compared under the same rule as
    /// the command message.
    /// </summary>
    public class WarningTrackingSettingMetadata
    {
        [ComparerIgnore(IfPropertyIsNotNull = "RTFReference")]
        public string MessageRtf { get; set; }
    }
}
