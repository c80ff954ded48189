/*
 * Base for API wrappers, giving subclasses the driver client they call through.
 */
using RenriLia.XBMC.Driver;

namespace RenriLia.XBMC.JsonRpc;

public class XbmcJsonRpcNamespace
{
    protected XbmcDriver client;
    protected XbmcJsonRpcNamespace(XbmcDriver client)
    {
        this.client = client;
    }
}
