using Autodesk.Revit.DB;

namespace Soap.NewDocLoader.FamilyMapper
{
    /// <summary>
    /// Failure preprocessor of the transaction that moves instances onto the merge target: the
    /// warnings the swap raises are dismissed so the merge is not interrupted; errors are left to
    /// Revit.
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
