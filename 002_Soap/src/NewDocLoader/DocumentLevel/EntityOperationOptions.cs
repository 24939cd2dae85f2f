/*
 * Builds options from an invocation context. Auto-apply mapping is turned off for a sync property
 * type in a sync context, and on otherwise.
 */
using Soap.NewDocLoader.Explorer;

namespace Soap.NewDocLoader.DocumentLevel
{
    public class EntityOperationOptions
    {
        /// <summary>
        /// The private constructor means options can only be made through Create.
        /// </summary>
        private EntityOperationOptions() { }

        public bool IsAutoApplyMappingOn { get; set; }

        public static EntityOperationOptions Create(InvocationContext invocationContext)
        {
            if (invocationContext.IsSyncPropertyTypeForSyncContext)
            {
                return new EntityOperationOptions()
                {
                    IsAutoApplyMappingOn = false
                };
            }
            else
            {
                return new EntityOperationOptions()
                {
                    IsAutoApplyMappingOn = true
                };
            }
        }
    }
}
