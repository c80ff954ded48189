/*
 * Root JSON-RPC namespace object that holds only the shared driver client.
 */
using RenriLia.XBMC.Driver;

namespace RenriLia.XBMC.JsonRpc;

public class XbmcJsonRpc : XbmcJsonRpcNamespace
{
    internal XbmcJsonRpc(XbmcDriver client)
        : base(client) { }
}
