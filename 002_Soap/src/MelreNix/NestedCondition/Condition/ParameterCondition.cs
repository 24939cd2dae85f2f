using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Models;
using Soap.Models.Enums;
using Soap.NestedCondition;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    /// <summary>
    /// Compares one parameter, picked by data type (ParameterType, a spec type id) and then by id
    /// or name, with ParameterValue as typed in the model's display units. The subclasses fill
    /// ParameterTypeAndParameterIdOptions and choose the element whose parameters are read.
    /// </summary>
    [Serializable]
    public class ParameterCondition : SingleConditionBase
    {
        private string _parameterType;
        private long _parameterId;
        private string _parameterName;
        private int _operator;
        private string _parameterValue;

        [NonSerialized] private List<GuardianParameterType> _parameterTypeAndParameterIdOptions = new List<GuardianParameterType>();
        [NonSerialized] private List<GuardianParameterType> _parameterListData = new List<GuardianParameterType>();
        [NonSerialized] private Units _revitUnit;
        [NonSerialized] private DisplayUnit _revitDisplayUnit;
        [NonSerialized] private GuardianParameter _parameter;

        public string ParameterType
        {
            get => _parameterType;
            set
            {
                if (!SetProperty(ref _parameterType, value)) return;
                RefreshParameterListData();
            }
        }

        public long ParameterId
        {
            get => _parameterId;
            set => SetProperty(ref _parameterId, value);
        }

        public string ParameterName
        {
            get => _parameterName;
            set => SetProperty(ref _parameterName, value);
        }

        /// <summary>
        /// A ComparisonOperatorType stored as its number.
        /// </summary>
        public int Operator
        {
            get => _operator;
            set => SetProperty(ref _operator, value);
        }

        public string ParameterValue
        {
            get => _parameterValue;
            set => SetProperty(ref _parameterValue, value);
        }

        /// <summary>
        /// Data types and parameters offered by the subclass.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public List<GuardianParameterType> ParameterTypeAndParameterIdOptions
        {
            get => _parameterTypeAndParameterIdOptions;
            set => SetProperty(ref _parameterTypeAndParameterIdOptions, value);
        }

        /// <summary>
        /// The parameters offered for the chosen data type.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public List<GuardianParameterType> ParameterListData
        {
            get => _parameterListData;
            set => SetProperty(ref _parameterListData, value);
        }

        [JsonIgnore]
        [ComparerIgnore]
        public Units RevitUnit
        {
            get => _revitUnit;
            set => SetProperty(ref _revitUnit, value);
        }

        [JsonIgnore]
        [ComparerIgnore]
        public DisplayUnit RevitDisplayUnit
        {
            get => _revitDisplayUnit;
            set => SetProperty(ref _revitDisplayUnit, value);
        }

        /// <summary>
        /// The typed value read as the parameter's kind of value, made by
        /// AssignGuardianParameterBasedOnRuleCondition before each evaluation.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public GuardianParameter Parameter
        {
            get => _parameter;
            set => SetProperty(ref _parameter, value);
        }

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            if (designTimeContext != null)
            {
                RevitUnit = designTimeContext.RevitUnit;
                RevitDisplayUnit = designTimeContext.RevitDisplayUnit;
            }

            RefreshParameterListData();

            base.LoadCondition(designTimeContext);
        }

        [ComparerIgnore]
        public override bool ValidateCondition()
        {
            if (ParameterId == 0 && string.IsNullOrEmpty(ParameterName))
            {
                return false;
            }

            var operatorType = (ComparisonOperatorType)Operator;
            return operatorType == ComparisonOperatorType.Parameter_HasValue
                   || operatorType == ComparisonOperatorType.Parameter_HasNoValue
                   || !string.IsNullOrEmpty(ParameterValue);
        }

        /// <summary>
        /// Reads ParameterValue by the chosen data type: yes/no (1, true or yes), a whole number,
        /// text, or a measured value converted from the model's display units to Revit's own.
        /// </summary>
        public void AssignGuardianParameterBasedOnRuleCondition()
        {
            var storageType = GetStorageType(ParameterType);
            var parameter = new GuardianParameter
            {
                ID = ParameterId,
                Name = ParameterName,
                SpecTypeIdString = ParameterType,
                RevitDisplayUnit = (int)RevitDisplayUnit,
                ParameterStorageType = (int)storageType,
                ValueAsString = ParameterValue
            };

            switch (storageType)
            {
                case ParameterStorageType.Boolean:
                    if (!string.IsNullOrWhiteSpace(ParameterValue))
                    {
                        var text = ParameterValue.Trim();
                        parameter.SetParameter(text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase));
                    }
                    break;
                case ParameterStorageType.Integer:
                    if (long.TryParse(ParameterValue, out var longValue))
                    {
                        parameter.LongValue = longValue;
                    }
                    break;
                case ParameterStorageType.Double:
                    if (RevitUnit != null && !string.IsNullOrWhiteSpace(ParameterValue)
                        && UnitFormatUtils.TryParse(RevitUnit, new ForgeTypeId(ParameterType), ParameterValue, out double doubleValue))
                    {
                        parameter.DoubleValue = doubleValue;
                    }
                    break;
            }

            Parameter = parameter;
        }

        private void RefreshParameterListData()
        {
            ParameterListData = ParameterTypeAndParameterIdOptions?.Where(x => x.Id.HasValue && x.SpecTypeId == ParameterType).ToList() ?? new List<GuardianParameterType>();
        }

        private static ParameterStorageType GetStorageType(string specTypeId)
        {
            if (specTypeId == SpecTypeId.Boolean.YesNo.TypeId) return ParameterStorageType.Boolean;
            if (specTypeId == SpecTypeId.Int.Integer.TypeId) return ParameterStorageType.Integer;
            if (string.IsNullOrEmpty(specTypeId) || specTypeId == SpecTypeId.String.Text.TypeId) return ParameterStorageType.String;
            return ParameterStorageType.Double;
        }
    }
}
