using System;
using Autodesk.Revit.DB;
using Soap.ClientModel.SpecialParameters;
using Soap.Models;

namespace Soap.Utils
{
    /// <summary>
    /// A Guardian parameter's number as text and back, in the units its Revit document shows it
    /// with (the Revit value itself is kept in internal units).
    /// </summary>
    public static partial class SoapCommonUtils
    {
        private static ForgeTypeId GetSpecTypeId(GuardianParameter parameter)
        {
            // A parameter without a spec holds a plain number.
            var specTypeIdString = parameter?.SpecUnitTypeObject?.ToString() ?? parameter?.SpecTypeIdString;
            return string.IsNullOrWhiteSpace(specTypeIdString) ? SpecTypeId.Number : new ForgeTypeId(specTypeIdString);
        }

        /// <summary>
        /// The document's format options for the parameter's spec, with the parameter's own unit
        /// (UnitTypeIdString) in place of the document's when it has one.
        /// </summary>
        public static FormatOptions GetFormatOption(this GuardianParameter parameter)
        {
            var units = (parameter?.RevitDocument as Document)?.GetUnits() ?? new Units();
            var formatOptions = units.GetFormatOptions(GetSpecTypeId(parameter));
            if (!string.IsNullOrWhiteSpace(parameter?.UnitTypeIdString))
            {
                formatOptions.SetUnitTypeId(new ForgeTypeId(parameter.UnitTypeIdString));
            }
            return formatOptions;
        }

        private static Units GetUnitsFor(ForgeTypeId specTypeId, FormatOptions formatOptions)
        {
            // A Units of its own, so the document's settings stay as they are.
            var units = new Units();
            units.SetFormatOptions(specTypeId, formatOptions);
            return units;
        }

        /// <summary>
        /// The value (in internal units) as the units show it for the spec. A calculated parameter
        /// can't be edited, so it is always formatted for display; with withUnitSymbol the unit's
        /// symbol follows the number.
        /// </summary>
        public static string RevitConvertUnitToString(Units units, ForgeTypeId specTypeId, double value, bool forEditing, bool isCalculatedParameter = false, bool withUnitSymbol = false)
        {
            var text = UnitFormatUtils.Format(units, specTypeId, value, forEditing && !isCalculatedParameter);
            if (withUnitSymbol)
            {
                var formatOptions = units.GetFormatOptions(specTypeId);
                var symbolTypeId = formatOptions.GetSymbolTypeId();
                var symbol = !string.IsNullOrEmpty(symbolTypeId?.TypeId)
                    ? LabelUtils.GetLabelForSymbol(symbolTypeId)
                    : formatOptions.GetUnitTypeId() == null ? null : LabelUtils.GetLabelForUnit(formatOptions.GetUnitTypeId());
                if (!string.IsNullOrEmpty(symbol))
                {
                    text = $"{text} {symbol}";
                }
            }
            return text;
        }

        /// <summary>
        /// The parameter's number as text. For a format option's caption (forFormatOptionCaption)
        /// the options come from its FormatOptionDetails, and with useSampleValue the preview's
        /// sample number is shown instead of the parameter's own; null when there is no number.
        /// </summary>
        public static string ConvertUnitToString(this GuardianParameter parameter, bool forFormatOptionCaption = false, bool useSampleValue = false, bool withUnitSymbol = false)
        {
            if (parameter == null)
            {
                return null;
            }

            var specTypeId = GetSpecTypeId(parameter);
            FormatOptions formatOptions;
            double? value = parameter.DoubleValue;
            if (forFormatOptionCaption && parameter.FormatOptionDetails != null)
            {
                var optionsAndSample = FormatOptionAdapter.GetFormatoptionForUnitConvertion(parameter);
                formatOptions = optionsAndSample.Item1;
                if (useSampleValue)
                {
                    // The sample is a number in the shown unit.
                    value = UnitUtils.ConvertToInternalUnits(optionsAndSample.Item2, formatOptions.GetUnitTypeId());
                }
            }
            else
            {
                formatOptions = parameter.GetFormatOption();
            }

            if (value == null)
            {
                return null;
            }

            return RevitConvertUnitToString(GetUnitsFor(specTypeId, formatOptions), specTypeId, value.Value, false, false, withUnitSymbol);
        }

        /// <summary>
        /// Reads the text typed for the parameter (ValueAsString) in its units and stores the
        /// number: in LongValue for an integer parameter, else in DoubleValue (internal units).
        /// False, with nothing stored, when the text is not a number; outside silentMode the
        /// failure is logged.
        /// </summary>
        public static bool ConvertUnitFromString(this GuardianParameter parameter, bool silentMode = true)
        {
            var text = parameter?.ValueAsString;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            var specTypeId = GetSpecTypeId(parameter);
            if (!UnitFormatUtils.TryParse(GetUnitsFor(specTypeId, parameter.GetFormatOption()), specTypeId, text, out double value))
            {
                if (!silentMode)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"ConvertUnitFromString: '{text}' is not a valid value for {specTypeId.TypeId}");
                }
                return false;
            }

            if (parameter.ParameterStorageTypeEnum == Soap.Models.Enums.ParameterStorageType.Integer)
            {
                parameter.LongValue = (long)Math.Round(value);
            }
            else
            {
                parameter.DoubleValue = value;
            }
            return true;
        }
    }
}
