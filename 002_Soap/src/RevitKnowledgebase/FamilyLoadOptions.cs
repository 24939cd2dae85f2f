using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Reloads a changed family over the one in the target document: the family is always
    /// loaded and its parameter values replace those in the document, and a shared nested family
    /// comes from the family being loaded.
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
