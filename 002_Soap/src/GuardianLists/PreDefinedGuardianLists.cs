/*
 * Holds fixed lookup tables that pair numeric codes with display labels for Revit parameter
 * values, view scales, line styles and categories. Most tables are int-to-string pairs whose
 * labels come from localized resources; the scale tables use literal strings, and the conduit
 * service list holds labels with no codes. The two category tables are built through
 * GetCategoryKeyValue, which asks Utils.RevitUtils.GetCategoryName for a name when the id is a
 * defined BuiltInCategory value and otherwise keeps the supplied fallback name. Every table is a
 * static field filled once, in declaration order, when the class is first used, so those category
 * lookups run during type initialization.
 */
#region Namespaces
using System;
using System.Collections.Generic;
#endregion

namespace Soap.GuardianLists
{
	/// <summary>
	/// Static class with public static fields; each table is a single shared List, so an item a
	/// caller adds or removes is seen by every other reader for the rest of the process. Resource
	/// strings are read once when the fields are initialized, so a later change of UI culture does
	/// not change labels already stored here.
	/// </summary>
	public static class PreDefinedGuardianLists
	{
		/// <summary>
		/// Returns the category id paired with a name: the name from GetCategoryName when the id is
		/// a defined BuiltInCategory value other than -1, otherwise the categoryName passed in.
		/// Worked case: for (-2000287, "&lt;Beyond&gt;"), if the enum defines -2000287 the pair
		/// holds whatever GetCategoryName returns; if not, the pair is (-2000287,
		/// "&lt;Beyond&gt;").
		/// </summary>
		public static KeyValuePair<long, string> GetCategoryKeyValue(long categoryId, string categoryName)
		{
			// The empty catch swallows every exception from the conversion, from IsDefined or from
			// GetCategoryName. In each of those cases the method still returns the fallback name
			// instead of throwing, which matters because it runs inside static field initializers,
			// where an exception would surface as a type initialization failure.
			try
			{
				// Enum.IsDefined throws when the boxed value's type differs from the enum's
				// underlying type, so the id is first converted to that type. If it does not fit,
				// the catch below keeps the supplied name rather than failing. The id -1 is never
				// looked up, even when the enum defines it.
				if (Enum.IsDefined(typeof(Autodesk.Revit.DB.BuiltInCategory), Convert.ChangeType(categoryId, Enum.GetUnderlyingType(typeof(Autodesk.Revit.DB.BuiltInCategory)))) && categoryId != -1)
				{
					// Assignment happens only after GetCategoryName returns, so a throwing lookup
					// leaves the fallback untouched; a returned null or empty string, however,
					// replaces it as is.
					categoryName = Utils.RevitUtils.GetCategoryName(categoryId);
				}
			}
			catch { }

			// The key is always the categoryId passed in, unchanged; only the name side depends on
			// the lookup.
			return new KeyValuePair<long, string>(categoryId, categoryName);
		}

		/// <summary>
		/// Entries are stored in the order written, not sorted by key: key 1 comes before key 0
		/// here, so code that works by list position sees Vertical first.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Wall_CrossSection =
		[
			new(1, Properties.Resources.Wall_CrossSection_Vertical),
			new(0, Properties.Resources.Wall_CrossSection_Slanted),
			new(2, Properties.Resources.Wall_CrossSection_Tapered)
		];

		/// <summary>
		/// Keys run 0 to 2 with Center at 0, then Left and Right.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Conduit_HorizontalJustification =
		[
			new(0, Properties.Resources.Conduit_HorizontalJustification_Center),
			new(1, Properties.Resources.Conduit_HorizontalJustification_Left),
			new(2, Properties.Resources.Conduit_HorizontalJustification_Right),
		];

		/// <summary>
		/// Two-entry table: key 0 is project north and key 1 is true north.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_ViewPlan_Orientation =
		[
			new(0, Properties.Resources.ViewPlan_Orientation_ProjectNorth),
			new(1, Properties.Resources.ViewPlan_Orientation_TrueNorth),
		];

		/// <summary>
		/// Keys 0 to 2 pair with the Normal, Halftone and Donotdisplay resource strings, in that
		/// order.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_ViewPlan_DisplayModel =
		[
			new(0, Properties.Resources.ViewPlan_DisplayModel_Normal),
			new(1, Properties.Resources.ViewPlan_DisplayModel_Halftone),
			new(2, Properties.Resources.ViewPlan_DisplayModel_Donotdisplay),
		];

		/// <summary>
		/// Plain list of labels with no numeric codes, so an entry is identified only by its text
		/// or its index (Fire at 0 through Telecom at 4).
		/// </summary>
		public static List<string> Revit_Conduit_ServiceType =
		[
			Properties.Resources.Conduit_ServiceType_Fire,
			Properties.Resources.Conduit_ServiceType_Power,
			Properties.Resources.Conduit_ServiceType_SignalA,
			Properties.Resources.Conduit_ServiceType_SignalB,
			Properties.Resources.Conduit_ServiceType_Telecom,
		];

		/// <summary>
		/// Each key is the scale denominator implied by its label, since one foot is twelve inches.
		/// Worked case: 1/4" = 1'-0" gives 12 / 0.25 = 48, and 1" = 10'-0" gives 120 / 1 = 120.
		/// Entries are in ascending key order from 1 to 4800; the labels are literal, not
		/// localized.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_ViewScale_Imperial =
		[
			new(1, "12\" = 1'-0\""),
			new(2, "6\" = 1'-0\""),
			new(4, "3\" = 1'-0\""),
			new(8, "1 1/2\" = 1'-0\""),
			new(12, "1\" = 1'-0\""),
			new(16, "3/4\" = 1'-0\""),
			new(24, "1/2\" = 1'-0\""),
			new(32, "3/8\" = 1'-0\""),
			new(48, "1/4\" = 1'-0\""),
			new(64, "3/16\" = 1'-0\""),
			new(96, "1/8\" = 1'-0\""),
			new(120, "1\" = 10'-0\""),
			new(128, "3/32\" = 1'-0\""),
			new(192, "1/16\" = 1'-0\""),
			new(240, "1\" = 20'-0\""),
			new(256, "3/64\" = 1'-0\""),
			new(360, "1\" = 30'-0\""),
			new(384, "1/32\" = 1'-0\""),
			new(480, "1\" = 40'-0\""),
			new(600, "1\" = 50'-0\""),
			new(720, "1\" = 60'-0\""),
			new(768, "1/64\" = 1'-0\""),
			new(960, "1\" = 80'-0\""),
			new(1200, "1\" = 100'-0\""),
			new(1920, "1\" = 160'-0\""),
			new(2400, "1\" = 200'-0\""),
			new(3600, "1\" = 300'-0\""),
			new(4800, "1\" = 400'-0\""),
		];

		/// <summary>
		/// Each key equals the denominator shown in its label, for example key 50 with "1: 50".
		/// Labels are literal strings with a space after the colon, and the keys ascend from 1 to
		/// 5000.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_ViewScale_Metric =
		[
			new(1, "1: 1"),
			new(2, "1: 2"),
			new(5, "1: 5"),
			new(10, "1: 10"),
			new(20, "1: 20"),
			new(25, "1: 25"),
			new(50, "1: 50"),
			new(100, "1: 100"),
			new(200, "1: 200"),
			new(500, "1: 500"),
			new(1000, "1: 1000"),
			new(2000, "1: 2000"),
			new(5000, "1: 5000"),
		];

		/// <summary>
		/// Keys 0 to 2: vertical, then the angle-driven and the end-point-driven slanted styles.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_StructuralColumn_ColumnStyle =
		[
			new(0, Properties.Resources.StructuralColumn_ColumnStyle_Vertical),
			new(1, Properties.Resources.StructuralColumn_ColumnStyle_SlantedAngleDriven),
			new(2, Properties.Resources.StructuralColumn_ColumnStyle_SlantedEndPointDriven),
		];

		/// <summary>
		/// Five usages keyed 3, 4, 5, 6 and 8; there is no key 7 here.
		/// Revit_StructuralFramingStructuralUsage further down repeats these five keys with the
		/// same resource strings and adds more keys.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_StructuralFraming_StructuralUsage =
		[
			new(3, Properties.Resources.StructuralFramingStructuralUsage_Primary),
			new(4, Properties.Resources.StructuralFramingStructuralUsage_Secondary),
			new(5, Properties.Resources.StructuralFramingStructuralUsage_Tertiary),
			new(6, Properties.Resources.StructuralFramingStructuralUsage_Other),
			new(8, Properties.Resources.StructuralFramingStructuralUsage_PlanBracing),
		];

		/// <summary>
		/// Keys are not contiguous: -1 pairs with the BySpaceType label, and there is no key 1, so
		/// lookups by code must not assume a key exists for each index.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Lighting_LoadOn =
		[
			new(-1, Properties.Resources.BySpaceType),
			new(0, Properties.Resources.SpecifiedLightingLoadValues),
			new(2, Properties.Resources.ActualLightingLoadValues),
		];

		/// <summary>
		/// Shares the -1 BySpaceType entry with Revit_Lighting_LoadOn, but has only the specified
		/// option at 0.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Heat_LoadOn =
		[
			new(-1, Properties.Resources.BySpaceType),
			new(0, Properties.Resources.Specified),
		];

		/// <summary>
		/// Key 0 pairs with the PowerDensity label and key 1 with the Power label.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Lighting_LoadUnits =
		[
			new(0, Properties.Resources.PowerDensity),
			new(1, Properties.Resources.Power),
		];

		/// <summary>
		/// This table and the next three sprinkler tables all put Properties.Resources.Standard at
		/// key 0, so a label alone does not tell which table a value came from.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Sprinkler_Coverage =
		[
			new(0, Properties.Resources.Standard),
			new(1, Properties.Resources.Extended)
		];

		/// <summary>
		/// Keys 0 to 2: the Standard, Small and ExtraLarge labels.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Sprinkler_Orifice =
		[
			new(0, Properties.Resources.Standard),
			new(1, Properties.Resources.Small),
			new(2, Properties.Resources.ExtraLarge)
		];

		/// <summary>
		/// Two entries: Standard at 0 and HighPressure at 1.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Sprinkler_PressureClass =
		[
			new(0, Properties.Resources.Standard),
			new(1, Properties.Resources.HighPressure)
		];

		/// <summary>
		/// Two entries: Standard at 0 and Quick at 1.
		/// </summary>
		public static List<KeyValuePair<int, string>>  Revit_Sprinkler_Response =
		[
			new(0, Properties.Resources.Standard),
			new(1, Properties.Resources.Quick)
		];

		/// <summary>
		/// Seven orientations keyed 0 to 6 with no gaps, listed in key order.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_AnchorOrientation =
		[
			new(0, Properties.Resources.Normal),
			new(1, Properties.Resources.Insidediagonal),
			new(2, Properties.Resources.Outsidediagonal),
			new(3, Properties.Resources.Outside),
			new(4, Properties.Resources.Inside),
			new(5, Properties.Resources.Insiderotated),
			new(6, Properties.Resources.Outsiderotated)
		];

		/// <summary>
		/// Keys 0 to 2: the Site, Sitedrill and Shop labels.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Bolt_Location =
		[
			new(0, Properties.Resources.Site),
			new(1, Properties.Resources.Sitedrill),
			new(2, Properties.Resources.Shop)
		];

		/// <summary>
		/// Keys start at 1 and are not the angles: keys 1 to 3 build their labels by joining a
		/// number with the localized Degrees word (key 2 gives "120 " plus that word), while keys 4
		/// and 5 use the Calculated and Custom resources alone.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_ChamferAngle =
		[
			new(1, "90 " + Properties.Resources.Degrees),
			new(2, "120 " + Properties.Resources.Degrees),
			new(3, "180 " + Properties.Resources.Degrees),
			new(4, Properties.Resources.Calculated),
			new(5, Properties.Resources.Custom)
		];

		/// <summary>
		/// Hole types are keyed 1 to 7 with no key 0.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_HoleType =
		[
			new(1, Properties.Resources.Roundhole),
			new(2, Properties.Resources.Slottedhole),
			new(3, Properties.Resources.Countersinks),
			new(4, Properties.Resources.Blindhole),
			new(5, Properties.Resources.Threadedhole),
			new(6, Properties.Resources.Countersunkhole),
			new(7, Properties.Resources.Centremark)
		];

		/// <summary>
		/// Keys 0 to 3 cover none, either side alone and both sides.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_ZClipType =
		[
			new(0, Properties.Resources.ZClipType_None),
			new(1, Properties.Resources.ZClipType_Side1),
			new(2, Properties.Resources.ZClipType_Side2),
			new(3, Properties.Resources.ZClipType_Both)
		];

		/// <summary>
		/// Keys 0 to 3 map to the standard, flat, convex and concave surface labels.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Weld_SurfaceType =
		[
			new(0, Properties.Resources.Weld_SurfaceType_Standard),
			new(1, Properties.Resources.Weld_SurfaceType_Flat),
			new(2, Properties.Resources.Weld_SurfaceType_Convex),
			new(3, Properties.Resources.Weld_SurfaceType_Concave)
		];

		/// <summary>
		/// Key 0 is the calculated state, 1 on and 2 off.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Wire_TickMarkState =
		[
			new(0, Properties.Resources.Wire_TickMarkState_Calculated),
			new(1, Properties.Resources.Wire_TickMarkState_On),
			new(2, Properties.Resources.Wire_TickMarkState_Off)
		];

		/// <summary>
		/// Two entries: Bend at 0 and KeepStraight at 1.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_RebarWorkshopInstruction =
		[
			new(0, Properties.Resources.RebarWorkshopInstruction_Bend),
			new(1, Properties.Resources.RebarWorkshopInstruction_KeepStraight)
		];

		/// <summary>
		/// Two entries: key 0 for both joins enabled and key 1 for one or two joins disabled.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_FramingJoinStatus =
		[
			new(0, Properties.Resources.FramingJoinStatus_Bothjoinsenabled),
			new(1, Properties.Resources.FramingJoinStatus_Oneortwojoinsdisabled)
		];

		/// <summary>
		/// Superset of Revit_StructuralFraming_StructuralUsage: it has the same five keys with the
		/// same resources and adds 7, 9, 11 and 12. The order here is neither by key nor the same
		/// as that table's, so the two lists give different positions for the same key.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_StructuralFramingStructuralUsage =
		[
			new(3, Properties.Resources.StructuralFramingStructuralUsage_Primary),
			new(8, Properties.Resources.StructuralFramingStructuralUsage_PlanBracing),
			new(4, Properties.Resources.StructuralFramingStructuralUsage_Secondary),
			new(6, Properties.Resources.StructuralFramingStructuralUsage_Other),
			new(5, Properties.Resources.StructuralFramingStructuralUsage_Tertiary),
			new(11, Properties.Resources.StructuralFramingStructuralUsage_Chord),
			new(7, Properties.Resources.StructuralFramingStructuralUsage_VerticalBracing),
			new(9, Properties.Resources.StructuralFramingStructuralUsage_KickerBracing),
			new(12, Properties.Resources.StructuralFramingStructuralUsage_Web)
		];

		/// <summary>
		/// Key 0 is the retaining label and key 1 the bearing label.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_FootingStructuralUsage =
		[
			new(0, Properties.Resources.FootingStructuralUsage_Retaining),
			new(1, Properties.Resources.FootingStructuralUsage_Bearing)
		];

		/// <summary>
		/// Keys 0 to 3: top, bottom, external and internal.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Fabric_Location =
		[
			new(0, Properties.Resources.Fabric_Location_Top),
			new(1, Properties.Resources.Fabric_Location_Bottom),
			new(2, Properties.Resources.Fabric_Location_External),
			new(3, Properties.Resources.Fabric_Location_Internal)
		];

		/// <summary>
		/// Seven preparations keyed 0 to 6, in key order.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_DoubleWeldPreparation =
		[
			new(0, Properties.Resources.DoubleWeldPreparation_Standard),
			new(1, Properties.Resources.DoubleWeldPreparation_Rootpreparedandcounterpositionfinished),
			new(2, Properties.Resources.DoubleWeldPreparation_Weldleveledbyadditionalprocessing),
			new(3, Properties.Resources.DoubleWeldPreparation_Weldconnectionswithoutnotch),
			new(4, Properties.Resources.DoubleWeldPreparation_Shimused),
			new(5, Properties.Resources.DoubleWeldPreparation_Basesupportused),
			new(6, Properties.Resources.DoubleWeldPreparation_Staggered)
		];

		/// <summary>
		/// Keys are -1, 0 and 2 with no key 1; -1 pairs with the not-defined label.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Weld_Location =
		[
			new(-1, Properties.Resources.Weld_Location_Notdefined),
			new(0, Properties.Resources.Weld_Location_Site),
			new(2, Properties.Resources.Weld_Location_Shop)
		];

		/// <summary>
		/// Codes fall into two ranges: 1 to 23, then 1001 to 1017, with nothing in between. Each
		/// range is contiguous and in ascending order.
		/// </summary>
		public static List<KeyValuePair<int, string>> Revit_Weld_Type =
		[
			new(1, Properties.Resources.Weld_Type_Flangebuttweldingjoint),
			new(2, Properties.Resources.Weld_Type_I),
			new(3, Properties.Resources.Weld_Type_V),
			new(4, Properties.Resources.Weld_Type_HV),
			new(5, Properties.Resources.Weld_Type_Y),
			new(6, Properties.Resources.Weld_Type_HY),
			new(7, Properties.Resources.Weld_Type_U),
			new(8, Properties.Resources.Weld_Type_HU),
			new(9, Properties.Resources.Weld_Type_Filletweld),
			new(10, Properties.Resources.Weld_Type_Perforation),
			new(11, Properties.Resources.Weld_Type_Spotweld),
			new(12, Properties.Resources.Weld_Type_Lineweld),
			new(13, Properties.Resources.Weld_Type_Squareedgeweld),
			new(14, Properties.Resources.Weld_Type_Halfsquareedgeweld),
			new(15, Properties.Resources.Weld_Type_Frontflushweld),
			new(16, Properties.Resources.Weld_Type_Profileweld),
			new(17, Properties.Resources.Weld_Type_Slantweld),
			new(18, Properties.Resources.Weld_Type_Seamweld),
			new(19, Properties.Resources.Weld_Type_Resufaceweld),
			new(20, Properties.Resources.Weld_Type_Counterweld),
			new(21, Properties.Resources.Weld_Type_FlareBevel),
			new(22, Properties.Resources.Weld_Type_Dummy),
			new(23, Properties.Resources.Weld_Type_Filletoncounterweld),
			new(1001, Properties.Resources.Weld_Type_Flangebuttweldingjointwithcounterweld),
			new(1002, Properties.Resources.Weld_Type_DI),
			new(1003, Properties.Resources.Weld_Type_VWeldwithcounterweld),
			new(1004, Properties.Resources.Weld_Type_X),
			new(1005, Properties.Resources.Weld_Type_K),
			new(1006, Properties.Resources.Weld_Type_DY),
			new(1007, Properties.Resources.Weld_Type_Kwebweld),
			new(1008, Properties.Resources.Weld_Type_DU),
			new(1009, Properties.Resources.Weld_Type_DHU),
			new(1010, Properties.Resources.Weld_Type_VU),
			new(1011, Properties.Resources.Weld_Type_Doublefilletweld),
			new(1012, Properties.Resources.Weld_Type_BevelFilletweld),
			new(1013, Properties.Resources.Weld_Type_FilletBevelweld),
			new(1014, Properties.Resources.Weld_Type_HYFilletweld),
			new(1015, Properties.Resources.Weld_Type_FilletHYweld),
			new(1016, Properties.Resources.Weld_Type_JFilletweld),
			new(1017, Properties.Resources.Weld_Type_FilletJweld)
		];

		/// <summary>
		/// Built by calling GetCategoryKeyValue during type initialization, so each name here is
		/// either the one the Revit lookup returns or the bracketed fallback written beside the id.
		/// Entries are in alphabetical order of the fallback name, not in id order.
		/// </summary>
		public static List<KeyValuePair<long, string>> Revit_LineStyles =
		[
			GetCategoryKeyValue(-2000287, "<Beyond>"),
			GetCategoryKeyValue(-2000288, "<Centerline>"),
			GetCategoryKeyValue(-2000285, "<Demolished>"),
			GetCategoryKeyValue(-2009504, "<Hidden Lines>"),
			GetCategoryKeyValue(-2000286, "<Hidden>"),
			GetCategoryKeyValue(-2000078, "<Lines>"),
			GetCategoryKeyValue(-2000043, "<Medium Lines>"),
			GetCategoryKeyValue(-2000284, "<Overhead>"),
			GetCategoryKeyValue(-2000833, "<Path of Travel Lines>"),
			GetCategoryKeyValue(-2000042, "<Thin Lines>"),
			GetCategoryKeyValue(-2000044, "<Wide Lines>")
		];

		/// <summary>
		/// Entries are in alphabetical order of the fallback name. Ids written as a cast
		/// BuiltInCategory member are always defined in the enum, so their names come from
		/// GetCategoryName unless it throws. Ids written as literals keep the given name when the
		/// enum does not define them or the conversion fails.
		/// </summary>
		public static List<KeyValuePair<long, string>> Revit_Assembly_NamingCategory =
		[
			GetCategoryKeyValue(-2006202, "Abutment Foundations"),
			GetCategoryKeyValue(-2006203, "Abutment Piles"),
			GetCategoryKeyValue(-2006204, "Abutment Walls"),
			GetCategoryKeyValue(-2006130, "Abutments"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctTerminal, "Air Terminals"),
			GetCategoryKeyValue(-2006205, "Approach Slabs"),
			GetCategoryKeyValue(-2006134, "Arches"),
			GetCategoryKeyValue(-2001055, "Audio Visual Devices"),
			GetCategoryKeyValue(-2006138, "Bearings"),
			GetCategoryKeyValue(-2006133, "Bridge Cables"),
			GetCategoryKeyValue(-2006135, "Bridge Decks"),
			GetCategoryKeyValue(-2006241, "Bridge Framing"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_CableTrayFitting, "Cable Tray Fittings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_CableTray, "Cable Trays"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Casework, "Casework"),
			GetCategoryKeyValue(-2008173, "Ceilings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Columns, "Columns"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_CommunicationDevices, "Communication Devices"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_ConduitFitting, "Conduit Fittings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Conduit, "Conduits"),
			GetCategoryKeyValue(-2006245, "Cross Bracing"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_CurtaWallPanels, "Curtain Panels"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_CurtainWallMullions, "Curtain Wall Mullions"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_DataDevices, "Data Devices"),
			GetCategoryKeyValue(-2006246, "Diaphragms"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Doors, "Doors"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctAccessory, "Duct Accessories"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctFitting, "Duct Fittings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctInsulations, "Duct Insulations"),
			GetCategoryKeyValue(-2008124, "Duct Linings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves, "Ducts"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_ElectricalEquipment, "Electrical Equipment"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_ElectricalFixtures, "Electrical Fixtures"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Entourage, "Entourage"),
			GetCategoryKeyValue(-2006271, "Expansion Joints"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Fascia, "Fascias"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_FireAlarmDevices, "Fire Alarm Devices"),
			GetCategoryKeyValue(-2001049, "Fire Protection"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_FlexDuctCurves, "Flex Ducts"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_FlexPipeCurves, "Flex Pipes"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Floors, "Floors"),
			GetCategoryKeyValue(-2001043, "Food Service Equipment"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Furniture, "Furniture"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_FurnitureSystems, "Furniture Systems"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_GenericModel, "Generic Models"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Gutter, "Gutters"),
			GetCategoryKeyValue(-2001036, "Hardscape"),
			GetCategoryKeyValue(-2008221, "Insulation"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_LightingDevices, "Lighting Devices"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_LightingFixtures, "Lighting Fixtures"),
			GetCategoryKeyValue(-2008220, "Lining"),
			GetCategoryKeyValue(-2008232, "Mechanical Control Devices"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_MechanicalEquipment, "Mechanical Equipment"),
			GetCategoryKeyValue(-2001046, "Medical Equipment"),
			GetCategoryKeyValue(-2008212, "MEP Fabrication Containment"),
			GetCategoryKeyValue(-2008193, "MEP Fabrication Ductwork"),
			GetCategoryKeyValue(-2008203, "MEP Fabrication Hangers"),
			GetCategoryKeyValue(-2008208, "MEP Fabrication Pipework"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_NurseCallDevices, "Nurse Call Devices"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Parts, "Parts"),
			GetCategoryKeyValue(-2006219, "Pier Caps"),
			GetCategoryKeyValue(-2006221, "Pier Columns"),
			GetCategoryKeyValue(-2006136, "Pier Foundations"),
			GetCategoryKeyValue(-2006225, "Pier Piles"),
			GetCategoryKeyValue(-2006132, "Pier Towers"),
			GetCategoryKeyValue(-2006229, "Pier Walls"),
			GetCategoryKeyValue(-2006131, "Piers"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_PipeAccessory, "Pipe Accessories"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_PipeFitting, "Pipe Fittings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_PipeInsulations, "Pipe Insulations"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves, "Pipes"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Planting, "Planting"),
			GetCategoryKeyValue(-2008234, "Plumbing Equipment"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_PlumbingFixtures, "Plumbing Fixtures"),
			GetCategoryKeyValue(-2000175, "Railings"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Ramps, "Ramps"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Roads, "Roads"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_RoofSoffit, "Roof Soffits"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Roofs, "Roofs"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_SecurityDevices, "Security Devices"),
			GetCategoryKeyValue(-2001058, "Signage"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_EdgeSlab, "Slab Edges"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_SpecialityEquipment, "Specialty Equipment"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Sprinklers, "Sprinklers"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Stairs, "Stairs"),
			GetCategoryKeyValue(-2009003, "Structural Area Reinforcement"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralColumns, "Structural Columns"),
			GetCategoryKeyValue(-2009030, "Structural Connections"),
			GetCategoryKeyValue(-2009016, "Structural Fabric Reinforcement"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFoundation, "Structural Foundations"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralFraming, "Structural Framing"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Rebar, "Structural Rebar"),
			GetCategoryKeyValue(-2009060, "Structural Rebar Couplers"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_StructuralStiffener, "Structural Stiffeners"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_PathRein, "Structural Path Reinforcement"),
			GetCategoryKeyValue(-2006274, "Structural Tendons"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_TelephoneDevices, "Telephone Devices"),
			GetCategoryKeyValue(-2001039, "Temporary Structures"),
			GetCategoryKeyValue(-2006248, "Trusses"),
			GetCategoryKeyValue(-2001052, "Vertical Circulation"),
			GetCategoryKeyValue(-2006263, "Vibration Dampers"),
			GetCategoryKeyValue(-2006265, "Vibration Isolators"),
			GetCategoryKeyValue(-2006261, "Vibration Management"),
			GetCategoryKeyValue(-2000181, "Wall Sweeps"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Walls, "Walls"),
			GetCategoryKeyValue((long)Autodesk.Revit.DB.BuiltInCategory.OST_Windows, "Windows")
		];
	}
}
