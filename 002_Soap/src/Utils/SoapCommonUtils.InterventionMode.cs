using Soap.Mapping;

namespace Soap.Utils
{
    public static partial class SoapCommonUtils
    {
        /// <summary>Whether the mode steps in with a prompt: Guide or Prevent.</summary>
        public static bool IsInterventionModeType_GuideOrPrevent(this InterventionModeType interventionModeType)
        {
            return interventionModeType == InterventionModeType.Guide || interventionModeType == InterventionModeType.Prevent;
        }
    }
}
