/*
 * Converts number-format settings between Revit's FormatOptions and the plugin's FormatOptionInfo
 * model, and supplies the dropdown data and preview values a format-option editor needs.
 * PrepareGuardianFormatOptionInfoFromRevit and UpdateFormatOptionInfo fill a FormatOptionInfo and
 * decide which of its nine Enable flags are on. PrepareFormatOptionFromGuardianParameter and
 * GetFormatoptionForUnitConvertion go the other way and build a Revit FormatOptions from the
 * stored info. The IsValid* predicates group unit ids into decimal, feet-and-inches,
 * fractional-inch and metre-centimetre families; GetRoundings, UpdateFormatOptions and GetUnits
 * all branch on these families. The only shared state is the three read-only resource strings;
 * every other method works on the objects passed to it.
 */
using Autodesk.Revit.DB;
using Soap.CloudProperties.DynamicParameters;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.ClientModel.SpecialParameters
{
    public partial class FormatOptionAdapter
    {
        /// <summary>
        /// Sentinel stored in SymbolTypeIdString to mean "no symbol". Code that reads the info back
        /// compares against it before building a symbol ForgeTypeId from the string.
        /// </summary>
        private static readonly string NoneString = Resources.FormatOptionView_None;
        /// <summary>
        /// Format string whose {0} is filled with an increment label such as "10" or "1/8\"" when
        /// the rounding dropdowns are built.
        /// </summary>
        private static readonly string toTheNearest = Resources.FormatOptionView_Roundings_ToTheNearest;
        private static readonly string decimalPlace = Resources.FormatOptionView_Roundings_DecimalPlaces;
        #region [Format Option Caption methods]

        /// <summary>
        /// Builds the display caption for a parameter's format option and appends " (Default)" when
        /// the option follows the project default. It returns null when the parameter or its
        /// FormatOptionDetails is null. It also writes missing spec and unit values back onto the
        /// parameter, so calling it changes the parameter's state.
        /// </summary>
        public static string GetFormatOptionCaption(GuardianParameter guardianParameter)
        {
            if (guardianParameter?.FormatOptionDetails == null)
            {
                return null;
            }

            var formatOptionInfo = guardianParameter.FormatOptionDetails;
            // Spec and storage unit are filled from the format info only when they are null, so
            // values already on the parameter win over the stored details.
            if (guardianParameter.SpecUnitTypeObject == null)
            {
                guardianParameter.SpecUnitTypeObject = formatOptionInfo.SpecTypeIdStringValue;
            }
            if (guardianParameter.UnitObject_Storage == null)
            {
                guardianParameter.UnitObject_Storage = formatOptionInfo?.UnitTypeIdString;
            }
            var caption = SoapCommonUtils.ConvertUnitToString(guardianParameter, true, true, false);

            // UseDefault is read with .Value, so it must hold a value whenever FormatOptionDetails
            // is present.
            if (formatOptionInfo.UseDefault.Value)
            {
                caption = string.Format("{0} (Default)", caption);
            }

            return caption;
        }

        // Adapator for format option
        //
        // Converting Revit Format Option to Guardian Format Option
        // which is used for TreeView format Option
        public static FormatOptionInfo PrepareGuardianFormatOptionInfoFromRevit(GuardianParameter guardianParameter, FormatOptions revitFormatOption)
        {
            // Stays null for any SpecialParameterType other than the two handled cases, in which
            // case the method returns null and changes nothing.
            FormatOptionInfo? formatOption = null;

            // Get the current parameter's Format Option
            switch (guardianParameter.SpecialParameterType)
            {
                case SpecialParameterType.FormatOption:
                    formatOption = guardianParameter.FormatOptionDetails;
                    break;
                case SpecialParameterType.DimensionEqualityFormula:
                    // If no equality formula is selected yet, the first one becomes the current
                    // selection. This writes to the parameter, and a later caller sees that
                    // selection.
                    if (guardianParameter?.CurrentSelectedEqualityFormula == null)
                    {
                        guardianParameter.CurrentSelectedEqualityFormula = guardianParameter.DimensionEqualityFormulaDetails?.FirstOrDefault();
                    }
                    formatOption = guardianParameter?.CurrentSelectedEqualityFormula?.FormatOptionDetails;
                    break;
            }

            if (formatOption != null)
            {
                // Revit's UseDefault decides the result. With it on, the values come from the
                // project or synthesized units and every control is disabled. With it off, the
                // values come straight from revitFormatOption and the controls are enabled
                // according to what that option supports.
                if (revitFormatOption.UseDefault)
                {
                    // A document gives its own project units. Without one, GetUnits builds
                    // Imperial units from formatOption itself, and it returns null only if the
                    // info has no spec id, leaving the existing values untouched.
                    var units = GetUnits(guardianParameter?.RevitDocument, formatOption);
                    if (units != null)
                    {
                        ForgeTypeId formatOptionSpecType = new ForgeTypeId(formatOption.SpecTypeIdStringValue);
                        FormatOptions formatOptions = units.GetFormatOptions(formatOptionSpecType);
                        SetFormatOptionInfo(formatOption, formatOptions);
                    }

                    // All nine Enable flags are cleared together so the editor shows the default
                    // settings read-only.
                    formatOption.EnableUnit = false;
                    formatOption.EnableRounding = false;
                    formatOption.EnableRoundingIncrement = false;
                    formatOption.EnableSymbol = false;
                    formatOption.EnableSuppressTrailingZero = false;
                    formatOption.EnableSuppressLeadingZero = false;
                    formatOption.EnableUsePlusPrefix = false;
                    formatOption.EnableSuppressSpace = false;
                    formatOption.EnableUseDigitGrouping = false;
                }
                else
                {
                    SetFormatOptionInfo(formatOption, revitFormatOption);

                    formatOption.EnableUnit = true;
                    // The rounding-increment control is never enabled on this path.
                    formatOption.EnableRoundingIncrement = false;
                    // Rounding is editable for every unit except degrees-minutes. This check
                    // compares the full versioned TypeId string, unlike the NameEquals checks used
                    // elsewhere.
                    formatOption.EnableRounding = !string.Equals(formatOption.UnitTypeIdString, UnitTypeId.DegreesMinutes.TypeId);
                    formatOption.EnableSymbol = revitFormatOption.CanHaveSymbol();
                    formatOption.EnableSuppressTrailingZero = revitFormatOption.CanSuppressTrailingZeros();
                    formatOption.EnableSuppressLeadingZero = revitFormatOption.CanSuppressLeadingZeros();
                    formatOption.EnableUsePlusPrefix = revitFormatOption.CanUsePlusPrefix();
                    formatOption.EnableSuppressSpace = revitFormatOption.CanSuppressSpaces();
                    formatOption.EnableUseDigitGrouping = true;
                }
            }

            return formatOption;
        }

        /// <summary>
        /// Copies symbol, unit, rounding, accuracy and the five boolean flags from Revit's
        /// FormatOptions into the info. formatOptions is dereferenced after the symbol line, so it
        /// must not be null.
        /// </summary>
        private static void SetFormatOptionInfo(FormatOptionInfo formatOptionInfo, FormatOptions formatOptions)
        {
            var symbolTypeId = formatOptions?.GetSymbolTypeId()?.TypeId;
            // A missing or blank symbol id is stored as the NoneString sentinel rather than as an
            // empty value.
            formatOptionInfo.SymbolTypeIdString = !string.IsNullOrWhiteSpace(symbolTypeId) ? symbolTypeId : NoneString;
            formatOptionInfo.UnitTypeIdString = formatOptions.GetUnitTypeId().TypeId;
            // The RoundingMethod enum is stored as its int value, and
            // PrepareFormatOptionFromGuardianParameter casts it back.
            formatOptionInfo.Rounding = (int)formatOptions.RoundingMethod;
            formatOptionInfo.Accuracy = formatOptions.Accuracy;
            formatOptionInfo.SuppressTrailingZero = formatOptions.SuppressTrailingZeros;
            formatOptionInfo.SuppressLeadingZero = formatOptions.SuppressLeadingZeros;
            formatOptionInfo.UsePlusPrefix = formatOptions.UsePlusPrefix;
            formatOptionInfo.UseDigitGrouping = formatOptions.UseDigitGrouping;
            formatOptionInfo.SuppressSpace = formatOptions.SuppressSpaces;
        }

        // Get the Units from revit
        // To get unit to activate the rounding increments
        // Also to get the Decimal rounding increment
        public static Units GetUnits(object revitDocument, FormatOptionInfo? formatOptionInfo = null)
        {
            if (revitDocument != null)
            {
                var document = revitDocument as Document;
                if (document != null)
                {
                    return document.GetUnits();
                }
            }

            if (formatOptionInfo != null && !string.IsNullOrWhiteSpace(formatOptionInfo.SpecTypeIdStringValue))
            {
                // The fallback Units carries format options for this one spec only. Callers such
                // as PrepareGuardianFormatOptionInfoFromRevit then call GetFormatOptions with the
                // same spec id.
                Units unit = new Units(UnitSystem.Imperial);
                bool decimalRounding = IsValidDecimalRoundings(formatOptionInfo.UnitTypeIdString);
                ForgeTypeId specTypeId = new ForgeTypeId(formatOptionInfo.SpecTypeIdStringValue);
                ForgeTypeId displayUnitTypeDefault = new ForgeTypeId(formatOptionInfo.UnitTypeIdString);

                // Picks the valid unit whose name matches the stored unit id, and NameEquals
                // ignores the version suffix. So a stored "…:meters-1.0.0" still matches whatever
                // version of meters the API lists.
                var formatOptions = new FormatOptions(UnitUtils.GetValidUnits(specTypeId).Where(x => x.NameEquals(displayUnitTypeDefault)).FirstOrDefault());

                // The stored accuracy is applied only for the decimal family. Fractional and
                // feet-inch units keep the new FormatOptions' accuracy, and a null accuracy
                // becomes 0.
                if (decimalRounding)
                {
                    formatOptions.Accuracy = formatOptionInfo?.Accuracy ?? default;
                }

                unit.SetFormatOptions(specTypeId, formatOptions);
                return unit;
            }

            return null;
        }

        /// <summary>
        /// Builds a Revit FormatOptions from stored info, as the inverse of SetFormatOptionInfo.
        /// </summary>
        public static FormatOptions PrepareFormatOptionFromGuardianParameter(FormatOptionInfo paramFormatOption)
        {
            FormatOptions formatOption = new FormatOptions();
            // A null UseDefault sets the Revit flag to false. The check below then sees null ==
            // false as false, so no stored values are copied either.
            formatOption.UseDefault = paramFormatOption.UseDefault ?? default;
            if (paramFormatOption.UseDefault == false)
            {
                // Set Values now
                ForgeTypeId unitId = new ForgeTypeId(paramFormatOption.UnitTypeIdString);
                // The unit is applied only when the id is a real unit; otherwise the FormatOptions
                // keeps its initial unit.
                if (UnitUtils.IsUnit(unitId))
                {
                    formatOption.SetUnitTypeId(unitId);
                }
                // Rounding must hold a value on the non-default path; it is cast back from the
                // stored int to RoundingMethod.
                formatOption.RoundingMethod = (RoundingMethod)paramFormatOption.Rounding.Value;
                if (paramFormatOption.Accuracy.HasValue)
                {
                    formatOption.Accuracy = paramFormatOption.Accuracy.Value;
                }
                // Both the blank and the NoneString sentinel mean no symbol, so no symbol id is
                // set.
                if (!string.IsNullOrWhiteSpace(paramFormatOption.SymbolTypeIdString)
                    && !string.Equals(paramFormatOption.SymbolTypeIdString, FormatOptionAdapter.NoneString))
                {
                    // Check - Sometimes the symbol type id from new imported Param does not have colon
                    FormatOptionAdapter.FixSymbolTypeIdMissingColon(paramFormatOption);
                    ForgeTypeId symbolTypeId = new ForgeTypeId(paramFormatOption.SymbolTypeIdString);
                    // The symbol is set only if it is valid for the unit chosen above, which is
                    // why the unit is set first.
                    if (formatOption.IsValidSymbol(symbolTypeId))
                    {
                        formatOption.SetSymbolTypeId(symbolTypeId);
                    }
                }
                // Null flags become false.
                formatOption.SuppressTrailingZeros = paramFormatOption.SuppressTrailingZero.GetValueOrDefault();
                formatOption.SuppressLeadingZeros = paramFormatOption.SuppressLeadingZero.GetValueOrDefault();
                formatOption.UsePlusPrefix = paramFormatOption.UsePlusPrefix.GetValueOrDefault();
                formatOption.UseDigitGrouping = paramFormatOption.UseDigitGrouping.GetValueOrDefault();
                formatOption.SuppressSpaces = paramFormatOption.SuppressSpace.GetValueOrDefault();
            }
            return formatOption;
        }

        /// <summary>
        /// Inserts the colon after the "autodesk.unit.symbol" prefix when it is missing and edits
        /// the info in place. For example, "autodesk.unit.symbolmm-1.0.1" becomes
        /// "autodesk.unit.symbol:mm-1.0.1". Null, empty or already-colonised ids are left as they
        /// are.
        /// </summary>
        public static void FixSymbolTypeIdMissingColon(FormatOptionInfo formatOptionInfo)
        {
            var symbolTypeIdString = formatOptionInfo.SymbolTypeIdString;

            if (string.IsNullOrEmpty(symbolTypeIdString)) { return; }

            if (symbolTypeIdString.Contains("autodesk.unit.symbol:")) { return; }

            formatOptionInfo.SymbolTypeIdString = symbolTypeIdString.Replace("autodesk.unit.symbol", "autodesk.unit.symbol:");
        }

        /// <summary>
        /// Recomputes the Enable flags and symbol placeholder from the stored unit id alone,
        /// without a Revit document. A null info or a blank unit id leaves everything unchanged.
        /// </summary>
        public static void UpdateFormatOptionInfo(FormatOptionInfo optionInfo)
        {
            if (optionInfo != null)
            {
                if (!string.IsNullOrWhiteSpace(optionInfo?.UnitTypeIdString))
                {
                    optionInfo.EnableRounding = true;
                    ForgeTypeId unitTypeID = new ForgeTypeId(optionInfo.UnitTypeIdString);
                    // Degrees-minutes turns rounding off and digit grouping on. When UseDefault is
                    // true, the disable call below clears both flags anyway.
                    if (unitTypeID.NameEquals(UnitTypeId.DegreesMinutes))
                    {
                        optionInfo.EnableRounding = false;
                        optionInfo.EnableUseDigitGrouping = true;
                    }

                    // A FormatOptions built from the unit alone is used only to ask which settings
                    // the unit supports, such as symbols and zero suppression.
                    FormatOptions formatOptions = new FormatOptions(unitTypeID);
                    optionInfo.EnableSymbol = formatOptions.CanHaveSymbol();
                    if (string.IsNullOrWhiteSpace(optionInfo.SymbolTypeIdString))
                    {
                        optionInfo.SymbolTypeIdString = NoneString;
                    }

                    // Default options disable every control, overriding the rounding and symbol
                    // flags just set. A null UseDefault counts as not default.
                    if (optionInfo.UseDefault.GetValueOrDefault())
                    {
                        DisableFormatOptionCheckBoxBasedOnUnitTypeId(optionInfo);
                    }
                    else
                    {
                        optionInfo.EnableSuppressTrailingZero = formatOptions.CanSuppressTrailingZeros();
                        optionInfo.EnableSuppressLeadingZero = formatOptions.CanSuppressLeadingZeros();
                        optionInfo.EnableUsePlusPrefix = formatOptions.CanUsePlusPrefix();
                        optionInfo.EnableSuppressSpace = formatOptions.CanSuppressSpaces();
                        optionInfo.EnableUnit = true;
                        optionInfo.EnableUseDigitGrouping = true;
                        optionInfo.EnableRoundingIncrement = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears all nine Enable flags. It does not look at the unit id.
        /// </summary>
        private static void DisableFormatOptionCheckBoxBasedOnUnitTypeId(FormatOptionInfo formatOptionInfo)
        {
            formatOptionInfo.EnableUnit = false;
            formatOptionInfo.EnableRounding = false;
            formatOptionInfo.EnableRoundingIncrement = false;
            formatOptionInfo.EnableSymbol = false;
            formatOptionInfo.EnableSuppressTrailingZero = false;
            formatOptionInfo.EnableSuppressLeadingZero = false;
            formatOptionInfo.EnableUsePlusPrefix = false;
            formatOptionInfo.EnableSuppressSpace = false;
            formatOptionInfo.EnableUseDigitGrouping = false;
        }

        // get unit type ids
        public static List<DropDownItem> GetUnitTypeIdsBasedOnSpecType(string specTypeIdString)
        {
            List<DropDownItem> unitTypeList = null;
            var typeIds = UnitUtils.GetValidUnits(new ForgeTypeId(specTypeIdString));
            if (typeIds != null && typeIds.Any())
            {
                unitTypeList = new List<DropDownItem>();
                string caption = string.Empty;
                string stringId = string.Empty;
                foreach (var typeId in typeIds)
                {
                    caption = LabelUtils.GetLabelForUnit(typeId);
                    stringId = typeId.TypeId;
                    unitTypeList.Add(new DropDownItem
                    {
                        StringId = stringId,
                        DisplayValue = caption
                    });
                }
            }

            return unitTypeList;
        }

        // get unit symbols
        public static IList<DropDownItem> GetUnitSymbols(object unitTypeObject)
        {
            List<DropDownItem> unitSymbolList = null;
            var typeIds = FormatOptions.GetValidSymbols(new ForgeTypeId(unitTypeObject as string));
            if (typeIds != null && typeIds.Any())
            {
                unitSymbolList = new List<DropDownItem>();
                DropDownItem symbolItem = null;
                foreach (var typeId in typeIds)
                {
                    // Entries without an id are listed as the None choice, so the user can pick
                    // "no symbol" and SymbolTypeIdString receives the sentinel.
                    if (!string.IsNullOrWhiteSpace(typeId?.TypeId))
                    {
                        symbolItem = new DropDownItem
                        {
                            StringId = typeId.TypeId,
                            DisplayValue = LabelUtils.GetLabelForSymbol(typeId),

                        };
                    }
                    else
                    {
                        symbolItem = new DropDownItem
                        {
                            StringId = NoneString,
                            DisplayValue = NoneString
                        };
                    }
                    unitSymbolList.Add(symbolItem);
                }
            }
            return unitSymbolList;
        }

        #endregion [Format Option Caption methods]
        /// <summary>
        /// Builds the FormatOptions used to render a sample value and pairs it with that sample
        /// value, which is returned in the tuple's double. FormatOptionDetails must not be null.
        /// </summary>
        public static Tuple<FormatOptions, double> GetFormatoptionForUnitConvertion(GuardianParameter guardianParameter)
        {
            var guardianParameterFormatoption = guardianParameter.FormatOptionDetails;
            FormatOptions formatOption = null;
            bool decimalRounding = IsValidDecimalRoundings(guardianParameterFormatoption.UnitTypeIdString);
            double accuracy;
            // The default branch clears the parameter's own UnitTypeIdString before
            // SoapCommonUtils.GetFormatOption reads the parameter, so a stale unit on it does not
            // take part.
            if (guardianParameterFormatoption.UseDefault.GetValueOrDefault())
            {
                if (!string.IsNullOrWhiteSpace(guardianParameter.UnitTypeIdString))
                {
                    guardianParameter.UnitTypeIdString = null;
                }

                formatOption = SoapCommonUtils.GetFormatOption(guardianParameter);
                UpdateFormatOptions(guardianParameterFormatoption, formatOption, decimalRounding);
            }
            else if (!guardianParameterFormatoption.UseDefault.GetValueOrDefault())
            {
                // The non-default branch starts from a FormatOptions for the stored unit and then
                // overlays the stored flags, accuracy and symbol.
                formatOption = new FormatOptions(new ForgeTypeId(guardianParameterFormatoption.UnitTypeIdString));
                UpdateFormatOptions(guardianParameterFormatoption, formatOption, decimalRounding);
                string symbolTypeIdString = guardianParameterFormatoption?.SymbolTypeIdString;
                // A symbol is applied only when the info says symbols are enabled and a real id,
                // not the sentinel, is stored. The id is colon-fixed before it is validated
                // against the unit.
                if (guardianParameterFormatoption.EnableSymbol
                    && !string.IsNullOrWhiteSpace(symbolTypeIdString)
                    && !string.Equals(symbolTypeIdString, GuardianParameterAdapator.NoneString))
                {
                    // Check - Sometimes the symbol type id from new imported Param does not have colon
                    FixSymbolTypeIdMissingColon(guardianParameterFormatoption);
                    ForgeTypeId symbolTypeId = new ForgeTypeId(guardianParameterFormatoption.SymbolTypeIdString);
                    if (formatOption.IsValidSymbol(symbolTypeId))
                    {
                        formatOption.SetSymbolTypeId(symbolTypeId);
                    }
                }
            }
            // The sample value depends on the final unit and, for the two fractional units, on the
            // accuracy. For feet-and-fractional-inches at 1/16" (accuracy 1/192 ft) it gives 1 +
            // 5/12 + 1/192 = 1.421875.
            accuracy = GetFormatOptionCaptionValue(formatOption.GetUnitTypeId().TypeId, formatOption.Accuracy);
            return new Tuple<FormatOptions, double>(formatOption, accuracy);
        }

        /// <summary>
        /// 1'-5" plus one step of the accuracy (a fraction of a foot), so the preview shows the
        /// chosen fraction.
        /// </summary>
        private static double GetFeetAndFractionalInchesCaptionValue(double accuracy)
        {
            // Here the accuracy is in feet, which matches the Tags of
            // GetFeetAndFractionalInchesRoundings. For example, 1/2" is 1/24 ft, giving about
            // 1.4583 ft.
            return 1.0 + 5.0 / 12.0 + accuracy;
        }

        /// <summary>
        /// 5" plus one step of the accuracy (a fraction of an inch), in feet.
        /// </summary>
        private static double GetFractionalInchesCaptionValue(double accuracy)
        {
            // Here the accuracy is in inches, which matches the Tags of
            // GetFractionalInchesRoundings. For example, 1/8 gives (5 + 0.125) / 12 ≈ 0.42708 ft.
            return (5.0 + accuracy) / 12.0;
        }

        /// <summary>
        /// Maps a unit id to a fixed sample value for the format preview. Only the two
        /// fractional-inch cases use the accuracy. The switch matches exact versioned TypeId
        /// strings, so an id with another version suffix falls through to 12.3456789.
        /// </summary>
        private static double GetFormatOptionCaptionValue(string unitTypeId, double accuracy)
        {
            var value = 12.3456789;
            switch (unitTypeId)
            {
                case "autodesk.unit.unit:degrees-1.0.1":
                    value = 0.21554816;
                    break;
                case "autodesk.unit.unit:degreesMinutes-1.0.0":
                    value = 0.219601696;
                    break;
                case "autodesk.unit.unit:radians-1.0.0":
                    value = 1234.567;
                    break;
                case "autodesk.unit.unit:gradians-1.0.1":
                    value = 0.19392532757;
                    break;
                case "autodesk.unit.unit:millimeters-1.0.1":
                    value = 4.050419586614;
                    break;
                case "autodesk.unit.unit:centimeters-1.0.1":
                    value = 40.50419586614;
                    break;
                case "autodesk.unit.unit:decimeters-1.0.1":
                    value = 405.0419586614;
                    break;
                case "autodesk.unit.unit:meters-1.0.0":
                case "autodesk.unit.unit:metersCentimeters-1.0.0":
                    value = 4050.419586614;
                    break;
                case "autodesk.unit.unit:feetFractionalInches-1.0.0": // imperial - feet and fractional inches
                    value = GetFeetAndFractionalInchesCaptionValue(accuracy);
                    break;
                case "autodesk.unit.unit:fractionalInches-1.0.0": // imperial - fractional inches
                    value = GetFractionalInchesCaptionValue(accuracy);
                    break;
                case "autodesk.unit.unit:inches-1.0.1":
                case "autodesk.unit.unit:feet-1.0.1":
                case "autodesk.unit.unit:riseDividedBy12Inches-1.0.1":
                case "autodesk.unit.unit:riseDividedBy1Foot-1.0.1":
                    value = 1.458333;
                    break;
                case "autodesk.unit.unit:riseDividedBy120Inches-1.0.1":
                case "autodesk.unit.unit:riseDividedBy10Feet-1.0.1":
                    value = 0.1458333;
                    break;
                case "autodesk.unit.unit:riseDividedBy1000Millimeters-1.0.1":
                    value = 1.23456789;
                    break;
                case "autodesk.unit.unit:slopeDegrees-1.0.0":
                    value = 0.219;
                    break;
                case "autodesk.unit.unit:1ToRatio-1.0.1":
                    value = 0.000810000007371;
                    break;
                case "autodesk.unit.unit:ratioTo10-1.0.1":
                    value = 123.456789;
                    break;
                case "autodesk.unit.unit:ratioTo12-1.0.1":
                    value = 102.8806575;
                    break;
                case "autodesk.unit.unit:percentage-1.0.1":
                    value = 0.123456789;
                    break;
                case "autodesk.unit.unit:usSurveyFeet-1.0.0":
                    value = 1234.56789;
                    break;
                case "autodesk.unit.unit:perMille-1.0.1":
                    value = 1.23456789;
                    break;
                default:
                    break;
            }
            return value;
        }

        /// <summary>
        /// Copies the stored boolean flags onto the Revit options, each only when that option
        /// supports it; digit grouping is copied unconditionally. Accuracy is copied only for the
        /// rounding families listed in the check below, and only if IsValidAccuracy accepts it.
        /// </summary>
        private static void UpdateFormatOptions(FormatOptionInfo formatOptionInfo, FormatOptions formatOptions, bool decimalRounding)
        {
            if (formatOptions.CanSuppressLeadingZeros())
            {
                formatOptions.SuppressLeadingZeros = formatOptionInfo?.SuppressLeadingZero ?? default;
            }
            if (formatOptions.CanSuppressTrailingZeros())
            {
                formatOptions.SuppressTrailingZeros = formatOptionInfo?.SuppressTrailingZero ?? default;
            }
            formatOptions.UseDigitGrouping = formatOptionInfo?.UseDigitGrouping ?? default;
            if (formatOptions.CanUsePlusPrefix())
            {
                formatOptions.UsePlusPrefix = formatOptionInfo?.UsePlusPrefix ?? default;
            }
            if (formatOptions.CanSuppressSpaces())
            {
                formatOptions.SuppressSpaces = formatOptionInfo?.SuppressSpace ?? default;
            }
            // Decimal units take the stored accuracy whether or not UseDefault is set.
            // Fractional-inch, feet-inch and metre-centimetre units take it only when UseDefault
            // is explicitly false, so a null UseDefault keeps the Revit accuracy.
            if (decimalRounding
                || ((IsValidFractionalInchesRounding(formatOptionInfo.UnitTypeIdString)
                    || IsValidFeetInchesRounding(formatOptionInfo.UnitTypeIdString)
                    || IsValidMeterAndCentimeterRounding(formatOptionInfo.UnitTypeIdString))
                    && (formatOptionInfo.UseDefault == false)))
            {
                // A null stored accuracy becomes 0 and is then subject to the IsValidAccuracy
                // check.
                var accuracy = formatOptionInfo.Accuracy.GetValueOrDefault();
                if (formatOptions.IsValidAccuracy(accuracy))
                {
                    formatOptions.Accuracy = accuracy;
                }
            }
        }

        /// <summary>
        /// Chooses the rounding dropdown for a unit by family, testing decimal first, then
        /// feet-inches, fractional inches and metre-centimetre. A unit in none of these, such as
        /// degrees-minutes, gets null.
        /// </summary>
        public static List<DropDownItem> GetRoundings(string unitTypeId)
        {
            List<DropDownItem> roundingDims = null;
            bool decimalRounding = IsValidDecimalRoundings(unitTypeId);
            bool feetInchesRounding = IsValidFeetInchesRounding(unitTypeId);
            bool fractionalInches = IsValidFractionalInchesRounding(unitTypeId);
            bool meterAndCentimeter = IsValidMeterAndCentimeterRounding(unitTypeId);
            if (decimalRounding)
            {
                roundingDims = GetAngleRoundings();
            }
            else if (feetInchesRounding)
            {
                roundingDims = GetFeetAndFractionalInchesRoundings();
            }
            else if (fractionalInches)
            {
                roundingDims = GetFractionalInchesRoundings();
            }
            else if (meterAndCentimeter)
            {
                roundingDims = GetMeterAndCentimeterRoundings();
            }

            return roundingDims;
        }

        /// <summary>
        /// Despite its name, this list serves every unit in the decimal family, lengths and ratios
        /// included. Tag is the rounding step, from 1000 down to 0.001. The Custom item reuses Tag
        /// 1, the same as 0 decimal places, and item 4 is marked default.
        /// </summary>
        public static List<DropDownItem> GetAngleRoundings()
        {
            return new List<DropDownItem>
            {
                new DropDownItem{ItemValue = 1, DisplayValue = string.Format(toTheNearest, "1000"), Tag = 1000},
                new DropDownItem{ItemValue = 2, DisplayValue = string.Format(toTheNearest, "100"), Tag = 100},
                new DropDownItem{ItemValue = 3, DisplayValue = string.Format(toTheNearest, "10"), Tag = 10},
                new DropDownItem{ItemValue = 4, DisplayValue = string.Format(decimalPlace, "0"), Tag = 1, IsDefault = true},
                new DropDownItem{ItemValue = 5, DisplayValue = string.Format(decimalPlace, "1"), Tag = 1e-1},
                new DropDownItem{ItemValue = 6, DisplayValue = string.Format(decimalPlace, "2"), Tag = 1e-2},
                new DropDownItem{ItemValue = 7, DisplayValue = string.Format(decimalPlace, "3"), Tag = 1e-3 },
                new DropDownItem{ItemValue = 8, DisplayValue = Resources.FormatOptionView_Roundings_Custom, Tag = 1 },
            };
        }

        /// <summary>
        /// Tags are steps in feet: 1' = 1, 6" = 0.5, 1" ≈ 0.0833, and n-th fractions of an inch are
        /// (1/n)/12. For example, 1/16" gives 1/192 ≈ 0.0052083. The 1/2" step (1/24 ft) is the
        /// default.
        /// </summary>
        public static List<DropDownItem> GetFeetAndFractionalInchesRoundings()
        {
            return new List<DropDownItem>
            {
                new DropDownItem{ItemValue = 1, DisplayValue = string.Format(toTheNearest, "1'"), Tag = 1},
                new DropDownItem{ItemValue = 2, DisplayValue = string.Format(toTheNearest, "6\""), Tag = 0.5},
                new DropDownItem{ItemValue = 3,DisplayValue = string.Format(toTheNearest,"1\""),Tag = 0.08333333 },
                new DropDownItem{ItemValue = 4,DisplayValue = string.Format(toTheNearest,"1/2\""),Tag = 0.0416666666666667, IsDefault = true },
                new DropDownItem{ItemValue = 5,DisplayValue = string.Format(toTheNearest,"1/4\""),Tag = (1.0 / 4.0) / 12.0 },
                new DropDownItem{ItemValue = 6,DisplayValue = string.Format(toTheNearest,"1/8\""),Tag = (1.0 / 8.0) / 12.0 },
                new DropDownItem{ItemValue = 7,DisplayValue = string.Format(toTheNearest,"1/16\""),Tag = (1.0 / 16.0) / 12.0 },
                new DropDownItem{ItemValue = 8,DisplayValue = string.Format(toTheNearest,"1/32\""),Tag = (1.0 / 32.0) / 12.0 },
                new DropDownItem{ItemValue = 9,DisplayValue = string.Format(toTheNearest,"1/64\""),Tag = (1.0 / 64.0) / 12.0 },
                new DropDownItem{ItemValue = 10,DisplayValue = string.Format(toTheNearest,"1/128\""),Tag = (1.0 / 128.0) / 12.0 },
                new DropDownItem{ItemValue = 11,DisplayValue = string.Format(toTheNearest,"1/256\""),Tag = (1.0 / 256.0) / 12.0 },
            };
        }

        /// <summary>
        /// Tags are steps in inches, from 1" down to 1/256", with 1/2" as the default.
        /// GetFractionalInchesCaptionValue adds these inch values directly.
        /// </summary>
        public static List<DropDownItem> GetFractionalInchesRoundings()
        {
            return new List<DropDownItem>
            {
                new DropDownItem{ItemValue = 1, DisplayValue = string.Format(toTheNearest, "1\""), Tag = 1 },
                new DropDownItem{ItemValue = 2, DisplayValue = string.Format(toTheNearest, "1/2\""), Tag = (1.0 / 2.0), IsDefault = true },
                new DropDownItem{ItemValue = 3, DisplayValue = string.Format(toTheNearest, "1/4\""), Tag = (1.0 / 4.0) },
                new DropDownItem{ItemValue = 4, DisplayValue = string.Format(toTheNearest, "1/8\""), Tag = (1.0 / 8.0)},
                new DropDownItem{ItemValue = 5, DisplayValue = string.Format(toTheNearest, "1/16\""), Tag = (1.0 / 16.0)},
                new DropDownItem{ItemValue = 6, DisplayValue = string.Format(toTheNearest, "1/32\""), Tag = (1.0 / 32.0) },
                new DropDownItem{ItemValue = 7, DisplayValue = string.Format(toTheNearest, "1/64\""), Tag = (1.0 / 64.0)},
                new DropDownItem{ItemValue = 8, DisplayValue = string.Format(toTheNearest, "1/128\""), Tag = (1.0 / 128.0)},
                new DropDownItem{ItemValue = 9, DisplayValue = string.Format(toTheNearest, "1/256\""), Tag = (1.0 / 256.0) },
            };
        }

        /// <summary>
        /// Tags are steps in metres: 1 cm = 0.01, 5 mm = 0.005, 2.5 mm = 0.0025, 1 mm = 0.001 (the
        /// default), and 0.1 mm = 0.0001.
        /// </summary>
        public static List<DropDownItem> GetMeterAndCentimeterRoundings()
        {
            return new List<DropDownItem>
            {
                new DropDownItem{ItemValue = 1, DisplayValue = string.Format(toTheNearest, "1 cm"), Tag = (10.0 / 1000.0)},
                new DropDownItem{ItemValue = 2, DisplayValue = string.Format(toTheNearest, "5 mm"), Tag = (5.0 / 1000.0)},
                new DropDownItem{ItemValue = 3, DisplayValue = string.Format(toTheNearest, "2.5 mm"), Tag = (2.5 / 1000.0)},
                new DropDownItem{ItemValue = 4, DisplayValue = string.Format(toTheNearest, "1 mm"), Tag = (1.0  / 1000.0), IsDefault=true},
                new DropDownItem{ItemValue = 5, DisplayValue = string.Format(toTheNearest, "0.1 mm"), Tag = (0.1 / 1000.0 )},
            };
        }

        // decimal rounding for Degrees, Gradians, Radians
        public static bool IsValidDecimalRoundings(string displayUnitTypeId)
        {
            // Despite the comment above, the decimal family covers the three decimal angle units
            // and also decimal lengths, US survey feet, ratios, per-mille, percentage and two
            // slope units. NameEquals makes the test independent of the version suffix.
            ForgeTypeId displayUnitType = new ForgeTypeId(displayUnitTypeId);
            return displayUnitType.NameEquals(UnitTypeId.Degrees)
                || displayUnitType.NameEquals(UnitTypeId.Gradians)
                || displayUnitType.NameEquals(UnitTypeId.Radians)
                || displayUnitType.NameEquals(UnitTypeId.Centimeters)
                || displayUnitType.NameEquals(UnitTypeId.Decimeters)
                || displayUnitType.NameEquals(UnitTypeId.Feet)
                || displayUnitType.NameEquals(UnitTypeId.Inches)
                || displayUnitType.NameEquals(UnitTypeId.Meters)
                || displayUnitType.NameEquals(UnitTypeId.Millimeters)
                || displayUnitType.NameEquals(UnitTypeId.UsSurveyFeet)
                || displayUnitType.NameEquals(UnitTypeId.OneToRatio)
                || displayUnitType.NameEquals(UnitTypeId.PerMille)
                || displayUnitType.NameEquals(UnitTypeId.Percentage)
                || displayUnitType.NameEquals(UnitTypeId.RatioTo1)
                || displayUnitType.NameEquals(UnitTypeId.RatioTo10)
                || displayUnitType.NameEquals(UnitTypeId.RatioTo12)
                || displayUnitType.NameEquals(UnitTypeId.RiseDividedBy1000Millimeters)
                || displayUnitType.NameEquals(UnitTypeId.SlopeDegrees);
        }

        // feet and inches
        public static bool IsValidFeetInchesRounding(string displayUnitTypeId)
        {
            // Includes the two rise-over-feet slope units along with feet-and-fractional-inches.
            // All three therefore get the feet-based rounding list and the accuracy handling for
            // fractional units.
            ForgeTypeId displayUnitType = new ForgeTypeId(displayUnitTypeId);
            return
                displayUnitType.NameEquals(UnitTypeId.FeetFractionalInches)
                || displayUnitType.NameEquals(UnitTypeId.RiseDividedBy10Feet)
                || displayUnitType.NameEquals(UnitTypeId.RiseDividedBy1Foot);
        }

        // fractional inches - fractions of inch
        public static bool IsValidFractionalInchesRounding(string displayUnitTypeId)
        {
            // Includes the two rise-over-inches slope units along with fractional inches, so they
            // share the inch-based rounding list.
            ForgeTypeId displayUnitType = new ForgeTypeId(displayUnitTypeId);
            return
                displayUnitType.NameEquals(UnitTypeId.FractionalInches)
                || displayUnitType.NameEquals(UnitTypeId.RiseDividedBy120Inches)
                || displayUnitType.NameEquals(UnitTypeId.RiseDividedBy12Inches);
        }

        //Meter & centemeter
        public static bool IsValidMeterAndCentimeterRounding(string displayUnitTypeId)
        {
            // Only metres-and-centimetres belongs here; plain metres falls in the decimal family.
            ForgeTypeId displayUnitType = new ForgeTypeId(displayUnitTypeId);
            return displayUnitType.NameEquals(UnitTypeId.MetersCentimeters);
        }
    }
}
