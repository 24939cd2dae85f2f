/*
 * Holds the bindable state of the sync-properties view model: one observable collection of
 * property items per category, a parallel "all types" list per category, the expander commands,
 * the captions and a few flags. Each category collection setter also raises notifications for that
 * category's expander-visibility property and for the two aggregate properties
 * PropertyItemsOfAllTypes and PropertyItems_AllTypes_UnsyncedCompleteMatch, so bound views re-read
 * them whenever a whole collection is replaced. Every setter first compares the new value with the
 * stored one and returns without notifying when they are equal. The implementation region sizes
 * the expander rows: collapsing restores the default row heights only once no expander is open,
 * and expanding the fill-pattern section closes every other section.
 */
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
        /// Line-style items for the line-style expander. Only replacing the whole collection goes
        /// through this setter. Adding or removing items in place raises the collection's own
        /// change events, but not the visibility or aggregate notifications raised below.
        /// </summary>
        public ObservableCollection<IPropertyItem> LineStylePrimaryPropertyItems
        {
            get
            {
                return _lineStylePrimaryPropertyItems;
            }
            set
            {
                // The static object.Equals is true for two nulls or for the same instance, because
                // ObservableCollection keeps reference equality. Assigning the current instance
                // again, or null over null, therefore raises nothing.
                if (Equals(_lineStylePrimaryPropertyItems, value)) return;

                _lineStylePrimaryPropertyItems = value;
                // The view must re-read these properties after a replacement: the line-style
                // expander visibility and both aggregate views that span all categories. The
                // property's own name is raised last, after its dependents.
                OnPropertyChanged(nameof(LineStyleExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(LineStylePrimaryPropertyItems));
            }
        }

        /// <summary>
        /// Line-pattern items. The setter follows the same pattern as the line-style collection,
        /// with LinePatternExpanderVisible as its visibility property.
        /// </summary>
        public ObservableCollection<IPropertyItem> LinePatternProperties
        {
            get
            {
                return _linePatternProperties;
            }
            set
            {
                if (Equals(_linePatternProperties, value)) return;

                _linePatternProperties = value;
                // Raised so a swap from an empty to a filled collection, or back, can update the
                // line-pattern expander and the combined lists.
                OnPropertyChanged(nameof(LinePatternExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(LinePatternProperties));
            }
        }

        /// <summary>
        /// Arrowhead items. The setter notifies ArrowheadExpanderVisibile under that exact name, so
        /// a binding must use the same spelling to be refreshed.
        /// </summary>
        public ObservableCollection<IPropertyItem> ArrowheadProperties
        {
            get
            {
                return _arrowheadProperties;
            }
            set
            {
                if (Equals(_arrowheadProperties, value)) return;

                _arrowheadProperties = value;
                OnPropertyChanged(nameof(ArrowheadExpanderVisibile));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(ArrowheadProperties));
            }
        }

        /// <summary>
        /// Angular-dimension items, paired with AngularExpanderVisible and the two aggregate
        /// properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> AngularDimensionProperties
        {
            get
            {
                return _angularDimensionProperties;
            }
            set
            {
                if (Equals(_angularDimensionProperties, value)) return;

                _angularDimensionProperties = value;
                OnPropertyChanged(nameof(AngularExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(AngularDimensionProperties));
            }
        }

        /// <summary>
        /// Linear-dimension items, paired with LinearExpanderVisible and the two aggregate
        /// properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> LinearDimensionProperties
        {
            get
            {
                return _linearDimensionProperties;
            }
            set
            {
                if (Equals(_linearDimensionProperties, value)) return;

                _linearDimensionProperties = value;
                OnPropertyChanged(nameof(LinearExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(LinearDimensionProperties));
            }
        }

        /// <summary>
        /// Diameter-dimension items, paired with DiameterExpanderVisible and the two aggregate
        /// properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> DiameterDimensionProperties
        {
            get
            {
                return _diameterDimensionProperties;
            }
            set
            {
                if (Equals(_diameterDimensionProperties, value)) return;

                _diameterDimensionProperties = value;
                OnPropertyChanged(nameof(DiameterExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(DiameterDimensionProperties));
            }
        }

        /// <summary>
        /// Radial-dimension items, paired with RadialExpanderVisible and the two aggregate
        /// properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> RadialDimensionProperties
        {
            get
            {
                return _radialDimensionProperties;
            }
            set
            {
                if (Equals(_radialDimensionProperties, value)) return;

                _radialDimensionProperties = value;
                OnPropertyChanged(nameof(RadialExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(RadialDimensionProperties));
            }
        }

        /// <summary>
        /// Spot-elevation items, paired with SpotElevationExpanderVisible and the two aggregate
        /// properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> SpotElevationDimensionProperties
        {
            get
            {
                return _spotElevationDimensionProperties;
            }
            set
            {
                if (Equals(_spotElevationDimensionProperties, value)) return;

                _spotElevationDimensionProperties = value;
                OnPropertyChanged(nameof(SpotElevationExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(SpotElevationDimensionProperties));
            }
        }

        /// <summary>
        /// Spot-coordinate items. Note the singular SpotCoordinateExpanderVisible, which is the
        /// name raised for visibility here.
        /// </summary>
        public ObservableCollection<IPropertyItem> SpotCoordinatesDimensionProperties
        {
            get
            {
                return _spotCoordinatesDimensionProperties;
            }
            set
            {
                if (Equals(_spotCoordinatesDimensionProperties, value)) return;

                _spotCoordinatesDimensionProperties = value;
                OnPropertyChanged(nameof(SpotCoordinateExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(SpotCoordinatesDimensionProperties));
            }
        }

        /// <summary>
        /// Spot-slope items. The visibility notification uses the singular
        /// SpotSlopeExpanderVisible.
        /// </summary>
        public ObservableCollection<IPropertyItem> SpotSlopesDimensionProperties
        {
            get
            {
                return _spotSlopesDimensionProperties;
            }
            set
            {
                if (Equals(_spotSlopesDimensionProperties, value)) return;

                _spotSlopesDimensionProperties = value;
                OnPropertyChanged(nameof(SpotSlopeExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(SpotSlopesDimensionProperties));
            }
        }

        /// <summary>
        /// Text items, paired with TextExpanderVisible and the two aggregate properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> TextProperties
        {
            get
            {
                return _textProperties;
            }
            set
            {
                if (Equals(_textProperties, value)) return;

                _textProperties = value;
                OnPropertyChanged(nameof(TextExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(TextProperties));
            }
        }

        /// <summary>
        /// Grid items, paired with RevitGridExpanderVisible and the two aggregate properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> RevitGridProperties
        {
            get
            {
                return _revitGridProperties;
            }
            set
            {
                if (Equals(_revitGridProperties, value)) return;

                _revitGridProperties = value;
                OnPropertyChanged(nameof(RevitGridExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(RevitGridProperties));
            }
        }

        /// <summary>
        /// Filled-region items, paired with FilledRegionExpanderVisible and the two aggregate
        /// properties.
        /// </summary>
        public ObservableCollection<IPropertyItem> FilledRegionProperties
        {
            get
            {
                return _filledRegionProperties;
            }
            set
            {
                if (Equals(_filledRegionProperties, value)) return;

                _filledRegionProperties = value;
                OnPropertyChanged(nameof(FilledRegionExpanderVisible));
                OnPropertyChanged(nameof(PropertyItemsOfAllTypes));
                OnPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
                OnPropertyChanged(nameof(FilledRegionProperties));
            }
        }

        /// <summary>
        /// Fill-pattern items across all types, held as a plain List. The setter raises only its
        /// own name: no expander visibility and no aggregate notification. In-place List changes
        /// raise no events, so bindings see new content only when a new list instance is assigned.
        /// </summary>
        public List<IPropertyItem> AllFillPatternPrimaryPropertyItems
        {
            get
            {
                return _fillPatternPropertyItems_AllTypes;
            }
            set
            {
                // Reference comparison, as for the collections. Assigning the same List after
                // mutating it raises nothing, so the view keeps showing the old contents.
                if (Equals(_fillPatternPropertyItems_AllTypes, value)) return;

                _fillPatternPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllFillPatternPrimaryPropertyItems));
            }
        }

        /// <summary>
        /// Line-style items across all types. It is a separate List from the
        /// LineStylePrimaryPropertyItems collection, and changing one does not notify the other.
        /// </summary>
        public List<IPropertyItem> AllLineStylePrimaryPropertyItems
        {
            get
            {
                return _lineStylePrimaryPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_lineStylePrimaryPropertyItems_AllTypes, value)) return;

                _lineStylePrimaryPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllLineStylePrimaryPropertyItems));
            }
        }

        /// <summary>
        /// Line-pattern items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllLinePatternPrimaryPropertyItems
        {
            get
            {
                return _linePatternPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_linePatternPropertyItems_AllTypes, value)) return;

                _linePatternPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllLinePatternPrimaryPropertyItems));
            }
        }

        /// <summary>
        /// Arrowhead items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllArrowheadProperties
        {
            get
            {
                return _arrowheadPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_arrowheadPropertyItems_AllTypes, value)) return;

                _arrowheadPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllArrowheadProperties));
            }
        }

        /// <summary>
        /// Angular-dimension items across all types, exposed under the name
        /// AllAngualrDimensionProperties, which bindings must match exactly.
        /// </summary>
        public List<IPropertyItem> AllAngualrDimensionProperties
        {
            get
            {
                return _angularPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_angularPropertyItems_AllTypes, value)) return;

                _angularPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllAngualrDimensionProperties));
            }
        }

        /// <summary>
        /// Linear-dimension items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllLinearDimensionProperties
        {
            get
            {
                return _linearPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_linearPropertyItems_AllTypes, value)) return;

                _linearPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllLinearDimensionProperties));
            }
        }

        /// <summary>
        /// Diameter-dimension items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllDiameterDimensionProperties
        {
            get
            {
                return _diameterPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_diameterPropertyItems_AllTypes, value)) return;

                _diameterPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllDiameterDimensionProperties));
            }
        }

        /// <summary>
        /// Radial-dimension items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllRadialDimensionProperties
        {
            get
            {
                return _radialPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_radialPropertyItems_AllTypes, value)) return;

                _radialPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllRadialDimensionProperties));
            }
        }

        /// <summary>
        /// Spot-elevation items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllSpotElevationDimensionProperties
        {
            get
            {
                return _spotElevationPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_spotElevationPropertyItems_AllTypes, value)) return;

                _spotElevationPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllSpotElevationDimensionProperties));
            }
        }

        /// <summary>
        /// Spot-coordinate items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllSpotCoordinatesDimensionProperties
        {
            get
            {
                return _spotCoordinatePropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_spotCoordinatePropertyItems_AllTypes, value)) return;

                _spotCoordinatePropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllSpotCoordinatesDimensionProperties));
            }
        }

        /// <summary>
        /// Spot-slope items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllSpotSlopesDimensionProperties
        {
            get
            {
                return _spotSlopePropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_spotSlopePropertyItems_AllTypes, value)) return;

                _spotSlopePropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllSpotSlopesDimensionProperties));
            }
        }

        /// <summary>
        /// Text items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllTextProperties
        {
            get
            {
                return _textPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_textPropertyItems_AllTypes, value)) return;

                _textPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllTextProperties));
            }
        }

        /// <summary>
        /// Grid items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllRevitGridProperties
        {
            get
            {
                return _revitGridPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_revitGridPropertyItems_AllTypes, value)) return;

                _revitGridPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllRevitGridProperties));
            }
        }

        /// <summary>
        /// Filled-region items across all types. Only whole-list replacement is announced.
        /// </summary>
        public List<IPropertyItem> AllFilledRegionProperties
        {
            get
            {
                return _filledRegionPropertyItems_AllTypes;
            }
            set
            {
                if (Equals(_filledRegionPropertyItems_AllTypes, value)) return;

                _filledRegionPropertyItems_AllTypes = value;
                OnPropertyChanged(nameof(AllFilledRegionProperties));
            }
        }

        /// <summary>
        /// Unlike the expander commands below, this command is settable and announces replacement,
        /// so a bound control picks up a command instance assigned after construction.
        /// </summary>
        public ActionRelayCommand AutoSyncAllMatchingPropertiesCommand
        {
            get
            {
                return _autoSyncAllMatchingPropertiesCommand;
            }
            set
            {
                if (Equals(_autoSyncAllMatchingPropertiesCommand, value)) return;

                _autoSyncAllMatchingPropertiesCommand = value;
                OnPropertyChanged(nameof(AutoSyncAllMatchingPropertiesCommand));
            }
        }

        /// <summary>
        /// Getter-only auto-properties can be assigned only in a constructor or initializer. These
        /// commands are therefore fixed for the view model's lifetime and need no change
        /// notification.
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
        /// Flag read elsewhere to decide whether changes open their own transaction. Value types
        /// are compared with ==, so writing the current value raises nothing.
        /// </summary>
        public bool StartNewTransactionForChanges
        {
            get
            {
                return _startNewTransactionForChanges;
            }
            set
            {
                if (_startNewTransactionForChanges == value) return;

                _startNewTransactionForChanges = value;
                OnPropertyChanged(nameof(StartNewTransactionForChanges));
            }
        }

        /// <summary>
        /// Source of the project-to-cloud sync data. Replacing it raises only this property's name,
        /// so anything derived from the old provider is not refreshed here.
        /// </summary>
        public ProjectToCloudSyncDataProvider SyncDataProvider
        {
            get
            {
                return _projectToCloudSyncDataProvider;
            }
            set
            {
                if (Equals(_projectToCloudSyncDataProvider, value)) return;

                _projectToCloudSyncDataProvider = value;
                OnPropertyChanged(nameof(SyncDataProvider));
            }
        }

        /// <summary>
        /// Callback receiving two property items and returning a bool. Delegate equality holds when
        /// the target and the method list are the same, so assigning an equal delegate again raises
        /// nothing.
        /// </summary>
        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback
        {
            get
            {
                return _primaryItemReplacedCallback;
            }
            set
            {
                if (Equals(_primaryItemReplacedCallback, value)) return;

                _primaryItemReplacedCallback = value;
                OnPropertyChanged(nameof(PrimaryItemReplacedCallback));
            }
        }

        /// <summary>
        /// Toggles whether non-synced items are listed too. Side effects run only on a real change,
        /// because the guard returns before both the notification and the handler.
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
                // The handler runs after listeners have been told about the new value, so anything
                // it reads through the property already sees the updated flag.
                HandleShowNonSyncedAsWellChanged();
            }
        }

        /// <summary>
        /// Caption text is set only from inside the class (private setter); views can only read it.
        /// Null and empty strings are different values here, so null to "" raises a notification.
        /// </summary>
        public string ArrowheadExpanderCaption
        {
            get
            {
                return _arrowheadExpanderCaption;
            } private set
            {
                // The static string.Equals compares ordinally and is case-sensitive. For example,
                // going from "Arrowheads" to "arrowheads" counts as a change and notifies.
                if (string.Equals(_arrowheadExpanderCaption, value)) return;

                _arrowheadExpanderCaption = value;
                OnPropertyChanged(nameof(ArrowheadExpanderCaption));
            }
        }

        /// <summary>
        /// Angular-dimension expander caption. It uses the same private-set, ordinal-compare
        /// pattern as every caption below.
        /// </summary>
        public string AngularDimensionExpanderCaption
        {
            get
            {
                return _angularDimensionExpanderCaption;
            }
            private set
            {
                if (string.Equals(_angularDimensionExpanderCaption, value)) return;

                _angularDimensionExpanderCaption = value;
                OnPropertyChanged(nameof(AngularDimensionExpanderCaption));
            }
        }

        /// <summary>
        /// Linear-dimension expander caption.
        /// </summary>
        public string LinearDimensionExpanderCaption
        {
            get
            {
                return _linearDimensionExpanderCaption;
            }
            private set
            {
                if (string.Equals(_linearDimensionExpanderCaption, value)) return;

                _linearDimensionExpanderCaption = value;
                OnPropertyChanged(nameof(LinearDimensionExpanderCaption));
            }
        }

        /// <summary>
        /// Diameter-dimension expander caption.
        /// </summary>
        public string DiameterDimensionExpanderCaption
        {
            get
            {
                return _diameterDimensionExpanderCaption;
            }
            private set
            {
                if (string.Equals(_diameterDimensionExpanderCaption, value)) return;

                _diameterDimensionExpanderCaption = value;
                OnPropertyChanged(nameof(DiameterDimensionExpanderCaption));
            }
        }

        /// <summary>
        /// Radial-dimension expander caption.
        /// </summary>
        public string RadialDimensionExpanderCaption
        {
            get
            {
                return _radialDimensionExpanderCaption;
            }
            private set
            {
                if (string.Equals(_radialDimensionExpanderCaption, value)) return;

                _radialDimensionExpanderCaption = value;
                OnPropertyChanged(nameof(RadialDimensionExpanderCaption));
            }
        }

        /// <summary>
        /// Spot-elevation expander caption. The plural name differs from the singular
        /// expander-visibility name used for the same category.
        /// </summary>
        public string SpotElevationsExpanderCaption
        {
            get
            {
                return _spotElevationsExpanderCaption;
            }
            private set
            {
                if (string.Equals(_spotElevationsExpanderCaption, value)) return;

                _spotElevationsExpanderCaption = value;
                OnPropertyChanged(nameof(SpotElevationsExpanderCaption));
            }
        }

        /// <summary>
        /// Spot-coordinate expander caption.
        /// </summary>
        public string SpotCoordinatesExpanderCaption
        {
            get
            {
                return _spotCoordinatesExpanderCaption;
            }
            private set
            {
                if (string.Equals(_spotCoordinatesExpanderCaption, value)) return;

                _spotCoordinatesExpanderCaption = value;
                OnPropertyChanged(nameof(SpotCoordinatesExpanderCaption));
            }
        }

        /// <summary>
        /// Spot-slope expander caption.
        /// </summary>
        public string SpotSlopesExpanderCaption
        {
            get
            {
                return _spotSlopesExpanderCaption;
            }
            private set
            {
                if (string.Equals(_spotSlopesExpanderCaption, value)) return;

                _spotSlopesExpanderCaption = value;
                OnPropertyChanged(nameof(SpotSlopesExpanderCaption));
            }
        }

        /// <summary>
        /// Text expander caption.
        /// </summary>
        public string TextExpanderCaption
        {
            get
            {
                return _textExpanderCaption;
            }
            private set
            {
                if (string.Equals(_textExpanderCaption, value)) return;

                _textExpanderCaption = value;
                OnPropertyChanged(nameof(TextExpanderCaption));
            }
        }

        /// <summary>
        /// Grid expander caption.
        /// </summary>
        public string RevitGridExpanderCaption
        {
            get
            {
                return _revitGridExpanderCaption;
            }
            private set
            {
                if (string.Equals(_revitGridExpanderCaption, value)) return;

                _revitGridExpanderCaption = value;
                OnPropertyChanged(nameof(RevitGridExpanderCaption));
            }
        }

        /// <summary>
        /// Filled-region expander caption.
        /// </summary>
        public string FilledRegionExpanderCaption
        {
            get
            {
                return _filledRegionExpanderCaption;
            }
            private set
            {
                if (string.Equals(_filledRegionExpanderCaption, value)) return;

                _filledRegionExpanderCaption = value;
                OnPropertyChanged(nameof(FilledRegionExpanderCaption));
            }
        }

        #endregion



        #region Implementation


        /// <summary>
        /// Layout reset after an expander closes. Row heights go back to their defaults only when
        /// all fourteen expanded flags are false. For example, if only the text section is still
        /// open, the method returns and the current row heights stay as they are.
        /// </summary>
        private void CollapseExpander()
        {
            // Any single open section blocks the reset, so a new expander flag must be added to
            // this condition too. Otherwise closing the others would reset rows while that section
            // is still open.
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
        /// Opens the fill-pattern section exclusively. It sizes the rows first and then clears
        /// every other section's expanded flag. The fill-pattern flag itself is not written here,
        /// so it keeps whatever value the caller or binding gave it.
        /// </summary>
        private void ExpandFillPattern()
        {
            // The fill-pattern row takes the length stored in GridLengthStart, while every other
            // row is sized to its content below.
            FillPatternGridRowHeight = GridLengthStart;
            // Chained assignment is evaluated right to left, so all thirteen other rows receive
            // the same GridLength.Auto value and shrink to fit their content.
            FilledRegionGridRowHeight = RevitGridRowHeight =
                TextGridRowHeight = SpotSlopeDimensionGridRowHeight =
                SpotCoordinateDimensionGridRowHeight = SpotElevationDimensionGridRowHeight =
                RadialDimensionGridRowHeight = DiameterDimensionGridRowHeight = LinearDimensionGridRowHeight = AngularDimensionGridRowHeight =
                ArrowheadGridRowHeight = LinePatternGridRowHeight = LineStyleGridRowHeight = System.Windows.GridLength.Auto;
            // Each flag is written only when it is currently true. Sections that are already
            // closed receive no write and so trigger no setter logic.
            if (IsLineStyleExpanded)
                IsLineStyleExpanded = false;
            // Line pattern is closed so only the fill-pattern section stays open.
            if (IsLinePatternExpanded)
                IsLinePatternExpanded = false;
            // Arrowhead section is closed the same way.
            if (IsArrowheadExpanded)
                IsArrowheadExpanded = false;
            // Angular-dimension section is closed.
            if (IsAngularDimensionExpanded)
                IsAngularDimensionExpanded = false;
            // Linear-dimension section is closed.
            if (IsLinearDimensionExpanded)
                IsLinearDimensionExpanded = false;
            // Diameter-dimension section is closed.
            if (IsDiameterDimensionExpanded)
                IsDiameterDimensionExpanded = false;
            // Radial-dimension section is closed.
            if (IsRadialDimensionExpanded)
                IsRadialDimensionExpanded = false;
            // Spot-elevation section is closed.
            if (IsSpotElevationDimensionExpanded)
                IsSpotElevationDimensionExpanded = false;
            // Spot-coordinate section is closed.
            if (IsSpotCoordinateDimensionExpanded)
                IsSpotCoordinateDimensionExpanded = false;
            // Spot-slope section is closed.
            if (IsSpotSlopeDimensionExpanded)
                IsSpotSlopeDimensionExpanded = false;
            // Text section is closed.
            if (IsTextExpanded)
                IsTextExpanded = false;
            // Grid section is closed.
            if (IsRevitGridExpanded)
                IsRevitGridExpanded = false;
            // Filled region is the last of the thirteen other sections. After this, at most the
            // fill-pattern flag can still be true.
            if (IsFilledRegionExpanded)
                IsFilledRegionExpanded = false;
        }
        #endregion
    }
}
