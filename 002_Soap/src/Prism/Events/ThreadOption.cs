namespace Soap.Prism.Events
{
    /// <summary>
    /// Executes the subscription callback on a specific thread.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// The callback is executed in the same thread that the event is published.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// The callback is executed in the main UI thread.
        /// </summary>
        UIThread,

        /// <summary>
        /// The callback is executed on a background thread.
        /// </summary>
        BackgroundThread
    }
}
