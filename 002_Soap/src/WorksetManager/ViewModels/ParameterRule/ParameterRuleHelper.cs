using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Soap.WorksetManager.ViewModels.ParameterRule
{
    /// <summary>
    /// Parameter lookups for the parameter rules.
    /// </summary>
    public static class ParameterRuleHelper
    {
        /// <summary>Every parameter the element has; none for no element.</summary>
        public static IEnumerable<Parameter> GetAllParametersForElement(Element element) =>
            element?.Parameters.Cast<Parameter>().Where(x => x?.Definition != null).ToList() ?? new List<Parameter>();
    }
}
