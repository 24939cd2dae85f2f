/*
 * Locks the title-related viewport parameters when the show-title drop-down is set to No, and
 * unlocks them for any other choice. Both methods are static and need no instance. The list
 * overload finds the show-title parameter, resolves its current drop-down item and passes it to
 * every other parameter.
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
    public class ViewportTypeDetail
    {
        public static void HandleParameterAction(GuardianParameter guardianParameter, object newSelectedValue)
        {
            // Requires a non-null parameter and non-blank display text. ID.Value is read without a
            // HasValue check, so a null ID throws.
            var parameterValueChanged = (newSelectedValue as IDropDownItem);

            if (guardianParameter is not null )
            {
                if (!String.IsNullOrWhiteSpace(parameterValueChanged?.DisplayValue))
                {
                    var parameterId = guardianParameter.ID.Value;

                    // Only Title, ShowExtensionLine and PreserveTitlePosition react. Any display
                    // text other than No's description unlocks them, so the handler does not wait
                    // for a specific Yes value.
                    if (parameterId == GuardianParameterFactory.Title.Key
                        || parameterId == GuardianParameterFactory.ShowExtensionLine.Key
                        || parameterId == GuardianParameterFactory.PreserveTitlePosition.Key)
                    {
                        if (Object.Equals(parameterValueChanged.DisplayValue, Enums.ViewportShowTitleOption.No.GetDescription()))
                        {
                            guardianParameter.SetIsReadOnlyParameter(true);
                        }
                        else
                        {
                            guardianParameter.SetIsReadOnlyParameter(false);
                        }
                    }

                    // Raised for every parameter passed in, including ones the branch above
                    // ignores.
                    guardianParameter.RefreshProperty(nameof(GuardianParameter.IsReadOnly));
                }
            }
        }

        public static void HandleParameterAction(IList<GuardianParameter> guardianParameters)
        {
            // Picks the first parameter whose ID equals the show-title key. If it is absent, has
            // no drop-down items or its value matches no ItemValue, no parameter is updated.
            GuardianParameter? guardianParameter = guardianParameters?.Where((x) => (x?.ID == GuardianParameterFactory.ShowTitle.Key)).FirstOrDefault();

            if (guardianParameter?.DropDownItems?.Any() == true)
            {
                var parameterValueChanged = guardianParameter?.DropDownItems?.
                        Where((x) => (x.ItemValue == (int?)guardianParameter?.ParameterValue)).FirstOrDefault();

                if (parameterValueChanged != null)
                {
                    foreach (var item in guardianParameters?.Where((x) => (x.ID != guardianParameter?.ID)))
                    {
                        HandleParameterAction(item,parameterValueChanged);
                    }
                }
            }
        }
    }
}
