/*
 * Ties one media-center device to two transports: an HTTP client for JSON-RPC requests and a TCP
 * client for incoming messages. It also holds feature objects (application, player, playlist,
 * input, system, files and library), and each of them is given this driver. ConnectAsync opens
 * HTTP before TCP, and DisconnectAsync closes them in the reverse order. When the TCP client
 * starts, it calls OnConnectedAsync to load the initial state. Both call methods forward to the
 * HTTP client.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenriLia.XBMC.JsonRpc;
using RenriLia.XBMC.XBMC;

namespace RenriLia.XBMC.Driver
{
    public class XbmcDriver : IDriver
    {
        private readonly XBMCRemote mDevice;
        private readonly XbmcTcpClient mClient;
        private readonly XbmcHttpClient mClientHttp;

        public XbmcJsonRpc JsonRpc { get; set; }
        public XbmcPlayer Player { get; set; }
        public XbmcInput Input { get; set; }
        public XbmcSystem System { get; set; }
        public XbmcApplication Xbmc { get; set; }
        public XbmcFiles Files { get; set; }
        public XbmcPlaylist Playlist { get; set; }
        public XbmcLibrary Library { get; set; }

        /// <summary>
        /// Both clients are created before the feature objects, so the Files property is still null
        /// while XbmcHttpClient is constructed. That client reads mDriver.Files only after a
        /// response arrives.
        /// </summary>
        public XbmcDriver(XBMCRemote device)
        {
            mDevice = device;
            mClient = new XbmcTcpClient(device, this);
            mClientHttp = new XbmcHttpClient(device, this);

            JsonRpc = new XbmcJsonRpc(this);
            Xbmc = new XbmcApplication(device, this);
            Player = new XbmcPlayer(device, this);
            Playlist = new XbmcPlaylist(device, this);
            Input = new XbmcInput(this);
            System = new XbmcSystem(this);
            Files = new XbmcFiles(this);
            Library = new XbmcLibrary(this);
        }

        public async Task ConnectAsync()
        {
            await mClientHttp.ConnectAsync();
            await mClient.ConnectAsync();
        }

        public async Task DisconnectAsync()
        {
            await mClient.DisconnectAsync();
            await mClientHttp.DisconnectAsync();
        }

        public async Task OnConnectedAsync()
        {
            // The three refreshes start before any of them is awaited, so they run concurrently.
            // WhenAll completes after all three finish and surfaces any of their exceptions.
            var t1 = Xbmc.GetPropertiesAsync();
            var t2 = System.GetPropertiesAsync();
            var t3 = Player.UpdatePlayerStateAsync();
            // UpdatePlayLists is called directly and is not part of the WhenAll below.
            Playlist.UpdatePlayLists();
            await Task.WhenAll(t1, t2, t3);
        }

        public virtual async Task<object> CallAndReturnObjectAsync(string method, object args = null, bool ignoreQueue = false)
        {
            // Returns whatever the HTTP client parsed from the result member of the response, or
            // null.
            return await mClientHttp.CallAsync(method, args, ignoreQueue);
        }

        /// <summary>
        /// Passing an int timeout selects the HTTP client overload that returns nothing. That
        /// overload stores Files.GetDirectory results on the device instead of returning them.
        /// </summary>
        public async Task CallAsync(string method, object args = null, int timeout = 5000)
        {
            await mClientHttp.CallAsync(method, args, timeout);
        }

        public async Task<byte[]> GetImageAsync(string uri, string username, string password)
        {
            // Fetches image bytes through BOSHttpClient with the given credentials, independently
            // of this driver's own HTTP client and its base address.
            return await BOSHttpClient.GetBytesAsync(uri, null, new NetworkCredential(username, password));
        }
    }
}
