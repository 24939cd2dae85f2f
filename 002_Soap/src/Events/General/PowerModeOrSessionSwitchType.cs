/*
 * Lists power mode and session switch events, with None at zero for no event.
 */
namespace Soap.Events.General
{
    public enum PowerModeOrSessionSwitchType
    {
        None = 0,
        Sleep = 1,
        Resume = 2,
        SessionLock = 3,
        SessionUnlock = 4,
        SessionLogon = 5,
        SessionLogoff = 6
    }
}
