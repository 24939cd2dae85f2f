/*
 * Holds read-only names taken from the project's resource strings: three names for built-in system
 * families and one name for a cleanup transaction group.
 */
namespace Soap.LoadIntersepter.InterseptedElements
{
    public class InterceptedTransactionConfiguration
    {
        public static readonly string FamilyName_ImportSymbol = Properties.Resources.Revit_SystemFamily_ImportSymbol;
        public static readonly string FamilyName_FilledRegion = Properties.Resources.Revit_SystemFamily_FilledRegion;
        public static readonly string FamilyName_Viewport = Properties.Resources.Revit_SystemFamily_Viewport;

        public static readonly string Soap_TransactionName_CleanupTranGroup = Properties.Resources.Guardian_TransactionGroup_Cleanup;
    }
}
