/*
 * Declares an empty helper class with only a parameterless constructor.
 */
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;

namespace Soap.NewDocLoader.FamilyMapper
{
    public class FamilyMapperHelper
    {
        public FamilyMapperHelper() 
        { 
        }
    }
}
