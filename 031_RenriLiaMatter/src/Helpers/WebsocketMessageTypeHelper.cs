using RenriLia.Matter.Common;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Helpers
{
    public static class WebsocketMessageTypeHelper
    {
        /// <summary>
        /// Gets a message type from a JSON websocket message
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <returns></returns>
        public static WebsocketMessageType GetMessageType(this JObject? jsonObject)
        {
            // A null object yields Unknown instead of throwing.
            if (jsonObject == null) return WebsocketMessageType.Unknown;

            // Helper: check for presence of key
            bool containsKey(string key) => jsonObject.ContainsKey(key);

            // Checks run in this order, so a message carrying several keys takes the first match.
            if (containsKey("sdk_version")) return WebsocketMessageType.ServerInfo;
            if (containsKey("event")) return WebsocketMessageType.Event;
            // A message_id with neither result nor error_code falls through to Unknown.
            if (containsKey("message_id"))
            {
                if (containsKey("result")) return WebsocketMessageType.SuccessResult;
                if (containsKey("error_code")) return WebsocketMessageType.ErrorResult;
            }
            return WebsocketMessageType.Unknown;
        }
    }
}
