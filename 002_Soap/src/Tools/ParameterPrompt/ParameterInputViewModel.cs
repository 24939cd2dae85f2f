using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.Utils;
using static Soap.Revit.Updaters.ParameterPromptsUpdater;

namespace Soap.Tools.ParameterPrompt
{
    /// <summary>
    /// The parameter input view's model: the prompted settings with their new instances, and the
    /// command that writes the entered values to those instances.
    /// </summary>
    public class ParameterInputViewModel : ViewModelBase
    {
        public ParameterInputViewModel(Document document, List<ParameterSettingAndInstances> parameterSettingsAndElementList)
        {
            Document = document;
            ParameterSettingsAndElementList = parameterSettingsAndElementList ?? new List<ParameterSettingAndInstances>();
            SetParameterValuesCommand = new ActionRelayCommand(SetParameterValues, () => Document?.IsValidObject == true && ParameterSettingsAndElementList.Any());
        }

        public Document Document { get; }

        public List<ParameterSettingAndInstances> ParameterSettingsAndElementList { get; }

        public ICommand SetParameterValuesCommand { get; }

        /// <summary>
        /// Settings of one parameter share one entered value, so they are grouped by parameter id
        /// and name before the values are written in one transaction.
        /// </summary>
        private void SetParameterValues()
        {
            // A number is typed as text: it is read into the parameter's value in its units, as its validation reads it.
            foreach (var parameter in ParameterSettingsAndElementList.Select(x => x.GuardianParameter).Where(x => x?.GuardianList == null
                && (x.ParameterStorageTypeEnum == Models.Enums.ParameterStorageType.Double || x.ParameterStorageTypeEnum == Models.Enums.ParameterStorageType.Integer)))
                parameter.ConvertUnitFromString();
            // A Yes/No check box is written as 1 or 0, the value its control type reads.
            foreach (var parameter in ParameterSettingsAndElementList.Select(x => x.GuardianParameter).Where(x => x?.ControlTypeEnum == Models.Enums.ParameterControlType.CustomCheckBox))
                parameter.LongValue = parameter.BooleanValue == true ? 1 : 0;
            var idWiseSettingAndInstances = ParameterSettingsAndElementList
                .GroupBy(x => x.ParamSettings?.ParameterId + "_" + x.ParamSettings?.ParameterName)
                .Select(x => new ParameterIdWiseSettingAndInstance(x.Key, x.ToList()))
                .ToList();
            ParameterPromptHelper.SetInstanceParameters_withTransaction(Document, idWiseSettingAndInstances);
            AttemptCloseAssociatedWindow(true);
        }
    }
}
