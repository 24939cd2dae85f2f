using Soap.Prism.Events;


namespace Soap.Events.General
{
    /// <summary>
    /// When the computer is resumed after sleeping, or a session switch, the plugin will send this event.
    /// </summary>
    public class SystemPowerModeOrSessionSwitchEvent : PubSubEvent<SystemPowerModeOrSessionSwitchEventArgs>
    {

    }

    /// <summary>
    /// Says whether the trigger was a resume or a session switch.
    /// </summary>
    public class SystemPowerModeOrSessionSwitchEventArgs
    {
        public PowerModeOrSessionSwitchType PowerModeOrSessionSwitchType { get; set; }
    }
}
