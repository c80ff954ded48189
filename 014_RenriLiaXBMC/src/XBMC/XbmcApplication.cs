/*
 * Wraps the Application JSON-RPC calls for quitting, volume and mute, and caches the last known
 * volume and mute state. GetPropertiesAsync asks for both values and hands the reply to
 * OnVolumeChanged, which stores them and calls ForcePropertyChange on the device host. SetVolume
 * and SetMute only send requests and leave the cache alone, so Volume and Muted change only when a
 * reply reaches OnVolumeChanged.
 */
using System.Threading.Tasks;
using RenriLia.XBMC.XBMC;
using RenriLia.XBMC.Driver;
using Newtonsoft.Json.Linq;

namespace RenriLia.XBMC.XBMC
{
    public class XbmcApplication : JsonRpc.XbmcJsonRpcNamespace
    {
        #region Fields

        readonly XBMCRemote mDevice;
        bool mMuted;
        int mVolume;

        #endregion Fields

        #region Properties

        public bool Muted
        {
            get
            {
                return mMuted;
            }
        }

        public int Volume
        {
            get
            {
                return mVolume;
            }
        }

        #endregion Properties

        #region Constructor

        internal XbmcApplication(XBMCRemote device, XbmcDriver client) : base(client)
        {
            mDevice = device;
        }

        #endregion Constructor

        #region Methods

        public async Task GetPropertiesAsync()
        {
            var param = new JObject
            {
                new JProperty("properties", new string[2] {
                "muted",
				"volume"
			})
            };
            // If the reply is not a JObject, for example null, the cached values and host
            // notifications are left untouched.
            if (await client.CallAndReturnObjectAsync("Application.GetProperties", param, false) is JObject result)
            {
                OnVolumeChanged(result);
            }
        }

        public async Task QuitAsync()
        {
            await client.CallAsync("Application.Quit", null, 5000);
        }

        /// <summary>
        /// Blocks the caller until the call completes.
        /// </summary>
        public void SetVolume(int value)
        {
            // Clamps the value into 0..100 before sending it, so 150 is sent as 100 and -5 as 0.
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 100)
            {
                value = 100;
            }
            // The volume goes as a positional array parameter, while SetMute sends a named "mute"
            // object.
            client.CallAsync("Application.SetVolume", new object[1]
            {
			value
            }, 5000).GetAwaiter().GetResult();
        }

        public void SetMute(bool mute)
        {
            var param = new JObject
            {
                new JProperty("mute", mute)
            };
            client.CallAsync("Application.SetMute", param, 5000).GetAwaiter().GetResult();
        }

        #endregion Methods

        #region Event handlers

        /// <summary>
        /// The casts expect obj to hold both "volume" and "muted". Volume is stored and announced
        /// before mute.
        /// </summary>
        public void OnVolumeChanged(JObject obj)
        {
            mVolume = (int)obj["volume"];
            mDevice.Host.ForcePropertyChange("Volume");
            mMuted = (bool)obj["muted"];
            mDevice.Host.ForcePropertyChange("Mute");
        }

        #endregion Event handlers
    }
}
