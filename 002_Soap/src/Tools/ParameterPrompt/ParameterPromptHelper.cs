/*
 * Writes user-chosen values onto newly added elements, and picks the pick-list and control type
 * used to prompt for each parameter. The three set methods nest. The transaction wrapper opens one
 * Revit transaction and calls the without-transaction method. That method walks each id-wise group
 * and its setting/instances entries, and SetInstanceParameterValue writes the value onto each
 * added element's matching parameter. SetGuardianListForParam works on one settings entry at a
 * time. It uses the parameter's type (material, yes/no) or its built-in id to choose which
 * GuardianListFactory list and ControlType to attach. Revit only allows document edits inside an
 * open transaction, so callers already in one must use the without-transaction variant.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using static Soap.CustomControls.EditableComboBox;
using Soap.GuardianLists;
using static Soap.Revit.Updaters.ParameterPromptsUpdater;
using Soap.Utils;

namespace Soap.Tools.ParameterPrompt
{
	/// <summary>
	/// Has only static methods and no fields, so nothing is shared between calls.
	/// </summary>
	internal class ParameterPromptHelper
	{
	   /// <summary>
	   /// Wraps the writes in a transaction named "Guardian Parameters" and commits once at the
	   /// end. Returns true if any parameter was found and set. An empty list still starts and
	   /// commits the transaction and returns false. If a write throws, Commit is never reached,
	   /// and disposing the started transaction rolls its changes back.
	   /// </summary>
	   public static  bool SetInstanceParameters_withTransaction(Document document, List<ParameterIdWiseSettingAndInstance> idWiseSettingAndInstances)
		{
			bool anyParameterSet = false;
			using (Transaction transaction = new Transaction(document))
			{
				transaction.Start("Guardian Parameters");
				foreach (ParameterIdWiseSettingAndInstance idWiseSettingAndInstance in idWiseSettingAndInstances)
				{
					anyParameterSet = SetInstanceParameters_withoutTransaction(document, idWiseSettingAndInstances);
				}
				transaction.Commit();
			}
			return anyParameterSet;
		}
	   
		/// <summary>
		/// Needs a transaction the caller has already opened. Returns true if at least one element
		/// in any group received a value, and false for an empty list or when no parameter was
		/// found.
		/// </summary>
		public static bool SetInstanceParameters_withoutTransaction(Document document,List<ParameterIdWiseSettingAndInstance> idWiseSettingAndInstances)
		{
			bool result = false;
			
			foreach (var idWiseSettingAndInstance in idWiseSettingAndInstances)
			{
				foreach (ParameterSettingAndInstances parameterSettingAndInstances in idWiseSettingAndInstance.ParameterSettingAndInstances)
				{
					// The value comes from the group's FirstOfParamSettingAndInstances, not from
					// the current entry. So every entry in a group is written with that one
					// GuardianParameter.ParameterValue.
					if (SetInstanceParameterValue(document, parameterSettingAndInstances, idWiseSettingAndInstance.FirstOfParamSettingAndInstances.GuardianParameter.ParameterValue))
					{
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false with no write when the document, the settings entry or its AddedElements
		/// is null. True means only that at least one element yielded a parameter from
		/// GetParameter. It does not show that RevitUtils.SetParameterValue accepted the value.
		/// </summary>
		public static bool SetInstanceParameterValue(Document document, ParameterSettingAndInstances parameterSettingAndInstances, object value)
		{
			bool result = false;
			if (document != null)
			{
				if (parameterSettingAndInstances?.AddedElements != null)
				{
					foreach (AddedElementInfo addedElement in parameterSettingAndInstances.AddedElements)
					{
						// The parameter is resolved separately for each added element, and
						// elements that return null are skipped without affecting the result.
						Parameter parameter = parameterSettingAndInstances.ParamSettings.GetParameter(document, addedElement.Element);
						if (parameter != null)
						{
							RevitUtils.SetParameterValue(parameter, value);
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets GuardianList and ControlType on settingAndInstances.GuardianParameter. Returns with
		/// nothing changed when there is no GuardianParameter. It also changes nothing when the
		/// parameter is neither material nor yes/no and is either not built-in or has an id with no
		/// case below. addedElements is read only in the -99990000 case.
		/// </summary>
		public static void SetGuardianListForParam(Document document,ParameterSettingAndInstances settingAndInstances, List<AddedElementInfo> addedElements)
		{
			if (settingAndInstances?.GuardianParameter == null)
			{
				return;
			}
			// The ForgeTypeId is read through null-conditionals, so a missing ParamSettings or
			// ParameterType passes null to the conversion instead of throwing here.
			ParameterType parameterTypeCodeFromForgeId = MigrationUtils.GetParameterTypeCodeFromForgeId(settingAndInstances?.ParamSettings?.ParameterType?.TypeId);
			bool isMaterial = parameterTypeCodeFromForgeId == ParameterType.Material;
			bool isYesNo = parameterTypeCodeFromForgeId == ParameterType.YesNo;
			// The type checks run before the id switch, so a built-in parameter of material or
			// yes/no type never reaches the switch.
			if (isMaterial)
			{
				// Unlike most cases below, this call passes explicit null and false arguments to
				// the factory.
				settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Materials,null, false);
				settingAndInstances.GuardianParameter.ControlType = 7;
			}
			else if (isYesNo)
			{
				// Yes/no sets only the control type and leaves any existing GuardianList
				// untouched.
				settingAndInstances.GuardianParameter.ControlType = 2;
			}
			else
			{
				// Only built-in parameters are matched by id; any other parameter kind returns
				// unchanged.
				if (settingAndInstances.ParamSettings.ParameterKind != (int)ParameterKind.BuiltInParameter)
				{
					return;
				}
				// Each case creates one factory list type and sets ControlType 7, then returns.
				// Ids that share a list are stacked as labels over one body. An id that matches no
				// case leaves the list and control type as they were.
				switch (settingAndInstances.ParamSettings.ParameterId)
				{
					case -1114000L:
					case -1008620L:
					case -1007200L:
					case -1001952L:
					case -1001708L:
					case -1001702L:
					case -1001351L:
					case -1001350L:
					case -1001107L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Levels);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1007235L:
					case -1007201L:
					case -1005153L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Levels_WithNone);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1001103L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Levels_forWallTopConstraintWithUnconnected);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1152385L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Images);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1019100L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_WallCrossSection);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1001122L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_WallLocationLine);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1012102L:
					case -1012100L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Phases);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1012101L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Phases_WithNone);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1012103L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_PhaseFilters_WithNone);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1002053L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_Worksets);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1001710L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_EaveCutterType);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1114106L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_Conduit_VerticalJustification);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1114105L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Conduit_HorizontalJustification);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1140128L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_Conduit_ServiceType);
						settingAndInstances.GuardianParameter.ControlType = 7;
						// This is the one case in the method that turns on AllowCustomInput. It is
						// set after creation, so it overrides whatever the factory produced.
						settingAndInstances.GuardianParameter.GuardianList.AllowCustomInput = true;
						return;
					case -1013440L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_RebarCover);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1140333L:
						// This call and a few others also pass the settings entry itself to the
						// factory, where most cases pass only the document and list type.
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_MechanicalSystemType_MatchingDuctSystemType, settingAndInstances, false);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1140334L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_MechanicalSystemType_MatchingPipeSystemType, settingAndInstances, false);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1011002L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ViewDetailLevel);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1005163L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ViewDiscipline);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1011003L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_PartsVisibility);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1154613L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ShowHiddenLinesValues);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1005176L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_ViewTemplates, settingAndInstances, false);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1005050L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ProjectionMethod, settingAndInstances, false);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1012202L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_ScopeBoxes, settingAndInstances, false);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1005168L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_ViewPlan_Orientation);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1005172L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_DisplayStyle_HiddenAndWireframe);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1007419L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_GuideGrids);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1007421L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Query_SheetCollection);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1005161L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_DisplayModel);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1150171L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_StructuralColumn_ColumnStyle);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1152361L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_YZJustification);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1152362L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_YJustification);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1152364L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_ZJustification);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1001381L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.Custom_StructuralFraming_StructuralUsage);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					case -1001119L:
						settingAndInstances.GuardianParameter.GuardianList = GuardianListFactory.Create(document, GuardianListType.RevitEnum_StructuralWallUsage);
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
					// Reading DisplayUnitSystem needs a valid document, so an invalid one returns
					// before any list or control type is assigned. Imperial selects the imperial
					// scale list; every other unit system gets the metric one.
					case -1006614L:
						if (!(document?.IsValidObject == true))
						{
							return;
						}
						settingAndInstances.GuardianParameter.GuardianList = ((document.DisplayUnitSystem == DisplayUnit.IMPERIAL) ? GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Imperial) :  GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Metric));
						settingAndInstances.GuardianParameter.ControlType = 7;
						return;
				    // Chooses the same scale list as the case above, then extends it with scale
				    // values found on the added views that the list does not already hold.
				    case -99990000L:
						if (document?.IsValidObject == true)
						{
							settingAndInstances.GuardianParameter.GuardianList = ((document.DisplayUnitSystem == DisplayUnit.IMPERIAL) ? GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Imperial) : GuardianListFactory.Create(document, GuardianListType.Custom_ViewScale_Metric));
							// Takes the distinct integer values of that built-in parameter from
							// added elements that are Views, dropping views where the parameter is
							// absent. A null addedElements makes source null, which the next check
							// handles.
							IEnumerable<int> source = addedElements?.Where(x => x.Element is View).Select(x => x.Element.get_Parameter((BuiltInParameter)(-1005150L))?.AsInteger()).Where(x => x.HasValue).Select(x => x.Value)
								.Distinct();
							if (source != null && source.Any())
							{
								// Keeps only values that no existing display object matches by
								// value, so entries already offered are not added twice.
								List<int> refCustomScales = source.Where(x => !settingAndInstances.GuardianParameter.GuardianList.DisplayObjects.Any(y => y.MatchByValue(x))).ToList();
								List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
								if (document.DisplayUnitSystem == DisplayUnit.IMPERIAL)
								{
									// A fresh imperial Units object is formatted here instead of
									// the document's settings, so the label style does not depend
									// on project units.
									Units units = new Units(UnitSystem.Imperial);
									ForgeTypeId forgeTypeId = SpecTypeId.Length;
									FormatOptions formatOptions = units.GetFormatOptions(forgeTypeId);
									formatOptions.SetUnitTypeId(UnitTypeId.FeetFractionalInches);
									units.SetFormatOptions(forgeTypeId, formatOptions);
									// Each value is taken as inches, converted to internal units
									// and shown as feet and fractional inches after a 1" - prefix.
									// For example, 96 is formatted as a length of 8 feet.
									list = refCustomScales.Select(x => new KeyValuePair<int, string>(x, "1\" - " + UnitFormatUtils.Format(units, forgeTypeId, UnitUtils.ConvertToInternalUnits(x, UnitTypeId.Inches), false))).ToList();
								}
								else
								{
									// Metric labels are the value after "1: ", so 250 becomes "1:
									// 250".
									list = refCustomScales.Select(x => new KeyValuePair<int, string>(x, "1: " + x)).ToList();
								}
								if (list.Any())
								{
									// Each item is inserted at index 0, so the added scales come
									// before the factory entries. Their order is reversed, so the
									// last pair in list ends up first.
									DisplayObjectUtils.GetGuardianListFromIdTextPairs(list).ForEach(delegate(IDisplayObject x)
									{
										settingAndInstances.GuardianParameter.GuardianList.DisplayObjects.Insert(0, x);
									});
								}
							}
							// ControlType is set here whether or not any scales were added, but
							// only when the document was valid.
							settingAndInstances.GuardianParameter.ControlType = 7;
							return;
						}
						return;
				}
			}
		}
	}
}
