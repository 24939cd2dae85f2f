/*
 * Bundles everything a single property-explorer run shares: the invocation and guardian contexts,
 * the document entity manager, a new relation store, the property manager, UI settings and the
 * dispatcher for the main thread. The constructor fixes the contexts, the relation store and the
 * dispatcher. UISettings and DocumentEntityManager stay null until Init runs. Dispose disposes
 * only the property manager, and only if one was assigned.
 */
using System;
using System.Windows.Threading;
using Soap.NewDocLoader.DocumentLevel;
using Soap.RevitKnowledgebase;
using Soap.Utils;

namespace Soap.NewDocLoader.Explorer
{
    public class PropertyExplorerContext : IDisposable
    {
        public InvocationContext InvocationContext { get; set; }
        public GuardianContext GuardianContext { get; set; }
        public DocumentEntityManagerBase DocumentEntityManager { get; set; }
        public ElementRelationInfoStore ElementRelationStore { get; set; }


        public GuardianPropertyManager GuardianPropertyManager { get; set; }
        public PropertyExplorerUISettings UISettings { get; set; }
        public Dispatcher MainThreadDispatcher { get; set; }

        public bool IsCounterpartContext { get; set; } = false;

        public PropertyExplorerContext(InvocationContext invocationContext, GuardianContext guardianContext,
            Dispatcher mainThreadDispatcher = null)
        {
            this.InvocationContext = invocationContext;
            this.GuardianContext = guardianContext;

            ElementRelationStore = new ElementRelationInfoStore();
            // Without a dispatcher argument, the thread that builds this context is treated as the
            // main thread.
            if (mainThreadDispatcher != null)
            {
                MainThreadDispatcher = mainThreadDispatcher;
            }
            else
            {
                MainThreadDispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        public void Init(DocumentEntityManagerBase documentEntityManager)
        {
            DocumentEntityManager = documentEntityManager;
            // The progress bar is shown only for project-wide runs; every other context starts
            // with it hidden.
            bool showProgressBar = InvocationContext.IsAllProjectPropertiesContext;
            UISettings = new PropertyExplorerUISettings(showProgressBar);
        }

        private void PerformDuplicateChecks()
        {
        }


        public void Dispose()
        {
            GuardianPropertyManager?.Dispose();
        }

    }


}
