/*
 * Classifies and normalizes Revit ForgeTypeId values that describe parameter data types. Their
 * type id strings carry a version suffix after a hyphen, such as "-2.0.0", and the string helpers
 * either strip that suffix or collapse any family-category id to one shared prefix, so ids can be
 * compared by kind rather than by exact text. Family-type and material ids are recognized by
 * prefix tests against the two public prefix fields. ParameterType_SpecTypeIds supplies a fixed
 * list of versioned spec ids. The class holds no state beyond those two prefix strings, so its
 * members can be called in any order.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Soap.Utils
{
    public static class ForgeTypeUtils
    {
        /// <summary>
        /// Matched as a prefix, so any id that begins with this text counts as a family type,
        /// whatever category name or version follows. The field is public and not readonly, so
        /// assigning it changes the results of IsFamilyType and GetParameterTypePart for every
        /// caller.
        /// </summary>
        public static string FAMILYTYPE_PREFIX = "autodesk.revit.category.family";
        /// <summary>
        /// Carries no version suffix, so IsMaterialType accepts the material spec at any version,
        /// including the "-1.0.0" entry listed in ParameterType_SpecTypeIds.
        /// </summary>
        public static string MATERIAL_PREFIX = "autodesk.spec.aec:material";


        /// <summary>
        /// Keeps only the text before the first hyphen. For example,
        /// "autodesk.spec.aec:length-2.0.0" splits into "autodesk.spec.aec:length" and "2.0.0", and
        /// element 0 is returned. An id with no hyphen comes back whole, because Split then yields
        /// a single element. A null id yields null through the null-conditional operator. A hyphen
        /// inside the name part would also cut the string there.
        /// </summary>
        public static string ForgeTypeId_WithoutVersionPart(string forgeTypeId) => forgeTypeId?.Split('-')?[0];

        /// <summary>
        /// Tests TypeId against FAMILYTYPE_PREFIX via StringUtils.StringStartsWith with true as the
        /// third argument. A null forgeTypeId passes a null TypeId along, and the result for that
        /// case is decided by StringStartsWith.
        /// </summary>
        public static bool IsParameterTypeForgeTypeRepresentingFamilyTypeParameter(ForgeTypeId forgeTypeId) => StringUtils.StringStartsWith(forgeTypeId?.TypeId, FAMILYTYPE_PREFIX, true);
        /// <summary>
        /// Shorter alias that returns exactly what the family-type-parameter check above returns
        /// for the same argument.
        /// </summary>
        public static bool IsFamilyType(ForgeTypeId forgeTypeId) => IsParameterTypeForgeTypeRepresentingFamilyTypeParameter(forgeTypeId);

        /// <summary>
        /// Uses the same prefix test as the family check, but against MATERIAL_PREFIX. Because the
        /// prefix ends at "material", any id starting with that text passes, whatever version
        /// follows.
        /// </summary>
        public static bool IsMaterialType(ForgeTypeId forgeTypeId) => StringUtils.StringStartsWith(forgeTypeId?.TypeId, MATERIAL_PREFIX, true);

        //  a ForgeTypeId has typeid with -2.0.0 or -1.0.0 etc.
        public static string TypeIdWithoutVersionPart(this ForgeTypeId forgeTypeId) => ForgeTypeId_WithoutVersionPart(forgeTypeId.TypeId);

        /// <summary>
        /// Returns the data type id that Revit reports for the definition through GetDataType, or
        /// null when definition is null. Pass the result to IsFamilyType or IsMaterialType to
        /// classify the parameter.
        /// </summary>
        public static ForgeTypeId GetForgeTypeIdForDefinition(Definition definition) => definition?.GetDataType();

        /// <summary>
        /// Reduces an id string to the part used to group parameter types. Any id starting with
        /// FAMILYTYPE_PREFIX, such as "autodesk.revit.category.family:doors-1.0.0", becomes just
        /// "autodesk.revit.category.family", so all family-type ids compare equal to one another.
        /// Every other id, such as "autodesk.spec.aec:length-2.0.0", is returned unchanged, version
        /// suffix included.
        /// </summary>
        public static string GetParameterTypePart(string forgeTypeId)
        {
            // Null and empty strings skip the prefix test and fall through to be returned exactly
            // as given.
            if (!string.IsNullOrEmpty(forgeTypeId))
            {
                // Only the prefix itself is returned, so the category name and version that
                // followed it are dropped.
                if (StringUtils.StringStartsWith(forgeTypeId, FAMILYTYPE_PREFIX, true))
                    return FAMILYTYPE_PREFIX;
            }

            return forgeTypeId;
        }

        /// <summary>
        /// Expression-bodied getter, so every read builds a new list of new ForgeTypeId objects.
        /// Callers can modify the list they receive without affecting later reads, but each read
        /// allocates the whole list again. Each entry carries a fixed version suffix, mostly
        /// "-1.0.0" or "-2.0.0" and once "-1.0.1", so matching an id of another version means
        /// comparing strings from TypeIdWithoutVersionPart. The number spec at "-2.0.0" appears
        /// twice. No family-type ids are listed; those are recognized by IsFamilyType instead.
        /// </summary>
        public static List<ForgeTypeId> ParameterType_SpecTypeIds =>
            new List<ForgeTypeId>()
            {
                         new ForgeTypeId("autodesk.spec:spec.string-2.0.0"),
                        new ForgeTypeId("autodesk.spec:spec.int64-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:number-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:length-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:area-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:volume-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:angle-2.0.0"),
                        new ForgeTypeId("autodesk.spec.string:url-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:material-1.0.0"),
                        new ForgeTypeId("autodesk.spec:spec.bool-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:force-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:linearForce-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:areaForce-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:moment-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:numberOfPoles-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:number-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:loadClassification-1.0.0"),
                        new ForgeTypeId("autodesk.spec.reference:image-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:multilineText-2.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:density-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.energy:energy-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:friction-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:power-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:powerDensity-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:pressure-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:temperature-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:velocity-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:airFlow-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:ductSize-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:crossSection-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:heatGain-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:current-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:potential-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:frequency-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:illuminance-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:luminousFlux-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:power-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:roughness-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:apparentPower-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:powerDensity-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.piping:density-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:flow-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:friction-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:pressure-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:temperature-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:velocity-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:viscosity-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:pipeSize-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:roughness-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.structural:stress-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:unitWeight-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:thermalExpansionCoefficient-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:linearMoment-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:pointSpringCoefficient-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:rotationalPointSpringCoefficient-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:lineSpringCoefficient-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:rotationalLineSpringCoefficient-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:areaSpringCoefficient-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.piping:volume-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:viscosity-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.energy:heatTransferCoefficient-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:airFlowDensity-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec:slope-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:coolingLoad-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:coolingLoadDividedByArea-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:coolingLoadDividedByVolume-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:heatingLoad-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:heatingLoadDividedByArea-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:heatingLoadDividedByVolume-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:airFlowDividedByVolume-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:airFlowDividedByCoolingLoad-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:areaDividedByCoolingLoad-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.electrical:wireDiameter-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:slope-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:slope-1.0.0"),
                        new ForgeTypeId("autodesk.spec.measurable:currency-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:efficacy-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:wattage-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:colorTemperature-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:luminousIntensity-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.electrical:luminance-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:areaDividedByHeatingLoad-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:factor-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.electrical:temperature-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:cableTraySize-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:conduitSize-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.structural:reinforcementVolume-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:reinforcementLength-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:demandFactor-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:ductInsulationThickness-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.hvac:ductLiningThickness-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:pipeInsulationThickness-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.energy:thermalResistance-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.energy:thermalMass-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:acceleration-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:barDiameter-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:crackWidth-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:displacement-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:energy-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.structural:frequency-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:mass-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:massPerUnitLength-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:momentOfInertia-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:surfaceAreaPerUnitLength-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:period-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:pulsation-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:reinforcementArea-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:reinforcementAreaPerUnitLength-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:reinforcementCover-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:reinforcementSpacing-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:rotation-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:sectionArea-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:sectionDimension-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:sectionModulus-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:sectionProperty-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:velocity-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:warpingConstant-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:weight-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.structural:weightPerUnitLength-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.energy:thermalConductivity-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.energy:specificHeat-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.energy:specificHeatOfVaporization-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.energy:permeability-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.electrical:resistivity-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec:massDensity-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.structural:massPerUnitArea-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.piping:pipeDimension-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.piping:mass-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:pipeMassPerUnitLength-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec.hvac:temperatureDifference-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.piping:temperatureDifference-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.electrical:temperatureDifference-1.0.0"),

                        new ForgeTypeId("autodesk.spec.aec:time-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec:speed-1.0.0"),
                        new ForgeTypeId("autodesk.spec.aec.infrastructure:stationing-1.0.1"),
                        new ForgeTypeId ("autodesk.spec.aec:costPerArea-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec:distance-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec:rotationAngle-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.hvac:angularSpeed-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.hvac:diffusivity-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.hvac:flowPerPower-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.hvac:massPerTime-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.hvac:powerPerFlow-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.electrical:costRateEnergy-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.electrical:costRatePower-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.electrical:powerPerLength-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.energy:isothermalMoistureCapacity-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.energy:thermalGradientCoefficientForMoistureCapacity-2.0.0"),
                        new ForgeTypeId ("autodesk.spec.aec.infrastructure:stationingInterval-2.0.0"),
                        
                        };

    }


}
