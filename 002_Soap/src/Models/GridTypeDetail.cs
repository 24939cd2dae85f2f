/*
 * Shows or hides grid-type parameters according to the center-segment drop-down. On load,
 * ShowHideParametersOnLoad finds the center-segment parameter and resolves its selected item by
 * matching ItemValue to LongValue. It passes that item to ShowHideParameterBasedOnSelection, which
 * can also be called directly with a newly picked item. That method sets control visibility for
 * the HiddenParameters ids from the selected CenterSegmentType. SetParameterVisibility then copies
 * each control flag into ParameterVisible and hands the parameter to the adapter together with
 * originalParameters.
 */
using Autodesk.Revit.DB;
using Soap.CloudProperties.DynamicParameters;
using System.Collections.Generic;
using System.Linq;
using static Soap.Mapping.ClientModel.Factory.GuardianAssignmentFactory;
using static Soap.Mapping.ClientModel.Factory.GuardianParameterFactory;
using Soap.Models.Enums;

namespace Soap.Models
{
    [System.Serializable]
    public class GridTypeDetail
    {
        /// <summary>
        /// A new list is built on every read, so callers cannot change the set used by later calls.
        /// </summary>
        public static List<BuiltInParameter> HiddenParameters
        {
            get
            {
                return new List<BuiltInParameter>()
                {
                    (BuiltInParameter)(-1006711),
                    (BuiltInParameter)(-1006705),
                    (BuiltInParameter)(-1006706),
                    (BuiltInParameter)(-1006707)
                };
            }
        }

        public static void ShowHideParametersOnLoad(IEnumerable<GuardianParameter> parameters)
        {
            GuardianParameter centerSegmentParameter = parameters.Where(x => x.ID == CenterSegment.Key)?.FirstOrDefault();
            if (centerSegmentParameter?.DropDownItems?.Any() == true)
                ShowHideParameterBasedOnSelection(
                    centerSegmentParameter.DropDownItems.Where(
                        x => x.ItemValue == centerSegmentParameter.LongValue)?.FirstOrDefault(), parameters);
        }

        public static void ShowHideParameterBasedOnSelection(object newSelectedValue, IEnumerable<GuardianParameter> parameters, IEnumerable<GuardianParameter> originalParameters = null)
        {
            // The value arrives as object; null or anything that is not a DropDownItem leaves the
            // parameters unchanged.
            DropDownItem dropDownItem = newSelectedValue as DropDownItem;
            if (dropDownItem != null && parameters != null && parameters.Any())
            {
                CenterSegmentType selectedType;
                selectedType = (CenterSegmentType)dropDownItem.ItemValue.Value;
                switch (selectedType)
                {
                    case CenterSegmentType.Continuous:
                    case CenterSegmentType.Custom:
                        // Continuous and Custom share this branch: Custom shows all four ids,
                        // while Continuous hides them.
                        bool isVisible = false;
                        if (selectedType == CenterSegmentType.Custom)
                        {
                            isVisible = true;
                        }
                        foreach (BuiltInParameter id in HiddenParameters)
                        {
                            SetControlVisibility(parameters, (long)id, isVisible);
                            SetParameterVisibility(parameters, (long)id, originalParameters);
                        }
                        break;
                    case CenterSegmentType.None:
                        // For None, EndSegmentLength is shown, and the filter below leaves it out
                        // so it is not hidden straight afterwards. A selected value outside these
                        // three cases changes nothing.
                        SetControlVisibility(parameters, EndSegmentLength.Key, true);
                        SetParameterVisibility(parameters, EndSegmentLength.Key, originalParameters);
                        foreach (BuiltInParameter id in HiddenParameters.Where(x => (int)x != EndSegmentLength.Key))
                        {
                            SetControlVisibility(parameters, (long)id, false);
                            SetParameterVisibility(parameters, (long)id, originalParameters);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Ids not present in parameters are skipped. originalParameters may be null through its
        /// default.
        /// </summary>
        private static void SetParameterVisibility(IEnumerable<GuardianParameter> parameters, long parameterId, IEnumerable<GuardianParameter> originalParameters = null)
        {
            var parameter = parameters.Where(x => x.ID == parameterId).FirstOrDefault();
            if (parameter != null)
            {
                parameter.ParameterVisible = parameter.ControlVisible;
                // This runs after the visibility copy, so the adapter sees the updated flags.
                GuardianParameterAdapator.CheckAndUpdateDirtyParameter(parameter, originalParameters);
            }
        }
    }
}
