/*
 * Applies visibility rules to dimension-type parameters, both when a property loads and when a
 * drop-down selection is applied. ShowHideParametersOnLoad walks SelectionParameters, which holds
 * only the leader-type key. For each one it finds the drop-down item whose ItemValue equals the
 * parameter's LongValue and passes it to ShowHideCommonParameterBasedOnSelection. For the linear
 * dimension kind, the same selection also goes to the linear dimension type's handler and to the
 * linear show/hide routine. The common routine works out one visibility flag and applies it to the
 * shoulder-length and text-location parameters.
 */
using Soap.ClientModel.SystemFamilyKinds;
using Soap.Extensions;
using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;
using static Soap.ClientModel.SystemFamilyKinds.SystemFamilyOperations;
using static Soap.Mapping.ClientModel.Factory.GuardianAssignmentFactory;
using static Soap.Mapping.ClientModel.Factory.GuardianParameterFactory;
using Soap.Models.Enums;

namespace Soap.Models
{
    public class DimensionTypeBase : NotifyPropertyBase
    {
        /// <summary>
        /// A new list is built on every read, so changing a returned list does not affect later
        /// reads.
        /// </summary>
        private static List<long> SelectionParameters
        {
            get
            {
                return new List<long> { LeaderType.Key};
            }
        }

        public static void ShowHideParametersOnLoad(CloudProperty cloudProperty, GuardianPropertyKinds kind)
        {
            var parameters = cloudProperty.ParameterCollection;
            foreach (long paramId in SelectionParameters)
            {
                var parameter = parameters.Where(x => x.ID == paramId).FirstOrDefault();
                // A missing parameter, or one without drop-down items, is skipped. selectedValue
                // is null when no item matches LongValue, and the common routine then changes
                // nothing.
                if (parameter?.DropDownItems?.Any() == true)
                {
                    var selectedValue = parameter.DropDownItems.Where(x => x.ItemValue == parameter.LongValue).FirstOrDefault();
                    ShowHideCommonParameterBasedOnSelection(selectedValue, parameters, paramId);
                    if (kind == GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear)
                    {
                        cloudProperty.SystemFamilyTypeDetails.LinearDimensionType.HandleParameterAction(parameter, selectedValue);
                        ShowHideLinearDimensionParameters(parameter, selectedValue, parameters, parameters);
                    }
                }
            }
        }

        public static void ShowHideCommonParameterBasedOnSelection(DropDownItem newSelectedValue, IEnumerable<GuardianParameter> parameters, long selectionParamId)
        {
            if (newSelectedValue != null && parameters != null && parameters.Any())
            {
                List<long> paramIds = null;
                bool isVisible = false;
                if (selectionParamId == LeaderType.Key)
                {
                    // The flag is true only when no DimensionString parameter holds the Ordinate
                    // description and the selected item value is 0. An ordinate dimension, or any
                    // other leader value, hides both parameters.
                    if (parameters?.Any(
                        x => x.ID == DimensionString.Key &&
                        string.Equals(x.ValueAsString, DimensionStringType.Ordinate.GetDescription()))
                        != true)
                    {
                        if (newSelectedValue.ItemValue.Value == 0)
                        {
                            isVisible = true;
                        }
                    }
                    paramIds = new List<long>()
                    {
                        ShoulderLength.Key,
                        TextLocation.Key
                    };
                }
                // paramIds stays null for any other selection id, so nothing is changed.
                if (paramIds?.Any() == true)
                {
                    foreach (long paramId in paramIds)
                    {
                        SetControlVisibility(parameters, paramId, isVisible);
                        var parameter = parameters.Where(x => x.ID == paramId).FirstOrDefault();
                        // Copying ControlVisible after SetControlVisibility keeps both flags in
                        // step.
                        if (parameter != null)
                            parameter.ParameterVisible = parameter.ControlVisible;
                    }
                }
            }
        }
    }
}
