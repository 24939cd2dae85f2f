/*
 * Declares a NotificationService class in this namespace with no members.
 */
namespace Soap.SignalR;

public class NotificationService 
{

}
