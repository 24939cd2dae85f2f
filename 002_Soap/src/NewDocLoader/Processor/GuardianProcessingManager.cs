/*
 * An abstract base for processors that work through a list of wrapped property items. It sends
 * progress to an optional helper and change-record updates to the document entity manager taken
 * from the shared processing context. EntitiesWrappersToProcess starts as null, so it must be
 * assigned before any pending-item query or SetPropertyItemsAsDone runs. Subclasses supply the
 * cleanup entry point.
 */
using Soap.GuardianPropertyContract;
using Soap.ProgressDialogs;
using Soap.RevitKnowledgebase;
using MelreNix.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Soap.NewDocLoader.Processor
{
    public abstract class GuardianProcessingManager
    {
        public PropertyProcessingContext ProcessingContext { get; set; }

        /// <summary>
        /// Read from ProcessingContext on every access, so assigning a new context changes what
        /// this returns.
        /// </summary>
        protected Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase DocumentEntityManager => ProcessingContext.DocumentEntityManager;

        protected ElementRelationInfoStore ElementRelationStore => ProcessingContext.ElementRelationStore;

        /// <summary>
        /// True when the invocation is either an incoming or a duplicate-detection context. Derived
        /// classes may override this.
        /// </summary>
        public virtual bool InScopeOnly => ProcessingContext.InvocationContext.IsIncomingContext || ProcessingContext.InvocationContext.IsDuplicateDetectionContext;

        /// <summary>
        /// May stay null, in which case every SetProgress call does nothing.
        /// </summary>
        public ProgressViewHelper ProgressHelper { get; protected set; }

        /// <summary>
        /// Enumerating this while it is null throws ArgumentNullException from LINQ.
        /// </summary>
        public List<ProcessingItemWrapper> EntitiesWrappersToProcess { get; set; } = null;

        protected GuardianProcessingManager(PropertyProcessingContext context)
        {
            this.ProcessingContext = context;
        }

        /// <summary>
        /// Both shorter overloads route through this method, so an override here changes them too.
        /// </summary>
        public virtual void SetProgress(string mainCaptionOrNull, string progress1CaptionOrNull, int? value, int? maxValue, string progress2CaptionOrNull = null, int? progress2value = null, int? progress2maxValue = null)
        {
            ProgressHelper?.SetProgress(mainCaptionOrNull, progress1CaptionOrNull, value, maxValue, progress2CaptionOrNull, progress2value, progress2maxValue);
        }

        /// <summary>
        /// Moves the main bar to completeSteps of 100.
        /// </summary>
        public void SetProgress(string mainCaptionOrNull, string progress1CaptionOrNull, int completeSteps)
            => SetProgress(mainCaptionOrNull, progress1CaptionOrNull, completeSteps, 100);

        /// <summary>
        /// Sets the second bar: its caption, when given, and its progress out of maximum.
        /// </summary>
        public void SetProgress(string progressDescription = null, int? progress = null, int? maximum = null)
            => SetProgress(null, null, null, null, progressDescription, progress, maximum);


        public abstract ProcessingResult ProcessCleanup_ENTRYONLY(ProcessingOptions processingOptions, IEnumerable<IPropertyItem> entitiesToProcess, bool showProgressbar = false, Window ownerWindow = null);

        /// <summary>
        /// Deferred LINQ query: it reflects wrapper state when it is enumerated, not when it is
        /// called.
        /// </summary>
        protected virtual IEnumerable<IPropertyItem> GetPendingPropertyItems()
        {

            return EntitiesWrappersToProcess
                .Where(ProcessingItemWrapper.predicateItemPendingProcessing)
                .Select(x => x.PropertyItem);
        }

        /// <summary>
        /// Same as the parameterless overload, but keeps only items whose PropertyType equals the
        /// one given.
        /// </summary>
        protected virtual IEnumerable<IPropertyItem> GetPendingPropertyItems(PropertyType propertyType)
        {
            return EntitiesWrappersToProcess
                .Where(ProcessingItemWrapper.predicateItemPendingProcessing)
                .Where(x => x.PropertyItem.PropertyType == propertyType)
                .Select(x => x.PropertyItem);
        }

        /// <summary>
        /// ToList collects the matches before MarkAsDone runs, so marking never happens while the
        /// filter is still enumerating. Only pending wrappers whose item is in propertyItems are
        /// marked. Contains scans propertyItems once per wrapper.
        /// </summary>
        protected virtual void SetPropertyItemsAsDone(IEnumerable<IPropertyItem> propertyItems)
        {
            EntitiesWrappersToProcess
                .Where(ProcessingItemWrapper.predicateItemPendingProcessing)
                .Where(x => propertyItems.Contains(x.PropertyItem))
                .ToList()
                .ForEach(x => x.MarkAsDone());
        }

        protected virtual void UpdateEntitiesForChangeRecordAndMapState(bool isMappingBeingProcessed)
        {
            UpdateEntitiesForChangeRecordAndMapState(this.DocumentEntityManager, isMappingBeingProcessed);
        }

        /// <summary>
        /// Static form so callers without a manager instance can supply their own entity manager.
        /// </summary>
        internal static void UpdateEntitiesForChangeRecordAndMapState(Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase dem, bool isMappingBeingProcessed)
        {
            dem.UpdateEntitiesForChangeRecordAndMapState(isMappingBeingProcessed);
        }

        protected virtual void UpdateEntitiesForChangeRecordPostProcessing(IEnumerable<IPropertyItem> propertyItems)
        {
            UpdateEntitiesForChangeRecordPostProcessing(this.DocumentEntityManager, propertyItems);
        }

        /// <summary>
        /// Forwards the items unchanged to the given entity manager.
        /// </summary>
        internal static void UpdateEntitiesForChangeRecordPostProcessing(Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase dem, IEnumerable<IPropertyItem> propertyItems)
        {
            dem.UpdateEntitiesForChangeRecordPostProcessing(propertyItems);
        }

    }



}
