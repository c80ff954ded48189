/*
 * Wraps an argument array in a JSON object under "args", e.g. [5, "turnOn"] becomes
 * {"args":[5,"turnOn"]}.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Fibaro.Helpers;

public class JObjectParser
{
    public static JObject ParseJObject(object[] argsTab)
    {
        var json = new { args = argsTab };
        return JObject.Parse(JsonConvert.SerializeObject(json));
    }
}
