/*
 * Spot slope type that derives from NotifyPropertyBase instead of the spot base, so it has no
 * parameter-locking behaviour of its own.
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
    public class SpotSlopesTypeDetail : NotifyPropertyBase
    {
    }
}
