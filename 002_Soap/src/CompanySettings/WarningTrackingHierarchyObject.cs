/*
 * Represents one node of the warning-tracking hierarchy. It is either a leaf built from a
 * WarningTrackingSetting, with a map of severity names, or a group built from a MasterWarningInfo
 * that holds child nodes. The tooltip is fetched once from RevitUtils by failure definition id.
 * AddToDependencies links children to their parent and rejects a second child with the same
 * failure id.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.VisualHierarchy;
using Soap.Utils;



namespace Soap.CompanySettings
{
    public class WarningTrackingHierarchyObject : IGenericHierarchyConcreteData
    {
        #region Private variables
        private const string HighText = "High";
        private const string MediumText = "Medium";
        private const string LowText = "Low";
        private string _warningTooltip;
        #endregion

        public bool? IsAllowed
        { get; set; } = false;



        /// <summary>
        /// Builds a concrete leaf. Dependencies stay null here, so HasDependencies is false until a
        /// child is added.
        /// </summary>
        public WarningTrackingHierarchyObject(Models.WarningTrackingSetting warningTracking, string caption)
        {
            WarningTracking = warningTracking;
            Caption = caption;
            GetWarningTypes();
        }

        /// <summary>
        /// Builds a group node that starts with an empty child collection.
        /// </summary>
        public WarningTrackingHierarchyObject(Models.MasterWarningInfo masterWarning, string caption)
        {
            MasterWarningInfo = masterWarning;
            Dependencies = new ObservableCollection<IGenericHierarchyBaseData>();
            Caption = caption;
        }

        public Models.MasterWarningInfo MasterWarningInfo
        { get; set; }

        public Models.WarningTrackingSetting WarningTracking
        { get; set; }



        public Dictionary<int, string> WarningTypes
        {
            get; set;
        }

        public string Caption
        {
            get;
            set;
        }

        public string CaptionSortValue => Caption;


        public bool IsCheckableItem => true;

        public string CaptionWithSuffix => Caption;

        public string Tooltip => WarningTooltip;

        public bool HasDependencies => Dependencies?.Any() == true;

        public ObservableCollection<IGenericHierarchyBaseData> Dependencies
        {
            get;
            set;
        }
        public IGenericHierarchyBaseData Parent { get; set; }
        /// <summary>
        /// True only for nodes built from a WarningTrackingSetting.
        /// </summary>
        public bool IsConcreteItem => WarningTracking != null;

        public bool IsLocked { get; set; }

        public string WarningTooltip
        {
            get
            {
                // An empty lookup result isn't treated as cached, so it is retried on each read.
                // If both sources are set, the master warning's tooltip wins because it is
                // assigned last.
                if (string.IsNullOrEmpty(_warningTooltip))
                {
                    if (WarningTracking != null)
                    {
                        _warningTooltip = RevitUtils.GetWarningTooltip(WarningTracking?.FailureDefiniationId);
                    }

                    if (MasterWarningInfo != null)
                    {
                        _warningTooltip = RevitUtils.GetWarningTooltip(MasterWarningInfo?.FailureDefinitionId);
                    }

                }
                return _warningTooltip;
            }
        }

        public bool HandleExpandedChanged()
        {
            return false;
        }


        /// <summary>
        /// Returns the added child, or null when a child with the same failure id is already
        /// present. Parent is set before the check, so even a rejected node points at this one.
        /// </summary>
        public WarningTrackingHierarchyObject AddToDependencies(WarningTrackingHierarchyObject hierarchyData)
        {

            Dependencies ??= new ObservableCollection<IGenericHierarchyBaseData>();

            hierarchyData.Parent = this;


            string failureId = hierarchyData?.WarningTracking?.FailureDefiniationId;

            // Only children that have a WarningTracking are compared, using ordinal string
            // equality; a null id matches another child whose id is null.
            bool exists = Dependencies?
                .Select(x => x as WarningTrackingHierarchyObject)
                .Where(x => x?.WarningTracking != null &&
                           string.Equals(x.WarningTracking.FailureDefiniationId, failureId))
                .Any() == true;


            if (!exists)
            {
                Dependencies.Add(hierarchyData);
                return hierarchyData;
            }

            return null;
        }


        /// <summary>
        /// Maps the numeric levels 2, 1 and 0 to the High, Medium and Low labels.
        /// </summary>
        private void GetWarningTypes()
        {
            Dictionary<int, string> warningTypes = new Dictionary<int, string>();
            warningTypes.Add(2, HighText);
            warningTypes.Add(1, MediumText);
            warningTypes.Add(0, LowText);
            WarningTypes = warningTypes;
        }

    }
}
