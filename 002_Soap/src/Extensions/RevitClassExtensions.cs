/*
 * Thin extension wrappers over Revit application, document and external-event objects.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Utils;

namespace Soap.Extensions
{
    static class RevitClassExtensions
    {
        public static UIDocument ActiveUIDocument_safe(this UIApplication application)
        {
            return RevitUtils.GetActiveUIDocument(application);
        }

        public static string PathName_normalized(this Document document) {
            var pathName = document.PathName;
            // A null or empty path skips the drive replacement and is returned unchanged.
            if (!string.IsNullOrEmpty(pathName)) pathName = SoapCommonUtils.ReplaceMappedDriveWithOriginal(pathName);
            
            return pathName;
        }

        public static void CheckAndRaise(this ExternalEvent externalEvent) {
            // Raising is skipped while a request is still pending, so repeated calls leave at most
            // one queued.
            if (!externalEvent.IsPending) externalEvent.Raise();
        }
    }
}
