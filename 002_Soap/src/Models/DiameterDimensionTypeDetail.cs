using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Extensions;
using Soap.Mapping.ClientModel.Factory;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Model for a diameter dimension type; like the radial type, the symbol location setting
    /// controls whether the symbol text is editable.
    /// </summary>
    [Serializable]
    public class DiameterDimensionTypeDetail : NotifyPropertyBase
    {
        long DiameterSymbolText => GuardianParameterFactory.DiameterSymbolText.Key;

        /// <summary>
        /// No diameter parameter is locked by another one, so the list is always empty.
        /// </summary>
        public static IEnumerable<KeyValuePair<long, int>?> GetControllingParameters(GuardianParameter guardianParameter)
        {
            return new List<KeyValuePair<long, int>?>();
        }

        public void HandleParameterAction(GuardianParameter parameter, object newSelectedValue)
        {
            var parameterValueChanged = newSelectedValue as IDropDownItem;
            if (parameter?.ID == null || string.IsNullOrWhiteSpace(parameterValueChanged?.DisplayValue))
                return;
            var controllingText = parameterValueChanged.DisplayValue;
            // None locks the symbol text; before or after value unlocks it.
            if (parameter.ID.Value == DiameterSymbolText)
            {
                if (Equals(controllingText, Enums.SymbolLocation.None.GetDescription()))
                    parameter.SetIsReadOnlyParameter(true);
                else if (Equals(controllingText, Enums.SymbolLocation.AfterValue.GetDescription()) ||
                         Equals(controllingText, Enums.SymbolLocation.BeforeValue.GetDescription()))
                    parameter.SetIsReadOnlyParameter(false);
            }
            parameter.RefreshProperty(nameof(GuardianParameter.IsReadOnly));
            parameter.RefreshProperty(nameof(GuardianParameter.ControlVisible));
        }

        public void HandleParameterAction(IList<GuardianParameter> parameters)
        {
            var locationParam = parameters?.FirstOrDefault(x => x?.ID == GuardianParameterFactory.DiameterSymbolLocation.Key);
            var selectedValue = locationParam?.DropDownItems?.FirstOrDefault(x => x.ItemValue == (int?)locationParam.ParameterValue);
            if (selectedValue == null)
                return;
            foreach (var item in parameters.Where(x => x.ID != locationParam.ID))
                HandleParameterAction(item, selectedValue);
        }
    }
}
