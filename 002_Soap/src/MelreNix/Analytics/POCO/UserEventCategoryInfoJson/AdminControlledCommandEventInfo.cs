using System;
using System.Linq;

namespace MelreNix.Analytics.POCO.UserEventCategoryInfoJson
{
    /// <summary>
    /// Analytics payload for an admin-controlled command event, stored as JSON.
    /// </summary>
    public class AdminControlledCommandEventInfo
    {
        /// <summary>
        /// These codes are synced constants and must match the values the dialog sends.
        /// </summary>
        public const String USER_ACTION_CODE_PROCESSED = "PROCESSED";
        public const String USER_ACTION_CODE_CANCELLED = "CANCELLED";
        /// <summary>
        /// Name of the command
        /// </summary>
        public String CommandName{ get; set; }
        /// <summary>
        /// User comment
        /// </summary>
        public String UserComment { get; set; }
        /// <summary>
        /// User action message. The actual message will be a constant based on the user action.
        /// These codes are defined in Sync Traffic Control Dialog's View model and are to be synced contant values
        /// </summary>
        public String UserActionShortCode { get; set; }

        public String ProjectName { get; set; }

/// <summary>
/// This object will include values as a JSON string that require confirmation from the user.
/// E.g. In case of rooms finishingwalls, user can decide the value for the finishing walls
/// </summary>
        public String DialogValue { get; set; }
        /// <summary>
        /// These fields are free-form strings; their format is set by the writer, not by this
        /// class.
        /// </summary>
        public String UnpinnedElements { get; set; }
        public String NotifyUnpinElementNames { get; set; }
        public String PinProtectedBy { get; set; }
    }
}
