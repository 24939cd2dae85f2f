/*
 * Builds the option lists for drop-down controls, one list per DropDownItemType value. The static
 * PopulateDropDownItems picks a builder through a switch and calls it on a fresh factory instance;
 * the class keeps no state, so that instance only gives access to the instance methods. Each call
 * builds a new list, so callers can change what they get without affecting later calls. Enum-based
 * lists wrap each value with DropDownItem's enum constructor in a fixed order, while the font list
 * is read from the system.
 */
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using Soap.Models;
using Soap.Models.Enums;

namespace Soap.Mapping.ClientModel.Factory
{
    public class ItemCollectionFactory
    {
        /// <summary>
        /// Example: LeaderType reaches GetLeaderType and yields two items, Arc then Line. A type
        /// with no case here returns null rather than an empty list, so callers must handle null.
        /// </summary>
        public static List<DropDownItem> PopulateDropDownItems(DropDownItemType itemType)
        {
            ItemCollectionFactory factory = new ItemCollectionFactory();

            switch (itemType)
            {
                case DropDownItemType.ArrowStyle:
                    return factory.GetArrowStyleItems();
                case DropDownItemType.LeaderType:
                    return factory.GetLeaderType();
                case DropDownItemType.ShowLeaderWhenTextMoves:
                    return factory.GetShowLeaderWhenTextMovesType();
                case DropDownItemType.WitnessLineControl:
                    return factory.GetWitnessLineControlType();
                case DropDownItemType.InteriorTickMarkDisplay:
                    return factory.GetInteriorTickMarkDisplay();
                case DropDownItemType.ReadConventionType:
                    return factory.GetReadConventionType();
                case DropDownItemType.TextBackground:
                    return factory.GetTextBackgroundType();
                case DropDownItemType.AlternateUnits:
                    return factory.GetAlternateUnitsType();
                case DropDownItemType.TextLocation:
                    return factory.GetTextLocationType();
                case DropDownItemType.EqualityWitnessDisplay:
                    return factory.GetEqualityWitnessDisplayType();
                case DropDownItemType.Fonts:
                    return factory.GetFontCollection();
                case DropDownItemType.SymbolLocation:
                    return factory.GetSymbolLocationType();
                case DropDownItemType.DimensionString:
                    return factory.GetDimensionStrings();
                case DropDownItemType.ElevationBase:
                    return factory.GetBaseType();
                case DropDownItemType.TextOrientation:
                    return factory.GetTextOrientationType();
                case DropDownItemType.SpotTextLocation:
                    return factory.GetSpotTextLocationType();
                case DropDownItemType.PrefixSuffix:
                    return factory.GetPrefixSuffixType();
                case DropDownItemType.CoordinateBase:
                    return factory.GetCoordinateBaseType();
                // TopBottomValue is served by GetTopValueType, whose list holds None, NorthSouth
                // and EastWest.
                case DropDownItemType.TopBottomValue:
                    return factory.GetTopValueType();
                case DropDownItemType.SlopDirection:
                    return factory.GetSlopDirectionType();
                case DropDownItemType.CenterSegment:
                    return factory.GetCenterSegmentType();
                case DropDownItemType.NonPlanViewSymbol:
                    return factory.GetNonPlanViewSymbolType();
                // Level elevations use the same ElevationBaseType enum as ElevationBase but get a
                // shorter list without Relative.
                case DropDownItemType.LevelElevationBase:
                    return factory.GetLeveElevationBaseType();
                case DropDownItemType.ExportTypeToIfcOption:
                    return factory.GetExportTypeToIfcOption();
                case DropDownItemType.BrokenSectionDisplayStyle:
                    return factory.GetBrokenSectionDisplayStyleType();
                case DropDownItemType.ViewportShowTitleOption:
                    return factory.GetViewportShowTitleOption();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lists every font family that InstalledFontCollection reports at call time. Each item
        /// carries the family name in DisplayValue and 0 in ItemValue, so items differ only by
        /// name, and sorting uses the default string comparer.
        /// </summary>
        private List<DropDownItem> GetFontCollection()
        {
            InstalledFontCollection installedFonts = new InstalledFontCollection();
            return installedFonts.Families.Select(x => new DropDownItem() { DisplayValue = x.Name, ItemValue = 0 }).OrderBy(s => s.DisplayValue).ToList();
        }

        /// <summary>
        /// Three IFC export choices, Default first, then Yes and No.
        /// </summary>
        private List<DropDownItem> GetExportTypeToIfcOption()
        {
            return new List<DropDownItem>()
            {
                new(ExportTypeToIfcOption.Default),
                new(ExportTypeToIfcOption.Yes),
                new(ExportTypeToIfcOption.No),
            };
        }

        /// <summary>
        /// Eight arrow styles from Diagonal to Loop, kept in the order written here rather than
        /// sorted.
        /// </summary>
        private List<DropDownItem> GetArrowStyleItems()
        {
            return new List<DropDownItem>()
            {
              new (ArrowStyleType.Diagonal),
              new (ArrowStyleType.Arrow),
              new  (ArrowStyleType.HeavyEndTickMark),
              new  (ArrowStyleType.Dot),
              new  (ArrowStyleType.ElevationTarget),
              new  (ArrowStyleType.DatumTriangle),
              new  (ArrowStyleType.Box),
              new  (ArrowStyleType.Loop),
            };
        }

        /// <summary>
        /// Two leader shapes, Arc then Line.
        /// </summary>
        private List<DropDownItem> GetLeaderType()
        {
            return new List<DropDownItem>()
            {
              new (DimensionLeaderType.Arc),
              new  (DimensionLeaderType.Line)
            };
        }

        /// <summary>
        /// Two witness line modes, GapToElement first, then FixedToDimensionLine.
        /// </summary>
        private List<DropDownItem> GetWitnessLineControlType()
        {
            return new List<DropDownItem>()
            {
              new(WitnessLineControlType.GapToElement),
              new  (WitnessLineControlType.FixedToDimensionLine),
            };
        }

        /// <summary>
        /// Two tick mark modes, Dynamic before AlwaysShow.
        /// </summary>
        private List<DropDownItem> GetInteriorTickMarkDisplay()
        {
            return new List<DropDownItem>()
            {
              new(InteriorTickMarkDisplayType.Dynamic),
              new  (InteriorTickMarkDisplayType.AlwaysShow),
            };
        }

        /// <summary>
        /// Two conditions for showing the leader, AwayFromOrigin before BeyondWitnessLines.
        /// </summary>
        private List<DropDownItem> GetShowLeaderWhenTextMovesType()
        {
            return new List<DropDownItem>()
            {
              new(ShowLeaderWhenTextMovesType.AwayFromOrigin),
              new  (ShowLeaderWhenTextMovesType.BeyondWitnessLines),
            };
        }

        /// <summary>
        /// Five reading conventions, Horizontal first and the four up/left/right combinations after
        /// it. This is a different enum from TextOrientationType, though both have a Horizontal
        /// value.
        /// </summary>
        private List<DropDownItem> GetReadConventionType()
        {
            return new List<DropDownItem>()
            {
              new(ReadConventionType.Horizontal),
              new  (ReadConventionType.UpThenLeft),
              new  (ReadConventionType.UpThenRight),
              new  (ReadConventionType.LeftThenUp),
              new  (ReadConventionType.RightThenUp),
            };
        }

        /// <summary>
        /// Two background modes, Opaque before Transparent.
        /// </summary>
        private List<DropDownItem> GetTextBackgroundType()
        {
            return new List<DropDownItem>()
            {
              new(TextBackgroundType.Opaque),
              new(TextBackgroundType.Transparent),
            };
        }

        /// <summary>
        /// Three placements for alternate units, with None first so the list opens on the option
        /// that adds nothing.
        /// </summary>
        private List<DropDownItem> GetAlternateUnitsType()
        {
            return new List<DropDownItem>()
            {
              new(AlternateUnitsType.None),
              new(AlternateUnitsType.Right),
              new  (AlternateUnitsType.Below),
            };
        }

        /// <summary>
        /// Two text positions, Inline before Above.
        /// </summary>
        private List<DropDownItem> GetTextLocationType()
        {
            return new List<DropDownItem>()
            {
              new(TextLocationType.Inline),
              new(TextLocationType.Above),
            };
        }

        /// <summary>
        /// Three equality witness displays, ending with Hide.
        /// </summary>
        private List<DropDownItem> GetEqualityWitnessDisplayType()
        {
            return new List<DropDownItem>()
            {
              new(EqualityWitnessDisplayType.TickAndLine),
              new  (EqualityWitnessDisplayType.TickOnly),
              new(EqualityWitnessDisplayType.Hide),
            };
        }

        /// <summary>
        /// Public, unlike the other builders, so it can also be called on an instance directly. It
        /// returns None, BeforeValue and AfterValue.
        /// </summary>
        public List<DropDownItem> GetSymbolLocationType()
        {
            return new List<DropDownItem>()
            {
                new(SymbolLocation.None),
                new(SymbolLocation.BeforeValue),
                new(SymbolLocation.AfterValue),
            };
        }

        /// <summary>
        /// Three dimension string kinds, Continuous, Baseline and Ordinate.
        /// </summary>
        private List<DropDownItem> GetDimensionStrings()
        {
            return new List<DropDownItem>()
            {
              new(DimensionStringType.Continuous),
              new(DimensionStringType.Baseline),
              new(DimensionStringType.Ordinate),
            };
        }

        /// <summary>
        /// Three elevation bases including Relative. GetLeveElevationBaseType reuses this enum and
        /// leaves Relative out.
        /// </summary>
        private List<DropDownItem> GetBaseType()
        {
            return new List<DropDownItem>()
            {
              new(ElevationBaseType.ProjectBasePoint),
              new  (ElevationBaseType.SurveyPoint),
              new(ElevationBaseType.Relative),
            };
        }

        /// <summary>
        /// Two text orientations, Horizontal and Vertical.
        /// </summary>
        private List<DropDownItem> GetTextOrientationType()
        {
            return new List<DropDownItem>()
            {
              new(TextOrientationType.Horizontal),
              new(TextOrientationType.Vertical),
            };
        }

        /// <summary>
        /// Three spot text positions relative to the leader: above, below and inline.
        /// </summary>
        private List<DropDownItem> GetSpotTextLocationType()
        {
            return new List<DropDownItem>()
            {
              new(SpotTextLocationType.AboveLeader),
              new(SpotTextLocationType.BelowLeader),
              new(SpotTextLocationType.InlineWithLeader),
            };
        }

        /// <summary>
        /// Two choices, Prefix and Suffix.
        /// </summary>
        private List<DropDownItem> GetPrefixSuffixType()
        {
            return new List<DropDownItem>()
            {
              new(PrefixSuffixType.Prefix),
              new(PrefixSuffixType.Suffix),
            };
        }

        /// <summary>
        /// Three coordinate bases, with InternalOrigin between ProjectBasePoint and SurveyPoint.
        /// The elevation lists use a different enum and offer no internal origin.
        /// </summary>
        private List<DropDownItem> GetCoordinateBaseType()
        {
            return new List<DropDownItem>()
            {
              new(CoordinateBaseType.ProjectBasePoint),
              new  (CoordinateBaseType.InternalOrigin),
              new(CoordinateBaseType.SurveyPoint),
            };
        }

        /// <summary>
        /// Three values for the top and bottom display, starting with None.
        /// </summary>
        private List<DropDownItem> GetTopValueType()
        {
            return new List<DropDownItem>()
            {
              new(TopBottomValueType.None),
              new  (TopBottomValueType.NorthSouth),
              new(TopBottomValueType.EastWest),
            };
        }

        /// <summary>
        /// Two slope directions, Up and Down.
        /// </summary>
        private List<DropDownItem> GetSlopDirectionType()
        {
            return new List<DropDownItem>()
            {
              new(SlopDirectionType.Up),
              new(SlopDirectionType.Down),
            };
        }

        /// <summary>
        /// Three center segment styles, with None placed between Continuous and Custom rather than
        /// first.
        /// </summary>
        private List<DropDownItem> GetCenterSegmentType()
        {
            return new List<DropDownItem>()
            {
              new(CenterSegmentType.Continuous),
              new  (CenterSegmentType.None),
              new(CenterSegmentType.Custom),
            };
        }

        /// <summary>
        /// Four symbol placements. None is placed last here, unlike the lists above where it comes
        /// first.
        /// </summary>
        private List<DropDownItem> GetNonPlanViewSymbolType()
        {
            return new List<DropDownItem>()
            {
              new(NonPlanViewSymbolType.Top),
              new  (NonPlanViewSymbolType.Bottom),
              new  (NonPlanViewSymbolType.Both),
              new(NonPlanViewSymbolType.None),
            };
        }

        /// <summary>
        /// Holds the first two entries of GetBaseType's list, ProjectBasePoint and SurveyPoint, in
        /// the same order.
        /// </summary>
        private List<DropDownItem> GetLeveElevationBaseType()
        {
            return new List<DropDownItem>()
            {
              new(ElevationBaseType.ProjectBasePoint),
              new(ElevationBaseType.SurveyPoint),
            };
        }

        /// <summary>
        /// Two display styles for broken sections, Gapped before Continuous.
        /// </summary>
        private List<DropDownItem> GetBrokenSectionDisplayStyleType()
        {
            return new List<DropDownItem>()
            {
              new(BrokenSectionDisplayStyleType.Gapped),
              new(BrokenSectionDisplayStyleType.Continuous),
            };
        }

        /// <summary>
        /// Three title options, with WhenMultipleViewports first, then Yes and No.
        /// </summary>
        private List<DropDownItem> GetViewportShowTitleOption()
        {
            return new List<DropDownItem>()
            {
              new(ViewportShowTitleOption.WhenMultipleViewports),
              new(ViewportShowTitleOption.Yes),
              new(ViewportShowTitleOption.No),
            };
        }
    }
}
