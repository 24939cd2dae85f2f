/*
 * Pairs a property item with a pending flag that starts true and is cleared by MarkAsDone. A
 * replaceable static predicate, by default, selects items whose flag is still set.
 */
using Soap.GuardianPropertyContract;
using System;

namespace Soap.NewDocLoader.Processor
{
    public class ProcessingItemWrapper
    {
        public static Func<ProcessingItemWrapper, bool> predicateItemPendingProcessing { get; set; } = (x) => x.IsPending;

        public IPropertyItem PropertyItem { get; set; }
        public bool IsPending { get; set; } = true;


        public ProcessingItemWrapper(IPropertyItem propertyItem)
        {
            this.PropertyItem = propertyItem;
            this.IsPending = true;
        }


        public void MarkAsDone()
        {
            this.IsPending = false;
        }
    }
}
