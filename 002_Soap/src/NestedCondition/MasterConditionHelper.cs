/*
 * An internal class with no fields or methods, only an empty constructor.
 */
using MelreNix.Model.NestedCondition.Condition;

namespace Soap.NestedCondition
{
    internal class MasterConditionHelper
    {
        public MasterConditionHelper()
        {
        }
    }
}
