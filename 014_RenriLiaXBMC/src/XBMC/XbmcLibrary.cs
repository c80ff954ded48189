/*
 * Groups the audio and video library wrappers. The constructor creates both once over the same
 * driver, and they are exposed read-only.
 */
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;

namespace RenriLia.XBMC.XBMC
{
    public class XbmcLibrary : XbmcJsonRpcNamespace
    {
        #region Construction

        internal XbmcLibrary(XbmcDriver client)
            : base(client)
        {
            Audio = new XbmcAudioLibrary(client);
            Video = new XbmcVideoLibrary(client);
        }

        #endregion Construction

        #region Properties

        public XbmcAudioLibrary Audio { get; }
        public XbmcVideoLibrary Video { get; }

        #endregion Properties
    }
}
