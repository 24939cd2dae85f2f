using Soap.Models;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    /// <summary>
    /// Calls that the message manager, the broadcast message model and the sync timeline make:
    /// each builds the request for the company of the signed-in user and forwards it to the client.
    /// </summary>
    public partial class MelreNixAppHelper
    {
        public Task<AuthoredMessage> GetAuthoredMessageAsync(string authoredMessageGuid) =>
            Instance.ApiClient.GetAuthoredMessageAsync(CompanyId, new RequestOptionsGetAuthoredMessage(authoredMessageGuid));

        public Task<UserBroadcastMessageDetail> MessageSeenByUserAsync(RequestOptionSeenMessage requestOption) =>
            Instance.ApiClient.MessageSeenByUserAsync(CompanyId, requestOption);

        public Task<int?> GetUnreadBroadcastMessagesCountAsync(RequestOptionGetUnreadMessageCount requestOption) =>
            Instance.ApiClient.GetUnreadBroadcastMessagesCountAsync(CompanyId, requestOption);

        public Task<bool?> UpdateSyncIntentAsync(SyncIntent syncIntent) =>
            Instance.ApiClient.UpdateSyncIntentAsync(CompanyId, new RequestOptionsSyncIntent { SyncIntent = syncIntent });
    }
}
