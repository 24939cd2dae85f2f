/*
 * A view-model layer for a panel of fourteen collapsible groups of property items, covering fill
 * patterns, line styles and patterns, arrowheads, several dimension kinds, text, grids and filled
 * regions. Each group has a row height, an open flag and a visibility flag, and the visibility
 * flag is computed from that group's item collection. Every height and flag setter does nothing
 * when the value is unchanged; otherwise it stores the value, raises a property notification and
 * then calls RefreshProperty with the same name. ExpandPropertyTypeBasedOnItems opens the first
 * visible group in a fixed priority order. SetExpanderGridRowHeight sets thirteen rows back to
 * Auto and makes the filled-region row star-sized.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.GuardianProperties;

public partial class ManageSyncPropertiesViewModel : ViewModelBase
{
    #region Expander Grid Row Heightes

    /// <summary>
    /// Created on the first read of GridLengthStart and reused by every later read; it stays null
    /// until then.
    /// </summary>
    private GridLengthConverter? _gridLengthConverter;
    
    /// <summary>
    /// Backing fields for the fourteen group row heights. Each is written only through its
    /// property, so every real change is announced.
    /// </summary>
    private GridLength _fillPatternGridRowHeight;
    private GridLength _lineStyleGridRowHeight;
    private GridLength _linePatternGridRowHeight;
    private GridLength _arrowheadGridRowHeight;
    private GridLength _angularDimensionGridRowHeight;
    private GridLength _linearDimensionGridRowHeight;
    private GridLength _diameterDimensionGridRowHeight;
    private GridLength _radialDimensionGridRowHeight;
    private GridLength _spotElevationDimensionGridRowHeight;
    private GridLength _spotCoordinateDimensionGridRowHeight;
    private GridLength _spotSlopeDimensionGridRowHeight;
    private GridLength _textGridRowHeight;
    private GridLength _revitGridRowHeight;
    private GridLength _filledRegionGridRowHeight;

    /// <summary>
    /// A star-sized length: the converter turns "*" into one proportional share of the space left
    /// after fixed and Auto rows. Each read builds a new value, but equal GridLength values compare
    /// equal, so assigning it to a row that already holds it raises no notification.
    /// </summary>
    public GridLength GridLengthStart
    {
        get
        {
            // Lazy creation means a view model whose GridLengthStart is never read never allocates
            // a converter.
            if (_gridLengthConverter == null)
            {
                _gridLengthConverter = new GridLengthConverter();
            }

            // ConvertFrom returns object, so the unboxing cast is required. The string "*" gives a
            // length of value 1 with star units.
            var gridLenth = (GridLength)_gridLengthConverter.ConvertFrom("*");
       
            return gridLenth;
        }
    }

    /// <summary>
    /// Row height of the fill-pattern group. This setter shows the pattern that every height and
    /// open-flag property below repeats: an equality guard, then the field write, then two
    /// name-based calls.
    /// </summary>
    public GridLength FillPatternGridRowHeight
    {
        get => _fillPatternGridRowHeight;
        set
        {
            // GridLength's == compares both unit type and value. A row set to Auto again, or to
            // star again, returns here silently.
            if (_fillPatternGridRowHeight == value)
            {
                return;
            }

            _fillPatternGridRowHeight = value;

            // The standard notification goes out first and RefreshProperty second. Both receive
            // the same property name, written once with nameof and once as a literal, so a rename
            // must update both.
            NotifyPropertyChanged(nameof(FillPatternGridRowHeight));
            
            RefreshProperty("FillPatternGridRowHeight");
        }
    }

    /// <summary>
    /// Row height of the line-style group, using the same guard-then-notify sequence as the
    /// fill-pattern row.
    /// </summary>
    public GridLength LineStyleGridRowHeight
    {
        get => _lineStyleGridRowHeight;
        set
        {
            if (_lineStyleGridRowHeight == value)
            {
                return;
            }

            _lineStyleGridRowHeight = value;

            NotifyPropertyChanged(nameof(LineStyleGridRowHeight));
            
            RefreshProperty("LineStyleGridRowHeight");
        }
    }

    public GridLength LinePatternGridRowHeight
    {
        get => _linePatternGridRowHeight;
        set
        {
            if (_linePatternGridRowHeight == value)
            {
                return;
            }

            _linePatternGridRowHeight = value;

            NotifyPropertyChanged(nameof(LinePatternGridRowHeight));
            
            RefreshProperty("LinePatternGridRowHeight");
        }
    }

    /// <summary>
    /// Row height of the arrowhead group; unchanged values are ignored.
    /// </summary>
    public GridLength ArrowheadGridRowHeight
    {
        get => _arrowheadGridRowHeight;
        set
        {
            if (_arrowheadGridRowHeight == value)
            {
                return;
            }

            _arrowheadGridRowHeight = value;

            NotifyPropertyChanged(nameof(ArrowheadGridRowHeight));
            
            RefreshProperty("ArrowheadGridRowHeight");
        }
    }

    /// <summary>
    /// Row height of the angular-dimension group; same pattern as the rows above.
    /// </summary>
    public GridLength AngularDimensionGridRowHeight
    {
        get => _angularDimensionGridRowHeight;
        set
        {
            if (_angularDimensionGridRowHeight == value)
            {
                return;
            }

            _angularDimensionGridRowHeight = value;

            NotifyPropertyChanged(nameof(AngularDimensionGridRowHeight));
            
            RefreshProperty("AngularDimensionGridRowHeight");
        }
    }

    public GridLength LinearDimensionGridRowHeight
    {
        get => _linearDimensionGridRowHeight;
        set
        {
            if (_linearDimensionGridRowHeight == value)
            {
                return;
            }

            _linearDimensionGridRowHeight = value;
            
            NotifyPropertyChanged(nameof(LinearDimensionGridRowHeight));

            RefreshProperty("LinearDimensionGridRowHeight");
        }
    }

    public GridLength DiameterDimensionGridRowHeight
    {
        get => _diameterDimensionGridRowHeight;
        set
        {
            if (_diameterDimensionGridRowHeight == value)
            {
                return;
            }

            _diameterDimensionGridRowHeight = value;

            NotifyPropertyChanged(nameof(DiameterDimensionGridRowHeight));
            
            RefreshProperty("DiameterDimensionGridRowHeight");
        }
    }

    public GridLength RadialDimensionGridRowHeight
    {
        get => _radialDimensionGridRowHeight;
        set
        {
            if (_radialDimensionGridRowHeight == value)
            {
                return;
            }

            _radialDimensionGridRowHeight = value;

            NotifyPropertyChanged(nameof(RadialDimensionGridRowHeight));
            
            RefreshProperty("RadialDimensionGridRowHeight");
        }
    }

    /// <summary>
    /// Row height of the spot-elevation group. The property name passed to RefreshProperty must
    /// match this property's name exactly.
    /// </summary>
    public GridLength SpotElevationDimensionGridRowHeight
    {
        get => _spotElevationDimensionGridRowHeight;
        set
        {
            if (_spotElevationDimensionGridRowHeight == value)
            {
                return;
            }

            _spotElevationDimensionGridRowHeight = value;

            NotifyPropertyChanged(nameof(SpotElevationDimensionGridRowHeight));
            
            RefreshProperty("SpotElevationDimensionGridRowHeight");
        }
    }

    public GridLength SpotCoordinateDimensionGridRowHeight
    {
        get => _spotCoordinateDimensionGridRowHeight;
        set
        {
            if (_spotCoordinateDimensionGridRowHeight == value)
            {
                return;
            }

            _spotCoordinateDimensionGridRowHeight = value;

            NotifyPropertyChanged(nameof(SpotCoordinateDimensionGridRowHeight));
            
            RefreshProperty("SpotCoordinateDimensionGridRowHeight");
        }
    }

    public GridLength SpotSlopeDimensionGridRowHeight
    {
        get => _spotSlopeDimensionGridRowHeight;
        set
        {
            if (_spotSlopeDimensionGridRowHeight == value)
            {
                return;
            }

            _spotSlopeDimensionGridRowHeight = value;

            NotifyPropertyChanged(nameof(SpotSlopeDimensionGridRowHeight));
            
            RefreshProperty("SpotSlopeDimensionGridRowHeight");
        }
    }

    public GridLength TextGridRowHeight
    {
        get => _textGridRowHeight;
        set
        {
            if (_textGridRowHeight == value)
            {
                return;
            }

            _textGridRowHeight = value;

            NotifyPropertyChanged(nameof(TextGridRowHeight));
            
            RefreshProperty("TextGridRowHeight");
        }
    }

    /// <summary>
    /// Row height of the grid group. It is set to Auto by SetExpanderGridRowHeight like the other
    /// twelve chained rows.
    /// </summary>
    public GridLength RevitGridRowHeight
    {
        get => _revitGridRowHeight;
        set
        {
            if (_revitGridRowHeight == value)
            {
                return;
            }

            _revitGridRowHeight = value;

            NotifyPropertyChanged(nameof(RevitGridRowHeight));
            
            RefreshProperty("RevitGridRowHeight");
        }
    }

    /// <summary>
    /// Row height of the filled-region group. It is the only row that SetExpanderGridRowHeight
    /// gives star sizing instead of Auto.
    /// </summary>
    public GridLength FilledRegionGridRowHeight
    {
        get => _filledRegionGridRowHeight;
        set
        {
            if (_filledRegionGridRowHeight == value)
            {
                return;
            }

            _filledRegionGridRowHeight = value;

            NotifyPropertyChanged(nameof(FilledRegionGridRowHeight));
            
            RefreshProperty("FilledRegionGridRowHeight");
        }
    }

    /// <summary>
    /// Should be used on every main expander AfterOpen to make sure that any other
    /// expanders are gathering whitespace, which needs to be gathered, so that the
    /// opened Expander is expanded to its full allotted space.
    /// </summary>
    private void SetExpanderGridRowHeight()
    {
        // A single cached Auto value is passed to every chained setter below.
        GridLength autoHeight = GridLength.Auto;

        // C# evaluates a chained assignment right to left, so FillPatternGridRowHeight is set
        // first and TextGridRowHeight last. Each link passes on the assigned Auto value, not the
        // result of a getter. Thirteen rows end at Auto, and each raises its notifications only if
        // it was not already Auto.
        TextGridRowHeight = 
            RevitGridRowHeight = 
                SpotSlopeDimensionGridRowHeight = 
                    SpotCoordinateDimensionGridRowHeight = 
                        SpotElevationDimensionGridRowHeight = 
                            RadialDimensionGridRowHeight = 
                                DiameterDimensionGridRowHeight = 
                                    LinearDimensionGridRowHeight = 
                                        AngularDimensionGridRowHeight = 
                                            ArrowheadGridRowHeight = 
                                                LinePatternGridRowHeight = 
                                                    LineStyleGridRowHeight = 
                                                        FillPatternGridRowHeight = autoHeight;

        // After this line the filled-region row is the only star-sized one, so it takes the
        // remaining height while the other thirteen size to their content. Adding a new group row
        // requires adding it to the chain above, or it keeps whatever height it had.
        FilledRegionGridRowHeight = GridLengthStart;
    }
    
    #endregion

    #region Expanded Bool Properties
    
    /// <summary>
    /// Backing fields for whether each of the fourteen groups is open. They start false and change
    /// only through their properties.
    /// </summary>
    private bool _isFillPatternExpanded;
    private bool _isLineStyleExpanded;
    private bool _isLinePatternExpanded;
    private bool _isArrowheadExpanded;
    private bool _isAngularDimensionExpanded;
    private bool _isLinearDimensionExpanded;
    private bool _isDiameterDimensionExpanded;
    private bool _isRadialDimensionExpanded;
    private bool _isSpotElevationDimensionExpanded;
    private bool _isSpotCoordinateDimensionExpanded;
    private bool _isSpotSlopeDimensionExpanded;
    private bool _isTextExpanded;
    private bool _isRevitGridExpanded;
    private bool _isFilledRegionExpanded;

    /// <summary>
    /// Open state of the fill-pattern group. ExpandPropertyTypeBasedOnItems sets it to true when
    /// this group has priority. It uses the same guarded notify-then-refresh setter as the row
    /// heights.
    /// </summary>
    public bool IsFillPatternExpanded
    {
        get => _isFillPatternExpanded;
        set
        {
            if (_isFillPatternExpanded == value)
            {
                return;
            }

            _isFillPatternExpanded = value;

            NotifyPropertyChanged(nameof(IsFillPatternExpanded));

            RefreshProperty("IsFillPatternExpanded");
        }
    }

    /// <summary>
    /// Open state of the line-style group. Setting the current value again raises nothing.
    /// </summary>
    public bool IsLineStyleExpanded
    {
        get => _isLineStyleExpanded;
        set
        {
            if (_isLineStyleExpanded == value)
            {
                return;
            }

            _isLineStyleExpanded = value;

            NotifyPropertyChanged(nameof(IsLineStyleExpanded));

            RefreshProperty("IsLineStyleExpanded");
        }
    }

    public bool IsLinePatternExpanded
    {
        get => _isLinePatternExpanded;
        set
        {
            if (_isLinePatternExpanded == value)
            {
                return;
            }

            _isLinePatternExpanded = value;

            NotifyPropertyChanged(nameof(IsLinePatternExpanded));

            RefreshProperty("IsLinePatternExpanded");
        }
    }

    public bool IsArrowheadExpanded
    {
        get => _isArrowheadExpanded;
        set
        {
            if (_isArrowheadExpanded == value)
            {
                return;
            }

            _isArrowheadExpanded = value;

            NotifyPropertyChanged(nameof(IsArrowheadExpanded));

            RefreshProperty("IsArrowheadExpanded");
        }
    }

    /// <summary>
    /// Open state of the angular-dimension group; same guarded setter.
    /// </summary>
    public bool IsAngularDimensionExpanded
    {
        get => _isAngularDimensionExpanded;
        set
        {
            if (_isAngularDimensionExpanded == value)
            {
                return;
            }

            _isAngularDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsAngularDimensionExpanded));

            RefreshProperty("IsAngularDimensionExpanded");
        }
    }

    public bool IsLinearDimensionExpanded
    {
        get => _isLinearDimensionExpanded;
        set
        {
            if (_isLinearDimensionExpanded == value)
            {
                return;
            }

            _isLinearDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsLinearDimensionExpanded));

            RefreshProperty("IsLinearDimensionExpanded");
        }
    }

    public bool IsDiameterDimensionExpanded
    {
        get => _isDiameterDimensionExpanded;
        set
        {
            if (_isDiameterDimensionExpanded == value)
            {
                return;
            }

            _isDiameterDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsDiameterDimensionExpanded));

            RefreshProperty("IsDiameterDimensionExpanded");
        }
    }

    public bool IsRadialDimensionExpanded
    {
        get => _isRadialDimensionExpanded;
        set
        {
            if (_isRadialDimensionExpanded == value)
            {
                return;
            }

            _isRadialDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsRadialDimensionExpanded));

            RefreshProperty("IsRadialDimensionExpanded");
        }
    }

    /// <summary>
    /// Open state of the spot-elevation group; same guarded setter.
    /// </summary>
    public bool IsSpotElevationDimensionExpanded
    {
        get => _isSpotElevationDimensionExpanded;
        set
        {
            if (_isSpotElevationDimensionExpanded == value)
            {
                return;
            }

            _isSpotElevationDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsSpotElevationDimensionExpanded));

            RefreshProperty("IsSpotElevationDimensionExpanded");
        }
    }

    public bool IsSpotCoordinateDimensionExpanded
    {
        get => _isSpotCoordinateDimensionExpanded;
        set
        {
            if (_isSpotCoordinateDimensionExpanded == value)
            {
                return;
            }

            _isSpotCoordinateDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsSpotCoordinateDimensionExpanded));

            RefreshProperty("IsSpotCoordinateDimensionExpanded");
        }
    }

    public bool IsSpotSlopeDimensionExpanded
    {
        get => _isSpotSlopeDimensionExpanded;
        set
        {
            if (_isSpotSlopeDimensionExpanded == value)
            {
                return;
            }

            _isSpotSlopeDimensionExpanded = value;

            NotifyPropertyChanged(nameof(IsSpotSlopeDimensionExpanded));

            RefreshProperty("IsSpotSlopeDimensionExpanded");
        }
    }

    public bool IsTextExpanded
    {
        get => _isTextExpanded;
        set
        {
            if (_isTextExpanded == value)
            {
                return;
            }

            _isTextExpanded = value;

            NotifyPropertyChanged(nameof(IsTextExpanded));

            RefreshProperty("IsTextExpanded");
        }
    }

    /// <summary>
    /// Open state of the grid group. It is the thirteenth candidate that
    /// ExpandPropertyTypeBasedOnItems may open.
    /// </summary>
    public bool IsRevitGridExpanded
    {
        get => _isRevitGridExpanded;
        set
        {
            if (_isRevitGridExpanded == value)
            {
                return;
            }

            _isRevitGridExpanded = value;

            NotifyPropertyChanged(nameof(IsRevitGridExpanded));

            RefreshProperty("IsRevitGridExpanded");
        }
    }

    /// <summary>
    /// Open state of the filled-region group, the last candidate in the expansion order.
    /// </summary>
    public bool IsFilledRegionExpanded
    {
        get => _isFilledRegionExpanded;
        set
        {
            if (_isFilledRegionExpanded == value)
            {
                return;
            }

            _isFilledRegionExpanded = value;

            NotifyPropertyChanged(nameof(IsFilledRegionExpanded));

            RefreshProperty("IsFilledRegionExpanded");
        }
    }
    #endregion

    #region Visibility Properties

    /// <summary>
    /// Backing store for the line-style primary items. The null! only silences the nullable
    /// warning, so the field really is null until assigned, which is why the visibility getters
    /// test for null before calling Any.
    /// </summary>
    private ObservableCollection<IPropertyItem> _lineStylePrimaryPropertyItems = null!;

    /// <summary>
    /// Items shown in the fill-pattern group. It is null until the setter below assigns it.
    /// </summary>
    private ObservableCollection<IPropertyItem> _fillPatternProperties = null!;
    /// <summary>
    /// ObservableCollection does not override Equals, so this guard compares references. A new
    /// instance holding the same items still counts as a change and raises every notification.
    /// </summary>
    public ObservableCollection<IPropertyItem> FillPatternProperties
    {
        get => _fillPatternProperties;
        set
        {
            if (Equals(_fillPatternProperties, value))
            {
                return;
            }
            _fillPatternProperties = value;
            
            // Replacing the collection changes what three derived properties compute, so each one
            // is announced before the collection itself. Items added to or removed from the same
            // instance do not pass through this setter and do not trigger these notifications
            // here.
            NotifyPropertyChanged(nameof(FillPatternExpanderVisible));
            NotifyPropertyChanged(nameof(PropertyItemsOfAllTypes));
            NotifyPropertyChanged(nameof(PropertyItems_AllTypes_UnsyncedCompleteMatch));
            NotifyPropertyChanged(nameof(FillPatternProperties));
        }
    }

    /// <summary>
    /// Backing fields for the other groups' displayed collections. Each is null until assigned, and
    /// its visibility getter treats null as hidden.
    /// </summary>
    private ObservableCollection<IPropertyItem> _linePatternProperties = null!;
    private ObservableCollection<IPropertyItem> _arrowheadProperties = null!;
    private ObservableCollection<IPropertyItem> _angularDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _linearDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _diameterDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _radialDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _spotElevationDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _spotCoordinatesDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _spotSlopesDimensionProperties = null!;
    private ObservableCollection<IPropertyItem> _textProperties = null!;
    private ObservableCollection<IPropertyItem> _revitGridProperties = null!;
    private ObservableCollection<IPropertyItem> _filledRegionProperties = null!;
    
    /// <summary>
    /// Per-group lists of property items, one for each of the fourteen groups. Like the collections
    /// above, each is null until assigned.
    /// </summary>
    private List<IPropertyItem> _fillPatternPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _lineStylePrimaryPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _linePatternPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _arrowheadPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _angularPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _linearPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _diameterPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _radialPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _spotElevationPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _spotCoordinatePropertyItems_AllTypes = null!;
    private List<IPropertyItem> _spotSlopePropertyItems_AllTypes = null!;
    private List<IPropertyItem> _textPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _revitGridPropertyItems_AllTypes = null!;
    private List<IPropertyItem> _filledRegionPropertyItems_AllTypes = null!;

    private ActionRelayCommand? _autoSyncAllMatchingPropertiesCommand;
    private bool _startNewTransactionForChanges;
    private ProjectToCloudSyncDataProvider? _projectToCloudSyncDataProvider;
    /// <summary>
    /// A callback that takes two property items and returns a bool. It is null until assigned.
    /// </summary>
    private Func<IPropertyItem, IPropertyItem, bool>? _primaryItemReplacedCallback;
    private bool _showNonSyncedAsWell;
    /// <summary>
    /// Caption strings for the group headers. They are nullable and start null.
    /// </summary>
    private string? _arrowheadExpanderCaption;
    private string? _angularDimensionExpanderCaption;
    private string? _linearDimensionExpanderCaption;
    private string? _diameterDimensionExpanderCaption;
    private string? _radialDimensionExpanderCaption;
    private string? _spotElevationsExpanderCaption;
    private string? _spotCoordinatesExpanderCaption;
    private string? _spotSlopesExpanderCaption;
    private string? _textExpanderCaption;
    private string? _revitGridExpanderCaption;
    private string? _filledRegionExpanderCaption;

    #region Expander Visibles

    /// <summary>
    /// Unlike the other groups, fill-pattern visibility needs at least one item whose info reports
    /// a non-solid pattern. With ?. an item that has no UniversalPropertyInfo yields null, and null
    /// == false is false, so that item never counts. For example, [solid, no info] gives false,
    /// while [solid, no info, non-solid] gives true.
    /// </summary>
    public bool FillPatternExpanderVisible
    {
        get
        {
            // A collection not yet assigned hides the group instead of making Any throw.
            if (FillPatternProperties is null)
            {
                return false;
            }

            return FillPatternProperties.Any(x => x.UniversalPropertyInfo?.FillPatternIsSolid == false);
        }
    }

    /// <summary>
    /// The line-style group is visible when its primary item collection exists and holds at least
    /// one item. A null or empty collection hides it.
    /// </summary>
    public bool LineStyleExpanderVisible
    {
        get
        {
            if (LineStylePrimaryPropertyItems is null)
            {
                return false;
            }

            return LineStylePrimaryPropertyItems.Any();
        }
    }

    /// <summary>
    /// The same null-or-empty rule applies here and to each remaining group, so a single item is
    /// enough to show the expander.
    /// </summary>
    public bool LinePatternExpanderVisible
    {
        get
        {
            if (LinePatternProperties is null)
            {
                return false;
            }

            return LinePatternProperties.Any();
        }
    }

    public bool ArrowheadExpanderVisibile
    {
        get
        {
            if (ArrowheadProperties is null)
            {
                return false;
            }

            return ArrowheadProperties.Any();
        }
    }

    /// <summary>
    /// The angular-dimension group is visible when its collection is present and non-empty.
    /// </summary>
    public bool AngularExpanderVisible
    {
        get
        {
            if (AngularDimensionProperties is null)
            {
                return false;
            }

            return AngularDimensionProperties.Any();
        }
    }

    public bool LinearExpanderVisible
    {
        get
        {
            if(LinearDimensionProperties is null)
            {
                return false;
            }

            return LinearDimensionProperties.Any();
        }
    }

    public bool DiameterExpanderVisible
    {
        get
        {
            if(DiameterDimensionProperties is null)
            {
                return false;
            }

            return DiameterDimensionProperties.Any();
        }
    }

    public bool RadialExpanderVisible
    {
        get
        {
            if(RadialDimensionProperties is null)
            {
                return false;
            }

            return RadialDimensionProperties.Any();
        }
    }

    /// <summary>
    /// The spot-elevation group is visible when its collection is present and non-empty.
    /// </summary>
    public bool SpotElevationExpanderVisible
    {
        get
        {
            if(SpotElevationDimensionProperties is null)
            {
                return false;
            }

            return SpotElevationDimensionProperties.Any();
        }
    }

    public bool SpotCoordinateExpanderVisible
    {
        get
        {
            if(SpotCoordinatesDimensionProperties is null)
            {
                return false;
            }

            return SpotCoordinatesDimensionProperties.Any();
        }
    }

    public bool SpotSlopeExpanderVisible
    {
        get
        {
            if(SpotSlopesDimensionProperties is null)
            {
                return false;
            }

            return SpotSlopesDimensionProperties.Any();
        }
    }

    public bool TextExpanderVisible
    {
        get
        {
            if(TextProperties is null)
            {
                return false;
            }

            return TextProperties.Any();
        }
    }

    public bool RevitGridExpanderVisible
    {
        get
        {
            if(RevitGridProperties is null)
            {
                return false;
            }

            return RevitGridProperties.Any();
        }
    }

    /// <summary>
    /// The filled-region group is visible when its collection is present and non-empty. It is
    /// checked last when choosing which group to open.
    /// </summary>
    public bool FilledRegionExpanderVisible
    {
        get
        {
            if(FilledRegionProperties is null)
            {
                return false;
            }

            return FilledRegionProperties.Any();
        }
    }

    /// <summary>
    /// Scans the groups in a fixed priority order and opens only the first visible one: it sets
    /// that group's flag, calls its Expand method and stops. Flags of the other groups are not
    /// changed, so a group that was already open stays open. If no group is visible, the call
    /// changes nothing. For example, if all fill patterns are solid, line styles are empty and line
    /// patterns hold two items, the line-pattern group is opened and the rest are skipped.
    /// </summary>
    public void ExpandPropertyTypeBasedOnItems()
    {
        // Fill patterns have the highest priority. Because their visibility depends on non-solid
        // items, a list of only solid patterns falls through to line styles.
        if (FillPatternExpanderVisible)
        {
            // The flag is set before the Expand call, so its open-state notification has already
            // been raised when ExpandFillPattern runs.
            IsFillPatternExpanded = true;
            ExpandFillPattern();

            // Returning here keeps at most one group opened per call.
            return;
        }

        // Line styles come second and are chosen when the primary item collection holds any item.
        if (LineStyleExpanderVisible)
        {
            IsLineStyleExpanded = true;
            ExpandLineStyle();

            return;
        }

        if (LinePatternExpanderVisible)
        {
            IsLinePatternExpanded = true;
            ExpandLinePattern();

            return;
        }

        // Arrowheads are fourth; the visibility property name is used exactly as declared above.
        if (ArrowheadExpanderVisibile)
        {
            IsArrowheadExpanded = true;
            ExpandArrowhead();

            return;
        }

        if (AngularExpanderVisible)
        {
            IsAngularDimensionExpanded = true;
            ExpandAngularDimension();

            return;
        }

        if (LinearExpanderVisible)
        {
            IsLinearDimensionExpanded = true;
            ExpandLinearDimension();

            return;
        }

        if (DiameterExpanderVisible)
        {
            IsDiameterDimensionExpanded = true;
            ExpandDiameterDimension();

            return;
        }

        if (RadialExpanderVisible)
        {
            IsRadialDimensionExpanded = true;
            ExpandRadialDimension();

            return;
        }

        // The three spot-dimension groups follow in the order elevation, coordinate, slope.
        if (SpotElevationExpanderVisible)
        {
            IsSpotElevationDimensionExpanded = true;
            ExpandSpotElevationDimension();

            return;
        }

        if (SpotCoordinateExpanderVisible)
        {
            IsSpotCoordinateDimensionExpanded = true;
            ExpandSpotCoordinateDimension();

            return;
        }

        if (SpotSlopeExpanderVisible)
        {
            IsSpotSlopeDimensionExpanded = true;
            ExpandSpotSlopeDimension();

            return;
        }
        // Text is reached only when every earlier group is hidden.
        if (TextExpanderVisible)
        {
            IsTextExpanded = true;
            ExpandText();

            return;
        }

        if (RevitGridExpanderVisible)
        {
            IsRevitGridExpanded = true;
            ExpandRevitGrid();

            return; 
        }

        // Filled regions are last. No return is needed because nothing follows, and if this group
        // is hidden too, the method ends without opening any group.
        if (FilledRegionExpanderVisible)
        {
            IsFilledRegionExpanded = true;
            ExpandFilledRegion();
        }
    }
    #endregion

    #endregion
}
