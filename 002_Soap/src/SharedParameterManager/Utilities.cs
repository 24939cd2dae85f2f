/*
 * Copies one Revit parameter's value onto another, choosing the setter that matches the source
 * parameter's storage type, and returns whether the set succeeded.
 */
using Autodesk.Revit.DB;
using System;

namespace Soap.SharedParameterManager
{
    public class Utilities
    {

        public static bool SetValue(Parameter replace, Parameter sparameter)
        {
            bool result = false;
            if (replace.StorageType == StorageType.String)
            {
                String value = replace.AsString();
                // A null or empty string is not copied, so the target keeps its value and the
                // method returns false.
                if (!String.IsNullOrEmpty(value))
                {
                    result = sparameter.Set(value);
                }
            }
            else if (replace.StorageType == StorageType.ElementId)
            {
                ElementId elementId = replace.AsElementId();
                // A null element id is skipped, so the result stays false.
                if (elementId != null)
                {
                    result = sparameter.Set(elementId);
                }
            }
            else if (replace.StorageType == StorageType.Double)
            {
                result = sparameter.Set(replace.AsDouble());
            }
            else if (replace.StorageType == StorageType.Integer)
            {
                result = sparameter.Set(replace.AsInteger());
            }
            else
            {

                // Any other storage type is copied as its formatted display string.
                result = sparameter.SetValueString(replace.AsValueString());
            }
            return result;
        }
    }
}
