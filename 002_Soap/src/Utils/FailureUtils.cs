using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System.Linq;

namespace Soap.Utils
{
    /// <summary>
    /// Keeps Revit's warnings from stopping the add-in's own batch work (family loading, scans,
    /// trial deletes): while registered, every warning the application raises is dismissed.
    /// </summary>
    public static class FailureUtils
    {
        public static void RegisterForFailureHandling(Application application)
        {
            if (application == null) return;
            application.FailuresProcessing -= OnFailuresProcessing;
            application.FailuresProcessing += OnFailuresProcessing;
        }

        public static void UnregisterForFailureHandling(Application application)
        {
            if (application == null) return;
            application.FailuresProcessing -= OnFailuresProcessing;
        }

        private static void OnFailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            e.GetFailuresAccessor()?.DeleteAllWarnings();
            e.SetProcessingResult(FailureProcessingResult.Continue);
        }
    }

    /// <summary>
    /// Used on a trial delete: warnings are dismissed so the commit goes ahead, while an error rolls
    /// the transaction back, which tells the caller the elements cannot be deleted.
    /// </summary>
    public class DeleteAndCheckFailureProcessor : IFailuresPreprocessor
    {
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            failuresAccessor.DeleteAllWarnings();
            return failuresAccessor.GetFailureMessages().Any(x => x.GetSeverity() == FailureSeverity.Error)
                ? FailureProcessingResult.ProceedWithRollBack
                : FailureProcessingResult.Continue;
        }
    }
}
