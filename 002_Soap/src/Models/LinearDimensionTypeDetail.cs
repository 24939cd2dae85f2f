/*
 * Decides which linear dimension type parameters are editable, based on the values chosen in three
 * controlling drop-downs: dimension string, witness line control and interior tick mark display.
 * GetControllingParameters lists, for one dependent parameter, the controller keys and enum values
 * tied to it. The single-parameter HandleParameterAction reads a controller's selected display
 * text and toggles the read-only flag of one dependent parameter. The list overload reads each
 * controller's current value and passes it to every other parameter. HiddenParameters supplies a
 * fixed set of built-in parameter ids.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Soap.Mapping.ClientModel.Factory;
using Soap.Extensions;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class LinearDimensionTypeDetail : NotifyPropertyBase
    {
        /// <summary>
        /// These key shorthands are read from the factory on every access and are compared against
        /// parameter IDs in HandleParameterAction.
        /// </summary>
        long WitnessLineLength => GuardianParameterFactory.WitnessLineLength.Key;
        long WitnessLineGaptoElement => GuardianParameterFactory.WitnessLineGaptoElement.Key;
        long FlippedDimensionLineExtension => GuardianParameterFactory.FlippedDimensionLineExtension.Key;
        long InteriorTickMark => GuardianParameterFactory.InteriorTickMark.Key;
        long InteriorTickMarkDisplay => GuardianParameterFactory.InteriorTickMarkDisplay.Key;
        long ShowOpeningHeight => GuardianParameterFactory.ShowOpeningHeightLinear.Key;
        long OrdinateDimensionSettings => GuardianParameterFactory.OrdinateDimensionSettingsLinear.Key;

        /// <summary>
        /// Builds a new list on each call. An ID that matches no case, including a null ID, returns
        /// an empty list. No null entries are ever added, even though the element type allows them.
        /// </summary>
        public static IEnumerable<KeyValuePair<long, int>?> GetControllingParameters(
            GuardianParameter guardianParameter)
        {
            var _return = new List<KeyValuePair<long, int>?>();

            switch (guardianParameter.ID)
            {
                case (long) Enums.LinearDimensionTypeParameter.WitnessLineLength:
                    _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.WitnessLineControl.Key,
                        (int) Enums.WitnessLineControlType.FixedToDimensionLine));
                    break;

                case (long) Enums.LinearDimensionTypeParameter.WitnessLineGaptoElement:
                    _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.WitnessLineControl.Key,
                        (int) Enums.WitnessLineControlType.GapToElement));
                    break;

                // These two share both pairs, so the result holds two entries: dimension string
                // set to Continuous and interior tick mark display set to AlwaysShow.
                case (long) Enums.LinearDimensionTypeParameter.InteriorTickMark:
                case (long) Enums.LinearDimensionTypeParameter.FlippedDimensionLineExtension:
                    _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.DimensionString.Key,
                    (int)Enums.DimensionStringType.Continuous));
                    _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.InteriorTickMarkDisplay.Key,
                    (int)Enums.InteriorTickMarkDisplayType.AlwaysShow));
                    break;

                case (long)Enums.LinearDimensionTypeParameter.ShowOpeningHeight:
                case (long)Enums.LinearDimensionTypeParameter.InteriorTickMarkDisplay:
                    _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.DimensionString.Key,
                    (int)Enums.DimensionStringType.Continuous));
                    break;
                case (long)Enums.LinearDimensionTypeParameter.OrdinateDimensionSettings:
                    // The Ordinate pair is added only when ordinate setting details exist. Without
                    // them this parameter reports no controller.
                    if (!(guardianParameter.OrdinateDimensionSettingDetails is null))
                        _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.DimensionString.Key,
                        (int)Enums.DimensionStringType.Ordinate));
                    break;
            }


            return _return;
        }

        /// <summary>
        /// Does nothing unless the new value is an IDropDownItem with non-blank display text and
        /// the parameter has an ID. The branch is chosen by comparing that text with each enum's
        /// description, not by the item's numeric value or by which controller sent it. For
        /// example, text equal to GapToElement's description makes WitnessLineLength read-only and
        /// WitnessLineGaptoElement editable.
        /// </summary>
        public void HandleParameterAction(GuardianParameter parameter, object newSelectedValue)
        {
            var parameterValueChanged = (newSelectedValue as IDropDownItem);

            if (!String.IsNullOrWhiteSpace(parameterValueChanged?.DisplayValue)
                && parameter is not null)
            {
                if (parameter.ID.HasValue)
                {
                    var parameterId = parameter.ID.Value;

                    var controllingText = parameterValueChanged.DisplayValue;

                    // The else-if chain stops at the first description that matches. A parameter
                    // not named in the matched branch keeps its current read-only state.
                    if (Object.Equals(controllingText, Enums.WitnessLineControlType.GapToElement.GetDescription()))
                    {
                        if (parameterId == WitnessLineLength)
                            parameter.SetIsReadOnlyParameter(true);
                        else if (parameterId == WitnessLineGaptoElement)
                            parameter.SetIsReadOnlyParameter(false);
                    }
                    else if (Object.Equals(controllingText, Enums.WitnessLineControlType.FixedToDimensionLine.GetDescription()))
                    {
                        if (parameterId == WitnessLineLength)
                            parameter.SetIsReadOnlyParameter(false);
                        else if (parameterId == WitnessLineGaptoElement)
                            parameter.SetIsReadOnlyParameter(true);
                    }
                    else if (Object.Equals(controllingText, Enums.InteriorTickMarkDisplayType.Dynamic.GetDescription()))
                    {
                        // Dynamic locks only the flipped extension and the interior tick mark.
                        // AlwaysShow below unlocks the same two, and other parameters are
                        // untouched.
                        if ((parameterId == FlippedDimensionLineExtension)
                            || (parameterId == InteriorTickMark))
                        {
                            parameter.SetIsReadOnlyParameter(true);
                        }
                    }
                    else if (Object.Equals(controllingText, Enums.InteriorTickMarkDisplayType.AlwaysShow.GetDescription()))
                    {
                        if ((parameterId == FlippedDimensionLineExtension)
                            || (parameterId == InteriorTickMark))
                        {
                            parameter.SetIsReadOnlyParameter(false);
                        }
                    }
                    else if (Object.Equals(controllingText, Enums.DimensionStringType.Continuous.GetDescription()))
                    {
                        // Continuous unlocks opening height and tick mark display and locks the
                        // ordinate settings. Baseline locks all three. Ordinate unlocks only the
                        // ordinate settings.
                        if ((parameterId == ShowOpeningHeight) || (parameterId == InteriorTickMarkDisplay))
                            parameter.SetIsReadOnlyParameter(false);
                        else if (parameterId == OrdinateDimensionSettings)
                            parameter.SetIsReadOnlyParameter(true);
                    }
                    else if (Object.Equals(controllingText, Enums.DimensionStringType.Baseline.GetDescription()))
                    {
                        if ((parameterId == ShowOpeningHeight) 
                            || (parameterId == InteriorTickMarkDisplay) 
                            || (parameterId == OrdinateDimensionSettings))
                            parameter.SetIsReadOnlyParameter(true);
                    }
                    else if (Object.Equals(controllingText, Enums.DimensionStringType.Ordinate.GetDescription()))
                    {
                        if (parameterId == OrdinateDimensionSettings)
                            parameter.SetIsReadOnlyParameter(false);
                        else if ((parameterId == InteriorTickMarkDisplay) || (parameterId == ShowOpeningHeight))
                            parameter.SetIsReadOnlyParameter(true);
                    }

                    // The change notification is raised even when no branch matched, so bound
                    // controls always re-read IsReadOnly.
                    parameter.RefreshProperty(nameof(GuardianParameter.IsReadOnly));
                }
            }
        }


        /// <summary>
        /// Processes the controllers in a fixed order: dimension string, then witness line control,
        /// then tick mark display. The tick mark display parameter therefore gets its own lock
        /// state from the first pass before its value is passed on, and the value is passed on even
        /// if it is locked.
        /// </summary>
        public void HandleParameterAction(IList<GuardianParameter> parameters)
        {
            //This is for handling all the parameters at once. If one parameter is Conditional it will handle the related
            //calculated visibilty of that dependent parameter by checking each known condition.

            foreach (var idItem in new List<long>{GuardianParameterFactory.DimensionString.Key,GuardianParameterFactory.WitnessLineControl.Key, GuardianParameterFactory.InteriorTickMarkDisplay.Key})
            {

                // A missing controller is skipped. If IDs repeat, the first match is used.
                GuardianParameter? guardianParam = parameters?.Where((x) => (x?.ID == idItem)).FirstOrDefault();

                if (guardianParam?.DropDownItems?.Any() == true)
                {
                    // ParameterValue is cast to int? and matched against ItemValue. If no item
                    // matches, nothing is passed on for this controller.
                    var parameterValueChanged = guardianParam?.DropDownItems?.
                            Where((x) => (x.ItemValue == (int?)guardianParam?.ParameterValue)).FirstOrDefault();

                    if (parameterValueChanged != null)
                    {
                        // Every parameter except the controller receives the item. Parameters that
                        // no branch names only get the IsReadOnly refresh.
                        foreach (var item in parameters?.Where((x) => (x.ID != guardianParam?.ID)))
                        {
                            HandleParameterAction(item, parameterValueChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on each get, so a caller can change its copy without affecting other
        /// callers. The six entries are raw negative integers cast to BuiltInParameter.
        /// </summary>
        public static List<Autodesk.Revit.DB.BuiltInParameter> HiddenParameters
        {
            get
            {
                return new List<Autodesk.Revit.DB.BuiltInParameter>
                {
                   (BuiltInParameter)(-1006508),
                   (BuiltInParameter)(-1006514),
                   (BuiltInParameter)(-1006510),
                   (BuiltInParameter)(-1006512),
                   (BuiltInParameter)(-1006515),
                   (BuiltInParameter)(-1006517)
                };
            }
        }
    }
}
