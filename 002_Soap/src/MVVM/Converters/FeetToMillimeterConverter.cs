using System;
using System.Windows.Data;

namespace Soap.MVVM.Converters;

public class FeetToMillimeterConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Revit keeps lengths in feet internally, so 1.0 gives 304.8. A null value converts as 0.
        return Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(System.Convert.ToDouble(value), Autodesk.Revit.DB.UnitTypeId.Millimeters);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return Autodesk.Revit.DB.UnitUtils.ConvertToInternalUnits(System.Convert.ToDouble(value), Autodesk.Revit.DB.UnitTypeId.Millimeters);
    }
}
