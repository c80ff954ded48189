using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Helpers
{
    /// <summary>
    /// Turns the request/response models into the JSON objects sent to Google; members that are
    /// null are left out (an "errorCode" only appears when there is an error).
    /// </summary>
    public static class JObjectConvert
    {
        private static readonly JsonSerializer mSerializer = new JsonSerializer { NullValueHandling = NullValueHandling.Ignore };

        public static JObject GetJObject(object value)
        {
            return value == null ? null : JObject.FromObject(value, mSerializer);
        }
    }
}
