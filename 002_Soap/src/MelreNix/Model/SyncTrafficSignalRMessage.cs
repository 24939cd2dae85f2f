/*
 * Builds the real-time notice sent when a sync intent, a sync operation, a health check or the
 * sync state manager changes for a company license and project. All constructors are private, so
 * instances come from the static Create… methods. Each factory checks that its input carries both
 * GUIDs, often checks a status, and returns null when its checks fail. The …fromStatus and
 * …fromAllStatus methods read a status and forward to the matching single-action factory. Each
 * notice carries at most one of SyncIntent, SyncOperation or HealthCheckTrail, according to which
 * constructor built it.
 */
using System;
using Soap.Models;

namespace MelreNix.Model;

public class SyncTrafficSignalRMessage
{
    #region [Overview properties]
    /// <summary>
    /// Together with ProjectGuid, names the project the notice concerns. Most factories refuse to
    /// build a notice when either is null or empty.
    /// </summary>
    public string CompanyLicenseGuid { get; set; }
    public string ProjectGuid { get; set; }

    /// <summary>
    /// The kind of change. CommandId, CommandIdEnum and the fallback of Changed are all derived
    /// from it.
    /// </summary>
    public SyncTrafficStateChangedAction ActionType { get; set; }

    /// <summary>What changed, as the sender names it; without a name, the action's name.</summary>
    public string Changed
    {
        // With no value set and ActionType SyncIntent_Added, this returns "SyncIntent_Added".
        // Setting null brings the fallback back.
        get => changed ?? ActionType.ToString();
        set => changed = value;
    }
    string changed;

    /// <summary>The sending client.</summary>
    public SyncTrafficSignalRServer Server { get; set; }

    /// <summary>
    /// JsonIgnore keeps these derived values out of the payload. Receivers can recompute them from
    /// ActionType and ProjectGuid.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int CommandId => (int)ActionType;

    [Newtonsoft.Json.JsonIgnore]
    public SyncTrafficStateChangedAction CommandIdEnum => ActionType;

    /// <summary>
    /// A 36-character GUID string gives its first 8 characters. Strings of 8 or fewer characters,
    /// and null, are returned unchanged, since null?.Length &gt; 8 is false.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string ProjectGuidShortened => ProjectGuid?.Length > 8 ? ProjectGuid.Substring(0, 8) : ProjectGuid;

    /// <summary>The project's sync settings when they come with the notice.</summary>
    public SyncManagementSettings SyncManagementSettings { get; set; }
    #endregion

    #region [Sub SyncIntent/Operation Objects]
    /// <summary>
    /// Filled by the constructor overload that takes that object. CreateSyncStateManagerRebuilt
    /// leaves all three null.
    /// </summary>
    public SyncIntent SyncIntent { get; set; }
    public SyncOperation SyncOperation { get; set; }
    public HealthCheckTrail HealthCheckTrail { get; set; }

    #endregion

    #region [Constructers]
    /// <summary>
    /// Private, so callers must go through the validating factories below.
    /// </summary>
    SyncTrafficSignalRMessage() { }
    /// <summary>
    /// Base constructor that every other overload chains to.
    /// </summary>
    SyncTrafficSignalRMessage(SyncTrafficStateChangedAction actionType, string licenseGuid, string projectGuid)
    {
        ActionType = actionType;
        CompanyLicenseGuid = licenseGuid;
        ProjectGuid = projectGuid;
    }

    /// <summary>
    /// Overloaded on the payload type: SyncIntent and SyncOperation arguments pick different
    /// constructors even with the same action.
    /// </summary>
    SyncTrafficSignalRMessage(SyncTrafficStateChangedAction actionType, string licenseGuid, string projectGuid, SyncIntent syncIntent) : this(actionType, licenseGuid, projectGuid)
    {
        SyncIntent = syncIntent;
    }

    SyncTrafficSignalRMessage(SyncTrafficStateChangedAction actionType, string licenseGuid, string projectGuid, SyncOperation syncOperation) : this(actionType, licenseGuid, projectGuid)
    {
        SyncOperation = syncOperation;
    }

    /// <summary>
    /// Takes the project GUID from the trail, so the trail must not be null.
    /// CreateSyncIntent_HealthCheck checks this before calling.
    /// </summary>
    SyncTrafficSignalRMessage(SyncTrafficStateChangedAction actionType, string licenseGuid, HealthCheckTrail healthCheck) : this(actionType, licenseGuid, healthCheck.ProjectGuid)
    {
        HealthCheckTrail = healthCheck;
    }

    #endregion

    #region [CreateFromStatus Methods]
    /// <summary>
    /// True only for a non-null intent whose license and project GUIDs are both non-empty.
    /// </summary>
    static bool isSyncIntentAlright(SyncIntent syncIntent)
    {
        return syncIntent != null && !String.IsNullOrEmpty(syncIntent.CompanyLicenseGuid) && !String.IsNullOrEmpty(syncIntent.ProjectGuid);
    }

    /// <summary>
    /// Treats Suspended, Cancelled, SyncCompleted and SyncHalted as end states. Only
    /// CreateSyncIntent_Removed uses this.
    /// </summary>
    static bool isSyncIntentInEndState(SyncIntent syncIntent)
    {
        return syncIntent != null && (syncIntent.StatusEnum == SyncIntentStatus.Suspended || syncIntent.StatusEnum == SyncIntentStatus.Cancelled || syncIntent.StatusEnum == SyncIntentStatus.SyncCompleted || syncIntent.StatusEnum == SyncIntentStatus.SyncHalted);
    }

    static bool isSyncOperationAlright(SyncOperation syncOperation)
    {
        return syncOperation != null && !String.IsNullOrEmpty(syncOperation.CompanyLicenseGuid) && !String.IsNullOrEmpty(syncOperation.ProjectGuid);
    }

    /// <summary>
    /// Handles only the end statuses. InQueue, PreApproval, ApprovedAndAwaiting, SyncStarted and
    /// any other status give null.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncIntent_fromStatus(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
            switch (syncIntent.StatusEnum)
            {
                case SyncIntentStatus.Cancelled:
                    return CreateSyncIntent_Cancelled(syncIntent);
                case SyncIntentStatus.Suspended:
                    return CreateSyncIntent_Suspended(syncIntent);
                case SyncIntentStatus.SyncCompleted:
                case SyncIntentStatus.SyncHalted:
                    // Completed and halted intents are reported with operation actions.
                    // CreateSyncIntent_ForOperationStatus turns SyncCompleted into
                    // SyncOperation_Finished and SyncHalted into SyncOperation_IsBeingKilled.
                    return CreateSyncIntent_ForOperationStatus(syncIntent);
            }
        }

        return null;
    }

    /// <summary>
    /// Like CreateSyncIntent_fromStatus, but also covers the waiting and started statuses.
    /// PreApproval and ApprovedAndAwaiting still give null when their approval record is missing.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncIntent_fromAllStatus(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
            switch (syncIntent.StatusEnum)
            {
                case SyncIntentStatus.InQueue:
                    return CreateSyncIntent_Added(syncIntent);
                case SyncIntentStatus.PreApproval:
                    return CreateSyncIntent_PreApproval(syncIntent);
                case SyncIntentStatus.ApprovedAndAwaiting:
                    return CreateSyncIntent_Approved(syncIntent);
                case SyncIntentStatus.Cancelled:
                    return CreateSyncIntent_Cancelled(syncIntent);
                case SyncIntentStatus.Suspended:
                    return CreateSyncIntent_Suspended(syncIntent);
                case SyncIntentStatus.SyncStarted:
                case SyncIntentStatus.SyncCompleted:
                case SyncIntentStatus.SyncHalted:
                    return CreateSyncIntent_ForOperationStatus(syncIntent);
            }
        }

        return null;
    }

    /// <summary>
    /// Started maps to SyncOperation_Started, Failed, Cancelled and Killed to
    /// SyncOperation_IsBeingKilled, and Succeeded to SyncOperation_Finished. Any other status, such
    /// as None, gives null.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncOperation_fromAllStatus(SyncOperation syncOperation)
    {
        if(isSyncOperationAlright(syncOperation))
        {
            switch (syncOperation.StatusEnum)
            {
                case SyncOperationStatus.Started:
                    return CreateSyncOperation_Started(syncOperation);

                case SyncOperationStatus.Failed:
                case SyncOperationStatus.Cancelled:
                case SyncOperationStatus.Killed:
                    return CreateSyncOperation_IsBeingKilled(syncOperation);

                case SyncOperationStatus.Succeeded:
                    return CreateSyncOperation_Finished(syncOperation);
            }
        }

        return null;
    }
    #endregion

    #region [CreateSyncIntent Methods]
    /// <summary>
    /// Checks no status, so a direct call builds an Added notice for an intent in any state.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncIntent_Added(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
             return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_Added, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_PreApproval(SyncIntent syncIntent)
    {
        // Needs both the pre-approval record and the PreApproval status. A status set without its
        // record gives null.
        if (isSyncIntentAlright(syncIntent) && syncIntent.SyncIntentPreApproval!=null && syncIntent.StatusEnum == SyncIntentStatus.PreApproval)
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_PreApproved, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_Approved(SyncIntent syncIntent)
    {
        // Same pattern as pre-approval: the approval record must exist and the status must be
        // ApprovedAndAwaiting.
        if (isSyncIntentAlright(syncIntent) && syncIntent.SyncIntentApproval != null && syncIntent.StatusEnum == SyncIntentStatus.ApprovedAndAwaiting)
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_Approved, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_Suspended(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent) && syncIntent.StatusEnum == SyncIntentStatus.Suspended)
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_Suspended, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    /// <summary>
    /// Checks only the GUIDs, not the status, like CreateSyncIntent_PriorityUpdated below.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncIntent_UserSignedOut(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_UserSignedOut, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_PriorityUpdated(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_PriorityUpdated, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_Rescheduled(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
            // Only intents still waiting, InQueue or PreApproval, can be rescheduled. Started or
            // finished intents give null.
            if (syncIntent.StatusEnum == SyncIntentStatus.InQueue || syncIntent.StatusEnum == SyncIntentStatus.PreApproval)
            {
                return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_Rescheduled, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
            }
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_Cancelled(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent) && syncIntent.StatusEnum == SyncIntentStatus.Cancelled)
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_Cancelled, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncIntent_Removed(SyncIntent syncIntent)
    {
        // An intent can be reported removed only after it reaches one of the four end states
        // checked in isSyncIntentInEndState.
        if (isSyncIntentAlright(syncIntent) && isSyncIntentInEndState(syncIntent))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncIntent_Removed, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
        }

        return null;
    }

    #endregion

    #region [CreateSyncOperation Methods]
    public static SyncTrafficSignalRMessage CreateSyncOperation_Started(SyncOperation syncOperation)
    {
        if (isSyncOperationAlright(syncOperation))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_Started, syncOperation.CompanyLicenseGuid, syncOperation.ProjectGuid, syncOperation);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncOperation_Finished(SyncOperation syncOperation)
    {
        if (isSyncOperationAlright(syncOperation))
        {
            // Passes every status except None, Started and Killed. A direct call with Failed or
            // Cancelled therefore gives Finished, while CreateSyncOperation_fromAllStatus sends
            // those two to IsBeingKilled first.
            if (syncOperation.StatusEnum != SyncOperationStatus.None && syncOperation.StatusEnum != SyncOperationStatus.Started && syncOperation.StatusEnum != SyncOperationStatus.Killed)
            {
                return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_Finished, syncOperation.CompanyLicenseGuid, syncOperation.ProjectGuid, syncOperation);
            }
        }

        return null;
    }

    /// <summary>
    /// Blocked and Unblocked check only the GUIDs, not the status.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncOperation_Blocked(SyncOperation syncOperation)
    {
        if (isSyncOperationAlright(syncOperation))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_Blocked, syncOperation.CompanyLicenseGuid, syncOperation.ProjectGuid, syncOperation);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncOperation_Unblocked(SyncOperation syncOperation)
    {
        if (isSyncOperationAlright(syncOperation))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_Unblocked, syncOperation.CompanyLicenseGuid, syncOperation.ProjectGuid, syncOperation);
        }

        return null;
    }

    public static SyncTrafficSignalRMessage CreateSyncOperation_IsBeingKilled(SyncOperation syncOperation)
    {
        if (isSyncOperationAlright(syncOperation))
        {
            // Killed, Cancelled and Failed all count as being killed. Started, Succeeded and None
            // give null.
            if (syncOperation.StatusEnum == SyncOperationStatus.Killed || syncOperation.StatusEnum == SyncOperationStatus.Cancelled || syncOperation.StatusEnum == SyncOperationStatus.Failed)
            {
                return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_IsBeingKilled, syncOperation.CompanyLicenseGuid, syncOperation.ProjectGuid, syncOperation);
            }
        }

        return null;
    }
    #endregion

    #region [CreateSyncIntent_ForOperationStatus]
    /// <summary>
    /// Builds operation actions from an intent's status but attaches the SyncIntent, so receivers
    /// find SyncOperation null on these notices. Statuses other than SyncStarted, SyncCompleted and
    /// SyncHalted give null.
    /// </summary>
    public static SyncTrafficSignalRMessage CreateSyncIntent_ForOperationStatus(SyncIntent syncIntent)
    {
        if (isSyncIntentAlright(syncIntent))
        {
            if (syncIntent.StatusEnum == SyncIntentStatus.SyncStarted)
            {
                return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_Started, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
            }
            else if (syncIntent.StatusEnum == SyncIntentStatus.SyncCompleted)
            {
                return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_Finished, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
            }
            else if (syncIntent.StatusEnum == SyncIntentStatus.SyncHalted)
            {
                return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncOperation_IsBeingKilled, syncIntent.CompanyLicenseGuid, syncIntent.ProjectGuid, syncIntent);
            }
        }


        return null;
    }
    #endregion

    #region [CreateSyncStateManagerRebuilt]
    public static SyncTrafficSignalRMessage CreateSyncStateManagerRebuilt(string licenseGuid, string projectGuid)
    {
        // Either GUID is enough; only both being null or empty gives null. For example, ("",
        // "abc") builds a notice with an empty license GUID.
        if (!String.IsNullOrEmpty(licenseGuid) || !String.IsNullOrEmpty(projectGuid))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncStateManagerRebuilt, licenseGuid, projectGuid);
        }

        return null;
    }
    #endregion

    #region [CreateSyncIntent_HealthCheck]
    public static SyncTrafficSignalRMessage CreateSyncIntent_HealthCheck(string licenseGuid, HealthCheckTrail trail)
    {
        // Requires the trail and a license GUID. The project GUID comes from the trail and is not
        // checked here.
        if (trail != null && !String.IsNullOrEmpty(licenseGuid))
        {
            return new SyncTrafficSignalRMessage(SyncTrafficStateChangedAction.SyncHealthCheckSignal, licenseGuid, trail);
        }

        return null;
    }
    #endregion
}

/// <summary>The client a sync traffic notice comes from.</summary>
public class SyncTrafficSignalRServer
{
    public string ClientId { get; set; }
    public string AppName { get; set; }
}
