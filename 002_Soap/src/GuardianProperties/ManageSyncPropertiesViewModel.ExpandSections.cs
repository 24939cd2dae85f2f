/*
 * Keeps the view model's collapsible sections mutually exclusive and gathers the property items of
 * all of them. Each Expand method gives one section's row the GridLengthStart height, returns the
 * other thirteen section rows to GridLength.Auto, and then clears the other thirteen expanded
 * flags, so afterwards no section but the chosen one is flagged as expanded. The thirteen Expand
 * methods share the row-height and expanded-flag properties of the partial class and differ only
 * in which section they leave out. PropertyItemsOfAllTypes concatenates the item collections of
 * fourteen sections into a new list, and a filtered view on top of it picks the unlinked items
 * that have a match. HandleShowNonSyncedAsWellChanged repopulates the sections, reinstalls the
 * primary-item replacement callback, and then calls RefreshProperty for that setting.
 */
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using DrawingColor = System.Drawing.Color;
using Element = Autodesk.Revit.DB.Element;

namespace Soap.GuardianProperties
{
    public partial class ManageSyncPropertiesViewModel : ViewModelBase
    {

        /// <summary>
        /// Makes the line style row the only one not at GridLength.Auto: it gets GridLengthStart,
        /// the thirteen other section rows get Auto, and the other thirteen expanded flags are
        /// cleared. IsLineStyleExpanded itself is neither read nor written here, so whatever value
        /// it had on entry is kept.
        /// </summary>
        private void ExpandLineStyle()
        {
            // Set on its own line because the chained assignment below lists only the other
            // sections; adding this row to that chain would overwrite GridLengthStart with Auto.
            LineStyleGridRowHeight = GridLengthStart;

            // In a chained assignment the value of each assignment expression is the value
            // assigned, so every property receives GridLength.Auto directly and no getter is read
            // back in between. The assignments run right to left: FilledRegionGridRowHeight is set
            // first and FillPatternGridRowHeight last.
            FillPatternGridRowHeight = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            // All row heights are already final when the first flag is cleared. Each flag is
            // assigned only while it is true, so a flag that is already false never has its setter
            // invoked.
            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Same three steps as ExpandLineStyle with the line pattern row as the chosen one.
        /// LineStyleGridRowHeight moves into the Auto chain, and IsLineStyleExpanded joins the
        /// cleared flags, in the place the line pattern entries held there.
        /// </summary>
        private void ExpandLinePattern()
        {
            // Kept out of the Auto chain below so that the GridLengthStart height survives.
            LinePatternGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            // Thirteen guarded clears, one per other section. The line pattern flag is left as it
            // is.
            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the arrowhead row. For example, if the line style and text flags are both true
        /// on entry, both end up false. An arrowhead flag that was false stays false, because this
        /// method never sets its own section's flag.
        /// </summary>
        private void ExpandArrowhead()
        {
            // Its own row is the single exception to the Auto assignment that follows.
            ArrowheadGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            // The check before each assignment means a section that is already collapsed is left
            // alone, and only sections currently flagged true are switched to false.
            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the angular dimension row. Like the three methods above, it is private. The
        /// section methods from ExpandLinearDimension to the end of the file are public, so code
        /// outside the class can also switch sections through them.
        /// </summary>
        private void ExpandAngularDimension()
        {
            // Every other row becomes Auto. This row alone takes GridLengthStart, whatever height
            // that property supplies.
            AngularDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the linear dimension row and collapses the rest in the same order as the other
        /// methods: its own height first, then the Auto chain, then the flags. Anything reacting to
        /// a flag change therefore sees the final row heights.
        /// </summary>
        public void ExpandLinearDimension()
        {
            // Set before the other rows so that the chosen section's height is in place before any
            // other change in this method.
            LinearDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            // The linear dimension flag is not in this list; every other section flag is.
            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the diameter dimension row. Linear now appears in both the Auto chain and the
        /// cleared flags, and diameter drops out of both.
        /// </summary>
        public void ExpandDiameterDimension()
        {
            // The Auto chain below excludes exactly this row, so no later step overwrites the
            // GridLengthStart value.
            DiameterDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the radial dimension row. Calling it right after ExpandDiameterDimension sets
        /// the diameter row back to Auto and clears the diameter flag if it is true.
        /// </summary>
        public void ExpandRadialDimension()
        {
            // GridLengthStart is read once here. The other rows do not take a value from it.
            RadialDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the spot elevation dimension row. Its structure matches every other Expand
        /// method, so adding a section means changing all of them: a new row in each Auto chain and
        /// a new guarded clear in each flag list.
        /// </summary>
        public void ExpandSpotElevationDimension()
        {
            // Its own row is assigned separately from the chain, as in the other methods.
            SpotElevationDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the spot coordinate dimension row. The row height and flag names here use
        /// SpotCoordinateDimension, while the matching item collection read further down is
        /// SpotCoordinatesDimensionProperties.
        /// </summary>
        public void ExpandSpotCoordinateDimension()
        {
            // Set first; the chain below assigns Auto to the thirteen remaining rows.
            SpotCoordinateDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the spot slope dimension row. The spot elevation and spot coordinate rows both
        /// go back to Auto, and their flags are cleared if they are set.
        /// </summary>
        public void ExpandSpotSlopeDimension()
        {
            // Like the spot coordinate case, the row and flag names use the singular
            // SpotSlopeDimension, while the item collection is SpotSlopesDimensionProperties.
            SpotSlopeDimensionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the text row. Every dimension, pattern, line style, arrowhead, grid and filled
        /// region row is returned to Auto.
        /// </summary>
        public void ExpandText()
        {
            // Its own row is excluded from the chain that follows.
            TextGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = RevitGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }

        /// <summary>
        /// Chooses the Revit grid row, whose height property is RevitGridRowHeight and whose flag
        /// is IsRevitGridExpanded.
        /// </summary>
        public void ExpandRevitGrid()
        {
            // Set before the chain, which now ends with FilledRegionGridRowHeight. That row is
            // therefore the first one assigned Auto.
            RevitGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = FilledRegionGridRowHeight
                = GridLength.Auto;

            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsFilledRegionExpanded) IsFilledRegionExpanded = false;
        }
        /// <summary>
        /// Chooses the filled region row, which is last in the section order. Here
        /// RevitGridRowHeight sits next to GridLength.Auto in the chain, so it is the first row set
        /// to Auto.
        /// </summary>
        public void ExpandFilledRegion()
        {
            // Kept outside the chain, like the chosen row in every other Expand method.
            FilledRegionGridRowHeight = GridLengthStart;

            FillPatternGridRowHeight = LineStyleGridRowHeight
                = LinePatternGridRowHeight
                = ArrowheadGridRowHeight
                = AngularDimensionGridRowHeight
                = LinearDimensionGridRowHeight
                = DiameterDimensionGridRowHeight
                = RadialDimensionGridRowHeight
                = SpotElevationDimensionGridRowHeight
                = SpotCoordinateDimensionGridRowHeight
                = SpotSlopeDimensionGridRowHeight
                = TextGridRowHeight
                = RevitGridRowHeight
                = GridLength.Auto;

            // The filled region flag is the only section flag this method does not touch.
            if (IsFillPatternExpanded) IsFillPatternExpanded = false;
            if (IsLineStyleExpanded) IsLineStyleExpanded = false;
            if (IsLinePatternExpanded) IsLinePatternExpanded = false;
            if (IsArrowheadExpanded) IsArrowheadExpanded = false;
            if (IsAngularDimensionExpanded) IsAngularDimensionExpanded = false;
            if (IsLinearDimensionExpanded) IsLinearDimensionExpanded = false;
            if (IsDiameterDimensionExpanded) IsDiameterDimensionExpanded = false;
            if (IsRadialDimensionExpanded) IsRadialDimensionExpanded = false;
            if (IsSpotElevationDimensionExpanded) IsSpotElevationDimensionExpanded = false;
            if (IsSpotCoordinateDimensionExpanded) IsSpotCoordinateDimensionExpanded = false;
            if (IsSpotSlopeDimensionExpanded) IsSpotSlopeDimensionExpanded = false;
            if (IsTextExpanded) IsTextExpanded = false;
            if (IsRevitGridExpanded) IsRevitGridExpanded = false;
        }

        /// <summary>
        /// Builds a new list on every read, in a fixed section order from fill pattern to filled
        /// region. Two reads therefore give two separate lists, and each one reflects the
        /// collections as they are at the time of that read.
        /// </summary>
        public IEnumerable<IPropertyItem> PropertyItemsOfAllTypes
        {
            get
            {
                // Starts empty. If every section collection is null, the getter returns an empty
                // list rather than null.
                List<IPropertyItem> items = new();

                // Null collections are skipped instead of being passed to AddRange, which would
                // throw ArgumentNullException for them. Items are not de-duplicated, so an item
                // held by two collections appears twice.
                if (FillPatternProperties != null) items.AddRange(FillPatternProperties);
                // For line style, only the primary item collection is included.
                if (LineStylePrimaryPropertyItems != null) items.AddRange(LineStylePrimaryPropertyItems);
                if (LinePatternProperties != null) items.AddRange(LinePatternProperties);
                if (ArrowheadProperties != null) items.AddRange(ArrowheadProperties);
                if (AngularDimensionProperties != null) items.AddRange(AngularDimensionProperties);
                if (LinearDimensionProperties != null) items.AddRange(LinearDimensionProperties);
                if (DiameterDimensionProperties != null) items.AddRange(DiameterDimensionProperties);
                if (RadialDimensionProperties != null) items.AddRange(RadialDimensionProperties);
                if (SpotElevationDimensionProperties != null) items.AddRange(SpotElevationDimensionProperties);
                // Spot coordinate items come from the plural-named
                // SpotCoordinatesDimensionProperties collection.
                if (SpotCoordinatesDimensionProperties != null) items.AddRange(SpotCoordinatesDimensionProperties);
                if (SpotSlopesDimensionProperties != null) items.AddRange(SpotSlopesDimensionProperties);
                if (TextProperties != null) items.AddRange(TextProperties);
                if (RevitGridProperties != null) items.AddRange(RevitGridProperties);
                if (FilledRegionProperties != null) items.AddRange(FilledRegionProperties);

                // Each read of the filtered property below calls this getter once. Its deferred
                // Where then re-walks that same list every time the result is enumerated.
                return items;
            }
        }

        /// <summary>
        /// Items of every section that are identical to a cloud item but not yet linked. Built-in
        /// category items are left out.
        /// </summary>
        public IEnumerable<IPropertyItem> PropertyItems_AllTypes_UnsyncedCompleteMatch
            => PropertyItemsOfAllTypes.Where(x => x.IsLinked == false && x.IsMatchPresent == true && !x.IsBuiltInCategotyItem);

        /// <summary>
        /// Rebuilds the section item collections, reinstalls the callback, and then calls
        /// RefreshProperty with the setting's name. Because the callback is assigned after
        /// PopulateProperties returns, anything PopulateProperties does synchronously still sees
        /// the callback that was held before this call.
        /// </summary>
        private void HandleShowNonSyncedAsWellChanged()
        {
            PopulateProperties();
            // A plain assignment replaces any earlier delegate instead of adding to it, so calling
            // this handler repeatedly leaves exactly one callback. That callback passes the old
            // and new item to RemoveReplacedPrimaryItem in that order.
            PrimaryItemReplacedCallback = (oldItem, newItem) => RemoveReplacedPrimaryItem(oldItem, newItem);
            // nameof yields the string ShowNonSyncedAsWell at compile time, so renaming the
            // property keeps this call in step with it.
            RefreshProperty(nameof(ShowNonSyncedAsWell));
        }
    }
}
