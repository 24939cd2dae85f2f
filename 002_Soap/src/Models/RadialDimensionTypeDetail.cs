/*
 * Makes the radial symbol text parameter editable or read-only depending on the radial symbol
 * location choice. GetControllingParameters ties the orientation point parameter to the
 * CenterPoint location. The single-parameter handler applies a location's display text to one
 * parameter. The list overload finds the location parameter, resolves its current drop-down item
 * and passes it to all other parameters.
 */
using System;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping.ClientModel.Factory;
using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Soap.Models
{
    [Serializable]
    public class RadialDimensionTypeDetail : NotifyPropertyBase
    {
        long RadialSymbolText => GuardianParameterFactory.RadialSymbolText.Key;


        public static IEnumerable<KeyValuePair<long, int>?> GetControllingParameters(
            GuardianParameter guardianParameter)
        {
            var _return = new List<KeyValuePair<long, int>?>();

            switch (guardianParameter.ID)
            {
                // Only this parameter has a controller. Every other ID yields an empty list.
                case (long)Enums.RadialDimensionTypeParameter.RadialOrientationPoint:
                    
                    _return.Add(new KeyValuePair<long, int>(GuardianParameterFactory.RadialSymbolLocation.Key,
                    (int)Enums.SymbolLocation.CenterPoint));
                    break;
            }

            return _return;
        }

        /// <summary>
        /// Requires a non-null parameter and non-blank display text. Unlike the linear version,
        /// ID.Value is read without a HasValue check, so a parameter with a null ID throws here.
        /// </summary>
        public void HandleParameterAction(GuardianParameter parameter, object newSelectedValue)
        {
            var parameterValueChanged = (newSelectedValue as IDropDownItem);

            if (parameter is not null)
            {
                if (!String.IsNullOrWhiteSpace(parameterValueChanged?.DisplayValue))
                {
                    var parameterId = parameter.ID.Value;

                    var controllingText = parameterValueChanged.DisplayValue;

                    // None locks the symbol text, and AfterValue or BeforeValue unlocks it. Any
                    // other text, such as CenterPoint's description, leaves the lock state
                    // unchanged.
                    if (Object.Equals(controllingText, Enums.SymbolLocation.None.GetDescription()))
                    {
                        if (parameterId == RadialSymbolText)
                            parameter.SetIsReadOnlyParameter(true);
                    }
                    else if (Object.Equals(controllingText, Enums.SymbolLocation.AfterValue.GetDescription()) ||
                        Object.Equals(controllingText, Enums.SymbolLocation.BeforeValue.GetDescription()))
                    {
                        if (parameterId == RadialSymbolText)
                            parameter.SetIsReadOnlyParameter(false);
                    }

                    // Raises both IsReadOnly and ControlVisible notifications for every handled
                    // parameter, whether or not its state changed.
                    parameter.RefreshProperty(nameof(GuardianParameter.IsReadOnly));
                    parameter.RefreshProperty(nameof(GuardianParameter.ControlVisible));
                }
            }
        }


        /// <summary>
        /// The current location is found by matching the location parameter's value, cast to int?,
        /// against its drop-down ItemValues. If the parameter or a matching item is missing,
        /// nothing changes.
        /// </summary>
        public void HandleParameterAction(IList<GuardianParameter> parameters)
        {
            GuardianParameter? radialParam = parameters?.Where((x) => (x?.ID == GuardianParameterFactory.RadialSymbolLocation.Key)).FirstOrDefault();

            if (radialParam?.DropDownItems?.Any() == true)
            {
                var parameterValueChanged = radialParam?.DropDownItems?.
                        Where((x) => (x.ItemValue == (int?)radialParam?.ParameterValue)).FirstOrDefault();

                if (parameterValueChanged != null)
                {
                    foreach (var item in parameters?.Where((x) => (x.ID != radialParam?.ID)))
                    {
                        HandleParameterAction(item, parameterValueChanged);
                    }
                }
            }
        }
    }
}
