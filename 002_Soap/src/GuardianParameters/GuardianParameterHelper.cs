/*
 * Maps Revit parameter metadata to the add-in's own storage-type enum, and from that enum to an
 * editor control and to the condition operators a rule may offer. ConvertToParameterStorageType
 * turns a Revit StorageType plus spec id into that enum. The control picker and both operator
 * builders then switch on the enum. GetStorageTypeBasedOnParameterType maps the ParameterType enum
 * to Revit's StorageType. The three unit overloads funnel a document or a unit system into one
 * Units lookup of a spec's display unit. Every member is static and no state is shared between
 * calls.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.Models.Enums;
using System.Collections.Generic;

using ParameterStorageType = Soap.Models.Enums.ParameterStorageType;

namespace Soap.GuardianParameters
{
    internal class GuardianParameterHelper
    {
        /// <summary>
        /// Picks the editor control for a value of the given storage type; String and ElementId
        /// share a TextBox, so an element id is edited as text, and Boolean gets a DropDown.
        /// </summary>
        internal static ParameterControlType GetControlTypeBasedOnDataType(ParameterStorageType paramStorageType)
        {
            // Stays None for ParameterStorageType.None or any value with no case below, so a None
            // result means no control was matched.
            var controlType = ParameterControlType.None;

            switch (paramStorageType)
            {
                case ParameterStorageType.Integer:
                    controlType = ParameterControlType.NumericUpDown;
                    break;
                case ParameterStorageType.Double:
                    controlType = ParameterControlType.DoubleUnitControl;
                    break;
                case ParameterStorageType.String:
                case ParameterStorageType.ElementId:
                    controlType = ParameterControlType.TextBox;
                    break;
                case ParameterStorageType.Boolean:
                    controlType = ParameterControlType.DropDown;
                    break;
            }

            return controlType;
        }

        /// <summary>
        /// Translates Revit's StorageType into the add-in's storage type, using the spec id to tell
        /// yes/no parameters apart from plain integers. For example, a YesNo spec stored as Integer
        /// yields Boolean, while any other spec stored as Integer yields Integer.
        /// </summary>
        internal static ParameterStorageType ConvertToParameterStorageType(StorageType storageType, ForgeTypeId specTypeId)
        {
            // Returned unchanged when specTypeId is null, or when storageType is None or matches
            // no branch.
            var guardianStorageType = ParameterStorageType.None;

            if (specTypeId != null)
            {
                // Checked before the storage branches because yes/no values are stored as integers
                // (see the YesNo case in GetStorageTypeBasedOnParameterType); testing storageType
                // first would turn every yes/no parameter into Integer.
                if (specTypeId.NameEquals(SpecTypeId.Boolean.YesNo))
                {
                    guardianStorageType = ParameterStorageType.Boolean;
                }
                else if (storageType == Autodesk.Revit.DB.StorageType.Integer)
                {
                    guardianStorageType = ParameterStorageType.Integer;
                }
                else if (storageType == Autodesk.Revit.DB.StorageType.Double)
                {
                    guardianStorageType = ParameterStorageType.Double;
                }
                else if (storageType == Autodesk.Revit.DB.StorageType.String)
                {
                    guardianStorageType = ParameterStorageType.String;
                }
                else if (storageType == Autodesk.Revit.DB.StorageType.ElementId)
                {
                    guardianStorageType = ParameterStorageType.ElementId;
                }
            }

            return guardianStorageType;
        }

        /// <summary>
        /// Builds the display texts of the condition operators valid for a storage type, with the
        /// same members in the same order as GetOperatorsBasedOnStorageType but without numeric
        /// ids; each text comes from the operator's GetDescription extension.
        /// </summary>
        internal static List<string> GetOperatorsBasedOnParameterStorageType(Models.Enums.ParameterStorageType storageType)
        {
            // A new list is built on each call and is left empty for None or any unmatched type,
            // so callers get an empty list rather than null.
            var operators = new List<string>();

            switch (storageType)
            {
                // Numbers get equality, the four ordering comparisons and the two value-presence
                // checks, eight entries in all.
                case Models.Enums.ParameterStorageType.Integer:
                case Models.Enums.ParameterStorageType.Double:

                    operators.Add(Models.ConditionOperator.Equals.GetDescription());
                    operators.Add(Models.ConditionOperator.DoesNotEqual.GetDescription());
                    operators.Add(Models.ConditionOperator.IsGreaterThan.GetDescription());
                    operators.Add(Models.ConditionOperator.IsGreaterThanOrEqualTo.GetDescription());
                    operators.Add(Models.ConditionOperator.IsLessThan.GetDescription());
                    operators.Add(Models.ConditionOperator.IsLessThanOrEqualTo.GetDescription());
                    operators.Add(Models.ConditionOperator.HasAValue.GetDescription());
                    operators.Add(Models.ConditionOperator.HasNoValue.GetDescription());

                    break;

                // Booleans get only equality and the presence checks, four entries.
                case Models.Enums.ParameterStorageType.Boolean:

                    operators.Add(Models.ConditionOperator.Equals.GetDescription());
                    operators.Add(Models.ConditionOperator.DoesNotEqual.GetDescription());
                    operators.Add(Models.ConditionOperator.HasAValue.GetDescription());
                    operators.Add(Models.ConditionOperator.HasNoValue.GetDescription());

                    break;

                // Strings and element ids share the text-matching set (contains, begins with, ends
                // with and their negations) plus equality and presence, ten entries.
                case Models.Enums.ParameterStorageType.String:
                case Models.Enums.ParameterStorageType.ElementId:

                    operators.Add(Models.ConditionOperator.Equals.GetDescription());
                    operators.Add(Models.ConditionOperator.DoesNotEqual.GetDescription());
                    operators.Add(Models.ConditionOperator.Contains.GetDescription());
                    operators.Add(Models.ConditionOperator.DoesNotContain.GetDescription());
                    operators.Add(Models.ConditionOperator.BeginsWith.GetDescription());
                    operators.Add(Models.ConditionOperator.DoesNotBeginWith.GetDescription());
                    operators.Add(Models.ConditionOperator.EndsWith.GetDescription());
                    operators.Add(Models.ConditionOperator.DoesNotEndWith.GetDescription());
                    operators.Add(Models.ConditionOperator.HasAValue.GetDescription());
                    operators.Add(Models.ConditionOperator.HasNoValue.GetDescription());

                    break;
            }

            return operators;
        }

        /// <summary>
        /// Same operator sets as GetOperatorsBasedOnParameterStorageType, wrapped as DropDownItem
        /// with a fixed numeric id per operator, so a given operator carries the same id whichever
        /// storage type asks for it.
        /// </summary>
        internal static List<DropDownItem> GetOperatorsBasedOnStorageType(ParameterStorageType storageType)
        {
            var operators = new List<DropDownItem>();

            switch (storageType)
            {
                case ParameterStorageType.Integer:
                case ParameterStorageType.Double:

                    // Ids run 1 to 14 across all sets: 1–2 equality, 3–6 ordering, 7–12 text
                    // matching, 13–14 presence; numeric lists therefore skip 7–12 and text lists
                    // skip 3–6.
                    operators.Add(new DropDownItem(1, Models.ConditionOperator.Equals.GetDescription()));
                    operators.Add(new DropDownItem(2, Models.ConditionOperator.DoesNotEqual.GetDescription()));
                    operators.Add(new DropDownItem(3, Models.ConditionOperator.IsGreaterThan.GetDescription()));
                    operators.Add(new DropDownItem(4, Models.ConditionOperator.IsGreaterThanOrEqualTo.GetDescription()));
                    operators.Add(new DropDownItem(5, Models.ConditionOperator.IsLessThan.GetDescription()));
                    operators.Add(new DropDownItem(6, Models.ConditionOperator.IsLessThanOrEqualTo.GetDescription()));
                    // 13 and 14 follow 6 directly here because ids 7–12 belong to the
                    // text-matching operators of the string set.
                    operators.Add(new DropDownItem(13, Models.ConditionOperator.HasAValue.GetDescription()));
                    operators.Add(new DropDownItem(14, Models.ConditionOperator.HasNoValue.GetDescription()));

                    break;

                case ParameterStorageType.Boolean:

                    // Boolean lists hold only ids 1, 2, 13 and 14.
                    operators.Add(new DropDownItem(1, Models.ConditionOperator.Equals.GetDescription()));
                    operators.Add(new DropDownItem(2, Models.ConditionOperator.DoesNotEqual.GetDescription()));
                    operators.Add(new DropDownItem(13, Models.ConditionOperator.HasAValue.GetDescription()));
                    operators.Add(new DropDownItem(14, Models.ConditionOperator.HasNoValue.GetDescription()));

                    break;

                case ParameterStorageType.String:
                case ParameterStorageType.ElementId:

                    operators.Add(new DropDownItem(1, Models.ConditionOperator.Equals.GetDescription()));
                    operators.Add(new DropDownItem(2, Models.ConditionOperator.DoesNotEqual.GetDescription()));
                    // Ids 7–12 appear only in this branch.
                    operators.Add(new DropDownItem(7, Models.ConditionOperator.Contains.GetDescription()));
                    operators.Add(new DropDownItem(8, Models.ConditionOperator.DoesNotContain.GetDescription()));
                    operators.Add(new DropDownItem(9, Models.ConditionOperator.BeginsWith.GetDescription()));
                    operators.Add(new DropDownItem(10, Models.ConditionOperator.DoesNotBeginWith.GetDescription()));
                    operators.Add(new DropDownItem(11, Models.ConditionOperator.EndsWith.GetDescription()));
                    operators.Add(new DropDownItem(12, Models.ConditionOperator.DoesNotEndWith.GetDescription()));
                    operators.Add(new DropDownItem(13, Models.ConditionOperator.HasAValue.GetDescription()));
                    operators.Add(new DropDownItem(14, Models.ConditionOperator.HasNoValue.GetDescription()));

                    break;
            }

            // Empty for None or any other unmatched storage type.
            return operators;
        }

        /// <summary>
        /// Maps the ParameterType enum to the Revit StorageType its values are held in: text kinds
        /// to String, integers and yes/no to Integer, material, family type and image to ElementId,
        /// and every listed measured quantity to Double.
        /// </summary>
        internal static StorageType GetStorageTypeBasedOnParameterType(ParameterType parameterType)
        {
            switch (parameterType)
            {
                // Invalid is listed on its own but returns the same None as the default branch.
                case ParameterType.Invalid:
                    return Autodesk.Revit.DB.StorageType.None;
                case ParameterType.Text:
                case ParameterType.URL:
                case ParameterType.MultilineText:
                    return Autodesk.Revit.DB.StorageType.String;
                case ParameterType.Integer:
                // YesNo maps to Integer, which is why ConvertToParameterStorageType checks the
                // spec id before the storage type.
                case ParameterType.YesNo:
                case ParameterType.NumberOfPoles:
                    return Autodesk.Revit.DB.StorageType.Integer;
                // These kinds hold a reference to another element, so they map to ElementId.
                case ParameterType.Material:
                case ParameterType.FamilyType:
                case ParameterType.Image:
                    return Autodesk.Revit.DB.StorageType.ElementId;
                // Plain Number, Currency and every unit-bearing quantity below land here and map
                // to Double.
                case ParameterType.Number:
                case ParameterType.Length:
                case ParameterType.Area:
                case ParameterType.Volume:
                case ParameterType.Angle:
                case ParameterType.Force:
                case ParameterType.LinearForce:
                case ParameterType.AreaForce:
                case ParameterType.Moment:
                case ParameterType.FixtureUnit:
                case ParameterType.LoadClassification:
                case ParameterType.HVACDensity:
                case ParameterType.HVACEnergy:
                case ParameterType.HVACFriction:
                case ParameterType.HVACPower:
                case ParameterType.HVACPowerDensity:
                case ParameterType.HVACPressure:
                case ParameterType.HVACTemperature:
                case ParameterType.HVACVelocity:
                case ParameterType.HVACAirflow:
                case ParameterType.HVACDuctSize:
                case ParameterType.HVACCrossSection:
                case ParameterType.HVACHeatGain:
                case ParameterType.ElectricalCurrent:
                case ParameterType.ElectricalPotential:
                case ParameterType.ElectricalFrequency:
                case ParameterType.ElectricalIlluminance:
                case ParameterType.ElectricalLuminousFlux:
                case ParameterType.ElectricalPower:
                case ParameterType.HVACRoughness:
                case ParameterType.ElectricalApparentPower:
                case ParameterType.ElectricalPowerDensity:
                case ParameterType.PipingDensity:
                case ParameterType.PipingFlow:
                case ParameterType.PipingFriction:
                case ParameterType.PipingPressure:
                case ParameterType.PipingTemperature:
                case ParameterType.PipingVelocity:
                case ParameterType.PipingViscosity:
                case ParameterType.PipeSize:
                case ParameterType.PipingRoughness:
                case ParameterType.Stress:
                case ParameterType.UnitWeight:
                case ParameterType.ThermalExpansion:
                case ParameterType.LinearMoment:
                case ParameterType.ForcePerLength:
                case ParameterType.ForceLengthPerAngle:
                case ParameterType.LinearForcePerLength:
                case ParameterType.LinearForceLengthPerAngle:
                case ParameterType.AreaForcePerLength:
                case ParameterType.PipingVolume:
                case ParameterType.HVACViscosity:
                case ParameterType.HVACCoefficientOfHeatTransfer:
                case ParameterType.HVACAirflowDensity:
                case ParameterType.Slope:
                case ParameterType.HVACCoolingLoad:
                case ParameterType.HVACCoolingLoadDividedByArea:
                case ParameterType.HVACCoolingLoadDividedByVolume:
                case ParameterType.HVACHeatingLoad:
                case ParameterType.HVACHeatingLoadDividedByArea:
                case ParameterType.HVACHeatingLoadDividedByVolume:
                case ParameterType.HVACAirflowDividedByVolume:
                case ParameterType.HVACAirflowDividedByCoolingLoad:
                case ParameterType.HVACAreaDividedByCoolingLoad:
                case ParameterType.WireSize:
                case ParameterType.HVACSlope:
                case ParameterType.PipingSlope:
                case ParameterType.Currency:
                case ParameterType.ElectricalEfficacy:
                case ParameterType.ElectricalWattage:
                case ParameterType.ColorTemperature:
                case ParameterType.ElectricalLuminousIntensity:
                case ParameterType.ElectricalLuminance:
                case ParameterType.HVACAreaDividedByHeatingLoad:
                case ParameterType.HVACFactor:
                case ParameterType.ElectricalTemperature:
                case ParameterType.ElectricalCableTraySize:
                case ParameterType.ElectricalConduitSize:
                case ParameterType.ReinforcementVolume:
                case ParameterType.ReinforcementLength:
                case ParameterType.ElectricalDemandFactor:
                case ParameterType.HVACDuctInsulationThickness:
                case ParameterType.HVACDuctLiningThickness:
                case ParameterType.PipeInsulationThickness:
                case ParameterType.HVACThermalResistance:
                case ParameterType.HVACThermalMass:
                case ParameterType.Acceleration:
                case ParameterType.BarDiameter:
                case ParameterType.CrackWidth:
                case ParameterType.DisplacementDeflection:
                case ParameterType.Energy:
                case ParameterType.StructuralFrequency:
                case ParameterType.Mass:
                case ParameterType.MassPerUnitLength:
                case ParameterType.MomentOfInertia:
                case ParameterType.SurfaceArea:
                case ParameterType.Period:
                case ParameterType.Pulsation:
                case ParameterType.ReinforcementArea:
                case ParameterType.ReinforcementAreaPerUnitLength:
                case ParameterType.ReinforcementCover:
                case ParameterType.ReinforcementSpacing:
                case ParameterType.Rotation:
                case ParameterType.SectionArea:
                case ParameterType.SectionDimension:
                case ParameterType.SectionModulus:
                case ParameterType.SectionProperty:
                case ParameterType.StructuralVelocity:
                case ParameterType.WarpingConstant:
                case ParameterType.Weight:
                case ParameterType.WeightPerUnitLength:
                case ParameterType.HVACThermalConductivity:
                case ParameterType.HVACSpecificHeat:
                case ParameterType.HVACSpecificHeatOfVaporization:
                case ParameterType.HVACPermeability:
                case ParameterType.ElectricalResistivity:
                case ParameterType.MassDensity:
                case ParameterType.MassPerUnitArea:
                case ParameterType.PipeDimension:
                case ParameterType.PipeMass:
                case ParameterType.PipeMassPerUnitLength:
                case ParameterType.HVACTemperatureDifference:
                case ParameterType.PipingTemperatureDifference:
                case ParameterType.ElectricalTemperatureDifference:
                case ParameterType.TimeInterval:
                case ParameterType.Speed:
                case ParameterType.Stationing:
                    return Autodesk.Revit.DB.StorageType.Double;
                // Any ParameterType value not listed above yields None rather than throwing.
                default:
                    return Autodesk.Revit.DB.StorageType.None;
            }
        }

        /// <summary>
        /// Uses the document's own unit settings, so the result follows that project's formatting
        /// rather than a fixed unit system.
        /// </summary>
        internal static ForgeTypeId GetValidUnitTypeBasedOnParameterType(Autodesk.Revit.DB.Document document, ForgeTypeId paramType)
        {
            return GetValidUnitTypeBasedOnParameterType(document.GetUnits(), paramType);
        }

        /// <summary>
        /// Builds a fresh Units object with the default settings for the given system, independent
        /// of any document.
        /// </summary>
        internal static ForgeTypeId GetValidUnitTypeBasedOnParameterType(UnitSystem unitSystem, ForgeTypeId paramType)
        {
            return GetValidUnitTypeBasedOnParameterType(new Autodesk.Revit.DB.Units(unitSystem), paramType);
        }

        /// <summary>
        /// All three overloads end here: the result is the unit that the format options for this
        /// spec use, so a length spec gives whichever length unit those Units display.
        /// </summary>
        internal static ForgeTypeId GetValidUnitTypeBasedOnParameterType(Autodesk.Revit.DB.Units unitsSystem, ForgeTypeId paramType)
        {
            return unitsSystem.GetFormatOptions(paramType).GetUnitTypeId();
        }
    }
}
