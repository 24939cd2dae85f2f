namespace Soap.Prism.Events
{
    /// <summary>
    ///  Static class with general messages the used in the Events framework.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Shared message texts so every caller reports the same wording.
        /// </summary>
        public const string InvalidDelegateRerefenceTypeException = "Invalid Delegate Reference Type Exception";
        /// <summary>
        /// UIThread dispatch relies on the thread the aggregator was constructed on.
        /// </summary>
        public const string EventAggregatorNotConstructedOnUIThread = "To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.";
    }
}
