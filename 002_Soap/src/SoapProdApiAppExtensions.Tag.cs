using System.Threading;
using System.Threading.Tasks;
using Soap.Models;

namespace Soap
{
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// This service will return details for the tag
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<Tag> GetTagDetailByIdAsyncAsync(this ISoapProdApiApp operations, string licenseGuid, int id, CancellationToken cancellationToken = default(CancellationToken))
            {
                using (var _result = await operations.GetTagDetailByIdAsyncWithHttpMessagesAsync(licenseGuid, id, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }
    }
}
