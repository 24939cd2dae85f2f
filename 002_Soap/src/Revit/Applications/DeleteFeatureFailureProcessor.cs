using Autodesk.Revit.DB;

namespace Soap.Revit.Applications
{
    /// <summary>
    /// Lets a delete go through without Revit's warning dialog: warnings are removed, errors are
    /// left for Revit to report.
    /// </summary>
    public class DeleteFeatureFailureProcessor : IFailuresPreprocessor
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
