/*
 * Holds four admin comment strings, one per user action (unpin, copy in-place family, mirror
 * family, edit family). Each one is tagged with a ComparerIgnore attribute that names a matching
 * RTF reference property for custom equality comparison.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison;
using Soap.CustomEqualityComparison.Attributes;
using System.Net.Mail;
using System.Net.Sockets;
using System.Web;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;
using static System.Windows.Forms.DataFormats;
using System.Collections.Concurrent;


namespace Soap.Models
{
        /// <summary>
        /// Plain settable properties with no logic, so every comment starts as null.
        /// </summary>
        public class UserInteractionSettingsMetadata
        {
            /// <summary>
            /// The attribute names the other property as a string literal, so renaming that
            /// property will not update it and the compiler will not flag the mismatch.
            /// </summary>
            [ComparerIgnore(IfPropertyIsNotNull = "UnpinRTFReference")]
            public string AdminCommentForUnpinRtf { get; set; }
            [ComparerIgnore(IfPropertyIsNotNull = "CopyInPlaceFamilyRTFReference")]
            public string AdminCommentForCopyInPlaceFamilyRtf { get; set; }
            [ComparerIgnore(IfPropertyIsNotNull = "MirrorFamilyRTFReference")]
            public string AdminCommentForMirrorFamilyRtf { get; set; }
            /// <summary>
            /// A new action follows the same pattern: its own comment property plus an attribute
            /// naming its RTF reference.
            /// </summary>
            [ComparerIgnore(IfPropertyIsNotNull = "EditFamilyRTFReference")]
            public string AdminCommentForEditFamilyRtf { get; set; }
        }
}
