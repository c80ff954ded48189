/*
 * Builds a list of SMA subdevice descriptions. It asks the WebBox node, through its host's Call
 * function, for GetDevices and reads the returned devices array.
 */
using BOSCommon.Node.Common;
using RenriLia.SMA.Common;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BOSConfig.Editors.Devices.SMA;

    public class SMAJsonRpcImport {
        /// <summary>
        /// DevicePrefix and DeviceTypename are parallel arrays: the prefix at index i selects the
        /// type name at the same index.
        /// </summary>
        public static string[] DevicePrefix = new string[] { "WR", "SI" };
        public static string[] DeviceTypename = new string[] { "SMASunnyBoy", "SMASunnyIsland" };
        readonly NodeHost mHost;

        public SMAJsonRpcImport(NodeHost host) {
            mHost = host;
        }

        public List<SMASubdevice> GetDevices() {
            var response = new List<SMASubdevice>();
            var jsonResponse = mHost.CallFunction("Call", new object[] { "GetDevices" }) as JObject;
            // A missing or non-object result gives null, while an empty devices array gives an
            // empty list.
            if (jsonResponse == null || jsonResponse["devices"] == null) {
                return null;
            }
            foreach (JObject device in (JArray)jsonResponse["devices"]) {
                var subdevice = new SMASubdevice();
                subdevice.DeviceKey = device.GetField<string>("key");
                subdevice.DeviceName = device.GetField<string>("name").Replace(":", " ");
                // Later prefixes win, so a name containing both WR and SI gets SMASunnyIsland, and
                // a name containing neither keeps a null DeviceType.
                for (int i = 0; i < DevicePrefix.Length; i++) {
                    if (subdevice.DeviceName.IndexOf(DevicePrefix[i]) > -1) {
                        subdevice.DeviceType = DeviceTypename[i];
                    }
                }
                response.Add(subdevice);
            }
            return response;
        }
    }

public class SMASubdevice {
    public string DeviceKey { get; set; }
    public string DeviceName { get; set; }
    public string DeviceType { get; set; }
}
