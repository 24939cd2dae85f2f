/*
 * Spot elevation type with no members of its own, so all its parameter locking comes from
 * SpotDimensionTypeBase.
 */
using System;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping.ClientModel.Factory;
using Soap.MVVM;
using System.Windows;

namespace Soap.Models
{
    [Serializable]
    public class SpotElevationTypeDetail : SpotDimensionTypeBase
    {
    }
}
