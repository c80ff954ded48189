using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace BOSCommon.Drivers.Matter
{
    /// <summary>
    /// JSON of the Matter server's websocket API: commands go out as {message_id, command, args};
    /// a device command's payload carries the command's fields under their Matter names (camelCase).
    /// </summary>
    public static class MatterJsonHelper
    {
        private static readonly JsonSerializer mPayloadSerializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
        });

        public static string AssembleJsonPackage(CommandMessage command)
        {
            var package = new Dictionary<string, object>
            {
                { "message_id", command.MessageId },
                { "command", command.Command },
                { "args", command.Args },
            };
            return JsonConvert.SerializeObject(package);
        }

        /// <summary>The payload's fields by name (an empty dictionary for no payload).</summary>
        public static object ObjectToDictionary(object payload)
        {
            return payload == null ? new Dictionary<string, object>() : JObject.FromObject(payload, mPayloadSerializer).ToObject<Dictionary<string, object>>();
        }
    }
}
