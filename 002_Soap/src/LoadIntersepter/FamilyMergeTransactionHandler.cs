using Autodesk.Revit.DB;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// Lets the transaction that moves instances onto the merge target go through its warnings
    /// silently; errors still reach Revit.
    /// </summary>
    public class FamilyMergeTransactionHandler : IFailuresPreprocessor
    {
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            foreach (var failure in failuresAccessor.GetFailureMessages())
            {
                if (failure.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(failure);
                }
            }

            return FailureProcessingResult.Continue;
        }
    }
}
