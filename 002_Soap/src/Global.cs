/*
 * Process-wide static state shared across the add-in: flags for scanning, processing, autofixing
 * and sync handling, the detected Revit language, the latest available version string, a shared
 * lock object and the list of property types. All of it lives for the whole process and nothing
 * here resets it, so a caller that sets a flag is responsible for clearing it again.
 */
using Autodesk.Revit.ApplicationServices;
using Soap.CloudProperties;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Utils;
using MelreNix.Model;
using System.Collections.Generic;
using p = Soap.Properties;

namespace Soap
{
    public static class Global
    {
        #region Public Properties

        /// <summary>
        /// Computed on every read from the two flags declared further down, so it is true while
        /// either scanning or processing is in progress and needs no reset of its own.
        /// </summary>
        public static bool IS_GUARDIAN_PROCESSING_OR_SCANNING => ARE_FAMILY_BEING_SCANNED_BY_SOAP || ARE_FAMILY_BEING_PROCESSED_BY_SOAP;
        public static bool IS_GUARDIAN_AUTOFIXING_INPROGRESS { get; set; } = false;
        public static bool CANCEL_INPROGRESS_AUTOFIXING { get; set; } = false;
        public static bool SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING { get; set; }
        public static bool IS_CLOSE_ON_SYNC_OPERATION_FINISH { get; set; }
        public static bool IS_CHANGE_NOT_SAVED_DIALOG_APPEAR { get; set; }
        public static bool IS_SYNC_OPERATION_HANDLED_BY_REVIT { get; set; }
        public static string LATEST_AVAIALABLE_GUARDIAN_VERSION { get; set; }
        public static LanguageType REVIT_LANGUAGE { get; set; }
        /// <summary>
        /// Get-only and created once, so every caller that locks on it shares the same monitor.
        /// </summary>
        public static object LockObject { get; } = new object();
        #endregion

        #region Public Fields
        /// <summary>
        /// Readonly only fixes the reference, so callers can still add or remove entries. It holds
        /// eleven types and does not include ProjectParameter.
        /// </summary>
        public static readonly List<PropertyType> AllPropertyTypes = new List<PropertyType>
        {
            PropertyType.ExternalFamily,
            PropertyType.FillPattern,
            PropertyType.LineStyle,
            PropertyType.LinePattern,
            PropertyType.Material,
            PropertyType.SharedParameter,
            PropertyType.Subcategory,
            PropertyType.SystemFamily,
            PropertyType.ViewFilter,
            PropertyType.ViewTemplate,
            PropertyType.LoadClassification,
        };

        #endregion

        #region Public Properties

        public static bool ARE_FAMILY_BEING_PROCESSED_BY_SOAP { get; set; } = false;
        public static bool ARE_FAMILY_BEING_SCANNED_BY_SOAP { get; set; } = false;
        #endregion
    }
}
