using System;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Client;
using BOSCommon.Dtos;

namespace BOSConfig.Editors.Devices.EIB
{
    /// <summary>
    /// The ETS import's AI matching of status addresses and templates. It is a service of the vendor
    /// cloud, which is not reached here: a run ends with an error, which the import form shows, and the
    /// rows stay as they are.
    /// </summary>
    public static class KnxMatchingClient
    {
        public static Task<KnxImportMappingResponse> MatchKnxStatusAddressesAsync(this WebClient client, KnxImportMappingRequest request, CancellationToken token)
            => Task.FromException<KnxImportMappingResponse>(new NotSupportedException("The AI matching service is not available."));
    }
}
