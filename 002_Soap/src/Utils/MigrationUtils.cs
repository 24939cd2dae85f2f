/*
 * Converts between Revit's string type identifiers and the older enum or integer codes for
 * parameter groups, parameter types and unit symbols. An identifier here has the form namespace,
 * colon, name and usually a "-major.minor.patch" suffix, as in
 * "autodesk.parameter.group:phasing-1.0.0". The two parsing methods first pass their input through
 * ForgeTypeUtils.ForgeTypeId_WithoutVersionPart and then compare the result with unversioned
 * names. The three generating methods return names whose suffix is written into each case. No
 * fields or shared state exist, so the methods can be called in any order. A failed lookup gives
 * BuiltInParameterGroup.INVALID, ParameterType.Invalid, string.Empty or null, depending on the
 * method.
 */
using Autodesk.Revit.DB;

namespace Soap.Utils
{
    /// <summary>
    /// Holds only static methods, each built around one switch. Two methods form a pair:
    /// GetBuiltInParameterGroupFromForgeId and GetForgeTypeIdFromBuiltInParameterGroup.
    /// GetParameterTypeCodeFromForgeId and GetForgeTypeIdForParmeterTypeCode are a looser pair,
    /// because one speaks the ParameterType enum and the other plain integers. When you add or
    /// rename a mapping, change both sides of its pair, or a value converted one way will not come
    /// back the same way.
    /// </summary>
    public class MigrationUtils
    {
        /// <summary>
        /// Parses a parameter group identifier into a BuiltInParameterGroup value. The version is
        /// removed first, so the suffix on the input does not choose the case; only the namespace
        /// and name do. If the stripped value is blank, or matches no label, the method falls
        /// through to BuiltInParameterGroup.INVALID. This method's own code throws nothing for an
        /// unknown string.
        /// </summary>
        public static BuiltInParameterGroup GetBuiltInParameterGroupFromForgeId(string forgeTypeId)
        {
            // The case labels below carry no version suffix. A versioned string such as
            // "autodesk.revit.group:routeAnalysis-1.0.0" can therefore only reach its label
            // through this stripped text. If this call were removed, strings produced by
            // GetForgeTypeIdFromBuiltInParameterGroup would no longer equal the labels and would
            // come back as INVALID.
            var empty = ForgeTypeUtils.ForgeTypeId_WithoutVersionPart(forgeTypeId);
            // A null, empty or whitespace-only stripped value skips the switch and reaches the
            // INVALID return at the end. A blank identifier and an unrecognised one therefore give
            // the caller the same result, and there is no separate error path to handle.
            if (!string.IsNullOrWhiteSpace(empty))
            {
                // A C# switch on a string compares with exact, case-sensitive ordinal equality.
                // "autodesk.parameter.group:Phasing" would miss the phasing label. The namespace
                // must match as well as the name. "autodesk.revit.group:phasing" returns INVALID,
                // because only the "autodesk.parameter.group:" form of that name is listed.
                switch (empty)
                {
                    // Pairs with the PG_ROUTE_ANALYSIS case of
                    // GetForgeTypeIdFromBuiltInParameterGroup, which returns this name plus
                    // "-1.0.0". Once that suffix is stripped, its output lands back on this label.
                    // The compiler rejects duplicate string labels, so exactly one label can match
                    // and the order of labels has no effect on the result.
                    case "autodesk.revit.group:routeAnalysis":
                        return BuiltInParameterGroup.PG_ROUTE_ANALYSIS;
                    case "autodesk.revit.group:wallCrossSectionDefinition":
                        return BuiltInParameterGroup.PG_WALL_CROSS_SECTION_DEFINITION;
                    case "autodesk.revit.group:termination":
                        return BuiltInParameterGroup.PG_TERMINATION;
                    // Labels under "autodesk.parameter.group:" and "autodesk.revit.group:" are
                    // interleaved throughout this switch. When adding a group, copy the exact
                    // namespace its identifier uses. A label written under the other prefix
                    // compiles, but an input in the real namespace will not match it.
                    case "autodesk.parameter.group:electricalEngineering":
                        return BuiltInParameterGroup.PG_ELECTRICAL_ENGINEERING;
                    // The primaryUnits and alternateUnits labels are separate entries with
                    // separate enum values. The reverse method writes each back under
                    // "autodesk.revit.group:" with "-1.0.0", so each of the two survives a round
                    // trip unchanged.
                    case "autodesk.revit.group:primaryUnits":
                        return BuiltInParameterGroup.PG_PRIMARY_UNITS;
                    case "autodesk.revit.group:alternateUnits":
                        return BuiltInParameterGroup.PG_ALTERNATE_UNITS;
                    case "autodesk.parameter.group:electricalAnalysis":
                        return BuiltInParameterGroup.PG_ELECTRICAL_ANALYSIS;
                    case "autodesk.parameter.group:lifeSafety":
                        return BuiltInParameterGroup.PG_LIFE_SAFETY;
                    // The truss family groups (top chord here; vertical web, bottom chord and
                    // diagonal web below) each need their whole name. A partial string such as
                    // "autodesk.revit.group:trussFamily" matches none of them and returns INVALID.
                    case "autodesk.revit.group:trussFamilyTopChord":
                        return BuiltInParameterGroup.PG_TRUSS_FAMILY_TOP_CHORD;
                    case "autodesk.parameter.group:greenBuilding":
                        return BuiltInParameterGroup.PG_GREEN_BUILDING;
                    // The railing system family and segment groups are spread through the switch:
                    // top rail here, then pattern remainder, secondary handrails, handrails,
                    // segment pattern, pattern repeat, posts, and the U and V grids. Each has its
                    // own label, and the reverse method writes each one back with "-1.0.0".
                    case "autodesk.revit.group:railingSystemFamilyTopRail":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_FAMILY_TOP_RAIL;
                    case "autodesk.revit.group:trussFamilyVertWeb":
                        return BuiltInParameterGroup.PG_TRUSS_FAMILY_VERT_WEB;
                    case "autodesk.parameter.group:construction":
                        return BuiltInParameterGroup.PG_CONSTRUCTION;
                    // Horizontal and vertical curtain mullions are different labels and different
                    // enum values. This one is curtainMullionHoriz; curtainMullionVert comes
                    // later. No shorter name such as "curtainMullion" is listed, so one would fall
                    // through to INVALID.
                    case "autodesk.revit.group:curtainMullionHoriz":
                        return BuiltInParameterGroup.PG_CURTAIN_MULLION_HORIZ;
                    case "autodesk.revit.group:trussFamilyBottomChord":
                        return BuiltInParameterGroup.PG_TRUSS_FAMILY_BOTTOM_CHORD;
                    case "autodesk.revit.group:trussFamilyDiagWeb":
                        return BuiltInParameterGroup.PG_TRUSS_FAMILY_DIAG_WEB;
                    // The label is matched whole, so
                    // "autodesk.revit.group:railingSystemSegmentPattern" with no suffix word would
                    // not reach this case. The nearest listed names are
                    // railingSystemSegmentPatternRemainder here and
                    // railingSystemSegmentPatternRepeat further down, plus
                    // railingSystemFamilySegmentPattern.
                    case "autodesk.revit.group:railingSystemSegmentPatternRemainder":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_PATTERN_REMAINDER;
                    case "autodesk.revit.group:stairsCalculatorRules":
                        return BuiltInParameterGroup.PG_STAIRS_CALCULATOR_RULES;
                    // geometryPositioning is its own label and returns PG_GEOMETRY_POSITIONING,
                    // not PG_GEOMETRY. Only the "dimensions" and "geometry" names under
                    // "autodesk.parameter.group:" lead to PG_GEOMETRY.
                    case "autodesk.revit.group:geometryPositioning":
                        return BuiltInParameterGroup.PG_GEOMETRY_POSITIONING;
                    case "autodesk.parameter.group:mechanicalLoads":
                        return BuiltInParameterGroup.PG_MECHANICAL_LOADS;
                    case "autodesk.parameter.group:plumbing":
                        return BuiltInParameterGroup.PG_PLUMBING;
                    case "autodesk.revit.group:curtainMullionVert":
                        return BuiltInParameterGroup.PG_CURTAIN_MULLION_VERT;
                    // forces, moments and releasesMemberForces are three separate
                    // "autodesk.parameter.group:" labels with three separate results. Only an
                    // exact name match picks one of them.
                    case "autodesk.parameter.group:forces":
                        return BuiltInParameterGroup.PG_FORCES;
                    case "autodesk.parameter.group:constraints":
                        return BuiltInParameterGroup.PG_CONSTRAINTS;
                    case "autodesk.revit.group:stairsOpenEndConnection":
                        return BuiltInParameterGroup.PG_STAIRS_OPEN_END_CONNECTION;
                    // The label is spelled "curtainGridn2", with an "n" before the digit, and the
                    // reverse method writes the same spelling for PG_CURTAIN_GRID_2. The two must
                    // change together, or the round trip for this group breaks. curtainGridn1,
                    // curtainMullionn1, curtainMullionn2, profilen1 and profilen2 follow the same
                    // spelling and the same rule.
                    case "autodesk.revit.group:curtainGridn2":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID_2;
                    case "autodesk.revit.group:stairsSupports":
                        return BuiltInParameterGroup.PG_STAIRS_SUPPORTS;
                    // Pairs with the PG_CURTAIN_MULLION_2 case of the reverse method. There,
                    // "autodesk.revit.group:curtainMullionn2-1.0.0" is written, and after
                    // stripping it comes back to this label.
                    case "autodesk.revit.group:curtainMullionn2":
                        return BuiltInParameterGroup.PG_CURTAIN_MULLION_2;
                    case "autodesk.parameter.group:slabShapeEdit":
                        return BuiltInParameterGroup.PG_SLAB_SHAPE_EDIT;
                    case "autodesk.revit.group:patternApplication":
                        return BuiltInParameterGroup.PG_PATTERN_APPLICATION;
                    // rebarArray and rebarSystemLayers are separate "autodesk.parameter.group:"
                    // labels. couplerArray, two labels on, is a third, independent entry; nothing
                    // here groups them.
                    case "autodesk.parameter.group:rebarArray":
                        return BuiltInParameterGroup.PG_REBAR_ARRAY;
                    // "autodesk.revit.group:curtainGrid" is matched whole. It does not also catch
                    // curtainGridU, curtainGridV, curtainGridVert, curtainGridHoriz or the
                    // numbered curtainGridn1 and curtainGridn2. Each of those has its own label
                    // and enum value.
                    case "autodesk.revit.group:curtainGrid":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID;
                    case "autodesk.parameter.group:couplerArray":
                        return BuiltInParameterGroup.PG_COUPLER_ARRAY;
                    case "autodesk.revit.group:fabricationProductData":
                        return BuiltInParameterGroup.PG_FABRICATION_PRODUCT_DATA;
                    case "autodesk.revit.group:curtainGridU":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID_U;
                    // reference is an "autodesk.revit.group:" name. A string that puts it under
                    // "autodesk.parameter.group:" matches nothing and gives INVALID.
                    case "autodesk.revit.group:reference":
                        return BuiltInParameterGroup.PG_REFERENCE;
                    // "autodesk.parameter.group:structural" is an exact label. structuralAnalysis,
                    // structuralSectionDimensions and the revit-namespace
                    // structuralSectionGeometry are separate labels, so a longer name never lands
                    // here by prefix.
                    case "autodesk.parameter.group:structural":
                        return BuiltInParameterGroup.PG_STRUCTURAL;
                    // pattern and patternApplication are distinct labels. An exact match on
                    // "autodesk.revit.group:pattern" returns PG_PATTERN and does not consider the
                    // longer name.
                    case "autodesk.revit.group:pattern":
                        return BuiltInParameterGroup.PG_PATTERN;
                    case "autodesk.parameter.group:electricalCircuiting":
                        return BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING;
                    // text, graphics, data, general, title and visibility are short
                    // "autodesk.parameter.group:" names. Each maps to its own PG_ value, and each
                    // is written back by the reverse method with "-1.0.0" appended.
                    case "autodesk.parameter.group:text":
                        return BuiltInParameterGroup.PG_TEXT;
                    case "autodesk.parameter.group:graphics":
                        return BuiltInParameterGroup.PG_GRAPHICS;
                    case "autodesk.revit.group:underlay":
                        return BuiltInParameterGroup.PG_UNDERLAY;
                    case "autodesk.parameter.group:electricalLighting":
                        return BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING;
                    case "autodesk.parameter.group:materials":
                        return BuiltInParameterGroup.PG_MATERIALS;
                    case "autodesk.revit.group:curtainGridV":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID_V;
                    // Stair groups use both "stair" and "stairs" spellings: stairTreads,
                    // stairRisers and stairStringers, but stairsCalculatorRules,
                    // stairsOpenEndConnection, stairsSupports, stairsTreadsRisers and
                    // stairsWinders. The label must match the identifier's exact spelling.
                    case "autodesk.revit.group:stairTreads":
                        return BuiltInParameterGroup.PG_STAIR_TREADS;
                    case "autodesk.revit.group:railingSystemSecondaryFamilyHandrails":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_SECONDARY_FAMILY_HANDRAILS;
                    case "autodesk.revit.group:stairRisers":
                        return BuiltInParameterGroup.PG_STAIR_RISERS;
                    case "autodesk.revit.group:stairStringers":
                        return BuiltInParameterGroup.PG_STAIR_STRINGERS;
                    // The adskModelProperties name sits under "autodesk.parameter.group:". Its
                    // reverse case in GetForgeTypeIdFromBuiltInParameterGroup writes the same
                    // namespace and name with "-1.0.0".
                    case "autodesk.parameter.group:adskModelProperties":
                        return BuiltInParameterGroup.PG_ADSK_MODEL_PROPERTIES;
                    case "autodesk.parameter.group:rebarSystemLayers":
                        return BuiltInParameterGroup.PG_REBAR_SYSTEM_LAYERS;
                    case "autodesk.parameter.group:divisionGeometry":
                        return BuiltInParameterGroup.PG_DIVISION_GEOMETRY;
                    // curtainGridVert and curtainGridHoriz (a few labels down) are separate from
                    // curtainGridV and curtainGridU above. Each of the four returns a different
                    // enum value.
                    case "autodesk.revit.group:curtainGridVert":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID_VERT;
                    case "autodesk.revit.group:curtainGridn1":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID_1;
                    // secondaryEnd and primaryEnd are separate "autodesk.parameter.group:" labels.
                    // They return PG_SECONDARY_END and PG_PRIMARY_END respectively.
                    case "autodesk.parameter.group:secondaryEnd":
                        return BuiltInParameterGroup.PG_SECONDARY_END;
                    case "autodesk.revit.group:curtainGridHoriz":
                        return BuiltInParameterGroup.PG_CURTAIN_GRID_HORIZ;
                    case "autodesk.revit.group:display":
                        return BuiltInParameterGroup.PG_DISPLAY;
                    case "autodesk.revit.group:curtainMullionn1":
                        return BuiltInParameterGroup.PG_CURTAIN_MULLION_1;
                    case "autodesk.revit.group:nodes":
                        return BuiltInParameterGroup.PG_NODES;
                    case "autodesk.revit.group:railingSystemFamilyHandrails":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_FAMILY_HANDRAILS;
                    case "autodesk.parameter.group:electrical":
                        return BuiltInParameterGroup.PG_ELECTRICAL;
                    // The continuous rail names are written in lower case after "continuous"
                    // ("continuousrailBeginBottomExtension", and "continuousrailEndTopExtension"
                    // later). Since matching is case-sensitive, "continuousRail..." with a capital
                    // R would not match.
                    case "autodesk.revit.group:continuousrailBeginBottomExtension":
                        return BuiltInParameterGroup.PG_CONTINUOUSRAIL_BEGIN_BOTTOM_EXTENSION;
                    case "autodesk.revit.group:splitProfileDimensions":
                        return BuiltInParameterGroup.PG_SPLIT_PROFILE_DIMENSIONS;
                    case "autodesk.parameter.group:primaryEnd":
                        return BuiltInParameterGroup.PG_PRIMARY_END;
                    // electrical, electricalAnalysis, electricalCircuiting, electricalEngineering,
                    // electricalLighting and this electricalLoads are six independent labels. An
                    // input must name one of them exactly; "electrical" alone returns
                    // PG_ELECTRICAL.
                    case "autodesk.parameter.group:electricalLoads":
                        return BuiltInParameterGroup.PG_ELECTRICAL_LOADS;
                    case "autodesk.revit.group:rotationAbout":
                        return BuiltInParameterGroup.PG_ROTATION_ABOUT;
                    case "autodesk.parameter.group:segmentsFittings":
                        return BuiltInParameterGroup.PG_SEGMENTS_FITTINGS;
                    case "autodesk.revit.group:stairsTreadsRisers":
                        return BuiltInParameterGroup.PG_STAIRS_TREADS_RISERS;
                    // The energy analysis groups are listed one by one: detailed and conceptual
                    // models, building data, detailed model, conceptual model, advanced, room and
                    // space data, and the thermal-properties entry. The parameter-namespace
                    // energyAnalysis label is listed separately, and each maps to its own enum
                    // value.
                    case "autodesk.revit.group:energyAnalysisDetailedAndConceptualModels":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_DETAILED_AND_CONCEPTUAL_MODELS;
                    case "autodesk.revit.group:fitting":
                        return BuiltInParameterGroup.PG_FITTING;
                    case "autodesk.parameter.group:mechanicalAirflow":
                        return BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW;
                    case "autodesk.revit.group:energyAnalysisBuildingData":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_BUILDING_DATA;
                    case "autodesk.revit.group:stairsWinders":
                        return BuiltInParameterGroup.PG_STAIRS_WINDERS;
                    case "autodesk.revit.group:continuousrailEndTopExtension":
                        return BuiltInParameterGroup.PG_CONTINUOUSRAIL_END_TOP_EXTENSION;
                    // "autodesk.parameter.group:mechanical" is matched exactly, apart from
                    // mechanicalLoads and mechanicalAirflow. Each of the three returns its own PG_
                    // value.
                    case "autodesk.parameter.group:mechanical":
                        return BuiltInParameterGroup.PG_MECHANICAL;
                    // "autodesk.parameter.group:dimensions" returns PG_GEOMETRY, as does the
                    // "geometry" label at the end of the switch. The reverse method writes
                    // "autodesk.parameter.group:dimensions-1.0.0" for PG_GEOMETRY. So
                    // "...:geometry-1.0.0" becomes PG_GEOMETRY here and "...:dimensions-1.0.0" on
                    // the way back: the group survives, but the string changes.
                    case "autodesk.parameter.group:dimensions":
                        return BuiltInParameterGroup.PG_GEOMETRY;
                    case "autodesk.revit.group:support":
                        return BuiltInParameterGroup.PG_SUPPORT;
                    // viewExtents and viewCamera are separate "autodesk.revit.group:" labels. Each
                    // has a matching case with "-1.0.0" in the reverse method.
                    case "autodesk.revit.group:viewExtents":
                        return BuiltInParameterGroup.PG_VIEW_EXTENTS;
                    case "autodesk.revit.group:viewCamera":
                        return BuiltInParameterGroup.PG_VIEW_CAMERA;
                    case "autodesk.revit.group:energyAnalysisDetailedModel":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_DETAILED_MODEL;
                    case "autodesk.revit.group:energyAnalysisConceptualModel":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_CONCEPTUAL_MODEL;
                    case "autodesk.revit.group:energyAnalysisAdvanced":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_ADVANCED;
                    case "autodesk.revit.group:energyAnalysisRoomSpaceData":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_ROOM_SPACE_DATA;
                    case "autodesk.revit.group:energyAnalysisBldgConsMtlThermalProps":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS_BLDG_CONS_MTL_THERMAL_PROPS;
                    // analyticalModel and analyticalAlignment are "autodesk.parameter.group:"
                    // names, while analyticalProperties on the next label is an
                    // "autodesk.revit.group:" name. Keep each under its own prefix when editing.
                    case "autodesk.parameter.group:analyticalModel":
                        return BuiltInParameterGroup.PG_ANALYTICAL_MODEL;
                    case "autodesk.revit.group:analyticalProperties":
                        return BuiltInParameterGroup.PG_ANALYTICAL_PROPERTIES;
                    case "autodesk.parameter.group:analyticalAlignment":
                        return BuiltInParameterGroup.PG_ANALYTICAL_ALIGNMENT;
                    case "autodesk.parameter.group:ifc":
                        return BuiltInParameterGroup.PG_IFC;
                    case "autodesk.parameter.group:releasesMemberForces":
                        return BuiltInParameterGroup.PG_RELEASES_MEMBER_FORCES;
                    case "autodesk.parameter.group:structuralAnalysis":
                        return BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS;
                    // Two labels lead to PG_STRUCTURAL_SECTION_GEOMETRY: this
                    // "autodesk.revit.group:structuralSectionGeometry" and
                    // "autodesk.parameter.group:structuralSectionDimensions" just below. The
                    // reverse method writes only the structuralSectionDimensions form. An id
                    // converted from structuralSectionGeometry to the enum and back comes out
                    // under the other name.
                    case "autodesk.revit.group:structuralSectionGeometry":
                        return BuiltInParameterGroup.PG_STRUCTURAL_SECTION_GEOMETRY;
                    // This second route to PG_STRUCTURAL_SECTION_GEOMETRY is the one the reverse
                    // method produces.
                    // "autodesk.parameter.group:structuralSectionDimensions-1.0.0" from that
                    // method lands back here after stripping.
                    case "autodesk.parameter.group:structuralSectionDimensions":
                        return BuiltInParameterGroup.PG_STRUCTURAL_SECTION_GEOMETRY;
                    case "autodesk.parameter.group:moments":
                        return BuiltInParameterGroup.PG_MOMENTS;
                    case "autodesk.parameter.group:identityData":
                        return BuiltInParameterGroup.PG_IDENTITY_DATA;
                    case "autodesk.parameter.group:phasing":
                        return BuiltInParameterGroup.PG_PHASING;
                    case "autodesk.parameter.group:energyAnalysis":
                        return BuiltInParameterGroup.PG_ENERGY_ANALYSIS;
                    // translationIn and rotationAbout (above) are "autodesk.revit.group:" names
                    // with their own enum values. Each is written back with "-1.0.0" by the
                    // reverse method.
                    case "autodesk.revit.group:translationIn":
                        return BuiltInParameterGroup.PG_TRANSLATION_IN;
                    case "autodesk.parameter.group:fireProtection":
                        return BuiltInParameterGroup.PG_FIRE_PROTECTION;
                    case "autodesk.parameter.group:title":
                        return BuiltInParameterGroup.PG_TITLE;
                    // profile, profilen1 and profilen2 are three exact labels returning
                    // PG_PROFILE, PG_PROFILE_1 and PG_PROFILE_2. The "n" in the numbered names is
                    // matched literally, as it is for the curtain grid and mullion labels.
                    case "autodesk.revit.group:profile":
                        return BuiltInParameterGroup.PG_PROFILE;
                    case "autodesk.revit.group:profilen1":
                        return BuiltInParameterGroup.PG_PROFILE_1;
                    case "autodesk.revit.group:profilen2":
                        return BuiltInParameterGroup.PG_PROFILE_2;
                    case "autodesk.parameter.group:lightPhotometrics":
                        return BuiltInParameterGroup.PG_LIGHT_PHOTOMETRICS;
                    case "autodesk.parameter.group:analysisResults":
                        return BuiltInParameterGroup.PG_ANALYSIS_RESULTS;
                    // area and length here are "autodesk.revit.group:" labels. They have nothing
                    // to do with the "autodesk.spec.aec:area" or "autodesk.spec.aec:length"
                    // strings handled by GetParameterTypeCodeFromForgeId, which are a different
                    // namespace and method.
                    case "autodesk.revit.group:area":
                        return BuiltInParameterGroup.PG_AREA;
                    case "autodesk.revit.group:length":
                        return BuiltInParameterGroup.PG_LENGTH;
                    // conceptualEnergyData and conceptualEnergyDataBuildingServices are separate
                    // exact labels. The shorter one does not match the longer input, because the
                    // string switch does not match by prefix.
                    case "autodesk.revit.group:conceptualEnergyData":
                        return BuiltInParameterGroup.PG_CONCEPTUAL_ENERGY_DATA;
                    case "autodesk.revit.group:flexible":
                        return BuiltInParameterGroup.PG_FLEXIBLE;
                    case "autodesk.parameter.group:general":
                        return BuiltInParameterGroup.PG_GENERAL;
                    case "autodesk.parameter.group:data":
                        return BuiltInParameterGroup.PG_DATA;
                    case "autodesk.parameter.group:visibility":
                        return BuiltInParameterGroup.PG_VISIBILITY;
                    case "autodesk.parameter.group:overallLegend":
                        return BuiltInParameterGroup.PG_OVERALL_LEGEND;
                    case "autodesk.revit.group:conceptualEnergyDataBuildingServices":
                        return BuiltInParameterGroup.PG_CONCEPTUAL_ENERGY_DATA_BUILDING_SERVICES;
                    case "autodesk.revit.group:railingSystemFamilySegmentPattern":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_FAMILY_SEGMENT_PATTERN;
                    case "autodesk.revit.group:railingSystemSegmentPatternRepeat":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_PATTERN_REPEAT;
                    // lining and insulation are separate "autodesk.revit.group:" labels returning
                    // PG_LINING and PG_INSULATION. The reverse method has a case for each.
                    case "autodesk.revit.group:lining":
                        return BuiltInParameterGroup.PG_LINING;
                    case "autodesk.revit.group:railingSystemSegmentPosts":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_POSTS;
                    case "autodesk.revit.group:railingSystemSegmentUGrid":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_U_GRID;
                    case "autodesk.revit.group:railingSystemSegmentVGrid":
                        return BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_V_GRID;
                    case "autodesk.revit.group:insulation":
                        return BuiltInParameterGroup.PG_INSULATION;
                    // The name "systemtypeRisedrop" is matched with this exact letter case. The
                    // reverse case for PG_SYSTEMTYPE_RISEDROP writes the same spelling, so the
                    // round trip holds as long as both are kept identical.
                    case "autodesk.revit.group:systemtypeRisedrop":
                        return BuiltInParameterGroup.PG_SYSTEMTYPE_RISEDROP;
                    case "autodesk.revit.group:geoLocation":
                        return BuiltInParameterGroup.PG_GEO_LOCATION;
                    // The last label. Together with "dimensions" above, it makes PG_GEOMETRY
                    // reachable from two names. A string that matches no label leaves the switch
                    // without returning and continues to the INVALID return below.
                    case "autodesk.parameter.group:geometry":
                        return BuiltInParameterGroup.PG_GEOMETRY;
                }
            }
            // Reached for a blank stripped id and for any unmatched string, including correct
            // names with a different letter case or namespace. INVALID is this method's only
            // failure signal, so callers should test for it before using the result.
            return BuiltInParameterGroup.INVALID;
        }

        /// <summary>
        /// Builds the identifier for a BuiltInParameterGroup value, the inverse of
        /// GetBuiltInParameterGroupFromForgeId. The name is chosen by the enum case, and the
        /// version suffix is part of each literal, not computed. INVALID and any enum value without
        /// a case fall to the default and get string.Empty, not null. Callers that only check for
        /// null will miss a failed lookup.
        /// </summary>
        public static string GetForgeTypeIdFromBuiltInParameterGroup(BuiltInParameterGroup builtInParameterGroup)
        {
            // An enum switch can return only one string per value. Groups that the parser reaches
            // from two names, PG_GEOMETRY and PG_STRUCTURAL_SECTION_GEOMETRY, therefore always
            // come back under one chosen name. The order of cases here does not affect the result.
            switch (builtInParameterGroup)
            {
                // Mirrors the routeAnalysis label of the parser. Worked trace: PG_ROUTE_ANALYSIS
                // gives "autodesk.revit.group:routeAnalysis-1.0.0", and once stripped the parser
                // matches "autodesk.revit.group:routeAnalysis" and returns PG_ROUTE_ANALYSIS
                // again.
                case BuiltInParameterGroup.PG_ROUTE_ANALYSIS:
                    return "autodesk.revit.group:routeAnalysis-1.0.0";
                case BuiltInParameterGroup.PG_WALL_CROSS_SECTION_DEFINITION:
                    return "autodesk.revit.group:wallCrossSectionDefinition-1.0.0";
                case BuiltInParameterGroup.PG_TERMINATION:
                    return "autodesk.revit.group:termination-1.0.0";
                case BuiltInParameterGroup.PG_ELECTRICAL_ENGINEERING:
                    return "autodesk.parameter.group:electricalEngineering-1.0.0";
                case BuiltInParameterGroup.PG_PRIMARY_UNITS:
                    return "autodesk.revit.group:primaryUnits-1.0.0";
                case BuiltInParameterGroup.PG_ALTERNATE_UNITS:
                    return "autodesk.revit.group:alternateUnits-1.0.0";
                case BuiltInParameterGroup.PG_ELECTRICAL_ANALYSIS:
                    return "autodesk.parameter.group:electricalAnalysis-1.0.0";
                case BuiltInParameterGroup.PG_LIFE_SAFETY:
                    return "autodesk.parameter.group:lifeSafety";
                // PG_GEOMETRY is written as the "dimensions" name rather than "geometry".
                // GetForgeTypeIdFromBuiltInParameterGroup(PG_GEOMETRY) returns
                // "autodesk.parameter.group:dimensions-1.0.0", and the parser's dimensions label
                // turns that back into PG_GEOMETRY.
                case BuiltInParameterGroup.PG_GEOMETRY:
                    return "autodesk.parameter.group:dimensions-1.0.0";
                case BuiltInParameterGroup.PG_TRUSS_FAMILY_TOP_CHORD:
                    return "autodesk.revit.group:trussFamilyTopChord-1.0.0";
                case BuiltInParameterGroup.PG_GREEN_BUILDING:
                    return "autodesk.parameter.group:greenBuilding-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_FAMILY_TOP_RAIL:
                    return "autodesk.revit.group:railingSystemFamilyTopRail-1.0.0";
                case BuiltInParameterGroup.PG_TRUSS_FAMILY_VERT_WEB:
                    return "autodesk.revit.group:trussFamilyVertWeb-1.0.0";
                case BuiltInParameterGroup.PG_CONSTRUCTION:
                    return "autodesk.parameter.group:construction-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_MULLION_HORIZ:
                    return "autodesk.revit.group:curtainMullionHoriz-1.0.0";
                case BuiltInParameterGroup.PG_TRUSS_FAMILY_BOTTOM_CHORD:
                    return "autodesk.revit.group:trussFamilyBottomChord-1.0.0";
                case BuiltInParameterGroup.PG_TRUSS_FAMILY_DIAG_WEB:
                    return "autodesk.revit.group:trussFamilyDiagWeb-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_PATTERN_REMAINDER:
                    return "autodesk.revit.group:railingSystemSegmentPatternRemainder-1.0.0";
                case BuiltInParameterGroup.PG_STAIRS_CALCULATOR_RULES:
                    return "autodesk.revit.group:stairsCalculatorRules-1.0.0";
                case BuiltInParameterGroup.PG_GEOMETRY_POSITIONING:
                    return "autodesk.revit.group:geometryPositioning-1.0.0";
                case BuiltInParameterGroup.PG_MECHANICAL_LOADS:
                    return "autodesk.parameter.group:mechanicalLoads-1.0.0";
                case BuiltInParameterGroup.PG_PLUMBING:
                    return "autodesk.parameter.group:plumbing-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_MULLION_VERT:
                    return "autodesk.revit.group:curtainMullionVert-1.0.0";
                case BuiltInParameterGroup.PG_FORCES:
                    return "autodesk.parameter.group:forces-1.0.0";
                case BuiltInParameterGroup.PG_CONSTRAINTS:
                    return "autodesk.parameter.group:constraints-1.0.0";
                case BuiltInParameterGroup.PG_STAIRS_OPEN_END_CONNECTION:
                    return "autodesk.revit.group:stairsOpenEndConnection-1.0.0";
                // Writes "curtainGridn2" with the same "n" spelling as the parser's label. Edit
                // the two together, or PG_CURTAIN_GRID_2 will stop surviving a round trip.
                case BuiltInParameterGroup.PG_CURTAIN_GRID_2:
                    return "autodesk.revit.group:curtainGridn2-1.0.0";
                case BuiltInParameterGroup.PG_STAIRS_SUPPORTS:
                    return "autodesk.revit.group:stairsSupports-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_MULLION_2:
                    return "autodesk.revit.group:curtainMullionn2-1.0.0";
                case BuiltInParameterGroup.PG_SLAB_SHAPE_EDIT:
                    return "autodesk.parameter.group:slabShapeEdit-1.0.0";
                case BuiltInParameterGroup.PG_PATTERN_APPLICATION:
                    return "autodesk.revit.group:patternApplication-1.0.0";
                case BuiltInParameterGroup.PG_REBAR_ARRAY:
                    return "autodesk.parameter.group:rebarArray-1.0.0";
                // PG_CURTAIN_GRID gets the bare "curtainGrid" name. Its variants each have their
                // own case with a longer name, so the enum values cannot share a string.
                case BuiltInParameterGroup.PG_CURTAIN_GRID:
                    return "autodesk.revit.group:curtainGrid-1.0.0";
                case BuiltInParameterGroup.PG_COUPLER_ARRAY:
                    return "autodesk.parameter.group:couplerArray-1.0.0";
                case BuiltInParameterGroup.PG_FABRICATION_PRODUCT_DATA:
                    return "autodesk.revit.group:fabricationProductData-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_GRID_U:
                    return "autodesk.revit.group:curtainGridU-1.0.0";
                case BuiltInParameterGroup.PG_REFERENCE:
                    return "autodesk.revit.group:reference-1.0.0";
                case BuiltInParameterGroup.PG_STRUCTURAL:
                    return "autodesk.parameter.group:structural-1.0.0";
                case BuiltInParameterGroup.PG_PATTERN:
                    return "autodesk.revit.group:pattern-1.0.0";
                case BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING:
                    return "autodesk.parameter.group:electricalCircuiting-1.0.0";
                case BuiltInParameterGroup.PG_TEXT:
                    return "autodesk.parameter.group:text-1.0.0";
                case BuiltInParameterGroup.PG_GRAPHICS:
                    return "autodesk.parameter.group:graphics-1.0.0";
                case BuiltInParameterGroup.PG_UNDERLAY:
                    return "autodesk.revit.group:underlay-1.0.0";
                case BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING:
                    return "autodesk.parameter.group:electricalLighting-1.0.0";
                case BuiltInParameterGroup.PG_MATERIALS:
                    return "autodesk.parameter.group:materials-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_GRID_V:
                    return "autodesk.revit.group:curtainGridV-1.0.0";
                case BuiltInParameterGroup.PG_STAIR_TREADS:
                    return "autodesk.revit.group:stairTreads-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_SECONDARY_FAMILY_HANDRAILS:
                    return "autodesk.revit.group:railingSystemSecondaryFamilyHandrails-1.0.0";
                case BuiltInParameterGroup.PG_STAIR_RISERS:
                    return "autodesk.revit.group:stairRisers-1.0.0";
                case BuiltInParameterGroup.PG_STAIR_STRINGERS:
                    return "autodesk.revit.group:stairStringers-1.0.0";
                case BuiltInParameterGroup.PG_ADSK_MODEL_PROPERTIES:
                    return "autodesk.parameter.group:adskModelProperties-1.0.0";
                case BuiltInParameterGroup.PG_REBAR_SYSTEM_LAYERS:
                    return "autodesk.parameter.group:rebarSystemLayers-1.0.0";
                case BuiltInParameterGroup.PG_DIVISION_GEOMETRY:
                    return "autodesk.parameter.group:divisionGeometry-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_GRID_VERT:
                    return "autodesk.revit.group:curtainGridVert-1.0.0";
                // PG_CURTAIN_GRID_1 is written as "curtainGridn1", matching the parser label that
                // returns PG_CURTAIN_GRID_1.
                case BuiltInParameterGroup.PG_CURTAIN_GRID_1:
                    return "autodesk.revit.group:curtainGridn1-1.0.0";
                case BuiltInParameterGroup.PG_SECONDARY_END:
                    return "autodesk.parameter.group:secondaryEnd-1.0.0";
                case BuiltInParameterGroup.PG_CURTAIN_GRID_HORIZ:
                    return "autodesk.revit.group:curtainGridHoriz-1.0.0";
                case BuiltInParameterGroup.PG_DISPLAY:
                    return "autodesk.revit.group:display-1.0.0";
                // PG_CURTAIN_MULLION_1 is written as "curtainMullionn1", the same spelling the
                // parser's label expects.
                case BuiltInParameterGroup.PG_CURTAIN_MULLION_1:
                    return "autodesk.revit.group:curtainMullionn1-1.0.0";
                case BuiltInParameterGroup.PG_NODES:
                    return "autodesk.revit.group:nodes-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_FAMILY_HANDRAILS:
                    return "autodesk.revit.group:railingSystemFamilyHandrails-1.0.0";
                case BuiltInParameterGroup.PG_ELECTRICAL:
                    return "autodesk.parameter.group:electrical-1.0.0";
                case BuiltInParameterGroup.PG_CONTINUOUSRAIL_BEGIN_BOTTOM_EXTENSION:
                    return "autodesk.revit.group:continuousrailBeginBottomExtension-1.0.0";
                case BuiltInParameterGroup.PG_SPLIT_PROFILE_DIMENSIONS:
                    return "autodesk.revit.group:splitProfileDimensions-1.0.0";
                case BuiltInParameterGroup.PG_PRIMARY_END:
                    return "autodesk.parameter.group:primaryEnd-1.0.0";
                case BuiltInParameterGroup.PG_ELECTRICAL_LOADS:
                    return "autodesk.parameter.group:electricalLoads-1.0.0";
                case BuiltInParameterGroup.PG_ROTATION_ABOUT:
                    return "autodesk.revit.group:rotationAbout-1.0.0";
                case BuiltInParameterGroup.PG_SEGMENTS_FITTINGS:
                    return "autodesk.parameter.group:segmentsFittings-1.0.0";
                case BuiltInParameterGroup.PG_STAIRS_TREADS_RISERS:
                    return "autodesk.revit.group:stairsTreadsRisers-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_DETAILED_AND_CONCEPTUAL_MODELS:
                    return "autodesk.revit.group:energyAnalysisDetailedAndConceptualModels-1.0.0";
                case BuiltInParameterGroup.PG_FITTING:
                    return "autodesk.revit.group:fitting-1.0.0";
                case BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW:
                    return "autodesk.parameter.group:mechanicalAirflow-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_BUILDING_DATA:
                    return "autodesk.revit.group:energyAnalysisBuildingData-1.0.0";
                case BuiltInParameterGroup.PG_STAIRS_WINDERS:
                    return "autodesk.revit.group:stairsWinders-1.0.0";
                case BuiltInParameterGroup.PG_CONTINUOUSRAIL_END_TOP_EXTENSION:
                    return "autodesk.revit.group:continuousrailEndTopExtension-1.0.0";
                // PG_MECHANICAL, PG_MECHANICAL_LOADS and PG_MECHANICAL_AIRFLOW each map to a
                // distinct "autodesk.parameter.group:" name, matching the three separate parser
                // labels.
                case BuiltInParameterGroup.PG_MECHANICAL:
                    return "autodesk.parameter.group:mechanical-1.0.0";
                case BuiltInParameterGroup.PG_SUPPORT:
                    return "autodesk.revit.group:support-1.0.0";
                case BuiltInParameterGroup.PG_VIEW_EXTENTS:
                    return "autodesk.revit.group:viewExtents-1.0.0";
                case BuiltInParameterGroup.PG_VIEW_CAMERA:
                    return "autodesk.revit.group:viewCamera-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_DETAILED_MODEL:
                    return "autodesk.revit.group:energyAnalysisDetailedModel-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_CONCEPTUAL_MODEL:
                    return "autodesk.revit.group:energyAnalysisConceptualModel-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_ADVANCED:
                    return "autodesk.revit.group:energyAnalysisAdvanced-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_ROOM_SPACE_DATA:
                    return "autodesk.revit.group:energyAnalysisRoomSpaceData-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS_BLDG_CONS_MTL_THERMAL_PROPS:
                    return "autodesk.revit.group:energyAnalysisBldgConsMtlThermalProps-1.0.0";
                case BuiltInParameterGroup.PG_ANALYTICAL_MODEL:
                    return "autodesk.parameter.group:analyticalModel-1.0.0";
                case BuiltInParameterGroup.PG_ANALYTICAL_PROPERTIES:
                    return "autodesk.revit.group:analyticalProperties-1.0.0";
                case BuiltInParameterGroup.PG_ANALYTICAL_ALIGNMENT:
                    return "autodesk.parameter.group:analyticalAlignment-1.0.0";
                case BuiltInParameterGroup.PG_IFC:
                    return "autodesk.parameter.group:ifc-1.0.0";
                case BuiltInParameterGroup.PG_RELEASES_MEMBER_FORCES:
                    return "autodesk.parameter.group:releasesMemberForces-1.0.0";
                case BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS:
                    return "autodesk.parameter.group:structuralAnalysis-1.0.0";
                // Writes the structuralSectionDimensions name, not structuralSectionGeometry. Both
                // of the parser's routes to PG_STRUCTURAL_SECTION_GEOMETRY therefore end up here
                // as "autodesk.parameter.group:structuralSectionDimensions-1.0.0".
                case BuiltInParameterGroup.PG_STRUCTURAL_SECTION_GEOMETRY:
                    return "autodesk.parameter.group:structuralSectionDimensions-1.0.0";
                case BuiltInParameterGroup.PG_MOMENTS:
                    return "autodesk.parameter.group:moments-1.0.0";
                case BuiltInParameterGroup.PG_IDENTITY_DATA:
                    return "autodesk.parameter.group:identityData-1.0.0";
                case BuiltInParameterGroup.PG_PHASING:
                    return "autodesk.parameter.group:phasing-1.0.0";
                case BuiltInParameterGroup.PG_ENERGY_ANALYSIS:
                    return "autodesk.parameter.group:energyAnalysis-1.0.0";
                case BuiltInParameterGroup.PG_TRANSLATION_IN:
                    return "autodesk.revit.group:translationIn-1.0.0";
                case BuiltInParameterGroup.PG_FIRE_PROTECTION:
                    return "autodesk.parameter.group:fireProtection-1.0.0";
                case BuiltInParameterGroup.PG_TITLE:
                    return "autodesk.parameter.group:title-1.0.0";
                case BuiltInParameterGroup.PG_PROFILE:
                    return "autodesk.revit.group:profile-1.0.0";
                // PG_PROFILE_1 and PG_PROFILE_2 use the "profilen1" and "profilen2" spellings,
                // matching the parser's labels for those values.
                case BuiltInParameterGroup.PG_PROFILE_1:
                    return "autodesk.revit.group:profilen1-1.0.0";
                case BuiltInParameterGroup.PG_PROFILE_2:
                    return "autodesk.revit.group:profilen2-1.0.0";
                case BuiltInParameterGroup.PG_LIGHT_PHOTOMETRICS:
                    return "autodesk.parameter.group:lightPhotometrics-1.0.0";
                case BuiltInParameterGroup.PG_ANALYSIS_RESULTS:
                    return "autodesk.parameter.group:analysisResults-1.0.0";
                case BuiltInParameterGroup.PG_AREA:
                    return "autodesk.revit.group:area-1.0.0";
                case BuiltInParameterGroup.PG_LENGTH:
                    return "autodesk.revit.group:length-1.0.0";
                case BuiltInParameterGroup.PG_CONCEPTUAL_ENERGY_DATA:
                    return "autodesk.revit.group:conceptualEnergyData-1.0.0";
                case BuiltInParameterGroup.PG_FLEXIBLE:
                    return "autodesk.revit.group:flexible-1.0.0";
                case BuiltInParameterGroup.PG_GENERAL:
                    return "autodesk.parameter.group:general-1.0.0";
                case BuiltInParameterGroup.PG_DATA:
                    return "autodesk.parameter.group:data-1.0.0";
                case BuiltInParameterGroup.PG_VISIBILITY:
                    return "autodesk.parameter.group:visibility-1.0.0";
                case BuiltInParameterGroup.PG_OVERALL_LEGEND:
                    return "autodesk.parameter.group:overallLegend-1.0.0";
                case BuiltInParameterGroup.PG_CONCEPTUAL_ENERGY_DATA_BUILDING_SERVICES:
                    return "autodesk.revit.group:conceptualEnergyDataBuildingServices-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_FAMILY_SEGMENT_PATTERN:
                    return "autodesk.revit.group:railingSystemFamilySegmentPattern-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_PATTERN_REPEAT:
                    return "autodesk.revit.group:railingSystemSegmentPatternRepeat-1.0.0";
                case BuiltInParameterGroup.PG_LINING:
                    return "autodesk.revit.group:lining-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_POSTS:
                    return "autodesk.revit.group:railingSystemSegmentPosts-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_U_GRID:
                    return "autodesk.revit.group:railingSystemSegmentUGrid-1.0.0";
                case BuiltInParameterGroup.PG_RAILING_SYSTEM_SEGMENT_V_GRID:
                    return "autodesk.revit.group:railingSystemSegmentVGrid-1.0.0";
                case BuiltInParameterGroup.PG_INSULATION:
                    return "autodesk.revit.group:insulation-1.0.0";
                case BuiltInParameterGroup.PG_SYSTEMTYPE_RISEDROP:
                    return "autodesk.revit.group:systemtypeRisedrop-1.0.0";
                // The last explicit case. Any value not listed above reaches the default below.
                case BuiltInParameterGroup.PG_GEO_LOCATION:
                    return "autodesk.revit.group:geoLocation-1.0.0";
                // Covers BuiltInParameterGroup.INVALID and any other enum value without its own
                // case. They all return string.Empty, and nothing here throws, so an unknown group
                // is only visible to a caller that checks for an empty string.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Parses a spec identifier into a ParameterType. Unlike the group parser, it tests the raw
        /// input for null or whitespace before stripping, so ForgeTypeUtils is only called with
        /// non-blank text. Specs are handled in four ways. Listed specs map to their own member,
        /// fourteen listed specs map to Custom, ids starting with the family category prefix map to
        /// FamilyType, and everything else, including blank input, gives Invalid.
        /// </summary>
        public static ParameterType GetParameterTypeCodeFromForgeId(string forgeTypeId)
        {
            // Blank input skips both the version stripping and the switch and goes straight to the
            // Invalid return at the end.
            if (!string.IsNullOrWhiteSpace(forgeTypeId))
            {
                // The labels below carry no version. A versioned input such as
                // "autodesk.spec.aec:length-2.0.0", which is the string
                // GetForgeTypeIdForParmeterTypeCode returns for the code commented as Length, can
                // only reach the Length label through this stripped text.
                var text = ForgeTypeUtils.ForgeTypeId_WithoutVersionPart(forgeTypeId);
                // Matching is exact and case-sensitive, and the namespace before the colon decides
                // between otherwise equal names. "autodesk.spec.aec.hvac:density" gives
                // HVACDensity, while "autodesk.spec.aec.piping:density" gives PipingDensity.
                switch (text)
                {
                    // These fourteen labels share one return. The table gives none of them a
                    // dedicated ParameterType, so each is reported as Custom rather than Invalid.
                    // A caller can therefore tell a listed spec with no specific old type (Custom)
                    // from a string this table does not know (Invalid).
                    case "autodesk.spec.aec:costPerArea":
                    case "autodesk.spec.aec:distance":
                    case "autodesk.spec.aec:rotationAngle":
                    case "autodesk.spec.aec.hvac:angularSpeed":
                    case "autodesk.spec.aec.hvac:flowPerPower":
                    case "autodesk.spec.aec.hvac:powerPerFlow":
                    case "autodesk.spec.aec.hvac:diffusivity":
                    case "autodesk.spec.aec.hvac:massPerTime":
                    case "autodesk.spec.aec.electrical:costRateEnergy":
                    case "autodesk.spec.aec.electrical:powerPerLength":
                    case "autodesk.spec.aec.electrical:costRatePower":
                    case "autodesk.spec.aec.energy:isothermalMoistureCapacity":
                    // stationingInterval is one of the Custom specs. The label
                    // "autodesk.spec.aec.infrastructure:stationing" near the end is a separate
                    // exact match that returns Stationing, so the two do not collide.
                    case "autodesk.spec.aec.infrastructure:stationingInterval":
                    case "autodesk.spec.aec.energy:thermalGradientCoefficientForMoistureCapacity":
                        return ParameterType.Custom;
                    // The string, int64 and bool specs use the "autodesk.spec" namespace with a
                    // "spec." prefix on the name. The URL spec sits under
                    // "autodesk.spec.string:url" and maps to URL, not Text.
                    case "autodesk.spec:spec.string":
                        return ParameterType.Text;
                    case "autodesk.spec:spec.int64":
                        return ParameterType.Integer;
                    case "autodesk.spec.aec:number":
                        return ParameterType.Number;
                    // Two labels give Length: this one and "autodesk.spec.aec:sheetLength" on the
                    // next label. GetForgeTypeIdForParmeterTypeCode writes only the length form
                    // for its Length code, so a sheetLength id that goes to the enum and back
                    // returns as "autodesk.spec.aec:length-2.0.0".
                    case "autodesk.spec.aec:length":
                        return ParameterType.Length;
                    case "autodesk.spec.aec:sheetLength":
                        return ParameterType.Length;
                    case "autodesk.spec.aec:area":
                        return ParameterType.Area;
                    case "autodesk.spec.aec:volume":
                        return ParameterType.Volume;
                    case "autodesk.spec.aec:angle":
                        return ParameterType.Angle;
                    case "autodesk.spec.string:url":
                        return ParameterType.URL;
                    case "autodesk.spec.aec:material":
                        return ParameterType.Material;
                    // The bool spec maps to YesNo. GetForgeTypeIdForParmeterTypeCode writes this
                    // spec as "autodesk.spec:spec.bool-1.0.0" for its YesNo code, which strips
                    // back to this label.
                    case "autodesk.spec:spec.bool":
                        return ParameterType.YesNo;
                    case "autodesk.spec.aec.structural:force":
                        return ParameterType.Force;
                    case "autodesk.spec.aec.structural:linearForce":
                        return ParameterType.LinearForce;
                    case "autodesk.spec.aec.structural:areaForce":
                        return ParameterType.AreaForce;
                    case "autodesk.spec.aec.structural:moment":
                        return ParameterType.Moment;
                    case "autodesk.spec.aec:numberOfPoles":
                        return ParameterType.NumberOfPoles;
                    case "autodesk.spec.aec.electrical:loadClassification":
                        return ParameterType.LoadClassification;
                    // The image spec is under the "autodesk.spec.reference" namespace, not
                    // "autodesk.spec.aec". A string using the aec namespace for it would fall to
                    // the default branch.
                    case "autodesk.spec.reference:image":
                        return ParameterType.Image;
                    case "autodesk.spec.aec:multilineText":
                        return ParameterType.MultilineText;
                    case "autodesk.spec.aec.hvac:density":
                        return ParameterType.HVACDensity;
                    // "autodesk.spec.aec.energy:energy" maps to HVACEnergy, while
                    // "autodesk.spec.aec.structural:energy" further down maps to Energy. Only the
                    // namespace segment separates the two.
                    case "autodesk.spec.aec.energy:energy":
                        return ParameterType.HVACEnergy;
                    case "autodesk.spec.aec.hvac:friction":
                        return ParameterType.HVACFriction;
                    // hvac:power returns HVACPower and electrical:power, lower down, returns
                    // ElectricalPower. The powerDensity names follow the same split between
                    // HVACPowerDensity and ElectricalPowerDensity.
                    case "autodesk.spec.aec.hvac:power":
                        return ParameterType.HVACPower;
                    case "autodesk.spec.aec.hvac:powerDensity":
                        return ParameterType.HVACPowerDensity;
                    case "autodesk.spec.aec.hvac:pressure":
                        return ParameterType.HVACPressure;
                    // A temperature spec appears under three namespaces, with three results: hvac
                    // gives HVACTemperature, piping gives PipingTemperature, and electrical gives
                    // ElectricalTemperature. The temperatureDifference specs near the end split
                    // the same way.
                    case "autodesk.spec.aec.hvac:temperature":
                        return ParameterType.HVACTemperature;
                    case "autodesk.spec.aec.hvac:velocity":
                        return ParameterType.HVACVelocity;
                    case "autodesk.spec.aec.hvac:airFlow":
                        return ParameterType.HVACAirflow;
                    case "autodesk.spec.aec.hvac:ductSize":
                        return ParameterType.HVACDuctSize;
                    case "autodesk.spec.aec.hvac:crossSection":
                        return ParameterType.HVACCrossSection;
                    case "autodesk.spec.aec.hvac:heatGain":
                        return ParameterType.HVACHeatGain;
                    // The electrical specs from here to apparentPower and powerDensity map
                    // one-to-one to Electrical* members. GetForgeTypeIdForParmeterTypeCode writes
                    // each of them with "-1.0.0".
                    case "autodesk.spec.aec.electrical:current":
                        return ParameterType.ElectricalCurrent;
                    case "autodesk.spec.aec.electrical:potential":
                        return ParameterType.ElectricalPotential;
                    case "autodesk.spec.aec.electrical:frequency":
                        return ParameterType.ElectricalFrequency;
                    case "autodesk.spec.aec.electrical:illuminance":
                        return ParameterType.ElectricalIlluminance;
                    case "autodesk.spec.aec.electrical:luminousFlux":
                        return ParameterType.ElectricalLuminousFlux;
                    case "autodesk.spec.aec.electrical:power":
                        return ParameterType.ElectricalPower;
                    // Roughness, like density, friction, velocity and viscosity, exists under both
                    // the hvac and piping namespaces. Each pair returns two different members,
                    // HVACRoughness here and PipingRoughness below.
                    case "autodesk.spec.aec.hvac:roughness":
                        return ParameterType.HVACRoughness;
                    case "autodesk.spec.aec.electrical:apparentPower":
                        return ParameterType.ElectricalApparentPower;
                    case "autodesk.spec.aec.electrical:powerDensity":
                        return ParameterType.ElectricalPowerDensity;
                    case "autodesk.spec.aec.piping:density":
                        return ParameterType.PipingDensity;
                    case "autodesk.spec.aec.piping:flow":
                        return ParameterType.PipingFlow;
                    case "autodesk.spec.aec.piping:friction":
                        return ParameterType.PipingFriction;
                    case "autodesk.spec.aec.piping:pressure":
                        return ParameterType.PipingPressure;
                    case "autodesk.spec.aec.piping:temperature":
                        return ParameterType.PipingTemperature;
                    case "autodesk.spec.aec.piping:velocity":
                        return ParameterType.PipingVelocity;
                    case "autodesk.spec.aec.piping:viscosity":
                        return ParameterType.PipingViscosity;
                    // pipeSize maps to PipeSize, a member named without the "Piping" prefix the
                    // neighbouring piping specs use. Search for the spec name, not the member
                    // name, when locating this case.
                    case "autodesk.spec.aec.piping:pipeSize":
                        return ParameterType.PipeSize;
                    case "autodesk.spec.aec.piping:roughness":
                        return ParameterType.PipingRoughness;
                    case "autodesk.spec.aec.structural:stress":
                        return ParameterType.Stress;
                    case "autodesk.spec.aec.structural:unitWeight":
                        return ParameterType.UnitWeight;
                    // The spec name and member name differ: "thermalExpansionCoefficient" returns
                    // ThermalExpansion. A search by member name will not find this label.
                    case "autodesk.spec.aec.structural:thermalExpansionCoefficient":
                        return ParameterType.ThermalExpansion;
                    case "autodesk.spec.aec.structural:linearMoment":
                        return ParameterType.LinearMoment;
                    // The five spring coefficient specs from here on map to members named after
                    // their units, not their spec names. pointSpringCoefficient gives
                    // ForcePerLength, rotationalPointSpringCoefficient gives ForceLengthPerAngle,
                    // lineSpringCoefficient gives LinearForcePerLength,
                    // rotationalLineSpringCoefficient gives LinearForceLengthPerAngle, and
                    // areaSpringCoefficient gives AreaForcePerLength.
                    case "autodesk.spec.aec.structural:pointSpringCoefficient":
                        return ParameterType.ForcePerLength;
                    case "autodesk.spec.aec.structural:rotationalPointSpringCoefficient":
                        return ParameterType.ForceLengthPerAngle;
                    case "autodesk.spec.aec.structural:lineSpringCoefficient":
                        return ParameterType.LinearForcePerLength;
                    case "autodesk.spec.aec.structural:rotationalLineSpringCoefficient":
                        return ParameterType.LinearForceLengthPerAngle;
                    case "autodesk.spec.aec.structural:areaSpringCoefficient":
                        return ParameterType.AreaForcePerLength;
                    case "autodesk.spec.aec.piping:volume":
                        return ParameterType.PipingVolume;
                    case "autodesk.spec.aec.hvac:viscosity":
                        return ParameterType.HVACViscosity;
                    // This spec is under the "energy" namespace but returns an HVAC-prefixed
                    // member, HVACCoefficientOfHeatTransfer. The same holds for thermalResistance,
                    // thermalMass, thermalConductivity, specificHeat, specificHeatOfVaporization
                    // and permeability below.
                    case "autodesk.spec.aec.energy:heatTransferCoefficient":
                        return ParameterType.HVACCoefficientOfHeatTransfer;
                    case "autodesk.spec.aec.hvac:airFlowDensity":
                        return ParameterType.HVACAirflowDensity;
                    // Slope appears under three namespaces. "autodesk.spec.aec:slope" gives Slope,
                    // hvac:slope gives HVACSlope and piping:slope gives PipingSlope.
                    case "autodesk.spec.aec:slope":
                        return ParameterType.Slope;
                    // The cooling and heating load specs, with their per-area and per-volume
                    // forms, are six separate labels. Each returns its own HVAC member, and each
                    // has a "-1.0.0" counterpart in GetForgeTypeIdForParmeterTypeCode.
                    case "autodesk.spec.aec.hvac:coolingLoad":
                        return ParameterType.HVACCoolingLoad;
                    case "autodesk.spec.aec.hvac:coolingLoadDividedByArea":
                        return ParameterType.HVACCoolingLoadDividedByArea;
                    case "autodesk.spec.aec.hvac:coolingLoadDividedByVolume":
                        return ParameterType.HVACCoolingLoadDividedByVolume;
                    case "autodesk.spec.aec.hvac:heatingLoad":
                        return ParameterType.HVACHeatingLoad;
                    case "autodesk.spec.aec.hvac:heatingLoadDividedByArea":
                        return ParameterType.HVACHeatingLoadDividedByArea;
                    case "autodesk.spec.aec.hvac:heatingLoadDividedByVolume":
                        return ParameterType.HVACHeatingLoadDividedByVolume;
                    case "autodesk.spec.aec.hvac:airFlowDividedByVolume":
                        return ParameterType.HVACAirflowDividedByVolume;
                    case "autodesk.spec.aec.hvac:airFlowDividedByCoolingLoad":
                        return ParameterType.HVACAirflowDividedByCoolingLoad;
                    case "autodesk.spec.aec.hvac:areaDividedByCoolingLoad":
                        return ParameterType.HVACAreaDividedByCoolingLoad;
                    // The spec is named wireDiameter but returns WireSize. The reverse method
                    // writes "autodesk.spec.aec.electrical:wireDiameter-1.0.0" for its WireSize
                    // code, which strips back to this label.
                    case "autodesk.spec.aec.electrical:wireDiameter":
                        return ParameterType.WireSize;
                    case "autodesk.spec.aec.hvac:slope":
                        return ParameterType.HVACSlope;
                    case "autodesk.spec.aec.piping:slope":
                        return ParameterType.PipingSlope;
                    // Currency is the one spec under the "autodesk.spec.measurable" namespace in
                    // this table. Writing it under "autodesk.spec.aec" would make it fall to the
                    // default branch.
                    case "autodesk.spec.measurable:currency":
                        return ParameterType.Currency;
                    case "autodesk.spec.aec.electrical:efficacy":
                        return ParameterType.ElectricalEfficacy;
                    case "autodesk.spec.aec.electrical:wattage":
                        return ParameterType.ElectricalWattage;
                    case "autodesk.spec.aec.electrical:colorTemperature":
                        return ParameterType.ColorTemperature;
                    case "autodesk.spec.aec.electrical:luminousIntensity":
                        return ParameterType.ElectricalLuminousIntensity;
                    case "autodesk.spec.aec.electrical:luminance":
                        return ParameterType.ElectricalLuminance;
                    case "autodesk.spec.aec.hvac:areaDividedByHeatingLoad":
                        return ParameterType.HVACAreaDividedByHeatingLoad;
                    case "autodesk.spec.aec.hvac:factor":
                        return ParameterType.HVACFactor;
                    case "autodesk.spec.aec.electrical:temperature":
                        return ParameterType.ElectricalTemperature;
                    case "autodesk.spec.aec.electrical:cableTraySize":
                        return ParameterType.ElectricalCableTraySize;
                    case "autodesk.spec.aec.electrical:conduitSize":
                        return ParameterType.ElectricalConduitSize;
                    case "autodesk.spec.aec.structural:reinforcementVolume":
                        return ParameterType.ReinforcementVolume;
                    case "autodesk.spec.aec.structural:reinforcementLength":
                        return ParameterType.ReinforcementLength;
                    case "autodesk.spec.aec.electrical:demandFactor":
                        return ParameterType.ElectricalDemandFactor;
                    case "autodesk.spec.aec.hvac:ductInsulationThickness":
                        return ParameterType.HVACDuctInsulationThickness;
                    case "autodesk.spec.aec.hvac:ductLiningThickness":
                        return ParameterType.HVACDuctLiningThickness;
                    case "autodesk.spec.aec.piping:pipeInsulationThickness":
                        return ParameterType.PipeInsulationThickness;
                    case "autodesk.spec.aec.energy:thermalResistance":
                        return ParameterType.HVACThermalResistance;
                    case "autodesk.spec.aec.energy:thermalMass":
                        return ParameterType.HVACThermalMass;
                    case "autodesk.spec.aec.structural:acceleration":
                        return ParameterType.Acceleration;
                    case "autodesk.spec.aec.structural:barDiameter":
                        return ParameterType.BarDiameter;
                    case "autodesk.spec.aec.structural:crackWidth":
                        return ParameterType.CrackWidth;
                    // "displacement" returns DisplacementDeflection. The member name is longer
                    // than the spec name, so look the case up by the spec string.
                    case "autodesk.spec.aec.structural:displacement":
                        return ParameterType.DisplacementDeflection;
                    case "autodesk.spec.aec.structural:energy":
                        return ParameterType.Energy;
                    case "autodesk.spec.aec.structural:frequency":
                        return ParameterType.StructuralFrequency;
                    case "autodesk.spec.aec.structural:mass":
                        return ParameterType.Mass;
                    case "autodesk.spec.aec.structural:massPerUnitLength":
                        return ParameterType.MassPerUnitLength;
                    case "autodesk.spec.aec.structural:momentOfInertia":
                        return ParameterType.MomentOfInertia;
                    // The spec surfaceAreaPerUnitLength returns SurfaceArea.
                    // GetForgeTypeIdForParmeterTypeCode maps its SurfaceArea code back to this
                    // same spec name with "-1.0.0".
                    case "autodesk.spec.aec.structural:surfaceAreaPerUnitLength":
                        return ParameterType.SurfaceArea;
                    case "autodesk.spec.aec.structural:period":
                        return ParameterType.Period;
                    case "autodesk.spec.aec.structural:pulsation":
                        return ParameterType.Pulsation;
                    case "autodesk.spec.aec.structural:reinforcementArea":
                        return ParameterType.ReinforcementArea;
                    case "autodesk.spec.aec.structural:reinforcementAreaPerUnitLength":
                        return ParameterType.ReinforcementAreaPerUnitLength;
                    case "autodesk.spec.aec.structural:reinforcementCover":
                        return ParameterType.ReinforcementCover;
                    case "autodesk.spec.aec.structural:reinforcementSpacing":
                        return ParameterType.ReinforcementSpacing;
                    case "autodesk.spec.aec.structural:rotation":
                        return ParameterType.Rotation;
                    case "autodesk.spec.aec.structural:sectionArea":
                        return ParameterType.SectionArea;
                    case "autodesk.spec.aec.structural:sectionDimension":
                        return ParameterType.SectionDimension;
                    case "autodesk.spec.aec.structural:sectionModulus":
                        return ParameterType.SectionModulus;
                    case "autodesk.spec.aec.structural:sectionProperty":
                        return ParameterType.SectionProperty;
                    case "autodesk.spec.aec.structural:velocity":
                        return ParameterType.StructuralVelocity;
                    case "autodesk.spec.aec.structural:warpingConstant":
                        return ParameterType.WarpingConstant;
                    case "autodesk.spec.aec.structural:weight":
                        return ParameterType.Weight;
                    case "autodesk.spec.aec.structural:weightPerUnitLength":
                        return ParameterType.WeightPerUnitLength;
                    case "autodesk.spec.aec.energy:thermalConductivity":
                        return ParameterType.HVACThermalConductivity;
                    case "autodesk.spec.aec.energy:specificHeat":
                        return ParameterType.HVACSpecificHeat;
                    case "autodesk.spec.aec.energy:specificHeatOfVaporization":
                        return ParameterType.HVACSpecificHeatOfVaporization;
                    case "autodesk.spec.aec.energy:permeability":
                        return ParameterType.HVACPermeability;
                    case "autodesk.spec.aec.electrical:resistivity":
                        return ParameterType.ElectricalResistivity;
                    // massDensity is under the plain "autodesk.spec.aec" namespace, while
                    // massPerUnitArea on the next label is under "autodesk.spec.aec.structural".
                    // Each prefix must match exactly.
                    case "autodesk.spec.aec:massDensity":
                        return ParameterType.MassDensity;
                    case "autodesk.spec.aec.structural:massPerUnitArea":
                        return ParameterType.MassPerUnitArea;
                    case "autodesk.spec.aec.piping:pipeDimension":
                        return ParameterType.PipeDimension;
                    // piping:mass returns PipeMass and structural:mass above returns Mass. The
                    // namespace picks the member even though the names are equal.
                    case "autodesk.spec.aec.piping:mass":
                        return ParameterType.PipeMass;
                    case "autodesk.spec.aec.piping:pipeMassPerUnitLength":
                        return ParameterType.PipeMassPerUnitLength;
                    case "autodesk.spec.aec.hvac:temperatureDifference":
                        return ParameterType.HVACTemperatureDifference;
                    case "autodesk.spec.aec.piping:temperatureDifference":
                        return ParameterType.PipingTemperatureDifference;
                    case "autodesk.spec.aec.electrical:temperatureDifference":
                        return ParameterType.ElectricalTemperatureDifference;
                    // The spec "time" returns TimeInterval, and "speed" on the next label returns
                    // Speed. Both are under the plain "autodesk.spec.aec" namespace.
                    case "autodesk.spec.aec:time":
                        return ParameterType.TimeInterval;
                    case "autodesk.spec.aec:speed":
                        return ParameterType.Speed;
                    case "autodesk.spec.aec.infrastructure:stationing":
                        return ParameterType.Stationing;
                    // Reached when the stripped text matches no label. The prefix test is made on
                    // the original forgeTypeId, not on text, so a versioned category id is still
                    // caught as long as it starts with "autodesk.revit.category.family". The third
                    // argument, true, is passed through to StringUtils.StringStartsWith, and its
                    // meaning is defined there.
                    default:
                        if (StringUtils.StringStartsWith(forgeTypeId, "autodesk.revit.category.family", true))
                        {
                            return ParameterType.FamilyType;
                        }
                        // An id that is neither a listed spec nor a family category leaves the
                        // switch here and falls through to the Invalid return.
                        break;
                }
            }
            // The single failure value for blank input, unmatched spec strings and non-family
            // category ids. Callers must check for it, because nothing here throws.
            return ParameterType.Invalid;
        }

        /// <summary>
        /// Turns an integer type code into a spec identifier. It takes an int, not the
        /// ParameterType enum. Each case's comment names the member that code is paired with. Codes
        /// 3 and 16 share a result. Codes with no case, namely zero and negatives, 17, 21 to 106,
        /// 126 to 133, 149, 176 and anything above 232, return null, where the group method returns
        /// string.Empty.
        /// </summary>
        public static string GetForgeTypeIdForParmeterTypeCode(int paramTypeCode)
        {
            // Unlike the parsers, this switch does not strip versions: each returned string
            // carries the suffix written in its case. The suffix differs between cases, as the
            // traces below show.
            switch (paramTypeCode)
            {
                // Codes 1 to 8, 11 to 16 and 20 return "-2.0.0" names, while 9, 10, 18, 19 and
                // most codes from 107 up return "-1.0.0". GetParameterTypeCodeFromForgeId strips
                // the version before matching, so either suffix parses back to the same member.
                case 1:// ParameterType.Text:
                    return "autodesk.spec:spec.string-2.0.0";
                case 2:// ParameterType.Integer:
                    return "autodesk.spec:spec.int64-2.0.0";
                // Codes 3 and 16 share one result. The parser maps "autodesk.spec.aec:number" only
                // to Number, so code 16 goes out as "autodesk.spec.aec:number-2.0.0" and comes
                // back as the member commented Number, not as code 16.
                case 3:// ParameterType.Number:
                case 16:// ParameterType.FixtureUnit:
                    return "autodesk.spec.aec:number-2.0.0";
                case 4:// ParameterType.Length:
                    return "autodesk.spec.aec:length-2.0.0";
                case 5:// ParameterType.Area:
                    return "autodesk.spec.aec:area-2.0.0";
                case 6:// ParameterType.Volume:
                    return "autodesk.spec.aec:volume-2.0.0";
                case 7:// ParameterType.Angle:
                    return "autodesk.spec.aec:angle-2.0.0";
                case 8:// ParameterType.URL:
                    return "autodesk.spec.string:url-2.0.0";
                // Material uses "-1.0.0", unlike the "-2.0.0" used by the cases just before it.
                // The suffix is part of the literal, so an edit must change it here directly.
                case 9:// ParameterType.Material:
                    return "autodesk.spec.aec:material-1.0.0";
                case 10:// ParameterType.YesNo:
                    return "autodesk.spec:spec.bool-1.0.0";
                case 11:// ParameterType.Force:
                    return "autodesk.spec.aec.structural:force-2.0.0";
                case 12:// ParameterType.LinearForce:
                    return "autodesk.spec.aec.structural:linearForce-2.0.0";
                case 13:// ParameterType.AreaForce:
                    return "autodesk.spec.aec.structural:areaForce-2.0.0";
                case 14:// ParameterType.Moment:
                    return "autodesk.spec.aec.structural:moment-2.0.0";
                case 15:// ParameterType.NumberOfPoles:
                    return "autodesk.spec.aec:numberOfPoles-2.0.0";
                // Code 17 has no case, so it falls to the default and returns null. Code 18 is the
                // next mapped value.
                case 18:// ParameterType.LoadClassification:
                    return "autodesk.spec.aec.electrical:loadClassification-1.0.0";
                case 19:// ParameterType.Image:
                    return "autodesk.spec.reference:image-1.0.0";
                case 20:// ParameterType.MultilineText:
                    return "autodesk.spec.aec:multilineText-2.0.0";
                // Codes 21 to 106 have no cases, so they return null. From here, codes 107 to 125
                // map one by one, each to a "-1.0.0" hvac, energy or electrical spec.
                case 107:// ParameterType.HVACDensity:
                    return "autodesk.spec.aec.hvac:density-1.0.0";
                case 108:// ParameterType.HVACEnergy:
                    return "autodesk.spec.aec.energy:energy-1.0.0";
                case 109:// ParameterType.HVACFriction:
                    return "autodesk.spec.aec.hvac:friction-1.0.0";
                case 110:// ParameterType.HVACPower:
                    return "autodesk.spec.aec.hvac:power-1.0.0";
                case 111:// ParameterType.HVACPowerDensity:
                    return "autodesk.spec.aec.hvac:powerDensity-1.0.0";
                case 112:// ParameterType.HVACPressure:
                    return "autodesk.spec.aec.hvac:pressure-1.0.0";
                case 113:// ParameterType.HVACTemperature:
                    return "autodesk.spec.aec.hvac:temperature-1.0.0";
                case 114:// ParameterType.HVACVelocity:
                    return "autodesk.spec.aec.hvac:velocity-1.0.0";
                case 115:// ParameterType.HVACAirflow:
                    return "autodesk.spec.aec.hvac:airFlow-1.0.0";
                case 116:// ParameterType.HVACDuctSize:
                    return "autodesk.spec.aec.hvac:ductSize-1.0.0";
                case 117:// ParameterType.HVACCrossSection:
                    return "autodesk.spec.aec.hvac:crossSection-1.0.0";
                case 118:// ParameterType.HVACHeatGain:
                    return "autodesk.spec.aec.hvac:heatGain-1.0.0";
                case 119:// ParameterType.ElectricalCurrent:
                    return "autodesk.spec.aec.electrical:current-1.0.0";
                case 120:// ParameterType.ElectricalPotential:
                    return "autodesk.spec.aec.electrical:potential-1.0.0";
                case 121:// ParameterType.ElectricalFrequency:
                    return "autodesk.spec.aec.electrical:frequency-1.0.0";
                case 122:// ParameterType.ElectricalIlluminance:
                    return "autodesk.spec.aec.electrical:illuminance-1.0.0";
                case 123:// ParameterType.ElectricalLuminousFlux:
                    return "autodesk.spec.aec.electrical:luminousFlux-1.0.0";
                case 124:// ParameterType.ElectricalPower:
                    return "autodesk.spec.aec.electrical:power-1.0.0";
                case 125:// ParameterType.HVACRoughness:
                    return "autodesk.spec.aec.hvac:roughness-1.0.0";
                // Codes 126 to 133 have no cases, so they return null. Codes 134 to 148 continue
                // here with electrical, piping and structural specs.
                case 134:// ParameterType.ElectricalApparentPower:
                    return "autodesk.spec.aec.electrical:apparentPower-1.0.0";
                case 135:// ParameterType.ElectricalPowerDensity:
                    return "autodesk.spec.aec.electrical:powerDensity-1.0.0";
                case 136:// ParameterType.PipingDensity:
                    return "autodesk.spec.aec.piping:density-1.0.0";
                case 137:// ParameterType.PipingFlow:
                    return "autodesk.spec.aec.piping:flow-1.0.0";
                case 138:// ParameterType.PipingFriction:
                    return "autodesk.spec.aec.piping:friction-1.0.0";
                case 139:// ParameterType.PipingPressure:
                    return "autodesk.spec.aec.piping:pressure-1.0.0";
                case 140:// ParameterType.PipingTemperature:
                    return "autodesk.spec.aec.piping:temperature-1.0.0";
                case 141:// ParameterType.PipingVelocity:
                    return "autodesk.spec.aec.piping:velocity-1.0.0";
                case 142:// ParameterType.PipingViscosity:
                    return "autodesk.spec.aec.piping:viscosity-1.0.0";
                case 143:// ParameterType.PipeSize:
                    return "autodesk.spec.aec.piping:pipeSize-1.0.0";
                case 144:// ParameterType.PipingRoughness:
                    return "autodesk.spec.aec.piping:roughness-1.0.0";
                case 145:// ParameterType.Stress:
                    return "autodesk.spec.aec.structural:stress-1.0.0";
                case 146:// ParameterType.UnitWeight:
                    return "autodesk.spec.aec.structural:unitWeight-1.0.0";
                case 147:// ParameterType.ThermalExpansion:
                    return "autodesk.spec.aec.structural:thermalExpansionCoefficient-1.0.0";
                case 148:// ParameterType.LinearMoment:
                    return "autodesk.spec.aec.structural:linearMoment-1.0.0";
                // Code 149 has no case and returns null. Code 150 begins the spring coefficient
                // run: its ForcePerLength code goes to pointSpringCoefficient, which the parser
                // turns back into ForcePerLength.
                case 150:// ParameterType.ForcePerLength:
                    return "autodesk.spec.aec.structural:pointSpringCoefficient-1.0.0";
                case 151:// ParameterType.ForceLengthPerAngle:
                    return "autodesk.spec.aec.structural:rotationalPointSpringCoefficient-1.0.0";
                case 152:// ParameterType.LinearForcePerLength:
                    return "autodesk.spec.aec.structural:lineSpringCoefficient-1.0.0";
                case 153:// ParameterType.LinearForceLengthPerAngle:
                    return "autodesk.spec.aec.structural:rotationalLineSpringCoefficient-1.0.0";
                case 154:// ParameterType.AreaForcePerLength:
                    return "autodesk.spec.aec.structural:areaSpringCoefficient-1.0.0";
                case 155:// ParameterType.PipingVolume:
                    return "autodesk.spec.aec.piping:volume-1.0.0";
                case 156:// ParameterType.HVACViscosity:
                    return "autodesk.spec.aec.hvac:viscosity-1.0.0";
                case 157:// ParameterType.HVACCoefficientOfHeatTransfer:
                    return "autodesk.spec.aec.energy:heatTransferCoefficient-1.0.0";
                case 158:// ParameterType.HVACAirflowDensity:
                    return "autodesk.spec.aec.hvac:airFlowDensity-1.0.0";
                case 159:// ParameterType.Slope:
                    return "autodesk.spec.aec:slope-1.0.0";
                case 160:// ParameterType.HVACCoolingLoad:
                    return "autodesk.spec.aec.hvac:coolingLoad-1.0.0";
                case 161:// ParameterType.HVACCoolingLoadDividedByArea:
                    return "autodesk.spec.aec.hvac:coolingLoadDividedByArea-1.0.0";
                case 162:// ParameterType.HVACCoolingLoadDividedByVolume:
                    return "autodesk.spec.aec.hvac:coolingLoadDividedByVolume-1.0.0";
                case 163:// ParameterType.HVACHeatingLoad:
                    return "autodesk.spec.aec.hvac:heatingLoad-1.0.0";
                case 164:// ParameterType.HVACHeatingLoadDividedByArea:
                    return "autodesk.spec.aec.hvac:heatingLoadDividedByArea-1.0.0";
                case 165:// ParameterType.HVACHeatingLoadDividedByVolume:
                    return "autodesk.spec.aec.hvac:heatingLoadDividedByVolume-1.0.0";
                case 166:// ParameterType.HVACAirflowDividedByVolume:
                    return "autodesk.spec.aec.hvac:airFlowDividedByVolume-1.0.0";
                case 167:// ParameterType.HVACAirflowDividedByCoolingLoad:
                    return "autodesk.spec.aec.hvac:airFlowDividedByCoolingLoad-1.0.0";
                case 168:// ParameterType.HVACAreaDividedByCoolingLoad:
                    return "autodesk.spec.aec.hvac:areaDividedByCoolingLoad-1.0.0";
                // Code 169 returns the wireDiameter spec. The parser maps that spec to WireSize,
                // the member named in this case's comment, so the pair round-trips through the
                // enum.
                case 169:// ParameterType.WireSize:
                    return "autodesk.spec.aec.electrical:wireDiameter-1.0.0";
                case 170:// ParameterType.HVACSlope:
                    return "autodesk.spec.aec.hvac:slope-1.0.0";
                case 171:// ParameterType.PipingSlope:
                    return "autodesk.spec.aec.piping:slope-1.0.0";
                case 172:// ParameterType.Currency:
                    return "autodesk.spec.measurable:currency-1.0.0";
                case 173:// ParameterType.ElectricalEfficacy:
                    return "autodesk.spec.aec.electrical:efficacy-1.0.0";
                case 174:// ParameterType.ElectricalWattage:
                    return "autodesk.spec.aec.electrical:wattage-1.0.0";
                // Code 176 has no case, so it falls to the default and returns null. Code 177
                // continues after it.
                case 175:// ParameterType.ColorTemperature:
                    return "autodesk.spec.aec.electrical:colorTemperature-1.0.0";
                case 177:// ParameterType.ElectricalLuminousIntensity:
                    return "autodesk.spec.aec.electrical:luminousIntensity-1.0.0";
                case 178:// ParameterType.ElectricalLuminance:
                    return "autodesk.spec.aec.electrical:luminance-1.0.0";
                case 179:// ParameterType.HVACAreaDividedByHeatingLoad:
                    return "autodesk.spec.aec.hvac:areaDividedByHeatingLoad-1.0.0";
                case 180:// ParameterType.HVACFactor:
                    return "autodesk.spec.aec.hvac:factor-1.0.0";
                case 181:// ParameterType.ElectricalTemperature:
                    return "autodesk.spec.aec.electrical:temperature-1.0.0";
                case 182:// ParameterType.ElectricalCableTraySize:
                    return "autodesk.spec.aec.electrical:cableTraySize-1.0.0";
                case 183:// ParameterType.ElectricalConduitSize:
                    return "autodesk.spec.aec.electrical:conduitSize-1.0.0";
                case 184:// ParameterType.ReinforcementVolume:
                    return "autodesk.spec.aec.structural:reinforcementVolume-1.0.0";
                case 185:// ParameterType.ReinforcementLength:
                    return "autodesk.spec.aec.structural:reinforcementLength-1.0.0";
                case 186:// ParameterType.ElectricalDemandFactor:
                    return "autodesk.spec.aec.electrical:demandFactor-1.0.0";
                case 187:// ParameterType.HVACDuctInsulationThickness:
                    return "autodesk.spec.aec.hvac:ductInsulationThickness-1.0.0";
                case 188:// ParameterType.HVACDuctLiningThickness:
                    return "autodesk.spec.aec.hvac:ductLiningThickness-1.0.0";
                case 189:// ParameterType.PipeInsulationThickness:
                    return "autodesk.spec.aec.piping:pipeInsulationThickness-1.0.0";
                case 190:// ParameterType.HVACThermalResistance:
                    return "autodesk.spec.aec.energy:thermalResistance-1.0.0";
                case 191:// ParameterType.HVACThermalMass:
                    return "autodesk.spec.aec.energy:thermalMass-1.0.0";
                case 192:// ParameterType.Acceleration:
                    return "autodesk.spec.aec.structural:acceleration-1.0.0";
                case 193:// ParameterType.BarDiameter:
                    return "autodesk.spec.aec.structural:barDiameter-1.0.0";
                case 194:// ParameterType.CrackWidth:
                    return "autodesk.spec.aec.structural:crackWidth-1.0.0";
                case 195:// ParameterType.DisplacementDeflection:
                    return "autodesk.spec.aec.structural:displacement-1.0.0";
                case 196:// ParameterType.Energy:
                    return "autodesk.spec.aec.structural:energy-1.0.0";
                case 197:// ParameterType.StructuralFrequency:
                    return "autodesk.spec.aec.structural:frequency-1.0.0";
                case 198:// ParameterType.Mass:
                    return "autodesk.spec.aec.structural:mass-1.0.0";
                case 199:// ParameterType.MassPerUnitLength:
                    return "autodesk.spec.aec.structural:massPerUnitLength-1.0.0";
                case 200:// ParameterType.MomentOfInertia:
                    return "autodesk.spec.aec.structural:momentOfInertia-1.0.0";
                // Code 201 returns the surfaceAreaPerUnitLength spec. The parser turns that spec
                // into SurfaceArea, so the name written here and the member named in the comment
                // differ while still pairing up.
                case 201:// ParameterType.SurfaceArea:
                    return "autodesk.spec.aec.structural:surfaceAreaPerUnitLength-1.0.0";
                case 202:// ParameterType.Period:
                    return "autodesk.spec.aec.structural:period-1.0.0";
                case 203:// ParameterType.Pulsation:
                    return "autodesk.spec.aec.structural:pulsation-1.0.0";
                case 204:// ParameterType.ReinforcementArea:
                    return "autodesk.spec.aec.structural:reinforcementArea-1.0.0";
                case 205:// ParameterType.ReinforcementAreaPerUnitLength:
                    return "autodesk.spec.aec.structural:reinforcementAreaPerUnitLength-1.0.0";
                case 206:// ParameterType.ReinforcementCover:
                    return "autodesk.spec.aec.structural:reinforcementCover-1.0.0";
                case 207:// ParameterType.ReinforcementSpacing:
                    return "autodesk.spec.aec.structural:reinforcementSpacing-1.0.0";
                case 208:// ParameterType.Rotation:
                    return "autodesk.spec.aec.structural:rotation-1.0.0";
                case 209:// ParameterType.SectionArea:
                    return "autodesk.spec.aec.structural:sectionArea-1.0.0";
                case 210:// ParameterType.SectionDimension:
                    return "autodesk.spec.aec.structural:sectionDimension-1.0.0";
                case 211:// ParameterType.SectionModulus:
                    return "autodesk.spec.aec.structural:sectionModulus-1.0.0";
                case 212:// ParameterType.SectionProperty:
                    return "autodesk.spec.aec.structural:sectionProperty-1.0.0";
                case 213:// ParameterType.StructuralVelocity:
                    return "autodesk.spec.aec.structural:velocity-1.0.0";
                case 214:// ParameterType.WarpingConstant:
                    return "autodesk.spec.aec.structural:warpingConstant-1.0.0";
                case 215:// ParameterType.Weight:
                    return "autodesk.spec.aec.structural:weight-1.0.0";
                case 216:// ParameterType.WeightPerUnitLength:
                    return "autodesk.spec.aec.structural:weightPerUnitLength-1.0.0";
                case 217:// ParameterType.HVACThermalConductivity:
                    return "autodesk.spec.aec.energy:thermalConductivity-1.0.0";
                case 218:// ParameterType.HVACSpecificHeat:
                    return "autodesk.spec.aec.energy:specificHeat-1.0.0";
                case 219:// ParameterType.HVACSpecificHeatOfVaporization:
                    return "autodesk.spec.aec.energy:specificHeatOfVaporization-1.0.0";
                case 220:// ParameterType.HVACPermeability:
                    return "autodesk.spec.aec.energy:permeability-1.0.0";
                case 221:// ParameterType.ElectricalResistivity:
                    return "autodesk.spec.aec.electrical:resistivity-1.0.0";
                case 222:// ParameterType.MassDensity:
                    return "autodesk.spec.aec:massDensity-1.0.0";
                case 223:// ParameterType.MassPerUnitArea:
                    return "autodesk.spec.aec.structural:massPerUnitArea-1.0.0";
                case 224:// ParameterType.PipeDimension:
                    return "autodesk.spec.aec.piping:pipeDimension-1.0.0";
                case 225:// ParameterType.PipeMass:
                    return "autodesk.spec.aec.piping:mass-1.0.0";
                case 226:// ParameterType.PipeMassPerUnitLength:
                    return "autodesk.spec.aec.piping:pipeMassPerUnitLength-1.0.0";
                case 227:// ParameterType.HVACTemperatureDifference:
                    return "autodesk.spec.aec.hvac:temperatureDifference-1.0.0";
                case 228:// ParameterType.PipingTemperatureDifference:
                    return "autodesk.spec.aec.piping:temperatureDifference-1.0.0";
                case 229:// ParameterType.ElectricalTemperatureDifference:
                    return "autodesk.spec.aec.electrical:temperatureDifference-1.0.0";
                case 230:// ParameterType.TimeInterval:
                    return "autodesk.spec.aec:time-1.0.0";
                case 231:// ParameterType.Speed:
                    return "autodesk.spec.aec:speed-1.0.0";
                // The only case in this method with a "-1.0.1" suffix. Stripping removes it before
                // matching, so the parser still returns Stationing for this string.
                case 232:// ParameterType.Stationing:
                    return "autodesk.spec.aec.infrastructure:stationing-1.0.1";
                // Every code without a case lands here and returns null. A caller must null-check
                // the result before building anything from it.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps an integer unit symbol code to an "autodesk.unit.symbol:" identifier. No parser for
        /// these strings exists here. Cases are ordered roughly by returned name, not by code, so
        /// find a code by searching rather than scanning numerically. A code with no case leaves
        /// the switch and returns null. Each case fixes its own "-1.0.0" or "-1.0.1" suffix.
        /// </summary>
        public static string GetSymbolTypeIdFromUnitSymbolType(int unitSymbolType)
        {
            // This switch has no default. An unmatched code simply ends the switch and reaches the
            // null return after it. Every listed case returns directly, so no case falls through
            // to another.
            switch (unitSymbolType)
            {
                case 18201: return "autodesk.unit.symbol:1Colon-1.0.1";

                case 701: return "autodesk.unit.symbol:acres-1.0.1";

                // The parentheses around this and several other return values have no effect. The
                // method returns exactly the string literal, as the unparenthesised cases do.
                case 6901: return ("autodesk.unit.symbol:ampere-1.0.0");

                case 5401: return "autodesk.unit.symbol:atm-1.0.1";

                case 5501: return "autodesk.unit.symbol:bar-1.0.1";

                case 3101: return "autodesk.unit.symbol:btu-1.0.1";

                case 18601: return "autodesk.unit.symbol:btuPerDegreeF-1.0.1";

                case 4201: return "autodesk.unit.symbol:btuPerH-1.0.1";

                case 16701: return "autodesk.unit.symbol:btuPerHFtSup3-1.0.1";

                case 23101: return "autodesk.unit.symbol:btuPerHFtDegreeF-1.0.1";

                case 16601: return "autodesk.unit.symbol:btuPerHFtSup2-1.0.1";

                case 15501: return "autodesk.unit.symbol:btuPerHFtSup2DegreeF-1.0.1";

                case 23301: return "autodesk.unit.symbol:btuPerLb-1.0.1";

                case 23201: return "autodesk.unit.symbol:btuPerLbDegreeF-1.0.1";

                case 4101: return "autodesk.unit.symbol:btuPerS-1.0.1";

                case 3201: return "autodesk.unit.symbol:cal-1.0.1";

                case 4301: return "autodesk.unit.symbol:calPerS-1.0.1";

                case 8101: return ("autodesk.unit.symbol:cd-1.0.0");

                case 8001: return "autodesk.unit.symbol:cdPerMSup2-1.0.1";

                case 5701: return ("autodesk.unit.symbol:degreeC-1.0.1");

                case 24401: return "autodesk.unit.symbol:degreeCInterval-1.0.1";

                case 101: return "autodesk.unit.symbol:cm-1.0.1";

                case 6201: return "autodesk.unit.symbol:cmPerMin-1.0.1";

                case 20001: return "autodesk.unit.symbol:cmSup4-1.0.1";

                case 20501: return "autodesk.unit.symbol:cmSup6-1.0.1";

                case 13101: return "autodesk.unit.symbol:cP-1.0.1";

                case 2401: return "autodesk.unit.symbol:cmSup3-1.0.1";

                // Neighbouring codes can return different spellings of the symbol name. 1301
                // returns "cf" and 1302 returns "ftSup3", so the exact code chosen by the caller
                // decides which identifier comes back.
                case 1301: return "autodesk.unit.symbol:cf-1.0.1";

                case 1302: return "autodesk.unit.symbol:ftSup3-1.0.1";

                case 12401: return "autodesk.unit.symbol:ftSup3PerKip-1.0.1";

                // The same two-spelling pattern: 6302 returns "cfm" and 6301 returns
                // "ftSup3PerMin". Codes 16901 and 16902, and 15601 and 15602, below are similar
                // pairs with separate results.
                case 6302: return "autodesk.unit.symbol:cfm-1.0.1";

                case 6301: return "autodesk.unit.symbol:ftSup3PerMin-1.0.1";

                case 16902: return "autodesk.unit.symbol:cfmPerCf-1.0.1";

                case 16901: return "autodesk.unit.symbol:cfmPerFtSup3-1.0.1";

                case 15601: return "autodesk.unit.symbol:cfmPerFtSup2-1.0.1";

                case 15602: return "autodesk.unit.symbol:cfmPerSf-1.0.1";

                case 17101: return "autodesk.unit.symbol:cfmPerTon-1.0.1";

                case 2301: return "autodesk.unit.symbol:inSup3-1.0.1";

                case 1401: return "autodesk.unit.symbol:mSup3-1.0.1";

                case 6602: return "autodesk.unit.symbol:cmh-1.0.1";

                case 6601: return "autodesk.unit.symbol:mSup3PerH-1.0.1";

                case 12301: return "autodesk.unit.symbol:mSup3PerKN-1.0.1";

                case 6502: return "autodesk.unit.symbol:cms-1.0.1";

                case 6501: return "autodesk.unit.symbol:mSup3PerS-1.0.1";

                case 2501: return "autodesk.unit.symbol:mmSup3-1.0.1";

                case 1001: return "autodesk.unit.symbol:cy-1.0.1";

                // Codes 17501 to 17511 each return a distinct currency symbol id with "-1.0.0".
                // Among them, 17502 and 17503 return euroSuffix and euroPrefix, which are two
                // different strings.
                case 17510: return "autodesk.unit.symbol:baht-1.0.0";

                case 17506: return "autodesk.unit.symbol:chineseHongKongDollar-1.0.0";

                case 17509: return "autodesk.unit.symbol:dong-1.0.0";

                case 17503: return "autodesk.unit.symbol:euroPrefix-1.0.0";

                case 17502: return "autodesk.unit.symbol:euroSuffix-1.0.0";

                case 17511: return "autodesk.unit.symbol:krone-1.0.0";

                case 17508: return "autodesk.unit.symbol:shekel-1.0.0";

                case 17504: return "autodesk.unit.symbol:ukPound-1.0.0";

                case 17501: return "autodesk.unit.symbol:usDollar-1.0.0";

                case 17507: return "autodesk.unit.symbol:won-1.0.0";

                case 17505: return "autodesk.unit.symbol:yen-1.0.0";

                case 7601: return "autodesk.unit.symbol:cps-1.0.1";

                case 23601: return "autodesk.unit.symbol:dm-1.0.1";

                case 1501: return "autodesk.unit.symbol:degree-1.0.1";

                case 11201: return "autodesk.unit.symbol:daNDashM-1.0.1";

                case 14001: return "autodesk.unit.symbol:daNDashMPerM-1.0.1";

                case 8801: return "autodesk.unit.symbol:daN-1.0.1";

                case 9601: return "autodesk.unit.symbol:daNPerM-1.0.1";

                case 10401: return "autodesk.unit.symbol:daNPerMSup2-1.0.1";

                case 5601: return ("autodesk.unit.symbol:degreeF-1.0.1");

                case 24301: return "autodesk.unit.symbol:degreeFInterval-1.0.1";

                // Codes 301, 302 and 303 return three different strings: "lf", "footSingleQuote"
                // and "ft". Code 303 is handled on the next case and 301 two cases later.
                case 302: return "autodesk.unit.symbol:footSingleQuote-1.0.1";

                case 303: return "autodesk.unit.symbol:ft-1.0.1";

                case 301: return "autodesk.unit.symbol:lf-1.0.1";

                // Codes 12801, 12802 and 12803 return ftH2O, ftOfWater and feetOfWater, and 12701
                // to 12703 return the matching Per100ft forms. Each code has one fixed result.
                case 12803: return "autodesk.unit.symbol:feetOfWater-1.0.1";

                case 12801: return "autodesk.unit.symbol:ftH2O-1.0.1";

                case 12802: return "autodesk.unit.symbol:ftOfWater-1.0.1";

                case 12703: return "autodesk.unit.symbol:feetOfWaterPer100ft-1.0.1";

                case 12701: return "autodesk.unit.symbol:ftH2OPer100ft-1.0.1";

                case 12702: return "autodesk.unit.symbol:ftOfWaterPer100ft-1.0.1";

                case 12001: return "autodesk.unit.symbol:ftPerKip-1.0.0";

                case 6002: return "autodesk.unit.symbol:fpm-1.0.1";

                case 6001: return "autodesk.unit.symbol:ftPerMin-1.0.1";

                case 13202: return "autodesk.unit.symbol:fps-1.0.1";

                case 13201: return "autodesk.unit.symbol:ftPerS-1.0.1";

                case 19501: return "autodesk.unit.symbol:ftPerSSup2-1.0.1";

                case 19701: return "autodesk.unit.symbol:ftSup4-1.0.1";

                case 20201: return "autodesk.unit.symbol:ftSup6-1.0.1";

                case 7801: return "autodesk.unit.symbol:fc-1.0.1";

                case 7802: return "autodesk.unit.symbol:ftc-1.0.1";

                case 7901: return "autodesk.unit.symbol:fL-1.0.1";

                case 7902: return "autodesk.unit.symbol:flLowercase-1.0.1";

                case 7903: return "autodesk.unit.symbol:ftL-1.0.1";

                case 21501: return "autodesk.unit.symbol:grad-1.0.1";

                case 23401: return "autodesk.unit.symbol:grPerHFtSup2InHg-1.0.1";

                case 801: return "autodesk.unit.symbol:hectare-1.0.1";

                case 7501: return "autodesk.unit.symbol:hz-1.0.1";

                case 8601: return "autodesk.unit.symbol:hp-1.0.1";

                case 18401: return "autodesk.unit.symbol:hFtSup2DegreeFPerBtu-1.0.1";

                case 22001: return "autodesk.unit.symbol:hour-1.0.1";

                case 602: return "autodesk.unit.symbol:in-1.0.1";

                // Code 601 returns "inchDoubleQuote" and 602, on the case before, returns "in".
                // These are two separate symbol ids.
                case 601: return "autodesk.unit.symbol:inchDoubleQuote-1.0.1";

                case 5201: return "autodesk.unit.symbol:inHg-1.0.1";

                case 4701: return "autodesk.unit.symbol:inDashWg-1.0.1";

                case 3701: return "autodesk.unit.symbol:inDashWgPer100ft-1.0.1";

                case 19401: return "autodesk.unit.symbol:inPerSSup2-1.0.1";

                case 19801: return "autodesk.unit.symbol:inSup4-1.0.1";

                case 20301: return "autodesk.unit.symbol:inSup6-1.0.1";

                case 13801: return "autodesk.unit.symbol:invDegreeC-1.0.1";

                case 13701: return "autodesk.unit.symbol:invDegreeF-1.0.1";

                case 12501: return "autodesk.unit.symbol:invKN-1.0.0";

                case 12601: return "autodesk.unit.symbol:invKip-1.0.0";

                case 3401: return "autodesk.unit.symbol:joule-1.0.1";

                case 22801: return "autodesk.unit.symbol:jPerG-1.0.1";

                case 22701: return "autodesk.unit.symbol:jPerGDegreeC-1.0.1";

                case 18701: return "autodesk.unit.symbol:jPerK-1.0.1";

                case 23701: return "autodesk.unit.symbol:jPerKgDegreeC-1.0.1";

                case 5801: return ("autodesk.unit.symbol:kelvin-1.0.0");

                // Codes 24501 and 24502 return "kelvinInterval" and "deltaK", while 5801 above
                // returns "kelvin". Each code keeps its own result.
                case 24502: return "autodesk.unit.symbol:deltaK-1.0.0";

                case 24501: return "autodesk.unit.symbol:kelvinInterval-1.0.0";

                case 7001: return "autodesk.unit.symbol:kA-1.0.1";

                case 3301: return "autodesk.unit.symbol:kcal-1.0.1";

                case 4401: return "autodesk.unit.symbol:kcalPerS-1.0.1";

                case 11601: return "autodesk.unit.symbol:kgfDashM-1.0.1";

                case 14401: return "autodesk.unit.symbol:kgfDashMPerM-1.0.1";

                case 18901: return ("autodesk.unit.symbol:kg-1.0.0");

                case 9201: return "autodesk.unit.symbol:kgf-1.0.1";

                case 10001: return "autodesk.unit.symbol:kgfPerM-1.0.1";

                case 10801: return "autodesk.unit.symbol:kgfPerMSup2-1.0.1";

                case 2801: return "autodesk.unit.symbol:kgPerMSup3-1.0.1";

                case 21201: return "autodesk.unit.symbol:kgPerM-1.0.1";

                case 22401: return "autodesk.unit.symbol:kgPerMSup2-1.0.1";

                case 22301: return "autodesk.unit.symbol:kJ-1.0.1";

                case 18801: return "autodesk.unit.symbol:kJPerK-1.0.1";

                case 22101: return "autodesk.unit.symbol:kmPerH-1.0.1";

                case 19301: return "autodesk.unit.symbol:kmPerSSup2-1.0.1";

                case 11301: return "autodesk.unit.symbol:kNDashM-1.0.1";

                case 15101: return "autodesk.unit.symbol:kNDashMPerDegree-1.0.1";

                case 15301: return "autodesk.unit.symbol:kNDashMPerDegreePerM-1.0.1";

                case 14101: return "autodesk.unit.symbol:kNDashMPerM-1.0.1";

                case 8901: return "autodesk.unit.symbol:kN-1.0.1";

                case 13401: return "autodesk.unit.symbol:kNPerMSup3-1.0.1";

                case 9701: return "autodesk.unit.symbol:kNPerM-1.0.1";

                case 17801: return "autodesk.unit.symbol:kNPerCmSup2-1.0.1";

                case 10501: return "autodesk.unit.symbol:kNPerMSup2-1.0.1";

                case 18001: return "autodesk.unit.symbol:kNPerMmSup2-1.0.1";

                case 4901: return "autodesk.unit.symbol:kPa-1.0.1";

                case 8501: return "autodesk.unit.symbol:kVA-1.0.1";

                case 7301: return "autodesk.unit.symbol:kV-1.0.1";

                case 3501: return "autodesk.unit.symbol:kWh-1.0.1";

                case 4001: return "autodesk.unit.symbol:kW-1.0.1";

                case 11501: return "autodesk.unit.symbol:kipDashFt-1.0.1";

                case 15001: return "autodesk.unit.symbol:kipDashFtPerDegree-1.0.1";

                case 15201: return "autodesk.unit.symbol:kipDashFtPerDegreePerFt-1.0.1";

                case 14301: return "autodesk.unit.symbol:kipDashFtPerFt-1.0.1";

                case 9101: return "autodesk.unit.symbol:kip-1.0.1";

                case 14901: return "autodesk.unit.symbol:kipPerFtSup3-1.0.1";

                case 13601: return "autodesk.unit.symbol:kipPerInSup3-1.0.1";

                case 9901: return "autodesk.unit.symbol:kipPerFt-1.0.1";

                case 14801: return "autodesk.unit.symbol:kipPerIn-1.0.1";

                // Codes 10701 and 10702 return "ksf" and "kipPerFtSup2", and 13301 and 13302 below
                // return "ksi" and "kipPerInSup2". The caller's code selects the spelling.
                case 10702: return "autodesk.unit.symbol:kipPerFtSup2-1.0.1";

                case 10701: return "autodesk.unit.symbol:ksf-1.0.1";

                case 13302: return "autodesk.unit.symbol:kipPerInSup2-1.0.1";

                case 13301: return "autodesk.unit.symbol:ksi-1.0.1";

                case 2601: return "autodesk.unit.symbol:liter-1.0.1";

                case 24201: return "autodesk.unit.symbol:lPerMin-1.0.1";

                case 24202: return "autodesk.unit.symbol:lpm-1.0.1";

                case 6401: return "autodesk.unit.symbol:lPerS-1.0.1";

                case 6402: return "autodesk.unit.symbol:lps-1.0.1";

                case 17001: return "autodesk.unit.symbol:lPerSMSup3-1.0.1";

                case 17201: return "autodesk.unit.symbol:lPerSKw-1.0.1";

                case 15702: return "autodesk.unit.symbol:lPerSMSup2-1.0.1";

                case 15701: return "autodesk.unit.symbol:lpsPerMSup2-1.0.1";

                case 8301: return "autodesk.unit.symbol:lm-1.0.1";

                case 17601: return "autodesk.unit.symbol:lmPerW-1.0.1";

                case 7701: return "autodesk.unit.symbol:lx-1.0.1";

                case 11401: return "autodesk.unit.symbol:mNDashM-1.0.1";

                case 14201: return "autodesk.unit.symbol:mNDashMPerM-1.0.1";

                case 9001: return "autodesk.unit.symbol:mN-1.0.1";

                case 9801: return "autodesk.unit.symbol:mNPerM-1.0.1";

                case 10601: return "autodesk.unit.symbol:mNPerMSup2-1.0.1";

                case 5001: return "autodesk.unit.symbol:mPa-1.0.1";

                // Code 1 is the smallest code with a case, so 0 and any negative value fall out of
                // the switch and return null.
                case 1: return ("autodesk.unit.symbol:meter-1.0.0");

                case 11901: return ("autodesk.unit.symbol:mPerKN-1.0.0");

                case 6101: return "autodesk.unit.symbol:mPerS-1.0.1";

                case 19201: return "autodesk.unit.symbol:mPerSSup2-1.0.1";

                case 20101: return "autodesk.unit.symbol:mSup4-1.0.1";

                case 20601: return "autodesk.unit.symbol:mSup6-1.0.1";

                case 23901: return "autodesk.unit.symbol:uinPerInDegreeF-1.0.1";

                case 23801: return "autodesk.unit.symbol:umPerMDegreeC-1.0.1";

                case 22201: return "autodesk.unit.symbol:mph-1.0.1";

                case 19601: return "autodesk.unit.symbol:miPerSSup2-1.0.1";

                case 7101: return "autodesk.unit.symbol:mA-1.0.1";

                case 201: return "autodesk.unit.symbol:mm-1.0.1";

                case 5301: return "autodesk.unit.symbol:mmHg-1.0.1";

                case 19901: return "autodesk.unit.symbol:mmSup4-1.0.1";

                case 20401: return "autodesk.unit.symbol:mmSup6-1.0.1";

                case 21701: return "autodesk.unit.symbol:ms-1.0.1";

                case 7401: return "autodesk.unit.symbol:mV-1.0.1";

                case 21901: return "autodesk.unit.symbol:min-1.0.1";

                case 22901: return "autodesk.unit.symbol:ngPerPaSMSup2-1.0.1";

                case 11101: return "autodesk.unit.symbol:nDashM-1.0.1";

                case 13901: return "autodesk.unit.symbol:nDashMPerM-1.0.1";

                case 8701: return "autodesk.unit.symbol:newton-1.0.1";

                case 9501: return "autodesk.unit.symbol:nPerM-1.0.1";

                case 10301: return "autodesk.unit.symbol:nPerMSup2-1.0.1";

                case 17901: return "autodesk.unit.symbol:nPerMmSup2-1.0.1";

                case 23001: return "autodesk.unit.symbol:ohmM-1.0.1";

                case 12901: return "autodesk.unit.symbol:paDashS-1.0.1";

                case 4801: return "autodesk.unit.symbol:pa-1.0.1";

                case 3801: return "autodesk.unit.symbol:paPerM-1.0.1";

                case 23501: return "autodesk.unit.symbol:perMille-1.0.1";

                case 1901: return "autodesk.unit.symbol:percent-1.0.1";

                case 11801: return "autodesk.unit.symbol:lbForceDashFt-1.0.1";

                case 11802: return "autodesk.unit.symbol:lbfDashFt-1.0.1";

                case 14601: return "autodesk.unit.symbol:lbForceDashFtPerFt-1.0.1";

                case 14602: return "autodesk.unit.symbol:lbfDashFtPerFt-1.0.1";

                case 9401: return "autodesk.unit.symbol:lbForce-1.0.1";

                case 9402: return "autodesk.unit.symbol:lbf-1.0.1";

                case 13501: return "autodesk.unit.symbol:lbForcePerFtSup3-1.0.1";

                case 13502: return "autodesk.unit.symbol:lbfPerFtSup3-1.0.1";

                case 10201: return "autodesk.unit.symbol:lbForcePerFt-1.0.1";

                case 10202: return "autodesk.unit.symbol:lbfPerFt-1.0.1";

                case 11002: return "autodesk.unit.symbol:lbForcePerFtSup2-1.0.1";

                case 11003: return "autodesk.unit.symbol:lbfPerFtSup2-1.0.1";

                // The psf and psi families span several codes. 11001 to 11003 give psf and two
                // force-per-square-foot spellings, and 5101 to 5105 give psi, psia, psig and two
                // per-square-inch spellings, each code with one result.
                case 11001: return "autodesk.unit.symbol:psf-1.0.1";

                case 5102: return "autodesk.unit.symbol:lbForcePerInSup2-1.0.1";

                case 5105: return "autodesk.unit.symbol:lbfPerInSup2-1.0.1";

                case 5101: return "autodesk.unit.symbol:psi-1.0.1";

                case 5104: return "autodesk.unit.symbol:psia-1.0.1";

                case 5103: return "autodesk.unit.symbol:psig-1.0.1";

                case 19101: return "autodesk.unit.symbol:lbMass-1.0.1";

                case 19102: return "autodesk.unit.symbol:lbm-1.0.1";

                case 2901: return "autodesk.unit.symbol:lbMassPerFtSup3-1.0.1";

                case 2902: return "autodesk.unit.symbol:lbmPerFtSup3-1.0.1";

                case 3001: return "autodesk.unit.symbol:lbMassPerInSup3-1.0.1";

                case 3002: return "autodesk.unit.symbol:lbmPerInSup3-1.0.1";

                case 21301: return "autodesk.unit.symbol:lbMassPerFt-1.0.1";

                case 21302: return "autodesk.unit.symbol:lbmPerFt-1.0.1";

                case 14701: return "autodesk.unit.symbol:lbMassPerFtDashH-1.0.1";

                case 14702: return "autodesk.unit.symbol:lbmPerFtDashH-1.0.1";

                case 13001: return "autodesk.unit.symbol:lbMassPerFtDashS-1.0.1";

                case 13002: return "autodesk.unit.symbol:lbmPerFtDashS-1.0.1";

                case 22501: return "autodesk.unit.symbol:lbMassPerFtSup2-1.0.1";

                case 21401: return "autodesk.unit.symbol:rad-1.0.0";

                case 21601: return "autodesk.unit.symbol:radPerS-1.0.1";

                case 5901: return "autodesk.unit.symbol:degreeR-1.0.1";

                case 24601: return "autodesk.unit.symbol:degreeRInterval-1.0.1";

                case 15801: return "autodesk.unit.symbol:colon10-1.0.1";

                case 15901: return "autodesk.unit.symbol:colon12-1.0.1";

                case 21801: return ("autodesk.unit.symbol:second-1.0.0");

                case 2101: return "autodesk.unit.symbol:cmSup2-1.0.1";

                case 21001: return "autodesk.unit.symbol:cmSup2PerM-1.0.1";

                case 1102: return "autodesk.unit.symbol:ftSup2-1.0.1";

                case 1101: return "autodesk.unit.symbol:sf-1.0.1";

                case 17704: return "autodesk.unit.symbol:ftSup2HPerKbtu-1.0.1";

                case 17703: return "autodesk.unit.symbol:ftSup2PerMbh-1.0.1";

                case 17702: return "autodesk.unit.symbol:sfHPerKbtu-1.0.1";

                case 17701: return "autodesk.unit.symbol:sfPerMbh-1.0.1";

                case 20701: return "autodesk.unit.symbol:ftSup2PerFt-1.0.1";

                case 12201: return "autodesk.unit.symbol:ftSup2PerKip-1.0.1";

                case 17301: return "autodesk.unit.symbol:ftSup2PerTon-1.0.1";

                case 17302: return "autodesk.unit.symbol:sfPerTon-1.0.1";

                case 2001: return "autodesk.unit.symbol:inSup2-1.0.1";

                case 20801: return "autodesk.unit.symbol:inSup2PerFt-1.0.1";

                case 18501: return "autodesk.unit.symbol:mSup2KPerW-1.0.1";

                case 1201: return "autodesk.unit.symbol:mSup2-1.0.1";

                case 12101: return "autodesk.unit.symbol:mSup2PerKN-1.0.1";

                case 17401: return "autodesk.unit.symbol:mSup2PerKw-1.0.1";

                case 21101: return "autodesk.unit.symbol:mSup2PerM-1.0.1";

                case 2201: return "autodesk.unit.symbol:mmSup2-1.0.1";

                case 20901: return "autodesk.unit.symbol:mmSup2PerM-1.0.1";

                case 3601: return "autodesk.unit.symbol:therm-1.0.1";

                case 11701: return "autodesk.unit.symbol:tfDashM-1.0.1";

                case 14501: return "autodesk.unit.symbol:tfDashMPerM-1.0.1";

                case 19001: return "autodesk.unit.symbol:tonne-1.0.1";

                case 9301: return "autodesk.unit.symbol:tf-1.0.1";

                case 10101: return "autodesk.unit.symbol:tfPerM-1.0.1";

                case 10901: return "autodesk.unit.symbol:tfPerMSup2-1.0.1";

                case 16801: return "autodesk.unit.symbol:ton-1.0.1";

                // Codes 6701 to 6703 and 6801 to 6803 each return one of three flow spellings
                // (galPerMin, gpm and usgpm, and galPerH, gph and usgph), so six codes give six
                // different strings.
                case 2701: return "autodesk.unit.symbol:gal-1.0.1";

                case 6801: return "autodesk.unit.symbol:galPerH-1.0.1";

                case 6802: return "autodesk.unit.symbol:gph-1.0.1";

                case 6803: return "autodesk.unit.symbol:usgph-1.0.1";

                case 6701: return "autodesk.unit.symbol:galPerMin-1.0.1";

                case 6702: return "autodesk.unit.symbol:gpm-1.0.1";

                case 6703: return "autodesk.unit.symbol:usgpm-1.0.1";

                // 60501 is the largest code with a case. Higher values fall out of the switch and
                // return null.
                case 60501: return ("autodesk.unit.symbol:usft-1.0.0");

                case 24102: return "autodesk.unit.symbol:stf-1.0.1";

                case 24101: return "autodesk.unit.symbol:tonsf-1.0.1";

                // Codes 24101 to 24105 return force symbol ids, and 24001 to 24003 return mass
                // symbol ids. The two ranges do not overlap, and each code has a single result.
                case 24105: return "autodesk.unit.symbol:usTonnesForceSt-1.0.1";

                case 24104: return "autodesk.unit.symbol:usTonnesForceT-1.0.1";

                case 24103: return "autodesk.unit.symbol:usTonnesForceTons-1.0.1";

                case 24003: return "autodesk.unit.symbol:usTonnesMassSt-1.0.1";

                case 24002: return "autodesk.unit.symbol:usTonnesMassT-1.0.1";

                case 24001: return "autodesk.unit.symbol:usTonnesMassTons-1.0.1";

                case 8401: return "autodesk.unit.symbol:vA-1.0.1";

                case 7201: return "autodesk.unit.symbol:volt-1.0.1";

                case 3901: return ("autodesk.unit.symbol:watt-1.0.1");

                case 16401: return "autodesk.unit.symbol:wPerFtSup3-1.0.1";

                case 16501: return "autodesk.unit.symbol:wPerMSup3-1.0.1";

                case 22601: return "autodesk.unit.symbol:wPerMK-1.0.1";

                case 4501: return "autodesk.unit.symbol:wPerFtSup2-1.0.1";

                case 4601: return "autodesk.unit.symbol:wPerMSup2-1.0.1";

                case 15401: return "autodesk.unit.symbol:wPerMSup2K-1.0.1";

                // The last case. A code matched nowhere above continues past the end of the switch
                // to the null return.
                case 16001: return ("autodesk.unit.symbol:slopeDegree-1.0.0");
            }
            // The only failure value of this method. It is returned for every code without a case,
            // including zero and negatives.
            return null;
        }
    }
}
