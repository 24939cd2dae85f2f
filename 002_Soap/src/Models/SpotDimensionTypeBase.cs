/*
 * Shares the locking rules used by spot dimension types, driven by the spot text location choice.
 * GetControllingParameters ties prefix, suffix and symbol parameters to the InlineWithLeader
 * location. The single-parameter handler locks the two text offsets and the symbol when the text
 * is inline with the leader, and unlocks them for above or below. The list overload takes the
 * controller's ID from the caller, reads that controller's current item and passes it to every
 * other parameter.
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
    public class SpotDimensionTypeBase : NotifyPropertyBase
    {
        long TextOffsetFromLeader => GuardianParameterFactory.TextOffsetFromLeader.Key;
        long TextOffsetFromSymbol => GuardianParameterFactory.TextOffsetFromSymbol.Key;
        long Symbol => GuardianParameterFactory.SpotSymbol.Key;

        public static IEnumerable<KeyValuePair<long, int>?> GetControllingParameters(
            GuardianParameter guardianParameter)
        {
            var _return = new List<KeyValuePair<long, int>?>();

            switch (guardianParameter.ID)
            {
                // All three IDs map to the same single pair. Any other ID gives an empty list.
                case (long)Enums.SpotParameter.PrefixFromFamily:
                case (long)Enums.SpotParameter.SuffixFromFamily:
                case (long)Enums.SpotParameter.SpotSymbol:
                    _return.Add(new KeyValuePair<long, int>(
                        GuardianParameterFactory.SpotTextLocation.Key,
                        (int)Enums.SpotTextLocationType.InlineWithLeader));
                    break;
            }

            return _return;
        }

        public void HandleParameterAction(GuardianParameter parameter, object newSelectedValue)
        {

            // Requires a non-null parameter and non-blank display text. ID.Value is read without a
            // HasValue check, so a null ID throws.
            var parameterValueChanged = (newSelectedValue as IDropDownItem);

            if (parameter is not null)
            {
                if (!String.IsNullOrWhiteSpace(parameterValueChanged?.DisplayValue))
                {
                    var parameterId = parameter.ID.Value;

                    // Inline locks TextOffsetFromLeader, TextOffsetFromSymbol and Symbol. Above or
                    // below unlocks the same three, and any other text leaves them unchanged.
                    if (Object.Equals(parameterValueChanged.DisplayValue, Enums.SpotTextLocationType.InlineWithLeader.GetDescription()))
                    {
                        if (parameterId == TextOffsetFromLeader || parameterId == TextOffsetFromSymbol || parameterId == Symbol)
                            parameter.SetIsReadOnlyParameter(true);
                    }
                    else if (Object.Equals(parameterValueChanged.DisplayValue, Enums.SpotTextLocationType.AboveLeader.GetDescription()) ||
                        Object.Equals(parameterValueChanged.DisplayValue, Enums.SpotTextLocationType.BelowLeader.GetDescription()))
                    {
                        if (parameterId == TextOffsetFromLeader || parameterId == TextOffsetFromSymbol || parameterId == Symbol)
                            parameter.SetIsReadOnlyParameter(false);
                    }

                    parameter.RefreshProperty(nameof(GuardianParameter.IsReadOnly));
                }
            }
        }

        /// <summary>
        /// Unlike the other detail types, this overload does not hard-code the controller. The
        /// caller passes its ID, and a missing parameter or a value that matches no drop-down item
        /// makes the call do nothing.
        /// </summary>
        public void HandleParameterAction(IList<GuardianParameter> parameters, long parameterId)
        {
            GuardianParameter? coordinateParam = parameters?.Where((x) => (x?.ID == parameterId)).FirstOrDefault();

            if (coordinateParam?.DropDownItems?.Any() == true)
            {
                var parameterValueChanged = coordinateParam?.DropDownItems?.
                        Where((x) => (x.ItemValue == (int?)coordinateParam?.ParameterValue)).FirstOrDefault();

                if (parameterValueChanged != null)
                {
                    foreach (var item in parameters?.Where((x) => (x.ID != coordinateParam?.ID)))
                    {
                        HandleParameterAction(item, parameterValueChanged);
                    }
                }
            }
        }
    }
}
