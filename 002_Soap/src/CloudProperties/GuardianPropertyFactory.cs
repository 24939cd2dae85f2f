/*
 * Prepares cloud properties after they are created or loaded by switching on each property's
 * PropertyType value. System family properties get a detail object for their GuardianPropertyKind
 * created when missing, and then their parameter collection is rebuilt through
 * InitializeParameterFactory inside a dispatcher call. View filter and line style properties go to
 * their adapters, and fill patterns go to FillPatternHelper. The three public overloads differ in
 * which types they handle and in whether a Revit object is passed. The batch overload always
 * passes null for the Revit object.
 */
using Autodesk.Revit.DB;
using FastCloner.Code;
using Soap.CloudProperties.DynamicParameters;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Holds no fields and every member is static, so calls share no state apart from the objects
    /// passed in.
    /// </summary>
    public class GuardianPropertyFactory
    {

        /// <summary>
        /// Acts only on SystemFamily properties and ignores every other type. With the default null
        /// elementType, InitializeSystemFamilyProperties also calls
        /// GuardianParameterAdapator.EnsureDataInitialize after rebuilding the parameters.
        /// </summary>
        public static void InitializePropertyType(CloudProperty cloudProperty, object documentEntityManager, ElementType elementType = null)
        {

            if (cloudProperty.PropertyType.Value == (int)MelreNix.Model.PropertyType.SystemFamily)
            {
                InitializeSystemFamilyProperties(cloudProperty, elementType, documentEntityManager);

            }

        }


        /// <summary>
        /// Handles ViewFilter, FillPattern and LineStyle. SystemFamily and any other type pass
        /// through the switch with no effect.
        /// </summary>
        public static void InitializePropertyType(CloudProperty cloudProperty,  object documentEntityManager, object revitObject)
        {
            switch ((MelreNix.Model.PropertyType)cloudProperty.PropertyType.Value)
            {
                case MelreNix.Model.PropertyType.ViewFilter:
                    // The as cast means a revitObject of another type reaches the adapter as null
                    // instead of throwing.
                    ViewFiltersAdapter.InitializeViewFilterPropertyAssociations(cloudProperty, revitObject as ParameterFilterElement, documentEntityManager);
                    break;
                case MelreNix.Model.PropertyType.FillPattern:
                    // Fill patterns need only the property itself, so neither
                    // documentEntityManager nor revitObject is passed on.
                    FillPatternHelper.InitializeFillPattern(cloudProperty);
                    break;
                case MelreNix.Model.PropertyType.LineStyle:
                    LineStylesAdapter.InitializeLineStylePropertyAssociations(cloudProperty, revitObject as Category, documentEntityManager);
                    break;
            }


        }


        /// <summary>
        /// Handles SystemFamily, LineStyle and ViewFilter for each item. FillPattern properties are
        /// skipped here, unlike in the single-object overload.
        /// </summary>
        public static void InitializePropertyType(IEnumerable<CloudProperty> cloudProperties, object documentEntityManager)
        {
            foreach (CloudProperty cloudProperty in cloudProperties)
            {
                switch ((MelreNix.Model.PropertyType)cloudProperty.PropertyType.Value)
                {
                    case MelreNix.Model.PropertyType.SystemFamily:
                        // Passing a null elementType means each system family property also goes
                        // through EnsureDataInitialize.
                        InitializeSystemFamilyProperties(cloudProperty, null, documentEntityManager);
                        break;
                    case MelreNix.Model.PropertyType.LineStyle:
                        LineStylesAdapter.InitializeLineStylePropertyAssociations(cloudProperty, null, documentEntityManager);
                        break;
                    case MelreNix.Model.PropertyType.ViewFilter:
                        ViewFiltersAdapter.InitializeViewFilterPropertyAssociations(cloudProperty, null, documentEntityManager);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns without doing anything when SystemFamilyTypeDetails is null or its kind is None.
        /// An existing detail object is kept, so values already on it are not replaced by a blank
        /// one. Kinds not listed in the switch get no detail object but still reach the parameter
        /// step below.
        /// </summary>
        private static void InitializeSystemFamilyProperties(CloudProperty cloudProperty, ElementType elementType, object documentEntityManager)
        {


            var typedtails = cloudProperty?.SystemFamilyTypeDetails;
            if (typedtails != null && typedtails.GuardianPropertyKind != GuardianPropertyKinds.None)
            {
                var kind = typedtails.GuardianPropertyKind;

                switch (kind)
                {
                    case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                        if (typedtails.ArrowheadType == null)
                        {
                            typedtails.ArrowheadType = new ArrowheadPropertyTypeDetails();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular:
                        if (typedtails.AngularDimensionType == null)
                        {
                            typedtails.AngularDimensionType = new AngularDimensionTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter:
                        if (typedtails.DiameterDimensionType == null)
                        {
                            typedtails.DiameterDimensionType = new DiameterDimensionTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                        if (typedtails.LinearDimensionType == null)
                        {
                            typedtails.LinearDimensionType = new LinearDimensionTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial:
                        if (typedtails.RadialDimensionType == null)
                        {
                            typedtails.RadialDimensionType = new RadialDimensionTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates:
                        if (typedtails.SpotCoordinatesType == null)
                        {
                            typedtails.SpotCoordinatesType = new SpotCoordinatesTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations:
                        if (typedtails.SpotElevationsType == null)
                        {
                            typedtails.SpotElevationsType = new SpotElevationTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes:
                        if (typedtails.SpotSlopesType == null)
                        {
                            typedtails.SpotSlopesType = new SpotSlopesTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_Grid:
                        if (typedtails.GridTypeDetail == null)
                        {
                            typedtails.GridTypeDetail = new GridTypeDetail();
                        }
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_Level:
                        if (typedtails.LevelTypeDetail == null)
                        {
                            typedtails.LevelTypeDetail = new LevelTypeDetail();
                        }
                        break;
                }


                // CurrentDispatcher is the calling thread's dispatcher, so Invoke runs the
                // delegate synchronously on this thread. The parameters are therefore set before
                // the method returns.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    var parameterCollection = cloudProperty.ParameterCollection;
                    var propertyName = cloudProperty.PropertyBasicInfo.PropertyName;

                    // The factory receives the kind, the property name and the property GUID
                    // packed into one tuple.
                    var valueToInitialize = new Tuple<GuardianPropertyKinds, string, string>(kind,propertyName, cloudProperty?.CloudPropertyGuid);
                    // The result is kept in a local variable and is only written back to the
                    // property if it has items.
                    parameterCollection = InitializeParameterFactory.InitializeGuardianParameter(valueToInitialize, cloudProperty, elementType, documentEntityManager);

                    // A null or empty result leaves the existing ParameterCollection in place, so
                    // a factory that finds nothing does not wipe parameters that are already
                    // there.
                    if (parameterCollection != null && parameterCollection.Any())
                    {
                        cloudProperty.ParameterCollection = parameterCollection;
                    }

                    // This runs after the assignment above, so EnsureDataInitialize works on the
                    // rebuilt collection whenever the factory returned one.
                    if (elementType == null)
                    {
                        //if it is not loading from revit database
                        GuardianParameterAdapator.EnsureDataInitialize(cloudProperty);

                    }

                });



            }
        }
    }
}
