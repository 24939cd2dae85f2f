/*
 * Defines the pair of calls that show and close an alert control.
 */
namespace Soap.CustomControls.Alert
{
    public interface IAlertControl
    {
        void ShowAlert();
        void CloseAlert();
    }
}
