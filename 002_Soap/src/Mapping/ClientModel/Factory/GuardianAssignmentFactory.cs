/*
 * Configures client-side parameters for dimension and annotation types and moves their special
 * values to and from Revit. Private ID lists act as lookup tables. The Set...Control methods pick
 * a control from list membership and spec id, and PopulateNonElementValues and
 * PopulateElementValues choose drop-down sources. SetIntegerParameters, SetStringParameters and
 * SetAssociatedParameters store a user's choice, and SetAsStringValue rebuilds display text from a
 * stored integer. AssignSpecialParameterFromRevit and AssignSpecialParameterToRevit exchange
 * format options, equality formulas and ordinate settings with a DimensionType, guided by the
 * SpecialParameterType that SetSpecialButtonControl assigns.
 */
using Autodesk.Revit.DB;
using OrdinateDimensionSetting = Autodesk.Revit.DB.OrdinateDimensionSetting;
using Soap.ClientModel.SpecialParameters;
using Soap.Extensions;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Mapping.ClientModel.Factory
{
    /// <summary>
    /// All members are static and share the private ID lists below. No shown method adds to or
    /// removes from those lists, so the lists an ID appears in fix how it is handled.
    /// </summary>
    public class GuardianAssignmentFactory
    {
        /// <summary>
        /// This is the label of the "-2" Default entry that heads some arrowhead lists.
        /// </summary>
        public static string DefaultString = Resources.Default;
        /// <summary>
        /// Forge spec id string for yes/no values. SetCheckBoxControlAndStorageType compares
        /// against SpecTypeId.Boolean.YesNo through NameEquals rather than against this string.
        /// </summary>
        public const string ForgeTypeIdBoolenYesNo = "autodesk.spec:spec.bool-1.0.0";

        /// <summary>
        /// Membership in these lists decides the control and value handling for each parameter ID.
        /// One ID can belong to several lists, for example a drop-down list and the integer or
        /// element-reference lists.
        /// </summary>
        private static List<long> DropDownControlParameters = new List<long>()
        {
        GuardianParameterFactory.ArrowStyle.Key, GuardianParameterFactory.CenterlinePattern.Key, GuardianParameterFactory.CenterlineSymbol.Key,
        GuardianParameterFactory.LeaderTickMark.Key, GuardianParameterFactory.TickMark.Key, GuardianParameterFactory.CenterlineTickMark.Key,
        GuardianParameterFactory.WitnessLineTickMark.Key, GuardianParameterFactory.InteriorTickMark.Key, GuardianParameterFactory.DiameterSymbolLocation.Key,
        GuardianParameterFactory.RadialSymbolLocation.Key, GuardianParameterFactory.LeaderType.Key, GuardianParameterFactory.WitnessLineControl.Key,
        GuardianParameterFactory.InteriorTickMarkDisplay.Key, GuardianParameterFactory.ShowLeaderWhenTextMoves.Key, GuardianParameterFactory.ReadConvention.Key,
        GuardianParameterFactory.TextBackground.Key, GuardianParameterFactory.AlternateUnits.Key, GuardianParameterFactory.EqualityWitnessDisplay.Key,
        GuardianParameterFactory.TextFont.Key, GuardianParameterFactory.DimensionString.Key, GuardianParameterFactory.TextLocation.Key,
        GuardianParameterFactory.SpotLeaderArrowhead.Key, GuardianParameterFactory.ElevationIndicatorAsPrefixSuffix.Key, GuardianParameterFactory.TopIndicatorAsPrefixSuffix.Key,
        GuardianParameterFactory.BottomIndicatorAsPrefixSuffix.Key, GuardianParameterFactory.IndicatorAsPrefixSuffix.Key, GuardianParameterFactory.TopValue.Key,
        GuardianParameterFactory.BottomValue.Key, GuardianParameterFactory.SpotElevationBase.Key, GuardianParameterFactory.SpotTextLocation.Key,
        GuardianParameterFactory.TextOrientation.Key, GuardianParameterFactory.CoordinateBase.Key, GuardianParameterFactory.SlopDirection.Key,
        GuardianParameterFactory.SpotSymbol.Key, GuardianParameterFactory.TypeImage.Key, GuardianParameterFactory.SectionShape.Key,
        GuardianParameterFactory.ExportTypetoIFC.Key, GuardianParameterFactory.Background.Key, GuardianParameterFactory.TextLeaderArrowhead.Key,
        GuardianParameterFactory.GridSymbol.Key, GuardianParameterFactory.CenterSegment.Key, GuardianParameterFactory.CenterSegmentPattern.Key,
        GuardianParameterFactory.EndSegmentPattern.Key, GuardianParameterFactory.NonPlanViewSymbol.Key, GuardianParameterFactory.LevelElevationBase.Key,
        GuardianParameterFactory.LinePattern.Key, GuardianParameterFactory.LevelSymbol.Key, GuardianParameterFactory.SectionHead.Key,
        GuardianParameterFactory.SectionTail.Key, GuardianParameterFactory.BrokenSectionDisplayStyle.Key, GuardianParameterFactory.ElevationMark.Key,
        GuardianParameterFactory.CalloutHead.Key, GuardianParameterFactory.ViewReferenceTag.Key, GuardianParameterFactory.ReferenceCategory.Key,
        GuardianParameterFactory.TagFamily.Key, GuardianParameterFactory.DimensionStyle.Key, GuardianParameterFactory.Title.Key,
        GuardianParameterFactory.ShowTitle.Key,

        };

        /// <summary>
        /// IDs that SetTextBoxControl turns into free-text boxes. Several of them, such as the
        /// equality texts, symbol texts and indicators, are also in StringParameters, so
        /// SetStringParameters rewrites their string value.
        /// </summary>
        private static List<long> TextBoxControlParameters = new List<long>()
        {
        GuardianParameterFactory.Model.Key, GuardianParameterFactory.Manufacturer.Key, GuardianParameterFactory.TypeComments.Key,
        GuardianParameterFactory.URL.Key, GuardianParameterFactory.Description.Key, GuardianParameterFactory.TypeMark.Key,
        GuardianParameterFactory.AssemblyCode.Key, GuardianParameterFactory.ExportTypetoIFCAs.Key, GuardianParameterFactory.TypeIFCPredefinedType.Key,
        GuardianParameterFactory.TypeIfcGUID.Key, GuardianParameterFactory.EqualityTextAngular.Key, GuardianParameterFactory.EqualityTextLinear.Key,
        GuardianParameterFactory.AlternateUnitsPrefix.Key, GuardianParameterFactory.AlternateUnitsSuffix.Key, GuardianParameterFactory.DiameterSymbolText.Key,
        GuardianParameterFactory.RadialSymbolText.Key, GuardianParameterFactory.DimensionPrefix.Key, GuardianParameterFactory.DimensionSuffix.Key,
        GuardianParameterFactory.ElevationIndicator.Key, GuardianParameterFactory.TopInticator.Key, GuardianParameterFactory.BottomInticator.Key,
        GuardianParameterFactory.NorthSouthIndicator.Key, GuardianParameterFactory.EastWestIndicator.Key
        };

        /// <summary>
        /// Line-weight IDs shown as numeric spinners. Each one is also in IntegerParameters, and
        /// SetAsStringValue shows each as its bare number rather than an enum description.
        /// </summary>
        private static List<long> NumericUpDownControlParameters = new List<long>() { GuardianParameterFactory.HeavyEndPenWeight.Key, GuardianParameterFactory.LineWeight.Key,
            GuardianParameterFactory.TickMarkLineWeight.Key, GuardianParameterFactory.LeaderLineWeight.Key, GuardianParameterFactory.LeaderArrowheadLineWeight.Key,
            GuardianParameterFactory.CenterSegmentWeight.Key, GuardianParameterFactory.EndSegmentWeight.Key};

        /// <summary>
        /// IDs edited through a color button. Color, CenterSegmentColor and EndSegmentColor are
        /// also integer parameters, so SetIntegerParameters stores a chosen item's ItemValue for
        /// them.
        /// </summary>
        private static List<long> ColorControlParameters = new List<long>()
        {
        GuardianParameterFactory.BackgroundPatternColor.Key, GuardianParameterFactory.ForegroundPatternColor.Key,
        GuardianParameterFactory.Color.Key, GuardianParameterFactory.CenterSegmentColor.Key, GuardianParameterFactory.EndSegmentColor.Key
        };

        /// <summary>
        /// Primary units format IDs. Both Assign methods test membership here, and in the alternate
        /// list, to choose between the units and the alternate-units format options of a
        /// DimensionType.
        /// </summary>
        private static List<long> SpecialControlUnitsFormatParameters = new List<long>()
        {
        GuardianParameterFactory.UnitsFormatAngular.Key, GuardianParameterFactory.UnitsFormatLinear.Key, GuardianParameterFactory.UnitsFormatSlope.Key
        };

        /// <summary>
        /// Alternate-units format IDs. SetSpecialButtonControl gives them the same FormatOption
        /// type as the primary units list, so only the ID tells the two apart later.
        /// </summary>
        private static List<long> SpecialControlAlternateUnitsFormatParameters = new List<long>()
        {
        GuardianParameterFactory.AlternateUnitsFormatAngular.Key, GuardianParameterFactory.AlternateUnitsFormatLinear.Key, GuardianParameterFactory.AlternateUnitsFormatSlope.Key
        };

        /// <summary>
        /// The single equality formula ID, which SetSpecialButtonControl marks as
        /// DimensionEqualityFormula.
        /// </summary>
        private static List<long> SpecialControlDimensionEqualityFormulaParameters = new List<long>()
        {
        GuardianParameterFactory.EqualityFormula.Key
        };

        /// <summary>
        /// The single ordinate settings ID. Besides getting the special button, it is given the
        /// arrowhead kind by PopulateElementValues, and PopulateAssociatedProperties admits it
        /// without the drop-down check.
        /// </summary>
        private static List<long> SpecialControlOrdinateDimensionSettingsParameters = new List<long>()
        {
        GuardianParameterFactory.OrdinateDimensionSettingsLinear.Key
        };

        /// <summary>
        /// Fill pattern IDs that get an ellipsis button. They are the same IDs as
        /// FillPatternElementIdParameters, so PopulateElementValues also gives them the FillPattern
        /// kind, and PopulateAssociatedProperties admits them even though they are not drop-downs.
        /// </summary>
        private static readonly List<long> EllipsisButtonControlParameters = new List<long>()
        {
       GuardianParameterFactory.BackgroundFillPattern.Key, GuardianParameterFactory.ForegroundFillPattern.Key
        };
        /// <summary>
        /// IDs given a numeric unit control by list membership alone, whatever their spec.
        /// SetDoubleUnitControl also reaches the same control through the spec id for IDs not
        /// listed here.
        /// </summary>
        private static readonly List<long> DoubleUnitControlParameters = new List<long>()
        {
       GuardianParameterFactory.Cost.Key, GuardianParameterFactory.SectionNameKey.Key, GuardianParameterFactory.AssemblyDescription.Key
        };

        /// <summary>
        /// These IDs store their chosen value as an integer item value, with readable text
        /// alongside.
        /// </summary>
        private static List<long> IntegerParameters = new List<long>()
        {
        GuardianParameterFactory.ArrowStyle.Key, GuardianParameterFactory.HeavyEndPenWeight.Key, GuardianParameterFactory.LeaderType.Key, GuardianParameterFactory.ShowLeaderWhenTextMoves.Key,
        GuardianParameterFactory.WitnessLineControl.Key, GuardianParameterFactory.InteriorTickMarkDisplay.Key, GuardianParameterFactory.ReadConvention.Key,
        GuardianParameterFactory.TextBackground.Key, GuardianParameterFactory.AlternateUnits.Key, GuardianParameterFactory.EqualityWitnessDisplay.Key,
        GuardianParameterFactory.DiameterSymbolLocation.Key, GuardianParameterFactory.RadialSymbolLocation.Key, GuardianParameterFactory.DimensionString.Key,
        GuardianParameterFactory.TextLocation.Key, GuardianParameterFactory.Background.Key, GuardianParameterFactory.SpotElevationBase.Key,
        GuardianParameterFactory.SpotTextLocation.Key, GuardianParameterFactory.TextOrientation.Key, GuardianParameterFactory.ElevationIndicatorAsPrefixSuffix.Key,
        GuardianParameterFactory.TopIndicatorAsPrefixSuffix.Key, GuardianParameterFactory.BottomIndicatorAsPrefixSuffix.Key, GuardianParameterFactory.CoordinateBase.Key,
        GuardianParameterFactory.TopValue.Key, GuardianParameterFactory.BottomValue.Key, GuardianParameterFactory.IndicatorAsPrefixSuffix.Key,
        GuardianParameterFactory.SlopDirection.Key, GuardianParameterFactory.LineWeight.Key, GuardianParameterFactory.TickMarkLineWeight.Key,
        GuardianParameterFactory.LeaderLineWeight.Key, GuardianParameterFactory.LeaderArrowheadLineWeight.Key, GuardianParameterFactory.CenterSegment.Key,
        GuardianParameterFactory.CenterSegmentColor.Key, GuardianParameterFactory.CenterSegmentWeight.Key, GuardianParameterFactory.EndSegmentColor.Key,
        GuardianParameterFactory.EndSegmentWeight.Key, GuardianParameterFactory.NonPlanViewSymbol.Key, GuardianParameterFactory.LevelElevationBase.Key,
        GuardianParameterFactory.Color.Key, GuardianParameterFactory.BrokenSectionDisplayStyle.Key, GuardianParameterFactory.ShowTitle.Key
        };
        /// <summary>
        /// IDs whose stored value is a string. TextFont is here and in the drop-down list, so a
        /// chosen font is stored by its display text, and PopulateNonElementValues switches its
        /// source to a string list.
        /// </summary>
        private static List<long> StringParameters = new List<long>()
        {
        GuardianParameterFactory.EqualityTextAngular.Key, GuardianParameterFactory.EqualityTextLinear.Key, GuardianParameterFactory.AlternateUnitsSuffix.Key,
        GuardianParameterFactory.TextFont.Key, GuardianParameterFactory.DiameterSymbolText.Key, GuardianParameterFactory.RadialSymbolText.Key,
        GuardianParameterFactory.LeaderLineWeight.Key, GuardianParameterFactory.LeaderArrowheadLineWeight.Key, GuardianParameterFactory.ElevationIndicator.Key,
        GuardianParameterFactory.TopInticator.Key, GuardianParameterFactory.BottomInticator.Key, GuardianParameterFactory.NorthSouthIndicator.Key,
        GuardianParameterFactory.EastWestIndicator.Key
        };

        /// <summary>
        /// Arrowhead IDs get the None, and possibly Default, entries from
        /// GetArrowheadsWithDefaultValues.
        /// </summary>
        private static List<long> ArrowheadElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.LeaderTickMark.Key, GuardianParameterFactory.TickMark.Key, GuardianParameterFactory.CenterlineTickMark.Key,
       GuardianParameterFactory.InteriorTickMark.Key,GuardianParameterFactory.WitnessLineTickMark.Key, GuardianParameterFactory.SpotLeaderArrowhead.Key,
       GuardianParameterFactory.TextLeaderArrowhead.Key
        };
        /// <summary>
        /// DimensionStyle maps to the linear dimension type kind. Its lookup in
        /// PopulateAssociatedProperties runs without the document wrapper check.
        /// </summary>
        private static List<long> DimensionStyleElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.DimensionStyle.Key
        };
        /// <summary>
        /// Line pattern IDs. SetAssociatedParameters stores the chosen pattern as an element
        /// reference, and PopulateAssociatedProperties loads the available patterns.
        /// </summary>
        private static List<long> LinePatternElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.CenterlinePattern.Key, GuardianParameterFactory.CenterSegmentPattern.Key, GuardianParameterFactory.EndSegmentPattern.Key, GuardianParameterFactory.LinePattern.Key
        };
        /// <summary>
        /// SetAssociatedParameters also reads this list, so a chosen fill pattern is stored as an
        /// element reference like the other element-reference lists.
        /// </summary>
        private static readonly List<long> FillPatternElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.ForegroundFillPattern.Key, GuardianParameterFactory.BackgroundFillPattern.Key
        };
        /// <summary>
        /// Holds TypeImage alone, which PopulateElementValues maps to the RasterImage kind.
        /// </summary>
        private static readonly List<long> RasterImageElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.TypeImage.Key
        };

        /// <summary>
        /// Holds CenterlineSymbol alone, which is mapped to the Centerline kind.
        /// </summary>
        private static List<long> CenterlineElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.CenterlineSymbol.Key
        };
        /// <summary>
        /// Symbol and tag IDs, all mapped to the Symbol kind. PopulateAssociatedProperties restores
        /// their readable name by matching the stored association key against the loaded element
        /// IDs.
        /// </summary>
        private static List<long> SymbolElementIdParameters = new List<long>()
        {
       GuardianParameterFactory.SpotSymbol.Key,GuardianParameterFactory.GridSymbol.Key,GuardianParameterFactory.LevelSymbol.Key,GuardianParameterFactory.SectionHead.Key,
       GuardianParameterFactory.SectionTail.Key,GuardianParameterFactory.ElevationMark.Key,GuardianParameterFactory.CalloutHead.Key,
       GuardianParameterFactory.ViewReferenceTag.Key,  GuardianParameterFactory.ReferenceCategory.Key, GuardianParameterFactory.TagFamily.Key, GuardianParameterFactory.Title.Key
        };


        /// <summary>
        /// Drop-down parameters are marked as integer-list sourced. PopulateNonElementValues may
        /// switch that afterwards.
        /// </summary>
        public static void SetDropDrownControl(GuardianParameter parameter)
        {
            // A null parameter is ignored. IDs outside DropDownControlParameters keep their
            // current source type and control.
            if (parameter != null)
            {
                if (DropDownControlParameters.Contains(parameter.ID.Value))
                {
                    // Element-reference drop-downs such as arrowheads, patterns and symbols are
                    // also flagged IntList here. Their items come from PopulateElementValues, not
                    // from PopulateNonElementValues.
                    parameter.DropDownSourceType = Models.Enums.DropDownSourceType.IntList;
                    parameter.SetParameterControlType((int)ParameterControlType.DropDown);
                }
            }
        }
        /// <summary>
        /// Like the other list-based Set...Control methods, this acts only on IDs in its own list
        /// and returns silently for a null or unlisted parameter.
        /// </summary>
        public static void SetTextBoxControl(GuardianParameter parameter)
        {
            if (parameter != null)
            {
                if (TextBoxControlParameters.Contains(parameter.ID.Value))
                {
                    parameter.SetParameterControlType((int)ParameterControlType.TextBox);
                }
            }
        }
        /// <summary>
        /// The range is stored exactly as passed, with no check that min is not above max.
        /// </summary>
        public static void SetNumericUpDownControl(GuardianParameter parameter, int maxRange, int minRange)
        {
            // Both bounds are written as given, and the maximum comes first in the argument list.
            // A call with 16 and 1 stores IntegerRangeMax 16 and IntegerRangeMin 1.
            if (parameter != null)
            {
                if (NumericUpDownControlParameters.Contains(parameter.ID.Value))
                {
                    parameter.IntegerRangeMax = maxRange;
                    parameter.IntegerRangeMin = minRange;
                    parameter.SetParameterControlType((int)ParameterControlType.NumericUpDown);
                }
            }
        }
        /// <summary>
        /// Only the five listed color IDs get a color button. The pattern colors and the segment
        /// colors are among them.
        /// </summary>
        public static void SetColorControl(GuardianParameter parameter)
        {
            if (parameter != null)
            {
                if (ColorControlParameters.Contains(parameter.ID.Value))
                {
                    parameter.SetParameterControlType((int)ParameterControlType.ColorButton);
                }
            }
        }
        /// <summary>
        /// Only the two fill pattern IDs get an ellipsis button.
        /// </summary>
        public static void SetEllipsisButtonControl(GuardianParameter parameter)
        {
            if (parameter != null)
            {
                if (EllipsisButtonControlParameters.Contains(parameter.ID.Value))
                {
                    parameter.SetParameterControlType((int)ParameterControlType.EllipsisButton);
                }
            }
        }


        /// <summary>
        /// A numeric unit control can be set in two separate passes, first by list membership and
        /// then by spec id. A parameter whose SpecTypeIdString names the length spec gets
        /// DoubleUnitControl with Length behaviour even when its ID is in no list. Cost with no
        /// spec string gets the control but no behaviour.
        /// </summary>
        public static void SetDoubleUnitControl(GuardianParameter parameter)
        {
            // Special-storage parameters keep the control chosen elsewhere and are never turned
            // into numeric boxes.
            if (parameter.ParameterStorageTypeEnum == ParameterStorageType.Special)
            {
                return;
            }
            if (parameter != null)
            {
                if (DoubleUnitControlParameters.Contains(parameter.ID.Value))
                {
                    parameter.SetParameterControlType((int)ParameterControlType.DoubleUnitControl);
                }
            }
            // This runs for every parameter, not only those in DoubleUnitControlParameters. A
            // matching spec therefore sets a numeric control even when the ID is in no list.
            if (!string.IsNullOrWhiteSpace(parameter.SpecTypeIdString))
            {
                // NameEquals compares spec names without their version suffix, so a stored id
                // string with a different version number still matches.
                ForgeTypeId specTypeIdForgeType = new ForgeTypeId(parameter.SpecTypeIdString);
                bool isAngleSpecType = specTypeIdForgeType.NameEquals(SpecTypeId.Angle);
                // SheetLength is grouped with Length, so it gets the same control and the same
                // behaviour.
                bool isLengthLineSpecType = specTypeIdForgeType.NameEquals(SpecTypeId.Length) || specTypeIdForgeType.NameEquals(SpecTypeId.SheetLength);
                bool isNumberSpecType = specTypeIdForgeType.NameEquals(SpecTypeId.Number);
                // A spec outside angle, length, sheet length and number, such as currency or
                // yes/no, leaves the control as it was.
                if (isAngleSpecType || isLengthLineSpecType || isNumberSpecType)
                {
                    parameter.SetParameterControlType((int)ParameterControlType.DoubleUnitControl);
                    if (isAngleSpecType)
                    {
                        parameter.SetParameterControlBehaviour((int)ControlBehaviour.Angle);
                    }
                    else if (isLengthLineSpecType)
                    {
                        // Length and SheetLength both get the Length behaviour, and Number gets
                        // Number. Angle is checked first, so it wins if several checks match.
                        parameter.SetParameterControlBehaviour((int)ControlBehaviour.Length);
                    }
                    else if (isNumberSpecType)
                    {
                        parameter.SetParameterControlBehaviour((int)ControlBehaviour.Number);
                    }
                }
            }
        }

        /// <summary>
        /// Only the storage type and the control change, and the existing value is not converted
        /// here. A null, empty or whitespace spec string leaves the parameter untouched.
        /// </summary>
        public static void SetCheckBoxControlAndStorageType(GuardianParameter parameter)
        {
            if (!string.IsNullOrWhiteSpace(parameter.SpecTypeIdString))
            {
                ForgeTypeId specTypeIdForgeType = new ForgeTypeId(parameter.SpecTypeIdString);
                // A yes/no spec changes the storage type to Boolean as well as the control, so
                // later code reads the value as a boolean.
                if (specTypeIdForgeType.NameEquals(SpecTypeId.Boolean.YesNo))
                {
                    parameter.ParameterStorageType = (int)ParameterStorageType.Boolean;
                    parameter.SetParameterControlType((int)ParameterControlType.CustomCheckBox);
                }
            }
        }

        /// <summary>
        /// List membership is computed once, then one SpecialParameterType is chosen and the
        /// control becomes SpecialButton. For example, the EqualityFormula ID ends up with the
        /// DimensionEqualityFormula type and the SpecialButton control, while IDs in no special
        /// list are left alone.
        /// </summary>
        public static void SetSpecialButtonControl(GuardianParameter parameter)
        {
            long ParamId = parameter.ID.Value;
            // Units and alternate-units membership are merged into one flag, because both lead to
            // FormatOption.
            bool isFormatParameter = SpecialControlUnitsFormatParameters.Contains(ParamId) || SpecialControlAlternateUnitsFormatParameters.Contains(ParamId);
            bool isDimensionEqualityFormulaParameter = SpecialControlDimensionEqualityFormulaParameters.Contains(ParamId);
            bool isOrdinateDimensionSettingsParameter = SpecialControlOrdinateDimensionSettingsParameters.Contains(ParamId);
            if (parameter != null && (isFormatParameter || isDimensionEqualityFormulaParameter || isOrdinateDimensionSettingsParameter))
            {
                // Format is checked first, so an ID in more than one special list becomes
                // FormatOption.
                if (isFormatParameter)
                {
                    parameter.SetSpecialParameterType(SpecialParameterType.FormatOption);
                }
                else if (isDimensionEqualityFormulaParameter)
                {
                    parameter.SetSpecialParameterType(SpecialParameterType.DimensionEqualityFormula);
                }
                else if (isOrdinateDimensionSettingsParameter)
                {
                    parameter.SetSpecialParameterType(SpecialParameterType.Ordinates);
                }
                // The control becomes Special only when one of the three special lists matched.
                parameter.SetParameterControlType((int)ParameterControlType.SpecialButton);
            }
        }


        /// <summary>
        /// Only the first parameter with the ID is changed. A missing ID does nothing.
        /// </summary>
        public static void SetControlVisibility(IEnumerable<GuardianParameter> parameters, long paramId, bool visibleValue)
        {
            GuardianParameter parameter = parameters.Where(x => x.ID == paramId).FirstOrDefault();
            if (parameter != null)
            {
                parameter.SetControlVisibleParameter(visibleValue);
            }
        }

        /// <summary>
        /// Only IDs in IntegerParameters are touched. With a selection, the stored value and its
        /// display text both come from the item. Without one, the display text is the number
        /// itself, for example LongValue 3 gives "3", and a null LongValue gives an empty string.
        /// </summary>
        public static void SetIntegerParameters(GuardianParameter newParameterToBeUpdate, IDropDownItem selectedItem)
        {
            if (selectedItem != null)
            {
                if (IntegerParameters.Contains(newParameterToBeUpdate.ID.Value))
                {
                    // ItemValue goes to SetParameter and DisplayValue becomes the display text, so
                    // value and text change together and the text matches the chosen item without
                    // SetAsStringValue rebuilding it.
                    newParameterToBeUpdate.SetParameter(selectedItem.ItemValue);
                    newParameterToBeUpdate.SetAsStringParameter(selectedItem.DisplayValue);
                }

            }
            else
            {
                if (IntegerParameters.Contains(newParameterToBeUpdate.ID.Value))
                {
                    string value = Convert.ToString(newParameterToBeUpdate.LongValue);
                    newParameterToBeUpdate.SetAsStringParameter(value);
                }
            }
        }

        /// <summary>
        /// Acts only on StringParameters IDs. A selection stores its DisplayValue, not its
        /// ItemValue, as the parameter's value.
        /// </summary>
        public static void SetStringParameters(GuardianParameter newParameterToBeUpdate, IDropDownItem selectedItem)
        {
            // StringParameters includes LeaderLineWeight and LeaderArrowheadLineWeight, which are
            // also integer keys, so both setters act on them.
            if (StringParameters.Contains(newParameterToBeUpdate.ID.Value))
            {
                if (selectedItem != null)
                {
                    // For TextFont this stores the font name as it is displayed in the list.
                    newParameterToBeUpdate.SetParameter(selectedItem.DisplayValue);
                }
                else
                {
                    // With no selection the current StringValue is written back through
                    // SetParameter, so it goes through the same setter as a chosen value.
                    newParameterToBeUpdate.SetParameter(newParameterToBeUpdate.StringValue);
                }
            }
        }

        /// <summary>
        /// Rebuilds the readable text from LongValue by ID. Line weights print the number, leader
        /// type picks one of two resource strings, and the other enum IDs print the enum's
        /// description.
        /// </summary>
        public static void SetAsStringValue(GuardianParameter parameter)
        {
            // Without a LongValue the display text is left unchanged.
            if (parameter.LongValue.HasValue)
            {
                long key = parameter.ID.Value;
                long? longValue = parameter.LongValue;
                // Line weights show the bare number. For example, weight 5 shows as "5", with no
                // enum lookup.
                if (key == GuardianParameterFactory.HeavyEndPenWeight.Key || key == GuardianParameterFactory.LineWeight.Key || key == GuardianParameterFactory.TickMarkLineWeight.Key ||
                    key == GuardianParameterFactory.LeaderLineWeight.Key || key == GuardianParameterFactory.LeaderArrowheadLineWeight.Key ||
                    key == GuardianParameterFactory.CenterSegmentWeight.Key || key == GuardianParameterFactory.EndSegmentWeight.Key)
                {
                    // Returning here skips the enum chain below, so these IDs never reach the
                    // empty-string default.
                    parameter.SetAsStringParameter(Convert.ToString(longValue));
                    return;
                }

                // A key that matches no branch below ends up with an empty display string.
                string strValue = string.Empty;

                if (key == GuardianParameterFactory.ArrowStyle.Key)
                {
                    // The stored long is narrowed to int and read as the enum. Its description
                    // attribute provides the display text.
                    strValue = ((ArrowStyleType)((int)parameter.LongValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.LeaderType.Key)
                {
                    // Only 0 maps to Line. Every other value, negatives included, shows as Arc.
                    if ((int)longValue.Value == 0)
                    {
                        strValue = Resources.DimensionLeaderType_Line;
                    }
                    else
                    {
                        strValue = Resources.DimensionLeaderType_Arc;
                    }
                }
                else if (key == GuardianParameterFactory.ShowLeaderWhenTextMoves.Key)
                {
                    strValue = ((ShowLeaderWhenTextMovesType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.WitnessLineControl.Key)
                {
                    strValue = ((WitnessLineControlType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.InteriorTickMarkDisplay.Key)
                {
                    strValue = ((InteriorTickMarkDisplayType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.ReadConvention.Key)
                {
                    strValue = ((ReadConventionType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.TextBackground.Key || key == GuardianParameterFactory.Background.Key)
                {
                    // TextBackground and Background share one enum, and so do the symbol
                    // locations, the top and bottom values, and the elevation bases below.
                    strValue = ((TextBackgroundType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.AlternateUnits.Key)
                {
                    strValue = ((AlternateUnitsType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.EqualityWitnessDisplay.Key)
                {
                    strValue = ((EqualityWitnessDisplayType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.DiameterSymbolLocation.Key || key == GuardianParameterFactory.RadialSymbolLocation.Key)
                {
                    strValue = ((SymbolLocation)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.DimensionString.Key)
                {
                    strValue = ((DimensionStringType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.TextLocation.Key)
                {
                    strValue = ((TextLocationType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.SpotElevationBase.Key)
                {
                    strValue = ((ElevationBaseType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.SpotTextLocation.Key)
                {
                    strValue = ((SpotTextLocationType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.TextOrientation.Key)
                {
                    strValue = ((TextOrientationType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.CoordinateBase.Key)
                {
                    strValue = ((CoordinateBaseType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.TopValue.Key || key == GuardianParameterFactory.BottomValue.Key)
                {
                    strValue = ((TopBottomValueType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.SlopDirection.Key)
                {
                    strValue = ((SlopDirectionType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.ElevationIndicatorAsPrefixSuffix.Key || key == GuardianParameterFactory.TopIndicatorAsPrefixSuffix.Key
                   || key == GuardianParameterFactory.BottomIndicatorAsPrefixSuffix.Key || key == GuardianParameterFactory.IndicatorAsPrefixSuffix.Key)
                {
                    strValue = ((PrefixSuffixType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.CenterSegment.Key)
                {
                    strValue = ((CenterSegmentType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.NonPlanViewSymbol.Key)
                {
                    strValue = ((NonPlanViewSymbolType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.LevelElevationBase.Key)
                {
                    // LevelElevationBase reuses the spot elevation enum for its text, while
                    // PopulateNonElementValues gives it a separate LevelElevationBase drop-down
                    // source.
                    strValue = ((ElevationBaseType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.ExportTypetoIFC.Key)
                {
                    // ExportTypetoIFC is not in IntegerParameters, so SetIntegerParameters never
                    // writes its text. This branch still describes it whenever LongValue has a
                    // value.
                    strValue = ((ExportTypeToIfcOption)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.BrokenSectionDisplayStyle.Key)
                {
                    strValue = ((BrokenSectionDisplayStyleType)((int)longValue.Value)).GetDescription();
                }
                else if (key == GuardianParameterFactory.ShowTitle.Key)
                {
                    // ShowTitle is read with ViewportShowTitleOption, the same name as the
                    // drop-down source PopulateNonElementValues gives it.
                    strValue = ((ViewportShowTitleOption)((int)longValue.Value)).GetDescription();
                }

                // Color, CenterSegmentColor and EndSegmentColor have no branch above, so they
                // arrive here with strValue still empty.
                parameter.SetAsStringParameter(strValue);
            }
        }

        /// <summary>
        /// Stores a chosen element for IDs in the element-reference lists. The optional cloudGuid
        /// matters only for local parameters, where it replaces the element name as the association
        /// key.
        /// </summary>
        public static void SetAssociatedParameters(GuardianParameter newParameterToBeUpdate, object dropDownSelectedItem,string cloudGuid = null)
        {
            long paramId = newParameterToBeUpdate.ID.Value;
            // Only element-reference parameters that have a non-null selection are handled. Any
            // other selected object, or one that is not an ElementParameterWrapper, leaves the
            // parameter unchanged.
            if ((ArrowheadElementIdParameters.Contains(paramId) || LinePatternElementIdParameters.Contains(paramId) ||
                CenterlineElementIdParameters.Contains(paramId) || SymbolElementIdParameters.Contains(paramId) ||
                FillPatternElementIdParameters.Contains(paramId) || DimensionStyleElementIdParameters.Contains(paramId) ||
                RasterImageElementIdParameters.Contains(paramId))
                && dropDownSelectedItem != null)
            {
                ElementParameterWrapper selectedItem = dropDownSelectedItem as ElementParameterWrapper;
                if (selectedItem != null)
                {
                    // Local parameters store the element reference itself. Cloud parameters store
                    // only a string key.
                    if (!newParameterToBeUpdate.IsCloudPropertyParameter)
                    {
                        // selectedItem.ID must be a numeric string here, because long.Parse throws
                        // on anything else.
                        newParameterToBeUpdate.SetParameter(new ElementId(long.Parse(selectedItem.ID)));
                        // When a cloud GUID is passed in, it takes priority over the element name
                        // as the stored association.
                        string localID = !string.IsNullOrWhiteSpace(cloudGuid)?cloudGuid: selectedItem.ElementName;
                        newParameterToBeUpdate.SetAssociatedGuid(localID);
                    }
                    else if (!Equals(selectedItem.ID, "-1")
                    && !Equals(selectedItem.ID, "-1")
                    && !Equals(selectedItem.ID, "-2")
                    && !Equals(selectedItem.ID, "-3000010"))
                    {
                        newParameterToBeUpdate.SetAssociatedGuid(selectedItem.ID);
                    }
                    else
                    {
                        // For example, choosing the None entry stores its NoneString name as the
                        // association key.
                        newParameterToBeUpdate.SetAssociatedGuid(selectedItem.ElementName);
                    }
                    // The display text always follows the selected element's name, whichever
                    // association branch ran.
                    newParameterToBeUpdate.SetAsStringParameter(selectedItem.ElementName);
                }
            }
        }

        /// <summary>
        /// Maps the parameter's ID to a property kind, checking the lists in a fixed order, then
        /// passes it to PopulateAssociatedProperties. documentEntityManager is passed through
        /// unchanged.
        /// </summary>
        public static void PopulateElementValues(GuardianParameter parameter, object documentEntityManager = null)
        {
            long paramId = parameter.ID.Value;

            // None is the fallback kind. PopulateAssociatedProperties still records it as
            // AssociatedPropertyType when it admits the ID.
            GuardianPropertyKinds kind = GuardianPropertyKinds.None;
            // Ordinate settings parameters use the arrowhead kind because their property
            // associations take the arrowhead list.
            if (ArrowheadElementIdParameters.Contains(paramId) || SpecialControlOrdinateDimensionSettingsParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.SystemFamilyType_Arrowhead;
            }
            else if (DimensionStyleElementIdParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear;
            }
            else if (LinePatternElementIdParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.LinePattern;
            }
            else if (FillPatternElementIdParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.FillPattern;
            }
            else if (RasterImageElementIdParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.RasterImage;
            }
            else if (CenterlineElementIdParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.Centerline;
            }
            else if (SymbolElementIdParameters.Contains(paramId))
            {
                kind = GuardianPropertyKinds.Symbol;
            }

            // Parameters that match no list still go through with kind None. Only the assignment
            // of AssociatedPropertyType below can then apply.
            PopulateAssociatedProperties(kind, parameter, documentEntityManager);
        }

        /// <summary>
        /// Picks the enum drop-down source for integer and font drop-downs, and the first matching
        /// branch wins. An ID with no branch, including every element-reference drop-down, keeps
        /// its current items.
        /// </summary>
        public static void PopulateNonElementValues(GuardianParameter parameter)
        {
            long paramId = parameter.ID.Value;
            // These groups are rebuilt on each call. Each one sends several IDs to the same
            // drop-down source.
            List<long> symbolLocations = new List<long>() { GuardianParameterFactory.DiameterSymbolLocation.Key, GuardianParameterFactory.RadialSymbolLocation.Key };
            List<long> prefixSuffixes = new List<long>() { GuardianParameterFactory.ElevationIndicatorAsPrefixSuffix.Key, GuardianParameterFactory.TopIndicatorAsPrefixSuffix.Key,
                                                           GuardianParameterFactory.BottomIndicatorAsPrefixSuffix.Key, GuardianParameterFactory.IndicatorAsPrefixSuffix.Key};
            List<long> topBottomValues = new List<long>() { GuardianParameterFactory.TopValue.Key, GuardianParameterFactory.BottomValue.Key };
            List<long> textBackgrounds = new List<long>() { GuardianParameterFactory.TextBackground.Key, GuardianParameterFactory.Background.Key };
            if (paramId == GuardianParameterFactory.ArrowStyle.Key)
            {
                // ArrowStyle takes an enum list. It is not in ArrowheadElementIdParameters, so it
                // gets none of the arrowhead element handling.
                parameter.SetDropDownItem(DropDownItemType.ArrowStyle);
            }
            else if (paramId == GuardianParameterFactory.TextFont.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.Fonts);
                // Fonts are the only source here switched to a string list. The others keep the
                // IntList set by SetDropDrownControl.
                parameter.DropDownSourceType = DropDownSourceType.StringList;
            }
            else if (paramId == GuardianParameterFactory.DimensionString.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.DimensionString);
            }
            else if (paramId == GuardianParameterFactory.LeaderType.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.LeaderType);
            }
            else if (paramId == GuardianParameterFactory.WitnessLineControl.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.WitnessLineControl);
            }
            else if (paramId == GuardianParameterFactory.InteriorTickMarkDisplay.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.InteriorTickMarkDisplay);
            }
            else if (paramId == GuardianParameterFactory.ShowLeaderWhenTextMoves.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.ShowLeaderWhenTextMoves);
            }
            else if (paramId == GuardianParameterFactory.ReadConvention.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.ReadConventionType);
            }
            else if (paramId == GuardianParameterFactory.TextLocation.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.TextLocation);
            }
            else if (paramId == GuardianParameterFactory.AlternateUnits.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.AlternateUnits);
            }
            else if (paramId == GuardianParameterFactory.EqualityWitnessDisplay.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.EqualityWitnessDisplay);
            }
            else if (symbolLocations.Contains(paramId))
            {
                parameter.SetDropDownItem(DropDownItemType.SymbolLocation);
            }
            else if (paramId == GuardianParameterFactory.SpotElevationBase.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.ElevationBase);
            }
            else if (paramId == GuardianParameterFactory.SpotTextLocation.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.SpotTextLocation);
            }
            else if (paramId == GuardianParameterFactory.TextOrientation.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.TextOrientation);
            }
            else if (paramId == GuardianParameterFactory.CoordinateBase.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.CoordinateBase);
            }
            else if (paramId == GuardianParameterFactory.SlopDirection.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.SlopDirection);
            }
            else if (textBackgrounds.Contains(paramId))
            {
                parameter.SetDropDownItem(DropDownItemType.TextBackground);
            }
            else if (topBottomValues.Contains(paramId))
            {
                parameter.SetDropDownItem(DropDownItemType.TopBottomValue);
            }
            else if (prefixSuffixes.Contains(paramId))
            {
                parameter.SetDropDownItem(DropDownItemType.PrefixSuffix);
            }
            else if (paramId == GuardianParameterFactory.CenterSegment.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.CenterSegment);
            }
            else if (paramId == GuardianParameterFactory.NonPlanViewSymbol.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.NonPlanViewSymbol);
            }
            else if (paramId == GuardianParameterFactory.LevelElevationBase.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.LevelElevationBase);
            }
            else if (paramId == GuardianParameterFactory.ExportTypetoIFC.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.ExportTypeToIfcOption);
            }
            else if (paramId == GuardianParameterFactory.BrokenSectionDisplayStyle.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.BrokenSectionDisplayStyle);
            }
            else if (paramId == GuardianParameterFactory.ShowTitle.Key)
            {
                parameter.SetDropDownItem(DropDownItemType.ViewportShowTitleOption);
            }
        }
        /// <summary>
        /// Reads special values from a Revit element into the parameter. A null element or a kind
        /// outside the dimension type range leaves the parameter unchanged. A SpecialParameterType
        /// with no case below changes only the spec id.
        /// </summary>
        public static void AssignSpecialParameterFromRevit(GuardianParameter parameter, Element element, CloudProperty cloudProperty, object documentEntityManager)
        {
            if (element != null)
            {
                GuardianPropertyKinds associatedPropertyType = parameter.PropertyKindEnum;
                // This relies on the enum order. The seven kinds from
                // SystemFamilyType_DimensionType_Linear through Linear+6 are all treated as
                // dimension types, so adding or reordering members in that range changes which
                // elements reach the casts below.
                if (associatedPropertyType >= GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear &&
                    associatedPropertyType <= GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear + 6)
                {
                    // The kind check above is what this cast depends on to produce a
                    // DimensionType.
                    DimensionType revitDimensionType = element as DimensionType;
                    // The spec id is refreshed from the element before the switch, so every
                    // special type sees the element's current spec.
                    parameter.SpecUnitTypeObject = revitDimensionType.GetSpecTypeId()?.TypeId;
                    // The same TypeId string is kept twice, as SpecUnitTypeObject and as
                    // SpecTypeIdString. A null spec id makes both null.
                    var SpecUnitTypeString = parameter.SpecUnitTypeObject as string;
                    parameter.SpecTypeIdString = SpecUnitTypeString;
                    switch (parameter.SpecialParameterType)
                    {
                        case SpecialParameterType.FormatOption:
                            // Stays null when the ID is in neither format list, which skips the
                            // whole block.
                            FormatOptions formatOptions = null;

                            // Units and alternate-units parameters share the FormatOption type, so
                            // the parameter ID decides which set of format options is read.
                            if (SpecialControlUnitsFormatParameters.Contains(parameter.ID.Value))
                            {
                                formatOptions = revitDimensionType.GetUnitsFormatOptions();
                            }
                            else if (SpecialControlAlternateUnitsFormatParameters.Contains(parameter.ID.Value))
                            {
                                formatOptions = revitDimensionType.GetAlternateUnitsFormatOptions();
                            }
                            if (formatOptions != null)
                            {
                                // FormatOptionDetails is seeded with the spec id and UseDefault
                                // before the adapter call, which receives the whole parameter.
                                parameter.FormatOptionDetails = new FormatOptionInfo() { SpecTypeIdStringValue = SpecUnitTypeString, UseDefault = formatOptions?.UseDefault ?? false };
                                // The adapter sees the freshly seeded FormatOptionDetails on the
                                // parameter, and its result is then handed to SetFormatOptionInfo.
                                FormatOptionInfo formatOptionInfo = FormatOptionAdapter.PrepareGuardianFormatOptionInfoFromRevit(parameter, formatOptions);
                                parameter.SetFormatOptionInfo(formatOptionInfo);

                                var specialCaption = parameter.SpecialCaption;
                            }
                            break;
                        case SpecialParameterType.DimensionEqualityFormula:
                            IList<DimensionEqualityLabelFormatting> dimensionEqualityFormula = revitDimensionType.GetEqualityFormula();
                            if (dimensionEqualityFormula != null)
                            {
                                // An empty or null equality formula leaves the parameter's
                                // existing formula details as they are.
                                if (dimensionEqualityFormula.Any())
                                {
                                    DimensionEqualityFormulaAdapter.SetDimensionEqualityFormula(parameter, dimensionEqualityFormula);
                                }
                            }
                            break;
                        case SpecialParameterType.Ordinates:
                            OrdinateDimensionSetting ordinateDimensionSetting = revitDimensionType.GetOrdinateDimensionSetting();

                            if (ordinateDimensionSetting != null)
                            {
                                // The ordinate settings take their unit ids from the parameter's
                                // length format option, and both unit fields get the same TypeId
                                // string.
                                FormatOptions lengthFormatOption = parameter.GetFormatOption();
                                // GetFormatOption is called on the parameter, not on the element,
                                // so the ordinate units come from format details the parameter
                                // already holds. GetUnitTypeId is read once for each field.
                                parameter.UnitObject_Storage = lengthFormatOption.GetUnitTypeId()?.TypeId;
                                parameter.UnitTypeIdString = lengthFormatOption.GetUnitTypeId()?.TypeId;
                                // Within this method, cloudProperty and documentEntityManager are
                                // used only by this adapter call.
                                OrdinateDimensionSettingAdapter.PrepareGuardainOrdinateDimensionSettingFromRevit(parameter, ordinateDimensionSetting, cloudProperty, documentEntityManager);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the parameter's special values back onto the DimensionType, the reverse of
        /// AssignSpecialParameterFromRevit but without refreshing the spec id. Revit allows element
        /// changes only inside an open transaction on the document, so callers must start one
        /// before this runs.
        /// </summary>
        public static void AssignSpecialParameterToRevit(GuardianParameter parameter, Element element)
        {
            if (element != null)
            {
                GuardianPropertyKinds associatedPropertyType = parameter.PropertyKindEnum;
                if (associatedPropertyType >= GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear &&
                    associatedPropertyType <= GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear + 6)
                {
                    DimensionType revitDimensionType = element as DimensionType;
                    switch (parameter.SpecialParameterType)
                    {
                        case SpecialParameterType.FormatOption:
                            // The format options are rebuilt from the stored details. The ID then
                            // decides whether they replace the units or the alternate-units
                            // format.
                            FormatOptions formatOptions = FormatOptionAdapter.PrepareFormatOptionFromGuardianParameter(parameter.FormatOptionDetails);
                            if (SpecialControlUnitsFormatParameters.Contains(parameter.ID.Value))
                            {
                                revitDimensionType.SetUnitsFormatOptions(formatOptions);
                            }
                            else if (SpecialControlAlternateUnitsFormatParameters.Contains(parameter.ID.Value))
                            {
                                // An ID in neither format list still rebuilds the options but
                                // writes nothing.
                                revitDimensionType.SetAlternateUnitsFormatOptions(formatOptions);
                            }
                            break;
                        case SpecialParameterType.DimensionEqualityFormula:
                            IList<DimensionEqualityLabelFormatting> dimensionEqualityFormula = DimensionEqualityFormulaAdapter.PrepareDimensionEqualityFromGuardianParameter(parameter.DimensionEqualityFormulaDetails);
                            // Unlike the read direction, the adapter's list is written here with
                            // no null or empty check.
                            revitDimensionType.SetEqualityFormula(dimensionEqualityFormula);
                            break;
                        case SpecialParameterType.Ordinates:
                            // A null result leaves the element's ordinate setting untouched.
                            OrdinateDimensionSetting ordinateDimensionSetting = OrdinateDimensionSettingAdapter.PrepareOrdinateDimensionSettingFromGuardian(parameter);
                            if (ordinateDimensionSetting != null)
                            {
                                revitDimensionType.SetOrdinateDimensionSetting(ordinateDimensionSetting);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the kind and loads the element list for it. An arrowhead parameter gets the
        /// arrowhead list with its None or Default entries. A line pattern parameter gets the
        /// pattern list and its readable name restored. The text, grid, level and filled region
        /// kinds only record the kind.
        /// </summary>
        private static void PopulateAssociatedProperties(GuardianPropertyKinds kind, GuardianParameter parameter, object documentEntityManager)
        {
            // The null and DocumentWrapper checks guard only the drop-down clause. Ellipsis and
            // ordinate parameters enter even when DocumentWrapper is null.
            if ((parameter != null && parameter.DocumentWrapper != null && DropDownControlParameters.Contains(parameter.ID.Value)) || EllipsisButtonControlParameters.Contains(parameter.ID.Value) || SpecialControlOrdinateDimensionSettingsParameters.Contains(parameter.ID.Value))
            {
                // Written before the switch, so kind None is recorded too. For example, ArrowStyle
                // is a drop-down in no element list, so with a document wrapper it is admitted and
                // gets None.
                parameter.AssociatedPropertyType = (int)kind;

                object dynamoWrapper = parameter.DocumentWrapper;

                // Only the cases below do any work. Kind None leaves AssociatedProperties as it
                // was.
                switch (kind)
                {
                    case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                        // The arrowhead lookup runs whatever dynamoWrapper holds, null included.
                        List<ElementParameterWrapper> arrowheads = GetArrowheadsWithDefaultValues(dynamoWrapper, parameter.ID.Value, documentEntityManager);

                        // For ordinate settings the arrowhead list goes only to associations of
                        // arrowhead kind, and the parameter's own AssociatedProperties is left as
                        // it was.
                        if (parameter.ParameterStorageTypeEnum == ParameterStorageType.Special && parameter.SpecialParameterType == SpecialParameterType.Ordinates)
                        {
                            // With no OrdinateDimensionSettingDetails or no associations, nothing
                            // is assigned and the fetched arrowhead list goes nowhere.
                            var propertyAssociations = parameter.OrdinateDimensionSettingDetails?.PropertyAssociations;
                            if (propertyAssociations != null && propertyAssociations.Any())
                            {
                                foreach (var propertyAssociation in propertyAssociations)
                                {
                                    if (propertyAssociation.AssociatedPropertyType.Value == (int)GuardianPropertyKinds.SystemFamilyType_Arrowhead)
                                    {
                                        // Every arrowhead-kind association receives the same list
                                        // instance.
                                        propertyAssociation.AssociatedProperties = arrowheads;
                                    }
                                }
                            }
                        }
                        else
                        {
                            parameter.AssociatedProperties = arrowheads;
                        }
                        break;

                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                        // Unlike the cases below, this lookup runs even when the document wrapper
                        // is null.
                        List<ElementParameterWrapper> DimensionTypes = InitializeParameterFactory.GetAssociatedPropertiesBasedOnKind(kind, dynamoWrapper, parameter.ID, parameter?.IsAnnotationFamily ?? false, documentEntityManager);
                        parameter.AssociatedProperties = DimensionTypes;
                        break;
                    case GuardianPropertyKinds.Centerline:
                    case GuardianPropertyKinds.FillPattern:
                    case GuardianPropertyKinds.LinePattern:
                    case GuardianPropertyKinds.Symbol:
                    case GuardianPropertyKinds.RasterImage:
                        // Without a document wrapper these kinds keep their previous
                        // AssociatedProperties and display text.
                        if (dynamoWrapper != null)
                        {
                            List<ElementParameterWrapper> propertiesList = InitializeParameterFactory.GetAssociatedPropertiesBasedOnKind(kind, dynamoWrapper, parameter.ID, parameter?.IsAnnotationFamily ?? false, documentEntityManager);
                            parameter.AssociatedProperties = propertiesList;
                            // The stored association key is matched against the element IDs to
                            // restore the readable name. When nothing matches, the previous text
                            // stays.
                            ElementParameterWrapper searchedItem = propertiesList?.FirstOrDefault(x => x.ID == parameter.AssociatedPropertyGuid);
                            if (searchedItem != null)
                            {
                                parameter.SetAsStringParameter(searchedItem.ElementName);
                            }
                        }

                        break;
                    // These kinds are accepted but fill nothing.
                    case GuardianPropertyKinds.SystemFamilyType_Text:
                    case GuardianPropertyKinds.SystemFamilyType_Grid:
                    case GuardianPropertyKinds.SystemFamilyType_Level:
                    case GuardianPropertyKinds.SystemFamilyType_FilledRegion:
                        break;
                }
            }
        }

        /// <summary>
        /// Fetches the arrowhead types for paramId and adds sentinel entries to the front of a
        /// copy. The ID decides between a single None entry and a Default-then-None pair.
        /// </summary>
        private static List<ElementParameterWrapper> GetArrowheadsWithDefaultValues(object documentWrapper, long paramId, object documentEntityManager)
        {
            // The loaded flag read here does not change what this method returns.
            bool result = InitializeParameterFactory.IsArrowHeadLoaded;
            // The annotation-family flag is passed as false here, whatever the parameter's own
            // IsAnnotationFamily is.
            var arrowHeadsProperties = InitializeParameterFactory.GetAssociatedPropertiesBasedOnKind(GuardianPropertyKinds.SystemFamilyType_Arrowhead, documentWrapper, paramId, false, documentEntityManager);
            if (arrowHeadsProperties != null && arrowHeadsProperties.Any())
            {
                // ToList makes a new list, so the inserts below change only the returned list and
                // not the collection InitializeParameterFactory returned.
                var sourceList = arrowHeadsProperties.ToList();
                // IntegerParameters always contains CenterlineTickMark, so when paramId is not one
                // of the other arrowhead keys this branch is the one that runs.
                bool itemsInNone_Negtaive1 = ArrowheadElementIdParameters.Where(x => x != GuardianParameterFactory.CenterlineTickMark.Key).Contains(paramId);
                // For CenterlineTickMark and for any other caller, such as the ordinate settings
                // parameter, the list starts with Default as "-2" at index 0 and then None as "-1"
                // at index 1.
                bool itemsInDefaultTick = ArrowheadElementIdParameters.Any(x => x == GuardianParameterFactory.CenterlineTickMark.Key);
                // Ordinary arrowhead parameters get only None as "-1" at index 0, so the first
                // real arrowhead moves to index 1.
                if (itemsInNone_Negtaive1)
                {
                    // Entries are put in at the front so the sentinel choices appear above the
                    // loaded arrowheads in the drop-down.
                    sourceList.Insert(0, new ElementParameterWrapper() { ID = "-1", ElementName = CloudProperties.DynamicParameters.GuardianParameterAdapator.NoneString });
                }
                else if (itemsInDefaultTick)
                {
                    sourceList.Insert(0, new ElementParameterWrapper() { ID = "-2", ElementName = DefaultString });
                    sourceList.Insert(1, new ElementParameterWrapper() { ID = "-1", ElementName = CloudProperties.DynamicParameters.GuardianParameterAdapator.NoneString });
                }
                return sourceList;
            }
            // A null or empty source is returned unchanged, with no None or Default entries added.
            return arrowHeadsProperties;
        }

    }
}
