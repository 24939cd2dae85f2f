/*
 * Extends IAlertControl with alert visibility and a scroll-to-top action for all broadcast
 * messages.
 */
using Soap.CustomControls.Alert;

namespace Soap.ProjectCentral.BroadcastMessage
{
    public interface IAllMessageViewManager : IAlertControl
    {
        bool IsAlertVisible { get; }
        void AllBroadcastMessagesScrollToTop();
    }
}
