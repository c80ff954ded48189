/*
 * Pairs a device id with state and notification JSON; State starts as an empty object, which
 * report-state enqueueing treats as nothing to send.
 */
using Newtonsoft.Json.Linq;

namespace SollaRex.Common
{
    public class DeviceInfo
    {
        public string DeviceId { get; }

        public JObject State { get; set; }

        public JObject Notification { get; set; }

        public DeviceInfo(string deviceId)
        {
            DeviceId = deviceId;
            State = new JObject();
        }
    }
}
