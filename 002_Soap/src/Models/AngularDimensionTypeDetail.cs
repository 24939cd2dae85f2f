/*
 * Keeps some dimension parameters read-only or editable depending on what is picked in two
 * controlling drop-down parameters, the witness line control and the interior tick mark display.
 * The list overload finds each controlling parameter in a collection, resolves its selected
 * drop-down item from its current value, and passes that item to the single-parameter overload for
 * every other parameter. The single-parameter overload compares the item's display text with enum
 * descriptions and flips the read-only flag only on the parameter IDs that text governs.
 * GetControllingParameters is a static lookup from a parameter's ID to the controlling parameter
 * key and an int paired with it.
 */
using System;
using Soap.Extensions;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models.Enums;
using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    [Serializable]
    public class AngularDimensionTypeDetail : NotifyPropertyBase
    {
        /// <summary>
        /// These keys are read from GuardianParameterFactory on each access rather than stored, so
        /// the comparisons below always use the factory's current keys.
        /// </summary>
        private long WitnessLineLength => GuardianParameterFactory.WitnessLineLength.Key;
        private long WitnessLineGaptoElement => GuardianParameterFactory.WitnessLineGaptoElement.Key;
        private long FlippedDimensionLineExtension => GuardianParameterFactory.FlippedDimensionLineExtension.Key;
        private long InteriorTickMark => GuardianParameterFactory.InteriorTickMark.Key;
        /// <summary>
        /// Returns an empty list for any ID not listed and otherwise a single pair; no null entry
        /// is ever added despite the nullable element type. The argument must be non-null because
        /// its ID is read directly.
        /// </summary>
        public static IEnumerable<KeyValuePair<long, int>?> GetControllingParameters(GuardianParameter guardianParameter)
        {
            List<KeyValuePair<long, int>?> controllingParameters = new List<KeyValuePair<long, int>?>();
            switch (guardianParameter.ID)
            {
                // Both IDs fall through to the same entry, so each gets the interior tick mark
                // display key paired with 1.
                case -1006465L:
                case -1006464L:
                    controllingParameters.Add(new KeyValuePair<long, int>(GuardianParameterFactory.InteriorTickMarkDisplay.Key, 1));
                    break;
                // These two IDs share the witness line control key but are paired with different
                // ints, 1 here and 0 below.
                case -1006433L:
                    controllingParameters.Add(new KeyValuePair<long, int>(GuardianParameterFactory.WitnessLineControl.Key, 1));
                    break;
                case -1006405L:
                    controllingParameters.Add(new KeyValuePair<long, int>(GuardianParameterFactory.WitnessLineControl.Key, 0));
                    break;
            }
            return controllingParameters;
        }
        /// <summary>
        /// Anything that is not an IDropDownItem becomes null through the as cast and returns
        /// early, as does a blank display value.
        /// </summary>
        public void HandleParameterAction(GuardianParameter parameter, object newSelectedValue)
        {
            var item = newSelectedValue as IDropDownItem;
            if (parameter is null || string.IsNullOrWhiteSpace(item?.DisplayValue)) return;

            // Case guards match the display text against each enum's description text, so the
            // order of cases matters only if two descriptions were equal; text matching no case
            // changes no flag.
            switch (item.DisplayValue)
            {
                // Gap to element locks the witness line length and unlocks the gap value; fixed to
                // dimension line below does the reverse, so exactly one of the two stays editable.
                case var value when WitnessLineControlType.GapToElement.GetDescription().Equals(value):
                    {
                        if (parameter?.ID == WitnessLineLength)
                        {
                            parameter.SetIsReadOnlyParameter(true);
                        }
                        else if (parameter?.ID == WitnessLineGaptoElement)
                        {
                            parameter.SetIsReadOnlyParameter(false);
                        }
                    }
                    break;
                case var value when WitnessLineControlType.FixedToDimensionLine.GetDescription().Equals(value):
                    {
                        if (parameter?.ID == WitnessLineLength)
                        {
                            parameter.SetIsReadOnlyParameter(false);
                        }
                        else if (parameter?.ID == WitnessLineGaptoElement)
                        {
                            parameter.SetIsReadOnlyParameter(true);
                        }
                    }
                    break;
                // Dynamic locks both the flipped extension and the interior tick mark parameters,
                // and always show unlocks them; other parameters are left untouched.
                case var value when InteriorTickMarkDisplayType.Dynamic.GetDescription().Equals(value):
                    {
                        if (parameter?.ID == FlippedDimensionLineExtension ||
                            parameter?.ID == InteriorTickMark)
                        {
                            parameter.SetIsReadOnlyParameter(true);
                        }
                    }
                    break;
                case var value when InteriorTickMarkDisplayType.AlwaysShow.GetDescription().Equals(value):
                    {
                        if (parameter?.ID == FlippedDimensionLineExtension ||
                            parameter?.ID == InteriorTickMark)
                        {
                            parameter.SetIsReadOnlyParameter(false);
                        }
                    }
                    break;
            }
            // Runs for every non-null parameter that passed the guard, even when no case matched,
            // so bindings re-read IsReadOnly either way.
            parameter.RefreshProperty(nameof(GuardianParameter.IsReadOnly));
        }
        /// <summary>
        /// Witness line control is handled before interior tick mark display. A null list, a
        /// missing controller, a controller without drop-down items, or a value matching no item's
        /// ItemValue all skip that controller.
        /// </summary>
        public void HandleParameterAction(IList<GuardianParameter> parameters)
        {
            foreach (var idItem in new List<long>() { GuardianParameterFactory.WitnessLineControl.Key, GuardianParameterFactory.InteriorTickMarkDisplay.Key })
            {
                var guardianParam = parameters?.Where(x=> x != null && x.ID == idItem)?.FirstOrDefault();
                if (guardianParam?.DropDownItems?.Any() == true)
                {
                    // ParameterValue is cast to int? and compared with ItemValue; for example a
                    // value of 1 selects the item whose ItemValue is 1.
                    var selectedItem = guardianParam?.DropDownItems?.Where(x => x.ItemValue == (int?)guardianParam?.ParameterValue)?.FirstOrDefault();
                    if (selectedItem != null)
                    {
                        // The controller itself is skipped; every other parameter gets the call,
                        // and only those with matching IDs actually change.
                        foreach (var item in parameters.Where(x => x.ID != guardianParam.ID))
                        {
                            HandleParameterAction(item, selectedItem);
                        }
                    }
                }
            }
        }
    }
}
