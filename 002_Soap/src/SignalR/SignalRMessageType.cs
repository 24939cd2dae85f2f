namespace Soap.SignalR
{
    /// <summary>
    /// Numbers of the hub's message types, as SignalRMessageInfo.MessageType carries them. The code names no number for
    /// project activity; 101 is taken here beside the project session's 102.
    /// </summary>
    public static class SignalRMessageType
    {
        public const int ProjectActivity = 101;
    }
}
