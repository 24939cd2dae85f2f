using Soap.GuardianPropertyContract;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Soap.GuardianProperties
{
    public partial class ManageSyncPropertiesViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Each per-category collection setter raises change notifications for the section's
        /// visibility flag and for both aggregate lists, because those members are computed from
        /// this collection. Replacing the collection without going through the setter leaves the
        /// section visibility and the combined lists stale in the UI.
        /// </summary>
        public ObservableCollection<IPropertyItem> LineStylePrimaryPropertyItems
        {
            get
            {
                return aogr;
            }
            set
            {
                // Reference or Equals comparison, so assigning the same collection instance raises
                // no notifications. Adding or removing items inside an existing collection does
                // not pass through here, so the dependent members are not re-notified by this
                // setter.
                if (Equals(aogr, value)) return;

                aogr = value;
                // Dependent members are notified before the property itself. Bindings to the
                // visibility flag and the aggregate lists therefore refresh before bindings to the
                // collection, and the order should be kept consistent across all categories.
                OnPropertyChanged(nameof(LineStyleExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(LineStylePrimaryPropertyItems));
            }
        }

        public ObservableCollection<IPropertyItem> LinePatternProperties
        {
            get
            {
                return aogs;
            }
            set
            {
                if (Equals(aogs, value)) return;

                aogs = value;
                OnPropertyChanged(nameof(LinePatternExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(LinePatternProperties));
            }
        }

        public ObservableCollection<IPropertyItem> ArrowheadProperties
        {
            get
            {
                return aogt;
            }
            set
            {
                if (Equals(aogt, value)) return;

                aogt = value;
                // The notified name is ArrowheadExpanderVisibile, spelled as it stands, and must
                // match the property declared elsewhere in the class or the binding never
                // refreshes.
                OnPropertyChanged(nameof(ArrowheadExpanderVisibile));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(ArrowheadProperties));
            }
        }

        public ObservableCollection<IPropertyItem> AngularDimensionProperties
        {
            get
            {
                return aogu;
            }
            set
            {
                if (Equals(aogu, value)) return;

                aogu = value;
                OnPropertyChanged(nameof(AngularExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(AngularDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> LinearDimensionProperties
        {
            get
            {
                return aogv;
            }
            set
            {
                if (Equals(aogv, value)) return;

                aogv = value;
                OnPropertyChanged(nameof(LinearExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(LinearDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> DiameterDimensionProperties
        {
            get
            {
                return aogw;
            }
            set
            {
                if (Equals(aogw, value)) return;

                aogw = value;
                OnPropertyChanged(nameof(DiameterExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(DiameterDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> RadialDimensionProperties
        {
            get
            {
                return aogx;
            }
            set
            {
                if (Equals(aogx, value)) return;

                aogx = value;
                OnPropertyChanged(nameof(RadialExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(RadialDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> SpotElevationDimensionProperties
        {
            get
            {
                return aogy;
            }
            set
            {
                if (Equals(aogy, value)) return;

                aogy = value;
                OnPropertyChanged(nameof(SpotElevationExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(SpotElevationDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> SpotCoordinatesDimensionProperties
        {
            get
            {
                return aogz;
            }
            set
            {
                if (Equals(aogz, value)) return;

                aogz = value;
                OnPropertyChanged(nameof(SpotCoordinateExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(SpotCoordinatesDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> SpotSlopesDimensionProperties
        {
            get
            {
                return aoha;
            }
            set
            {
                if (Equals(aoha, value)) return;

                aoha = value;
                OnPropertyChanged(nameof(SpotSlopeExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(SpotSlopesDimensionProperties));
            }
        }

        public ObservableCollection<IPropertyItem> TextProperties
        {
            get
            {
                return aohb;
            }
            set
            {
                if (Equals(aohb, value)) return;

                aohb = value;
                OnPropertyChanged(nameof(TextExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(TextProperties));
            }
        }

        public ObservableCollection<IPropertyItem> RevitGridProperties
        {
            get
            {
                return aohc;
            }
            set
            {
                if (Equals(aohc, value)) return;

                aohc = value;
                OnPropertyChanged(nameof(RevitGridExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(RevitGridProperties));
            }
        }

        public ObservableCollection<IPropertyItem> FilledRegionProperties
        {
            get
            {
                return aohd;
            }
            set
            {
                if (Equals(aohd, value)) return;

                aohd = value;
                OnPropertyChanged(nameof(FilledRegionExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(FilledRegionProperties));
            }
        }

        /// <summary>
        /// The "All..." lists are plain List instances, not observable collections. Only replacing
        /// the whole list raises a notification; in-place edits are invisible to bindings. These
        /// setters also do not notify the visibility or aggregate members.
        /// </summary>
        public List<IPropertyItem> AllFillPatternPrimaryPropertyItems
        {
            get
            {
                return aohe;
            }
            set
            {
                if (Equals(aohe, value)) return;

                aohe = value;
                OnPropertyChanged(nameof(AllFillPatternPrimaryPropertyItems));
            }
        }

        public List<IPropertyItem> AllLineStylePrimaryPropertyItems
        {
            get
            {
                return aohf;
            }
            set
            {
                if (Equals(aohf, value)) return;

                aohf = value;
                OnPropertyChanged(nameof(AllLineStylePrimaryPropertyItems));
            }
        }

        public List<IPropertyItem> AllLinePatternPrimaryPropertyItems
        {
            get
            {
                return aohg;
            }
            set
            {
                if (Equals(aohg, value)) return;

                aohg = value;
                OnPropertyChanged(nameof(AllLinePatternPrimaryPropertyItems));
            }
        }

        public List<IPropertyItem> AllArrowheadProperties
        {
            get
            {
                return aohh;
            }
            set
            {
                if (Equals(aohh, value)) return;

                aohh = value;
                OnPropertyChanged(nameof(AllArrowheadProperties));
            }
        }

        /// <summary>
        /// The name AllAngualrDimensionProperties is used as spelled; bindings and nameof
        /// references depend on that exact name.
        /// </summary>
        public List<IPropertyItem> AllAngualrDimensionProperties
        {
            get
            {
                return aohi;
            }
            set
            {
                if (Equals(aohi, value)) return;

                aohi = value;
                OnPropertyChanged(nameof(AllAngualrDimensionProperties));
            }
        }

        public List<IPropertyItem> AllLinearDimensionProperties
        {
            get
            {
                return aohj;
            }
            set
            {
                if (Equals(aohj, value)) return;

                aohj = value;
                OnPropertyChanged(nameof(AllLinearDimensionProperties));
            }
        }

        public List<IPropertyItem> AllDiameterDimensionProperties
        {
            get
            {
                return aohk;
            }
            set
            {
                if (Equals(aohk, value)) return;

                aohk = value;
                OnPropertyChanged(nameof(AllDiameterDimensionProperties));
            }
        }

        public List<IPropertyItem> AllRadialDimensionProperties
        {
            get
            {
                return aohl;
            }
            set
            {
                if (Equals(aohl, value)) return;

                aohl = value;
                OnPropertyChanged(nameof(AllRadialDimensionProperties));
            }
        }

        public List<IPropertyItem> AllSpotElevationDimensionProperties
        {
            get
            {
                return aohm;
            }
            set
            {
                if (Equals(aohm, value)) return;

                aohm = value;
                OnPropertyChanged(nameof(AllSpotElevationDimensionProperties));
            }
        }

        public List<IPropertyItem> AllSpotCoordinatesDimensionProperties
        {
            get
            {
                return aohn;
            }
            set
            {
                if (Equals(aohn, value)) return;

                aohn = value;
                OnPropertyChanged(nameof(AllSpotCoordinatesDimensionProperties));
            }
        }

        public List<IPropertyItem> AllSpotSlopesDimensionProperties
        {
            get
            {
                return aoho;
            }
            set
            {
                if (Equals(aoho, value)) return;

                aoho = value;
                OnPropertyChanged(nameof(AllSpotSlopesDimensionProperties));
            }
        }

        public List<IPropertyItem> AllTextProperties
        {
            get
            {
                return aohp;
            }
            set
            {
                if (Equals(aohp, value)) return;

                aohp = value;
                OnPropertyChanged(nameof(AllTextProperties));
            }
        }

        public List<IPropertyItem> AllRevitGridProperties
        {
            get
            {
                return aohq;
            }
            set
            {
                if (Equals(aohq, value)) return;

                aohq = value;
                OnPropertyChanged(nameof(AllRevitGridProperties));
            }
        }

        public List<IPropertyItem> AllFilledRegionProperties
        {
            get
            {
                return aohr;
            }
            set
            {
                if (Equals(aohr, value)) return;

                aohr = value;
                OnPropertyChanged(nameof(AllFilledRegionProperties));
            }
        }

        /// <summary>
        /// Unlike the expand and collapse commands, this command has a setter with notification, so
        /// it can be assigned after construction and the bound button picks up the new instance.
        /// </summary>
        public ActionRelayCommand AutoSyncAllMatchingPropertiesCommand
        {
            get
            {
                return aohs;
            }
            set
            {
                if (Equals(aohs, value)) return;

                aohs = value;
                OnPropertyChanged(nameof(AutoSyncAllMatchingPropertiesCommand));
            }
        }

        /// <summary>
        /// The expand and collapse commands are get-only, so they can only be assigned in a
        /// constructor, and the view binds to a single fixed instance for the life of the view
        /// model.
        /// </summary>
        public ActionRelayCommand CollapseExpanderCommand { get; }

        public ActionRelayCommand FillPatternExpandCommand { get; }

        public ActionRelayCommand LinePatternExpandCommand { get; }

        public ActionRelayCommand LineStyleExpandCommand { get; }

        public ActionRelayCommand ArrowheadExpandCommand { get; }

        public ActionRelayCommand AngularDimensionExpandCommand { get; }

        public ActionRelayCommand LinearDimensionExpandCommand { get; }

        public ActionRelayCommand DiameterDimensionExpandCommand { get; }

        public ActionRelayCommand RadialDimensionExpandCommand { get; }

        public ActionRelayCommand SpotElevationDimensionExpandCommand { get; }

        public ActionRelayCommand SpotCoordinateDimensionExpandCommand { get; }

        public ActionRelayCommand SpotSlopeDimensionExpandCommand { get; }

        public ActionRelayCommand TextExpandCommand { get; }

        public ActionRelayCommand RevitGridExpandCommand { get; }

        public ActionRelayCommand FilledRegionExpandCommand { get; }

        /// <summary>
        /// A plain value comparison suppresses redundant notifications when the same flag is set
        /// again.
        /// </summary>
        public bool StartNewTransactionForChanges
        {
            get
            {
                return aoht;
            }
            set
            {
                if (aoht == value) return;

                aoht = value;
                OnPropertyChanged(nameof(StartNewTransactionForChanges));
            }
        }

        public ProjectToCloudSyncDataProvider SyncDataProvider
        {
            get
            {
                return aohu;
            }
            set
            {
                if (Equals(aohu, value)) return;

                aohu = value;
                OnPropertyChanged(nameof(SyncDataProvider));
            }
        }

        /// <summary>
        /// Callback taking two property items and returning a bool. Equals on delegates compares
        /// target and method, so reassigning an equivalent delegate raises no notification.
        /// </summary>
        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback
        {
            get
            {
                return aohv;
            }
            set
            {
                if (Equals(aohv, value)) return;

                aohv = value;
                OnPropertyChanged(nameof(PrimaryItemReplacedCallback));
            }
        }

        /// <summary>
        /// The change handler runs only after the new value is stored and the notification is
        /// raised. The handler therefore sees the updated flag, and bindings have already been told
        /// about it.
        /// </summary>
        public bool ShowNonSyncedAsWell
        {
            get
            {
                return _showNonSyncedAsWell;
            }
            set
            {
                if (_showNonSyncedAsWell == value) return;

                _showNonSyncedAsWell = value;
                OnPropertyChanged(nameof(ShowNonSyncedAsWell));
                // Called only on a real change; setting the same value returns early and does not
                // re-run the handler.
                HandleShowNonSyncedAsWellChanged();
            }
        }

        /// <summary>
        /// Caption setters are private, so captions are only computed inside this class.
        /// string.Equals is ordinal and treats two nulls as equal, so clearing a null caption again
        /// raises nothing.
        /// </summary>
        public string ArrowheadExpanderCaption
        {
            get
            {
                return aohw;
            } private set
            {
                if (string.Equals(aohw, value)) return;

                aohw = value;
                OnPropertyChanged(nameof(ArrowheadExpanderCaption));
            }
        }

        public string AngularDimensionExpanderCaption
        {
            get
            {
                return aohx;
            }
            private set
            {
                if (string.Equals(aohx, value)) return;

                aohx = value;
                OnPropertyChanged(nameof(AngularDimensionExpanderCaption));
            }
        }

        public string LinearDimensionExpanderCaption
        {
            get
            {
                return aohy;
            }
            private set
            {
                if (string.Equals(aohy, value)) return;

                aohy = value;
                OnPropertyChanged(nameof(LinearDimensionExpanderCaption));
            }
        }

        public string DiameterDimensionExpanderCaption
        {
            get
            {
                return aohz;
            }
            private set
            {
                if (string.Equals(aohz, value)) return;

                aohz = value;
                OnPropertyChanged(nameof(DiameterDimensionExpanderCaption));
            }
        }

        public string RadialDimensionExpanderCaption
        {
            get
            {
                return aoia;
            }
            private set
            {
                if (string.Equals(aoia, value)) return;

                aoia = value;
                OnPropertyChanged(nameof(RadialDimensionExpanderCaption));
            }
        }

        public string SpotElevationsExpanderCaption
        {
            get
            {
                return aoib;
            }
            private set
            {
                if (string.Equals(aoib, value)) return;

                aoib = value;
                OnPropertyChanged(nameof(SpotElevationsExpanderCaption));
            }
        }

        public string SpotCoordinatesExpanderCaption
        {
            get
            {
                return aoic;
            }
            private set
            {
                if (string.Equals(aoic, value)) return;

                aoic = value;
                OnPropertyChanged(nameof(SpotCoordinatesExpanderCaption));
            }
        }

        public string SpotSlopesExpanderCaption
        {
            get
            {
                return aoid;
            }
            private set
            {
                if (string.Equals(aoid, value)) return;

                aoid = value;
                OnPropertyChanged(nameof(SpotSlopesExpanderCaption));
            }
        }

        public string TextExpanderCaption
        {
            get
            {
                return aoie;
            }
            private set
            {
                if (string.Equals(aoie, value)) return;

                aoie = value;
                OnPropertyChanged(nameof(TextExpanderCaption));
            }
        }

        public string RevitGridExpanderCaption
        {
            get
            {
                return aoif;
            }
            private set
            {
                if (string.Equals(aoif, value)) return;

                aoif = value;
                OnPropertyChanged(nameof(RevitGridExpanderCaption));
            }
        }

        public string FilledRegionExpanderCaption
        {
            get
            {
                return aoig;
            }
            private set
            {
                if (string.Equals(aoig, value)) return;

                aoig = value;
                OnPropertyChanged(nameof(FilledRegionExpanderCaption));
            }
        }

        #endregion



        #region Implementation


        /// <summary>
        /// Resets the row layout only when every section is collapsed. If any one section is still
        /// open, the layout it set is left untouched, so collapsing one section while switching to
        /// another does not undo the new one's height.
        /// </summary>
        private void CollapseExpander()
        {
            // This check must list every section flag. A section missing from this list would let
            // the layout reset while that section is still open.
            if (IsFillPatternExpanded || IsLineStyleExpanded ||
                    IsLinePatternExpanded || IsArrowheadExpanded || IsAngularDimensionExpanded ||
                    IsLinearDimensionExpanded || IsDiameterDimensionExpanded || IsRadialDimensionExpanded ||
                    IsSpotElevationDimensionExpanded || IsSpotCoordinateDimensionExpanded || IsSpotSlopeDimensionExpanded ||
                    IsTextExpanded || IsRevitGridExpanded || IsFilledRegionExpanded)
                return;
            else
                SetExpanderGridRowHeight();
        }

        /// <summary>
        /// Opens the fill pattern section exclusively. Its row receives the start length, and every
        /// other row falls back to Auto so that only one section takes the free space.
        /// </summary>
        private void ExpandFillPattern()
        {
            // The heights are assigned before the other sections' flags are cleared. Any handler
            // that reacts to a flag turning false then already sees the final row layout.
            FillPatternGridRowHeight = GridLengthStart;
            // The chained assignment gives all these rows the same Auto value, evaluated right to
            // left. It has to include every row except fill pattern, or a previously opened row
            // would keep its stretched height.
            FilledRegionGridRowHeight = RevitGridRowHeight =
                TextGridRowHeight = SpotSlopeDimensionGridRowHeight =
                SpotCoordinateDimensionGridRowHeight = SpotElevationDimensionGridRowHeight =
                RadialDimensionGridRowHeight = DiameterDimensionGridRowHeight = LinearDimensionGridRowHeight = AngularDimensionGridRowHeight =
                ArrowheadGridRowHeight = LinePatternGridRowHeight = LineStyleGridRowHeight = System.Windows.GridLength.Auto;
            // Each flag is cleared only when it is currently set, which avoids raising change
            // notifications for sections that were already closed. The fill pattern flag itself is
            // not touched here.
            if (IsLineStyleExpanded)
                IsLineStyleExpanded = false;
            if (IsLinePatternExpanded)
                IsLinePatternExpanded = false;
            if (IsArrowheadExpanded)
                IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded)
                IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded)
                IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded)
                IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded)
                IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded)
                IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded)
                IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded)
                IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded)
                IsTextExpanded = false;
            if (IsRevitGridExpanded)
                IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded)
                IsFilledRegionExpanded = false;
        }
        #endregion
    }
}
