using Autodesk.Revit.DB;
using Soap.Models;

namespace Soap.NestedCondition.Evaluation
{
    public partial class ConditionEvaluationContext
    {
        /// <summary>
        /// The filter by id, name and category ids, read where the filter element is not given.
        /// </summary>
        public ViewFilterLight ViewFilterLight { get; set; }

        public static ConditionEvaluationContext PrepareFor_ViewFilterProtectionEvaluation(ParameterFilterElement viewFilter, ViewFilterLight viewFilterLight, Document document)
        {
            var context = ForElement(viewFilter, document);
            context.ViewFilter = viewFilter;
            context.ViewFilterLight = viewFilterLight;
            return context;
        }
    }
}
