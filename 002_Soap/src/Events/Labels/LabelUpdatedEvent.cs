using Soap.Prism.Events;
using Soap.Models;

namespace Soap.Events.Labels
{
    /// <summary>
    /// Event for when a Label is updated (created, updated, deleted)
    /// </summary>
    public class LabelUpdatedEvent : PubSubEvent<LabelUpdatedEventArgs>
    {
    }

    /// <summary>
    /// Event arguments for LabelUpdatedEvent
    /// </summary>
    public class LabelUpdatedEventArgs
    {
        /// <summary>
        /// The Label that was updated
        /// </summary>
        public Label UpdatedLabel { get; set; }

        /// <summary>
        /// The parent LabelCategory of the updated Label
        /// </summary>
        public LabelCategory ParentCategory { get; set; }

        /// <summary>
        /// The type of update that occurred
        /// </summary>
        public LabelUpdateType UpdateType { get; set; }

        /// <summary>
        /// The user who made the update
        /// </summary>
        public string UpdatedBy { get; set; }

        /// <summary>
        /// When the update occurred
        /// </summary>
        public System.DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Defaults to 0 when not given.
        /// </summary>
        public int OldCatId { get; set;}

        /// <summary>
        /// UpdatedAt is stamped in UTC when the args are built.
        /// </summary>
        public LabelUpdatedEventArgs(Label updatedLabel, LabelCategory parentCategory, LabelUpdateType updateType, string updatedBy = null, int oldCatId = 0)
        {
            UpdatedLabel = updatedLabel;
            ParentCategory = parentCategory;
            UpdateType = updateType;
            UpdatedBy = updatedBy;
            UpdatedAt = System.DateTime.UtcNow;
            OldCatId = oldCatId;
        }
    }
}
