/*
 * Builds a PropertyProcessingContext that carries the invocation context, Guardian context,
 * document entity manager, element relation store and property manager. One overload takes these
 * five from an explorer context and forwards them to the other, which assigns them as given.
 */
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.RevitKnowledgebase;

namespace Soap.NewDocLoader.Processor
{
    public static class PropertyProcessingContextFactory
    {

        //..........Factory Methods........................


        public static PropertyProcessingContext Create(PropertyExplorerContext context)
        {
            // The explorer context must be non-null. It is not kept; only its five members are
            // passed on.
            return Create(context.InvocationContext, context.GuardianContext, context.DocumentEntityManager, context.ElementRelationStore, context.GuardianPropertyManager);
        }

        public static PropertyProcessingContext Create(
            InvocationContext invocationContext,
            GuardianContext guardianContext,
            DocumentEntityManagerBase documentEntityManager,
            ElementRelationInfoStore elementRelationStore,
            GuardianPropertyManager guardianPropertyManager)
        {
            // No argument is checked for null here.
            return new PropertyProcessingContext
                {
                    InvocationContext = invocationContext,
                    GuardianContext = guardianContext,
                    ElementRelationStore = elementRelationStore,
                    DocumentEntityManager = documentEntityManager,
                    GuardianPropertyManager = guardianPropertyManager
                };
        }
    }
}
