/*
 * Builds and caches a lookup that groups parameter spec identifier strings by discipline and pairs
 * each identifier with the text shown for it. The public property is the only way in. On its first
 * read it calls the private populate method, which creates the dictionary and fills seven
 * discipline lists in one pass. Every later read returns that same cached dictionary. Display text
 * comes mostly from the project's resource strings, with a few fixed English literals, and is read
 * once, when the table is built. The dictionary and its lists are shared objects, so any change a
 * caller makes to them is seen by every later caller.
 */
using System.Collections.Generic;

namespace Soap.Revit.BuiltInItemCollection
{
    /// <summary>
    /// All state is static and lives in the single field below, so instances of this class carry
    /// nothing of their own and every caller shares one table.
    /// </summary>
    public class RevitParameterTypes
    {
        /// <summary>
        /// Keys are the discipline names "Common", "Electrical", "Energy", "HVAC",
        /// "Infrastructure", "Piping" and "Structural". Each value is an ordered list of pairs
        /// whose Key is a spec identifier string and whose Value is its display text. The
        /// dictionary uses the default string comparer, so lookups are case-sensitive: indexing
        /// with "hvac" does not find the "HVAC" entry and the indexer throws KeyNotFoundException,
        /// while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, List<KeyValuePair<string, string>>> DisciplineWiseParamTypeList
        {
            get
            {
                // The null test is the only trigger for building. The first read therefore pays
                // for building all seven lists and for every resource lookup they need. Later
                // reads skip straight to the return, and nothing in this class sets the field back
                // to null, so once built the table is kept and reused.
                if (disciplineWiseParamTypeList2022 == null)
                {
                    PopulateParamTypeList2();
                }
                // Returns the cached dictionary itself, not a copy. Adding, removing or reordering
                // entries through the result, or through any list it holds, changes what every
                // later caller receives.
                return disciplineWiseParamTypeList2022;
            }
        }

        /// <summary>
        /// Backing cache for the property, where null means not built yet. It is assigned only
        /// inside PopulateParamTypeList2, which replaces it with a fresh dictionary each time it
        /// runs.
        /// </summary>
        private static Dictionary<string, List<KeyValuePair<string, string>>> disciplineWiseParamTypeList2022;

        /// <summary>
        /// Fills the cache from scratch. It creates a new dictionary, then builds one list per
        /// discipline and adds that list under the discipline's name. Each name is added exactly
        /// once per call, so Dictionary.Add never meets a duplicate key here. A second call would
        /// discard the earlier dictionary rather than merge into it.
        /// </summary>
        private static void PopulateParamTypeList2()
        {
            // The dictionary is assigned to the field before any list is built, so the Add calls
            // below have a target. If a resource lookup further down throws, the field keeps this
            // partly filled dictionary. Because the property only tests for null, a later read
            // returns that partial table as it is and does not rebuild it.
            disciplineWiseParamTypeList2022 = new Dictionary<string, List<KeyValuePair<string, string>>>();

            // Holds specs that belong to no single discipline. Each identifier keeps its version
            // suffix, for example "-2.0.0" on length and "-1.0.0" on concentration. Nothing here
            // strips or normalizes the suffix, so any code comparing against these identifiers
            // must use the full string.
            List<KeyValuePair<string, string>> commonParamList = new List<KeyValuePair<string, string>>();
            // Pairs are appended in source order, and List keeps that order. A consumer that
            // enumerates this list therefore sees entries in exactly the order of these lines, and
            // moving a line moves the entry.
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:airQualityIndex-1.0.0", Soap.Properties.Resources.ParameterType_AirQualityIndex));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:angle-2.0.0", Soap.Properties.Resources.ParameterType_Angle));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:area-2.0.0", Soap.Properties.Resources.ParameterType_Area));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:concentration-1.0.0", Soap.Properties.Resources.ParameterType_Concentration));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:costPerArea-2.0.0", Soap.Properties.Resources.ParameterType_CostperArea));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:decimalSheetLength-2.0.0", Soap.Properties.Resources.ParameterType_DecimalSheetLength));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:distance-2.0.0", Soap.Properties.Resources.ParameterType_Distance));
            // Six Common entries use fixed English literals instead of resource strings: Integer,
            // Image, Material, Multiline Text, Text and URL. Their display text stays the same
            // whatever the resources return, while the other entries follow the resource lookup.
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec:spec.int64-2.0.0", "Integer"));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.reference:image-1.0.0", "Image"));
            // Resource-backed values are read at build time only. Because the table is cached,
            // text that the resources would return differently later, for example after a culture
            // change, is not reflected in an already built table.
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:length-2.0.0", Soap.Properties.Resources.ParameterType_Length));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:massDensity-2.0.0", Soap.Properties.Resources.ParameterType_MassDensity));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:material-1.0.0", "Material"));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:multilineText-2.0.0", "Multiline Text"));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:number-2.0.0", Soap.Properties.Resources.ParameterType_Number));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:rotationAngle-2.0.0", Soap.Properties.Resources.ParameterType_RotationAngle));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:sheetLength-2.0.0", Soap.Properties.Resources.ParameterType_SheetLength));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:siteAngle-2.0.0", Soap.Properties.Resources.ParameterType_SiteAngle));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:slope-2.0.0", Soap.Properties.Resources.ParameterType_Slope));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:soundPressureLevel-1.0.0", Soap.Properties.Resources.ParameterType_SoundPressureLevel));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:speed-2.0.0", Soap.Properties.Resources.ParameterType_Speed));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:time-2.0.0", Soap.Properties.Resources.ParameterType_Time));
            // The plain text spec and the URL spec sit in different identifier namespaces, "spec"
            // and "spec.string", yet both are grouped under Common. Grouping comes from which list
            // an entry is added to.
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec:spec.string-2.0.0", "Text"));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.string:url-2.0.0", "URL"));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:volume-2.0.0", Soap.Properties.Resources.ParameterType_Volume));
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec.measurable:currency-2.0.0", Soap.Properties.Resources.ParameterType_Currency));
            // Version suffixes differ from entry to entry. This identifier ends in -1.0.0, while
            // the integer and text identifiers end in -2.0.0, so no single suffix can be assumed
            // when adding or matching entries.
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.spec:spec.bool-1.0.0", Soap.Properties.Resources.ParameterType_YesNo));
            // Unlike every other identifier in the table, this one has no colon-separated spec
            // name and no version suffix. Code that splits identifiers on ':' or on the last '-'
            // gets a different shape from this entry than from the rest.
            commonParamList.Add(new KeyValuePair<string, string>("autodesk.revit.category.family", Soap.Properties.Resources.ParameterType_FamilyType));
            // Discipline names are literal strings, not resource strings, so they stay stable as
            // dictionary keys no matter what the resources return. Only the pair values vary with
            // the resources.
            disciplineWiseParamTypeList2022.Add("Common", commonParamList);

            // Holds Electrical specs, 26 entries, mostly under the aec.electrical namespace. The
            // display text for several of them is reused in other disciplines, as noted at those
            // entries.
            List<KeyValuePair<string, string>> electricalParamList = new List<KeyValuePair<string, string>>();
            // The identifier and its resource name match here, but not everywhere, so neither name
            // can be derived from the other. The heat transfer entry under Energy is one case
            // where they differ.
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:apparentPower-2.0.0", Soap.Properties.Resources.ParameterType_ApparentPower));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:apparentPowerDensity-1.0.0", Soap.Properties.Resources.ParameterType_ApparentPowerDensity));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:cableTraySize-2.0.0", Soap.Properties.Resources.ParameterType_CableTraySize));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:colorTemperature-2.0.0", Soap.Properties.Resources.ParameterType_ColorTemperature));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:conduitSize-2.0.0", Soap.Properties.Resources.ParameterType_ConduitSize));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:costRateEnergy-2.0.0", Soap.Properties.Resources.ParameterType_CostRateEnergy));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:costRatePower-2.0.0", Soap.Properties.Resources.ParameterType_CostRatePower));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:current-2.0.0", Soap.Properties.Resources.ParameterType_Current));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:demandFactor-2.0.0", Soap.Properties.Resources.ParameterType_DemandFactor));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:efficacy-2.0.0", Soap.Properties.Resources.ParameterType_Efficacy));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:potential-2.0.0", Soap.Properties.Resources.ParameterType_ElectricalPotential));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:resistivity-2.0.0", Soap.Properties.Resources.ParameterType_ElectricalResistivity));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:frequency-2.0.0", Soap.Properties.Resources.ParameterType_Frequency));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:illuminance-2.0.0", Soap.Properties.Resources.ParameterType_Illuminance));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:loadClassification-1.0.0", Soap.Properties.Resources.ParameterType_LoadClassification));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:luminance-2.0.0", Soap.Properties.Resources.ParameterType_Luminance));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:luminousFlux-2.0.0", Soap.Properties.Resources.ParameterType_LuminousFlux));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:luminousIntensity-2.0.0", Soap.Properties.Resources.ParameterType_LuminousIntensity));
            // This identifier is in the plain aec namespace, not aec.electrical, yet it is listed
            // under Electrical. Code must not infer a pair's discipline from its identifier
            // prefix; only the dictionary key it sits under says that.
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec:numberOfPoles-2.0.0", Soap.Properties.Resources.ParameterType_NumberofPoles));
            // Display texts are not unique across disciplines. ParameterType_Power is used here
            // and again for the HVAC power spec, which has a different identifier. A display name
            // alone cannot tell which spec was picked, so keep the identifier or the discipline
            // alongside it.
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:power-2.0.0", Soap.Properties.Resources.ParameterType_Power));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:powerDensity-2.0.0", Soap.Properties.Resources.ParameterType_PowerDensity));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:powerPerLength-2.0.0", Soap.Properties.Resources.ParameterType_PowerperLength));
            // The temperature text is shared by three entries, here and under HVAC and Piping,
            // each with its own identifier. The same holds for temperature difference on the next
            // line.
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:temperature-2.0.0", Soap.Properties.Resources.ParameterType_Temperature));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:temperatureDifference-2.0.0", Soap.Properties.Resources.ParameterType_TemperatureDifference));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:wattage-2.0.0", Soap.Properties.Resources.ParameterType_Wattage));
            electricalParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.electrical:wireDiameter-2.0.0", Soap.Properties.Resources.ParameterType_WireDiameter));
            // After this Add, the Electrical list is reachable only through the dictionary. The
            // local variable is not used again, so later changes can come only from code that
            // receives the list via the property.
            disciplineWiseParamTypeList2022.Add("Electrical", electricalParamList);

            // Holds Energy specs, eleven entries, all under the aec.energy namespace. The energy
            // spec's display text is reused by the structural energy entry, so two different
            // identifiers show the same label.
            List<KeyValuePair<string, string>> energyParamList = new List<KeyValuePair<string, string>>();
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:energy-2.0.0", Soap.Properties.Resources.ParameterType_Energy));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:heatCapacityPerArea-2.0.0", Soap.Properties.Resources.ParameterType_HeatCapacityperArea));
            // The resource name here, CoefficientofHeatTransfer, uses a different word order from
            // the identifier, heatTransferCoefficient. Searching the code for one name will not
            // turn up the other.
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:heatTransferCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_CoefficientofHeatTransfer));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:isothermalMoistureCapacity-2.0.0", Soap.Properties.Resources.ParameterType_IsothermalMoistureCapacity));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:permeability-2.0.0", Soap.Properties.Resources.ParameterType_Permeability));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:specificHeat-2.0.0", Soap.Properties.Resources.ParameterType_SpecificHeat));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:specificHeatOfVaporization-2.0.0", Soap.Properties.Resources.ParameterType_SpecificHeatofVaporization));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:thermalConductivity-2.0.0", Soap.Properties.Resources.ParameterType_ThermalConductivity));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:thermalGradientCoefficientForMoistureCapacity-2.0.0", Soap.Properties.Resources.ParameterType_ThermalGradientCoefficientforMoistureCapacity));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:thermalMass-2.0.0", Soap.Properties.Resources.ParameterType_ThermalMass));
            energyParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.energy:thermalResistance-2.0.0", Soap.Properties.Resources.ParameterType_ThermalResistance));
            // Energy is added after Electrical and before HVAC. Each list is complete before it is
            // added, and no list is touched again after its Add.
            disciplineWiseParamTypeList2022.Add("Energy", energyParamList);

            // Holds HVAC specs, 34 entries, the largest group after Structural. Ten of its display
            // texts recur under Piping with different identifiers: density, friction, mass per
            // time, pressure, roughness, slope, temperature, temperature difference, velocity and
            // viscosity.
            List<KeyValuePair<string, string>> hvacParamList = new List<KeyValuePair<string, string>>();
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:airFlow-2.0.0", Soap.Properties.Resources.ParameterType_AirFlow));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:airFlowDensity-2.0.0", Soap.Properties.Resources.ParameterType_AirFlowDensity));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:airFlowDividedByCoolingLoad-2.0.0", Soap.Properties.Resources.ParameterType_AirFlowdividedbyCoolingLoad));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:airFlowDividedByVolume-2.0.0", Soap.Properties.Resources.ParameterType_AirFlowdividedbyVolume));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:angularSpeed-2.0.0", Soap.Properties.Resources.ParameterType_AngularSpeed));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:areaDividedByCoolingLoad-2.0.0", Soap.Properties.Resources.ParameterType_AreadividedbyCoolingLoad));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:areaDividedByHeatingLoad-2.0.0", Soap.Properties.Resources.ParameterType_AreadividedbyHeatingLoad));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:coolingLoad-2.0.0", Soap.Properties.Resources.ParameterType_CoolingLoad));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:coolingLoadDividedByArea-2.0.0", Soap.Properties.Resources.ParameterType_CoolingLoaddividedbyArea));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:coolingLoadDividedByVolume-2.0.0", Soap.Properties.Resources.ParameterType_CoolingLoaddividedbyVolume));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:crossSection-2.0.0", Soap.Properties.Resources.ParameterType_CrossSection));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:density-2.0.0", Soap.Properties.Resources.ParameterType_Density));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:diffusivity-2.0.0", Soap.Properties.Resources.ParameterType_Diffusivity));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:ductInsulationThickness-2.0.0", Soap.Properties.Resources.ParameterType_DuctInsulationThickness));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:ductLiningThickness-2.0.0", Soap.Properties.Resources.ParameterType_DuctLiningThickness));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:ductSize-2.0.0", Soap.Properties.Resources.ParameterType_DuctSize));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:factor-2.0.0", Soap.Properties.Resources.ParameterType_Factor));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:flowPerPower-2.0.0", Soap.Properties.Resources.ParameterType_FlowperPower));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:friction-2.0.0", Soap.Properties.Resources.ParameterType_Friction));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:heatGain-2.0.0", Soap.Properties.Resources.ParameterType_HeatGain));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:heatingLoad-2.0.0", Soap.Properties.Resources.ParameterType_HeatingLoad));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:heatingLoadDividedByArea-2.0.0", Soap.Properties.Resources.ParameterType_HeatingLoaddividedbyArea));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:heatingLoadDividedByVolume-2.0.0", Soap.Properties.Resources.ParameterType_HeatingLoaddividedbyVolume));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:massPerTime-2.0.0", Soap.Properties.Resources.ParameterType_MassperTime));
            // Same display text as the electrical power entry but a different identifier. A lookup
            // from display text back to identifier would need the discipline to decide between the
            // two.
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:power-2.0.0", Soap.Properties.Resources.ParameterType_Power));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:powerDensity-2.0.0", Soap.Properties.Resources.ParameterType_PowerDensity));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:powerPerFlow-2.0.0", Soap.Properties.Resources.ParameterType_PowerperFlow));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:pressure-2.0.0", Soap.Properties.Resources.ParameterType_Pressure));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:roughness-2.0.0", Soap.Properties.Resources.ParameterType_Roughness));
            // Slope appears three times in the table. The Common entry, this HVAC entry and the
            // Piping entry all use the same display text, each with a different identifier.
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:slope-2.0.0", Soap.Properties.Resources.ParameterType_Slope));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:temperature-2.0.0", Soap.Properties.Resources.ParameterType_Temperature));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:temperatureDifference-2.0.0", Soap.Properties.Resources.ParameterType_TemperatureDifference));
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:velocity-2.0.0", Soap.Properties.Resources.ParameterType_Velocity));
            // The viscosity identifier is shown with the DynamicViscosity resource text. The
            // Piping viscosity entry does the same, so both show the same label for different
            // identifiers.
            hvacParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.hvac:viscosity-2.0.0", Soap.Properties.Resources.ParameterType_DynamicViscosity));
            // Discipline keys mix case styles ("HVAC" is all capitals, the others are capitalized
            // words). With the default case-sensitive comparer, callers must use these exact
            // spellings.
            disciplineWiseParamTypeList2022.Add("HVAC", hvacParamList);

            // Holds Infrastructure specs, only two entries: stationing and its interval.
            List<KeyValuePair<string, string>> infrastructureParamList = new List<KeyValuePair<string, string>>();
            infrastructureParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.infrastructure:stationing-2.0.0", Soap.Properties.Resources.ParameterType_Stationing));
            infrastructureParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.infrastructure:stationingInterval-2.0.0", Soap.Properties.Resources.ParameterType_StationingInterval));
            // Worked example: after the table is built,
            // DisciplineWiseParamTypeList["Infrastructure"] returns this two-item list. Its first
            // pair has Key "autodesk.spec.aec.infrastructure:stationing-2.0.0" and Value
            // ParameterType_Stationing as read at build time.
            disciplineWiseParamTypeList2022.Add("Infrastructure", infrastructureParamList);

            // Holds Piping specs, 17 entries, all under the aec.piping namespace. Most of their
            // display texts are shared with HVAC or Structural entries.
            List<KeyValuePair<string, string>> pipingParamList = new List<KeyValuePair<string, string>>();
            // Density text is shared with the HVAC density entry. The two differ only in their
            // identifiers, hvac versus piping.
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:density-2.0.0", Soap.Properties.Resources.ParameterType_Density));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:flow-2.0.0", Soap.Properties.Resources.ParameterType_Flow));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:friction-2.0.0", Soap.Properties.Resources.ParameterType_Friction));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:mass-2.0.0", Soap.Properties.Resources.ParameterType_Mass));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:massPerTime-2.0.0", Soap.Properties.Resources.ParameterType_MassperTime));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:pipeDimension-2.0.0", Soap.Properties.Resources.ParameterType_PipeDimension));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:pipeInsulationThickness-2.0.0", Soap.Properties.Resources.ParameterType_PipeInsulationThickness));
            // The pipe-specific identifier pipeMassPerUnitLength uses the general
            // MassperUnitLength text, the same text as the structural massPerUnitLength entry. The
            // two look identical in a list although their identifiers differ.
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:pipeMassPerUnitLength-2.0.0", Soap.Properties.Resources.ParameterType_MassperUnitLength));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:pipeSize-2.0.0", Soap.Properties.Resources.ParameterType_PipeSize));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:pressure-2.0.0", Soap.Properties.Resources.ParameterType_Pressure));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:roughness-2.0.0", Soap.Properties.Resources.ParameterType_Roughness));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:slope-2.0.0", Soap.Properties.Resources.ParameterType_Slope));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:temperature-2.0.0", Soap.Properties.Resources.ParameterType_Temperature));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:temperatureDifference-2.0.0", Soap.Properties.Resources.ParameterType_TemperatureDifference));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:velocity-2.0.0", Soap.Properties.Resources.ParameterType_Velocity));
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:viscosity-2.0.0", Soap.Properties.Resources.ParameterType_DynamicViscosity));
            // Volume shares its display text with the Common volume entry, whose identifier is in
            // the plain aec namespace rather than aec.piping.
            pipingParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.piping:volume-2.0.0", Soap.Properties.Resources.ParameterType_Volume));
            // Piping is added before Structural. Each discipline name is distinct, so none of
            // these seven Add calls can throw for a duplicate key.
            disciplineWiseParamTypeList2022.Add("Piping", pipingParamList);

            // Holds Structural specs, the largest group at 46 entries. Several display texts here
            // are shared with other disciplines: Energy with the Energy list, Frequency with
            // Electrical, Mass and MassperUnitLength with Piping, and Velocity with HVAC and
            // Piping.
            List<KeyValuePair<string, string>> structuralParamList = new List<KeyValuePair<string, string>>();
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:acceleration-2.0.0", Soap.Properties.Resources.ParameterType_Acceleration));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:areaForce-2.0.0", Soap.Properties.Resources.ParameterType_AreaForce));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:areaForceScale-2.0.0", Soap.Properties.Resources.ParameterType_AreaForceScale));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:areaSpringCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_AreaSpringCoefficient));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:barDiameter-2.0.0", Soap.Properties.Resources.ParameterType_BarDiameter));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:crackWidth-2.0.0", Soap.Properties.Resources.ParameterType_CrackWidth));
            // The displacement identifier maps to the DisplacementDeflection resource. Its
            // resource name differs from the identifier, so a search by one name will not find the
            // other.
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:displacement-2.0.0", Soap.Properties.Resources.ParameterType_DisplacementDeflection));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:energy-2.0.0", Soap.Properties.Resources.ParameterType_Energy));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:force-2.0.0", Soap.Properties.Resources.ParameterType_Force));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:forceScale-2.0.0", Soap.Properties.Resources.ParameterType_ForceScale));
            // Same display text as the electrical frequency entry. Only the identifier's
            // namespace, structural versus electrical, tells the two apart.
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:frequency-2.0.0", Soap.Properties.Resources.ParameterType_Frequency));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:lineSpringCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_LineSpringCoefficient));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:linearForce-2.0.0", Soap.Properties.Resources.ParameterType_LinearForce));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:linearForceScale-2.0.0", Soap.Properties.Resources.ParameterType_LinearForceScale));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:linearMoment-2.0.0", Soap.Properties.Resources.ParameterType_LinearMoment));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:linearMomentScale-2.0.0", Soap.Properties.Resources.ParameterType_LinearMomentScale));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:mass-2.0.0", Soap.Properties.Resources.ParameterType_Mass));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:massPerUnitArea-2.0.0", Soap.Properties.Resources.ParameterType_MassperUnitArea));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:massPerUnitLength-2.0.0", Soap.Properties.Resources.ParameterType_MassperUnitLength));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:moment-2.0.0", Soap.Properties.Resources.ParameterType_Moment));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:momentOfInertia-2.0.0", Soap.Properties.Resources.ParameterType_MomentofInertia));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:momentScale-2.0.0", Soap.Properties.Resources.ParameterType_MomentScale));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:period-2.0.0", Soap.Properties.Resources.ParameterType_Period));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:pointSpringCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_PointSpringCoefficient));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:pulsation-2.0.0", Soap.Properties.Resources.ParameterType_Pulsation));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:reinforcementArea-2.0.0", Soap.Properties.Resources.ParameterType_ReinforcementArea));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:reinforcementAreaPerUnitLength-2.0.0", Soap.Properties.Resources.ParameterType_ReinforcementAreaperUnitLength));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:reinforcementCover-2.0.0", Soap.Properties.Resources.ParameterType_ReinforcementCover));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:reinforcementLength-2.0.0", Soap.Properties.Resources.ParameterType_ReinforcementLength));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:reinforcementSpacing-2.0.0", Soap.Properties.Resources.ParameterType_ReinforcementSpacing));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:reinforcementVolume-2.0.0", Soap.Properties.Resources.ParameterType_ReinforcementVolume));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:rotation-2.0.0", Soap.Properties.Resources.ParameterType_Rotation));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:rotationalLineSpringCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_RotationalLineSpringCoefficient));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:rotationalPointSpringCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_RotationalPointSpringCoefficient));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:sectionArea-2.0.0", Soap.Properties.Resources.ParameterType_SectionArea));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:sectionDimension-2.0.0", Soap.Properties.Resources.ParameterType_SectionDimension));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:sectionModulus-2.0.0", Soap.Properties.Resources.ParameterType_SectionModulus));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:sectionProperty-2.0.0", Soap.Properties.Resources.ParameterType_SectionProperty));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:stress-2.0.0", Soap.Properties.Resources.ParameterType_Stress));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:surfaceAreaPerUnitLength-2.0.0", Soap.Properties.Resources.ParameterType_SurfaceAreaperUnitLength));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:thermalExpansionCoefficient-2.0.0", Soap.Properties.Resources.ParameterType_ThermalExpansionCoefficient));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:unitWeight-2.0.0", Soap.Properties.Resources.ParameterType_UnitWeight));
            // Velocity is the third entry using this text, after HVAC and Piping. Each has its own
            // identifier under its own discipline namespace.
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:velocity-2.0.0", Soap.Properties.Resources.ParameterType_Velocity));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:warpingConstant-2.0.0", Soap.Properties.Resources.ParameterType_WarpingConstant));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:weight-2.0.0", Soap.Properties.Resources.ParameterType_Weight));
            structuralParamList.Add(new KeyValuePair<string, string>("autodesk.spec.aec.structural:weightPerUnitLength-2.0.0", Soap.Properties.Resources.ParameterType_WeightperUnitLength));
            // Structural is the last of the seven keys. Once this Add returns, the dictionary is
            // complete, and the property hands out this same object on every later read.
            disciplineWiseParamTypeList2022.Add("Structural", structuralParamList);
        }
    }
}
