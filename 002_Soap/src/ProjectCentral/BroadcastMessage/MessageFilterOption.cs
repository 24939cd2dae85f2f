/*
 * Message filters numbered 0 to 7, with AllMessages as the default 0.
 */
namespace Soap.ProjectCentral.BroadcastMessage
{
    public enum MessageFilterOption
    {
        AllMessages = 0,
        CompanyMessages = 1,
        ProjectGroupMessages = 2,
        ProjectMessages = 3,
        ScreenshotMessages = 4,
        UnseenMessages = 5,
        SeenMessage = 6,
        SearchText = 7,
    }
}
