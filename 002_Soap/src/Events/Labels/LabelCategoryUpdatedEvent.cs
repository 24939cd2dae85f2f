using Soap.Prism.Events;
using Soap.Models;

namespace Soap.Events.Labels
{
    /// <summary>
    /// Event for when a LabelCategory is updated (created, updated, deleted)
    /// </summary>
    public class LabelCategoryUpdatedEvent : PubSubEvent<LabelCategoryUpdatedEventArgs>
    {
    }

    /// <summary>
    /// Event arguments for LabelCategoryUpdatedEvent
    /// </summary>
    public class LabelCategoryUpdatedEventArgs
    {
        /// <summary>
        /// The LabelCategory that was updated
        /// </summary>
        public LabelCategory UpdatedCategory { get; set; }

        /// <summary>
        /// The type of update that occurred
        /// </summary>
        public LabelCategoryUpdateType UpdateType { get; set; }

        /// <summary>
        /// The user who made the update
        /// </summary>
        public string UpdatedBy { get; set; }

        /// <summary>
        /// When the update occurred
        /// </summary>
        public System.DateTime UpdatedAt { get; set; }

        /// <summary>
        /// UpdatedAt is stamped in UTC at construction, not taken from the caller.
        /// </summary>
        public LabelCategoryUpdatedEventArgs(LabelCategory updatedCategory, LabelCategoryUpdateType updateType, string updatedBy = null)
        {
            UpdatedCategory = updatedCategory;
            UpdateType = updateType;
            UpdatedBy = updatedBy;
            // UTC time at construction; it is set here, not when the event is published.
            UpdatedAt = System.DateTime.UtcNow;
        }
    }
}
