using Autodesk.Revit.DB;

namespace Soap.NewDocLoader.DocumentLevel
{
    /// <summary>
    /// Options for loading an edited family back into its owner document: the loaded version
    /// replaces the one in the document, parameter values included, and a shared nested family
    /// comes from the loaded family.
    /// </summary>
    public class FamilyLoadOptions : IFamilyLoadOptions
    {
        public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
        {
            overwriteParameterValues = true;
            return true;
        }

        public bool OnSharedFamilyFound(Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
        {
            source = FamilySource.Family;
            overwriteParameterValues = true;
            return true;
        }
    }
}
