// Stands in for Revit's API (RevitAPI.dll): units, format options, spec/unit/group type ids and labels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class SpecTypeId
    {
        private static ForgeTypeId Spec(string name) => new ForgeTypeId("autodesk.spec.aec:" + name + "-2.0.0");

        public static ForgeTypeId Angle { get; } = Spec("angle");
        public static ForgeTypeId Length { get; } = Spec("length");
        public static ForgeTypeId Number { get; } = Spec("number");
        public static ForgeTypeId SheetLength { get; } = Spec("sheetLength");
        public static ForgeTypeId ReinforcementCover { get; } = Spec("reinforcementCover");

        public static class Boolean { public static ForgeTypeId YesNo { get; } = new ForgeTypeId("autodesk.spec:spec.bool-1.0.0"); }
        public static class Int { public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:spec.int64-2.0.0"); }
        public static class String { public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string-2.0.0"); }
    }

    public static class UnitTypeId
    {
        private static ForgeTypeId Unit(string name) => new ForgeTypeId("autodesk.unit.unit:" + name + "-1.0.1");

        public static ForgeTypeId Centimeters { get; } = Unit("centimeters");
        public static ForgeTypeId Decimeters { get; } = Unit("decimeters");
        public static ForgeTypeId Degrees { get; } = Unit("degrees");
        public static ForgeTypeId DegreesMinutes { get; } = Unit("degreesMinutes");
        public static ForgeTypeId Feet { get; } = Unit("feet");
        public static ForgeTypeId FeetFractionalInches { get; } = Unit("feetFractionalInches");
        public static ForgeTypeId FractionalInches { get; } = Unit("fractionalInches");
        public static ForgeTypeId Gradians { get; } = Unit("gradians");
        public static ForgeTypeId Inches { get; } = Unit("inches");
        public static ForgeTypeId Meters { get; } = Unit("meters");
        public static ForgeTypeId MetersCentimeters { get; } = Unit("metersCentimeters");
        public static ForgeTypeId Millimeters { get; } = Unit("millimeters");
        public static ForgeTypeId OneToRatio { get; } = Unit("oneToRatio");
        public static ForgeTypeId PerMille { get; } = Unit("perMille");
        public static ForgeTypeId Percentage { get; } = Unit("percentage");
        public static ForgeTypeId Radians { get; } = Unit("radians");
        public static ForgeTypeId RatioTo1 { get; } = Unit("ratioTo1");
        public static ForgeTypeId RatioTo10 { get; } = Unit("ratioTo10");
        public static ForgeTypeId RatioTo12 { get; } = Unit("ratioTo12");
        public static ForgeTypeId RiseDividedBy1000Millimeters { get; } = Unit("riseDividedBy1000Millimeters");
        public static ForgeTypeId RiseDividedBy10Feet { get; } = Unit("riseDividedBy10Feet");
        public static ForgeTypeId RiseDividedBy120Inches { get; } = Unit("riseDividedBy120Inches");
        public static ForgeTypeId RiseDividedBy12Inches { get; } = Unit("riseDividedBy12Inches");
        public static ForgeTypeId RiseDividedBy1Foot { get; } = Unit("riseDividedBy1Foot");
        public static ForgeTypeId SlopeDegrees { get; } = Unit("slopeDegrees");
        public static ForgeTypeId UsSurveyFeet { get; } = Unit("usSurveyFeet");
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId StructuralSectionGeometry { get; } = new ForgeTypeId("autodesk.parameter.group:structuralSectionGeometry-1.0.0");
    }

    public static class UnitUtils
    {
        // Internal units are feet and radians: the factor that turns one unit into internal units.
        private static readonly Dictionary<string, double> toInternal = new Dictionary<string, double>
        {
            { UnitTypeId.Feet.TypeId, 1d }, { UnitTypeId.Inches.TypeId, 1d / 12 }, { UnitTypeId.Millimeters.TypeId, 1d / 304.8 },
            { UnitTypeId.Centimeters.TypeId, 1d / 30.48 }, { UnitTypeId.Decimeters.TypeId, 1d / 3.048 }, { UnitTypeId.Meters.TypeId, 1d / 0.3048 },
            { UnitTypeId.Degrees.TypeId, Math.PI / 180 }, { UnitTypeId.Radians.TypeId, 1d },
            { UnitTypeId.FractionalInches.TypeId, 1d / 12 }, { UnitTypeId.MetersCentimeters.TypeId, 1d / 0.3048 },
            { UnitTypeId.DegreesMinutes.TypeId, Math.PI / 180 }, { UnitTypeId.Gradians.TypeId, Math.PI / 200 },
            { UnitTypeId.Percentage.TypeId, 1d / 100 }, { UnitTypeId.PerMille.TypeId, 1d / 1000 },
        };

        private static double Factor(ForgeTypeId unitTypeId) => toInternal.TryGetValue(unitTypeId.TypeId, out var f) ? f : 1d;

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value * Factor(unitTypeId);
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) => value / Factor(unitTypeId);
        public static bool IsMeasurableSpec(ForgeTypeId specTypeId) => specTypeId.TypeId.StartsWith("autodesk.spec.aec:");
        public static bool IsUnit(ForgeTypeId unitTypeId) => unitTypeId.TypeId.StartsWith("autodesk.unit.unit:");
        public static ForgeTypeId GetDiscipline(ForgeTypeId specTypeId) => new ForgeTypeId("autodesk.spec.discipline:common-1.0.0");

        public static IList<ForgeTypeId> GetValidUnits(ForgeTypeId specTypeId)
        {
            if (specTypeId.NameEquals(SpecTypeId.Angle)) return new List<ForgeTypeId> { UnitTypeId.Degrees, UnitTypeId.DegreesMinutes, UnitTypeId.Radians, UnitTypeId.Gradians };
            if (specTypeId.NameEquals(SpecTypeId.Length) || specTypeId.NameEquals(SpecTypeId.SheetLength) || specTypeId.NameEquals(SpecTypeId.ReinforcementCover))
                return new List<ForgeTypeId> { UnitTypeId.Feet, UnitTypeId.FeetFractionalInches, UnitTypeId.Inches, UnitTypeId.FractionalInches, UnitTypeId.Meters, UnitTypeId.Decimeters, UnitTypeId.Centimeters, UnitTypeId.Millimeters, UnitTypeId.MetersCentimeters, UnitTypeId.UsSurveyFeet };
            if (specTypeId.NameEquals(SpecTypeId.Number)) return new List<ForgeTypeId> { UnitTypeId.Percentage, UnitTypeId.PerMille };
            return new List<ForgeTypeId>();
        }
    }

    public static class LabelUtils
    {
        private static string Last(ForgeTypeId id) => id?.TypeId.Split(':').Last().Split('-')[0] ?? string.Empty;

        public static string GetLabelFor(BuiltInParameter parameterId) => parameterId.ToString();
        public static string GetLabelFor(BuiltInCategory categoryId) => categoryId.ToString();
        public static string GetLabelForGroup(ForgeTypeId groupTypeId) => Last(groupTypeId);
        public static string GetLabelForSpec(ForgeTypeId specTypeId) => Last(specTypeId);
        public static string GetLabelForDiscipline(ForgeTypeId disciplineTypeId) => Last(disciplineTypeId);
        public static string GetLabelForUnit(ForgeTypeId unitTypeId) => Last(unitTypeId);
        public static string GetLabelForSymbol(ForgeTypeId symbolTypeId) => Last(symbolTypeId);
    }

    public static class ParameterUtils
    {
        /// <summary>Revit's built-in parameter groups (a plain selection of them), structural section geometry among them.</summary>
        public static IList<ForgeTypeId> GetAllBuiltInGroups() =>
            new[] { "analysisResults", "analyticalModel", "constraints", "construction", "data", "electrical", "electricalEngineering", "energyAnalysis",
                    "fireProtection", "general", "geometry", "graphics", "identityData", "ifcParameters", "lifeSafety", "materials", "mechanical",
                    "phasing", "plumbing", "structural", "structuralAnalysis", "structuralSectionGeometry", "text", "title", "visibility" }
                .Select(g => new ForgeTypeId("autodesk.parameter.group:" + g + "-1.0.0")).ToList();
    }

    public class FormatOptions
    {
        private ForgeTypeId unitTypeId = new ForgeTypeId();
        private ForgeTypeId symbolTypeId = new ForgeTypeId();

        public FormatOptions() { UseDefault = true; }
        public FormatOptions(ForgeTypeId unitTypeId) { this.unitTypeId = unitTypeId; }
        public FormatOptions(FormatOptions other)
        {
            unitTypeId = other.unitTypeId; symbolTypeId = other.symbolTypeId; Accuracy = other.Accuracy; UseDefault = other.UseDefault;
            SuppressTrailingZeros = other.SuppressTrailingZeros; SuppressLeadingZeros = other.SuppressLeadingZeros; UsePlusPrefix = other.UsePlusPrefix;
            UseDigitGrouping = other.UseDigitGrouping; SuppressSpaces = other.SuppressSpaces; RoundingMethod = other.RoundingMethod;
        }

        public bool UseDefault { get; set; }
        public double Accuracy { get; set; } = 0.01;
        public bool SuppressTrailingZeros { get; set; }
        public bool SuppressLeadingZeros { get; set; }
        public bool UsePlusPrefix { get; set; }
        public bool UseDigitGrouping { get; set; }
        public bool SuppressSpaces { get; set; }
        public RoundingMethod RoundingMethod { get; set; }

        public ForgeTypeId GetUnitTypeId() => unitTypeId;
        public void SetUnitTypeId(ForgeTypeId unitTypeId) => this.unitTypeId = unitTypeId;
        public ForgeTypeId GetSymbolTypeId() => symbolTypeId;
        public void SetSymbolTypeId(ForgeTypeId symbolTypeId) => this.symbolTypeId = symbolTypeId;

        public bool CanSuppressTrailingZeros() => true;
        public bool CanSuppressLeadingZeros() => true;
        public bool CanUsePlusPrefix() => true;
        public bool CanSuppressSpaces() => true;
        public bool CanHaveSymbol() => true;
        public bool IsValidSymbol(ForgeTypeId symbolTypeId) => true;
        public bool IsValidAccuracy(double accuracy) => accuracy > 0;

        public static IList<ForgeTypeId> GetValidSymbols(ForgeTypeId unitTypeId) => new List<ForgeTypeId> { new ForgeTypeId() };
    }

    public class Units
    {
        private readonly Dictionary<string, FormatOptions> formats = new Dictionary<string, FormatOptions>();

        public Units() : this(UnitSystem.Imperial) { }
        public Units(UnitSystem unitSystem) { }

        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) =>
            formats.TryGetValue(specTypeId.TypeId, out var f) ? new FormatOptions(f) : new FormatOptions(UnitUtils.GetValidUnits(specTypeId).FirstOrDefault() ?? new ForgeTypeId());

        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) => formats[specTypeId.TypeId] = new FormatOptions(options);
    }
}

namespace Autodesk.Revit.DB
{
    public static class UnitFormatUtils
    {
        /// <summary>Formats a value in internal units as the units' format options for the spec show it.</summary>
        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing)
        {
            var options = units.GetFormatOptions(specTypeId);
            var shown = UnitUtils.ConvertFromInternalUnits(value, options.GetUnitTypeId());
            var accuracy = options.Accuracy > 0 ? options.Accuracy : 0.01;
            return (Math.Round(shown / accuracy) * accuracy).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a number shown in the units' format for the spec back into internal units.</summary>
        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value)
        {
            value = 0;
            if (!double.TryParse(stringToParse?.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var shown)) return false;
            value = UnitUtils.ConvertToInternalUnits(shown, units.GetFormatOptions(specTypeId).GetUnitTypeId());
            return true;
        }
    }
}
