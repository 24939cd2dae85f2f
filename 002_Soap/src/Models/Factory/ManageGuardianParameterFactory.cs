using Soap.ClientModel.SystemFamilyKinds;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models.Factory
{
    /// <summary>
    /// Applies a new value chosen for one parameter of a system family type to the parameters that
    /// depend on it: their read-only state and visibility follow the rules of the type's kind.
    /// </summary>
    public static class ManageGuardianParameterFactory
    {
        /// <summary>
        /// cloneProperty holds the parameters being edited; the original property's parameters are
        /// what the edits are compared against to mark them dirty.
        /// </summary>
        public static void ManageSystemFamilyParameters(CloudProperty cloneProperty, CloudProperty originalProperty, GuardianParameter parameter, object newSelectedValue)
        {
            var parameters = cloneProperty?.ParameterCollection;
            if (parameter?.ID == null || parameters == null)
                return;

            var parameterId = parameter.ID.Value;
            var originalParameters = originalProperty?.ParameterCollection;
            var details = cloneProperty.SystemFamilyTypeDetails;
            var kind = details?.GuardianPropertyKind ?? (GuardianPropertyKinds)parameter.PropertyKind.GetValueOrDefault();
            var dependents = parameters.Where(x => x != null && x.ID != parameter.ID).ToList();

            switch (kind)
            {
                case GuardianPropertyKinds.SystemFamilyType_Grid:
                    if (parameterId == GuardianParameterFactory.CenterSegment.Key)
                        GridTypeDetail.ShowHideParameterBasedOnSelection(newSelectedValue, parameters, originalParameters);
                    break;
                case GuardianPropertyKinds.SystemFamilyType_Viewport:
                    if (parameterId == GuardianParameterFactory.ShowTitle.Key)
                        dependents.ForEach(x => ViewportTypeDetail.HandleParameterAction(x, newSelectedValue));
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular:
                    if (parameterId == GuardianParameterFactory.WitnessLineControl.Key || parameterId == GuardianParameterFactory.InteriorTickMarkDisplay.Key)
                        dependents.ForEach(x => details?.AngularDimensionType?.HandleParameterAction(x, newSelectedValue));
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter:
                    if (parameterId == GuardianParameterFactory.DiameterSymbolLocation.Key)
                        dependents.ForEach(x => details?.DiameterDimensionType?.HandleParameterAction(x, newSelectedValue));
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial:
                    if (parameterId == GuardianParameterFactory.RadialSymbolLocation.Key)
                        dependents.ForEach(x => details?.RadialDimensionType?.HandleParameterAction(x, newSelectedValue));
                    break;
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                    if (parameterId == GuardianParameterFactory.DimensionString.Key || parameterId == GuardianParameterFactory.WitnessLineControl.Key || parameterId == GuardianParameterFactory.InteriorTickMarkDisplay.Key)
                        dependents.ForEach(x => details?.LinearDimensionType?.HandleParameterAction(x, newSelectedValue));
                    // The dimension string decides which leader and equality parameters show.
                    if (parameterId == GuardianParameterFactory.DimensionString.Key)
                        dependents.ForEach(x => SystemFamilyOperations.ShowHideLinearDimensionParameters(x, newSelectedValue, originalParameters, parameters));
                    break;
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates:
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations:
                    SpotDimensionTypeBase spotType = kind == GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates ? details?.SpotCoordinatesType : details?.SpotElevationsType;
                    if (parameterId == GuardianParameterFactory.SpotTextLocation.Key)
                        dependents.ForEach(x => spotType?.HandleParameterAction(x, newSelectedValue));
                    break;
            }

            // The leader type decides whether shoulder length and text location show on every
            // dimension type.
            if (parameterId == GuardianParameterFactory.LeaderType.Key)
            {
                DimensionTypeBase.ShowHideCommonParameterBasedOnSelection(newSelectedValue as DropDownItem, parameters, parameterId);
                dependents.ForEach(x => SystemFamilyOperations.ShowHideCommonDimensionParameters(x, newSelectedValue, originalParameters, parameters));
            }
        }
    }
}
