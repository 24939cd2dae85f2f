namespace Soap.SignalR
{
    /// <summary>
    /// Numbers of the hub's message types, as SignalRMessageInfo.MessageType carries them. The code names no number for
    /// project activity nor for an activity-feed entry; 101 and 100 are taken here beside the project session's 102.
    /// </summary>
    public static class SignalRMessageType
    {
        public const int ActivityFeed = 100;
        public const int ProjectActivity = 101;
    }
}
