/*
 * Starts the service asynchronously and returns a Task to await.
 */
using System.Threading.Tasks;

namespace Soap.SignalR
{
    public interface ISignalRService
    {
        Task StartAsync();
    }
}
